/*
 * Map row holding its bundle id, localized name, allowed avatars, the treasure hunt references
 * placed on it and a prize wheel reference.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TreasureHuntMapDef : BaseDef
{
    public string mapBundleID;

    public string localizedNameID;

    public List<string> avatarsAllowed = new List<string>();

    public List<string> treasureHuntRefs = new List<string>();

    public string prizeWheelRef;

    public TreasureHuntMapDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();
        localizedNameID = LoadString("LocalizedName");
        avatarsAllowed = LoadStringList("AvatarsAllowed");
        // The bundle id and the hunt list come from columns whose names start with Journey.
        mapBundleID = LoadString("JourneyMapBundleID");
        treasureHuntRefs = LoadStringList("JourneyRefs");
        prizeWheelRef = LoadString("PrizeWheelRef");
    }
}
