/*
 * Each loading def holds a list of localization references read from its LocalizationRef column;
 * the chart type gives lookup by def ID.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LoadingDef : BaseDef
{
	public List<string> localizationRef;

	//------------------------------------------
	public override void LoadEntry()
	{
		base.LoadEntry();

		localizationRef = (List<string>)LoadStringList("LocalizationRef");
	}
}

public class LoadingChartData : ChartDataObject<LoadingDef, LoadingChartData>
{
}
