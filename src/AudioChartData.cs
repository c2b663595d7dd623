/*
 * Resolves each audio def's category ID into its category def, as a coroutine that finishes in one
 * step.
 */
using System.Collections;

public class AudioChartData : ChartDataObject<AudioDef, AudioChartData>
{
	public IEnumerator Init()
	{
		for (int i = 0; i < defList.Count; i++)
		{
			defList[i].runtimeCategoryDef = ChartDataObject<AudioCategoryDef, AudioCategoryChartData>.GetDefWithDefID(defList[i].categoryDefID, false);
		}
		yield break;
	}
}
