/*
 * One purchasable avatar read from a chart row: icon, scale, default eye and pattern, eyelash
 * flag, UI placement, selection sound, redemption name and four default color refs. Trading and
 * recycling are allowed unless the inherited cantTrade or cantRecycle flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AvatarDef : PurchasableDef
{
	public string iconDefID;

	public bool isUnlocked;

	public float scale = 1f;

	public string defaultEyeDefID;

	public string defaultPatternDefID;

	public bool defaultEyelashes;

	public Vector3 uiRotation = SharedUtils.Zero;

	public Vector3 uiPosition = SharedUtils.Zero;

	public float uiScale = 1f;

	public string colorBody1DefID;

	public string colorBody2DefID;

	public string colorPatternDefID;

	public string colorEyeDefID;

	public string UISelectionSound;

	public string redemptionNameDefId;

	public override bool canTrade
	{
		get
		{
			return !cantTrade;
		}
	}

	public override bool canRecycle
	{
		get
		{
			return !cantRecycle;
		}
	}

	public override void LoadEntry()
	{
		base.LoadEntry();
		isUnlocked = LoadBool("IsUnlocked", false);
		scale = LoadFloat("Scale");
		iconDefID = LoadString("IconRef");
		defaultEyeDefID = LoadString("DefaultEyeRef");
		defaultPatternDefID = LoadString("DefaultPatternRef");
		defaultEyelashes = LoadBool("DefaultEyeLashes", false);
		UISelectionSound = LoadString("UISelectionSound");
		uiScale = LoadFloat("UIScale");
		uiRotation = LoadVector3("UIRotation");
		uiPosition = LoadVector3("UIPosition");
		List<List<string>> list = LoadColorRefList("DefaultColor");
		// Colors are taken only when the first color set has exactly four refs, in the order body
		// 1, body 2, pattern, eye; otherwise the four IDs keep their prior values.
		if (list != null && list.Count > 0 && list[0] != null && list[0].Count == 4)
		{
			colorBody1DefID = list[0][0];
			colorBody2DefID = list[0][1];
			colorPatternDefID = list[0][2];
			colorEyeDefID = list[0][3];
		}
		redemptionNameDefId = LoadString("LocalizedRedemptionName");
	}
}
