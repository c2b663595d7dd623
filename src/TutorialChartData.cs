/// <summary>
/// Sets TutorialDef as the row type of the generic ChartDataObject base.
/// </summary>
public class TutorialChartData : ChartDataObject<TutorialDef, TutorialChartData>
{
}
