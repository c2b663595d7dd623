/*
 * Den accessory chart tagged with the DenAccessories/ bundle root; Init turns each accessory's
 * lists of color def IDs into lists of Color values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[BundleRootPathAttribute("DenAccessories/")]
public class DenAccessoryChartData : ChartDataObject<DenAccessoryDef, DenAccessoryChartData> 
{
	public override string BundleRoot
	{
		get
		{
			return "DenAccessories/";
		}
	}

	/// <summary>
	/// Needs ColorChartData already loaded. Rebuilds colors from scratch on each call; an unknown
	/// ID is logged and dropped, so three IDs with one unknown give two colors. The coroutine
	/// finishes without yielding a frame.
	/// </summary>
	public IEnumerator Init() 
	{
		for(int iAccDef = 0; iAccDef < defList.Count; iAccDef++)
		{
			DenAccessoryDef cAccDef = defList[iAccDef];
			cAccDef.colors.Clear();
			for(int iDefIDList = 0; iDefIDList < cAccDef.colorDefIDs.Count; iDefIDList++)
			{
				List<string> cDefIDList = cAccDef.colorDefIDs[iDefIDList];
				List<Color> nColorList = new List<Color>();
				for(int iColorDef = 0; iColorDef < cDefIDList.Count; iColorDef++)
				{
					ColorDef cColorDef = ColorChartData.GetDefWithDefID(cDefIDList[iColorDef]);
					if(cColorDef == null)
					{
						Dbg.LogError("cColorDef is null for: " + cAccDef.defName);
					}
					else
                    {
						nColorList.Add(cColorDef.primaryColor);
					}
				}
				cAccDef.colors.Add(nColorList);
			}
        }

		yield break;
	}
}
