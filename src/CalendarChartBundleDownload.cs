/*
 * On start, loads and places a bundled prefab for every configured entry whose calendar def is
 * available now, and falls back to a default entry only when none of them started. Each download
 * runs as its own coroutine: the bundle ID def supplies an asset path, BundleManager loads the
 * asset, and the result is instantiated under the entry's parent, or under this object, with its
 * local transform reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CalendarChartBundleDownload : ManagedBehaviour
{
	[Serializable]
	public class BundleInfo
	{
		[RootSelector("CalendarRef", "CalendarChartData", false, false)]
		public string calendarID;

		[RootSelector("BundleIDRef", "BundleIDChartData", false, false)]
		public string bundleID;

		public Transform bundleParent;
	}

	public BundleInfo defaultInfo;

	public List<BundleInfo> bundleInfos = new List<BundleInfo>();

	public override void MStart()
	{
		base.MStart();
		bool startedDownload = false;
		for (int i = 0; i < bundleInfos.Count; i++)
		{
			CalendarDef calendarDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(bundleInfos[i].calendarID);
			if (calendarDef != null && calendarDef.isAvailable)
			{
				// Several entries can match at once, and each starts its own download.
				startedDownload = true;
				StartCoroutine(DownloadBundleInfo(bundleInfos[i]));
			}
		}
		// The default is skipped when its calendar ID is null, empty, -1 or Missing, which the
		// code treats as unset.
		if (!startedDownload && defaultInfo != null && defaultInfo.calendarID != null && defaultInfo.calendarID.Length > 0 && defaultInfo.calendarID != "-1" && defaultInfo.calendarID != "Missing")
		{
			CalendarDef defaultCalendarDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(defaultInfo.calendarID);
			if (defaultCalendarDef != null && defaultCalendarDef.isAvailable)
			{
				StartCoroutine(DownloadBundleInfo(defaultInfo));
			}
		}
	}

	private IEnumerator DownloadBundleInfo(BundleInfo inBundleInfo)
	{
		BundleIDDef bundleIDDef = ChartDataObject<BundleIDDef, BundleIDChartData>.GetDefWithDefID(inBundleInfo.bundleID);
		if (bundleIDDef != null)
		{
			GameObject asset = null;
			// The load coroutine hands the asset back through the callback; waiting on it ensures
			// asset is set before it is checked.
			yield return StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath(bundleIDDef.path, delegate(GameObject loadedAsset)
			{
				asset = loadedAsset;
			}));
			// A failed or missing load leaves asset null, and nothing is created.
			if (asset != null)
			{
				GameObject game_Element = null;
				if (inBundleInfo.bundleParent != null)
				{
					game_Element = (GameObject)SharedUtils.Instance(asset, inBundleInfo.bundleParent.position, inBundleInfo.bundleParent.rotation);
					game_Element.transform.parent = inBundleInfo.bundleParent;
				}
				else
				{
					game_Element = (GameObject)SharedUtils.Instance(asset, base.gameObject.transform.position, base.gameObject.transform.rotation);
					game_Element.transform.parent = base.gameObject.transform;
				}
				// Local position, rotation and scale are reset after parenting so the object sits
				// exactly on its parent.
				game_Element.transform.localPosition = SharedUtils.Zero;
				game_Element.transform.localRotation = SharedUtils.Identity;
				game_Element.transform.localScale = SharedUtils.One;
			}
		}
	}
}
