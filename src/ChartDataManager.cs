/*
 * Downloads and installs the game's chart data objects at runtime, reaching each chart through
 * reflection over this class's public instance fields. Init caches those fields in the static
 * _fields array and then runs SoftDownloadAllCharts, so every other method needs Init to have run
 * first. Each chart is driven by member names: its public initMode field decides when it loads,
 * StartDownloadCSVChartRunTime begins the download, its public isDownloading flag is polled each
 * frame until the download ends, and SetInstance installs it. Nothing is downloaded unless
 * GlobalSettingsManager's chartMode is DownloadChart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class ChartDataManager : SingletonManagerBase<ChartDataManager>
{
    /// <summary>
    /// GetFields in Init picks up each public instance field below, so a chart declared here joins
    /// the download passes. A chart type without a public initMode field is skipped by every pass
    /// that sorts charts by initMode.
    /// </summary>
    public StreamingManifestChartData streamingManifestChartData;
    public ManifestChartData manifestChartData;
    public GlobalChartData globalChartData;
    public DebugChartData debugChartData;
    public URLChartData urlChartData;
    public AnalyticsChartData analyticsChartData;
    public BuildVersionsChartData buildVersionsChartData;
    public LocalizationChartData localizationChartData;
    public LoadingChartData loadingChartData;
    public WindowChartData windowChartData;
    public AudioMusicChartData audioMusicChartData;
    public AudioCategoryChartData audioCategoryChartData;
    public AudioChartData audioChartData;
    public AudioClipChartData audioClipChartData;
    public CalendarChartData calendarChartData;
    public ColorChartData colorChartData;
    public ImageChartData imageChartData;
    public AvatarChartData avatarChartData;
    public AvatarActorChartData avatarActorChartData;
    public AvatarEmoteChartData avatarEmoteChartData;
    public AvatarActionChartData avatarActionChartData;
    public AvatarAccessoryChartData avatarAccessoryChartData;
    public AvatarEyeChartData avatarEyeChartData;
    public AvatarPatternChartData avatarPatternChartData;
    public EBookChartData ebookChartData;
    public LevelChartData levelChartData;
    public LevelOverrideChartData levelOverrideChartData;
    public DenAccessoryChartData denAccessoryChartData;
    public DenAccessorySortChartData denAccessorySortChartData;
    public DenChartData denChartData;
    public DenMusicChartData denMusicChartData;
    public AvatarAccessorySortChartData avatarAccessorySortChartData;
    public AvatarAccessorySetChartData avatarAccessorySetChartData;
    public MiniGameChartData miniGameChartData;
    public MiniGameBalanceChartData miniGameBalanceChartData;
    public NameBadgeChartData nameBadgeChartData;
    public ListChartData listChartData;
    public DailyGiftChartData dailyGiftChartData;
    public MovieChartData movieChartData;
    public StoreAccessoriesChartData storeAccessoriesChartData;
    public StoreChartData storeChartData;
    public FactsChartData factsChartData;
    public TreasureHuntScheduleChartData treasureHuntScheduleChartData;
    public TreasureHuntChartData treasureHuntChartData;
    public TreasureHuntDifficultyChartData treasureHuntDifficultyChartData;
    public ChatChartData chatChartData;
    public UserVarsChartData userVarsChartData;
    public TutorialChartData tutorialChartData;
    public BundlePackChartData bundlePackChartData;
    public PartyChartData partyChartData;
    public PartyScheduleChartData partyScheduleChartData;
    public CurrencyChartData currencyChartData;
    public PrizeChartData prizeChartData;
    public PrizeChestChartData prizeChestChartData;
    public IAPChartData iapChartData;
    public BundleIDChartData bundleIDChartData;
    public NotificationChartData notificationChartData;
    public AchievementsChartData achievementsChartData;
    public EpicDenChartData epicDenChartData;
    public JamaaJournalChartData jamaaJournalChartData;

    /// <summary>
    /// Static, so it is shared by all instances, and each Init call overwrites it.
    /// </summary>
    private static FieldInfo[] _fields;
    
    public override IEnumerator Init()
    {   
        _fields = GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        // Yielding on the started coroutine makes Init finish only after the chart downloads have
        // ended.
        yield return SYBEVAN.instance.StartCoroutine(SoftDownloadAllCharts());
    }


    public IEnumerator DownloadAndReloadAllCharts()
    {
        Dbg.Log("Downloading and reloading all charts");
        yield return SYBEVAN.instance.StartCoroutine(SoftDownloadAllCharts());
    }

    public IEnumerator SoftDownloadAllCharts()
    {
        // yield break ends the coroutine at once, so a caller yielding on it resumes on the same
        // frame and no chart is touched.
        if (SingletonManagerBase<GlobalSettingsManager>.instance.chartMode != ChartManagerMode.DownloadChart) yield break;

        bool isDownloading = false;
        //Process GameInit first
        for (int i = 0; i < _fields.Length; i++)
        {
            // GameInit charts go first and one at a time. Each is downloaded, waited for and
            // lazily reloaded before the next starts, and before any other chart begins.
            FieldInfo fieldInitMode = _fields[i].GetValue(this).GetType().GetField("initMode", BindingFlags.Public | BindingFlags.Instance);
            if (fieldInitMode == null) continue;
            ChartInitMode cInitMode = (ChartInitMode)fieldInitMode.GetValue(_fields[i].GetValue(this));

            if (cInitMode == ChartInitMode.GameInit)
            {
                //You need to call the DownloadCSVChartRunTime first, then call the SetInstance method after.
                MethodInfo methodDownload = _fields[i].GetValue(this).GetType().GetMethod("StartDownloadCSVChartRunTime");
                methodDownload.Invoke(_fields[i].GetValue(this), null);

                MethodInfo methodSetInstance = _fields[i].GetValue(this).GetType().GetMethod("SetInstance", BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance);
                methodSetInstance.Invoke(_fields[i].GetValue(this), null);

                FieldInfo fieldIsDownloading = _fields[i].GetValue(this).GetType().GetField("isDownloading", BindingFlags.Public | BindingFlags.Instance);
                isDownloading = false;
                // The do-while yields at least one frame per chart even if the download already
                // ended, and it waits without limit while isDownloading stays true. This pass
                // never reads isSuccess.
                do
                {
                    isDownloading = (bool)fieldIsDownloading.GetValue(_fields[i].GetValue(this));
                    yield return null;
                } while (isDownloading == true);

                // FlattenHierarchy lets an inherited public LazyReload be found.
                MethodInfo methodLazyReload = _fields[i].GetValue(this).GetType().GetMethod("LazyReload", BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance);
                methodLazyReload.Invoke(_fields[i].GetValue(this), null);
            }
        }



        // The second pass starts downloads for every chart except EditorOnly and GameInit ones and
        // calls SetInstance right away without waiting, so these downloads overlap.
        for (int i = 0; i < _fields.Length; i++)
        {
            FieldInfo fieldInitMode = _fields[i].GetValue(this).GetType().GetField("initMode", BindingFlags.Public | BindingFlags.Instance);
            if (fieldInitMode == null) continue;
            ChartInitMode cInitMode = (ChartInitMode)fieldInitMode.GetValue(_fields[i].GetValue(this));

            bool downloadThisChart = true;

            if (cInitMode == ChartInitMode.EditorOnly) downloadThisChart = false;
            if (cInitMode == ChartInitMode.GameInit) downloadThisChart = false;

            if (downloadThisChart)
            {
                Log("Loading " + _fields[i].GetValue(this).GetType().Name);
                MethodInfo methodDownload = _fields[i].GetValue(this).GetType().GetMethod("StartDownloadCSVChartRunTime");
                methodDownload.Invoke(_fields[i].GetValue(this), null);

                MethodInfo methodSetInstance = _fields[i].GetValue(this).GetType().GetMethod("SetInstance", BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance);
                methodSetInstance.Invoke(_fields[i].GetValue(this), null);
            }
        }

        //Check if all charts finish downloading.
        isDownloading = false;
        // Scans all charts once per frame and repeats while any still reports isDownloading. A
        // null field value, or a chart with no isDownloading field, counts as finished. The loop
        // always yields at least once.
        do
        {
            isDownloading = false;
            for (int i = 0; i < _fields.Length; i++)
            {
                if (_fields[i].GetValue(this) == null) continue;
                FieldInfo fieldIsDownloading = _fields[i].GetValue(this).GetType().GetField("isDownloading", BindingFlags.Public | BindingFlags.Instance);
                if (fieldIsDownloading == null) continue;
                bool fieldIsDownloadingValue = (bool)fieldIsDownloading.GetValue(_fields[i].GetValue(this));

                if (fieldIsDownloadingValue == true)
                {
                    isDownloading = true;
                    break;
                }
            }
            yield return null;
        } while (isDownloading == true);
    }



    /// <summary>
    /// Unlike SoftDownloadAllCharts, this loads only charts whose initMode equals inInitMode, one
    /// at a time, and calls SetInstance only after the download ends and isSuccess is true.
    /// LazyReload is never called here. Passing EditorOnly loads nothing.
    /// </summary>
    public IEnumerator DownloadAndReloadCharts(ChartInitMode inInitMode)
    {
        if (SingletonManagerBase<GlobalSettingsManager>.instance.chartMode == ChartManagerMode.DownloadChart)
        {

            Log("Downloading " + inInitMode.ToString() + " Charts");

            for (int i = 0; i < _fields.Length; i++)
            {
                FieldInfo fieldInitMode = _fields[i].GetValue(this).GetType().GetField("initMode", BindingFlags.Public | BindingFlags.Instance);
                if (fieldInitMode == null) continue;
                ChartInitMode cInitMode = (ChartInitMode)fieldInitMode.GetValue(_fields[i].GetValue(this));


                bool downloadThisChart = (cInitMode == inInitMode);
                if (cInitMode == ChartInitMode.EditorOnly) downloadThisChart = false;
                if (downloadThisChart)
                {
                    Log("Downloading " + _fields[i].GetValue(this).GetType().Name);
                    MethodInfo methodDownload = _fields[i].GetValue(this).GetType().GetMethod("StartDownloadCSVChartRunTime");
                    methodDownload.Invoke(_fields[i].GetValue(this), null);

                    FieldInfo fieldIsDownloading = _fields[i].GetValue(this).GetType().GetField("isDownloading", BindingFlags.Public | BindingFlags.Instance);
                    bool fieldIsDownloadingValue = (bool)fieldIsDownloading.GetValue(_fields[i].GetValue(this));

                    // isDownloading is read once before the loop, so a download that has already
                    // ended costs no frame.
                    if (fieldIsDownloadingValue == true)
                    {
                        do
                        {
                            fieldIsDownloadingValue = (bool)fieldIsDownloading.GetValue(_fields[i].GetValue(this));
                            yield return null;
                        } while (fieldIsDownloadingValue == true);
                    }
                    FieldInfo fieldIsSuccess = _fields[i].GetValue(this).GetType().GetField("isSuccess", BindingFlags.Public | BindingFlags.Instance);
                    bool fieldIsSuccessValue = (bool)fieldIsSuccess.GetValue(_fields[i].GetValue(this));

                    // The first failed chart resets the game core with CHART_ERROR and ends the
                    // coroutine. That chart never gets SetInstance, and later charts in _fields
                    // are never started.
                    if (fieldIsSuccessValue == false)
                    {
                        Dbg.LogError("Chart Download Failure - " + _fields[i].GetValue(this).GetType().Name + ", halting game");
                        SharedUtils.CoreReset(SplashError.CHART_ERROR);
                        yield break;
                    }


                    MethodInfo methodSetInstance = _fields[i].GetValue(this).GetType().GetMethod("SetInstance", BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance);
                    methodSetInstance.Invoke(_fields[i].GetValue(this), null);
                }
            }
        }
    }

    /// <summary>
    /// Looks for the chart whose type name is inChartName plus "ChartData"; for example, "Avatar"
    /// matches AvatarChartData. The name must match exactly, case included.
    /// </summary>
    public BundledDef GenericGetBundledDefWithDefID(string inChartName, string inDefID)
    {
        inChartName += "ChartData";
        for (int i2 = 0; i2 < _fields.Length; i2++)
        {
            if ((_fields[i2].GetValue(this).GetType().Name) == inChartName)
            {
                // GetDefWithDefID is looked up as a static method, so Invoke ignores the target
                // object. The "as" cast yields null when the returned object is not a BundledDef.
                MethodInfo methodSetInstance = _fields[i2].GetValue(this).GetType().GetMethod("GetDefWithDefID", BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static);
                BundledDef test = methodSetInstance.Invoke(_fields[i2].GetValue(this), new object[] { inDefID, true }) as BundledDef;

                return test;
            }
        }
        // Reached only when no field's type name matches. A matching chart that returns null does
        // not log.
        Dbg.LogError("Unable to find " +inDefID + " in chart " + inChartName);
        return null;
    }
}
