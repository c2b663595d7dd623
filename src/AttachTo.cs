/*
 * Snaps this object onto the target's position every frame, if assigned.
 */
using UnityEngine;

public class AttachTo : MonoBehaviour 
{
	public Transform target;
	
	void Update()
	{
		if(target)
			transform.position = target.position;
	}
}
