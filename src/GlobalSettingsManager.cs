/*
 * Holds inspector settings for the build, platform, language, quality, charts, asset bundles,
 * networking and debugging. Other code reads these through the singleton. Init forces release
 * values into the chart, bundle and debug fields, so inspector values for those do not survive
 * startup. The static URL helpers pick a content base address, either from an environment variable
 * or from the server tier, and append the current build. Local save data is flushed when the
 * application quits.
 */
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GlobalSettingsManager : SingletonManagerBase<GlobalSettingsManager>
{
    [Header("Version")]
    public string version = "1.0";

    /// <summary>
    /// currentBuild becomes a path segment in both the chart URL and the asset bundle URL.
    /// </summary>
    [Header("Current Build")]
    [RootSelector("Build ID", "BuildVersionsChartData", true, false)]
    public string currentBuild = "Dev";

    [Header("Platform")]
    public SimplePlatform platformEmulatedPlatform = SimplePlatform.iOS;
    public bool platformEmulatePlatformInEditor = false;
    public bool platformEmulatePhoneInEditor = false;

    [Header("Localization")]
    public SystemLanguage editorLanguage = SystemLanguage.English;
    /// <summary>
    /// Static, so the resolved language is shared by every instance and survives reloads of this
    /// component.
    /// </summary>
    private static SystemLanguage? _language;
    public bool showUnlocalizedLabels;

    [Header("Quality")]
    public QualityLevel quality = QualityLevel.High;
    public bool qualityAutoSetOnDevice = true;

    [Header("Charts")]
    public ChartManagerMode chartMode;
    public bool chartUseCachingInEditor = true;
    public bool chartUseCachingOnDevice = true;

    [Header("Asset Bundles")]
    public BundleManagerMode bundleMode;
    public SimplePlatform bundlePlatform;
    public bool bundleEmulateSlowBundlesInEditor = false;
    public bool bundleUseDownloaderInEditor = false;
    public bool bundleUseDownloaderOnDevice = true;
    public bool bundleUseCachingInEditor = false;
    public bool bundleUseCachingOnDevice = true;

    [Header("Networking")]
    public ServerTier serverTier;
    public bool offlineOnly = false;
    public bool forceAutoLoginInEditor = false;
    public bool forceKeepAlive = false;

    [Header("Debug")]
    public bool airplaneMode = false;
    [RootSelector("Login Level", "LevelChartData", false, false)]
    public string loginLevelID;
    [RootSelector("Start Level", "LevelChartData", false, false)]
    public string startLevelID;
    [RootSelector("Start Avatar", "AvatarChartData", false, false)]
    public string startAvatarID;
    public bool showNewsPageInEditor = false;
    public bool multipleAvatars = false;

    private const string DevBaseURL = "http://203.0.113.10:6969/public/content/";
    private const string ProdBaseURL = "https://content-cdn.example/";
    private const string StageBaseURL = "https://stage-content-cdn.example/";

    private static string _networkChartURL = null;
    private static string _networkAssetBundleURL = null;

    public SystemLanguage language
    {
        get
        {
            // Resolved lazily on first read. An unsupported system language falls back to English,
            // and the account language id is set from the result. The setter does not update that
            // id.
            if (_language == null)
            {
                _language = Application.systemLanguage;

                if (!LocalizationChartData.systemLanguageMap.ContainsKey(_language.Value)) _language = SystemLanguage.English;

                UserInfo.Me.AccountLanguageId = LocalizationChartData.SystemLanguageToLanguageId(_language.Value);
            }
            return _language.Value;
        }
        set
        {
            _language = value;
        }
    }

    public bool IsLanguageReversed { get { return language == SystemLanguage.French || language == SystemLanguage.Portuguese || language == SystemLanguage.Spanish; } }

    /// <summary>
    /// Only the on-device flags are read, so the in-editor caching and downloader flags have no
    /// effect through these properties.
    /// </summary>
    public bool chartUseCaching
    {
        get
        {
            return chartUseCachingOnDevice;
        }
    }

    public bool bundleUseDownloader
    {
        get
        {
            return (bundleUseDownloaderOnDevice);
        }
    }

    public bool bundleUseCaching
    {
        get
        {
            return (bundleUseCachingOnDevice); 
        }
    }

    public static string GetDevCDNBaseURL()
    {
        return DevBaseURL;
    }

    public static string GetCDNBaseURL()
    {
        // CONTENT_BASE_URL (e.g. file:///path/to/Data/) replaces the fixed addresses below.
        string url = System.Environment.GetEnvironmentVariable("CONTENT_BASE_URL");
        if (!string.IsNullOrEmpty(url))
        {
            return url.EndsWith("/") ? url : url + "/";
        }
        switch (SingletonManagerBase<GlobalSettingsManager>.instance.serverTier)
        {
            case ServerTier.PROD:
                url = ProdBaseURL;
                break;
            case ServerTier.STAGE:
                url = StageBaseURL;
                break;
            // Any tier other than PROD or STAGE uses the dev address.
            default:
                url = GetDevCDNBaseURL();
                break;
        }
        return url;
    }

    public static string GetNetworkChartURL()
    {
        // Rebuilt on every call. Base B/ with the default build Dev gives B/Dev/charts/. The
        // static field only keeps the last result.
        _networkChartURL = GetCDNBaseURL() + instance.currentBuild + "/charts/";
        return _networkChartURL;
    }

    public static string GetNetworkAssetBundleURL()
    {
        _networkAssetBundleURL = GetCDNBaseURL() + instance.currentBuild + "/assetBundles/";
        return _networkAssetBundleURL;
    }

    public override IEnumerator Init()
    {
        // Safe settings run first, but SetReleaseSettings then sets bundleMode to
        // NetworkAndStreaming regardless of their outcome.
        SetSafeSettingsForCurrentPlatform();
        SetReleaseSettings();
        forceKeepAlive = false;
        yield break;
    }
    
    private void SetSafeSettingsForCurrentPlatform()
    {
        // Only LocalBundle and ProjectFile are replaced, with a logged error. Other modes stay as
        // set.
        switch (bundleMode)
        {
            case BundleManagerMode.LocalBundle:
            case BundleManagerMode.ProjectFile:
            {
                LogError("Invalid bundleMode " + bundleMode + " for non editor platform, changing to network");
                bundleMode = BundleManagerMode.NetworkAndStreaming;
                break;
            }
        }
    }

    private void SetReleaseSettings()
    {
        // Runs unconditionally from Init. Fields not listed here, such as offlineOnly or
        // forceAutoLoginInEditor, keep their inspector values.
        LogError("DEBUG define symbol not set, resetting all global settings to release!");
        airplaneMode = false;
        chartMode = ChartManagerMode.DownloadChart;
        bundleMode = BundleManagerMode.NetworkAndStreaming;
        showUnlocalizedLabels = false;
        qualityAutoSetOnDevice = true;
        bundleUseCachingOnDevice = true;
        showNewsPageInEditor = false;
    }

    // make sure to save
    private void OnApplicationQuit()
    {
        LocalSaveManager.Save(true);
    }
}
