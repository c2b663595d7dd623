using UnityEngine;

public static class ChartData
{
	/// <summary>
	/// Loads the chart asset named inReadyFileName from Resources once; stays null when there is none.
	/// </summary>
	public static void SetupChartIfNecessary<T>(ref T refChart, string readyFileName, ChartInitMode initMode) where T : Object
	{
		if (refChart == null)
		{
			refChart = Resources.Load(readyFileName) as T;
		}
	}
}
