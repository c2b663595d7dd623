/// <summary>
/// Names ten text identifiers as constants, compared by exact text so case counts: DEV holds "Dev"
/// while DEV_COPY holds "DEV_COPY".
/// </summary>
public class BuildVersionsDefDefines{
	public const string STAGE = "Stage";
	public const string PROD_V0_2_12 = "Prod_v0_2_12";
	public const string STAGE_V0_1_2 = "Stage_v0_1_2";
	public const string STAGE_V0_3_0 = "Stage_v0_3_0";
	public const string STAGE_V0_2_11 = "Stage_v0_2_11";
	/// <summary>
	/// The value's text here does not follow from the constant's name, so reference the constant
	/// rather than typing the string.
	/// </summary>
	public const string DEV_TORMETIA = "Dev_Rowan";
	public const string DEV = "Dev";
	public const string DEV_COPY = "DEV_COPY";
	public const string PROD_V0_1_2 = "Prod_v0_1_2";
	public const string NORMEZA_DEV = "Sable_Dev";
}
