/// <summary>
/// Chart table of DenFlooringDef entries, tagged with the DenFlooring/ bundle root path.
/// </summary>
[BundleRootPathAttribute("DenFlooring/")]
public class DenFlooringChartData : ChartDataObject<DenFlooringDef, DenFlooringChartData> 
{
}
