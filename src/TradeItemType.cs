/*
 * Trade item kinds: AvatarAccessory is 0 here but 2 in InventoryType, so the two enums' values
 * don't line up.
 */
using UnityEngine;

[System.Serializable]
public enum TradeItemType
{
    AvatarAccessory,
    DenAccessory
}
