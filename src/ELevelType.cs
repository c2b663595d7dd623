/// <summary>
/// Level kinds with explicit values stepping by ten from 0.
/// </summary>
[System.Serializable]
public enum ELevelType
{
	WORLD = 0, 
	MINIGAME = 10, 
	MENU_LOGIN = 20, 
	DEN = 30, 
	PARTY = 40, 
	EDITOR = 50, 
	TUTORIAL = 60
}
