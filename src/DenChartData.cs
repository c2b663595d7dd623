/*
 * Chart table of DenDef entries, with no added behavior.
 */
using UnityEngine;

public class DenChartData : ChartDataObject<DenDef, DenChartData> 
{
}
