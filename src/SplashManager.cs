/*
 * Runs the splash-screen startup sequence. Init starts MStartCoroutine on the SYBEVAN object,
 * which waits for SplashCore to load and GlobalSettingsManager to exist, destroys registered
 * persistent objects, clears assets and loads the localized error and button texts. It then passes
 * through a series of gates: a pending static initError, no internet, a missing required-version
 * entry, a version mismatch and an updating flag. Each failing gate shows a popup through
 * UI_Splash and ends the coroutine. Passing every gate deinits SplashCore's managers, additively
 * loads the "Main" scene, starts a connection test and destroys the SplashCore object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SplashManager : SingletonManagerBase<SplashManager>
{
	//Initialization error checking
	[System.NonSerialized]
	public static SplashError initError = SplashError.NONE;

	//Objects with DoNotDestroyOnLoad will register here so they can be destroyed
	private static List<GameObject> _doNotDestroyOnLoadList = new List<GameObject>();

	private string _currentVersion;
	private string _storeVersion;
	public string currentVersion { get { return _currentVersion; } }
	public string storeVersion { get { return _storeVersion; } }

	private string _currentUnityVersion = "?";
	public string currentUnityVersion { get { return _currentUnityVersion; } }

	/// <summary>
	/// Written by the callback of the internet check in MStartCoroutine; false until that check
	/// completes.
	/// </summary>
	public bool internetConnected { get; private set; }

	//Error Text
	public string errorTimeout { get; private set; }
	public string errorSuspended { get; private set; }
	public string errorSuspendedPermanent { get; private set; }
	public string errorNoInternet { get; private set; }
	public string errorWrongVersion { get; private set; }
	public string errorOutOfSpace { get; private set; }
	public string errorNoCharts { get; private set; }
	public string errorChart { get; private set; }
	public string errorWrongUnity { get; private set; }
	public string errorUpdating { get; private set; }
	public string errorUnencryptedCharts { get; private set; }

	public string btnRetry { get; private set; }
	public string btnOk { get; private set; }
	public string btnUpdate { get; private set; }

	//=============================================//

	public override IEnumerator Init()
	{
		Dbg.Log("SplashManager Init");
		// The sequence runs on SYBEVAN as its own coroutine, so Init's enumerator finishes
		// immediately while the splash work continues.
		SYBEVAN.instance.StartCoroutine(MStartCoroutine());
		yield break;
	}

	private IEnumerator MStartCoroutine()
	{
		Log("SplashManager MStartCoroutine Splash Screen");
		// Polls once per frame until both conditions hold.
		while (SplashCore.loaded == false || SingletonManagerBase<GlobalSettingsManager>.instance == null)
		{
			yield return null;
		}

		if (SingletonManagerBase<GlobalSettingsManager>.instance == null)
		{
			Dbg.LogError("NULL GLOBAL!");
		}

		//force no sleep
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		MessageDispatcher.ClearListeners();
		MessageDispatcher.AddListener("CoreLoaded", CoreLoaded);

		//Destroy all other DoNotDestroyOnLoad objects incase there is a legacy code
		yield return StartCoroutine(DestroySceneObjects());

		SharedUtils.ClearAssets(clearLightmap: true);

		//Get all error strings from localization chart
		this.errorChart = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("28062", "-1");
		this.errorTimeout = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("2659", "-1");
		this.errorSuspended = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("2665", "-1");
		this.errorSuspendedPermanent = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("18124", "-1");
		this.errorNoInternet = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("22002", "-1");
		this.errorWrongVersion = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("20553", "-1");
		this.errorOutOfSpace = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("20554", "-1");
		this.errorNoCharts = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("20555", "-1");
		this.errorUnencryptedCharts = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("22000", "-1");
		this.errorUpdating = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("20556", "-1");
		this.errorWrongUnity = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("20587", "-1");
		this.btnOk = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("2552", "-1");
		this.btnRetry = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("18155", "-1");
		this.btnUpdate = ChartDataObject<LocalizationDef, LocalizationChartData>.instance.Get("20557", "-1");

		//if there are any errors, return without any more checking
		if (SplashManager.initError != SplashError.NONE)
		{
			UI_Splash.instance.ShowErrorPopup(SplashManager.initError);
			SplashManager.initError = SplashError.NONE;
			yield break;
		}

		//check internet
		yield return SYBEVAN.instance.StartCoroutine(SharedUtils.InternetConnected((connected) => { this.internetConnected = connected; }));

		//check internet connection
		if (internetConnected == false)
		{
			UI_Splash.instance.ShowErrorPopup(SplashError.NO_INTERNET);
			LogError("NO INTERNET!");
			yield break;
		}

		_currentVersion = SingletonManagerBase<GlobalSettingsManager>.instance.version;
		Log("_currentVersion: " + _currentVersion);

		// A null def means the chart lacks the entry and is reported as NO_CHARTS rather than as a
		// version error.
		GlobalDef requiredVersionDef = ChartDataObject<GlobalDef, GlobalChartData>.GetDefWithDefID("17379", true);
		if (requiredVersionDef == null)
		{
			LogError("Can't find GlobalDefDefines.REQUIREDVERSION");
			UI_Splash.instance.ShowErrorPopup(SplashError.NO_CHARTS);
			yield break;
		}
		_storeVersion = requiredVersionDef.stringValue;
		Log("_storeVersion: " + _storeVersion);

		// Plain string comparison, so "1.2" and "1.2.0" count as different and show WRONG_VERSION.
		if (_currentVersion != _storeVersion)
		{
			UI_Splash.instance.ShowErrorPopup(SplashError.WRONG_VERSION);
			yield break;
		}

		bool buildUpdating = false;
		// A missing def leaves buildUpdating false, so its absence does not block startup.
		GlobalDef androidBuildDef = ChartDataObject<GlobalDef, GlobalChartData>.GetDefWithDefID("19650", true);
		if (androidBuildDef != null)
		{
			buildUpdating = androidBuildDef.boolValue;
		}

		if (buildUpdating == true)
		{
			UI_Splash.instance.ShowErrorPopup(SplashError.UPDATING);
			yield break;
		}

		SplashCore.instance.DeinitManagers();

		// One frame passes between deinitializing the managers and requesting the Main scene.
		yield return null;

		Application.LoadLevelAdditive("Main");

		SYBEVAN.instance.StartCoroutine(SharedUtils.InternetConnectionTest());

		// The connection test was started on SYBEVAN before this line, so destroying the
		// SplashCore object does not stop that coroutine.
		GameObject.Destroy(SplashCore.instance.gameObject);
	}

	public override void MUpdate() 
	{
		SharedUtils.CheckForAndroidQuit();
	}

	public override void MOnDestroy()
	{
		//null the static instance on destroy, so this can be reinitialized
		SplashManager._instance = null;

		// Removes the listener added in MStartCoroutine.
		MessageDispatcher.RemoveListener("CoreLoaded", CoreLoaded);
	}

	//======================================//

	public void CoreLoaded(IMessage inMessage) { }

	/// <summary>
	/// Duplicates are ignored, so each object is destroyed at most once by DestroySceneObjects.
	/// </summary>
	public static void RegisterDoNotDestroyOnLoadObject(GameObject inObj)
	{
		if (_doNotDestroyOnLoadList.Contains(inObj) == true) { return; }
		_doNotDestroyOnLoadList.Add(inObj);
	}

	/// <summary>
	/// Removing an object that was never registered is a no-op.
	/// </summary>
	public static void UnregisterDoNotDestroyOnLoadObject(GameObject inObj)
	{
		if (_doNotDestroyOnLoadList.Contains(inObj) == false) { return; }
		_doNotDestroyOnLoadList.Remove(inObj);
	}

	private IEnumerator DestroySceneObjects()
	{
		// Destroy all objects that were set DontDestroyOnLoad
		for (int i = 0; i < _doNotDestroyOnLoadList.Count; i++)
		{
			// Unity's overloaded == makes destroyed objects compare equal to null, so those
			// entries are skipped.
			if (_doNotDestroyOnLoadList[i] == null) continue;
			Dbg.LogError("Destroying DoNotDestroyObj: " + _doNotDestroyOnLoadList[i].name);
			GameObject.Destroy(_doNotDestroyOnLoadList[i]);
		}
		// Cleared after the loop so the indices stay valid while destroying.
		_doNotDestroyOnLoadList.Clear();

		// Two end-of-frame waits give Unity's deferred Destroy calls time to complete before the
		// caller continues.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
	}
}
