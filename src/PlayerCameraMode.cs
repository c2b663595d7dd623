/*
 * Camera modes are numbered 0 to 4, with Off set apart at 10.
 */
using UnityEngine;

public enum PlayerCameraMode {
    TargetLocalPlayer = 0,
    TargetTransform = 1,
    PanZoom = 2,
	GameControlled = 3,
	SmoothStop = 4,
    Off = 10
}
