/*
 * Plain data holders for the bundle loader: serializable records that map bundle paths to packed
 * objects, manifest items, cached-ID records, and RuntimeBundle, which tracks one bundle's
 * download. RuntimeBundle moves from Downloading to Finished, Incompatible or Failed through
 * StartDownload and then one of its two completion calls, which BundleManager makes while polling
 * the www request. Both completion calls dispose the request and set it to null, so each may run
 * only once per StartDownload.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

#region AssetBundle Data Classes

[Serializable]
public class AssetBundlePackDataEntry
{
    public string packedBundlePath;
    public string packBundleObjectPath;
}

public class AssetBundlePackDataObject : ScriptableObject
{
    public List<AssetBundlePackDataEntry> packedBundleList = new List<AssetBundlePackDataEntry>();
}

[Serializable]
public class AssetBundlePackEntry
{
    public string bundlePath;
    public GameObject gameObject;
    public Object fileObject;
}

public class AssetBundlePackObject : ScriptableObject
{
    /// <summary>
    /// The loader matches entries by bundlePath against a RuntimeBundle's packedFileName when it
    /// opens a packed bundle.
    /// </summary>
    public List<AssetBundlePackEntry> objectList = new List<AssetBundlePackEntry>();
}

public class BundleManagerResourceManifestItem
{
    public string bundleFileName;
    public string resourcePath;
}

[Serializable]
public class RuntimeBundle
{
    public string path;        // asset path on server
    public ManifestDef manifestDef;
    public AssetBundle bundle;   // cached bundle instance
    public DownloadState state;
    public bool isHighPriority;

    public QualityLevel qualityLevel;

    public bool isCached;
    public bool stayLoaded;
    public bool downloadOnly;

    public float priorProgress;

    public int downloadAttemptCount;
    public float unloadTimer;
    public float downloadTimer;

    public bool packed;
    public string packedFileName;

    [NonSerialized]
    public WWW www;

    public void StartDownload()
    {
        state = DownloadState.Downloading;

        // With caching on, LoadFromCacheOrDownload keys the cache by URL and manifest timestamp,
        // so a changed timestamp fetches a new copy. An empty persistentDataPath falls back to a
        // plain request.
        if (GlobalSettingsManager.instance.bundleUseCaching)
        {
            if (string.IsNullOrEmpty(Application.persistentDataPath))
            {
                Dbg.Log("Application.persistentDataPath is invalid - using WWW");
                www = new WWW(manifestDef.DownloadURL);
            }
            else
                www = WWW.LoadFromCacheOrDownload(manifestDef.DownloadURL, manifestDef.timestamp);
        }
        else
            www = new WWW(manifestDef.DownloadURL);
    }

    public void OnDownloadSuccess()
    {
        state = DownloadState.Finished;
        bundle = www.assetBundle;

        if (bundle == null)
        {
            Dbg.LogError("NULL BUNDLE");
            // A request that finished without an error but produced no bundle is marked
            // Incompatible, which the loader handles apart from Failed.
            state = DownloadState.Incompatible;
        }

        downloadAttemptCount = 0;
        downloadTimer = 0;
        // The timer is reset to 15 seconds so UnLoadActiveBundles keeps the bundle that long
        // unless it is requested again.
        unloadTimer = 15f;
        www.Dispose();
        www = null;

        SingletonManagerBase<BundleManager>.instance.Log("Finished downloading bundle from " + manifestDef.DownloadURL);
    }

    public void OnDownloadError()
    {
        state = DownloadState.Failed;
        downloadTimer = 0;
        unloadTimer = 15f;

        SingletonManagerBase<BundleManager>.instance.LogError("Error downloading: " + manifestDef.DownloadURL + " (" + www.error + ")");

        www.Dispose();
        www = null;
    }
}

public class BundleManagerCachedBundleID
{
    public string bundleID;
    public ManifestDef manifestDef;
    public int timestamp;
}

#endregion
