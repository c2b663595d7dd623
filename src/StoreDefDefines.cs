/// <summary>
/// Holds digit-string consts for stores, highest first, ending in a contiguous run from 2226 down
/// to 2219. Several names repeat in StoreAccessoriesDefDefines with neighbouring but different
/// values: DEBUG_CLOTHING_2 is "27557" here and "27558" there, and DEBUG_DENS is "20019" against
/// "20020". Swapping the class in a reference therefore still compiles but yields another value.
/// </summary>
public class StoreDefDefines
{
	public const string DEBUG_CLOTHING_2 = "27557";
	public const string TRADING_PARTY_DEN_ITEMS = "27556";
	public const string TRADING_PARTY_ACCESSORIES = "27555";
	public const string SECRET_AREA_ARCTICWOLF = "27479";
	/// <summary>
	/// The SECRET_AREA_ entries run from 26961 to 26965 in the order WOLF, BUNNY, TIGER, PANDA,
	/// MONKEY from lowest, an order unlike that of the accessory SECRET_ entries. ARCTICWOLF sits
	/// apart at 27479.
	/// </summary>
	public const string SECRET_AREA_MONKEY = "26965";
	public const string SECRET_AREA_PANDA = "26964";
	public const string SECRET_AREA_TIGER = "26963";
	public const string SECRET_AREA_BUNNY = "26962";
	public const string SECRET_AREA_WOLF = "26961";
	public const string SPOOKY_PARTY_DENITEMS_ = "26318";
	public const string WOLF_PARTY_DENITEMS = "26317";
	public const string SPOOKY_PARTY_ACCESSORIES = "26316";
	public const string WOLF_PARTY_ACCESSORIES = "26315";
	public const string BEACHPARTY = "22084";
	public const string STORE_BEACH_PARTY_CATALOG = "22082";
	public const string JAM_MART_FURNITURE_SETS = "20942";
	public const string JAM_MART_CLOTHING_CENTER_TABLE = "20932";
	public const string CORALCANYONS_DENS = "20366";
	public const string DEBUG_DENS = "20019";
	public const string DEBUG_FURNITURE = "20016";
	public const string DEBUG_CLOTHING = "20015";
	public const string DANCEPARTY = "18665";
	public const string DANCEPARTY_CATALOG = "18664";
	public const string TEAPARTY_CATALOG = "18645";
	public const string TEAPARTY = "18644";
	public const string HOTCOCOA_CATALOG = "18643";
	public const string JAM_MART_FURNITURE_CATALOG = "18102";
	public const string JAM_MART_CLOTHING_CATALOG = "18101";
	public const string DENAQUARIUM = "2226";
	public const string JAM_MART_WALLPAPER = "2225";
	public const string JAM_MART_FLOORING = "2224";
	public const string SAPPHIRE = "2223";
	public const string HOTCOCOA = "2222";
	public const string FLAG = "2221";
	public const string JAM_MART_CLOTHING_OUTER_TABLES = "2220";
	public const string JAM_MART_FURNITURE_OUTER_WALLS = "2219";
}
