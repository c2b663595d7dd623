/// <summary>
/// Maps six party names to one digit-string const each, with the highest value first.
/// </summary>
public class PartyDefDefines
{
	public const string PHANTOM_VORTEX = "26337";
	public const string SPOOKY_PARTY = "26251";
	public const string WOLF_PARTY = "25987";
	public const string BEACH_PARTY = "21650";
	public const string DANCE_PARTY = "18273";
	public const string TEA_PARTY = "18272";
}
