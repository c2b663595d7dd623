/*
 * Chart of avatar eye defs; the list offered to users comes from one list def on first read and is
 * then cached.
 */
using System;
using System.Collections.Generic;

public class AvatarEyeChartData : ChartDataObject<AvatarEyeDef, AvatarEyeChartData>
{
	[NonSerialized]
	private List<AvatarEyeDef> _avatarUserEyeList;

	public List<AvatarEyeDef> AvatarUserEyeList
	{
		get
		{
			if (_avatarUserEyeList == null)
			{
				_avatarUserEyeList = ListChartData.GetGenericListWithDefID<AvatarEyeDef>(instance.defIDDict, "20009");
			}
			return _avatarUserEyeList;
		}
	}
}
