/// <summary>
/// Contexts for chart setup; the mover's Awake passes World.
/// </summary>
public enum ChartInitMode
{
	World, 
	Menu, 
	GameInit, 
	EditorOnly, 
}
