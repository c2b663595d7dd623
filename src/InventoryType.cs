/*
 * Inventory kinds: the values skip 1 and jump to 50 for Trade, Gift and IAP.
 */
using UnityEngine;

[System.Serializable]
public enum InventoryType {
    DenAccessory = 0,
    AvatarAccessory = 2,
    DenRoom = 3,
    Avatar = 4,
    Currency = 5,
    EBook = 6,
    Trade = 50,
    Gift = 51,
    IAP = 52,
}
