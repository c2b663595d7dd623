/*
 * Chart of avatar pattern defs; the list offered to users comes from one list def on first read
 * and is then cached.
 */
using System;
using System.Collections.Generic;

public class AvatarPatternChartData : ChartDataObject<AvatarPatternDef, AvatarPatternChartData>
{
	[NonSerialized]
	private List<AvatarPatternDef> _avatarUserPatternList;

	public List<AvatarPatternDef> AvatarUserPatternList
	{
		get
		{
			if (_avatarUserPatternList == null)
			{
				_avatarUserPatternList = ListChartData.GetGenericListWithDefID<AvatarPatternDef>(instance.defIDDict, "20008");
			}
			return _avatarUserPatternList;
		}
	}
}
