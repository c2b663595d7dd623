/// <summary>
/// Sets TreasureHuntDifficultyDef as the row type of the generic ChartDataObject base.
/// </summary>
public class TreasureHuntDifficultyChartData : ChartDataObject<TreasureHuntDifficultyDef, TreasureHuntDifficultyChartData>
{
}
