/// <summary>
/// Holds digit-string consts for prizes, highest first, from the fourteen J_..._2 entries at
/// 21958–21971 down to the test prize wheels at 18936–18938. Many prizes share a name stem with a
/// chest in PrizeChestDefDefines yet hold different values: J_BALLOOSH_2 is "21971" here, while
/// J_BALLOOSH_REWARD_2 is "21957" there.
/// </summary>
public class PrizeDefDefines
{
	public const string J_BALLOOSH_2 = "21971";
	public const string J_BAYOU_DELTA_2 = "21970";
	public const string J_BAHARI_BAY_2 = "21969";
	public const string J_AUTUMN_TIMBERLAND_2 = "21968";
	public const string J_CORAL_CANYONS_2 = "21967";
	public const string J_DISTANT_WOODS_2 = "21966";
	public const string J_APPONDALE_2 = "21965";
	public const string J_CRYSTAL_FIELDS_2 = "21964";
	public const string J_CRYSTAL_REEF_2 = "21963";
	public const string J_CLOISTER_COAST_2 = "21962";
	public const string J_ARCTIC_ROOKERY_2 = "21961";
	public const string J_CRYSTAL_SANDS_2 = "21960";
	public const string J_BOREAL_FOREST_2 = "21959";
	public const string J_DEEP_BLUE_2 = "21958";
	public const string DAILYSPIN = "21681";
	/// <summary>
	/// J_APPONDALE sits at "21138", apart from both the 20270–20299 block of unsuffixed region
	/// entries and J_APPONDALE_2 at "21965".
	/// </summary>
	public const string J_APPONDALE = "21138";
	public const string JOURNEY___MEDIUM__STAR_GLASSES = "21088";
	public const string J_LOST_ISLAND = "21087";
	public const string J_LAKE_WILD = "21086";
	public const string J_PHANTOM_GHOST_SHIP = "21085";
	public const string J_THIRSTY_OASIS = "21084";
	public const string J_PITFALL_ORCHARDS = "21083";
	public const string J_BAYOU_DELTA = "21082";
	/// <summary>
	/// Only some entries carry a _PRIZES suffix, such as this one and J_BAHARI_BAY_PRIZES, while
	/// its neighbour J_BAYOU_DELTA does not. Names therefore cannot be built by appending a fixed
	/// suffix to a region name.
	/// </summary>
	public const string J_SAREPIA_FOREST_PRIZES = "21081";
	public const string J_KANI_COVE_PRIZES = "21080";
	public const string J_CORAL_CANYONS_PRIZES = "21079";
	public const string J_CRYSTAL_SANDS_PRIZES = "21078";
	public const string J_JAMAA_TOWNSHIP_PRIZES = "21077";
	public const string J_KIMBARA_PRIZES = "21076";
	public const string J_TURTLEBACK_ISLE = "21075";
	/// <summary>
	/// The JOURNEY entries use single or double underscores as they stand, such as
	/// JOURNEY__SMALL_GEM_PILE at "20298", and sit among the region entries in value order.
	/// </summary>
	public const string JOURNEY_MINI_GAME_TREASURES = "21055";
	public const string J_BAHARI_BAY_PRIZES = "20299";
	public const string JOURNEY__SMALL_GEM_PILE = "20298";
	public const string J_GLACIAL_PASS = "20297";
	public const string J_FERTILE_CRADLE = "20296";
	public const string J_PHANTOM_ABYSS = "20295";
	public const string J_DEEP_BLUE_PRIZES = "20294";
	public const string J_CLOISTER_COAST = "20293";
	public const string J_NORTHTIDE_GLACIER = "20292";
	public const string J_CRYSTALS_FIELDS = "20291";
	public const string J_HAVEN_ISLAND = "20290";
	public const string J_PHANTOM_HAZARD = "20289";
	public const string J_STRATO_VOLCANO = "20288";
	public const string J_MT_SHIVEER_PRIZES = "20287";
	public const string J_SEAWAY_TRENCH = "20286";
	public const string J_CRYSTAL_REEF = "20285";
	public const string J_FLORAL_FIELD = "20284";
	public const string J_FOOTHILL_FOREST = "20283";
	public const string J_ARCTIC_ROOKERY = "20282";
	public const string J_THIRSTY_DESERT = "20281";
	public const string J_TEMPLE_OF_ZIOS_PRIZES = "20280";
	public const string J_JINGLING_JUNGLE = "20279";
	public const string J_AUTUMN_TIMBERLAND = "20278";
	public const string J_DISTANT_WOODS = "20277";
	public const string J_BOREAL_FOREST = "20276";
	public const string JOURNEY__PAWFUL_OF_GEMS = "20275";
	public const string J_POLAR_FLOE = "20274";
	public const string J_WILDLANDS = "20273";
	public const string J_LAKE_CALDERA = "20272";
	public const string J_BALLOOSH = "20271";
	public const string J_GRAND_RAVINE = "20270";
	public const string TUTORIALGEMS = "19630";
	public const string GEMS = "19028";
	public const string TEST1 = "19018";
	/// <summary>
	/// SAPPHIRE, TWOSAPPHIRES and THREESAPPHIRES take 19014, 19013 and 19012, falling as the count
	/// in the name rises. PrizeChestDefDefines has the same three names at 19017, 19015 and 19016.
	/// </summary>
	public const string SAPPHIRE = "19014";
	public const string TWOSAPPHIRES = "19013";
	public const string THREESAPPHIRES = "19012";
	public const string AVACCBEST = "18970";
	public const string SAPPHIREBEST = "18969";
	public const string DENACCBEST = "18968";
	public const string GEMSBEST = "18967";
	public const string TESTFLOORING = "18960";
	public const string THECLAWPRIZES = "18955";
	public const string THECLAWPRIZEWHEEL = "18938";
	public const string TESTPRIZEWHEEL2 = "18937";
	public const string TESTPRIZEWHEEL = "18936";
}
