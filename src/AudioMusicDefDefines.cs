/// <summary>
/// Names fixed numeric identifiers as public string constants, one value per name, with no state or
/// methods. Each const is compiled into the code that reads it, so a changed value reaches another
/// assembly only once that assembly is rebuilt, while renaming a constant leaves its value
/// untouched. Values are strings, so they compare by exact text, can serve as switch case labels,
/// and need int.Parse for any numeric use.
/// </summary>
public class AudioMusicDefDefines{
	/// <summary>
	/// Values run in strictly descending numeric order from "26568" here down to "1507" at the end,
	/// so no two names share a value; placing a new entry by its value keeps that order.
	/// </summary>
	public const string PHANTOMZONE = "26568";
	public const string PARTYWOLF = "26567";
	public const string BESTDRESSED = "26503";
	public const string DENTIGER = "26483";
	public const string JAMAAHALLOWEEN = "26444";
	public const string MATCH3 = "26399";
	public const string DENHAUNTED = "26329";
	public const string PARTYSPOOKY = "26327";
	public const string PVPTRIVIA = "25976";
	public const string SPECIAL_CONTINUEPREVIOUSTRACK = "22008";
	public const string FOXDEN = "22005";
	public const string BEACHPARTY = "21828";
	public const string JOURNEYSBONUSCHNCE = "21107";
	public const string JOURNEYSGAME1 = "21048";
	public const string CSTHEATER = "20601";
	public const string THEATERSAREPIA = "20598";
	public const string CANYONPATHWAY = "20514";
	public const string CASTLEKEEP = "20486";
	public const string PRNEARFAILLP = "20448";
	public const string CORALCANYONSHOP = "20444";
	public const string LAIRTIGER = "20372";
	public const string BUNNYLAIR = "20367";
	public const string PHANTOMRUNNERINTRO = "20213";
	public const string PHANTOMRUNNERTUTORIAL = "20210";
	public const string BOTANICLEGARDEN = "19992";
	public const string FANTASYCASTLE = "19981";
	public const string MATCHINGCUBE = "19926";
	public const string FOURGEMS = "19925";
	public const string AVATARTREASUREHUNTS = "19726";
	public const string TUTORIALNPEMUSIC = "19707";
	public const string EBOOK = "19612";
	public const string PHANTOMRUNNER = "19030";
	/// <summary>
	/// MACARENA here is "18957", while AvatarActionDefDefines.DANCE_MACARENA is "18927" and
	/// AvatarAccessorySetDefDefines.MACARENA is "18925", so the same word in a name across classes
	/// does not mean the same value.
	/// </summary>
	public const string MACARENA = "18957";
	public const string BALLERINA = "18956";
	public const string FINGERDODGE = "18756";
	public const string EPICWONDERS = "18182";
	public const string LONGSHOT = "17334";
	public const string OVERFLOW = "17165";
	public const string TELESCOPEROOM = "17164";
	public const string CHAMBEROFKNOWLEDGE = "17163";
	/// <summary>
	/// The last 27 entries hold the consecutive values "1533" down to "1507", with every number in
	/// that range used once.
	/// </summary>
	public const string WOLFLAIR = "1533";
	public const string MENULOGIN = "1532";
	public const string BRADYBARRSLAB = "1531";
	public const string ARTSTUDIO = "1530";
	public const string FPMUSIC = "1529";
	public const string PBMUSIC = "1528";
	public const string SOLARCADE = "1527";
	public const string MEDICALCENTER = "1526";
	public const string CLAWSNPAWS = "1525";
	public const string AQUARIUM = "1524";
	public const string THEATERLOBBY = "1523";
	public const string SERAPIAFOREST = "1522";
	public const string OUTBACKKIMBARA = "1521";
	public const string OUTBACKIMPORTS = "1520";
	public const string PILLOWROOM = "1519";
	public const string MTSHIVEERTENT = "1518";
	public const string JUICEBAR = "1517";
	public const string JAMAASHOP = "1516";
	public const string MTSHIVEER = "1515";
	public const string FREEDOMSONG = "1514";
	public const string CRYSTALSANDS = "1513";
	public const string CORALCANYONS = "1512";
	public const string APPONDALE = "1511";
	public const string CLUBGEOZ = "1510";
	public const string DIAMONDSTORE = "1509";
	public const string ZIOS = "1508";
	public const string JAMAA = "1507";
}
