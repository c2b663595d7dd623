/// <summary>
/// Holds achievement IDs as string constants; the class carries no instance state.
/// </summary>
public class AchievementsDefDefines
{
	public const string PRESSTHEBUTTON = "26178";

	public const string PLACE10DENITEMS = "26179";

	public const string TEST = "25951";

	public AchievementsDefDefines()
	{
	}
}
