/// <summary>
/// Sets TreasureHuntDef as the row type of the generic ChartDataObject base.
/// </summary>
public class TreasureHuntChartData : ChartDataObject<TreasureHuntDef, TreasureHuntChartData>
{
}
