/*
 * Chart table of EBookDef entries, with no added behavior.
 */
using UnityEngine;

public class EBookChartData : ChartDataObject<EBookDef, EBookChartData> 
{
}
