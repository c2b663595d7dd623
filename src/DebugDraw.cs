using UnityEngine;

/// <summary>
/// Debug shapes drawn with the engine's debug lines.
/// </summary>
public static class DebugDraw
{
	private const int Segments = 16;

	/// <summary>Three circles (one per axis plane) of the given radius.</summary>
	public static void Sphere(Vector3 inCenter, float inRadius, float inDuration, Color inColor)
	{
		for (int i = 0; i < Segments; i++)
		{
			float a0 = i * Mathf.PI * 2f / Segments;
			float a1 = (i + 1) * Mathf.PI * 2f / Segments;
			float c0 = Mathf.Cos(a0) * inRadius, s0 = Mathf.Sin(a0) * inRadius;
			float c1 = Mathf.Cos(a1) * inRadius, s1 = Mathf.Sin(a1) * inRadius;
			Debug.DrawLine(inCenter + new Vector3(c0, s0, 0f), inCenter + new Vector3(c1, s1, 0f), inColor, inDuration);
			Debug.DrawLine(inCenter + new Vector3(c0, 0f, s0), inCenter + new Vector3(c1, 0f, s1), inColor, inDuration);
			Debug.DrawLine(inCenter + new Vector3(0f, c0, s0), inCenter + new Vector3(0f, c1, s1), inColor, inDuration);
		}
	}
}
