/*
 * Moves the player ball from this teleporter to an exit point and relaunches it. A player trigger
 * stores the ball's speed and stops it. StartTeleport waits startDelay, hides the mesh and starts
 * a timed move that MUpdate advances. On arrival the ball is placed at the exit, and LaunchPlayer,
 * after launchDelay, shows it and launches it. Reset then lets the teleporter fire again.
 */
using UnityEngine;
using System.Collections;


public class PhantomBlastTeleporter : MiniGameObject {
	
	PhantomBlastGameManager gameManager;
	
	public Transform teleportToLocation;
	
	bool hasCollided;
	float enterVelocity;
	
	public Transform parentTrans;
	
	public float teleportMinExitSpeed;
	
	public float teleportSpeed;
	
	
	public float startDelay;
	
	public float launchDelay;
	
	
	float totalDistance;
	float beginningTime;
	
	Vector3 startPos;
	Vector3 endPos;
	
	bool destReached;
	
	bool startTeleportMove;
	
	Transform teleportTrans;
	
	public override void MStart()
	{
		base.MStart();
		
		gameManager = MiniGameBase.instance as PhantomBlastGameManager;
		
		parentTrans = transform.parent;
		
		if(parentTrans != null)
		{
			teleportToLocation = parentTrans.GetComponent<PhantomBlastSpawnerHelper>().helperTrans;
		}
		else
		{
			Dbg.LogError("PhantomBlast: No Teleport End!!!");
		}
		
		startPos = transform.position;
		endPos = teleportToLocation.position;
		
		// Computed once here, so moving either end afterwards does not change the path.
		totalDistance = Vector3.Distance(startPos, endPos);
	}
	
	
	void Reset()
	{
		hasCollided = false;
		destReached = false;
		startTeleportMove = false;
	}
	
	void OnTriggerEnter(Collider inCollider)
	{
		if(inCollider.tag == "Player" && !hasCollided)
		{
			hasCollided = true;
			
			teleportTrans = inCollider.transform;
			// Read before StopMovement zeroes the velocity.
			enterVelocity = teleportTrans.GetComponent<Rigidbody>().velocity.magnitude;
			
			gameManager.player.StopMovement();
			
			StartCoroutine(StartTeleport());
		}
	}
	
	IEnumerator StartTeleport()
	{
		yield return new WaitForSeconds(startDelay);
		
		if(teleportToLocation != null)
		{
			gameManager.player.ToggleMesh(false);
			
			startTeleportMove = true;
			
			beginningTime = Time.time;
		}
		else
		{
			Dbg.Log("Teleport Location is Null!");
		}
	}
	
	IEnumerator LaunchPlayer()
	{
		yield return new WaitForSeconds(launchDelay);
		
		gameManager.player.ToggleMesh(true);
		
		teleportTrans.eulerAngles = Vector3.zero;
		// Exit yaw is 90 minus the exit point's local y angle: a local y of 30 gives 60.
		teleportTrans.Rotate(-0, -teleportToLocation.localEulerAngles.y + 90, 0);
		
		// A slow entry still leaves at teleportMinExitSpeed.
		if(enterVelocity < teleportMinExitSpeed)
		{
			enterVelocity = teleportMinExitSpeed;
		}
		
		gameManager.player.Launch(teleportTrans.eulerAngles.y, enterVelocity, false);
		
		Reset();
	}
	
	public override void MUpdate()
	{
		base.MUpdate();
		
		if(startTeleportMove)
		{
			float speed = teleportSpeed;
			float distCovered = (Time.time - beginningTime) * speed;
			// With totalDistance 20 and teleportSpeed 10, the ball is halfway after 1 second, and
			// it arrives once fracComplete passes 1 after 2 seconds.
			float fracComplete = distCovered / totalDistance;
			
			if(!destReached)
			{
				if(fracComplete <= 1)
				{
					// The path runs from the teleporter's own position, not from where the ball
					// entered.
					teleportTrans.position = Vector3.Lerp(startPos, endPos, fracComplete);
				}
				else
				{
					destReached = true;
					startTeleportMove = false;
					
					gameManager.player.PlacePlayer(teleportToLocation.position, teleportToLocation.eulerAngles);
					StartCoroutine(LaunchPlayer());
				}
			}
		}
	}
}
