/// <summary>
/// Binds twelve names to numeric strings as const fields, falling from 27748 to 21789, and none of
/// them equals a value in FactsDefDefines or GlobalDefDefines.
/// </summary>
public class IAPDefDefines
{
    public const string BUNDLE_ARCTICWOLF = "27748";

    public const string GEMS_10K = "27747";

    public const string AVATAR_ARCTICWOLF = "27746";

    public const string CLOTHING_NUTCRACKERBALLET = "27745";

    public const string DEN_GINGERBREAD_HOUSE = "27744";

    public const string DEN_FANTASYCASTLE = "27098";

    public const string CLOTHING_PHANTOMCOSTUME = "25856";

    public const string DEN_HAUNTEDMANSION = "25855";

    public const string BUNDLE_TIGER = "25845";

    public const string CLOTHING_MACARENA = "25831";

    public const string AVATAR_FOX = "21790";

    public const string DEN_TREE = "21789";
}
