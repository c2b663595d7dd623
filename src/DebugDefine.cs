/// <summary>
/// Build configurations: debug, playtest and release, implicitly numbered 0 to 2.
/// </summary>
[System.Serializable]
public enum DebugDefine
{
	DEBUG, 
	PLAYTEST, 
	RELEASE
}
