/*
 * Keeps this object over the player each frame by converting the player's world position to
 * player-camera viewport coordinates, then to UI-camera world space.
 */
using UnityEngine;

public class FingerDodgeWorldToScreen : MonoBehaviour
{
	public Transform playerPos;
	public Camera playerCam;
	public Camera uiCam;

	// Update is called once per frame
	void Update ()
	{
		Vector3 pos = playerCam.WorldToViewportPoint (playerPos.position);
		Vector3 relVector = uiCam.ViewportToWorldPoint (pos);
		transform.position = relVector;
	}
}
