using System.Collections;
using System.Collections.Generic;

public class AudioCategoryChartData  : ChartDataObject<AudioCategoryDef, AudioCategoryChartData>	
{
    /// <summary>
    /// Adds a fallback "Default" category with ID -1 alongside the loaded ones.
    /// </summary>
    public IEnumerator Init()
    {
		AddDef(new AudioCategoryDef() { defName = "Default", defID = "-1"});
		
		yield break;
    }
}
