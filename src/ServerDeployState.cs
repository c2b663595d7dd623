/// <summary>
/// Deploy state: LIVE is 0 and the default, and RC is 1.
/// </summary>
public enum ServerDeployState
{
    LIVE = 0,
    RC = 1
}
