/*
 * Fact card entry: a localized name ID, the fact text, background and image bundle IDs, and four
 * colors for the background, title text, body text and image backing.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FactsDef : BaseDef
{
    public string localizedNameID;
    public string backgroundBundleID;

	public List<string> imageBundleIDs = new List<string>();
	public string fact;

	public Color backgroundColor;
    public Color fontBodyColor;
    public Color fontTitleColor;
    public Color imageBackgroundColor;
	
	public override void LoadEntry()
	{
		base.LoadEntry();
        localizedNameID = LoadString("LocalizedNameRef");
		fact = LoadString("Fact");
        backgroundBundleID = LoadString("BackgroundBundleID");
		// ImageBundleID is loaded as a list, so one fact can reference several images.
		imageBundleIDs = LoadStringList("ImageBundleID");

        backgroundColor = LoadColor("BackgroundColor");
        fontTitleColor = LoadColor("TitleFontColor");
        fontBodyColor = LoadColor("BodyFontColor");
        imageBackgroundColor = LoadColor("ImageBackgroundColor");
	}
	
}
