/// <summary>
/// Defines one const per name from DAY01 to DAY31. For DAY02 through DAY31 the value equals 18595
/// plus the day, so DAY15 is 18595 + 15 = "18610". DAY01 breaks the rule at "18592" rather than
/// "18596", so any computed lookup must handle day 1 separately.
/// </summary>
public class PartyScheduleDefDefines
{
	public const string DAY31 = "18626";
	public const string DAY30 = "18625";
	public const string DAY29 = "18624";
	public const string DAY28 = "18623";
	public const string DAY27 = "18622";
	public const string DAY26 = "18621";
	public const string DAY25 = "18620";
	public const string DAY24 = "18619";
	public const string DAY23 = "18618";
	public const string DAY22 = "18617";
	public const string DAY21 = "18616";
	public const string DAY20 = "18615";
	public const string DAY19 = "18614";
	public const string DAY18 = "18613";
	public const string DAY17 = "18612";
	public const string DAY16 = "18611";
	public const string DAY15 = "18610";
	public const string DAY14 = "18609";
	public const string DAY13 = "18608";
	public const string DAY12 = "18607";
	public const string DAY11 = "18606";
	public const string DAY10 = "18605";
	public const string DAY09 = "18604";
	public const string DAY08 = "18603";
	public const string DAY07 = "18602";
	public const string DAY06 = "18601";
	public const string DAY05 = "18600";
	public const string DAY04 = "18599";
	public const string DAY03 = "18598";
	public const string DAY02 = "18597";
	public const string DAY01 = "18592";
}
