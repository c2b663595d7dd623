/// <summary>
/// Holds named numeric string IDs as public constants, with no methods or state. Callers use the
/// names, and since the values are compile-time consts, a changed value reaches other assemblies
/// only after they are rebuilt.
/// </summary>
public class CalendarDefDefines
{
	public const string JAMAALIDAYS = "27684";
	public const string NOVERMBER_TO_DECEMBER = "27549";
	public const string NIGHT_OF_THE_PHANTOMS_ENDING = "27419";
	public const string MACARENA_RELEASE = "27296";
	public const string PANDA_RELEASE = "27287";
	public const string THANKSGIVING = "27013";
	public const string TIGER_RELEASE = "26690";
	public const string PARTY_BEACH = "26449";
	public const string NIGHT_OF_THE_PHANTOMS = "26359";
	/// <summary>
	/// The numeric suffix does not follow the ID order: RANGE_08 is "21909" and RANGE_09 is
	/// "21908", so a range's number cannot be worked out from its value, or its value from the
	/// number.
	/// </summary>
	public const string CONTENT_ROTATION_RANGE_12 = "21911";
	public const string CONTENT_ROTATION_RANGE_11 = "21910";
	public const string CONTENT_ROTATION_RANGE_08 = "21909";
	public const string CONTENT_ROTATION_RANGE_09 = "21908";
	public const string CONTENT_ROTATION_RANGE_10 = "21907";
	public const string CONTENT_ROTATION_RANGE_07 = "20961";
	public const string CONTENT_ROTATION_RANGE_06 = "20960";
	public const string CONTENT_ROTATION_RANGE_05 = "20957";
	public const string CONTENT_ROTATION_RANGE_04 = "20956";
	public const string CONTENT_ROTATION_RANGE_02 = "20955";
	public const string CONTENT_ROTATION_RANGE_01 = "20954";
	public const string CONTENT_ROTATION_RANGE_03 = "20953";
	public const string WEEK_5 = "20440";
	public const string WEEK_6 = "20439";
	public const string WEEK_3 = "20438";
	public const string WEEK_4 = "20437";
	/// <summary>
	/// The weeks likewise run against their values: WEEK_1 is "20436" and WEEK_2 is "20435", a
	/// higher week number sometimes having the lower ID.
	/// </summary>
	public const string WEEK_1 = "20436";
	public const string WEEK_2 = "20435";
	public const string DAY_SATURDAY = "18711";
	public const string DAY_THURSDAY = "18710";
	public const string DAY_SUNDAY = "18709";
	public const string DAY_TUESDAY = "18708";
	public const string DAY_MONDAY = "18707";
	public const string EVERYDAY = "18706";
	public const string RANGE_TEST = "18705";
	public const string DAY_WEDNESDAY = "18704";
	public const string DAY_FRIDAY = "18703";
}
