/*
 * Cuts the manifest chart down to the defs for the running platform, plus chart entries, and then
 * rebuilds its lookup dictionaries.
 */
using System.Collections.Generic;
using System.Collections;

public class ManifestChartData : ChartDataObject<ManifestDef, ManifestChartData>
{
	[System.NonSerialized]
	private string _platformPrefix;
	private string PlatformPrefix
	{
		get
		{
			// generated at run time due to usage of the enum platform
			if(string.IsNullOrEmpty(_platformPrefix))
			{
				_platformPrefix = 
										BundleManager.GetSimplePlatformFromRunTime().ToString().ToLower() 
					+ "_";
			}
			return _platformPrefix;
		}
	}

	//------------------------
	public IEnumerator Init()
	{
        List<ManifestDef> nDefList = new List<ManifestDef>(defList.Count);

        for (int i = 0; i < defList.Count; i++)
        {
            // Keeps a def when its ID starts with the lowercase platform name plus '_' or ends
            // with "chart"; all others are dropped.
            if (defList[i].defID.StartsWith(PlatformPrefix) || defList[i].defID.EndsWith("chart"))
            {
                nDefList.Add(defList[i]);
            }
        }

        defList = nDefList;

		// Rebuilt after the swap so that lookups by ID or name no longer find the dropped defs.
		ReinitDefIDDict();
		ReinitDefNameDict();

		yield break;
	}
}
