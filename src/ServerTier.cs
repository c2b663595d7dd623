/// <summary>
/// Server tiers numbered 0 to 10: DEV (0 and the default), STAGE and PROD, then eight more.
/// </summary>
public enum ServerTier
{
    DEV = 0,
    STAGE = 1,
    PROD = 2,
    ERIC = 3,
    COLTER = 4,
    JEFF = 5,
    SHEP = 6,
    BRUCE = 7,
    JERRY = 8,
    MIKE = 9,
    JARED = 10

}
