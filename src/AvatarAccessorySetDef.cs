/*
 * Holds a purchasable accessory set read from a chart row: one special property with float,
 * string, bool and reference variants, icon references, an optional music track and member
 * accessory IDs. accessoryIDs is not loaded here; the set chart's Init fills it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AvatarAccessorySetDef : PurchasableDef
{
	public SpecialPropertyType specialPropertyType;

	public float specialPropertyFloat;

	public string specialPropertyString;

	public bool specialPropertyBool;

	public string specialPropertyRef;

	public List<string> specialPropertyRefs;

	public List<string> accessoryIDs;

	public string iconDefID;

	public string iconBGDefID;

	public bool hasAttachment;

	public string musicTrackID;

	public override void LoadEntry()
	{
		base.LoadEntry();
		specialPropertyType = (SpecialPropertyType)LoadInt("SpecialProperty");
		specialPropertyFloat = LoadFloat("SpecialPropertyFloat");
		specialPropertyBool = LoadBool("SpecialPropertyBool", false);
		specialPropertyString = LoadString("SpecialPropertyString");
		specialPropertyRef = LoadString("SpecialPropertyRef");
		// Reads the same SpecialPropertyRef column again, this time as a list.
		specialPropertyRefs = LoadStringList("SpecialPropertyRef");
		musicTrackID = LoadString("MusicTrack");
		iconDefID = LoadString("IconRef");
		iconBGDefID = LoadString("IconBGRef");
		hasAttachment = LoadBool("HasAttachment", false);
	}
}
