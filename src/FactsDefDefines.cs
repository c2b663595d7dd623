/// <summary>
/// Binds each name to a numeric string through public const fields, so callers can use a name
/// instead of a bare digit string. Because the fields are const, the C# compiler copies each value
/// into every assembly that references it, so a changed value reaches those assemblies only after
/// they are rebuilt. From top to bottom the values fall in strictly descending numeric order, so no
/// two fields here share a value, and none repeats a value from GlobalDefDefines or IAPDefDefines.
/// The class holds no instance state, so fields are read through the type name, as in
/// FactsDefDefines.TEST.
/// </summary>
public class FactsDefDefines
{
    /// <summary>
    /// RHODODENDRON and PHEASANTS hold the two largest values in the class, 20596 and 20595, so an
    /// entry added above them keeps the descending layout only if its value is above 20596.
    /// </summary>
    public const string RHODODENDRON = "20596";

    public const string PHEASANTS = "20595";

    /// <summary>
    /// The ten PHANTOM_DODGER_ entries fill 20466 through 20475, but the two-digit suffix does not
    /// follow the value: PHANTOMDODGER01 is 20473, PHANTOMDODGER05 is 20466 and PHANTOMDODGER10 is
    /// 20475. A value therefore can't be worked out from its suffix, and each field must be read by
    /// name.
    /// </summary>
    public const string PHANTOM_DODGER_PHANTOMDODGER10 = "20475";

    public const string PHANTOM_DODGER_PHANTOMDODGER08 = "20474";

    public const string PHANTOM_DODGER_PHANTOMDODGER01 = "20473";

    public const string PHANTOM_DODGER_PHANTOMDODGER06 = "20472";

    public const string PHANTOM_DODGER_PHANTOMDODGER02 = "20471";

    public const string PHANTOM_DODGER_PHANTOMDODGER03 = "20470";

    public const string PHANTOM_DODGER_PHANTOMDODGER07 = "20469";

    public const string PHANTOM_DODGER_PHANTOMDODGER04 = "20468";

    public const string PHANTOM_DODGER_PHANTOMDODGER09 = "20467";

    public const string PHANTOM_DODGER_PHANTOMDODGER05 = "20466";

    /// <summary>
    /// ESCAPE_THE_PHANTOMS_ suffixes 01 to 10 map onto 20450 through 20459 in shuffled order, with
    /// 01 at 20457 and 10 at 20450, so code must not add an offset to a base value to reach one.
    /// </summary>
    public const string ESCAPE_THE_PHANTOMS_ESCAPETHEPHANTOMS02 = "20459";

    public const string ESCAPE_THE_PHANTOMS_ESCAPETHEPHANTOMS08 = "20458";

    public const string ESCAPE_THE_PHANTOMS_ESCAPETHEPHANTOMS01 = "20457";

    public const string ESCAPE_THE_PHANTOMS_ESCAPETHEPHANTOMS07 = "20456";

    public const string ESCAPE_THE_PHANTOMS_ESCAPETHEPHANTOMS06 = "20455";

    public const string ESCAPE_THE_PHANTOMS_ESCAPETHEPHANTOMS04 = "20454";

    public const string ESCAPE_THE_PHANTOMS_ESCAPETHEPHANTOMS03 = "20453";

    public const string ESCAPE_THE_PHANTOMS_ESCAPETHEPHANTOMS05 = "20452";

    public const string ESCAPE_THE_PHANTOMS_ESCAPETHEPHANTOMS09 = "20451";

    public const string ESCAPE_THE_PHANTOMS_ESCAPETHEPHANTOMS10 = "20450";

    /// <summary>
    /// Three more ESCAPE_THE_PHANTOMS_ names sit apart at 20170 to 20172, so code that treats the
    /// prefix as one run from 20450 to 20459 would miss them.
    /// </summary>
    public const string ESCAPE_THE_PHANTOMS_RAINFORESTS = "20172";

