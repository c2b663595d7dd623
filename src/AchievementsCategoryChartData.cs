/// <summary>
/// Chart holding achievement category defs, looked up by def ID.
/// </summary>
public class AchievementsCategoryChartData : ChartDataObject<AchievementsCategoryDef, AchievementsCategoryChartData>
{

}
