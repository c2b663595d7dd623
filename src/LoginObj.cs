using LitJson;

/// <summary>
/// The login parameters the server sent, handed to the "OnLogin" listeners on success.
/// </summary>
public class LoginObj
{
	public JsonData loginParams;

	public LoginObj(JsonData inLoginParams)
	{
		loginParams = inLoginParams;
	}
}
