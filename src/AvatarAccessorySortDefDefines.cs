/// <summary>
/// Names seven numeric string identifiers; the number in a name does not follow the value, since
/// _07_FEET is "2216" but _06_TAIL is "2218".
/// </summary>
public class AvatarAccessorySortDefDefines{
	public const string _02_FACE = "17278";
	public const string _06_TAIL = "2218";
	public const string _07_FEET = "2216";
	public const string _04_BACK = "2215";
	public const string _03_NECK = "2214";
	public const string _01_HEAD = "2213";
	public const string _00_ALL = "2212";
}
