/*
 * Chart table of DenWallpaperDef entries, tagged with the DenWallpaper/ bundle root.
 */
using UnityEngine;

[BundleRootPathAttribute("DenWallpaper/")]
public class DenWallpaperChartData : ChartDataObject<DenWallpaperDef, DenWallpaperChartData> 
{
}
