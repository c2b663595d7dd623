/*
 * Two spline enums: control point constraint modes and walker traversal modes.
 */
using UnityEngine;

#region BezierControlPointMode
public enum BezierControlPointMode 
{
	Free, 
	Aligned, 
	Mirrored
}
#endregion

#region BezierSplineWalkerMode
public enum BezierSplineWalkerMode 
{
	Once, 
	Loop, 
	PingPong
}
#endregion