    public const string ESCAPE_THE_PHANTOMS_SHEDBROADLEAVES = "20171";

    public const string ESCAPE_THE_PHANTOMS_BIOMES = "20170";

    /// <summary>
    /// From here down to FALLING_PHANTOMS_VOLCANO01, four prefixes each take a block of ten
    /// consecutive values: PILL_BUGS_ 18056–18065, LONG_SHOT_ 18046–18055, OVERFLOW_ 18036–18045
    /// and FALLING_PHANTOMS_ 18026–18035. The PILL_BUGS_ block also holds BUTTERFLY01, LADYBUG01,
    /// ANT01 and SPIDER01, not just PILLBUG suffixes.
    /// </summary>
    public const string PILL_BUGS_PILLBUG02 = "18065";

    public const string PILL_BUGS_BUTTERFLY01 = "18064";

    public const string PILL_BUGS_LADYBUG01 = "18063";

    public const string PILL_BUGS_PILLBUG06 = "18062";

    public const string PILL_BUGS_ANT01 = "18061";

    public const string PILL_BUGS_PILLBUG03 = "18060";

    public const string PILL_BUGS_PILLBUG05 = "18059";

    public const string PILL_BUGS_SPIDER01 = "18058";

    public const string PILL_BUGS_PILLBUG01 = "18057";

    public const string PILL_BUGS_PILLBUG04 = "18056";

    public const string LONG_SHOT_ARMADILLO03 = "18055";

    public const string LONG_SHOT_GROUNDHOG01 = "18054";

    public const string LONG_SHOT_ARMADILLO01 = "18053";

    public const string LONG_SHOT_GEYSER02 = "18052";

    public const string LONG_SHOT_GROUNDHOG02 = "18051";

    public const string LONG_SHOT_GEYSER01 = "18050";

    public const string LONG_SHOT_ARMADILLO04 = "18049";

    public const string LONG_SHOT_ARMADILLO02 = "18048";

    public const string LONG_SHOT_CACTUS02 = "18047";

    public const string LONG_SHOT_CACTUS01 = "18046";

    /// <summary>
    /// OVERFLOW_ mixes TIDE and BEACH suffixes in one block. TIDE01 is 18039 and BEACH01 is 18041,
    /// so neither series is consecutive on its own.
    /// </summary>
    public const string OVERFLOW_TIDE03 = "18045";

    public const string OVERFLOW_BEACH06 = "18044";

    public const string OVERFLOW_BEACH02 = "18043";

    public const string OVERFLOW_TIDE02 = "18042";

    public const string OVERFLOW_BEACH01 = "18041";

    public const string OVERFLOW_TIDE04 = "18040";

    public const string OVERFLOW_TIDE01 = "18039";

    public const string OVERFLOW_BEACH03 = "18038";

    public const string OVERFLOW_BEACH05 = "18037";

    public const string OVERFLOW_BEACH04 = "18036";

    /// <summary>
    /// VOLCANO suffixes are shuffled across 18026–18035: VOLCANO01 is the lowest at 18026, while
    /// VOLCANO10 is 18032.
    /// </summary>
    public const string FALLING_PHANTOMS_VOLCANO08 = "18035";

    public const string FALLING_PHANTOMS_VOLCANO04 = "18034";

    public const string FALLING_PHANTOMS_VOLCANO03 = "18033";

    public const string FALLING_PHANTOMS_VOLCANO10 = "18032";

    public const string FALLING_PHANTOMS_VOLCANO02 = "18031";

    public const string FALLING_PHANTOMS_VOLCANO07 = "18030";

    public const string FALLING_PHANTOMS_VOLCANO05 = "18029";

    public const string FALLING_PHANTOMS_VOLCANO06 = "18028";

    public const string FALLING_PHANTOMS_VOLCANO09 = "18027";

    public const string FALLING_PHANTOMS_VOLCANO01 = "18026";

