/// <summary>
/// FakeServer is 0 and therefore the default, and RealServer is 1.
/// </summary>
public enum ServerMode
{
    FakeServer = 0,
    RealServer = 1
}
