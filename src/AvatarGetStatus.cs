/// <summary>
/// Lookup results: Offline 0, Online 1, NotFound 3; no member has value 2.
/// </summary>
public enum AvatarGetStatus
{
	Offline, 
	Online, 
	NotFound = 3
}
