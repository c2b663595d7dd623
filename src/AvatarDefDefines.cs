/// <summary>
/// Names nine numeric string identifiers whose lengths range from one digit to five, so ordinal
/// sorting does not give numeric order: BUNNY's "2" sorts after "16954".
/// </summary>
public class AvatarDefDefines{
	public const string PET_BENGALCAT = "27913";
	public const string ARCTICWOLF = "25852";
	public const string ALPHA_PECK = "19752";
	public const string FOX = "16954";
	public const string PANDA = "2035";
	public const string WOLF = "2034";
	public const string TIGER = "2033";
	public const string MONKEY = "2032";
	public const string BUNNY = "2";
}