    /// <summary>
    /// OVERFLOW1 and OVERFLOW2 have no underscore after OVERFLOW and hold 17109 and 17110, well
    /// apart from the OVERFLOW_ block at 18036–18045. A search for the prefix OVERFLOW_ will not
    /// find them.
    /// </summary>
    public const string OVERFLOW2 = "17110";

    public const string OVERFLOW1 = "17109";

    /// <summary>
    /// CACTUS (17014) is a different value from LONG_SHOT_CACTUS01 and LONG_SHOT_CACTUS02 (18046
    /// and 18047). The eight unprefixed names from CACTUS to BAMBOO fill 17007–17014.
    /// </summary>
    public const string CACTUS = "17014";

    public const string SEQUOIA = "17013";

    public const string WATERFALL = "17012";

    public const string CACAO_TREE = "17011";

    public const string PITCHER_PLANT = "17010";

    public const string RATTLESNAKE = "17009";

    public const string TIDE_POOL = "17008";

    public const string BAMBOO = "17007";

    /// <summary>
    /// VIDEO_GAMES and PHOTO_BOOTH hold 16927 and 16926, between the 17007 block and the
    /// FALLING_PHANTOMS_ run that starts at 16909.
    /// </summary>
    public const string VIDEO_GAMES = "16927";

    public const string PHOTO_BOOTH = "16926";

    /// <summary>
    /// These FALLING_PHANTOMS_ names, from MELTED_ROCK down to IGNEOUS, fill 16890–16909 with
    /// twenty values and are separate from VOLCANO01–VOLCANO10 at 18026–18035 under the same
    /// prefix. MT__ST__HELENS keeps its doubled underscores in the identifier, so every reference
    /// must write it exactly that way.
    /// </summary>
    public const string FALLING_PHANTOMS_MELTED_ROCK = "16909";

    public const string FALLING_PHANTOMS_LAVA_STEAM_ASH = "16908";

    public const string FALLING_PHANTOMS_VOLCANOLOGY = "16907";

    public const string FALLING_PHANTOMS_SHIELD_VOLCANOES = "16906";

    public const string FALLING_PHANTOMS_VULCAN = "16905";

    public const string FALLING_PHANTOMS_STRATOVOLCANOES = "16904";

    public const string FALLING_PHANTOMS_FORM_NEW_LAND = "16903";

    public const string FALLING_PHANTOMS_EARTHS_CRUST_MADE_OF_LARGE_PLATES = "16902";

    public const string FALLING_PHANTOMS_MAGMA = "16901";

    public const string FALLING_PHANTOMS_MT__ST__HELENS = "16900";

    public const string FALLING_PHANTOMS_VOLCANIC_ERUPTION = "16899";

    public const string FALLING_PHANTOMS_TYPES = "16898";

    public const string FALLING_PHANTOMS_MAUNA_LOA = "16897";

    public const string FALLING_PHANTOMS_VOLCANOES_ARE_OPENINGS = "16896";

    public const string FALLING_PHANTOMS_ACTIVE_VS_DORMANT = "16895";

    public const string FALLING_PHANTOMS_2000_DEGREES = "16894";

    public const string FALLING_PHANTOMS_THROW_MAGMA = "16893";

    public const string FALLING_PHANTOMS_RING_OF_FIRE = "16892";

    public const string FALLING_PHANTOMS_TOP_OF_A_VOLCANO = "16891";

    public const string FALLING_PHANTOMS_IGNEOUS = "16890";

    /// <summary>
    /// PILL_BUGS_ names in this run cover 16877 to 16888 with eleven entries. No field in the class
    /// uses 16882, so the run has a gap.
    /// </summary>
    public const string PILL_BUGS_NURSERY_RHYME = "16888";

    public const string PILL_BUGS_SCIENTIFIC_NAME = "16887";

    public const string PILL_BUGS_OTHER_NAMES = "16886";

