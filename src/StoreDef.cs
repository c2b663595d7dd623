/*
 * Store row holding its localized title id, from column LocalizedName, and the store accessory
 * references, from column StoreAccessoryRef.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StoreDef : BaseDef
{
    public string localizedNameID;

    public List<string> storeAccessoryRef = new List<string>();

    public StoreDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();
        storeAccessoryRef = LoadStringList("StoreAccessoryRef");
        localizedNameID = LoadString("LocalizedName");
    }
}
