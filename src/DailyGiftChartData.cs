/*
 * Scans the gift list in order and returns the first def whose month and day match today's date,
 * or null when none matches.
 */
using UnityEngine;

public class DailyGiftChartData : ChartDataObject<DailyGiftDef, DailyGiftChartData> 
{
	public static DailyGiftDef GetDailyGiftForToday()
	{
		for (int i = 0; i < instance.defList.Count; i++) 
		{
			if(instance.defList[i].IsToday)
			{
				return instance.defList[i];
			}
		}
		return null;
	}
}
