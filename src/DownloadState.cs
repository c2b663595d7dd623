/// <summary>
/// Download states, from idle to finished, failed or incompatible.
/// </summary>
public enum DownloadState
{
	Idle, 
	Downloading, 
	Finished, 
	Failed, 
	Incompatible
}
