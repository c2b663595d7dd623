/// <summary>
/// Maps each mini-game name to a digit string, in descending numeric order from "27764" down to
/// "2929". Because the values are strings, ordinal order differs from numeric order: "2934" sorts
/// after "27764", since '9' follows '7' in the second character, even though 2934 is the smaller
/// number.
/// </summary>
public class MiniGameDefDefines
{
	public const string THECLAWTRADINGPARTY3 = "27764";
	public const string THECLAWTRADINGPARTY2 = "27763";
	public const string EBOOKWOLF = "27682";
	public const string THECLAWTRADINGPARTY = "27649";
	public const string PAINTINGACTIVITY = "27239";
	public const string PVPSCOOPED = "27238";
	public const string EBOOKPANDA = "26973";
	public const string PVPBOWLING = "26721";
	public const string MATCH3_NOTP = "26203";
	public const string EBOOKTIGER = "22146";
	public const string BESTDRESSED = "21903";
	public const string PVPTRIVIA = "21869";
	public const string SMOOTHIEMACHINE = "21685";
	public const string PHANTOMBLAST = "21555";
	public const string TREASUREHUNTS = "20979";
	public const string MATCH3 = "20619";
	public const string PVPMATCHINGCUBE = "19001";
	public const string PVPFOURGEM = "19000";
	public const string EBOOKFOX = "18772";
	public const string FINGERDODGE = "17318";
	public const string PHANTOMRUNNER = "17152";
	/// <summary>
	/// OVERFLOW through PILLBUGS form the only four-digit run here, 2934 down to 2929.
	/// </summary>
	public const string OVERFLOW = "2934";
	public const string HOTCOCOAMACHINE = "2933";
	public const string LONGSHOT = "2932";
	public const string THECLAW = "2931";
	public const string FALLINGPHANTOMS = "2930";
	public const string PILLBUGS = "2929";
}
