/*
 * Builds each accessory set's member list by walking all accessory defs and appending each one's
 * ID to the set named in its belongsToSet, skipping -1. The accessory chart must already be
 * loaded.
 */
using System.Collections;

public class AvatarAccessorySetChartData : ChartDataObject<AvatarAccessorySetDef, AvatarAccessorySetChartData>
{
	public IEnumerator Init()
	{
		for (int iAccDef = 0; iAccDef < ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.instance.defList.Count; iAccDef++)
		{
			AvatarAccessoryDef cAccDef = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.instance.defList[iAccDef];
			if (cAccDef.belongsToSet != "-1")
			{
				// An accessory that names an unknown set gets a null cSetDef here and is
				// skipped.
				AvatarAccessorySetDef cSetDef = ChartDataObject<AvatarAccessorySetDef, AvatarAccessorySetChartData>.GetDefWithDefID(cAccDef.belongsToSet);
				if (cSetDef == null)
				{
					continue;
				}
				if (cSetDef.accessoryIDs == null)
				{
					// Created on demand because loading a set def does not fill this list.
					cSetDef.accessoryIDs = new System.Collections.Generic.List<string>();
				}
				cSetDef.accessoryIDs.Add(cAccDef.defID);
			}
		}
		yield break;
	}
}
