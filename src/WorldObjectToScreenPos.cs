/*
 * Each frame keeps this object over a target by mapping its world position through the game
 * camera's viewport into the UI camera's world space; with no target it stays put.
 */
using UnityEngine;

public class WorldObjectToScreenPos : MonoBehaviour {
	
	public Transform objPos;
	
	public Camera gameCam;
	public Camera uiCam;
	
	public void SetTargetObject(Transform inObject)
	{
		objPos = inObject;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(objPos != null)
		{
			Vector3 viewPos = gameCam.WorldToViewportPoint(objPos.position);
			// The viewport z, the target's distance from the game camera, is reused as the
			// distance from the UI camera.
			Vector3 uiPos = uiCam.ViewportToWorldPoint(viewPos);
			
			transform.position = uiPos;
		}
	}
}
