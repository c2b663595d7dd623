using UnityEngine;

/// <summary>
/// Layer numbers that the movers test against (the engine's layer table, by name).
/// </summary>
public static class Layers
{
	public static readonly int ID_AvatarColliders = LayerMask.NameToLayer("AvatarColliders");
	public static readonly int ID_Static = LayerMask.NameToLayer("Static");
	public static readonly int ID_StaticObstacle = LayerMask.NameToLayer("StaticObstacle");
	public static readonly int ID_StaticWalkable = LayerMask.NameToLayer("StaticWalkable");
}
