/*
 * Chart table of DenMusicDef entries, with no added behavior.
 */
using UnityEngine;

public class DenMusicChartData : ChartDataObject<DenMusicDef, DenMusicChartData> 
{
}
