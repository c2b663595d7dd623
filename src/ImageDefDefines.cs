/// <summary>
/// Maps symbolic names to image identifiers, each a public string constant made only of decimal
/// digits. Entries run from the highest numeric value to the lowest, so two related names, such as
/// an item's icon and detail images, sit together only when their numbers are close. Each value is
/// a compile-time constant, so it is copied into any code that uses it when that code is compiled.
/// It can also serve as a case label in a switch on a string.
/// </summary>
public class ImageDefDefines {
	/// <summary>
	/// The order here is numeric, not text order. "28143" comes before "3189" in this descending
	/// list, but a descending ordinal string sort would put "3189" first because the character '3'
	/// ranks above '2'. Any code that orders or compares these values by size must parse them
	/// first; for example, int.Parse("28143") gives 28143.
	/// </summary>
	public const string HUDSKIN_JAMAALIDAYS_TL_HOLLY = "28143";
	public const string DEN_PRINCESSCASTLE = "28134";
	public const string DEN_GINGERBREAD = "28133";
	public const string DEN_HAUNTEDMANSION = "28132";
	public const string DEN_TIGER = "28131";
	public const string DEN_FANTASYCASTLE = "28130";
	public const string DEN_TREEHOUSE = "28129";
	/// <summary>
	/// The DEN_ entries fill the unbroken run from 28128 to 28134, while the next entry drops to
	/// 28119. Values in this class need not be contiguous, so a new constant can take any unused
	/// number.
	/// </summary>
	public const string DEN_FREE = "28128";
	public const string WHATNEXT_BUYGEMS = "28119";
	public const string LOGO_MELVALOR = "28094";
	public const string ICON_JAMAAJOURNAL = "28090";
	public const string ICON_FEEDBACK = "28089";
	public const string ICON_DAILYGIFTS = "28088";
	/// <summary>
	/// Name prefixes do not follow number ranges. BG_BUDDYCARD_WIDE, at 28068, sits between JAG_BG_
	/// entries at 28069 and 28067, so code cannot collect every constant of one prefix by testing a
	/// numeric range.
	/// </summary>
	public const string JAG_BG_JAMAALIDAYS_WINTERWONDERLAND = "28072";
	public const string JAG_BG_JAMAALIDAYS_HAPPYJAMAALIDAYS = "28071";
	public const string JAG_BG_JAMAALIDAYS_GINGERBREADHOUSE = "28070";
	public const string JAG_BG_JAMAALIDAYS_NUTCRACKER = "28069";
	public const string BG_BUDDYCARD_WIDE = "28068";
	public const string JAG_BG_WELCOMEARCTICWOLVES = "28067";
	public const string HUDSKIN_JAMAALIDAYS_BELL = "28053";
	public const string HUDSKIN_JAMAALIDAYS_TL_SNOW = "28041";
	public const string ICON_NATGEO = "28038";
	public const string LOADING_JAMAALIDAYS_CANDY = "28012";
	public const string LOADING_JAMAALIDAYS_BUNNYHAT = "28011";
	public const string LOADING_JAMAALIDAYS_GECKOSANTAHAT = "28009";
	public const string PARTY_FRIENDSHIP = "27972";
	public const string PARTY_FRIENDSHIP_BUDDIES = "27971";
	public const string PARTY_JAMAALIDAYS = "27902";
	public const string PARTY_JAMAALIDAYS_CANDYCANE = "27901";
	public const string SET_REINDEER = "27838";
	public const string SET_NUTCRACKER = "27784";
	/// <summary>
	/// ICON and DETAIL pairs do not share a fixed order. Here DETAIL is 27774 and ICON is 27773,
	/// but for the arctic wolf avatar just below, ICON is 27772 and DETAIL is 27771. Code must look
	/// up each one by name, not by adding or subtracting one.
	/// </summary>
	public const string IAP_CLOTHING_NUTCRACKERBALLET_DETAIL = "27774";
	public const string IAP_CLOTHING_NUTCRACKERBALLET_ICON = "27773";
	public const string IAP_AVATAR_ARCTICWOLF_ICON = "27772";
	public const string IAP_AVATAR_ARCTICWOLF_DETAIL = "27771";
	public const string IAP_BUNDLE_ARCTICWOLFJAMAALIDAYS_ICON = "27770";
	public const string IAP_BUNDLE_ARCTICWOLFJAMAALIDAYS_DETAIL = "27769";
	/// <summary>
	/// The gingerbread house DETAIL (27768) and ICON (27765) are three apart, with both gem images
	/// between them. So even a matching pair is not always adjacent in value.
	/// </summary>
	public const string IAP_DENS_GINGERBREADHOUSE_DETAIL = "27768";
	public const string IAP_GEMS_10000_DETAIL = "27767";
	public const string IAP_GEMS_10000_ICON = "27766";
	public const string IAP_DENS_GINGERBREADHOUSE_ICON = "27765";
	public const string WHATNEXT_GOTODEN = "27739";
	public const string WHATNEXT_SHOPPING = "27738";
	public const string WHATNEXT_GAMES = "27737";
	/// <summary>
	/// The flag icons take one value each, from 27723 down to 27719. The order PT, DE, FR, EN, ES
	/// follows their numbers, not the alphabet.
	/// </summary>
	public const string ICON_FLAG_PT = "27723";
	public const string ICON_FLAG_DE = "27722";
	public const string ICON_FLAG_FR = "27721";
	public const string ICON_FLAG_EN = "27720";
	public const string ICON_FLAG_ES = "27719";
	public const string STARBURST = "27604";
	public const string ICON_HORSE = "27584";
	public const string ICON_ARCTICWOLF = "27582";
	public const string JAG_BG_FANTASYCASTLE = "27570";
	public const string PARTY_TRADING = "27565";
	public const string PARTY_TRADING_ARROWS = "27564";
	public const string PARTY_TRADING_GIFT = "27563";
	public const string JAG_BG_ISURVIVEDPHANTOMINVASION = "27512";
	public const string IAP_DENS_FANTASYCASTLE_DETAIL = "27101";
	public const string IAP_DENS_FANTASYCASTLE_ICON = "27100";
	public const string JAG_BG_FEASTOFTHANKS = "27014";
	public const string EBOOK_PANDA = "26975";
	public const string JAG_BG_NIGHTOFPHANTOMS = "26731";
	public const string JAG_BG_WELCOMEPANDAS = "26631";
	public const string JAG_BG_PHANTOMFLIGHTSUIT = "26604";
	public const string JAG_BG_PHANTOMINVASION = "26601";
	public const string JAG_BG_HAUNTEDMANSION = "26600";
	public const string PARTY_TEA_LID = "26446";
	public const string BUTTONADDAVATAR = "26426";
	public const string NIGHTOFTHEPHANTOMS_PUMPKINPATCH = "26398";
	public const string LOADINGWORLD = "26397";
	public const string BG_BUDDYCARD = "26392";
	public const string JAG_BG_TIGERSAREHERE = "26391";
	public const string LOADINGLOGO = "26389";
	public const string PARTY_SPOOKY = "26254";
	public const string PARTY_SPOOKY_LIGHTS = "26253";
	public const string SET_TIGER = "26246";
	public const string SET_PHANTOMCOSTUME = "26245";
	public const string PARTY_WOLFONLY2 = "26242";
	public const string PARTY_WOLFONLY_WOLFHEAD = "26235";
	public const string PARTY_WOLFONLY_WOLFTAIL = "26234";
	public const string PARTY_WOLFONLY = "26233";
	public const string PARTY_DINNER_CANDLE = "26232";
	public const string PARTY_BEACH_SHELL = "26231";
	public const string PARTY_BEACH_STARFISH = "26230";
	public const string PARTY_DANCE_BALL = "26224";
	public const string PARTY_DANCE_SPEAKERS = "26223";
	public const string JAG_BG_KEEPINTOUCH = "25956";
	public const string JAG_BG_HEADOFCLASS = "25955";
	public const string JAG_BG_ILOVEFALL = "25954";
	public const string IAP_AVATAR_TIGER_ICON = "25854";
	public const string IAP_AVATAR_TIGER_DETAIL = "25853";
	public const string IAP_DENS_HAUNTEDMANSION_ICON = "25851";
	public const string IAP_BUNDLE_TIGER_ICON = "25850";
	public const string IAP_BUNDLE_TIGER_DETAIL = "25849";
	public const string IAP_CLOTHING_PHANTOMCOSTUME_ICON = "25848";
	public const string IAP_CLOTHING_PHANTOMCOSTUME_DETAIL = "25847";
	public const string IAP_DENS_HAUNTEDMANSION_DETAIL = "25846";
	public const string IAP_CLOTHING_MACARENA_ICON = "25833";
	public const string IAP_CLOTHING_MACARENA_DETAIL = "25832";
	/// <summary>
	/// This class holds "22144" under EBOOK_TIGER, while LevelDefDefines holds "22145" under the
	/// same name. Qualify the constant with its class wherever both classes are in scope.
	/// </summary>
	public const string EBOOK_TIGER = "22144";
	public const string JAG_BG_BEACHPARTY = "21972";
	public const string JAG_BG_FOXWELCOME = "21894";
	public const string ICON_EBOOK = "21865";
	public const string IAP_DENS_TREEHOUSE_ICON = "21797";
	public const string IAP_DENS_TREEHOUSE_DETAIL = "21796";
	public const string IAP_CLOTHING_BALLERINA_ICON = "21795";
	public const string IAP_CLOTHING_BALLERINA_DETAIL = "21794";
	/// <summary>
	/// EBOOK_FOX here is "21689", but LevelDefDefines.EBOOK_FOX is "21578". Matching names across
	/// these classes do not mean matching values.
	/// </summary>
	public const string EBOOK_FOX = "21689";
	public const string PARTY_BEACH = "21663";
	public const string ICON_DENITEM = "21574";
	public const string ICON_GEMS = "21573";
	public const string ICON_DEN = "21572";
	public const string IAP_AVATAR_FOX_BUNDLE01_DETAIL = "21569";
	public const string IAP_AVATAR_FOX_BUNDLE01_ICON = "21565";
	public const string LOREBG = "21176";
	public const string FIRSTPLAYCREATE = "21171";
	public const string FIRSTPLAYLOGIN = "21170";
	public const string TREASUREHUNTTUTORIALTREASURE = "21168";
	public const string TREASUREHUNTTUTORIALBG = "21165";
	public const string UPSELL_CREATEACCOUNT_JOURNAL = "20925";
	public const string UPSELL_CREATEACCOUNT_GEMBONUS = "20923";
	public const string UPSELL_CREATEACCOUNT_CHAT = "20650";
	public const string UPSELL_CREATEACCOUNT_JAGS = "20649";
	public const string UPSELL_CREATEACCOUNT_TRADING_SWITCHING = "20648";
	public const string UPSELL_CREATEACCOUNT_BUDDIES_JOURNEYS = "20647";
	public const string UPSELL_PARENTREQUIRED = "20643";
	public const string UPSELL_CREATEACCOUNT = "20642";
	public const string TREASUREHUNTMAP = "20560";
	public const string HEADTIGER2 = "20505";
	public const string HEADMONKEY2 = "20504";
	public const string SET_FOXFOREST = "19654";
	public const string PARTY_TEA = "19610";
	public const string JAGICON_BUDDYJAG = "18991";
	public const string JAGICON_BUDDYREQUEST = "18990";
	public const string JAGICON_NONBUDDYJAG = "18989";
	public const string SET_MOUSE = "18962";
	public const string SET_MACARENA = "18928";
	public const string SET_ASTRONAUT = "18793";
	public const string SET_BALLERINA = "18792";
	public const string PARTY_DANCE = "18593";
	public const string JAG_STAMP_BUDDY = "18265";
	public const string JAG_BG_BUDDY = "18262";
	public const string GIFT = "18194";
	public const string BUDDIES = "18193";
	public const string BOOK = "18174";
	/// <summary>
	/// ICON_ATTACH_ALL sits at 17886, with 17885 unused. The ICON_FILTER_ block below runs from
	/// 17884 down to 17875, and the other ICON_ATTACH_ entries follow from 17865 down to 17860, so
	/// the ATTACH family is split around the filters.
	/// </summary>
	public const string ICON_ATTACH_ALL = "17886";
	public const string ICON_FILTER_RUGS = "17884";
	public const string ICON_FILTER_ELECTRONICS = "17883";
	public const string ICON_FILTER_FURNITURE = "17882";
	public const string ICON_FILTER_ALL = "17881";
	public const string ICON_FILTER_VEGETATION = "17880";
	public const string ICON_FILTER_FLOORING = "17879";
	public const string ICON_FILTER_OUTDOOR = "17878";
	public const string ICON_FILTER_KITCHEN = "17877";
	public const string ICON_FILTER_WALLPAPER = "17876";
	public const string ICON_FILTER_PLUSHIES = "17875";
	public const string ICON_ATTACH_NECK = "17865";
	public const string ICON_ATTACH_FEET = "17864";
	public const string ICON_ATTACH_FACE = "17863";
	public const string ICON_ATTACH_HEAD = "17862";
	public const string ICON_ATTACH_BODY = "17861";
	public const string ICON_ATTACH_TAIL = "17860";
	public const string LOADING_PANDA = "17835";
	public const string LOADING_WOLF = "17834";
	public const string LOADING_MONKEY = "17833";
	public const string LOADING_BUNNY = "17832";
	public const string LOADING_TIGER = "17831";
	/// <summary>
	/// These animal icons use values 3184 to 3189, far from ICON_HORSE (27584) and ICON_ARCTICWOLF
	/// (27582). A shared ICON_ prefix says nothing about how close the numbers are.
	/// </summary>
	public const string ICON_BUNNY = "3189";
	public const string ICON_WOLF = "3188";
	public const string ICON_TIGER = "3187";
	public const string ICON_PANDA = "3186";
	public const string ICON_FOX = "3185";
	public const string ICON_MONKEY = "3184";
	public const string JAG_BG_WEB = "2031";
	public const string JAG_STAMP_WEB = "2030";
	/// <summary>
	/// The digits in a name are not its value. JAG_STAMP_1604 holds "2029" and JAG_BG_2816 holds
	/// "2024", so code must read the constant rather than build a value from the name.
	/// </summary>
	public const string JAG_STAMP_1604 = "2029";
	public const string JAG_STAMP_13 = "2028";
	public const string JAG_STAMP_1605 = "2027";
	public const string JAG_STAMP_12 = "2026";
	public const string JAG_STAMP_1606 = "2025";
	public const string JAG_BG_2816 = "2024";
	public const string JAG_BG_2815 = "2023";
	public const string JAG_BG_2805 = "2022";
	public const string JAG_BG_2828 = "2021";
	public const string JAG_BG_118 = "2020";
	public const string JAG_BG_2814 = "2019";
	public const string JAG_BG_2813 = "2018";
	public const string JAG_BG_2812 = "2017";
	public const string JAG_BG_2811 = "2016";
	/// <summary>
	/// This is the lowest value in the class. A new entry placed after it keeps the descending
	/// order only if its number is below 2015.
	/// </summary>
	public const string A_BOOKSELF = "2015";
}
