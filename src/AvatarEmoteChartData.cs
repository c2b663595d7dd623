using System;
using System.Collections.Generic;

/// <summary>
/// Chart of avatar emote defs with an empty bundle root; the user emote list comes from one list
/// def on first read and is then cached.
/// </summary>
[BundleRootPath("")]
public class AvatarEmoteChartData : ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>
{
	[NonSerialized]
	private List<AvatarEmoteDef> _avatarUserEmoteList;

	public List<AvatarEmoteDef> AvatarUserEmoteList
	{
		get
		{
			if (_avatarUserEmoteList == null)
			{
				_avatarUserEmoteList = ListChartData.GetGenericListWithDefID<AvatarEmoteDef>(instance.defIDDict, "18689");
			}
			return _avatarUserEmoteList;
		}
	}
}
