using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A light volume placed in a level that tints actors inside its radius instead of real lighting.
/// </summary>
public class Actor_FakeLight : MonoBehaviour
{
	static readonly List<Actor_FakeLight> _lights = new List<Actor_FakeLight>();

	public Color color = Color.white;
	public float radius = 5f;
	public bool isAnimated;

	void OnEnable() { _lights.Add(this); }
	void OnDisable() { _lights.Remove(this); }

	/// <summary>
	/// White when no light reaches inPosition; otherwise the lights' colours weighted by closeness.
	/// outDynamic tells whether an animated light takes part.
	/// </summary>
	public static void GetColorsForPosition(Vector3 inPosition, out Color outColor, out bool outDynamic)
	{
		outColor = Color.white;
		outDynamic = false;
		Color sum = new Color(0, 0, 0, 0);
		float total = 0f;
		for (int i = 0; i < _lights.Count; i++)
		{
			Actor_FakeLight l = _lights[i];
			if (l.radius <= 0f) continue;
			float weight = 1f - Vector3.Distance(inPosition, l.transform.position) / l.radius;
			if (weight <= 0f) continue;
			sum += l.color * weight;
			total += weight;
			outDynamic |= l.isAnimated;
		}
		if (total > 0f) outColor = Color.Lerp(Color.white, sum * (1f / total), Mathf.Clamp01(total));
	}
}
