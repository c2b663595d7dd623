using UnityEngine;

/// <summary>
/// One options set per camera context; minZoomLevel should not exceed maxZoomLevel or clamping
/// misbehaves.
/// </summary>
public class PlayerCameraOptions : MonoBehaviour
{
	public string		optionsName;
	public float 		minZoomLevel;
	public float 		maxZoomLevel;
	public float 		height;
	public float 		keyboardHeight;
	public float 		rotation;
	public float 		tilt;
	public float 		distance;
	public float 		minTilt;
	public float 		maxTilt;
}
