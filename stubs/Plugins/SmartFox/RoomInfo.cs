// Replacement for the SmartFox client's room record as the game fills it from a join reply.
public class RoomInfo
{
	public int id;
	public string name;
	public int userCount;
	public int maxUsers;
	public int spectatorCount;
	public int maxSpectators;
	public bool isPrivate;
	public bool isMinigame;
	public bool isLimbo;
	public bool isTemp;
}
