using UnityEngine;

/// <summary>
/// A spline placed in a level with the navigation cost chart that movers on it use.
/// </summary>
public class SplineInstance : MonoBehaviour
{
	public BezierSpline spline;
	[SerializeField] NavigationCostChart _navChart;

	public NavigationCostChart CurNavChart
	{
		get { return _navChart; }
	}
}
