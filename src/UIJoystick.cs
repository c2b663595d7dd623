using UnityEngine;

/// <summary>
/// On-screen stick: while pressed and dragged, position holds the offset from its centre, each axis
/// in -1..1; released it returns to zero.
/// </summary>
public class UIJoystick : MonoBehaviour
{
	public float radius = 100f;
	public Vector2 position;

	Vector2 _drag;

	void OnPress(bool inPressed)
	{
		_drag = Vector2.zero;
		position = Vector2.zero;
	}

	void OnDrag(Vector2 inDelta)
	{
		_drag += inDelta;
		if (_drag.magnitude > radius) _drag = _drag.normalized * radius;
		position = radius > 0f ? _drag / radius : Vector2.zero;
	}
}
