/// <summary>
/// Names twenty-seven numeric string identifiers as compile-time constants in descending value
/// order, each name tied to one fixed value.
/// </summary>
public class AvatarEmoteDefDefines{
	public const string PVPTROPHY = "27865";
	public const string BESTDRESSED = "25818";
	public const string SMOOTHIEMACHINE = "21810";
	public const string JAGINBOX = "21710";
	public const string JAGCOMPOSE = "19839";
	public const string JOURNEYS = "19838";
	public const string TRADING = "18926";
	public const string CUSTOMIZING_AVATAR = "18650";
	public const string HOTCOCOA = "3578";
	/// <summary>
	/// WINK "1566" down to ANGRY "1549" are 18 consecutive values.
	/// </summary>
	public const string WINK = "1566";
	public const string TONGUE = "1565";
	public const string THINK = "1564";
	public const string SURPRISE = "1563";
	public const string SNEAKY = "1562";
	/// <summary>
	/// SLEEP here is "1561", not AvatarActionDefDefines.SLEEP "1859"; the shared name does not make
	/// the values interchangeable.
	/// </summary>
	public const string SLEEP = "1561";
	public const string SICK = "1560";
	public const string RAINY = "1559";
	public const string LOVE = "1558";
	public const string LAUGH = "1557";
	public const string HAPPY = "1556";
	public const string GRIN = "1555";
	public const string EVIL = "1554";
	public const string CRY = "1553";
	public const string COOL = "1552";
	public const string CONFUSED = "1551";
	public const string BLUSH = "1550";
	public const string ANGRY = "1549";
}
