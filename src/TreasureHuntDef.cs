/*
 * Treasure hunt row. LoadEntry reads a localized name and description, prize and difficulty
 * references, a map position, animation bundle ids, allowed avatars and a duration in hours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TreasureHuntDef : BaseDef
{
    public float treasureHuntTimeHours;

    public string localizedNameID;

    public string prizeRef;

    public string localizedDescription;

    public Vector3 mapPosition;

    public List<string> animationPathBundleIDs = new List<string>();

    public List<string> allowedAvatars = new List<string>();

    /// <summary>
    /// LoadEntry never assigns cost, so after loading it keeps its default of 0.
    /// </summary>
    public int cost;

    public string treasureHuntDifficultyRef;

    public TreasureHuntDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();
        localizedNameID = LoadString("LocalizedName");
        prizeRef = LoadString("PrizeRef");
        mapPosition = LoadVector3("MapPosition");
        animationPathBundleIDs = LoadStringList("AnimationPathBundlesIDs");
        allowedAvatars = LoadStringList("AllowedAvatars");
        localizedDescription = LoadString("LocalizedDescription");
        // Duration and difficulty are read from columns with Journey names, so the chart headers
        // must use exactly those names.
        treasureHuntTimeHours = LoadFloat("JourneyTimeHours");
        treasureHuntDifficultyRef = LoadString("JourneyDifficultyRef");
    }
}
