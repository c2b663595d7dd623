using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chain of cubic Bezier curves (points: start, two controls, end, two controls, end, ...); Smooth turns
/// a polyline into a rounded path through the same points.
/// </summary>
public class BezierSpline : MonoBehaviour
{
	public const int SmoothStepsPerSegment = 8;

	public Vector3[] points = new Vector3[] { Vector3.zero, Vector3.right, Vector3.right * 2f, Vector3.right * 3f };

	public int CurveCount
	{
		get { return (points.Length - 1) / 3; }
	}

	/// <summary>
	/// World position at t in [0, 1] along the whole spline.
	/// </summary>
	public Vector3 GetPoint(float t)
	{
		int i;
		if (t >= 1f) { t = 1f; i = points.Length - 4; }
		else
		{
			t = Mathf.Clamp01(t) * CurveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		return transform.TransformPoint(Bezier(points[i], points[i + 1], points[i + 2], points[i + 3], t));
	}

	static Vector3 Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float u = 1f - t;
		return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
	}

	/// <summary>
	/// Controls sit a third of the way along each point's tangent (the line between its neighbours).
	/// </summary>
	public static Vector3[] Smooth(List<Vector3> inPoints)
	{
		if (inPoints == null || inPoints.Count < 3) return inPoints == null ? new Vector3[0] : inPoints.ToArray();
		List<Vector3> result = new List<Vector3>();
		for (int i = 0; i < inPoints.Count - 1; i++)
		{
			Vector3 p0 = inPoints[i], p3 = inPoints[i + 1];
			Vector3 t0 = (inPoints[Mathf.Min(i + 1, inPoints.Count - 1)] - inPoints[Mathf.Max(i - 1, 0)]) * 0.5f;
			Vector3 t1 = (inPoints[Mathf.Min(i + 2, inPoints.Count - 1)] - inPoints[i]) * 0.5f;
			Vector3 p1 = p0 + t0 / 3f, p2 = p3 - t1 / 3f;
			for (int s = 0; s < SmoothStepsPerSegment; s++)
				result.Add(Bezier(p0, p1, p2, p3, (float)s / SmoothStepsPerSegment));
		}
		result.Add(inPoints[inPoints.Count - 1]);
		return result.ToArray();
	}
}
