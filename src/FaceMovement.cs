/*
 * Turns the object each frame to face the way it moved since the last frame, with upVector as up.
 */
using UnityEngine;

public class FaceMovement : MonoBehaviour 
{
	private Vector3 _lastPos;
	
	public Vector3 upVector = Vector3.up;
	
	void Start () 
	{
		_lastPos = transform.position;
	}

	void Update () 
	{
		Vector3 lookTarget = transform.position + (transform.position - _lastPos);
		transform.LookAt(lookTarget, upVector);
		_lastPos = transform.position;
	}
}
