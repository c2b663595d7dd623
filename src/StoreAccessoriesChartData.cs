/// <summary>
/// Sets StoreAccessoriesDef as the row type of the generic ChartDataObject base.
/// </summary>
public class StoreAccessoriesChartData : ChartDataObject<StoreAccessoriesDef, StoreAccessoriesChartData>
{
}
