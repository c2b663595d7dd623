/// <summary>
/// Chat moderation tags with explicit values, mostly spaced by ten.
/// </summary>
public enum ChatTag
{
	None = 0, 
	DefaultFilter = 10, 
	DefaultAdmin = 20, 
	Scamming = 100, 
	PersonalInfo = 110, 
	Bullying = 120, 
	Behavior = 130
}
