/// <summary>
/// Chart sources, downloaded or local, numbered 0 and 1.
/// </summary>
[System.Serializable]
public enum ChartManagerMode
{
	DownloadChart, 
	LocalChart
}
