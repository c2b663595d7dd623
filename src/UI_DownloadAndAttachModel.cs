using UnityEngine;

using System.Collections;
using System.Collections.Generic;

[ManagedBehaviourManager("WindowManager")]
public class UI_DownloadAndAttachModel : ManagedBehaviour 
{
	public GameObject groupLoading;
	public ModelInfo calendarModelInfo;

	[RootSelector("Default Bundle ID", "BundleIDChartData", required = false)]
	public string defaultBundleIDChartRef;

	private List<GameObject> _loadedModels = new List<GameObject>();

	[System.Serializable]
	public class ModelInfo 
	{
		[RootSelector("Bundle ID", "BundleIDChartData", required = false)]
		public string bundleIDChartRef;
		[RootSelector("Calendar ID", "CalendarChartData", required = false)]
		public string calendarIDChartRef;
	}

	public override void MOnEnable()
	{
		base.MOnEnable();

		Dbg.Log("Download and attach model: " + gameObject.name);

		SYBEVAN.instance.StartCoroutine(LoadModels());
	}

	/// <summary>
	/// Runs on SYBEVAN rather than this object, so the routine is not stopped by its own disable; each
	/// enable first clears models from the last load.
	/// </summary>
	private IEnumerator LoadModels() 
	{
		ClearModels();
		Loading(true);

		List<string> bundleIDs = new List<string>();
		
		// Add calendar bundle if available
		if (calendarModelInfo != null) 
		{
			CalendarDef calendarDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(calendarModelInfo.calendarIDChartRef);
			// The calendar bundle is only used while its calendar entry is available; otherwise
			// the default bundle, if set, is loaded instead.
			if (calendarDef != null && calendarDef.isAvailable) 
			{
				bundleIDs.Add(calendarModelInfo.bundleIDChartRef);
			}
		}
		
		// Use default if no calendar models to load
		if (bundleIDs.Count == 0 && !string.IsNullOrEmpty(defaultBundleIDChartRef)) 
		{
			bundleIDs.Add(defaultBundleIDChartRef);
		}
		
		// Load each model
		for (int ii = 0; ii < bundleIDs.Count; ii++) 
		{
			// Get bundle path
			BundleIDDef bundleDef = ChartDataObject<BundleIDDef, BundleIDChartData>.GetDefWithDefID(bundleIDs[ii]);
			
			if (bundleDef != null) 
			{
				// Bundles load one after another; each spawned model is parented here and tracked
				// so ClearModels can destroy it on disable or destroy.
				yield return StartCoroutine(SharedUtils.GetModel(bundleDef.path, string.Empty, gameObject.transform, delegate(GameObject newModel)
				{
					_loadedModels.Add(newModel);
				}));
			}
		}
		
		Loading(false);
	}

	/// <summary>
	/// Disabling destroys all loaded models, so the next enable downloads and attaches them again.
	/// </summary>
	public override void MOnDisable()
	{
		base.MOnDisable();

		ClearModels();
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();
		
		ClearModels();
	}
	
	private void ClearModels() 
	{
		for (int ii = 0; ii < _loadedModels.Count; ii++) 
		{
			Destroy(_loadedModels[ii]);
		}

		_loadedModels.Clear();
	}

	private void Loading(bool inBool) 
	{
		if (groupLoading != null) 
		{
			SharedUtils.SetActiveUI(groupLoading, inBool);
		}
	}
}
