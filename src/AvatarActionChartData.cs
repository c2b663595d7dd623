/// <summary>
/// Chart of avatar action defs, marked with an empty bundle root path.
/// </summary>
[BundleRootPath("")]
public class AvatarActionChartData : ChartDataObject<AvatarActionDef, AvatarActionChartData>
{
}
