/// <summary>
/// Names store accessory groups with digit-string consts, highest value first: many JAM_MART
/// clothing and furniture tables numbered _01 to _12, plus party, secret-area and debug groups.
/// Each is a compile-time constant, so a switch statement can use them as case labels. No two share
/// a value in this class, so such a switch has no duplicate labels.
/// </summary>
public class StoreAccessoriesDefDefines
{
	public const string DEBUG_CLOTHING_2 = "27558";
	public const string PARTY_TRADING_ACCESSORIES = "27554";
	public const string PARTY_TRADING_DEN_ITEMS = "27553";
	public const string SECRET_ARCTICWOLF = "27478";
	/// <summary>
	/// The SECRET_ entries from WOLF to TIGER fill 27075–27080 contiguously, but SECRET_ARCTICWOLF
	/// stands apart at 27478.
	/// </summary>
	public const string SECRET_TIGER = "27080";
	public const string SECRET_BUNNY = "27079";
	public const string SECRET_PANDA = "27078";
	public const string SECRET_FOX = "27077";
	public const string SECRET_MONKEY = "27076";
	public const string SECRET_WOLF = "27075";
	public const string JAM_MART_FURNITURE_FOREGROUND = "26358";
	public const string JAM_MART_CLOTHING_TABLES = "26351";
	public const string PARTY_SPOOKY_DENITEMS = "26313";
	public const string PARTY_WOLF_ACCESSORIES = "26312";
	public const string PARTY_WOLF_DENITEMS = "26311";
	public const string PARTY_SPOOKY_ACCESSORIES = "26310";
	/// <summary>
	/// The numbered tables are not allocated in suffix order. CENTERTABLE_10 is "21992", _11
	/// "21991", _08 "21990", _09 "21989" and _12 "21988", while _01 is "20933" and _02 "18103", so
	/// the value of table N cannot be derived from N.
	/// </summary>
	public const string JAM_MART_CLOTHING_CENTERTABLE_10 = "21992";
	public const string JAM_MART_CLOTHING_CENTERTABLE_11 = "21991";
	public const string JAM_MART_CLOTHING_CENTERTABLE_08 = "21990";
	public const string JAM_MART_CLOTHING_CENTERTABLE_09 = "21989";
	public const string JAM_MART_CLOTHING_CENTERTABLE_12 = "21988";
	public const string JAM_MART_CLOTHING_OUTERTABLES_12 = "21922";
	public const string JAM_MART_FURNITURE_FOREGROUND_12 = "21921";
	public const string JAM_MART_FURNITURE_FOREGROUND_09 = "21920";
	public const string JAM_MART_FURNITURE_FOREGROUND_08 = "21919";
	public const string JAM_MART_CLOTHING_OUTERTABLES_08 = "21918";
	public const string JAM_MART_CLOTHING_OUTERTABLES_11 = "21917";
	public const string JAM_MART_CLOTHING_OUTERTABLES_10 = "21916";
	public const string JAM_MART_FURNITURE_FOREGROUND_11 = "21915";
	/// <summary>
	/// PARTY_BEACHPARTY_FURNITURE_CATALOG, at 21914, lies inside the 21912–21922 block of JAM_MART
	/// tables, so value ranges do not separate party catalogs from Jam Mart groups.
	/// </summary>
	public const string PARTY_BEACHPARTY_FURNITURE_CATALOG = "21914";
	public const string JAM_MART_CLOTHING_OUTERTABLES_09 = "21913";
	public const string JAM_MART_FURNITURE_FOREGROUND_10 = "21912";
	public const string JAM_MART_FURNITURE_CATALOG_ALL = "20989";
	public const string JAM_MART_CLOTHING_CATALOG_ALL = "20988";
	public const string JAM_MART_CLOTHING_OUTERTABLES_04 = "20967";
	public const string JAM_MART_CLOTHING_OUTERTABLES_03 = "20966";
	public const string JAM_MART_CLOTHING_OUTERTABLES_05 = "20965";
	public const string JAM_MART_CLOTHING_OUTERTABLES_02 = "20964";
	public const string JAM_MART_CLOTHING_OUTERTABLES_06 = "20963";
	public const string JAM_MART_CLOTHING_OUTERTABLES_07 = "20962";
	public const string JAM_MART_FURNITURE_FOREGROUND_07 = "20959";
	public const string JAM_MART_FURNITURE_FOREGROUND_06 = "20958";
	public const string JAM_MART_FURNITURE_FOREGROUND_01 = "20943";
	public const string JAM_MART_CLOTHING_CENTERTABLE_01 = "20933";
	public const string DEBUG_DENS = "20020";
	public const string DEBUG_CLOTHING = "20018";
	public const string DEBUG_FURNITURE = "20017";
	public const string CORALCANYONS_DENS = "19005";
	public const string PARTY_SHIVEER_SHOPPE_CATALOG = "18653";
	public const string PARTY_DANCEPARTY_FURNITURE_CATALOG = "18652";
	public const string PARTY_TEAPARTY_FURNITURE_CATALOG = "18651";
	public const string JAM_MART_FURNITURE_FOREGROUND_05 = "18153";
	public const string JAM_MART_FURNITURE_REUSE = "18152";
	/// <summary>
	/// The _01_07 and _01_12 suffixes appear on single entries that sit far from the per-number
	/// ones. JAM_MART_CLOTHING_CATALOG_01_12, at "2044", is the only four-digit value here.
	/// </summary>
	public const string JAM_MART_FURNITURE_WALLS_01_07 = "18151";
	public const string JAM_MART_FURNITURE_GEMS_REUSE = "18150";
	public const string JAM_MART_FURNITURE_FOREGROUND_04 = "18149";
	public const string JAM_MART_FURNITURE_FOREGROUND_02 = "18148";
	public const string JAM_MART_FURNITURE_FOREGROUND_03 = "18147";
	public const string JAM_MART_CLOTHING_CENTERTABLE_04 = "18107";
	public const string JAM_MART_CLOTHING_OUTERTABLES_01 = "18106";
	public const string JAM_MART_CLOTHING_CENTERTABLE_05 = "18105";
	public const string JAM_MART_CLOTHING_CENTERTABLE_03 = "18104";
	public const string JAM_MART_CLOTHING_CENTERTABLE_02 = "18103";
	public const string JAM_MART_CLOTHING_CENTERTABLE_06 = "18099";
	public const string JAM_MART_CLOTHING_CENTERTABLE_07 = "17827";
	public const string JAM_MART_FLOORING_01_07 = "16937";
	public const string JAM_MART_WALLPAPER_01_07 = "16936";
	public const string JAM_MART_FURNITURE_CATALOG_01_12 = "16929";
	public const string JAM_MART_CLOTHING_CATALOG_01_12 = "2044";
}
