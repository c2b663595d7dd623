/*
 * Spins its GameObject around all three local axes every frame, at `speed` degrees per second.
 */
using UnityEngine;

public class ActRotatorExample : MonoBehaviour
{

	[Range(1, 100)]
	public float speed = 5;

	void Update()
	{

		transform.Rotate(speed * Time.deltaTime,
						 speed * Time.deltaTime,
						 speed * Time.deltaTime);

	}
}
