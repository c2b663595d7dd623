/// <summary>
/// Holds the digit-string consts for prize chests in descending numeric order. The list runs from
/// fourteen J_..._REWARD_2 entries through DAILYSPIN entries and triple-underscore journey reward
/// chests mixed with gem and sapphire chests, down to claw and test chests. Several names repeat
/// across the document's classes with other values. TUTORIALGEMS is "19629" here but "19630" in
/// PrizeDefDefines, so a member must always be read through its own class.
/// </summary>
public class PrizeChestDefDefines
{
	/// <summary>
	/// A region's _2 chest and its ___ chest are separate values with no fixed gap. BALLOOSH is
	/// 21957 against 20229, a gap of 1728, while BAHARI_BAY is 21956 against 21064, a gap of 892.
	/// </summary>
	public const string J_BALLOOSH_REWARD_2 = "21957";
	public const string J_BAHARI_BAY_REWARD_2 = "21956";
	public const string J_DISTANT_WOODS_REWARD_2 = "21955";
	public const string J_BOREAL_FOREST_REWARD_2 = "21954";
	public const string J_APPONDALE_REWARD_2 = "21953";
	public const string J_BAYOU_DELTA_REWARD_2 = "21952";
	public const string J_ARCTIC_ROOKERY_REWARD_2 = "21951";
	public const string J_CRYSTAL_SANDS_REWARD_2 = "21950";
	public const string J_CLOISTER_COAST_REWARD_2 = "21949";
	public const string J_CORAL_CANYONS_REWARD_2 = "21948";
	public const string J_CRYSTAL_REEF_REWARDS_2 = "21947";
	public const string J_CRYSTAL_FIELDS_REWARD_2 = "21946";
	public const string J_AUTUMN_TIMBERLAND_REWARD_2 = "21945";
	public const string J_DEEP_BLUE_REWARD_2 = "21944";
	/// <summary>
	/// The six DAILYSPIN values run from 21680 down to 21675 with no gaps. Their names do not
	/// follow value size: JACKPOT holds the lowest, 21675, and BIGBAG the highest, 21680.
	/// </summary>
	public const string DAILYSPIN_BIGBAG = "21680";
	public const string DAILYSPIN_TREASURE = "21679";
	public const string DAILYSPIN_LARGE = "21678";
	public const string DAILYSPIN_BAG = "21677";
	public const string DAILYSPIN_SMALL = "21676";
	public const string DAILYSPIN_JACKPOT = "21675";
	public const string TREASURECHESTHUNTTUTORIAL = "21166";
	public const string J_REWARD_RANDOM = "21137";
	public const string J_LOST_ISLAND_REWARD___ = "21074";
	public const string J_DISTANT_WOODS_REWARD___ = "21073";
	public const string J_FLORAL_FIELD_REWARD___ = "21072";
	public const string J_REWARD___GEM_TREASURE_2 = "21071";
	public const string J_DEEP_BLUE_REWARD___ = "21070";
	public const string J_THIRSTY_OASIS_REWARD___ = "21069";
	public const string J_FERTILE_CRATER_REWARD___ = "21068";
	public const string J_REWARD___GEM_TREASURE = "21067";
	public const string J_MT_SHIVEER_REWARD___ = "21066";
	public const string J_BOREAL_FOREST_REWARD___ = "21065";
	public const string J_BAHARI_BAY_REWARD___ = "21064";
	public const string J_CRYSTAL_SANDS_REWARD___ = "21063";
	public const string J_CRYSTAL_REEF_REWARD___ = "21062";
	public const string J_POLAR_FLOE_REWARD___ = "21061";
	public const string J_TEMPLE_OF_ZIOS_REWARD___ = "21058";
	public const string J_SAREPIA_FOREST_REWARD___ = "21057";
	public const string J_JAMAA_TOWNSHIP_REWARD___ = "21056";
	/// <summary>
	/// From here the triple-underscore reward chests interleave with gem and sapphire chests. A
	/// numeric range such as 20225 to 20269 therefore holds both kinds and cannot tell them apart.
	/// </summary>
	public const string THREESAPPHIRES2 = "20269";
	public const string J_APPONDALE_REWARD___ = "20267";
	/// <summary>
	/// Numbered gem variants are spread through the range: GEMS_SUPER is "20255", GEMS_SUPER2
	/// "20266" and GEMS_SUPER3 "20262", so suffix order says nothing about value order.
	/// </summary>
	public const string GEMS_SUPER2 = "20266";
	public const string J_SEAWAY_TRENCH_REWARD___ = "20264";
	public const string SAPPHIRE2 = "20263";
	public const string GEMS_SUPER3 = "20262";
	public const string GEMS_LARGE2 = "20261";
	public const string J_KIMBARA_REWARD___ = "20260";
	public const string GEMS_LARGE3 = "20259";
	public const string J_STRATO_VOLCANO_REWARD___ = "20258";
	public const string TWOSAPPHIRES2 = "20257";
	public const string GEMS_SUPER = "20255";
	public const string GEMS_MEDIUM2 = "20254";
	public const string GEMS_MEDIUM3 = "20253";
	public const string J_FOOTHILL_FOREST_REWARD___ = "20250";
	public const string J_PHANTOM_GHOST_SHIP_REWARD___ = "20249";
	public const string GEMS_SMALL2 = "20248";
	public const string J_LAKE_WILD_REWARD___ = "20246";
	public const string J_PHANTOM_ABYSS_REWARD___ = "20245";
	public const string J_CLOISTER_COAST_REWARD___ = "20244";
	public const string J_PHANTOM_HAZARD_REWARD___ = "20243";
	public const string J_LAKE_CALDERA_REWARD___ = "20242";
	public const string J_WILDLANDS_REWARD___ = "20241";
	public const string J_AUTUMN_TIMBERLAND_REWARD___ = "20240";
	public const string J_KANI_COVE_REWARD___ = "20239";
	public const string J_CRYSTAL_FIELDS_REWARD___ = "20238";
	public const string J_NORTHTIDE_CLACIER_REWARD___ = "20237";
	public const string J_BAYOU_DELTA_REWARD___ = "20236";
	public const string J_ARCTIC_ROOKERY_REWARD___ = "20235";
	public const string J_GRAND_RAVINE_REWARD___ = "20234";
	public const string J_TURTLEBACK_ISLE_REWARD___ = "20233";
	public const string J_HAVEN_ISLAND_REWARD___ = "20232";
	public const string J_GLACIAL_PASS_REWARD___ = "20231";
	public const string J_PITFALL_ORCHARDS_REWARD___ = "20230";
	public const string J_BALLOOSH_REWARD___ = "20229";
	public const string J_JINGLING_JUNGLE_REWARD___ = "20228";
	public const string J_THIRSTY_DESERT_REWARD___ = "20227";
	public const string J_CORAL_CANYONS_REWARD___ = "20225";
	public const string TUTORIALGEMS = "19629";
	/// <summary>
	/// GEMS_PAWFUL through GEMS_LARGE take 19027 down to 19024 in contiguous steps.
	/// </summary>
	public const string GEMS_PAWFUL = "19027";
	public const string GEMS_SMALL1 = "19026";
	public const string GEMS_MEDIUM = "19025";
	public const string GEMS_LARGE = "19024";
	public const string SAPPHIRE = "19017";
	public const string THREESAPPHIRES = "19016";
	public const string TWOSAPPHIRES = "19015";
	public const string THECLAWCHEST2 = "18972";
	public const string GEMBEST = "18966";
	public const string SAPPHIREBEST = "18965";
	public const string AVACCBEST = "18964";
	public const string DENACCBEST = "18963";
	/// <summary>
	/// The test chests run from "18929" to "18935", with "18933" taken by THECLAWCHEST, and
	/// TESTCHEST1 stands apart at "18959".
	/// </summary>
	public const string TESTCHEST1 = "18959";
	public const string TESTCHESTA = "18935";
	public const string TESTCHESTD = "18934";
	public const string THECLAWCHEST = "18933";
	public const string TESTCHESTF = "18932";
	public const string TESTCHESTE = "18931";
	public const string TESTCHESTC = "18930";
	public const string TESTCHESTB = "18929";
}
