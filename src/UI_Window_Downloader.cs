/*
 * Shows a progress popup while a static queue of asset bundles downloads, and closes itself once
 * the bar reaches 100%. A caller fills the queue with SetDownloadListToLevelPreload (uncached
 * level, music and preload bundles) before the window opens. OnOpen resets progress and starts the
 * download coroutine, which waits three frames, then starts idle items, removes finished ones and
 * updates the target progress. MUpdate eases the displayed bar toward that target and closes the
 * window when the rounded percentage reaches 100. A second coroutine swaps in a random localized
 * hint every 7 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FENSANOR.NGUI;

public class UI_Window_Downloader : UIWindow
{
	/// <summary>
	/// List definition loaded on first use in UpdateDownloadInfo; its refs are the localization
	/// keys for the rotating hints.
	/// </summary>
	private ListDef _bundleDownloaderDownloadingUpdatesDef;

	public static UI_Window_Downloader instance = null;
	public UISlider progressBar;
	public UILabel  labelDebug;
	public UILabel labelDownloadInfo;
	public UILabel labelDownloadPercent;
	
	/// <summary>
	/// Static so the queue can be filled before the window exists; DownloadBundlesInList drains it.
	/// </summary>
	private static List<DownloadItem> _downloadList = new List<DownloadItem>();
	/// <summary>
	/// Fraction of queued bundles finished, from 0 to 1; _currentProgress moves toward it.
	/// </summary>
	private float _desiredProgress;
	private float _currentProgress;
	private bool _canClose = false;

	/// <summary>
	/// Stored as floats so the progress fraction is computed with floating-point division.
	/// </summary>
	private float _currentItemNumber;
	private float _totalItemNumber;

	public static List<string> InitExcludeBundlePathList
	{
		get 
		{
			// Read again from list chart data on every access and stored in the static field.
			_initExcludeBundlePathList = ListChartData.GetStringListWithDefID("27295");
			return _initExcludeBundlePathList;
		}
	}

	[NonSerialized]
	private static List<string> _initExcludeBundlePathList;

	public static bool HasDownloadInList
	{
		get { return _downloadList.Count > 0; }
	}

	private float _fadeMultiplier
	{
		get { return Time.deltaTime * 2f; }
	}
	/// <summary>
	/// The bar moves at most half its length per second, so filling it from empty takes at least
	/// two seconds; at 60 fps one step is about 0.0083.
	/// </summary>
	private float _maxDelta
	{
		get { return Time.deltaTime * 0.5f; }
	}
	public override void MUpdate()
	{
		base.MUpdate();

		_currentProgress = Mathf.MoveTowards(_currentProgress , _desiredProgress , _maxDelta);
		progressBar.value = _currentProgress;

		// The percentage comes from the displayed value, not the target, so the window closes only
		// once the bar has visibly filled; 0.995, for example, already rounds to 100.
		int percentDone = Mathf.RoundToInt(progressBar.value * 100f);
		labelDownloadPercent.text = percentDone + "%";


		if (percentDone >= 100 && _canClose)
		{
			// _canClose is cleared before closing, so Close is called only once.
			_canClose = false;
			Close(true);
		}
	}

	// ===========================================================
	// OnChange Methods
	// -----------------------------------------------------------
	public void OnProgressValueChanged()
	{
	}

	// ===========================================================
	// Cache Methods
	// -----------------------------------------------------------
	public override void MOnDisable()
	{
		base.MOnDisable();
		Dbg.Log("Closed UI_Window_Downloader");
	}

	// ===========================================================
	// Override Methods
	// -----------------------------------------------------------
	protected override void OnOpen()
	{
		Dbg.Log("OnOpen UI_Window_Downloader");
		
		base.OnOpen();

		// The static instance points at the most recently opened window.
		instance = this;

		_desiredProgress = 0f;
		_currentProgress = 0f;
		progressBar.value = 0f;
		_canClose = true;

		// The download runs on SYBEVAN.instance rather than on this window, while the hint
		// rotation below runs on this window.
		SYBEVAN.instance.StartCoroutine(OpenDownloadAndClose());
		StartCoroutine(UpdateDownloadInfo());
	}



	// ===========================================================
	// Other Methods
	// -----------------------------------------------------------
	private IEnumerator OpenDownloadAndClose()
	{
		// Three frames pass before any download starts.
		yield return null;
		yield return null;
		yield return null;
		yield return SYBEVAN.instance.StartCoroutine(DownloadBundlesInList());
	}
	
	private IEnumerator DownloadAndInsertPackData()
	{
		// New definitions are collected separately and appended after the loop, so the loop over
		// defList does not reach its own additions.
		List<ManifestDef> nDefs = new List<ManifestDef>();
		for (int i = 0; i < ChartDataObject<ManifestDef, ManifestChartData>.instance.defList.Count; i++)
		{
			string cBundlePath = ChartDataObject<ManifestDef, ManifestChartData>.instance.defList[i].lowerDefName;
			// Only manifest entries whose lower-case name contains "packdata" are loaded as
			// pack-data objects.
			if (cBundlePath.Contains("packdata"))
			{
				Dbg.Log("Load PackData: " + ChartDataObject<ManifestDef, ManifestChartData>.instance.defList[i].lowerDefName);
				AssetBundlePackDataObject packDataObject = null;
				yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<AssetBundlePackDataObject>(cBundlePath, delegate (AssetBundlePackDataObject loadedasset) { packDataObject = loadedasset; }, null, QualityLevel.Default, false, false, true));
				if (packDataObject != null)
				{
					for (int iPackFile = 0; iPackFile < packDataObject.packedBundleList.Count; iPackFile++)
					{
						string cPackFileName = packDataObject.packedBundleList[iPackFile].packedBundlePath;
						Dbg.LogError(cPackFileName + " belongs to pack object " + packDataObject.packedBundleList[iPackFile].packBundleObjectPath);
						// Each packed bundle gets its own manifest definition, named by its bundle
						// ID, marked as packed, linked to its pack object path and given the pack
						// manifest's timestamp.
						ManifestDef nManifestDef = new ManifestDef();
						nManifestDef.defID = cPackFileName;
						nManifestDef.defName = BundleManager.GetBundleIDFromFileName(cPackFileName);
						nManifestDef.lowerDefName = BundleManager.GetBundleIDFromFileName(cPackFileName);
						nManifestDef.timestamp = ChartDataObject<ManifestDef, ManifestChartData>.instance.defList[i].timestamp;
						nManifestDef.packed = true;
						nManifestDef.packDefName = packDataObject.packedBundleList[iPackFile].packBundleObjectPath;
						nDefs.Add(nManifestDef);
					}
				}
			}
		}
		ChartDataObject<ManifestDef, ManifestChartData>.instance.defList.AddRange(nDefs);
		// Both lookup dictionaries are rebuilt so the appended definitions can be found by ID and
		// by name.
		ChartDataObject<ManifestDef, ManifestChartData>.instance.ReinitDefIDDict();
		ChartDataObject<ManifestDef, ManifestChartData>.instance.ReinitDefNameDict();
		yield break;
		
	}

	private IEnumerator UpdateDownloadInfo()
	{
		while(true)
		{
			if(_bundleDownloaderDownloadingUpdatesDef == null)
			{
				_bundleDownloaderDownloadingUpdatesDef = ChartDataObject<ListDef, ListChartData>.GetDefWithDefID("27361");
			}
			
			// The range check below keeps the label unchanged if the random index falls outside
			// the list, for example when the list is empty.
			int rndIdx = SharedUtils.Randomize(0, _bundleDownloaderDownloadingUpdatesDef.refs.Count - 1);

			Dbg.Log("_bundleDownloaderDownloadingUpdatesDef rndIdx: " + rndIdx);

			if(rndIdx >= 0 && rndIdx < _bundleDownloaderDownloadingUpdatesDef.refs.Count)
			{
				string downloadUpdateText = LocalizationChartData.GetString(_bundleDownloaderDownloadingUpdatesDef.refs[rndIdx]);
				labelDownloadInfo.text = downloadUpdateText;
			}
			
			// This coroutine runs on the window itself, so it stops when the window's object is
			// deactivated.
			yield return new WaitForSeconds(7f); //This time will be the time the windows get updatet with new update info
		}
	}
	
	private static bool IsInitBundleExcluded(ManifestDef inManifestDef)
	{
		//Check whether the file is cached. If so, where's the point in downloading it?
		if(inManifestDef.IsCached)
		{
			return true;
		}
		
		// Filter some bundles out so the game can initiate faster (do them after game is running)
		for (int i = 0; i < InitExcludeBundlePathList.Count; i++)
		{
			if (inManifestDef.defName.StartsWith(InitExcludeBundlePathList[i]))
			{
				return true;
			}
		}
		return false;
	}

	public static void SetDownloadListToLevelPreload(LevelDef inLevelDef)
    {
		// Each call replaces the whole queue.
		_downloadList.Clear();

        List<string> preloadList = new List<string>();
		
        // The level's own bundle path is "/Levels/" plus its bundle ID, normalized by
        // BundleManager.RepairBundleIDString; it is queued only if a manifest exists and it is not
        // cached.
        string repairedDefName = BundleManager.RepairBundleIDString("/Levels/" + inLevelDef.bundleID);
        ManifestDef repairedManifestDef = ChartDataObject<ManifestDef, ManifestChartData>.GetDefWithDefName(repairedDefName);
		if (repairedManifestDef != null && !repairedManifestDef.IsCached)
		{
             _downloadList.Add(new DownloadItem() {bundlePath = repairedManifestDef.lowerDefName });
		}
	
        //Query Music Track ID
        if(inLevelDef.musicTrackID != "-1")
        {
             AudioMusicDef audioMusicDef = ChartDataObject<AudioMusicDef, AudioMusicChartData>.GetDefWithDefID(inLevelDef.musicTrackID);
	         string repairAudioBundleString = BundleManager.RepairBundleIDString(audioMusicDef.fullBundleID);
	
	         ManifestDef audioManifestDef = null;
	         // An empty repaired music bundle string skips the manifest lookup and queues nothing.
	         if(!String.IsNullOrEmpty(repairAudioBundleString))
	         {
	             audioManifestDef = ChartDataObject<ManifestDef, ManifestChartData>.GetDefWithDefName(repairAudioBundleString);
	         }
	         if (audioManifestDef != null && !audioManifestDef.IsCached)
	         {
	             _downloadList.Add(new DownloadItem() { bundlePath = audioManifestDef.lowerDefName});
	         }
        }

        // Empty preload IDs are dropped.
        if(inLevelDef.preloadBundleIDs.Count > 0)
		    for (int i = 0; i < inLevelDef.preloadBundleIDs.Count; i++)
		        if (!System.String.IsNullOrEmpty(inLevelDef.preloadBundleIDs[i]))
					preloadList.Add(inLevelDef.preloadBundleIDs[i]);


        // Each preload ID acts as a prefix: every manifest definition whose name starts with it is
        // considered, and the uncached ones are queued.
        for(int i = 0; i < preloadList.Count; i++)
        {
            string bundleIDString = BundleManager.RepairBundleIDString(preloadList[i]);
            List<ManifestDef> manifestDefs = new List<ManifestDef>();

            for(int j = 0; j < ChartDataObject<ManifestDef, ManifestChartData>.instance.defList.Count; j++)
            {
                if(ChartDataObject<ManifestDef, ManifestChartData>.instance.defList[j].defName.StartsWith(bundleIDString))
                {
                    manifestDefs.Add(ChartDataObject<ManifestDef, ManifestChartData>.instance.defList[j]);
                }
            }
            
            foreach(ManifestDef manifestDef in manifestDefs)
            {
                if(!manifestDef.IsCached)
                {
                    _downloadList.Add(new DownloadItem(){bundlePath = manifestDef.lowerDefName});
                }
            }
        }
    }
    

	public static void SetDownloadListToInitBundles()
	{
		_downloadList.Clear();
	}
    

	public IEnumerator DownloadBundlesInList()
	{
		// The concurrency limit comes from global chart data with a default of 0 and is cleared
		// back to null once the queue is empty.
		int maxConcurrentDownloads = GlobalChartData.GetIntWithDefID("27591", 0);
		// Bundle Manager uses the overrideConcurrentDownloads instead of maxConcurrentDownloads
		BundleManager.instance.overrideConcurrentDownloads = maxConcurrentDownloads;

		int bundleCountToDownload = _downloadList.Count;

		Dbg.Log("Downloading " + bundleCountToDownload + " bundles...");

        for(int i = 0; i < _downloadList.Count; i++)
		{
			Dbg.Log("   " + _downloadList[i].bundlePath);
		}

        //increment damper
		_totalItemNumber   = (float)bundleCountToDownload;
		_currentItemNumber = 0f;

        while(_downloadList.Count > 0)
        {
            // At most the first 50 entries are examined each frame.
            for(int i = 0; i < 50; i++)
            {
                if(i >= _downloadList.Count)
                {
                    break;
                }
    
                DownloadItem downloadItem = _downloadList[i];

                if(downloadItem.state == DownloadState.Finished)
                {
					//increment damper
					_currentItemNumber++;
					// Example: with 4 queued bundles, the third one to finish sets the target to
					// 0.75.
					_desiredProgress = _currentItemNumber / _totalItemNumber;
                    _downloadList.RemoveAt(i);
                    // Stepping the index back after RemoveAt makes the loop examine the entry that
                    // shifted into slot i.
                    i--;
                }
                else if(downloadItem.state == DownloadState.Idle)
                {
                    // StartCoroutine runs Download up to its first yield at once, so the state is
                    // already Downloading and the item is not started twice on the next pass.
                    SYBEVAN.instance.StartCoroutine(downloadItem.Download());
                }
                else if (downloadItem.state == DownloadState.Downloading)
                {
					labelDebug.text = String.Empty;
                }
                else
                {
                    // Other states
                    // Loading
                    // Caching
                    // ----
                    // Do nothing and wait for them to load 
                }
            }

            // The queue is re-scanned once per frame until every item has been removed.
            yield return new WaitForEndOfFrame();
        }

		// Back to default max. concurrent downloads
		BundleManager.instance.overrideConcurrentDownloads = null;

	}

    private class DownloadItem
    {
        public string bundlePath;
        public DownloadState state;
        
        public IEnumerator Download()
        {
            state = DownloadState.Downloading;
            // The load is requested without a callback; the state becomes Finished when the load
            // coroutine returns, and DownloadBundlesInList polls this field.
            yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<UnityEngine.Object>(bundlePath, null, null, QualityLevel.Default, false, false, true));
            state = DownloadState.Finished;
        }
    }
}
