/// <summary>
/// Chart of build version defs with no logic beyond the base chart.
/// </summary>
public class BuildVersionsChartData : ChartDataObject<BuildVersionsDef, BuildVersionsChartData>
{
}