    public const string PILL_BUGS_SPOTS_DOES_NOT_INFER_AGE = "16885";

    public const string PILL_BUGS_LADYBIRD_BEETLES = "16884";

    public const string PILL_BUGS_THEY_ARE_BEETLES = "16883";

    public const string PILL_BUGS_PILL_BUGS_MOLT = "16881";

    public const string PILL_BUGS_HATCH_FROM_EGGS = "16880";

    public const string PILL_BUGS_5000_TYPES = "16879";

    public const string PILL_BUGS_GATHER_TOGETHER = "16878";

    public const string PILL_BUGS_ARMORED_BALL_DEFENSE = "16877";

    /// <summary>
    /// LONG_SHOT_ names from NOT_ALL_ARMADILLOS_CURL_UP to 20_SPECIES fill 16864–16876, thirteen
    /// values with none skipped.
    /// </summary>
    public const string LONG_SHOT_NOT_ALL_ARMADILLOS_CURL_UP = "16876";

    public const string LONG_SHOT_NINE_BANDED = "16875";

    public const string LONG_SHOT_ARMADILLOS_HAVE_A_GREAT_SENSE_OF_SMELL = "16874";

    public const string LONG_SHOT_ARMORED_SKIN = "16873";

    public const string LONG_SHOT_ARMADILLOS_NATIVE_TO_LATIN_AMERICA = "16872";

    public const string LONG_SHOT_ARMADILLOS_ARE_TIMID = "16871";

    public const string LONG_SHOT_ARMADILLOS_SLEEP_IN_COOL_BURROWS = "16870";

    public const string LONG_SHOT_ARMADILLO_MEANS_ARMORED_ONE = "16869";

    public const string LONG_SHOT_ARMADILLOS_DIG_BURROWS = "16868";

    public const string LONG_SHOT_THREE_BANDED_ARMADILLOS_CAN_CURL_UP = "16867";

    public const string LONG_SHOT_ONLY_THE_NINE_BANDED_ARMADILLOS_GROWING = "16866";

    public const string LONG_SHOT_ARMADILLOS_EAT_INSECTS = "16865";

    public const string LONG_SHOT_20_SPECIES = "16864";

    /// <summary>
    /// From TORCH_LILIES to APPLE_TREES the values run from 3772 down to 3580, and no field uses
    /// 3750–3755. Prefixed names such as BIG_CATS_, ENDANGERMENT_, MIGRATION_, EARTH_DAY_, GECKO_,
    /// BATS_, SPRING_ and _10_MILLION_ are mixed in with unprefixed ones, so each prefix is
    /// scattered across the range rather than grouped.
    /// </summary>
    public const string TORCH_LILIES = "3772";

    public const string WAVES = "3771";

    public const string TURTLE_EGG = "3770";

    public const string WATER_STRIDERS = "3769";

    public const string TUMBLEWEEDS = "3768";

    public const string WOODCHUCKS = "3767";

    public const string WOODPECKERS = "3766";

    public const string TURK_S_HEAD_CACTUS = "3765";

    public const string BIG_CATS_TIGER___STRIPES = "3764";

    public const string BIG_CATS_TIGER___SWIMMING = "3763";

    public const string ENDANGERMENT_WHITE_RHINO = "3762";

    public const string WEEPING_FIG_TREE = "3761";

    public const string MIGRATION_WHITE_TUNA = "3760";

    public const string YUCCA = "3759";

    public const string TIBETAN_POPPIES = "3758";

    public const string WATER_LILIES = "3757";

    public const string TURTLES = "3756";

    public const string SOUTHERN_ROYAL_ALBATROSS = "3749";

    /// <summary>
    /// The _10_MILLION_ names keep their leading underscore in every reference. Their seven values,
    /// 3748, 3745, 3708, 3703, 3696, 3692 and 3610, are spread out rather than consecutive.
    /// </summary>
    public const string _10_MILLION_SPECIES = "3748";

