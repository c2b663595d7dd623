/// <summary>
/// Asset bundle loading sources with explicit, gapped values from 0 to 30.
/// </summary>
[System.Serializable]
public enum BundleManagerMode
{
	NetworkAndStreaming = 0, 
	StreamingOnly = 10, 
	Resources = 15, 
	LocalBundle = 20, 
	ProjectFile = 30
}
