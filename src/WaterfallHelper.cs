using UnityEngine;

/// <summary>
/// Holds the extra camera that draws a level's waterfall; windows covering the world switch it off.
/// </summary>
public class WaterfallHelper : MonoBehaviour
{
	public static WaterfallHelper instance { get; private set; }

	public Camera waterfallCamera;

	void Awake() { instance = this; }
	void OnDestroy() { if (instance == this) instance = null; }

	public void EnableCamera() { if (waterfallCamera != null) waterfallCamera.enabled = true; }
	public void DisableCamera() { if (waterfallCamera != null) waterfallCamera.enabled = false; }
}
