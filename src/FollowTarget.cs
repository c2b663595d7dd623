/*
 * Moves the object toward the target each frame by at most maxfollowSpeed units per second,
 * landing exactly on it once close enough.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour 
{
	public Transform target;
	public float maxfollowSpeed = 1;
	
	void Update() 
	{
		if(target != null) 
		{
			float followspeed = maxfollowSpeed * Time.deltaTime;
			Vector3 deltaVec = target.position - transform.position;
			
			if(deltaVec.magnitude > followspeed)
			{
				deltaVec = deltaVec.normalized * followspeed;
			}
			
			transform.position = transform.position + deltaVec;
		}
	}
}
