/*
 * Drags a target by touch: a press records the touch's screen position, and each drag places the
 * target at that position plus an offset, with z set to 0 and its local position held within a
 * radius.
 */
using UnityEngine;

public class TouchHandler : MonoBehaviour
{
	public Camera cam;
	ClawGameManager gameManager;
	
	bool _gameStart;

	public Transform target;

	Vector3 userInitTouchPos;
	bool normalize;
	float deadZone;
	
	private Vector3 scale = Vector3.one;
	private float radius = 1f;
	private Vector3 position = Vector3.zero;
	
	void OnPress(bool inPressed) 
	{
		if(inPressed) 
		{
			userInitTouchPos = UICamera.lastTouchPosition;
		}
	}
	
	void OnDrag (Vector2 delta)
	{
		// The point at distance zero is the world point where the ray through the current touch
		// starts.
		Ray ray = cam.ScreenPointToRay(UICamera.lastTouchPosition);	
		float denom = 0f;
		Vector3 userInitTouchPos3d = ray.GetPoint(denom);
		
		Vector3 pos = userInitTouchPos3d - userInitTouchPos;
	
		if (pos.x != 0f || pos.y != 0f)
		{
			pos = target.InverseTransformDirection(pos);
			pos.Scale(scale);	
			pos = target.TransformDirection(pos);
			pos.z = 0f;
		}

		target.position = userInitTouchPos + pos;
		Vector3 newTargetPos = target.position;
		newTargetPos.z = 0;
		target.position = newTargetPos;
		
		float mag = target.localPosition.magnitude;
		// For example, a local position of (3, 4, 0) has magnitude 5 and is clamped to (0.6, 0.8,
		// 0).
		if (mag > radius)
		{
			target.localPosition = Vector3.ClampMagnitude(target.localPosition, radius);
		}

		position = target.localPosition;
		if (normalize)
		{

			position = position / radius * Mathf.InverseLerp(radius, deadZone, 1f);

		}
	}
}
