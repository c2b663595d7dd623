/*
 * Sets this object's world Euler angles to rotateTo once, on Awake.
 */
using UnityEngine;

public class RotateOnAwake : MonoBehaviour {
	public Vector3 rotateTo;

	void Awake () {
		transform.eulerAngles = rotateTo;
	}
}
