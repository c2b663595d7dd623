/// <summary>
/// Chart of accessory sort defs, each tied to one attach point.
/// </summary>
public class AvatarAccessorySortChartData : ChartDataObject<AvatarAccessorySortDef, AvatarAccessorySortChartData>
{
	public static AvatarAccessorySortDef GetDefWithAttachPoint(Actor_Accessory_AttachPoint inAttachPoint)
	{
		// Linear scan that returns the first def whose attach point matches, or null.
		for (int i = 0; i < ChartDataObject<AvatarAccessorySortDef, AvatarAccessorySortChartData>.instance.defList.Count; i++)
		{
			if (ChartDataObject<AvatarAccessorySortDef, AvatarAccessorySortChartData>.instance.defList[i].attachPoint == inAttachPoint)
			{
				return ChartDataObject<AvatarAccessorySortDef, AvatarAccessorySortChartData>.instance.defList[i];
			}
		}
		return null;
	}
}
