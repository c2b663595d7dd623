/// <summary>
/// Chat modes for an account; NoChat is -1, the rest 0 to 2.
/// </summary>
[System.Serializable]
public enum AccountChatType
{
	NoChat = -1, 
	RestrictedBubble = 0, 
	Bubble = 1, 
	Restricted = 2
}
