/// <summary>
/// Maps symbolic names to list identifiers, each a public string constant of decimal digits. They
/// are ordered from the highest numeric value, "28085", down to the lowest, "2927". Being
/// compile-time constants, the values are copied into the code that reads them and can act as case
/// labels in a switch on a string.
/// </summary>
public class ListDefDefines {
	public const string JAMAAJOURNALPAGEURLS = "28085";
	public const string JAMAAJOURNALBUTTONURLS = "28084";
	public const string GIFTLIST = "27651";
	public const string DAILYGIFTS = "27644";
	/// <summary>
	/// The DOWNLOADER_TUTORIAL_ run covers 27513 to 27519 without gaps.
	/// DOWNLOADER_TUTORIAL_ACCESSORIES sits apart at 27438, so a range test on 27513 to 27519 would
	/// miss it.
	/// </summary>
	public const string DOWNLOADER_TUTORIAL_AUDIO = "27519";
	public const string DOWNLOADER_TUTORIAL_TEXT = "27518";
	public const string DOWNLOADER_TUTORIAL_AVATAREMOTES = "27517";
	public const string DOWNLOADER_TUTORIAL_UI = "27516";
	public const string DOWNLOADER_TUTORIAL_AVATARACTIONS = "27515";
	public const string DOWNLOADER_TUTORIAL_ANALYTICS = "27514";
	public const string DOWNLOADER_TUTORIAL_AVATARS = "27513";
	public const string MINIGAME_SCOOPED_NEGATIVES = "27453";
	public const string MINIGAME_SCOOPED_POSITIVES = "27452";
	public const string DOWNLOADER_TUTORIAL_ACCESSORIES = "27438";
	public const string BUNDLEDOWNLOADERDOWNLOADINGUPDATES = "27361";
	public const string BUILDNOTIFICATIONLIST = "27299";
	public const string BUNDLEDOWNLOADEREXCLUDEPATHS = "27295";
	public const string IAPLIST = "26447";
	public const string MINIGAMELIST = "26346";
	public const string MOVIE_CONSERVATION = "25830";
	public const string EMOTE_BESTDRESSED_PLACE = "25822";
	public const string BESTDRESSED_ACCESSORIES = "22150";
	public const string AVATAR_WORLDDYNAMICALLYLOADEDANIMATIONS = "22043";
	public const string PVPGAMES = "22007";
	public const string EMOTE_SMOOTHIEMACHINE_FLAVORS = "21805";
	public const string EMOTE_HOTCOCOA_CUPS = "21672";
	public const string EMOTE_HOTCOCOA_TOPPINGS = "21671";
	public const string EMOTE_HOTCOCOA_DRINKCOLORS = "21670";
	public const string EMOTE_HOTCOCOA_FROSTINGS = "21669";
	public const string PARTYLIST = "21664";
	public const string AVATAR_EYES = "20009";
	public const string AVATAR_PATTERNS = "20008";
	public const string FILTERDENITEMS = "18980";
	public const string FILTERACCESSORIES = "18979";
	public const string MOVIE_SAREPIA = "18953";
	public const string MOVIE_BRADYS = "18952";
	public const string MOVIE_AQUARIUM = "18951";
	public const string AVATAR_ACCOUNT_CREATION = "18724";
	public const string AVATAR_SHOP = "18723";
	public const string AVATAR_EMOTES = "18689";
	public const string SHOPIMAGES = "18657";
	/// <summary>
	/// The three COLOR_AVATAR_ lists take the consecutive values 18511, 18510 and 18509, in the
	/// order PATTERN, EYE, BODY.
	/// </summary>
	public const string COLOR_AVATAR_PATTERN = "18511";
	public const string COLOR_AVATAR_EYE = "18510";
	public const string COLOR_AVATAR_BODY = "18509";
	public const string AVATAR_ACTIONS = "17949";
	public const string JAG_BACKGROUNDS = "17388";
	public const string JAG_STAMPS = "17387";
	/// <summary>
	/// The numeric suffixes do not follow the values. AVATAR_NAMES_3 is 17384, _1 is 17383 and _2
	/// is 17382, so select an entry by its name, never by an offset from another.
	/// </summary>
	public const string AVATAR_NAMES_3 = "17384";
	public const string AVATAR_NAMES_1 = "17383";
	public const string AVATAR_NAMES_2 = "17382";
	public const string BUBBLE_JAG = "2928";
	public const string BUBBLE_CHAT = "2927";
}
