/*
 * Chart table of DenAccessorySortDef entries, with no added behavior.
 */
using UnityEngine;

public class DenAccessorySortChartData : ChartDataObject<DenAccessorySortDef, DenAccessorySortChartData> 
{
}
