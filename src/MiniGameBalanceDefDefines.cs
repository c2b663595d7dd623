/// <summary>
/// Holds public const string values made only of decimal digits, one per named balance entry,
/// grouped by name prefix and listed in descending numeric order. Each const is implicitly static
/// and is read as MiniGameBalanceDefDefines.COST_CLAW. Its value is copied into calling code at
/// compile time, so an edited value only reaches callers once they are rebuilt.
/// </summary>
public class MiniGameBalanceDefDefines
{
	public const string EBOOK_QUIZCOMPLETE_GEMBONUS = "27871";
	public const string COST_CLAWTRADINGPARTY2 = "27782";
	public const string COST_CLAWTRADINGPARTY = "27781";
	public const string WINPERCENT_CLAWTRADINGPARTY = "27780";
	public const string WINPERCENT_CLAWTRADINGPARTY3 = "27779";
	public const string COST_CLAW = "27778";
	public const string WINPERCENT_CLAW = "27777";
	public const string WINPERCENT_CLAWTRADINGPARTY2 = "27776";
	public const string COST_CLAWTRADINGPARTY3 = "27775";
	public const string EBOOK_WOLFQUIZWINPERCENTAGE = "27760";
	public const string SCOOPED_WINNER = "27301";
	public const string SCOOPED_LOSER = "27300";
	public const string EBOOK_MATCHESFOUND_GEMBONUS = "25815";
	public const string EBOOK_STICKERSFOUND_GEMBONUS = "22022";
	public const string EBOOK_BADGESFOUND_GEMBONUS = "22021";
	public const string OVERFLOW_CRABBONUSCHANCE = "21150";
	public const string OVERFLOW_CRABBONUS = "21149";
	/// <summary>
	/// Checkpoint numbers do not map onto values by arithmetic. CHECKPOINT6 is "20425", CHECKPOINT1
	/// is "20424" and CHECKPOINT7 is "20423", so code that needs checkpoint N must name its
	/// constant instead of adding N to a base.
	/// </summary>
	public const string PHANTOMRUN_CHECKPOINT6 = "20425";
	public const string PHANTOMRUN_CHECKPOINT1 = "20424";
	public const string PHANTOMRUN_CHECKPOINT7 = "20423";
	public const string PHANTOMRUN_CHECKPOINT3 = "20422";
	public const string PHANTOMRUN_CHECKPOINT5 = "20421";
	public const string PHANTOMRUN_CHECKPOINTENDLESS = "20420";
	public const string PHANTOMRUN_BATEYEPOP = "20419";
	public const string PHANTOMRUN_TREASURECHEST = "20418";
	public const string PHANTOMRUN_CHECKPOINT2 = "20417";
	public const string PHANTOMRUN_CHECKPOINT4 = "20416";
	public const string OVERFLOW_HARD = "20405";
	public const string OVERFLOW_MEDIUM = "20404";
	public const string OVERFLOW_EASY = "20403";
	public const string OVERFLOW_EXPERT = "20402";
	public const string FINGERDODGE_GEMSPERMETER = "20354";
	public const string LONGSHOT_GEMSPERMETER = "20353";
	public const string FALLINGPHANTOMS_GEMBONUS = "17994";
	/// <summary>
	/// Rank suffixes are not in value order either: RANK1 is "17990" and RANK2 is "17991", but
	/// RANK3 is "17993" and sits above RANK4 at "17992".
	/// </summary>
	public const string FALLINGPHANTOMS_RANK3 = "17993";
	public const string FALLINGPHANTOMS_RANK4 = "17992";
	public const string FALLINGPHANTOMS_RANK2 = "17991";
	public const string FALLINGPHANTOMS_RANK1 = "17990";
	public const string FALLINGPHANTOMS_RANK8 = "17989";
	public const string FALLINGPHANTOMS_RANK6 = "17988";
	public const string FALLINGPHANTOMS_RANK5 = "17987";
	public const string FALLINGPHANTOMS_RANK7 = "17986";
	public const string PILLBUGS_BONUSPILLBUG = "17985";
	public const string PILLBUGS_BUGANT = "17984";
	public const string PILLBUGS_BUGSPIDER = "17983";
	public const string PILLBUGS_BUGBUTTERFLY = "17982";
	public const string PILLBUGS_BUGPURPLEM = "17981";
	public const string PILLBUGS_BUGBONUS = "17980";
	public const string PILLBUGS_BUGPURPLES = "17979";
	public const string PILLBUGS_BUGBLUE = "17978";
	public const string PILLBUGS_BUGPURPLEL = "17977";
	/// <summary>
	/// "17976" is skipped between this entry and PILLBUGS_BUGPURPLEL, so the PILLBUGS run is not
	/// contiguous.
	/// </summary>
	public const string PILLBUGS_BONUSMULTIPLIER = "17975";
}
