/// <summary>
/// Holds named numeric string IDs as public constants with no behaviour; callers match these exact
/// strings, so each value must be kept digit for digit.
/// </summary>
public class BundlePackDefDefines
{
	public const string AVATAR_PANDA = "21804";
	public const string CLOTHING_BALLERINA = "21793";
	public const string AVATAR_FOX = "21792";
	public const string DEN_TREEHOUSE = "21791";
	public const string FOXBUNDLE02 = "21567";
	public const string FOXBUNDLE01 = "21566";
	public const string TEST_IAP_PACK = "21132";
	public const string __TESTING_PACK = "18984";
	public const string TIGER_PACK = "18100";
	public const string STARTER_PACK = "17717";
}
