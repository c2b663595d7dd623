/*
 * Each frame places this object over the player by mapping its world position to player-camera
 * viewport, then into UI-camera world space.
 */
using UnityEngine;

public class LongShotWorldToScreen : MonoBehaviour
{
	public Transform playerPos;
    public Camera playerCam;
	public Camera uiCam;
	
	private void Update ()
	{
        Vector3 point = playerCam.WorldToViewportPoint(playerPos.position);
        Vector3 point2 = uiCam.ViewportToWorldPoint(point);
        transform.position = point2;
    }
}
