/// <summary>
/// Debug switches, all off in a normal run.
/// </summary>
public static class GlobalToggles
{
	public static bool DebugDrawActorPaths = false;
}
