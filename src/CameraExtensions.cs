using UnityEngine;

// Game helper: layer visibility on a camera by layer name.
public static class CameraExtensions
{
	public static void LayerCullingHide(this Camera inCam, string inLayerName)
	{
		int layer = LayerMask.NameToLayer(inLayerName);
		if (layer >= 0) inCam.cullingMask &= ~(1 << layer);
	}
}
