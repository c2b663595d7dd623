/// <summary>
/// Declares groups of named string constants, one class per group, where each field pairs an
/// uppercase name with a string of digits. The classes have no methods, instances or mutable state,
/// so other code only reads the fields. Every field is const, so its value is copied into calling
/// code at compile time, and a changed value reaches other assemblies only after they are rebuilt.
/// In each class the fields run from the highest value to the lowest. The values are text, so
/// matching is exact string equality, and sorting them as strings does not follow numeric order.
/// </summary>
public class TreasureHuntDefDefines
{
	public const string CORAL_CANYONS_2_UNUSED						= "21940";
	/// <summary>
	/// A name ending in _2 has its own value and does not share one with the unsuffixed name.
	/// BALLOOSH_2 is "21939" while BALLOOSH further down is "18843", so code that strips the suffix
	/// from a name would get a different value.
	/// </summary>
	public const string BALLOOSH_2									= "21939";
	public const string CRYSTAL_REEF_2_UNUSED						= "21938";
	public const string CLOISTER_COAST_2_UNUSED						= "21937";
	public const string CRYSTAL_FIELDS_2_UNUSED						= "21936";
	public const string ARCTIC_ROOKERY_2							= "21935";
	public const string CRYSTAL_SANDS_2_UNUSED						= "21934";
	public const string DEEP_BLUE_2_UNUSED							= "21933";
	public const string DISTANT_WOODS_2_UNUSED						= "21932";
	public const string AUTUMN_TIMBERLAND_2							= "21931";
	public const string BAHARI_BAY_2								= "21930";
	public const string BAYOU_DELTA_2								= "21929";
	public const string APPONDALE_2								= "21928";
	public const string BOREAL_FORREST_2							= "21927";
	/// <summary>
	/// The unsuffixed names from here down to JAMAA_TOWNSHIP hold values from "18827" to "18870", a
	/// separate run from the _2 entries above, which hold "21927" to "21940".
	/// </summary>
	public const string PHANTOM_HAZARD								= "18870";
	public const string LAKE_WILD									= "18869";
	public const string PHANTOM_ABYSS								= "18868";
	public const string PITFALL_ORCHARDS							= "18867";
	public const string PHANTOM_GHOST_SHIP							= "18866";
	public const string HAVEN_ISLAND								= "18865";
	public const string LOST_ISLAND									= "18864";
	public const string WILDLANDS									= "18863";
	public const string THIRSTY_DESERT								= "18862";
	public const string BAYOU_DELTA									= "18861";
	public const string THIRSTY_OASIS								= "18860";
	public const string AUTUMN_TIMBERLAND							= "18857";
	public const string CRYSTAL_FIELDS								= "18856";
	public const string DISTANT_WOODS								= "18855";
	public const string ARCTIC_ROOKERY								= "18854";
	public const string BOREAL_FOREST								= "18853";
	public const string NORTHTIDE_GLACIER							= "18852";
	public const string POLAR_FLOE									= "18851";
	public const string LAKE_CALDERA								= "18850";
	public const string FERTILE_CRADLE								= "18849";
	public const string FLORAL_FIELD								= "18848";
	public const string JINGLING_JUNGLE								= "18847";
	public const string FOOTHILL_FOREST								= "18846";
	public const string GRAND_RAVINE								= "18845";
	public const string GLACIAL_PASS								= "18844";
	public const string BALLOOSH									= "18843";
	public const string STRATO_VOLCANO								= "18842";
	public const string CLOISTER_COAST								= "18841";
	public const string TURTLEBACK_ISLE								= "18840";
	public const string SEAWAY_TRENCH								= "18839";
	public const string CRYSTAL_REEF								= "18838";
	public const string KANI_COVE									= "18837";
	public const string DEEP_BLUE									= "18836";
	public const string MT_SHIVEER									= "18835";
	public const string BAHARI_BAY									= "18834";
	public const string APPONDALE									= "18833";
	public const string KIMBARA										= "18832";
	public const string CORAL_CANYONS								= "18831";
	public const string TEMPLE_OF_ZIOS								= "18830";
	public const string CRYSTAL_SANDS								= "18829";
	public const string SAREPIA_FOREST								= "18828";
	public const string JAMAA_TOWNSHIP								= "18827";
	/// <summary>
	/// TWISTING_TUNNELS_6 sits apart from its siblings: it is "18670", while TWISTING_TUNNELS_1 to
	/// _5 fall between "18236" and "18253".
	/// </summary>
	public const string TWISTING_TUNNELS_6							= "18670";
	public const string MISTY_PEAKS_6								= "18259";
	public const string TWISTING_TUNNELS_3							= "18253";
	public const string PHANTOM_WORLD_5								= "18252";
	public const string PHANTOM_WORLD_2								= "18251";
	/// <summary>
	/// The number in a name does not follow from its value or the reverse. THE_WORLD_TREE_1 is
	/// "18229", _2 is "18241", _3 is "18250", _4 is "18227" and _5 is "18243", so each entry has to
	/// be looked up by its full name.
	/// </summary>
	public const string THE_WORLD_TREE_3							= "18250";
	public const string JUNGLE_OF_TRIALS_5							= "18249";
	public const string THE_FOX_HOLE_2								= "18248";
	public const string JUNGLE_OF_TRIALS_2							= "18247";
	public const string MISTY_PEAKS_5								= "18246";
	public const string TWISTING_TUNNELS_1							= "18245";
	public const string THE_FOX_HOLE_1								= "18244";
	public const string THE_WORLD_TREE_5							= "18243";
	public const string PHANTOM_WORLD_3								= "18242";
	public const string THE_WORLD_TREE_2							= "18241";
	public const string THE_FOX_HOLE_4								= "18240";
	public const string PHANTOM_WORLD_6								= "18239";
	public const string TWISTING_TUNNELS_5							= "18238";
	public const string TWISTING_TUNNELS_2							= "18237";
	public const string TWISTING_TUNNELS_4							= "18236";
	public const string JUNGLE_OF_TRIALS_4							= "18235";
	public const string THE_FOX_HOLE_5								= "18234";
	public const string THE_FOX_HOLE_3								= "18233";
	public const string JUNGLE_OF_TRIALS_3							= "18232";
	public const string PHANTOM_WORLD_4								= "18231";
	public const string MISTY_PEAKS_4								= "18230";
	public const string THE_WORLD_TREE_1							= "18229";
	public const string PHANTOM_WORLD_1								= "18228";
	public const string THE_WORLD_TREE_4							= "18227";
	public const string JUNGLE_OF_TRIALS_1							= "18226";
	/// <summary>
	/// MISTY_PEAKS_1 to _3 carry an extra word after the number, while MISTY_PEAKS_4 to _6 above do
	/// not. Code that builds a name as MISTY_PEAKS_ plus a number would find only the last three.
	/// </summary>
	public const string MISTY_PEAKS_3_VERTIGO_CLIFFS				= "18210";
	public const string MISTY_PEAKS_2_FERTILE_FOOTHILLS				= "18209";
	public const string MISTY_PEAKS_1_MISTFALL_CAVERN				= "18206";
};
/// <summary>
/// Each name starts with an underscore because a C# identifier cannot begin with a digit. The digit
/// in each name follows the same order as the values: _1 is "20987", _2 is "21004", _3 is "21005"
/// and _4 is "21006". The values are not evenly spaced, so none of them can be computed from the
/// digit.
/// </summary>
public class TreasureHuntDifficultyDefDefines
{
	public const string _4___EPIC					= "21006";
	public const string _3___HARD					= "21005";
	public const string _2___MEDIUM					= "21004";
	public const string _1___EASY					= "20987";
};
/// <summary>
/// Several names here also appear with numbered suffixes in TreasureHuntDefDefines, but with
/// different values. THE_FOX_HOLE here is "18225", while THE_FOX_HOLE_1 there is "18244", so a name
/// from one class cannot stand in for a name from the other.
/// </summary>
public class TreasureHuntMapDefDefines
{
	public const string THE_FOX_HOLE				= "18225";
	public const string JUNGLE_OF_TRIALS			= "18224";
	public const string TWISTING_TUNNELS			= "18223";
	public const string THE_WORLD_TREE			= "18222";
	public const string PHANTOM_FOREST			= "18221";
	public const string MISTY_PEAKS				= "18208";
};
/// <summary>
/// The fields are ordered by value, not by weekday. TUESDAY holds the lowest value, "18694", and
/// THURSDAY the highest, "18702". The values also skip numbers, with none equal to "18699" or
/// "18701", so a day cannot be reached by counting up from another day's value.
/// </summary>
public class TreasureHuntScheduleDefDefines
{
	public const string THURSDAY					= "18702";
	public const string WEDNESDAY					= "18700";
	public const string SUNDAY						= "18698";
	public const string SATURDAY					= "18697";
	public const string MONDAY						= "18696";
	public const string FRIDAY						= "18695";
	public const string TUESDAY					= "18694";
};
/// <summary>
/// Names with the same prefix, such as AVATARCUSTOMIZATION_, are spread through the list because
/// the order follows the values. AVATARCUSTOMIZATION_PECKEMOTE ("18721") and
/// AVATARCUSTOMIZATION_TAPAVATARICON ("18175") sit at opposite ends.
/// </summary>
public class TutorialDefDefines
{
	public const string AVATARCUSTOMIZATION_PECKEMOTE	= "18721";
	public const string AVATARCUSTOMIZATION_CLOSE	= "18717";
	public const string INTRO_FOLLOWPECK			= "18688";
	public const string DENCUSTOMIZATION_TAPDENCUSTOMIZEICON	= "18204";
	public const string DENCUSTOMIZATION_TAPDENFURNITUREICON	= "18203";
	public const string DENCUSTOMIZATION_TAPDENICON	= "18201";
	public const string AVATARCUSTOMIZATION_SELECTPATTERNCOLOR	= "18192";
	public const string AVATARCUSTOMIZATION_SELECTPATTERN	= "18191";
	public const string AVATARCUSTOMIZATION_SELECTEYESTYLE	= "18189";
	public const string AVATARCUSTOMIZATION_SELECTEYECOLOR	= "18188";
	public const string AVATARCUSTOMIZATION_CHOSESECONDARYCOLOR	= "18186";
	public const string AVATARCUSTOMIZATION_CHOSEPRIMARYCOLOR	= "18183";
	public const string AVATARCUSTOMIZATION_TAPITEMS	= "18176";
	public const string AVATARCUSTOMIZATION_TAPAVATARICON	= "18175";
};
/// <summary>
/// The values here are digit strings like those in the other groups, not URLs themselves.
/// APPUPDATEIOS ("19648") and APPUPDATEGOOGLEPLAY ("19647") differ in their last digit only, so a
/// one-character slip silently selects the other entry.
/// </summary>
public class URLDefDefines
{
	public const string TEST					= "27650";
	public const string PARENTDASHBOARD		= "20302";
	public const string MELVALOR				= "19907";
	public const string APPUPDATEAMAZON		= "19906";
	public const string APPUPDATEIOS			= "19648";
	public const string APPUPDATEGOOGLEPLAY	= "19647";
	public const string FEEDBACK				= "18159";
	public const string NEWS					= "18158";
	public const string ANALYTICS				= "18157";
};
/// <summary>
/// This is the largest group, and most of its names share a MINIGAME_ prefix followed by a further
/// word and a suffix such as PLAYCOUNT or HIGHSCORE. The values are not grouped by that further
/// word; for instance, the FALLINGPHANTOMS and OVERFLOW entries at the end are interleaved.
/// </summary>
public class UserVarDefDefines
{
	/// <summary>
	/// TUTORIALJUSTCOMPLETED ("27872") and TUTORIALCOMPLETED ("19813") differ by one word but are
	/// separate entries.
	/// </summary>
	public const string TUTORIALJUSTCOMPLETED = "27872";
	public const string DAILYGIFT_JAMAALIDAY2015 					= "27581";
	public const string MINIGAME_PAINTINGACTIVITY_PLAYCOUNT			= "27247";
	public const string MINIGAME_SCOOPED_PLAYCOUNT					= "27246";
	public const string EBOOK_PANDA									= "26971";
	public const string MINIGAME_BOWLING_PLAYCOUNT					= "26718";
	public const string MINIGAME_MATCH3_NOTP_PLAYCOUNT				= "26202";
	public const string ACHIEVEMENT_DENITEMSPLACED					= "26181";
	public const string ACHIEVEMENT_BUTTONPRESSED					= "26180";
	public const string EBOOK_TIGER									= "22191";
	public const string MINIGAME_PVPTRIVIA_PLAYCOUNT				= "21870";
	public const string EBOOK_FOX									= "21799";
	public const string MINIGAME_SMOOTHIEMACHINE_PLAYCOUNT			= "21684";
	public const string DAILYSPIN									= "21674";
	public const string MINIGAME_PHANTOMBLAST_PLAYCOUNT				= "21554";
	public const string MINIGAME_JOURNEYS_PLAYCOUNT					= "20977";
	public const string ACCOUNTFLAGS								= "20644";
	/// <summary>
	/// MINIGAME_MATCH3_PLAYCOUNT ("20620") and MINIGAME_MATCH3_NOTP_PLAYCOUNT ("26202") are
	/// separate entries with unrelated values.
	/// </summary>
	public const string MINIGAME_MATCH3_PLAYCOUNT					= "20620";
	public const string CONTEXTTUTORIALPROGRESSION					= "20515";
	public const string SETTINGS									= "19938";
	public const string TUTORIALCOMPLETED							= "19813";
	public const string MINIGAME_PHANTOMRUNNER_TUTORIALCOMPLETED	= "19023";
	public const string MINIGAME_MATCHINGCUBE_PLAYCOUNT				= "19003";
	public const string MINIGAME_FOURGEM_PLAYCOUNT					= "19002";
	public const string SAPPHIRESSPENT								= "18988";
	public const string SAPPHIRESEARNED							= "18987";
	public const string MINIGAME_FINGERDODGE_HIGHSCORE				= "18692";
	public const string MINIGAME_FINGERDODGE_PLAYCOUNT			= "18661";
	public const string JAGSENDCOUNT								= "17404";
	public const string BUDDIESADDED							= "17403";
	public const string GEMSSPENT								= "17402";
	public const string CLOTHINGPURCHASECOUNT					= "17401";
	public const string GEMSEARNED								= "17400";
	public const string DENITEMPURCHASECOUNT					= "17399";
	public const string MINIGAME_HOTCOCOAMACHINE_PLAYCOUNT	= "17292";
	public const string MINIGAME_THECLAW_PLAYCOUNT			= "17291";
	public const string MINIGAME_PHANTOMRUNNER_HIGHSCORE		= "17290";
	public const string MINIGAME_PHANTOMRUNNER_PLAYCOUNT		= "17289";
	public const string MINIGAME_LONGSHOT_HIGHSCORE			= "17277";
	public const string MINIGAME_LONGSHOT_PLAYCOUNT			= "17276";
	/// <summary>
	/// The PILLBUGS entries come in pairs for each number from 1 to 30: an L{n} name and a
	/// HIGHSCORE_{n} name, each with its own value. The two members of a pair are not adjacent; for
	/// instance, L1 is "17265" and HIGHSCORE_1 is "17273". The level number cannot be derived from
	/// a value, so each entry has to be looked up by name.
	/// </summary>
	public const string MINIGAME_PILLBUGS_HIGHSCORE_16		= "17275";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_27		= "17274";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_1		= "17273";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_6		= "17272";
	public const string MINIGAME_PILLBUGS_L25				= "17271";
	public const string MINIGAME_PILLBUGS_L15				= "17270";
	public const string MINIGAME_PILLBUGS_L6				= "17269";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_21		= "17268";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_10		= "17267";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_29		= "17266";
	public const string MINIGAME_PILLBUGS_L1				= "17265";
	public const string MINIGAME_PILLBUGS_L11				= "17264";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_13		= "17263";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_3		= "17262";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_19		= "17261";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_15		= "17260";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_11		= "17259";
	public const string MINIGAME_PILLBUGS_L27				= "17258";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_5		= "17257";
	public const string MINIGAME_PILLBUGS_L2				= "17256";
	public const string MINIGAME_PILLBUGS_L21				= "17255";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_17		= "17254";
	public const string MINIGAME_PILLBUGS_L12				= "17253";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_25		= "17252";
	public const string MINIGAME_PILLBUGS_L14				= "17251";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_8		= "17250";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_2		= "17249";
	public const string MINIGAME_PILLBUGS_L17				= "17248";
	public const string MINIGAME_PILLBUGS_L22				= "17247";
	public const string MINIGAME_PILLBUGS_L13				= "17246";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_4		= "17245";
	public const string MINIGAME_PILLBUGS_L20				= "17244";
	public const string MINIGAME_PILLBUGS_L3				= "17243";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_14		= "17242";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_9		= "17241";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_28		= "17240";
	public const string MINIGAME_PILLBUGS_L19				= "17239";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_7		= "17238";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_26		= "17237";
	public const string MINIGAME_PILLBUGS_L4				= "17236";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_23		= "17235";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_18		= "17234";
	public const string MINIGAME_PILLBUGS_L18				= "17233";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_12		= "17232";
	public const string MINIGAME_PILLBUGS_L29				= "17231";
	public const string MINIGAME_PILLBUGS_L5				= "17230";
	public const string MINIGAME_PILLBUGS_L16				= "17229";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_20		= "17228";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_24		= "17227";
	public const string MINIGAME_PILLBUGS_L7				= "17226";
	public const string MINIGAME_PILLBUGS_L8				= "17225";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_30		= "17224";
	public const string MINIGAME_PILLBUGS_L10				= "17223";
	public const string MINIGAME_PILLBUGS_L30				= "17222";
	public const string MINIGAME_PILLBUGS_L24				= "17221";
	public const string MINIGAME_PILLBUGS_L23				= "17220";
	public const string MINIGAME_PILLBUGS_L9				= "17219";
	public const string MINIGAME_PILLBUGS_HIGHSCORE_22		= "17218";
	public const string MINIGAME_PILLBUGS_L28				= "17217";
	public const string MINIGAME_PILLBUGS_L26				= "17216";
	/// <summary>
	/// ALLGOLDBUGS, PEGCOUNT and LEVELCOUNT sit next to the numbered PILLBUGS entries, but their
	/// names carry no level number.
	/// </summary>
	public const string MINIGAME_PILLBUGS_ALLGOLDBUGS		= "17215";
	public const string MINIGAME_PILLBUGS_PEGCOUNT			= "17214";
	public const string MINIGAME_PILLBUGS_LEVELCOUNT 		= "17213";
	public const string MINIGAME_OVERFLOW_LEVELCOUNT 		= "17212";
	public const string MINIGAME_PILLBUGS_PLAYCOUNT			= "17211";
	public const string MINIGAME_FALLINGPHANTOMS_BESTWINSTREAK = "17210";
	public const string MINIGAME_OVERFLOW_PLAYCOUNT			= "17209";
	public const string MINIGAME_FALLINGPHANTOMS_WINSTREAK	= "17208";
	public const string MINIGAME_FALLINGPHANTOMS_WINCOUNT		= "17207";
	public const string MINIGAME_FALLINGPHANTOMS_SURVIVECOUNT = "17206";
	public const string MINIGAME_OVERFLOW_GEMCOUNT			= "17205";
	public const string MINIGAME_FALLINGPHANTOMS_PLAYCOUNT	= "17204";
};
/// <summary>
/// The values fall into two runs. One holds five-digit strings from "17095" to "21688", and the
/// other holds four-digit strings from "3025" to "3155". Compared as strings, the four-digit values
/// come after the five-digit ones, not before.
/// </summary>
public class WindowDefDefines
{
	public const string UI_WINDOW_EBOOK							= "21688";
	public const string UI_WINDOW_DAILYSPIN						= "21577";
	public const string UI_WINDOW_IAP							= "21563";
	public const string UI_POPUP_LORE_INTRODUCTION				= "21174";
	public const string UI_WINDOW_ACCOUNT_REGISTER_REWARD			= "21148";
	public const string UI_WINDOW_PARENTPERMISSION				= "21023";
	public const string UI_WINDOW_AVATARCREATE_FENSARIO			= "21007";
	public const string UI_WINDOW_LOADING							= "20975";
	public const string UI_WINDOW_UPSELL						= "20622";
	public const string UI_WINDOW_ACCOUNT_LOGIN					= "20603";
	public const string UI_WINDOW_ACCOUNT_REGISTER				= "20602";
	public const string UI_WINDOW_DENTUTORIAL					= "20510";
	public const string UI_POPUP_GIFT								= "20362";
	public const string UI_POPUP_NEEDSAPPHIRES					= "19899";
	public const string UI_WINDOW_WAITINGFORPLAYER				= "19658";
	public const string UI_POPUP_GAMEINVITE						= "19657";
	public const string UI_WINDOW_TRADE_REQUESTED					= "18981";
	public const string UI_POPUP_TRADE_SUCCESS					= "18912";
	public const string UI_WINDOW_TRADE							= "18803";
	public const string UI_WINDOW_AVATARSWITCH					= "18722";
	public const string UI_WINDOW_ITEMEDITOR						= "18663";
	public const string UI_WINDOW_SPINWHEEL							= "18266";
	public const string UI_POPUP_ITEMWON							= "18261";
	public const string UI_POPUP_BUDDYREQUESTACCEPTED				= "18190";
	public const string UI_POPUP_SENDANIM							= "18187";
	public const string UI_POPUP_TUTORIAL							= "18179";
	public const string UI_POPUP_CURRENCY							= "18140";
	public const string UI_WINDOW_HELP							= "18137";
	public const string UI_WINDOW_PROTECTIVECHAT					= "17405";
	public const string UI_WINDOW_FEEDBACK						= "17095";
	/// <summary>
	/// From here down the values have four digits. Under an ordinal string comparison, "3155" sorts
	/// after "21688" because '3' is greater than '2', so numeric order needs the strings parsed as
	/// integers first.
	/// </summary>
	public const string UI_WINDOW_MAP3D							= "3155";
	public const string UI_WINDOW_JOURNEYMAP						= "3133";
	public const string UI_WINDOW_JOURNEYLIST						= "3132";
	public const string UI_WINDOW_BUDDYLIST						= "3075";
	public const string UI_WINDOW_INPUTBLOCKER					= "3069";
	public const string UI_WINDOW_FABRIKALOGIN					= "3065";
	public const string UI_HUD									= "3063";
	public const string UI_WINDOW_CREATEANAME						= "3062";
	public const string UI_POPUP_YESNO							= "3061";
	public const string UI_WINDOW_GAMES							= "3060";
	public const string UI_WINDOW_MAP								= "3058";
	public const string UI_WINDOW_VIDEOS							= "3057";
	public const string UI_POPUP_CONFIRMBUDDY						= "3054";
	public const string UI_WINDOW_WEBVIEW							= "3053";
	public const string UI_WINDOW_SETTINGS						= "3052";
	public const string UI_WINDOW_MAP_DENS						= "3051";
	public const string UI_POPUP_STOREITEM						= "3050";
	public const string UI_WINDOW_SHOP							= "3049";
	public const string UI_WINDOW_FITTINGROOM						= "3048";
	public const string UI_WINDOW_MAIL							= "3047";
	public const string UI_WINDOW_PARTIES							= "3045";
	public const string UI_WINDOW_BUDDYCARD						= "3044";
	public const string UI_WINDOW_SEARCH_USER						= "3042";
	public const string UI_WINDOW_AVATARCREATE					= "3040";
	public const string UI_WINDOW_DENCUSTOMIZE					= "3039";
	public const string UI_WINDOW_MINIGAMESPLASH					= "3038";
	public const string UI_WINDOW_SOUNDMIXER						= "3037";
	public const string UI_WINDOW_REPORT							= "3033";
	public const string UI_WINDOW_FACTS							= "3032";
	public const string UI_WINDOW_BUDDYSELECT						= "3031";
	public const string UI_WINDOW_MAIL_COMPOSE					= "3030";
	public const string UI_WINDOW_RECYCLEITEM						= "3029";
	public const string UI_POPUP_OK								= "3028";
	public const string UI_WINDOW_BUBBLECHAT						= "3026";
	public const string UI_WINDOW_AVATARCUSTOMIZE					= "3025";
};
