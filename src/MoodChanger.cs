using UnityEngine;

/// <summary>
/// Turns the scene's fog from its good colour to its bad colour over a given time, and back.
/// </summary>
public class MoodChanger : MonoBehaviour
{
	public Color goodFogColor = Color.gray;
	public Color badFogColor = Color.black;

	float _mood;
	float _target;
	float _speed;

	public void ChangeMood(float inTime, bool inChangeToBad)
	{
		_target = inChangeToBad ? 1f : 0f;
		_speed = inTime > 0f ? 1f / inTime : float.MaxValue;
	}

	public void ResetMood()
	{
		_mood = _target = 0f;
		RenderSettings.fogColor = goodFogColor;
	}

	void Update()
	{
		if (_mood == _target) return;
		_mood = Mathf.MoveTowards(_mood, _target, _speed * Time.deltaTime);
		RenderSettings.fogColor = Color.Lerp(goodFogColor, badFogColor, _mood);
	}
}
