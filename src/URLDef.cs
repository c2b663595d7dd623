/*
 * URL row holding one address for each server tier, read from the Dev, Stage and Prod columns.
 */
using System;

[Serializable]
public class URLDef : BaseDef
{
    public string dev;

    public string stage;

    public string prod;

    public URLDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();
        dev = LoadString("Dev");
        stage = LoadString("Stage");
        prod = LoadString("Prod");
    }
}
