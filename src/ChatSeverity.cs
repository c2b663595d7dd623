/// <summary>
/// Chat severity levels with explicit values; no member has value 1.
/// </summary>
public enum ChatSeverity
{
	None = 0, 
	Medium = 2, 
	High = 3, 
	Severe = 4
}
