/// <summary>
/// Chat check outcomes: invalid, valid or super naughty, numbered 0 to 2.
/// </summary>
public enum ChatAdjustResult
{
	Invalid, 
	Valid, 
	SuperNaughty
}
