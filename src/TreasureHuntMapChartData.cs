/// <summary>
/// Sets TreasureHuntMapDef as the row type of the generic ChartDataObject base.
/// </summary>
public class TreasureHuntMapChartData : ChartDataObject<TreasureHuntMapDef, TreasureHuntMapChartData>
{
}
