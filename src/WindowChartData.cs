/// <summary>
/// Sets WindowDef as the row type of the generic ChartDataObject base.
/// </summary>
public class WindowChartData : ChartDataObject<WindowDef, WindowChartData>
{
}
