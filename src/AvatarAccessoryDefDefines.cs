/// <summary>
/// Names fixed numeric identifiers as public string constants, and most names open with a slot word
/// (HEAD_, FACE_, NECK_, BODY_, TAIL_, FEET_) that lives only in the name and never in the value.
/// Each const is compiled into the code that reads it, so a changed value reaches another assembly
/// only after that assembly is rebuilt, while a rename leaves the value as it was. Values are
/// strings, so they match by exact text and need parsing before any numeric comparison. The class
/// has no state or methods, so nothing depends on call order.
/// </summary>
public class AvatarAccessoryDefDefines{
	/// <summary>
	/// Values fall strictly from "27920" here to "1576" at the end, so each is unique; the compiler
	/// would accept a duplicate value under a new name, and the two names could then not be told
	/// apart at run time, so give each new entry its own value.
	/// </summary>
	public const string FACE_BENGALCATEYES02_TEST = "27920";
	/// <summary>
	/// The RARE entries carry values separate from their plain counterparts:
	/// HEAD_RARESPARKLYHEADBOW is "27704" while HEAD_SPARKLYHEADBOW is "16966", so a check against
	/// one never matches the other.
	/// </summary>
	public const string HEAD_RARESPARKLYHEADBOW = "27704";
	public const string TAIL_RAREBONETAIL = "27703";
	public const string NECK_RAREPRINCESSNECKLACE = "27702";
	public const string NECK_RARESILKSCARF = "27701";
	public const string HEAD_RAREOLDHOOD = "27700";
	public const string BODY_RAREHOMEMADEWINGS = "27699";
	public const string HEAD_JAMAALIDAYTOPHAT = "27552";
	public const string HEAD_JAMAALIDAYUNICORNHORN = "27551";
	public const string BODY_JAMAALIDAYWINGS = "27550";
	public const string FACE_NUTCRACKER_GLASSES = "27462";
	public const string NECK_NUTCRACKER_BEARD = "27461";
	public const string FEET_NUTCRACKER_BOOT = "27398";
	public const string HEAD_NUTCRACKER_HAT = "27356";
	public const string BODY_NUTCRACKER_JACKET = "27297";
	public const string FEET_ELFSLIPPERS = "27250";
	/// <summary>
	/// Items sharing the ICE word spread over several value ranges: NECK_ICEAMULET "18877",
	/// TAIL_ICEARMOR "18873", BODY_ICEARMOR "17141" and HEAD_ICEARMORHELMET "1584", so a value's
	/// range says nothing about which items go together.
	/// </summary>
	public const string HEAD_WOLFHAT = "27084";
	public const string BODY_SNOWBOARD = "27074";
	public const string FEET_SNOWMANBOOTS = "27053";
	public const string FEET_FURRYHOOVES = "27052";
	public const string FEET_BELLBRACELET = "27051";
	public const string FEET_SLEDSLIPPERS = "27050";
	public const string FEET_JAMAALIDAYBOOTS = "27049";
	public const string FEET_BALLETSLIPPERS = "27048";
	public const string BODY_JAMAALIDAYLIGHTS = "27047";
	public const string FACE_JAMAALIDAYCANDYBEARD = "27046";
	public const string HEAD_NEWYEARSPARTYHAT = "27045";
	public const string HEAD_SNOWMAN_MASK = "27044";
	public const string BODY_BOW = "27043";
	public const string BODY_NEWYEARSHEARTBALLOON = "27042";
	public const string FACE_ICICLEEARRINGS = "27041";
	public const string BODY_NEWYEARSSTARBALLOON = "27040";
	public const string BODY_JAMAALIDAYBLANKET = "27039";
	public const string NECK_JAMAALIDAYSCARF = "27038";
	public const string HEAD_SNOWCOVEREDANTLERS = "27037";
	public const string BODY_SNOWMANBODY = "27036";
	public const string HEAD_JAMAALIDAYHAT = "27035";
	/// <summary>
	/// TAIL_ARMADILLO_TAILARMOR "26979" and HEAD_ARMADILLOHELMET "26977" sit close together, while
	/// BODY_ARMADILLO_ARMOR is far away at "17856"; related names need not have nearby values.
	/// </summary>
	public const string TAIL_ARMADILLO_TAILARMOR = "26979";
	public const string HEAD_ARMADILLOHELMET = "26977";
	public const string HEAD_CORNUCOPIAHAT = "26958";
	public const string BODY_BAMBOOWINGS = "26924";
	public const string FEET_BAMBOOWRISTBANDS = "26923";
	public const string HEAD_PILGRIMHAT = "26916";
	public const string HEAD_TURKEYHAT = "26913";
	public const string FEET_SNOWFLAKEBOOT = "26910";
	public const string FEET_JAMAALIDAYGAUNTLETS = "26908";
	/// <summary>
	/// TAIL_JAMAALIDAY_TAILARMOR "26907" and TAIL_TAILARMOR "26335" are separate values despite the
	/// shared TAILARMOR ending.
	/// </summary>
	public const string TAIL_JAMAALIDAY_TAILARMOR = "26907";
	public const string BODY_JAMAALIDAYARMOR = "26906";
	public const string NECK_SNOWFLAKESCARF = "26818";
	public const string HEAD_SNOWBOARD_HELMET = "26796";
	public const string NECK_PINECONE_NECKLACE = "26795";
	public const string FACE_SNOWBOARD_GOGGLES = "26794";
	public const string BODY_JAMAALIDAYGIFTBAG = "26793";
	public const string NECK_WREATH_NECKLACE = "26792";
	public const string HEAD_SNOWFLAKECROWN = "26791";
	public const string HEAD_JAMAALIDAY_ANTLERS = "26790";
	public const string FACE_ORNAMENTEARRINGS = "26789";
	public const string HEAD_SNOWFLAKETIARA = "26788";
	public const string NECK_JAMAALIDAY_NECKLACE = "26786";
	public const string FACE_LIGHTBULBNOSE = "26785";
	public const string HEAD_GIFT_TOP_HAT = "26784";
	public const string HEAD_JOLLYELFHAT = "26783";
	public const string HEAD_SNOWFLAKE_EARMUFFS = "26782";
	public const string HEAD_RAINBOWTOPHAT = "26734";
	public const string NECK_SKULL_NECKLACE = "26524";
	public const string FACE_MEDUSAMASK = "26523";
	public const string HEAD_JACKOLANTERN_HAT = "26522";
	public const string FACE_CANDYCORN_FANGS = "26521";
	public const string BODY_WITCHBROOM = "26520";
	public const string FACE_VAMPIREMASK = "26396";
	public const string FACE_WITCHMASK = "26395";
	public const string FEET_BONECLAWS = "26394";
	public const string NECK_FULLMOONNECKLACE = "26336";
	public const string TAIL_TAILARMOR = "26335";
	public const string BODY_SHOULDERARMOR = "26334";
	/// <summary>
	/// The PHANTOMJETPACK word appears under three prefixes with three values, HEAD "26238", FEET
	/// "26236" and BODY "26217", so code meant to handle all three must compare against each one.
	/// </summary>
	public const string HEAD_PHANTOMJETPACK = "26238";
	public const string FEET_PHANTOMJETPACK = "26236";
	public const string BODY_BATBALLOON = "26229";
	public const string BODY_PHANTOMJETPACK = "26217";
	public const string NECK_FANGNECKLACE = "26211";
	public const string FACE_MONSTERTEETH = "26209";
	public const string HEAD_SPOOKYTOPHAT = "26207";
	public const string TAIL_BONETAIL = "26204";
	public const string BODY_TIGERTEMPLEBODYARMOR = "26187";
	public const string TAIL_TIGERTEMPLEARMOR = "26186";
	public const string HEAD_TIGERTEMPLEHATARMOR = "26185";
	public const string FEET_TIGERTEMPLEFEETARMOR = "26184";
	public const string FACE_ZOMBIEMASK = "22189";
	public const string FACE_FRANKENSTEINMASK = "22164";
	public const string HEAD_SCARYHORNS = "22163";
	public const string HEAD_WITCHHAT = "22159";
	public const string FACE_YETIMASK = "22078";
	public const string NECK_SILKSCARF = "21993";
	public const string NECK_CANDYNECKLACE = "21902";
	public const string NECK_FEATHERNECKLACE = "21900";
	public const string HEAD_FLAPPERHAT = "21890";
	public const string FEET_COTTONCANDYSHOES = "21888";
	public const string NECK_BOWTIE = "21867";
	public const string TAIL_FEATHERTAIL = "21847";
	public const string NECK_FEATHERBOA = "21845";
	public const string FACE_FEATHEREARRINGS = "21690";
	public const string HEAD_WAFFLEHAT = "21009";
	/// <summary>
	/// Entries ending in _RARE hold their own values: BODY_FAERIEWINGS_RARE is "20996" but
	/// BODY_FAERIEWINGS is "17145", and HEAD_MOHAWK_RARE "20993" differs from HEAD_MOHAWK "16952".
	/// </summary>
	public const string BODY_FAERIEWINGS_RARE = "20996";
	public const string FACE_STARGLASSES_RARE = "20995";
	public const string HEAD_FLOWERANTLERS_RARE = "20994";
	public const string HEAD_MOHAWK_RARE = "20993";
	public const string HEAD_CUPCAKEHAT_RARE = "20992";
	public const string HEAD_POLICEHAT_RARE = "20991";
	public const string HEAD_DEERANTLERS_RARE = "20990";
	/// <summary>
	/// NECK_CONEOFSHAME "20929" and HEAD_CONEOFSHAME "3150" share the rest of the name but differ
	/// in both prefix and value.
	/// </summary>
	public const string NECK_CONEOFSHAME = "20929";
	public const string HEAD_BUBBLE_HELMET = "20623";
	public const string FEET_BASEBALLCLEATS = "20482";
	public const string HEAD_UMBRELLAHAT = "20434";
	public const string HEAD_FLOWER = "20433";
	public const string HEAD_SUNVISOR = "20432";
	/// <summary>
	/// The _FOUNDER entries also stand apart from the plain names: FEET_JOURNEYBOOTS_FOUNDER is
	/// "20347" against FEET_JOURNEYBOOTS "18811", and HEAD_PITHHELMET_FOUNDER is "20342" against
	/// HEAD_PITHHELMET "3157".
	/// </summary>
	public const string BODY_LONGBOW_FOUNDER = "20350";
	public const string FEET_JOURNEYBOOTS_FOUNDER = "20347";
	public const string HEAD_PITHHELMET_FOUNDER = "20342";
	public const string BODY_ELFARMOR = "20341";
	/// <summary>
	/// From HEAD_COWBOYHAT_RARE "20331" to BODY_DRAGONWINGS_RARE "20309" the values fall in steps
	/// of two, but that step is not a rule to extend: the next two values drop by five and then by
	/// three.
	/// </summary>
	public const string HEAD_COWBOYHAT_RARE = "20331";
	public const string HEAD_COTTONCANDYHAIRDO_RARE = "20329";
	public const string HEAD_UNICORNHORN_RARE = "20327";
	public const string BODY_GUITAR_RARE = "20325";
	public const string BODY_CROSSBOW_RARE = "20323";
	public const string HEAD_SKULLHELMET_RARE = "20321";
	public const string NECK_FIREFLYJAR_RARE = "20319";
	public const string HEAD_FRUITHAT_RARE = "20317";
	public const string HEAD_FEDORAHAT_RARE = "20315";
	public const string HEAD_AURASTONECROWN_RARE = "20313";
	public const string NECK_SCARF_RARE = "20311";
	public const string BODY_DRAGONWINGS_RARE = "20309";
	public const string HEAD_DJHEADPHONES_RARE = "20304";
	public const string HEAD_CHEESE_RARE = "20301";
	public const string HEAD_FRYINGPANHAT = "20005";
	public const string HEAD_HOOD_WITH_FEATHER = "19996";
	public const string HEAD_SNAILFAMILY_HAT = "19995";
	public const string HEAD_GUMBALL_HAT = "19994";
	public const string HEAD_FANCY_TOPHAT = "19993";
	public const string BODY_DESIGNERSKIRT = "19919";
	public const string FACE_DESIGNERGLASSES = "19918";
	public const string TAIL_DESIGNERTAIL = "19917";
	public const string FEET_DESIGNERSHOES = "19914";
	public const string NECK_DESIGNERSCARF = "19912";
	public const string HEAD_DESIGNERHAT = "19910";
	/// <summary>
	/// The FOX_FOREST names hold "19651" and the run "19623" to "19619";
	/// AvatarAccessorySetDefDefines.FOX_FOREST is "19653", a value that matches no constant in this
	/// class.
	/// </summary>
	public const string BODY_FOX_FOREST_BOW = "19651";
	public const string FOX_FOREST_TAILARMOR = "19623";
	public const string NECK_FOX_FOREST_AMULET = "19622";
	public const string FEET_FOX_FOREST_GAUNTLET = "19621";
	public const string HEAD_FOX_FOREST_HELMET = "19620";
	public const string BODY_FOX_FOREST_ARMOR = "19619";
	public const string NECK_CARROTBIB = "18982";
	public const string BODY_HULASKIRT = "18924";
	public const string HEAD_FRUITHAT = "18922";
	public const string BODY_ROBOTBOX = "18917";
	public const string HEAD_ROBOTBOX = "18916";
	public const string FEET_ROBOTBOX = "18915";
	public const string NECK_ICEAMULET = "18877";
	public const string NECK_POLICEBADGE = "18874";
	public const string TAIL_ICEARMOR = "18873";
	public const string FEET_ICEGAUNTLETS = "18871";
	public const string FEET_SCORPIONCLAWS = "18858";
	public const string FEET_JOURNEYBOOTS = "18811";
	public const string BODY_JOURNEYPACK = "18810";
	public const string BODY_JOURNEYRADARPACK = "18809";
	public const string FEET_JOURNEYUGGS = "18808";
	public const string FACE_JOURNEYGOGGLES = "18807";
	public const string HEAD_JOURNEYFLOWERHAT = "18806";
	public const string NECK_JOURNEYCOMPASS = "18805";
	public const string BODY_JOURNEYSATCHEL = "18804";
	public const string BODY_WINDUPKEY = "18800";
	public const string BODY_TUTU = "18127";
	public const string HEAD_CLOWNHAIR = "18119";
	public const string HEAD_DAISYHAT = "17892";
	public const string HEAD_PRINCESSHAT = "17891";
	public const string BODY_ARMADILLO_ARMOR = "17856";
	/// <summary>
	/// HEAD_CHEESE "17855" and HEAD_CHEESE_RARE "20301" are distinct, as with the other _RARE
	/// pairs.
	/// </summary>
	public const string HEAD_CHEESE = "17855";
	public const string NECK_PHANTOMNECKLACE = "17765";
	public const string BODY_FRIENDLYFIREFLY = "17763";
	public const string HEAD_ICECREAMCONE_HELMET = "17706";
	public const string BODY_MOONBALLOON = "17705";
	public const string HEAD_HEARTSPRINGHAT = "17704";
	public const string HEAD_FLOWERSPRINGHAT = "17703";
	public const string FACE_MONOCLE = "17702";
	public const string HEAD_LOLLIPOPANTLERS = "17701";
	public const string BODY_PHANTOMBALLOON = "17700";
	public const string BODY_SUNBALLOON = "17699";
	public const string HEAD_STARSPRINGHAT = "17698";
	public const string HEAD_SUBMARINEHAT = "17692";
	/// <summary>
	/// TAIL_JETWINGS "17655" and BODY_JETWINGS "17139" share an item word but not a value.
	/// </summary>
	public const string TAIL_JETWINGS = "17655";
	public const string HEAD_HALO = "17650";
	public const string HEAD_P51MUSTANG_HELMET = "17634";
	public const string NECK_FIREFLYJAR = "17597";
	public const string FACE_DINOHORN = "17366";
	public const string HEAD_DINOBONNET = "17365";
	public const string HEAD_RAINBOWHAT = "17364";
	public const string FACE_BRAIDEDBEARD = "17363";
	public const string FACE_CLOWNLIPS = "17362";
	public const string HEAD_FLOWERANTLERS = "17313";
	public const string FACE_FLOWERBEARD = "17310";
	public const string HEAD_HEADBANDAGE = "17306";
	public const string HEAD_HEADBANDAID = "17305";
	public const string BODY_SAXOPHONE = "17302";
	public const string BODY_BACKPACK = "17300";
	public const string BODY_ASTRONAUT_BACKPACK = "17295";
	public const string FACE_MUSTACHENCHOPS = "17288";
	public const string FACE_FLOWER_GLASSES = "17282";
	public const string FACE_STARGLASSES = "17280";
	public const string FACE_3D_GLASSES = "17279";
	public const string BODY_ANGELWINGS = "17167";
	/// <summary>
	/// From TAIL_RACCOONTAIL "17150" to BODY_DRAGONFLYWINGS "17125" the 26 values are consecutive,
	/// yet the prefixes mix TAIL, BODY and FEET, so a value's neighbours do not reveal its slot.
	/// </summary>
	public const string TAIL_RACCOONTAIL = "17150";
	public const string BODY_SCORPIONARMOR = "17149";
	public const string BODY_DRUM = "17148";
	public const string BODY_DUALSAMURAI_SWORDS = "17147";
	public const string BODY_VIOLIN = "17146";
	public const string BODY_FAERIEWINGS = "17145";
	public const string BODY_GUITAR = "17144";
	public const string BODY_LASSO = "17143";
	public const string FEET_STEELTOEDBOOTS = "17142";
	public const string BODY_ICEARMOR = "17141";
	public const string BODY_CUPIDWINGS = "17140";
	public const string BODY_JETWINGS = "17139";
	public const string BODY_PHOENIXARMOR = "17138";
	public const string FEET_RUBBERBOOTS = "17137";
	public const string FEET_CAMOBOOTS = "17136";
	public const string FEET_SNOWSHOES = "17135";
	public const string BODY_DOCTORBAG = "17134";
	public const string FEET_ELFARMORBOOTS = "17133";
	public const string BODY_DRAGONWINGS = "17132";
	public const string BODY_MECHANGELWINGS = "17131";
	public const string FEET_SHOES = "17130";
	public const string FEET_ASTRONAUTBOOTS = "17129";
	public const string BODY_CROSSBOW = "17128";
	public const string BODY_WOODENSHIELD = "17127";
	public const string FEET_COWBOYBOOTS = "17126";
	public const string BODY_DRAGONFLYWINGS = "17125";
	public const string NECK_CRESCENTMOONNECKLACE = "17092";
	public const string FACE_MAMMOTHTUSKS = "17091";
	public const string NECK_FAIRYAMULET = "17090";
	public const string NECK_LEI = "17089";
	/// <summary>
	/// NECK_SCARF "17088" has the rare form NECK_SCARF_RARE "20311", while NECK_SILKSCARF "21993"
	/// has NECK_RARESILKSCARF "27701"; the RARE marker sits either at the end or right after the
	/// slot word, so searching for an item's rare form must try both spellings.
	/// </summary>
	public const string NECK_SCARF = "17088";
	public const string NECK_DEERNECKFUR = "17087";
	public const string NECK_PRINCESSNECKLACE = "17086";
	public const string NECK_HEARTLOCKET = "17084";
	public const string HEAD_CONSTRUCTIONHAT = "17029";
	public const string HEAD_CUPCAKEHAT = "17028";
	public const string HEAD_FOOTBALLHELMET = "17027";
	public const string NECK_SPIKEDCOLLAR = "17026";
	public const string HEAD_BRAINHAT = "17025";
	public const string FACE_BUTTERFLYGLASSES = "17024";
	public const string HEAD_BOWLERHAT = "17023";
	public const string HEAD_CHEFHAT = "16974";
	public const string HEAD_TENGALLONHAT = "16973";
	public const string HEAD_POTTEDFLOWERHAT = "16972";
	public const string FACE_SHUTTERSHADES = "16971";
	public const string HEAD_FIREMANHAT = "16970";
	public const string HEAD_HEARTEARMUFFS = "16969";
	public const string FACE_BATGLASSES = "16968";
	public const string HEAD_SNOWHAT = "16967";
	public const string HEAD_SPARKLYHEADBOW = "16966";
	public const string HEAD_PIPPYLONGSTOCKINGWIG = "16965";
	public const string HEAD_SAILORHAT = "16964";
	public const string HEAD_FEZHAT = "16963";
	public const string HEAD_BEANIE = "16962";
	public const string HEAD_MOHAWK = "16952";
	public const string FACE_HEARTGLASSES = "16951";
	public const string HEAD_WOLVERINEHAIR = "16950";
	public const string FACE_GLASSESROUND = "16949";
	public const string HEAD_UNICORNHORN = "16948";
	public const string HEAD_SPIKEDHAIR = "16947";
	public const string FACE_GLASSESSQUARE = "16946";
	public const string FEET_GETASHOES = "16934";
	public const string FEET_FANCYSHOES = "16933";
	public const string FEET_WOODENSHOES = "16931";
	/// <summary>
	/// Values drop from five digits to four here, and ordinal text order stops matching numeric
	/// order: "3157" is below "16931" as a number but sorts after it as text because '3' comes
	/// after '1'. Sort by the parsed int when numeric order matters.
	/// </summary>
	public const string HEAD_PITHHELMET = "3157";
	public const string HEAD_SKUNKHAIRDO = "3156";
	public const string FACE_GOOGLYEYEGLASSES = "3154";
	public const string HEAD_COTTONCANDYHAIRDO = "3153";
	public const string HEAD_BEEHIVEHAIRDO = "3151";
	public const string HEAD_CONEOFSHAME = "3150";
	public const string HEAD_AURASTONECROWN = "3149";
	public const string HEAD_DAREDEVILHELMET = "3148";
	/// <summary>
	/// The values from "1611" down to "1576" are 36 consecutive numbers and mix HEAD, FACE, TAIL,
	/// FEET and BODY prefixes.
	/// </summary>
	public const string HEAD_FLOWERCROWN = "1611";
	public const string FACE_SUNGLASSES = "1610";
	public const string HEAD_SUNHAT = "1609";
	public const string TAIL_SCORPIONTAILARMOR = "1608";
	public const string HEAD_ELFARMORHELMET = "1607";
	public const string HEAD_KNIGHTHELMET = "1606";
	public const string HEAD_COWBOYHAT = "1605";
	public const string HEAD_SCORPIONHELMET = "1604";
	public const string HEAD_TIARA = "1603";
	public const string HEAD_SPACEHELMET = "1602";
	public const string HEAD_COPTERBEANIE = "1601";
	/// <summary>
	/// HEAD_OLDHOOD "1600" and HEAD_RAREOLDHOOD "27700" are separate, as are BODY_HOMEMADEWINGS
	/// "1577" and BODY_RAREHOMEMADEWINGS "27699".
	/// </summary>
	public const string HEAD_OLDHOOD = "1600";
	public const string HEAD_AVIATORHAT = "1599";
	public const string HEAD_FEDORAHAT = "1598";
	public const string HEAD_MECHANGELHELMET = "1597";
	public const string HEAD_BASEBALLCAP = "1596";
	public const string FEET_FLIPFLOPS = "1595";
	public const string HEAD_WIZARDHAT = "1594";
	public const string HEAD_ARMYHELMET = "1593";
	public const string HEAD_EPICTIARA = "1592";
	public const string FEET_WINGEDSHOES = "1591";
	public const string HEAD_VIKINGHAT = "1590";
	public const string HEAD_CURLYANTLERS = "1589";
	public const string HEAD_POLICEHAT = "1588";
	public const string HEAD_BERET = "1587";
	public const string HEAD_DRAGONMASK = "1586";
	public const string HEAD_SKULLHELMET = "1585";
	public const string HEAD_ICEARMORHELMET = "1584";
	public const string HEAD_DEERANTLERS = "1583";
	public const string HEAD_DJHEADPHONES = "1582";
	public const string HEAD_STOVEPIPEHAT = "1581";
	public const string BODY_KEYBOARD = "1580";
	public const string HEAD_EPICPHANTOMMASK = "1579";
	public const string HEAD_PHOENIXHELMET = "1578";
	public const string BODY_HOMEMADEWINGS = "1577";
	/// <summary>
	/// Every value here is plain decimal digits between "1576" and "27920", so int.Parse succeeds
	/// on each and the result fits in an int.
	/// </summary>
	public const string BODY_BUTTERFLYWINGS = "1576";
}
