/*
 * Chart table of EpicDenDef entries, with no added behavior.
 */
using UnityEngine;

public class EpicDenChartData : ChartDataObject<EpicDenDef, EpicDenChartData>
{
}
