/*
 * Manifest chart whose Init coroutine marks every loaded ManifestDef as streaming in its first
 * step and then ends.
 */
using System.Collections;

public class StreamingManifestChartData : ChartDataObject<ManifestDef, StreamingManifestChartData>
{
    public IEnumerator Init()
    {
        for (int i = 0; i < defList.Count; i++)
        {
            defList[i].streaming = true;
        }
        yield break;
    }
}
