// Plain stand-in for the maker's content-service sign-in (Fabrika): keeps the token, calls no server.
/// <summary>
/// Sign-in for the chart editing tools (SBDataServer). A login with a name and a password gives a token.
/// </summary>
public static class Fabrika
{
	public static string authToken { get; private set; }

	public static void login(string inUserName, string inPassword)
	{
		if (string.IsNullOrEmpty(inUserName) || string.IsNullOrEmpty(inPassword))
		{
			Dbg.LogError("Fabrika.login: user name and password are required");
			return;
		}
		authToken = System.Guid.NewGuid().ToString("N");
		Dbg.Log("Fabrika.login: signed in as " + inUserName);
	}
}
