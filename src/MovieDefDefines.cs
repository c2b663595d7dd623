/// <summary>
/// Gives each movie name a digit-string value. All but GECKOS fall between 21234 and 21250, and
/// 21236 is not used, so the run cannot be walked by counting.
/// </summary>
public class MovieDefDefines
{
	public const string TIMELAPSELIMPET = "21250";
	public const string MALAYANTAPIR = "21249";
	public const string RIVERSEAOTTER = "21248";
	public const string FUNJOB = "21247";
	public const string WOLFHUNTPACK = "21246";
	public const string FEEDAMCROC = "21245";
	public const string HUMU = "21244";
	public const string BUNNIESLIVE = "21243";
	public const string FISHINGCHAMPION = "21242";
	public const string MONKEYAROUND = "21241";
	public const string LUNCHTIDE = "21240";
	public const string TADPAD = "21239";
	public const string AMANGRAYWOLF = "21238";
	public const string MMK = "21237";
	public const string SAVEENDANGERED = "21235";
	public const string SHARKTEETH = "21234";
	public const string GECKOS = "18940";
}
