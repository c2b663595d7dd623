/// <summary>
/// Holds named numeric string IDs as public constants, one per numbered day from 01 to 31 plus a
/// TEST entry, with no methods or state. The day suffix exists only in the names, so code that
/// picks a day must map it through these names, not through arithmetic.
/// </summary>
public class DailyGiftDefDefines
{
	public const string JAMAALIDAY14 = "27643";
	public const string JAMAALIDAY04 = "27642";
	public const string JAMAALIDAY08 = "27641";
	public const string JAMAALIDAY23 = "27640";
	public const string JAMAALIDAY31 = "27639";
	public const string JAMAALIDAY19 = "27638";
	public const string JAMAALIDAY22 = "27637";
	public const string JAMAALIDAY28 = "27636";
	public const string JAMAALIDAY05 = "27635";
	public const string JAMAALIDAY25 = "27634";
	public const string JAMAALIDAY21 = "27633";
	public const string JAMAALIDAY18 = "27632";
	public const string JAMAALIDAY13 = "27631";
	public const string JAMAALIDAY12 = "27630";
	public const string JAMAALIDAY11 = "27629";
	public const string JAMAALIDAY03 = "27628";
	/// <summary>
	/// JAMAALIDAY01 is "27627" but JAMAALIDAY02 is "27614" and JAMAALIDAY03 is "27628", so adding
	/// the day number to a base ID would give the wrong entry.
	/// </summary>
	public const string JAMAALIDAY01 = "27627";
	public const string JAMAALIDAY16 = "27626";
	public const string JAMAALIDAY17 = "27625";
	public const string JAMAALIDAY10 = "27624";
	public const string JAMAALIDAY29 = "27623";
	public const string JAMAALIDAY27 = "27622";
	public const string JAMAALIDAY30 = "27621";
	public const string JAMAALIDAY24 = "27620";
	public const string JAMAALIDAY09 = "27619";
	public const string JAMAALIDAY07 = "27618";
	public const string JAMAALIDAY15 = "27617";
	public const string JAMAALIDAY26 = "27616";
	public const string JAMAALIDAY20 = "27615";
	public const string JAMAALIDAY02 = "27614";
	public const string JAMAALIDAY06 = "27613";
	public const string TEST = "27607";

}
