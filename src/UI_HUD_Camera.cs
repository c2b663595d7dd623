using UnityEngine;

/// <summary>
/// A reference to UI_HUD_Camera
/// </summary>
public class UI_HUD_Camera : MonoBehaviour
{
	/// <summary>
	/// Static so any script can reach the HUD camera; it is null whenever no enabled UI_HUD_Camera
	/// exists.
	/// </summary>
	public static Camera cam;


	#region Mono

	private void OnEnable()
	{
		cam = GetComponent<Camera>();
	}

	private void OnDisable()
	{
		// Cleared on disable so callers never hold a camera from a disabled object.
		cam = null;
	}

	#endregion
}
