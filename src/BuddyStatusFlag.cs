/// <summary>
/// Buddy status change kinds: login is 1 and username change is 2.
/// </summary>
public enum BuddyStatusFlag
{
	LOGIN = 1, 
	USERNAME_CHANGE = 2, 
}
