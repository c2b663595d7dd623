/*
 * Chart table of CurrencyDef entries, with no behavior beyond its ChartDataObject base.
 */
using UnityEngine;

public class CurrencyChartData : ChartDataObject<CurrencyDef, CurrencyChartData> 
{
}
