/*
 * Loads asset bundles by path through a single polling download coroutine, and keeps loaded
 * bundles alive for a short timeout. LoadBundledAssetAtPath turns a path into a manifest entry by
 * trying quality postfixes in order. It then reuses a queued or active RuntimeBundle or queues a
 * new one, and waits until that bundle's state leaves Idle and Downloading. DownloadBundles,
 * started by Init, advances the first few queued bundles each frame, retries or fails them, and
 * moves finished ones to activeBundles, where UnLoadActiveBundles counts down their unload timers.
 * A static ID cache records each bundle path with its manifest timestamp and is saved to local
 * save data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;


public class BundleManager : SingletonManagerBase<BundleManager>
{
	/// <summary>
	/// When set, this replaces the chart value that limits how many queue entries are serviced per
	/// frame.
	/// </summary>
	public int? overrideConcurrentDownloads;

	/// <summary>
	/// Holds bundles waiting for or in the middle of a download. Only the first few entries are
	/// polled each frame, so earlier entries are serviced first.
	/// </summary>
	public List<RuntimeBundle> downloadingBundles = new List<RuntimeBundle>();
	/// <summary>
	/// Holds bundles that finished downloading. Each stays here until its unload timer runs out,
	/// unless stayLoaded is set.
	/// </summary>
	public List<RuntimeBundle> activeBundles = new List<RuntimeBundle>();

	public static List<string> rebuiltBundlePaths = new List<string>();
	public static List<BundleManagerResourceManifestItem> resourceManifest = new List<BundleManagerResourceManifestItem>();

	/// <summary>
	/// Set when SetCachedBundleID changes a stored timestamp. SaveCachedBundleIDs writes nothing
	/// while it is false.
	/// </summary>
	static bool _cachedBundlesAreDirty = false;
	static Dictionary<string, BundleManagerCachedBundleID> _cachedBundleIDs = new Dictionary<string, BundleManagerCachedBundleID>();

	/// <summary>
	/// Postfix search orders: low quality tries _LQ, then the bare path, then _HQ. High quality
	/// tries the reverse order.
	/// </summary>
	static string[] _lqPostfixes = new [] {"_LQ", string.Empty, "_HQ"};
	static string[] _hqPostfixes = new [] {"_HQ", string.Empty, "_LQ"};

	public static void SaveCachedBundleIDs()
	{
		if(!_cachedBundlesAreDirty)
			return;

		// The saved text has the version on its first line, then one key,timestamp line per cached
		// bundle, each ending in a newline.
		StringBuilder cSB = new StringBuilder();

		// First thing in the file is the version number
		cSB.Append(GlobalSettingsManager.instance.version.ToString());
		cSB.Append('\n');

		foreach(KeyValuePair<string, BundleManagerCachedBundleID> cEntry in _cachedBundleIDs)
		{
			BundleManagerCachedBundleID cID = cEntry.Value;
			cSB.Append(cEntry.Key);
			cSB.Append(",");
			cSB.Append(cID.timestamp);
			cSB.Append('\n');
		}

		LocalSaveManager.SetString("CachedBundles", cSB.ToString());
	}

	public static void LoadCachedBundleIDs()
	{
		_cachedBundleIDs = new Dictionary<string, BundleManagerCachedBundleID>();

		string cString = LocalSaveManager.GetString("CachedBundles");		
		// Splitting on newline puts the version at index 0. Because the saved text ends in a
		// newline, it also leaves a trailing empty entry, which the two-column check skips.
		string[] cEntries = cString.Split('\n');

		// First thing in the file is the version number
		if(cEntries.Length > 0)
		{			
			string cVersion = cEntries[0];
			Dbg.Log("Version number: " + cVersion);

			for(int i=1; i<cEntries.Length; i++)
			{
				string[] cCols = cEntries[i].Split(new char[]{','});
				if(cCols.Length == 2)
				{
					BundleManagerCachedBundleID cID = new BundleManagerCachedBundleID();

					string cNewID = RepairBundleIDString(cCols[0]);

					cID.bundleID = RepairBundleIDString(cNewID);
					cID.manifestDef = ChartDataObject<ManifestDef, ManifestChartData>.GetDefWithDefName(cNewID) as ManifestDef;

					// If we don't already have that bundle saved, skip. This will cause the bundle to be re-downloaded.
					if(cID.manifestDef == null)
						continue;

					// A non-numeric timestamp column makes int.Parse throw, which ends the load at
					// that line.
					cID.timestamp = int.Parse(cCols[1]);

					_cachedBundleIDs.Add(cCols[0], cID);
				}
			}
		}
	}

	public static void SetCachedBundleID(string inBundleID, int inTimestamp)
	{
		// Keys are normalised first, so Foo_Bar and /foo/bar/ both update the entry /foo/bar/.
		inBundleID = RepairBundleIDString(inBundleID);

		BundleManagerCachedBundleID cID = null;

		if(_cachedBundleIDs.ContainsKey(inBundleID))
			cID = _cachedBundleIDs[inBundleID];

		if (cID == null)
		{
			cID = new BundleManagerCachedBundleID();					
			cID.bundleID = inBundleID;
			cID.manifestDef = ChartDataObject<ManifestDef, ManifestChartData>.GetDefWithDefName(inBundleID, true) as ManifestDef;
			_cachedBundleIDs.Add(inBundleID, cID);
		}

		// The dirty flag is raised only on a real timestamp change, so reloading an unchanged
		// bundle does not force a save.
		if(cID.timestamp != inTimestamp)
		{
			_cachedBundlesAreDirty = true;
			cID.timestamp = inTimestamp;
		}
	}

	public static BundleManagerCachedBundleID GetCachedBundleID(string inBundleID)
	{
		if (_cachedBundleIDs == null || _cachedBundleIDs.Count == 0)
			return null;

		inBundleID = RepairBundleIDString(inBundleID);

		// A bundle with no manifest entry is reported as uncached.
		ManifestDef cManifestDef = ChartDataObject<ManifestDef, ManifestChartData>.GetDefWithDefName(inBundleID, false) as ManifestDef;
		if(cManifestDef == null)
			return null;

		if (_cachedBundleIDs.ContainsKey(inBundleID))
		{
			BundleManagerCachedBundleID cCachedManifest = _cachedBundleIDs[inBundleID];
			// A timestamp that differs from the manifest means a different build is listed. The
			// stale entry is removed, so the caller sees the bundle as uncached.
			if(cManifestDef.timestamp != cCachedManifest.timestamp)
			{
				Dbg.Log("Found new version of bundle: " + cManifestDef.defID + ", removing from ID cache. Bundle timestamp: " + cManifestDef.timestamp + ", cached timestamp: " + cCachedManifest.timestamp);
				_cachedBundleIDs.Remove(inBundleID);
				
				return null;
			}

			return _cachedBundleIDs[inBundleID];
		}
		return null;
	}

	public override IEnumerator Init()
	{
		// Cached IDs are loaded before the download loop starts. The loop runs on
		// SYBEVAN.instance, while Init itself finishes at once.
		LoadCachedBundleIDs();

		SYBEVAN.instance.StartCoroutine(DownloadBundles());

		yield break;
	}

	public RuntimeBundle GetActiveRuntimeBundleWithManifestDef(ManifestDef inDef)
	{
		// Queued bundles are searched before active ones, so a bundle that is still downloading is
		// shared rather than queued twice.
		for (int i=0; i<downloadingBundles.Count; i++)
		{
			if (downloadingBundles[i].manifestDef.defID == inDef.defID)
			{
				return downloadingBundles[i];
			}
		}

		for (int j = 0; j < activeBundles.Count; j++)
		{
			if (activeBundles[j].manifestDef.defID == inDef.defID)
			{
				// Finding an active bundle resets its unload countdown to 15 seconds, so a bundle
				// in use keeps getting its lifetime extended.
				activeBundles[j].unloadTimer = 15f;
				return activeBundles[j];
			}
		}
		return null;
	}
	
	public float GetCurrentDownloadProgress()
	{
		// Only the head of the queue is reported: -1 on error, its progress while a request
		// exists, and 1 when the queue is empty or the head has not started.
		if (downloadingBundles.Count > 0 && downloadingBundles[0].www != null)
		{
			if (downloadingBundles[0].www.error != null)
				return -1f;
			return downloadingBundles[0].www.progress;
		}
		return 1f;
	}

	public float GetDownloadProgress(string inFolder, string inBundleID)
	{		
		// For example, folder ui and ID shop give /ui/shop, which is repaired to /ui/shop/ and
		// then matched as a substring of each bundle's path.
		string cBundleId = "/" + inFolder + "/" + inBundleID;		
		cBundleId = RepairBundleIDString(cBundleId);

		// A cached ID reports the download as complete without checking either queue.
		bool isCached = _cachedBundleIDs.ContainsKey(cBundleId) ? true : false;

		if(isCached)
		{
			return 1.0f;
		} 

		for(int i=0; i<downloadingBundles.Count; i++)
		{
			string cBundlePath = downloadingBundles[i].path;
			if(cBundlePath.Contains(cBundleId))
			{
				if (downloadingBundles[i].www != null)
				{
					return downloadingBundles[i].www.progress;
				}
				else
				{
					Dbg.LogError("DownloadingBundle has NULL www" + inBundleID);
					return 0;
				}
			}
		}

		for(int i=0; i<activeBundles.Count; i++)
		{
			string cBundlePath = activeBundles[i].path;
			if (cBundlePath.Contains( cBundleId))
			{
				// Active bundles normally have no request, because OnDownloadSuccess disposes it,
				// so they report 1.
				if (activeBundles[i].www == null)
					return 1f;
				else if (activeBundles[i].www != null && activeBundles[i].www.isDone == true)
					return 1f;
				else if (activeBundles[i].www != null && string.IsNullOrEmpty(activeBundles[i].www.error) == false)				
					return 0f;
				else if (activeBundles[i].www != null)
				{
					float cProgress = activeBundles[i].www.progress;
					return cProgress;
				}
			}
		}

		return 0;
	}

	IEnumerator DownloadBundles()
	{
		// Seconds a download may go without any change in progress before it is retried. The value
		// is read once, when the loop starts.
		float downloadTimeout = GlobalChartData.GetFloatWithDefID("26504");

		// With caching enabled, nothing is downloaded until Unity's Caching system reports ready.
		while (GlobalSettingsManager.instance.bundleUseCaching && Caching.ready == false)
		{
			Dbg.LogError("*********************************** Caching NOT ready");
			yield return null;
		}

		Dbg.LogError("*********************************** Caching IS ready");

		while (true)
		{
			// The loop waits frame by frame until a LevelManager exists.
			if (LevelManager.instance == null)
			{
				yield return new WaitForEndOfFrame();
				continue;
			}

			int consecutiveBundleDownloadMax = overrideConcurrentDownloads != null ? (int)overrideConcurrentDownloads : GlobalChartData.GetIntWithDefID("2917");

			// Only the first consecutiveBundleDownloadMax entries are touched each frame. For
			// example, with a limit of 2 and five queued bundles, entries 0 and 1 progress and the
			// rest wait.
			for (int i = 0; i < consecutiveBundleDownloadMax; i++)
			{
				if (i >= downloadingBundles.Count)
					break;

				RuntimeBundle cDownloadingBundle = downloadingBundles[i];
				if (cDownloadingBundle == null)
				{
					downloadingBundles.RemoveAt(i);
					Dbg.LogError("NULL Bundle Removed");
					continue;
				}

				switch (cDownloadingBundle.state)
				{
					case DownloadState.Idle:
						// An Idle bundle starts a request only if it has none, so a retried bundle
						// gets a fresh request here after its old one was disposed.
						if (cDownloadingBundle.www == null)
						{
							cDownloadingBundle.StartDownload();
						}
						break;

					case DownloadState.Downloading:
						if (cDownloadingBundle.www.error != null)
						{
							LogError("Error: " + cDownloadingBundle.manifestDef.DownloadURL + " (" + cDownloadingBundle.www.error + ")");

							// A 404 fails the bundle at once, while other errors retry until
							// downloadAttemptCount reaches 3. A bundle queued by
							// AddBundleToDownload starts at 1, so its third error fails it.
							if ((cDownloadingBundle.downloadAttemptCount >= 3) || cDownloadingBundle.www.error.Contains("404"))
							{
								LogError("(" + cDownloadingBundle.downloadAttemptCount.ToString() + ") Attempted Downloads Failed " + cDownloadingBundle.manifestDef.defName);
								// The bundle is removed from the queue before OnDownloadError
								// marks it Failed for any waiting loader, and then the shared
								// error popup is shown.
								downloadingBundles.RemoveAt(i);
								cDownloadingBundle.OnDownloadError();
								BundleErrorPopup(cDownloadingBundle);
							}
							else
							{
								cDownloadingBundle.state = DownloadState.Idle;
								cDownloadingBundle.downloadAttemptCount++;
								cDownloadingBundle.www.Dispose();
								cDownloadingBundle.www = null;
								// A bundle retried after an error moves to the back of the queue,
								// giving its slot to other entries.
								downloadingBundles.RemoveAt(i);
								downloadingBundles.Add(cDownloadingBundle);
							}
						}
						else if (cDownloadingBundle.www.isDone)
						{
							Log("Bundle download done " + cDownloadingBundle.manifestDef.defName);
							cDownloadingBundle.OnDownloadSuccess();
							// On success the bundle moves to activeBundles, and waiting loaders
							// continue once its state has left Downloading.
							activeBundles.Add(cDownloadingBundle);
							downloadingBundles.RemoveAt(i);
						}
						else
						{
							// Any change in progress resets the stall timer, so only a download
							// that stops advancing can time out.
							if (cDownloadingBundle.priorProgress != cDownloadingBundle.www.progress)
							{
								cDownloadingBundle.downloadTimer = 0f;
								cDownloadingBundle.priorProgress = cDownloadingBundle.www.progress;
							}

							// Timed-out bundles allow up to 5 attempts, separate from the limit of
							// 3 for errors. The timer is reset to 0 on each retry, so every stall
							// is measured afresh.
							if (cDownloadingBundle.downloadTimer < downloadTimeout)
							{
								cDownloadingBundle.downloadTimer += Time.deltaTime;

								if (cDownloadingBundle.downloadTimer >= downloadTimeout)
								{
									LogError("********** Bundle download not updating progress: " + cDownloadingBundle.manifestDef.DownloadURL  + " cDownloadingBundle.downloadAttemptCount: " + cDownloadingBundle.downloadAttemptCount);
									
									if (cDownloadingBundle.downloadAttemptCount >= 5)
									{
										Dbg.LogError("("+cDownloadingBundle.downloadAttemptCount.ToString()+") Attempted Downloads Failed " + cDownloadingBundle.manifestDef.defName);
										downloadingBundles.RemoveAt(i);
										cDownloadingBundle.OnDownloadError();
										BundleErrorPopup(cDownloadingBundle);
									}
									else
									{
										// Unlike the error path, a stalled bundle keeps its queue
										// position and restarts from Idle on the next frame.
										cDownloadingBundle.state = DownloadState.Idle;
										cDownloadingBundle.www.Dispose();
										cDownloadingBundle.www = null;
										cDownloadingBundle.downloadAttemptCount++;
										cDownloadingBundle.downloadTimer = 0f;
										Dbg.LogError("Increase cDownloadingBundle.downloadAttemptCount to: " + cDownloadingBundle.downloadAttemptCount);
									}
								}							
							}
						}
						break;
				}
				
			}
			// Unload countdowns advance once per loop pass, after the queue has been serviced.
			UnLoadActiveBundles();
			yield return new WaitForEndOfFrame();
		}
	}

	void UnLoadActiveBundles()
	{
		if (activeBundles.Count > 0)
		{
			// Removals are collected first so the list is not changed while it is being indexed.
			List<RuntimeBundle> cToRemove = new List<RuntimeBundle>();
			for (int i=0; i<activeBundles.Count; i++)
			{
				// Bundles with stayLoaded are never counted down. Others are unloaded with
				// Unload(false) when their timer reaches zero, which leaves assets already loaded
				// from them in place.
				if (!activeBundles[i].stayLoaded)
				{
					activeBundles[i].unloadTimer -= Time.deltaTime;
					if (activeBundles[i].unloadTimer <= 0f)
					{
						if (activeBundles[i].bundle != null)
						{
							activeBundles[i].bundle.Unload(false);
						}

						cToRemove.Add(activeBundles[i]);
					}
				}
			}

			foreach (RuntimeBundle cR in cToRemove)
			{
				activeBundles.Remove(cR);
			}
		}
	}
	
	RuntimeBundle AddBundleToDownload(RuntimeBundle inRuntimeBundle, bool inReDownload = false)
	{
		// The copy carries the request options but not state, timers, request or bundle. Its
		// attempt count is one more than the source's, so a fresh RuntimeBundle with count 0 is
		// queued as attempt 1.
		RuntimeBundle cBundle = new RuntimeBundle { manifestDef = inRuntimeBundle.manifestDef, path = inRuntimeBundle.path, stayLoaded = inRuntimeBundle.stayLoaded, isHighPriority = inRuntimeBundle.isHighPriority, qualityLevel = inRuntimeBundle.qualityLevel, downloadOnly = inRuntimeBundle.downloadOnly, downloadAttemptCount = inRuntimeBundle.downloadAttemptCount + 1, packed = inRuntimeBundle.packed, packedFileName = inRuntimeBundle.packedFileName };
		// A copy whose count exceeds 3 is not queued. OnDownloadError is called on the source
		// bundle instead, and the method returns null.
		if (cBundle.downloadAttemptCount > 3)
		{
			LogError("Stuck attempting to download: " + inRuntimeBundle.manifestDef.DownloadURL);
			inRuntimeBundle.OnDownloadError();
			return null;
		}
		downloadingBundles.Add(cBundle);

		return cBundle;
	}

	public override void MOnDestroy()
	{
		UnloadAll();
	}


	public void UnloadAll()
	{
		for (int i=0; i<activeBundles.Count; i++)
		{
			if (activeBundles[i].bundle != null)
			{
				// Unload(true) also destroys objects already loaded from the bundles. Both lists
				// are emptied afterwards.
				activeBundles[i].bundle.Unload(true);
			}
		}

		for (int j = 0; j < downloadingBundles.Count; j++)
		{
			if (downloadingBundles[j].bundle != null)
			{
				downloadingBundles[j].bundle.Unload(true);
			}
		}

		downloadingBundles.Clear();
		activeBundles.Clear();
	}

	void BundleIncompatiblePopup(RuntimeBundle inRuntimeBundle)
	{
		StartCoroutine(BundleIncompatiblePopupCoroutine(inRuntimeBundle));
	}

	IEnumerator BundleIncompatiblePopupCoroutine(RuntimeBundle inRuntimeBundle)
	{		
		// The popup waits until no SplashManager instance exists.
		while(SplashManager.instance != null)
		{
			yield return null;
		}			

		string[] splitRot = new string[0];
		splitRot = inRuntimeBundle.manifestDef.DownloadURL.Split(new char[]{'_'});
		string title = LocalizationChartData.GetString("26526");
		string locBody = LocalizationChartData.GetString("26525");

		if(splitRot.Length > 0)
		{
			// The last underscore-separated piece of the download URL is placed into the localized
			// message, and the OK button resets the core.
			string lastString = splitRot[(splitRot.Length)-1];
			string body = string.Format(locBody, lastString);
			
			WindowManager.QueuePopupOK(body, title, delegate(string btnCallback)
			{
				CoreBase<Core>.instance.Reset();
			});
		}		
	}

	void BundleErrorPopup(RuntimeBundle inRuntimeBundle)
	{
		SharedUtils.PopupErrorAndResetCore(null);
	}

	void BundleDownloadFailedPopup(RuntimeBundle inRuntimeBundle)
	{
		Dbg.Log("BundleDownloadFailedPopup: " + inRuntimeBundle.manifestDef.defName);
	}

	void BundleFailedLoadingPopup(RuntimeBundle inRuntimeBundle)
	{

	}

	void BundleDownloadErrorPopup(RuntimeBundle inRuntimeBundle)
	{		
		string cTitle = LocalizationChartData.GetString("17637");

		string cMessageFormat = LocalizationChartData.GetString("19955");
		string cBundleName = inRuntimeBundle.manifestDef.defName;
		string cMessage = string.Format(cMessageFormat, cBundleName);

		LogError("Bundle Failed to download: " + inRuntimeBundle.manifestDef.DownloadURL);

		SharedUtils.QueuePopup(cMessage, cTitle, SharedUtils.PopupErrorAndResetCore);		
	}

	public static T[] GetLocalAssetsAtPath<T>(string path) where T : class
	{
		// This only logs and returns null, so callers get no assets from it.
		Dbg.LogError("Attempted to load local assets instead of bundle on device: " + Application.dataPath + "/" + path);
		return null;
	}

	public static string RepairBundleIDString(string inString)
	{
		// Null, empty and -1 pass through unchanged. Other IDs are lower-cased, have // collapsed
		// and underscores turned into slashes, and get a leading and trailing slash, so UI_Shop
		// becomes /ui/shop/.
		if (string.IsNullOrEmpty(inString) || inString == "-1")
		{
			return inString;
		}
		inString = inString.ToLower();
		inString = inString.Replace("//", "/");
		inString = inString.Replace('_', '/');

		if (inString[0] != '/')
		{
			inString = "/" + inString;
		}
		int lastIdx = inString.LastIndexOf('/');
		if (lastIdx != inString.Length - 1)
		{
			inString = inString + "/";
		}

		return inString;
	}

	public IEnumerator InstantiateBundledAssetAtPath<T>(string inPath, System.Action<T> inResult, Vector3 inPosition = default(Vector3), Quaternion inRotation = default (Quaternion), string inSubID = null, QualityLevel inForceQuality = QualityLevel.Default, bool inStayLoaded = false, bool inHighPriority = false ) where T : Object
	{
		T cAsset = null;
		// Loading runs to completion first. cAsset stays null if the loader never calls back, for
		// example on a missing manifest or a failed download.
		yield return SYBEVAN.instance.StartCoroutine(LoadBundledAssetAtPath<T>(inPath, delegate(T loadedAsset)
		{
			cAsset = loadedAsset;
		}, inSubID, inForceQuality, inStayLoaded, inHighPriority));

		if (cAsset == null)
		{
			SingletonManagerBase<BundleManager>.instance.LogError("Unable to instantiate BundledAssets/" + inPath);
			inResult(null);
			yield break;
		}

		T cInstantiated = (Object.Instantiate(cAsset, inPosition, inRotation)) as T;


		if (cInstantiated == null)
		{
			SingletonManagerBase<BundleManager>.instance.LogError("Unable to instantiate BundledAssets/" + inPath);
			inResult(null);
			yield break;
		}		

		inResult(cInstantiated);
	}

	public IEnumerator CacheBundledAssetAtPathIfNotAlreadyCached(string inPath)
	{
		// A null callback with the download-only flag means the bundle is fetched and its cache ID
		// recorded, but no asset is loaded from it.
		yield return SYBEVAN.instance.StartCoroutine( LoadBundledAssetAtPath<Object>(inPath, null, null, QualityLevel.Default, false, false, true));
	}

	public IEnumerator LoadBundledAssetAtPath<T>(string inPath, System.Action<T> inResult = null, string inSubID = null, QualityLevel inForceQuality = QualityLevel.Default, bool inStayLoaded = false, bool inHighPriority = false, bool inDownloadOnly = false) where T : Object
	{
        // The default quality follows the global setting. A forced level changes the postfix
        // search, while the RuntimeBundle records the value exactly as requested.
        QualityLevel cQualityLevel = (inForceQuality == QualityLevel.Default) ? GlobalSettingsManager.instance.quality : inForceQuality;
		
		// pick the priority order
		string[] lookForPostfixes;
		// Low and EmergencyLowTextures search low quality first. Every other level, High included,
		// searches high quality first.
		if(cQualityLevel == QualityLevel.Low || cQualityLevel == QualityLevel.EmergencyLowTextures)
		{
			lookForPostfixes = _lqPostfixes;
		}
		else if(cQualityLevel == QualityLevel.High)
		{
			lookForPostfixes = _hqPostfixes;
		}
		else
		{
			lookForPostfixes = _hqPostfixes;
		}

		switch (GlobalSettingsManager.instance.bundleMode)
		{
			case BundleManagerMode.NetworkAndStreaming:
			case BundleManagerMode.StreamingOnly:
			case BundleManagerMode.LocalBundle:

				string cFoundBundlePathWithPostfix = null;
				string cFoundBundleFileName = null;
				string cFoundPackedBundleFileName = null;

				ManifestDef cFoundManifestDef = null;

				RuntimeBundle nRuntimeBundle = null;

				// Postfixes are tried in order, and the first with a manifest entry wins. For
				// example, a/b/ at High quality tries a/b_HQ/, then a/b/, then a/b_LQ/.
				for(int i=0; i<lookForPostfixes.Length; i++)				
				{
					string cPathWithPostfix = inPath;

					cPathWithPostfix = cPathWithPostfix.Replace("//", "/");

					int slashIndex = cPathWithPostfix.LastIndexOf('/');
					if (slashIndex == cPathWithPostfix.Length - 1)
					{
						// Path : my_thing/
						// In this case we wish to chop off the ending / so it doesn't end up with the path look like : my_thing__HQ/
						cPathWithPostfix = cPathWithPostfix.Substring(0, cPathWithPostfix.Length-1);
					}

					cPathWithPostfix = cPathWithPostfix + lookForPostfixes[i] + "/";

					// The manifest is looked up by this file name as its def ID, not by the path.
					string cFileName = GetBundleFileName(cPathWithPostfix, false);
					
					cFoundManifestDef = ChartDataObject<ManifestDef, ManifestChartData>.GetDefWithDefID(cFileName, false) as ManifestDef;

					if(cFoundManifestDef != null)
					{
						cFoundBundlePathWithPostfix = cPathWithPostfix;
						cFoundBundleFileName = cFileName;
						break;
					}
				}

				if(cFoundBundleFileName != null)				
				{
					// We want to go to stream mode if we're in stream or network bundleMode, so the user, in network mode, doesn't
					// get new bundles after they have already played the game.

					if (GlobalSettingsManager.instance.bundleMode == BundleManagerMode.StreamingOnly || GlobalSettingsManager.instance.bundleMode == BundleManagerMode.NetworkAndStreaming)
					{
						ManifestDef streamManifestDef = ChartDataObject<ManifestDef, StreamingManifestChartData>.GetDefWithDefID(cFoundBundleFileName, false) as ManifestDef;
						// The streaming manifest replaces the one found only when its timestamp is
						// the same or newer.
						if(streamManifestDef != null && streamManifestDef.timestamp >= cFoundManifestDef.timestamp)
						{
							cFoundManifestDef = streamManifestDef;
						}
					}

					// If this is a packed file, make sure that we are downloading the pack, not the file itself.
					// We may want to reconsider how we do cFoundBundleFileName, since it's harmless to override it right now.
					// Also the cFoundPackedBundleFileName, so we can load the correct file out of the package once it's been loaded.
					if(cFoundManifestDef.packed)
					{
						Log("Requested packed asset: "+cFoundBundleFileName+", lives in pack: "+cFoundManifestDef.packDefName);
						cFoundPackedBundleFileName = cFoundBundleFileName;
						cFoundBundleFileName = cFoundManifestDef.packDefName;
					}

				}

				if(cFoundManifestDef != null)
				{
					// An existing queued or active bundle for this manifest is reused, so parallel
					// requests share one download.
					nRuntimeBundle = GetActiveRuntimeBundleWithManifestDef(cFoundManifestDef);
					if (nRuntimeBundle == null)
					{
						nRuntimeBundle = new RuntimeBundle { manifestDef = cFoundManifestDef, path = RepairBundleIDString(cFoundBundlePathWithPostfix), stayLoaded = inStayLoaded, isHighPriority = inHighPriority, qualityLevel = inForceQuality, downloadOnly = inDownloadOnly, packed = cFoundManifestDef.packed, packedFileName = cFoundPackedBundleFileName };
						// AddBundleToDownload queues a copy and returns it. The wait below polls
						// that copy, whose state the download loop updates.
						nRuntimeBundle = AddBundleToDownload(nRuntimeBundle);
					}
				}
				else
				{
					SingletonManagerBase<BundleManager>.instance.LogError("Can't find manifestdef for " + inPath);
					yield break;
				}

				// Polls once per frame until the download loop sets a state other than Idle or
				// Downloading.
				while (nRuntimeBundle.state == DownloadState.Idle || nRuntimeBundle.state == DownloadState.Downloading)
				{
					yield return null;
				}

				if (nRuntimeBundle.state == DownloadState.Incompatible)
				{
					if (!nRuntimeBundle.isCached)
					{
						Dbg.LogError("-----------------------------Incompatible Downloaded Bundle " + inPath);
					}
					else
					{
						Dbg.LogError("-----------------------------Incompatible Cached Bundle " + inPath);
					}
					
					BundleIncompatiblePopup(nRuntimeBundle);
					yield break;
				}

				if (nRuntimeBundle.state == DownloadState.Failed)
				{
					Dbg.LogError("----------------------------- Failed Downloading " + inPath);

					BundleDownloadFailedPopup(nRuntimeBundle);
					yield break;
				}

				if (nRuntimeBundle.bundle != null && inResult != null)				
				{
					// Only the first asset name is used: as the asset itself for unpacked loads
					// without a sub-ID, and as the pack object for packed bundles.
					List<string> assets = new List<string>(nRuntimeBundle.bundle.GetAllAssetNames());
					
					// If this bundle is packed, we do some extra steps to crack it open and return the file that we were requesting.
					if(nRuntimeBundle.packed)
					{
						AssetBundlePackObject packObject = nRuntimeBundle.bundle.LoadAsset<AssetBundlePackObject>(assets[0]);
						for(int iPackedFile = 0; iPackedFile < packObject.objectList.Count; iPackedFile++)
						{
							// Every pack entry whose bundlePath equals packedFileName is passed to
							// the callback cast to T. The cast gives null when the type does not
							// match.
							if(packObject.objectList[iPackedFile].bundlePath == nRuntimeBundle.packedFileName)
							{
								inResult(packObject.objectList[iPackedFile].fileObject as T);
							}
						}
					}
					else 
					{
						if (inSubID == null)
						{			
							inResult(nRuntimeBundle.bundle.LoadAsset<T>(assets[0]));
						}
						else
						{
							inResult(nRuntimeBundle.bundle.LoadAsset<T>(inSubID));
						}
					}
				}
				
				if (nRuntimeBundle.bundle == null)
				{
					Dbg.LogError("----------------------------- Failed Loading " + inPath);
					BundleFailedLoadingPopup(nRuntimeBundle);
				}

				// This is reached only for bundles that were neither Incompatible nor Failed. It
				// records the path with its manifest timestamp, so later GetCachedBundleID calls
				// see the bundle as cached.
				SetCachedBundleID(nRuntimeBundle.path, nRuntimeBundle.manifestDef.timestamp);

				break;
		}
	}

	public static SimplePlatform GetSimplePlatformFromBuildTarget()
	{
		// Always returns Unknown, so editor-mode file names begin with unknown_.
		return SimplePlatform.Unknown;
	}

	public static SimplePlatform GetSimplePlatformFromRunTime()
	{
		// Android and iOS map to their own values, and every other platform, tvOS included, maps
		// to PC.
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				return SimplePlatform.Android;
			case RuntimePlatform.IPhonePlayer:
				return SimplePlatform.iOS;

			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
				{
					return SimplePlatform.PC;
				}

			case RuntimePlatform.tvOS:
			default:
				return SimplePlatform.PC;
		}
	}

	/// <summary>
	/// This cache is never cleared, so a path's file name stays fixed for the rest of the session.
	/// </summary>
	static Dictionary<string,string> _getBundleFileNameCache = new Dictionary<string, string>();

	static string[] _platformNames = null;

	static string[] PlatformNames
	{
		get 
		{
			if(_platformNames == null)    
			{            
				// Built once: the lower-cased enum names, used to spot a platform prefix at the
				// start of a file name.
				_platformNames = System.Enum.GetNames(typeof(SimplePlatform));			

				for(int i=0; i<_platformNames.Length; i++)
				{
					_platformNames[i] = _platformNames[i].ToLower();
				}
			}

			return _platformNames;
		}
	}

	public static string GetBundleIDFromFileName(string inBundleFileName)
	{
		string cBundleIDLowerCase = inBundleFileName.ToLower();

		// Begin striping out unecessary parts
		for(int i=0; i<PlatformNames.Length; i++)
		{
			// Only a prefix at position 0 is removed, and only for the first platform that
			// matches. For example, android_ui_shop.unity3d becomes /ui/shop/.
			string cPlatformMarker = PlatformNames[i] + '_';
			int cMarkerPos = cBundleIDLowerCase.IndexOf(cPlatformMarker);

			if(cMarkerPos == 0)
			{
				cBundleIDLowerCase = cBundleIDLowerCase.Substring(cPlatformMarker.Length);
				break;
			}
		}

		cBundleIDLowerCase = cBundleIDLowerCase.Replace(".unity3d", string.Empty);
		cBundleIDLowerCase = cBundleIDLowerCase.Replace('_', '/');
		cBundleIDLowerCase = cBundleIDLowerCase.Replace("/lq", "_lq");
		cBundleIDLowerCase = cBundleIDLowerCase.Replace("/hq", "_hq");
		cBundleIDLowerCase = RepairBundleIDString(cBundleIDLowerCase);

		return cBundleIDLowerCase;
	}

	public static string GetBundleName(string inBundlePath)
	{
		inBundlePath = inBundlePath.Replace("\\", "/");
		inBundlePath = inBundlePath.Replace("//", "/");

		int firstCharIdx = 0;
		// For example, /ui/shop/ becomes ui/shop and is then returned as ui_shop.
		if (inBundlePath[0] == '/')
		{
			firstCharIdx = 1;
		}
		if (inBundlePath[inBundlePath.Length - 1] == '/')
		{
			inBundlePath = inBundlePath.Substring(firstCharIdx, inBundlePath.Length - 1 - firstCharIdx);
		}
		return inBundlePath.Replace(Application.dataPath + "/BundledAssets/Resources/", string.Empty).Replace(Application.dataPath + "/BundledAssets/", string.Empty).Replace("/", "_");
	}

	/// <summary>
	/// Gets the bundle file name, based on inBundlePath.
	/// </summary>
	/// <param name="inBundlePath">In bundle path.</param>
	/// <param name="inEditorMode">If set to <c>true</c> then we'll assume we want the build target, not the run time platform.</param>
	public static string GetBundleFileName(string inBundlePath, bool inEditorMode = false)
	{
		inBundlePath = inBundlePath.Replace("\\", "/");
		inBundlePath = inBundlePath.Replace("//", "/");

		// Results are cached only during play mode, keyed by the path after separator
		// cleanup.
		if(Application.isPlaying && _getBundleFileNameCache.ContainsKey(inBundlePath) == true)
		{
			return _getBundleFileNameCache[inBundlePath];
		}

		// Editor mode uses the build-target platform, and runtime mode uses the running platform.
		string cPlatform = inEditorMode == true ? GetSimplePlatformFromBuildTarget().ToString() : GetSimplePlatformFromRunTime().ToString();

		string cBundleFileName = cPlatform + "_" + 
			inBundlePath.Replace(Application.dataPath + "/BundledAssets/Resources/", string.Empty)
				.Replace(Application.dataPath + "/BundledAssets/", string.Empty)
				.Replace("/", "_") + ".unity3d";
		
		// Removes doubles and trailing _ if there was no folder
		cBundleFileName = cBundleFileName.Replace("__", "_");
		// On Android at runtime, ui/shop_HQ/ first becomes Android_ui_shop_HQ_.unity3d. This step
		// removes the trailing _ together with the extension, and lower-casing then gives
		// android_ui_shop_hq. In editor mode the .unity3d extension is kept.
		cBundleFileName = cBundleFileName.Replace("_.unity3d", inEditorMode ? ".unity3d" : string.Empty);
		cBundleFileName = cBundleFileName.ToLower();

		if (Application.isPlaying)
		{
			// Add runs only after the ContainsKey check above has missed, so each key is stored
			// once.
			_getBundleFileNameCache.Add(inBundlePath, cBundleFileName);
		}

		return cBundleFileName;
	}

}
