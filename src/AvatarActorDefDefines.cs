/// <summary>
/// Names twenty-one numeric string identifiers as compile-time constants in descending value order,
/// with no state or methods, so each name stands for exactly one fixed value.
/// </summary>
public class AvatarActorDefDefines{
	public const string DUMMY = "27979";
	public const string PET = "27873";
	public const string PVP_SCOOPED = "27400";
	public const string PVP_BOWLING = "27362";
	public const string MINIGAMES_BESTDRESSED = "26711";
	public const string TUTORIAL_NPC = "26605";
	public const string SELECTIONBUTTTON = "26494";
	public const string TUTORIAL_PECK = "22197";
	public const string SELECTIONAVATAR = "22119";
	public const string PVP_SUPERCUBE = "22118";
	public const string MINIGAMES_MATCH3 = "22117";
	public const string MINIGAMES_TREASUREHUNT = "22116";
	public const string PVP_LADYBUGLANE = "22115";
	/// <summary>
	/// The AI and PLAYER forms of MINIGAMES_FALLINGPHANTOMS have distinct values, "22113" and
	/// "22111", so a check for one does not cover the other.
	/// </summary>
	public const string MINIGAMES_FALLINGPHANTOMS_AI = "22113";
	public const string MINIGAMES_FALLINGPHANTOMS_PLAYER = "22111";
	public const string MINIGAMES_PHANTOMRUNNER = "22110";
	public const string SIMPLE = "22089";
	public const string NETWORK = "22088";
	public const string CUSTOMIZER = "22087";
	public const string LOCAL = "22086";
	/// <summary>
	/// NPC through SIMPLE hold the consecutive values "22085" to "22089".
	/// </summary>
	public const string NPC = "22085";
}