    public const string MIGRATION_SPINY_LOBSTER = "3747";

    public const string SPIDERS = "3746";

    public const string _10_MILLION_SWIMMING_POOL = "3745";

    public const string ENDANGERMENT_SUN_AND_MOUNTAINS = "3744";

    public const string TERMITES = "3743";

    public const string SURFBOARDS = "3742";

    public const string THYLACINE = "3741";

    public const string SULFER = "3740";

    public const string SPINNING_WHEELS = "3739";

    public const string SLATE = "3738";

    public const string BIG_CATS_SNOW_LEOPARD = "3737";

    public const string SANDSTONE = "3736";

    public const string SKIS = "3735";

    public const string MIGRATION_SEA_TURTLE = "3734";

    public const string SEA_STARS = "3733";

    /// <summary>
    /// SPRING_ egg names have unprefixed twins with different values. SPRING_ROBIN_EGG is 3723
    /// while ROBIN_EGG is 3718, and SPRING_CHICKEN_EGG is 3603 while CHICKEN_EGG is 3600, so the
    /// two forms can't be swapped.
    /// </summary>
    public const string SPRING_SEA_TURTLE_EGG = "3732";

    public const string SNOW = "3731";

    public const string SNAILS = "3730";

    public const string SAND_DOLLARS = "3729";

    public const string SCORPIONS = "3728";

    public const string ROSES = "3727";

    public const string RAILWAY_CREEPER = "3726";

    public const string SALMON = "3725";

    public const string ROSELLE = "3724";

    public const string SPRING_ROBIN_EGG = "3723";

    public const string SAGUARO_CACTUS = "3722";

    public const string PIRANHAS = "3721";

    /// <summary>
    /// MIGRATION_SALMON (3720) and SALMON (3725) are different values. So are REDWOOD (3711) and
    /// _10_MILLION_REDWOOD (3708), and EVEREST (3634) and EARTH_DAY_EVEREST (3635), so choosing a
    /// field by its subject alone can pick the wrong one.
    /// </summary>
    public const string MIGRATION_SALMON = "3720";

    public const string RAFFLESIAS = "3719";

    public const string ROBIN_EGG = "3718";

    public const string PRAYING_MANTISES = "3717";

    public const string POISON_IVY = "3716";

    public const string PORCUPINES = "3715";

    public const string RED_GRASS = "3714";

    public const string PURPLE_SAGE = "3713";

    public const string ROYAL_JASMINE = "3712";

    public const string REDWOOD = "3711";

    public const string RUBIES = "3710";

    public const string PINEAPPLES = "3709";

    public const string _10_MILLION_REDWOOD = "3708";

    public const string PERMAFROST = "3707";

    public const string ENDANGERMENT_PANDA = "3706";

    public const string BIG_CATS_MOUNTAIN_LION___JUMPERS = "3705";

    public const string MUD_WALLOW = "3704";

    public const string _10_MILLION_PENNIES = "3703";

    public const string EARTH_DAY_OIL_SPILL = "3702";

    public const string ENDANGERMENT_OIL_PUMP = "3701";

    public const string BIG_CATS_PANTHER__LEOPARD_ = "3700";

    public const string PALM_TREES = "3699";

    public const string BIG_CATS_MOUNTAIN_LION___LARGEST_IN_WESTERN_HEMISPHERE = "3698";

    public const string MUSHROOMS = "3697";

    public const string _10_MILLION_NUMBER___HOW_LONG_IT_WOULD_TAKE_TO_COUNT = "3696";

    public const string MOSS = "3695";

    public const string MEERKATS = "3694";

    public const string MANGO_TREES = "3693";

    public const string _10_MILLION_MEGACITY = "3692";

    public const string MIGRATION_MONARCH_BUTTERYFLY = "3691";

    public const string LEAP_YEAR = "3690";

