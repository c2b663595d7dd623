/*
 * Spins the object around its Y axis at 100 degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	Vector3 angle;
	void Start()
	{
		angle = transform.eulerAngles;
	}

	void Update()
	{
		// The angle is kept in a field and grows each frame, rather than being read back from the
		// transform.
		angle.y += Time.deltaTime * 100;
		transform.eulerAngles = angle;
	}
}
