/*
 * Schedule row that pairs a date reference with a list of treasure hunt references, the list read
 * from column JourneyRefArray.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TreasureHuntScheduleDef : BaseDef
{
    public string dateRef;

    public List<string> treasureHuntRefArray = new List<string>();

    public TreasureHuntScheduleDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();
        treasureHuntRefArray = LoadStringList("JourneyRefArray");
        dateRef = LoadString("DateRef");
    }
}