    public const string BIG_CATS_LION___ROAR = "3689";

    public const string LEMMINGS = "3688";

    public const string MADAGASCAR_PERIWINKLE = "3687";

    public const string BIG_CATS_LION___LIFE_SPAN = "3686";

    public const string LADYBUGS = "3685";

    public const string BIG_CATS_LION___PRIDES = "3684";

    public const string BIG_CATS_LEOPARD = "3683";

    public const string HUCKLEBERRIES = "3682";

    public const string HOT_SPRINGS = "3681";

    public const string KELP = "3680";

    public const string MIGRATION_LADYBUG = "3679";

    public const string SPRING_KING_PENGUIN_EGG = "3678";

    public const string KING_PENGUIN_EGG = "3677";

    public const string HONEYBEES = "3676";

    public const string BIG_CATS_JAGUAR = "3675";

    public const string GOLD = "3674";

    public const string GOLDEN_TRUMPET = "3673";

    public const string HAWK_MOTHS = "3672";

    public const string GILA_MONSTERS = "3671";

    public const string GINGER = "3670";

    public const string HARRIS_HAWK_EGG = "3669";

    public const string GRAY_WOLF = "3668";

    public const string SPRING_HARRIS_HAWK_EGG = "3667";

    public const string GIRAFFES = "3666";

    public const string ENDANGERMENT_HANDS_HOLDING_DIRT = "3665";

    public const string HIMALAYAN_TAHRS = "3664";

    /// <summary>
    /// GECKO_ entries fall between 3638 and 3663 but are mixed with names such as FLAGS (3654) and
    /// FROGS (3648), so the prefix does not mark a consecutive range. Names such as
    /// GECKO_CAMOUFLAUGE_, with its trailing underscore, must be written exactly as declared.
    /// </summary>
    public const string GECKO_NOT_ON_ANTARCTICA = "3663";

    public const string GECKO_GECKO_TOES = "3662";

    public const string FLAMINGO_FLOWER = "3661";

    public const string GECKO_GECKO_CLONING = "3660";

    public const string GECKO_CAMOUFLAUGE_ = "3659";

    public const string GECKO_TAILS_FALL_OFF = "3658";

    public const string GECKO_SELECTIVE_BREEDING = "3657";

    public const string GECKO_TOKAY_GECKOS = "3656";

    public const string GECKO_DESERT_GECKOS = "3655";

    public const string FLAGS = "3654";

    public const string GECKO_NOISY = "3653";

    public const string GECKO_1000__SPECIES = "3652";

    public const string GECKO_NO_EYELIDS = "3651";

    public const string FLAX = "3650";

    public const string GECKO_FEMALE_SKUNK_GECKOS = "3649";

    public const string FROGS = "3648";

    public const string GECKO_KNOBTAIL = "3647";

    public const string FLAME_VINE = "3646";

    public const string GECKO_NOCTURAL_GECKOS = "3645";

    public const string GECKO_TV_COMMERCIAL_GECKO = "3644";

    public const string FLAMINGOS = "3643";

    public const string GECKO_TERRITORIAL = "3642";

    public const string FIRST_AID = "3641";

    public const string GECKO_GLIDING_GECKOS = "3640";

    public const string GECKO_CRESTED_GECKOS = "3639";

    public const string GECKO_POLLEN = "3638";

    public const string FIVE_FINGERED_FERN = "3637";

    public const string SPRING_EMU_EGG = "3636";

    public const string EARTH_DAY_EVEREST = "3635";

    public const string EVEREST = "3634";

    public const string EMU_EGG = "3633";

    public const string MIGRATION_ELEPHANT = "3632";

    public const string ENGELMANN_PRICKLY_PEAR = "3631";

    public const string EARTH_DAY_VOLUNTEER = "3630";

    public const string ENDANGERMENT_DODO = "3629";

    public const string EAGLES = "3628";

    public const string DIAMONDS = "3627";

