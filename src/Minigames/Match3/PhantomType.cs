namespace Minigames.Match3
{
    /// <summary>
    /// In-level Boss enum
    /// </summary>
    public enum PhantomType
    {
        /// <summary>
        /// Standard is 0, so it is the default phantom.
        /// </summary>
        Standard, //halfBoss
        Spiky, //fullBoss
        Heavy
    }
}
