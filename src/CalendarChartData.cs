/// <summary>
/// Chart of calendar defs used to gate content by day or date range.
/// </summary>
public class CalendarChartData : ChartDataObject<CalendarDef, CalendarChartData>
{
}
