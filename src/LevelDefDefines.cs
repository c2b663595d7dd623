/// <summary>
/// Maps symbolic names to level identifiers, each a public string constant of decimal digits. They
/// are listed from the highest numeric value, "26300", down to the lowest, "1432". Each value is
/// compiled into the code that reads it, so another assembly sees a changed value only after it is
/// rebuilt.
/// </summary>
public class LevelDefDefines {
	public const string PHANTOM_VORTEX = "26300";
	public const string PARTY_SPOOKYPARTY = "26240";
	public const string DEN_TIGER_DEN = "26206";
	public const string MINIGAMES_MATCH3_NOTP = "26201";
	public const string DEN_HAUNTED_MANSION_DEN = "25934";
	public const string APPONDALE_INTERIOR_CONSERVATION_THEATER = "25829";
	public const string PARTY_WOLFPARTY = "22157";
	public const string APPONDALE_INTERIOR_CONSERVATION_MUSEUM = "22148";
	/// <summary>
	/// Shares its name with ImageDefDefines.EBOOK_TIGER ("22144") but not its value, so a reference
	/// must name the class it means.
	/// </summary>
	public const string EBOOK_TIGER = "22145";
	public const string MINIGAMES_BESTDRESSED = "21886";
	public const string MINIGAMES_PVPTRIVIA = "21871";
	public const string APPONDALE_INTERIOR_FOX_LAIR = "21755";
	public const string MINIGAMES_SMOOTHIEMACHINE = "21683";
	public const string PARTY_BEACHPARTY = "21649";
	public const string EBOOK_FOX = "21578";
	public const string MINIGAMES_PHANTOMBLAST = "21552";
	public const string MINIGAMES_JOURNEYS = "20976";
	/// <summary>
	/// MINIGAMES_MATCH3 ("20621") and MINIGAMES_MATCH3_NOTP ("26201") are unrelated numbers despite
	/// the shared stem. Neither value can be derived from the other.
	/// </summary>
	public const string MINIGAMES_MATCH3 = "20621";
	public const string DEBUG_DEBUGROOM = "20014";
	public const string MINIGAMES_FOURGEM = "18999";
	public const string MINIGAMES_MATCHINGCUBE = "18998";
	public const string DEN_FOX_DEN = "18985";
	public const string JAMAA_TUTORIALLAND = "18713";
	public const string GAMEEDITOR_ITEMEDITOR = "18590";
	public const string CORAL_CANYONS_INTERIOR_EPIC_WONDERS = "18177";
	public const string MINIGAMES_FINGERDODGE = "17319";
	public const string CANYONS_PATHWAY_WORLD = "17317";
	/// <summary>
	/// LVL3 (3433) and LVL2 (3432) are adjacent, but the unsuffixed ZIOS_INTERIOR_CHAMBER_KNOWLEDGE
	/// is far lower at 1467, so suffix order predicts nothing about the base entry.
	/// </summary>
	public const string ZIOS_INTERIOR_CHAMBER_KNOWLEDGE_LVL3 = "3433";
	public const string ZIOS_INTERIOR_CHAMBER_KNOWLEDGE_LVL2 = "3432";
	public const string JAMAA_INTERIOR_PANDAPAD = "3146";
	public const string CORAL_CANYONS_INTERIOR_DEN_SHOP = "3135";
	public const string DEN_FANTASY_CASTLE_DEN = "3024";
	/// <summary>
	/// From here to the end of the class, every number from 1476 down to 1432 is used exactly once,
	/// 45 entries in all. Any new constant given a value in that range would duplicate an existing
	/// one.
	/// </summary>
	public const string MINIGAMES_OVERFLOW = "1476";
	public const string ZIOS_INTERIOR_BUNNY_LAIR = "1475";
	public const string MINIGAMES_PHANTOMRUNNER = "1474";
	/// <summary>
	/// DEN_CASTLE_DEN (1473) and DEN_FANTASY_CASTLE_DEN (3024) are separate values, so similar
	/// names are not interchangeable.
	/// </summary>
	public const string DEN_CASTLE_DEN = "1473";
	public const string DEN_B_DEN = "1472";
	public const string CRYSTAL_SANDS_INTERIOR_TIGER_LAIR = "1471";
	public const string MENU_LOGIN = "1470";
	public const string CORAL_CANYONS_INTERIOR_ART_CENTER = "1469";
	public const string CORAL_CANYONS_WOLF_LAIR_INTERIOR = "1468";
	public const string ZIOS_INTERIOR_CHAMBER_KNOWLEDGE = "1467";
	public const string MINIGAMES_HOTCOCOAMACHINE = "1466";
	public const string ZIOS_INTERIOR_BRADYS_THEATRE = "1465";
	public const string JAMAA_INTERIOR_CLUB_GEOZ_DANCEPARTY = "1464";
	public const string ZIOS_INTERIOR_BRADYS_LAB = "1463";
	public const string JAMAA_INTERIOR_PILLOW_ROOM_TEAPARTY = "1462";
	public const string MINIGAMES_FALLINGPHANTOMS = "1461";
	public const string MINIGAMES_PILLBUGS = "1460";
	public const string MINIGAMES_THECLAW = "1459";
	public const string MT_SHIVEER_INTERIOR_HOT_COCOA_HUT = "1458";
	public const string KIMBARA_OUTBACK_INTERIOR_OUTBACK_IMPORTS = "1457";
	public const string MINIGAMES_LONGSHOT = "1456";
	public const string JAMAA_INTERIOR_JAM_MART = "1455";
	public const string ZIOS_WORLD = "1454";
	public const string SAREPIA_FOREST_WORLD = "1453";
	public const string SAREPIA_FOREST_INTERIOR_THEATER_LOBBY = "1452";
	public const string SAREPIA_FOREST_INTERIOR_THEATER = "1451";
	public const string SAREPIA_FOREST_INTERIOR_FLAG_STORE = "1450";
	public const string MT_SHIVEER_WORLD = "1449";
	public const string KIMBARA_OUTBACK_WORLD = "1448";
	public const string KIMBARA_OUTBACK_INTERIOR_MEDICAL_CENTER = "1447";
	public const string JAMAA_WORLD = "1446";
	public const string JAMAA_INTERIOR_STORE = "1445";
	public const string JAMAA_INTERIOR_SOL_ARCADE = "1444";
	public const string JAMAA_INTERIOR_PILLOW_ROOM = "1443";
	public const string JAMAA_INTERIOR_DIAMOND_SHOP = "1442";
	public const string JAMAA_INTERIOR_CLUB_GEOZ = "1441";
	public const string DEN_FREE_DEN_01 = "1440";
	public const string DEN_AQUARIUM = "1439";
	public const string CRYSTAL_SANDS_WORLD = "1438";
	public const string CRYSTAL_SANDS_INTERIOR_FRUIT_SHACK = "1437";
	public const string CRYSTAL_SANDS_INTERIOR_AQUARIUM_THEATER = "1436";
	public const string CRYSTAL_SANDS_INTERIOR_AQUARIUM = "1435";
	public const string CORAL_CANYONS_WORLD = "1434";
	public const string APPONDALE_WORLD = "1433";
	public const string APPONDALE_INTERIOR_CLAWS_N_PAWS = "1432";
}
