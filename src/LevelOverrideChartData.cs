/*
 * Chart of level override defs, which LevelDef fetches through its override refs.
 */
using UnityEngine;

public class LevelOverrideChartData : ChartDataObject<LevelOverrideDef, LevelOverrideChartData>
{

}
