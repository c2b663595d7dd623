/// <summary>
/// Policies for playing a sound once an instance limit is reached.
/// </summary>
[System.Serializable]
public enum AudioInstanceLimitMode
{
	AlwaysPlay, 
	KillOldestAndPlay, 
	DontPlayWhenOverCount
}
