/// <summary>
/// Names eight numeric string identifiers; DANCE_MACARENA "18927" and DANCE "1858" are separate
/// values.
/// </summary>
public class AvatarActionDefDefines{
	public const string DANCE_MACARENA = "18927";
	public const string DANCE_BALLERINA = "18720";
	public const string MOVEMENT_ = "18637";
	public const string SLEEP = "1859";
	public const string DANCE = "1858";
	public const string PLAYORPERSONA = "1857";
	public const string HOP = "1856";
	public const string SIT = "1855";
}
