using UnityEngine;

/// <summary>
/// Drag area that turns a target transform like a trackball and reports each turn through onTrackball.
/// </summary>
public class UI_Trackball : MonoBehaviour
{
	public Transform target;
	public float degreesPerPixel = 0.5f;
	public System.Action onTrackball;

	void OnDrag(Vector2 inDelta)
	{
		if (target == null) return;
		target.Rotate(inDelta.y * degreesPerPixel, -inDelta.x * degreesPerPixel, 0f, Space.World);
		if (onTrackball != null) onTrackball();
	}
}
