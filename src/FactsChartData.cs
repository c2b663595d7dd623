/*
 * Chart table of FactsDef entries, with no added behavior.
 */
using UnityEngine;

public class FactsChartData : ChartDataObject<FactsDef, FactsChartData>
{
}
