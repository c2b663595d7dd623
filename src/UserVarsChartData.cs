/// <summary>
/// Sets UserVarDef as the row type of the generic ChartDataObject base.
/// </summary>
public class UserVarsChartData : ChartDataObject<UserVarDef, UserVarsChartData>
{
}
