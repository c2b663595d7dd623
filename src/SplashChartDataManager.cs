/*
 * Downloads and reloads the splash-stage chart objects through reflection. Init caches this
 * class's public instance fields, then walks them one at a time, and only in download chart mode.
 * For each chart object that has a public "initMode" field, it starts the download, calls
 * SetInstance, waits frame by frame until "isDownloading" is false, and then calls LazyReload.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;


public class SplashChartDataManager : SingletonManagerBase<SplashChartDataManager>
{
    public GlobalChartData globalChartData;
    public URLChartData urlChartData;
    public LocalizationChartData localizationChartData;

    /// <summary>
    /// Static and filled in Init, so DownloadAndReloadAllCharts must not run before Init.
    /// </summary>
    static FieldInfo[] _fields;
    public SplashChartDataManager() { }

    public override IEnumerator Init()
    {
        _fields = GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

        yield return SYBEVAN.instance.StartCoroutine(DownloadAndReloadAllCharts());
    }

    public IEnumerator DownloadAndReloadAllCharts()
    {
        Dbg.Log("Downloading and reloading all splash charts");
        if (GlobalSettingsManager.instance == null)
        {
            Dbg.LogError("************************* GlobalSettingsManager.instance is NULL");
            yield break;
        }
        if (GlobalSettingsManager.instance.chartMode != ChartManagerMode.DownloadChart)
        {
            yield break;
        }
        bool isDownloading = false;
        for (int i = 0; i < _fields.Length; i++)
        {
            // A field whose object type has no public initMode field is skipped, so only chart
            // objects go through the download steps.
            FieldInfo fieldInitMode = _fields[i].GetValue(this).GetType().GetField("initMode", BindingFlags.Public | BindingFlags.Instance);
            if (fieldInitMode == null)
            {
                continue;
            }
            MethodInfo methodDownload = _fields[i].GetValue(this).GetType().GetMethod("StartDownloadCSVChartRunTime");
            methodDownload.Invoke(_fields[i].GetValue(this), null);

            MethodInfo methodSetInstance = _fields[i].GetValue(this).GetType().GetMethod("SetInstance", BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            methodSetInstance.Invoke(_fields[i].GetValue(this), null);

            FieldInfo fieldIsDownloading = _fields[i].GetValue(this).GetType().GetField("isDownloading", BindingFlags.Public | BindingFlags.Instance);
            isDownloading = false;
            // The do-while always yields at least one frame, even when the download has already
            // finished.
            do
            {
                isDownloading = (bool)fieldIsDownloading.GetValue(_fields[i].GetValue(this));
                yield return null;
            }
            while (isDownloading);

            // Runs only after the download loop exits, so each chart reloads from completed data
            // before the next one starts downloading.
            MethodInfo methodLazyReload = _fields[i].GetValue(this).GetType().GetMethod("LazyReload", BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            methodLazyReload.Invoke(_fields[i].GetValue(this), null);
        }
    }
}
