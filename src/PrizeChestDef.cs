/*
 * Prize chest row. LoadEntry fills a bundle id, gem and sapphire amounts, a chest type and two
 * lists of accessory references from named chart columns.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PrizeChestDef : BaseDef
{
    public string bundleID;

    public int gems;

    public int sapphires;

    public EChestType chestType;

    public List<string> avatarAccessoryRefArray = new List<string>();

    public List<string> denAccessoryRefArray = new List<string>();

    public PrizeChestDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();
        avatarAccessoryRefArray = LoadStringList("AvatarAccessoryRefArray");
        denAccessoryRefArray = LoadStringList("DenAccessoryRefArray");
        bundleID = LoadString("BundleID");
        gems = LoadInt("Gems");
        sapphires = LoadInt("Sapphires");
        // ChestType is stored as an integer and cast straight to EChestType, so the numbers in the
        // column must match the enum's member values.
        chestType = (EChestType)LoadInt("ChestType");
    }
}