    public const string EARTH_DAY_DATE = "3626";

    public const string ENDANGERMENT_ELEPHANT = "3625";

    public const string EARTH_DAY_FIRST_EARTH_DAY = "3624";

    public const string EARTH_DAY_ONE_BILLION_PEOPLE = "3623";

    public const string DUCKS___WATERPROOF = "3622";

    public const string EARTH_DAY_DO_YOUR_BEST = "3621";

    public const string EARTH_DAY_CLEAN_UP_LITTER = "3620";

    public const string MIGRATION_DRAGONFLY = "3619";

    public const string COCKROACHES = "3618";

    public const string SPRING_CROCODILE_EGGS = "3617";

    public const string COAL = "3616";

    public const string CORAL_SNAKE_EGG = "3615";

    public const string MIGRATION_DESERT_LOCUST = "3614";

    public const string CROCODILE_EGGS = "3613";

    public const string CRABS = "3612";

    public const string ENDANGERMENT_CUT_TREES = "3611";

    public const string _10_MILLION_CROCODILE_LENGTH = "3610";

    public const string ENDANGERMENT_CLOUDED_LEOPARD = "3609";

    public const string DANDELION = "3608";

    public const string CREPE_GINGER = "3607";

    public const string ENDANGERMENT_CHIMPANZEE = "3606";

    public const string MIGRATION_CHINESE_MITTEN_CRAB = "3605";

    public const string BROUGHTONIA_ORCHID = "3604";

    public const string SPRING_CHICKEN_EGG = "3603";

    /// <summary>
    /// BIG_CATS_ names contain triple underscores, as in BIG_CATS_CHEETA___PURR, and
    /// BIG_CATS_PANTHER__LEOPARD_ ends in an underscore. References must match these identifiers
    /// character for character.
    /// </summary>
    public const string BIG_CATS_CHEETA___PURR = "3602";

    public const string ENDANGERMENT_CALIFORNIA_CONDOR = "3601";

    public const string CHICKEN_EGG = "3600";

    public const string ENDANGERMENT_BLACK_RHINOS = "3599";

    public const string BRACKEN_FARM = "3598";

    public const string BUTTERFLIES = "3597";

    public const string BIG_CATS_CHEETA___SPEED = "3596";

    public const string BLUE_STEMMED_BAMBOO = "3595";

    public const string BIG_CATS_CHEETA___STRIDE = "3594";

    /// <summary>
    /// BATS_ entries sit between 3581 and 3593, alongside ANTS (3584), MIGRATION_BAR_HEADED_GOOSE
    /// (3586) and ACACIA (3592).
    /// </summary>
    public const string BATS_CLEAN_THEMSELVES = "3593";

    public const string ACACIA = "3592";

    public const string BATS_CHIROPTERA = "3591";

    public const string BATS_VAMPIRE_BAT_SALIVA = "3590";

    public const string BATS_VAMPIRES = "3589";

    public const string BATS_FLYING_FOX_WINGSPAN = "3588";

    public const string BATS_BROWN_BATS___INSECTS = "3587";

    public const string MIGRATION_BAR_HEADED_GOOSE = "3586";

    public const string BATS_SONAR = "3585";

    public const string ANTS = "3584";

    public const string BIG_CATS_AMUR_LEOPARD = "3583";

    public const string BATS_FLY = "3582";

    public const string BATS_ARE_NOT_RODENTS = "3581";

    public const string APPLE_TREES = "3580";

    /// <summary>
    /// JELLYFISH (3066) and TEST (3027) are the two smallest values and lie well below the
    /// 3580–3772 block. As strings, the values sort by character rather than by number:
    /// string.CompareOrdinal("3027", "20596") is positive because '3' comes after '2', so a text
    /// sort does not match this file's numeric order.
    /// </summary>
    public const string JELLYFISH = "3066";

    public const string TEST = "3027";
}
