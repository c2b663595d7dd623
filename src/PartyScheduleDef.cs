/*
 * Schedule row with one party list reference, read from the ListRef column and set to "-1" before
 * loading.
 */
using System;

[Serializable]
public class PartyScheduleDef : BaseDef
{
    public string partyListRef = "-1";

    public PartyScheduleDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();
        partyListRef = LoadString("ListRef");
    }
}
