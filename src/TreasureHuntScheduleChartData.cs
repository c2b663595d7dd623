/// <summary>
/// Sets TreasureHuntScheduleDef as the row type of the generic ChartDataObject base.
/// </summary>
public class TreasureHuntScheduleChartData : ChartDataObject<TreasureHuntScheduleDef, TreasureHuntScheduleChartData>
{
}
