/// <summary>
/// Holds named numeric string IDs as public constants with no behaviour, so callers can refer to
/// each entry by name and match its exact string.
/// </summary>
public class CurrencyDefDefines
{
	public const string COMMON = "20519";
	public const string EPICCHEST = "20518";
	public const string RARECHEST_01 = "20517";
	public const string RARECHEST_02 = "20516";
	public const string MEDIUMPILE = "19609";
	public const string PAWFUL = "19608";
	public const string GEMBAG = "19607";
	public const string SAPPHIRE_ONE = "19606";
	public const string SMALLPILE = "19605";
	public const string SAPPHIRE_THREE = "19604";
	public const string SAPPHIRE_TWO = "19603";
}
