/// <summary>
/// Sets PartyDef as the row type of the generic ChartDataObject base.
/// </summary>
public class PartyChartData : ChartDataObject<PartyDef, PartyChartData>
{
}
