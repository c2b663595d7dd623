/// <summary>
/// Sets StoreDef as the row type of the generic ChartDataObject base.
/// </summary>
public class StoreChartData : ChartDataObject<StoreDef, StoreChartData>
{
}
