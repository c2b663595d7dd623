using UnityEngine;

/// <summary>
/// Camera zoom driven by dragging vertically with the right mouse button, or by a two-finger pinch.
/// </summary>
public class PinchToZoomNGUI : MonoBehaviour {
	
	public float zoomScrollSpeed = 30;
	
	public PhantomBlastCameraFollow gameCam;
	
	public float zoomDelta;
	
	public float currentTouchDistance;
	public float? previousTouchDistance;
	
	public Vector2 multiTouchCenter;
	
	// Update is called once per frame
	void Update () {
		
		if(Input.GetMouseButton(1))
		{
			float rotationAmount = zoomScrollSpeed * (Input.GetAxis("Mouse Y") * 0.02f);
			
			gameCam.Zoom(rotationAmount);
		}
		
		if(Input.touchCount == 2)
		{
			Vector3 touch1 = Input.GetTouch(0).position;
			Vector3 touch2 = Input.GetTouch(1).position;
			
			currentTouchDistance = Vector2.Distance(touch1, touch2);
			
			multiTouchCenter = (touch1 + touch2) / 2;
			
			float touchDelta = 0f;
			
			// The first frame of a pinch only records the distance, so no jump is applied.
			if (previousTouchDistance == null)
			{
				previousTouchDistance = currentTouchDistance;
			}
			else
			{
				touchDelta = currentTouchDistance - (float)previousTouchDistance;
				previousTouchDistance = currentTouchDistance;
			}
			
			// Changes of 1 pixel or less set zoomDelta to 0, so the zoom does not keep going while
			// fingers hold still.
			if (Mathf.Abs(touchDelta) > 1)
			{
				// For example, fingers that spread 50 pixels in a frame give a zoom step of 1.
				zoomDelta = touchDelta * 0.02f;
				
				gameCam.isZooming = true;
			}
			else
			{
				zoomDelta = 0;
			}
			
			gameCam.Zoom(zoomDelta);
		}
		else // zero out delta
		{
			zoomDelta = 0;
			
			// Clearing the distance makes the next pinch start fresh instead of comparing against
			// an old gesture.
			previousTouchDistance = null;
			
			gameCam.isZooming = false;
		}
		
	}
}
