/// <summary>
/// Chart of avatar actor defs rooted under the Actors folder.
/// </summary>
public class AvatarActorChartData : ChartDataObject<AvatarActorDef, AvatarActorChartData>
{
	public override string BundleRoot
	{
		get
		{
			return "Actors/";
		}
	}
}
