/// <summary>
/// Names twelve numeric string identifiers; the digits in a name are no offset into the values,
/// since EYE00 is "2956" and EYE11 is "2946", so look each value up by its name.
/// </summary>
public class AvatarEyeDefDefines{
	public const string EYEPECK = "20373";
	public const string EYE09 = "2957";
	public const string EYE00 = "2956";
	public const string EYE10 = "2955";
	public const string EYE08 = "2954";
	public const string EYE01 = "2953";
	public const string EYE06 = "2952";
	public const string EYE03 = "2951";
	public const string EYE07 = "2950";
	public const string EYE05 = "2949";
	public const string EYE04 = "2948";
	public const string EYE02 = "2947";
	public const string EYE11 = "2946";
}
