/// <summary>
/// Chart of bundle pack defs with no logic beyond the base chart.
/// </summary>
public class BundlePackChartData : ChartDataObject<BundlePackDef, BundlePackChartData>
{
}
