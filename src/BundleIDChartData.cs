/// <summary>
/// Chart of bundle ID defs, each mapping an ID to a bundle path.
/// </summary>
public class BundleIDChartData : ChartDataObject<BundleIDDef, BundleIDChartData>
{
}
