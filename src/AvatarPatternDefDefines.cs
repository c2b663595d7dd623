/// <summary>
/// Names twelve numeric string identifiers from "1990" to "2001"; a name's number does not give its
/// place in value order, since PATTERN00 is "1990" but PATTERN01 is "1998".
/// </summary>
public class AvatarPatternDefDefines{
	public const string PATTERN07 = "2001";
	public const string PATTERN09 = "2000";
	public const string PATTERN06 = "1999";
	public const string PATTERN01 = "1998";
	public const string PATTERN03 = "1997";
	public const string PATTERN05 = "1996";
	public const string PATTERN08 = "1995";
	public const string PATTERN10 = "1994";
	public const string PATTERN04 = "1993";
	public const string PATTERN11 = "1992";
	public const string PATTERN02 = "1991";
	public const string PATTERN00 = "1990";
}
