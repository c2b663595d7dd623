/// <summary>
/// Sets PartyScheduleDef as the row type of the generic ChartDataObject base.
/// </summary>
public class PartyScheduleChartData : ChartDataObject<PartyScheduleDef, PartyScheduleChartData>
{
}
