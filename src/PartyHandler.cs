/// <summary>
/// Sends party list and join requests. Only the "sl" list reply is handled, and it is re-dispatched
/// as a bare "Network.sl" message that carries none of the reply's data.
/// </summary>
public class PartyHandler : XtHandlerBase
{
	public static void RequestList()
	{
		string[] data = new string[0];
		NetworkManager.MakeRequest("sl", data, true, false, true);
	}
	
	public static void RequestJoin(string inPartyDefID)
	{
		string[] data = { inPartyDefID };
		NetworkManager.MakeRequest("sj", data, true, false, true);
	}
	
	public override void HandleMessage(string[] inData)
	{
		switch (inData[0])
		{
			case "sl":
			{
				HandleList(inData);
				break;
			}
		}
	}
	
	private static void HandleList(string[] inData)
	{
		MessageDispatcher.SendMessage("Network.sl");
	}
}
