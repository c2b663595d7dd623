/// <summary>
/// Holds named numeric string IDs as public constants, with no methods or state, so callers refer
/// to an entry by name instead of repeating its digits. Each field is a C# const, so its value is
/// copied into every referencing assembly at compile time, and changing a value here only reaches
/// those callers once they are rebuilt. The values are strings, so any comparison made with them
/// matches text exactly: "28057" is not the integer 28057, and a leading zero or space would not
/// match.
/// </summary>
public class BundleIDDefDefines
{
	/// <summary>
	/// Entries are listed in descending numeric order, from "28057" down to "21666"; the order has
	/// no effect because each constant is read by name, so a new one can go anywhere, but its value
	/// must not repeat an existing one if lookups are to stay unambiguous.
	/// </summary>
	public const string JAMAALIDAYS_SAND_SNOWMAN = "28057";
	public const string MODEL_TREASURECHEST = "28035";
	public const string MODEL_GEMS_SMALL = "28034";
	public const string JAMAALIDAYS_LIGHT_STRAND_YELLOW = "28032";
	public const string JAMAALIDAYS_GMAN = "28031";
	public const string JAMAALIDAYS_SNOWMAN = "28030";
	public const string JAMAALIDAYS_CANDY_CANE = "28029";
	public const string JAMAALIDAYS_LIT_TREE = "28028";
	public const string JAMAALIDAYS_1PRESENT = "28027";
	public const string JAMAALIDAYS_SNOWFLAKE = "28026";
	public const string JAMAALIDAYS_LAMP_POST = "28025";
	public const string JAMAALIDAYS_CANDY_CANE_ARCH = "28024";
	public const string JAMAALIDAYS_3PRESENTS = "28023";
	public const string JAMAALIDAYS_BELLS = "28022";
	public const string JAMAALIDAYS_LIGHT_STRAND_COLORED = "28021";
	public const string JAMAALIDAYS_ICICLE = "28020";
	public const string JAMAALIDAYS_RED_BOW = "28019";
	public const string JAMAALIDAYS_FIREPIT = "28018";
	public const string FX_JAMAALIDAYSSNOWATTACHCAM = "27870";
	public const string FX_PARTYCONFETTI = "27869";
	public const string AVATAR_ANIMATOR_PVP_SCOOPED = "27401";
	public const string AVATAR_ANIMATOR_PVP_BOWLING = "27363";
	public const string NIGHTOFTHEPHANTOMS_BATS_FLYING = "26717";
	public const string NIGHTOFTHEPHANTOMS_SPIDER_DROP = "26716";
	public const string NIGHTOFTHEPHANTOMS_BAT_HANGING = "26715";
	public const string NIGHTOFTHEPHANTOMS_FOG_TRIGGER = "26714";
	public const string AVATAR_ANIMATOR_BESTDRESSED = "26710";
	public const string NIGHTOFTHEPHANTOMS_PHANTOMVORTEX = "26683";
	public const string NIGHTOFTHEPHANTOMS_FLOATING_GHOST = "26682";
	public const string NIGHTOFTHEPHANTOMS_PUMPKIN_02 = "26681";
	public const string NIGHTOFTHEPHANTOMS_PUMPKIN_01 = "26680";
	public const string AVATAR_ANIMATOR_TUTORIAL_NPC = "26606";
	public const string AVATAR_ANIMATOR_NPC = "26250";
	/// <summary>
	/// The three ranks hold consecutive values, 1ST "25819", 2ND "25820" and 3RD "25821", but
	/// nothing here computes one rank from another, so each must still be referenced by its own
	/// name.
	/// </summary>
	public const string BESTDRESSED_3RD = "25821";
	public const string BESTDRESSED_2ND = "25820";
	public const string BESTDRESSED_1ST = "25819";
	public const string AVATAR_ANIMATOR_TUTORIAL_PECK = "22198";
	public const string WINDOWSKIN_CUSTOMIZERBESTDRESSED = "22126";
	public const string WINDOWSKIN_CUSTOMIZER = "22125";
	public const string ENVIRONMENT_CUSTOMIZER_BESTDRESSED = "22124";
	public const string ENVIRONMENT_CUSTOMIZER = "22123";
	/// <summary>
	/// The BESTDRESSED variants keep no fixed offset from their base entries: the environment and
	/// window skin variants are one above their base ("22124" over "22123", "22126" over "22125"),
	/// while the atlas variant is one below ("22121" under "22122"), so code must not derive a
	/// variant by adding 1.
	/// </summary>
	public const string ATLAS_CUSTOMIZER = "22122";
	public const string ATLAS_CUSTOMIZER_BESTDRESSED = "22121";
	public const string AVATAR_ANIMATOR_SIMPLE = "22100";
	public const string AVATAR_ANIMATOR_FALLINGPHANTOMS = "22099";
	public const string AVATAR_ANIMATOR_MINIGAME_PHANTOMRUNNER = "22098";
	public const string AVATAR_ANIMATOR_MINIGAME_TREASUREHUNT = "22097";
	public const string AVATAR_ANIMATOR_PVP_LADYBUGLANE = "22096";
	public const string AVATAR_ANIMATOR_PVP_SUPERCUBE = "22095";
	public const string AVATAR_ANIMATOR_SELECTION = "22094";
	public const string AVATAR_ANIMATIONCLIP_SPAWN = "22051";
	public const string AVATAR_ANIMATOR_MINIGAME_MATCH3 = "22049";
	public const string AVATAR_ANIMATOR_WORLD = "22048";
	public const string AVATAR_ANIMATOR_CUSTOMIZER = "22047";
	public const string AVATAR_ANIMATIONCLIP_MACARENA = "22045";
	public const string AVATAR_ANIMATIONCLIP_BALLET = "22044";
	/// <summary>
	/// The four flavours take the consecutive run "21806" to "21809", but in the reverse of the
	/// listed order, with GRAPE lowest and STRAWBERRY highest.
	/// </summary>
	public const string SMOOTHIEMACHINE_STRAWBERRY = "21809";
	public const string SMOOTHIEMACHINE_BANANA = "21808";
	public const string SMOOTHIEMACHINE_ORANGE = "21807";
	public const string SMOOTHIEMACHINE_GRAPE = "21806";
	public const string HOTCOCOA_TOPPING2B = "21787";
	public const string HOTCOCOA_LIQUID1 = "21786";
	public const string HOTCOCOA_TOPPING6 = "21785";
	public const string HOTCOCOA_CUP1D = "21784";
	public const string HOTCOCOA_CUP2A = "21783";
	public const string HOTCOCOA_CUP2D = "21782";
	public const string HOTCOCOA_CUP1A = "21781";
	public const string HOTCOCOA_CUP1B = "21780";
	public const string HOTCOCOA_FROSTING2 = "21779";
	public const string HOTCOCOA_CUP3D = "21778";
	public const string HOTCOCOA_TOPPING1B = "21777";
	public const string HOTCOCOA_CUP2 = "21776";
	public const string HOTCOCOA_CUP2C = "21775";
	public const string HOTCOCOA_CUP4A = "21774";
	public const string HOTCOCOA_TOPPING3B = "21773";
	public const string HOTCOCOA_CUP1C = "21772";
	public const string HOTCOCOA_CUP4C = "21771";
	public const string HOTCOCOA_CUP4D = "21770";
	public const string HOTCOCOA_CUP2B = "21769";
	public const string HOTCOCOA_CUP4B = "21768";
	public const string HOTCOCOA_CUP3 = "21767";
	public const string HOTCOCOA_LIQUID2 = "21766";
	public const string HOTCOCOA_LIQUID3 = "21765";
	public const string HOTCOCOA_TOPPING4A = "21764";
	public const string HOTCOCOA_CUP3A = "21763";
	public const string HOTCOCOA_TOPPING2A = "21762";
	public const string HOTCOCOA_TOPPING3A = "21761";
	public const string HOTCOCOA_CUP3C = "21760";
	public const string HOTCOCOA_TOPPING5 = "21759";
	public const string HOTCOCOA_CUP4 = "21758";
	public const string HOTCOCOA_CUP3B = "21757";
	public const string HOTCOCOA_TOPPING4B = "21756";
	/// <summary>
	/// These three entries sit apart from the other cocoa values: CUP1 is "21668" while CUP2 is
	/// "21776", so cup, topping and liquid IDs cannot be reached by stepping from a base value.
	/// </summary>
	public const string HOTCOCOA_CUP1 = "21668";
	public const string HOTCOCOA_TOPPING1A = "21667";
	public const string HOTCOCOA_FROSTING1 = "21666";
}
