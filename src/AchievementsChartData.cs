/// <summary>
/// Chart holding achievement defs, looked up by def ID.
/// </summary>
public class AchievementsChartData : ChartDataObject<AchievementsDef, AchievementsChartData>
{

}
