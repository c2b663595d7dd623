/*
 * Holds one purchasable avatar accessory read from a chart row: up to three attach points, color
 * references, sort tags, UI and table placement, and optional set and avatar membership. The
 * colors field starts empty and is filled from colorDefIDs by the accessory chart's Init.
 * BelongsToSetDef looks the set up again on every read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AvatarAccessoryDef : PurchasableDef
{
	public Actor_Accessory_AttachPoint attachPoint;

	public Actor_Accessory_AttachPoint attachPoint2;

	public Actor_Accessory_AttachPoint attachPoint3;

	public List<List<string>> colorDefIDs = new List<List<string>>();

	public List<List<Color>> colors = new List<List<Color>>();

	public string bundleTag;

	public List<string> sortTags = new List<string>();

	public Vector3 uiRotation = SharedUtils.Zero;

	public Vector3 uiPosition = SharedUtils.Zero;

	public float uiScale = 1f;

	public string belongsToSet;

	public string belongsToAvatar = "-1";

	public Vector3 tablePosition = SharedUtils.Zero;

	public Vector3 tableRotation = SharedUtils.Zero;

	public float tableScale = 1f;

	public bool hasAttachment;

	public bool hasSetAttachment;

	public AvatarAccessorySetDef BelongsToSetDef
	{
		get
		{
			// -1 marks no set and returns null without a lookup; any other value goes to the set
			// chart.
			if (belongsToSet != "-1")
			{
				return ChartDataObject<AvatarAccessorySetDef, AvatarAccessorySetChartData>.GetDefWithDefID(belongsToSet);
			}
			return null;
		}
	}

	public override void LoadEntry()
	{
		base.LoadEntry();
		bundleTag = LoadString("BundleTag");
		attachPoint = (Actor_Accessory_AttachPoint)LoadInt("AttachPoint");
		attachPoint2 = (Actor_Accessory_AttachPoint)LoadInt("AttachPoint2");
		attachPoint3 = (Actor_Accessory_AttachPoint)LoadInt("AttachPoint3");
		// Sort tags come '&'-joined, and the list is cleared first so a reload replaces rather
		// than appends.
		string[] array = LoadString("SortTag").Split('&');
		sortTags.Clear();
		for (int i = 0; i < array.Length; i++)
		{
			sortTags.Add(array[i]);
		}
		uiScale = LoadFloat("UIScale");
		uiRotation = LoadVector3("UIRotation");
		uiPosition = LoadVector3("UIPosition");
		tableScale = LoadFloat("TableScale");
		tablePosition = LoadVector3("TablePosition");
		tableRotation = LoadVector3("TableRotation");
		// Each inner list is one color set of color def IDs; the chart's Init maps them to colors.
		colorDefIDs = LoadColorRefList("ColorList");
		hasAttachment = LoadBool("HasAttachment", false);
		hasSetAttachment = LoadBool("HasSetAttachment", false);
		belongsToSet = LoadString("BelongsToSet");
		belongsToAvatar = LoadString("BelongsToAvatar");
	}
}
