using UnityEngine;

/// <summary>
/// Path smoothing settings of a walkable area, kept as an asset.
/// </summary>
public class NavigationCostChart : ScriptableObject
{
	public enum DebugNavTypes
	{
		Standard,
		TangentSpline
	}

	public DebugNavTypes _DebugNavType = DebugNavTypes.Standard;
}

public static class NavigationCostChartData
{
	public static NavigationCostChart instance;
}
