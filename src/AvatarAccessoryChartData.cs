/*
 * Keeps the avatar accessory defs and, through Init, turns each def's nested lists of color def
 * IDs into matching nested lists of primary colors. Init waits frame by frame until the color
 * chart instance exists, so it has to run as a coroutine that can outlast color chart loading. The
 * static helpers filter the loaded defs by attach point and pick one at random.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarAccessoryChartData : ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>
{
	public override string BundleRoot
	{
		get
		{
			return "AvatarAccessories/";
		}
	}

	public IEnumerator Init()
	{
		while (ChartDataObject<ColorDef, ColorChartData>.instance == null)
		{
			yield return new WaitForEndOfFrame();
		}
		int iAccDef = 0;
		while (iAccDef < defList.Count)
		{
			AvatarAccessoryDef cAccDef = defList[iAccDef];
			// Clearing first lets Init run again without stacking old color lists.
			cAccDef.colors.Clear();
			int iDefIDList = 0;
			while (iDefIDList < cAccDef.colorDefIDs.Count)
			{
				List<string> cDefIDList = cAccDef.colorDefIDs[iDefIDList];
				List<Color> nColorList = new List<Color>();
				int iColorDef = 0;
				while (iColorDef < cDefIDList.Count)
				{
					ColorDef cColorDef = ChartDataObject<ColorDef, ColorChartData>.GetDefWithDefID(cDefIDList[iColorDef]);
					// A missing color is logged and dropped, so that inner list ends up shorter
					// than its ID list and later colors shift position.
					if (cColorDef == null)
					{
						Dbg.LogError("cColorDef is null for: " + cAccDef.defName);
					}
					else
					{
						nColorList.Add(cColorDef.primaryColor);
					}
					iColorDef++;
				}
				cAccDef.colors.Add(nColorList);
				iDefIDList++;
			}
			iAccDef++;
		}
	}

	public static List<AvatarAccessoryDef> GetListOfDefsForAttachPoint(Actor_Accessory_AttachPoint inAttachPoint)
	{
		List<AvatarAccessoryDef> list = new List<AvatarAccessoryDef>();
		for (int i = 0; i < ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.instance.defList.Count; i++)
		{
			AvatarAccessoryDef avatarAccessoryDef = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.instance.defList[i];
			// Only the first attach point is compared; attachPoint2 and attachPoint3 are not
			// checked.
			if (avatarAccessoryDef.attachPoint == inAttachPoint)
			{
				list.Add(avatarAccessoryDef);
			}
		}
		return list;
	}

	public static AvatarAccessoryDef GetRandomDefWithAttachPoint(Actor_Accessory_AttachPoint inAttachPoint)
	{
		List<AvatarAccessoryDef> listOfDefsForAttachPoint = GetListOfDefsForAttachPoint(inAttachPoint);
		// Random.Range with int bounds excludes the maximum, so the index stays in 0..Count-1; no
		// matches gives null.
		return (listOfDefsForAttachPoint.Count <= 0) ? null : listOfDefsForAttachPoint[UnityEngine.Random.Range(0, listOfDefsForAttachPoint.Count)];
	}
}
