/// <summary>
/// Quest types sit at 1000 and above, far from the 0 to 70 room types. Quest_Staging is the next
/// value, 1001.
/// </summary>
[System.Serializable]
public enum RoomType
{
    World = 0, 
    MiniGame = 10,
    Den = 30,
    Party = 40,
    FFM = 60, // Facts for Minis
    Lobby = 70,

	// Quest
	Quest = 1000,
	Quest_Staging = 1001
}
