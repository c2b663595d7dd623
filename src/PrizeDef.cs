/*
 * Prize row that lists prize chest references together with a percentage value.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PrizeDef : BaseDef
{
    public string prizeChestPercentage;

    public List<string> prizeChestRefArray = new List<string>();

    public PrizeDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();
        prizeChestRefArray = LoadStringList("PrizeChestRefArray");
        // The percentage is kept as the raw column string; nothing here parses it.
        prizeChestPercentage = LoadString("PrizeChestPercentage");
    }
}
