using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A chart: the defs of one CSV file, "&lt;chart name&gt;.csv" under GlobalSettingsManager.GetNetworkChartURL(),
/// where the chart name is the class name without "ChartData" (GlobalChartData reads Global.csv).
/// Def IDs and names are looked up lower case. A public IEnumerator Init() on the chart runs after each
/// download and reload.
/// </summary>
[Serializable]
public class ChartDataObject<TDef, TChart> where TDef : BaseDef, new() where TChart : ChartDataObject<TDef, TChart>
{
	public static TChart instance;

	public ChartInitMode initMode = ChartInitMode.GameInit;
	public bool isDownloading;
	public bool isSuccess;

	public List<TDef> defList = new List<TDef>();
	[NonSerialized] public Dictionary<string, TDef> defIDDict = new Dictionary<string, TDef>();
	[NonSerialized] public Dictionary<string, TDef> defNameDict = new Dictionary<string, TDef>();

	[NonSerialized] private string _csvText;
	[NonSerialized] private bool _needsReload;

	public string chartName { get { return GetType().Name.Replace("ChartData", string.Empty); } }

	public string chartURL { get { return GlobalSettingsManager.GetNetworkChartURL() + chartName + ".csv"; } }

	/// <summary>
	/// Prefix of the defs' fullBundleID; the class's BundleRootPath attribute by default.
	/// </summary>
	public virtual string BundleRoot
	{
		get
		{
			BundleRootPathAttribute attr = (BundleRootPathAttribute)Attribute.GetCustomAttribute(GetType(), typeof(BundleRootPathAttribute));
			return attr != null ? attr.pathName : string.Empty;
		}
	}

	public void SetInstance()
	{
		instance = (TChart)this;
	}

	/// <summary>
	/// Downloads, reloads and runs Init on the global coroutine host; isDownloading is true until all is done.
	/// </summary>
	public void StartDownloadCSVChartRunTime()
	{
		isDownloading = true;
		SYBEVAN.instance.StartCoroutine(Download(true));
	}

	/// <summary>
	/// Downloads only; ReloadCSVChart or LazyReload turns the text into defs.
	/// </summary>
	public IEnumerator DownloadCSVChartRunTime()
	{
		return Download(false);
	}

	private IEnumerator Download(bool inReload)
	{
		isDownloading = true;
		string url = chartURL;
		WWW www = new WWW(url);
		yield return www;
		isSuccess = string.IsNullOrEmpty(www.error);
		if (isSuccess)
		{
			_csvText = www.text;
			_needsReload = true;
		}
		else
		{
			Dbg.LogError("Chart download failed: " + url + " (" + www.error + ")");
		}
		www.Dispose();
		if (inReload && isSuccess)
		{
			ReloadCSVChart();
			IEnumerator init = GetInit();
			if (init != null) yield return SYBEVAN.instance.StartCoroutine(init);
		}
		isDownloading = false;
	}

	/// <summary>
	/// Reloads only when new text has arrived since the last reload.
	/// </summary>
	public void LazyReload()
	{
		if (!_needsReload) return;
		ReloadCSVChart();
		IEnumerator init = GetInit();
		if (init != null) SYBEVAN.instance.StartCoroutine(init);
	}

	public void ReloadCSVChart()
	{
		_needsReload = false;
		if (string.IsNullOrEmpty(_csvText))
		{
			Dbg.LogError("No downloaded text for chart " + chartName);
			return;
		}
		try
		{
			defList = CSVReader<TDef>.LoadCSV(chartName, _csvText, false);
		}
		catch (Exception e)
		{
			Dbg.LogError("Unable to read chart " + chartName + ": " + e.Message);
			defList = new List<TDef>();
			isSuccess = false;
		}
		string root = BundleRoot;
		for (int i = 0; i < defList.Count; i++)
		{
			BundledDef bundledDef = defList[i] as BundledDef;
			if (bundledDef != null) bundledDef.fullBundleID = root + bundledDef.bundleID;
		}
		ReinitDefIDDict();
		ReinitDefNameDict();
	}

	private IEnumerator GetInit()
	{
		MethodInfo init = GetType().GetMethod("Init", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
		if (init == null || init.ReturnType != typeof(IEnumerator)) return null;
		return (IEnumerator)init.Invoke(this, null);
	}

	/// <summary>
	/// The first def with an ID or name wins.
	/// </summary>
	public void ReinitDefIDDict()
	{
		defIDDict = new Dictionary<string, TDef>();
		for (int i = 0; i < defList.Count; i++) defIDDict.TryAdd(defList[i].defID.ToLower(), defList[i]);
	}

	public void ReinitDefNameDict()
	{
		defNameDict = new Dictionary<string, TDef>();
		for (int i = 0; i < defList.Count; i++) defNameDict.TryAdd(defList[i].defName.ToLower(), defList[i]);
	}

	public void AddDef(TDef inDef)
	{
		defList.Add(inDef);
		if (inDef.defID != null) defIDDict.TryAdd(inDef.defID.ToLower(), inDef);
		if (inDef.defName != null) defNameDict.TryAdd(inDef.defName.ToLower(), inDef);
	}

	/// <summary>
	/// The def's text; LocalizationChartData gives the localized string.
	/// </summary>
	public virtual string Get(string inDefID, string inDefault = "-1")
	{
		TDef def = GetDefWithDefID(inDefID);
		return def != null ? def.defName : inDefault;
	}

	public static string GetString(string inDefID)
	{
		return instance != null ? instance.Get(inDefID) : "-1";
	}

	public static TDef GetDefWithDefID(string inDefID, bool inLogError = false)
	{
		TDef def = null;
		if (instance != null && inDefID != null) instance.defIDDict.TryGetValue(inDefID.ToLower(), out def);
		if (def == null && inLogError) Dbg.LogError("Unable to find def " + inDefID + " in chart " + typeof(TChart).Name);
		return def;
	}

	public static TDef GetDefWithDefName(string inDefName, bool inLogError = false)
	{
		TDef def = null;
		if (instance != null && inDefName != null) instance.defNameDict.TryGetValue(inDefName.ToLower(), out def);
		if (def == null && inLogError) Dbg.LogError("Unable to find def named " + inDefName + " in chart " + typeof(TChart).Name);
		return def;
	}

	/// <summary>
	/// Unknown IDs are left out.
	/// </summary>
	public static List<TDef> GetDefsWithDefIDs(List<string> inDefIDs, bool inLogError = false)
	{
		List<TDef> defs = new List<TDef>();
		if (inDefIDs == null) return defs;
		for (int i = 0; i < inDefIDs.Count; i++)
		{
			TDef def = GetDefWithDefID(inDefIDs[i], inLogError);
			if (def != null) defs.Add(def);
		}
		return defs;
	}

	public static List<string> GetDefIDs()
	{
		List<string> ids = new List<string>();
		if (instance != null) for (int i = 0; i < instance.defList.Count; i++) ids.Add(instance.defList[i].defID);
		return ids;
	}

	public static List<string> GetDefNames()
	{
		List<string> names = new List<string>();
		if (instance != null) for (int i = 0; i < instance.defList.Count; i++) names.Add(instance.defList[i].defName);
		return names;
	}

	public static TDef GetDefWithIndex(int inIndex)
	{
		if (instance == null || inIndex < 0 || inIndex >= instance.defList.Count) return null;
		return instance.defList[inIndex];
	}

	public static TDef GetRandomDef()
	{
		if (instance == null || instance.defList.Count == 0) return null;
		return instance.defList[UnityEngine.Random.Range(0, instance.defList.Count)];
	}
}
