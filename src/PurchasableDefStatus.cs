/*
 * Store statuses spaced by ten, from None at 0 to Endangered at 60.
 */
using UnityEngine;

[System.Serializable]
public enum PurchasableDefStatus
{
    None = 0,
    Normal = 10,
    New = 20,
    OnSale = 30,
    Clearance = 40,
    Dev = 50,
    Endangered = 60
}
