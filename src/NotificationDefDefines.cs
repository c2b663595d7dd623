/// <summary>
/// Names notification entries with digit-string consts, and TEST1 to TEST4 run backwards from
/// "22104" down to "22101".
/// </summary>
public class NotificationDefDefines
{
	public const string TEST8 = "22120";
	public const string TEST7 = "22112";
	public const string JAMMARTNEWITEMS = "22109";
	public const string TEST6 = "22106";
	public const string TEST5 = "22105";
	public const string TEST1 = "22104";
	public const string TEST2 = "22103";
	public const string TEST3 = "22102";
	public const string TEST4 = "22101";
	public const string TREASUREHUNTS = "22091";
}
