/// <summary>
/// Two communication channels: Chat at 0 and JAG at 1.
/// </summary>
public enum CommunicationMethod
{
	Chat, 
	JAG
}
