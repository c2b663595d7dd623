/// <summary>
/// Sets PrizeChestDef as the row type of the generic ChartDataObject base.
/// </summary>
public class PrizeChestChartData : ChartDataObject<PrizeChestDef, PrizeChestChartData>
{
}
