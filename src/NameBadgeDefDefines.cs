/// <summary>
/// Assigns each name bar and name badge a digit-string const, listed from "26628" down to "1477".
/// Names and values do not follow one scheme: NAMEBAR_PURPLE_2 is "1506" among the badges, while
/// the other _2 bars sit at 17720–17723 and 22192.
/// </summary>
public class NameBadgeDefDefines
{
	public const string NAMEBAR_VIEWBUDDYCARD = "26628";
	public const string NAMEBAR_MEMBER_GUEST = "22195";
	public const string NAMEBAR_MEMBER_PREMIUM = "22194";
	/// <summary>
	/// The three NAMEBAR_MEMBER entries hold 22193 to 22195 in the order plain, premium, guest.
	/// </summary>
	public const string NAMEBAR_MEMBER = "22193";
	public const string NAMEBAR_BLUE_2 = "22192";
	public const string NAMEBAR_YELLOW_2 = "17723";
	public const string NAMEBAR_ORANGE_2 = "17722";
	public const string NAMEBAR_BROWN_2 = "17721";
	public const string NAMEBAR_PINK_2 = "17720";
	public const string NAMEBAR_PURPLE_2 = "1506";
	public const string NAMEBADGE_STAR = "1505";
	public const string NAMEBADGE_TURTLE = "1504";
	public const string NAMEBADGE_MONKEY2 = "1503";
	public const string NAMEBADGE_BUNNY = "1502";
	public const string NAMEBADGE_HORSE = "1501";
	public const string NAMEBADGE_TIGER = "1500";
	public const string NAMEBADGE_ZIOS = "1499";
	public const string NAMEBADGE_PANDA = "1498";
	public const string NAMEBADGE_LION = "1497";
	public const string NAMEBADGE_DOLPHIN = "1496";
	public const string NAMEBADGE_RHINO = "1495";
	public const string NAMEBADGE_PHANTOM = "1494";
	public const string NAMEBADGE_ELEPHANT = "1493";
	public const string NAMEBADGE_ALLIGATOR = "1492";
	public const string NAMEBADGE_PET = "1491";
	public const string NAMEBADGE_PAW = "1490";
	public const string NAMEBADGE_GEMS = "1489";
	public const string NAMEBADGE_MONKEY = "1488";
	public const string NAMEBADGE_HEART = "1487";
	public const string NAMEBADGE_WOLF = "1486";
	public const string NAMEBADGE_SQUID = "1485";
	public const string NAMEBADGE_PENGUIN = "1484";
	public const string NAMEBADGE_SHARK = "1483";
	public const string NAMEBADGE_FLOWER = "1482";
	/// <summary>
	/// Among the plain NAMEBAR entries "1479" is absent, so YELLOW "1481", RED "1480", GREY "1478"
	/// and BLUE "1477" are not four consecutive values.
	/// </summary>
	public const string NAMEBAR_YELLOW = "1481";
	public const string NAMEBAR_RED = "1480";
	public const string NAMEBAR_GREY = "1478";
	public const string NAMEBAR_BLUE = "1477";
}
