/*
 * Each movie def reads a URL, a localized name ID and an icon bundle ID from its row; the chart
 * type gives lookup by def ID.
 */
using UnityEngine;

[System.Serializable]
public class MovieDef : BaseDef
{
	public string 		url;
	public string 		localizedNameID;
	public string 		iconBundleID;

	//------------------------------------------
	public override void LoadEntry()
	{
		base.LoadEntry();

		url					  = (string)LoadString("URL");
		localizedNameID		  = (string)LoadString("LocalizedName");
		iconBundleID		  = (string)LoadString("IconBundleID");
	}
}

public class MovieChartData : ChartDataObject<MovieDef, MovieChartData>
{
}
