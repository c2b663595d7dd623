/// <summary>
/// Chart holding analytics defs, looked up by def ID.
/// </summary>
public class AnalyticsChartData : ChartDataObject<AnalyticsDef, AnalyticsChartData>
{

}
