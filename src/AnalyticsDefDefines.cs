/// <summary>
/// Maps analytics event names to numeric IDs stored as string constants, with no instance state
/// behind them. Because the members are const, the compiler copies each value into every place that
/// uses it, so a changed value only takes effect in code recompiled against this class. IDs fall in
/// separate numeric blocks, so a new constant needs checking against every block for collisions.
/// </summary>
public class AnalyticsDefDefines
{
	/// <summary>
	/// The first nineteen IDs run consecutively from 17459 to 17477 in declaration order, and
	/// LOADING_SCREEN then jumps to 17483.
	/// </summary>
	public const string ROOM_JOIN = "17459";

	public const string MINIGAME = "17460";

	public const string AVATAR_CUSTOMIZE = "17461";

	public const string MINIGAME_POPUP = "17462";

	public const string MINIGAME_RULES = "17463";

	public const string FACT = "17464";

	public const string ACCOUNT_CREATION = "17465";

	public const string PURCHASE_ITEM_IN_STORE = "17466";

	public const string VIEW_ITEM_IN_STORE = "17467";

	public const string AVATAR_ACTION = "17468";

	public const string JAM_CAM_UI_OPEN = "17469";

	public const string JAM_CAM_PHOTO_SNAP = "17470";

	public const string PHOTO_ALBUM_OPENED = "17471";

	public const string BUDDY_CARD_OPEN = "17472";

	public const string BUDDY_LIST_OPEN = "17473";

	public const string BUDDY_REQUEST_SENT = "17474";

	public const string BUDDY_DELETED = "17475";

	public const string WORLD_MAP_OPEN = "17476";

	/// <summary>
	/// The double underscores belong to the identifier, so references must spell it exactly this
	/// way.
	/// </summary>
	public const string BUDDY_REQUEST_ACCEPTED__BY_OTHER_PERSON_ = "17477";

	public const string LOADING_SCREEN = "17483";

	/// <summary>
	/// The three treasure hunt IDs are consecutive, 20544 to 20546.
	/// </summary>
	public const string TREASURE_HUNT_STARTED = "20544";

	public const string TREASURE_HUNT_CANCELLED = "20545";

	public const string TREASURE_HUNT_PRIZE = "20546";

	/// <summary>
	/// Tutorial IDs run consecutively from 22055 to 22077 in declaration order, which is not the
	/// order the names suggest: TUTORIAL_START is 22076 and PECKTALK3 comes before PECKTALK2.
	/// </summary>
	public const string TUTORIAL_PLAYEREXITVOL = "22055";

	public const string TUTORIAL_PECKSTARTSPATH = "22056";

	public const string TUTORIAL_CUSTOMIZEPATTERNTAB = "22057";

	public const string TUTORIAL_GEMHUDFINISHED = "22058";

	public const string TUTORIAL_MEETSPECKINCENTER = "22059";

	public const string TUTORIAL_PECKTALK1 = "22060";

	public const string TUTORIAL_CUSTOMIZEBUTTONHIGHLIGHTED = "22061";

	public const string TUTORIAL_EMOTEICONFINISHED = "22062";

	public const string TUTORIAL_PECKSTARTSLEAVING = "22063";

	public const string TUTORIAL_PECKTALK3 = "22064";

	public const string TUTORIAL_CUSTOMIZECLOSEAWARDGIVEN = "22065";

	public const string TUTORIAL_PECKTALK2 = "22066";

	public const string TUTORIAL_CUSTOMIZEXBUTTONACTIVE = "22067";

	public const string TUTORIAL_CUSTOMIZEEYETAB = "22068";

	public const string TUTORIAL_GEMSCOLLECTED = "22069";

	public const string TUTORIAL_PLAYERCANCUSTOMIZE = "22070";

	public const string TUTORIAL_TREASUREAPPEARS = "22071";

	public const string TUTORIAL_GEMHUDSTART = "22072";

	public const string TUTORIAL_EMOTICONACTIVE = "22073";

	public const string TUTORIAL_PECKAPPEARS = "22074";

	public const string TUTORIAL_CUSTOMIZECOLORTAB = "22075";

	public const string TUTORIAL_START = "22076";

	public const string TUTORIAL_SKIP = "22077";

	/// <summary>
	/// DEVICE_TYPE sits apart from every other block, at 27364.
	/// </summary>
	public const string DEVICE_TYPE = "27364";

	public AnalyticsDefDefines()
	{
	}
}
