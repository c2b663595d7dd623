/// <summary>
/// Sets PrizeDef as the row type of the generic ChartDataObject base.
/// </summary>
public class PrizeChartData : ChartDataObject<PrizeDef, PrizeChartData>
{
}
