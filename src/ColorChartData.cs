/// <summary>
/// Declares nothing of its own; it closes ChartDataObject over ColorDef and itself.
/// </summary>
public class ColorChartData : ChartDataObject<ColorDef, ColorChartData>
{
}
