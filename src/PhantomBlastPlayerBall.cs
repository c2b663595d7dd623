/*
 * Player ball for a variant without aiming. StartLevel sets the level world rotating and, like
 * Respawn, runs GivePlayerControl, which resets the ball, waits, then enables its collider and
 * lets physics move it. MAwake registers the ball with the game manager as playerBall. Trigger
 * hits report level completion or a respawn, and during play FixedUpdate hands the transform's
 * pose to the rigidbody and records its velocity.
 */
using UnityEngine;
using System.Collections;

public class PhantomBlastPlayerBall : MiniGameObject {
	
	PhantomBlastGameManager gameManager;
	
	SphereCollider sphereCollider;
	MeshRenderer meshRenderer;
	public Rigidbody rbody;
	
	public bool isRespawning = false;
	public bool hasLaunched = false;
	
	public float maxVelocity;
	
	public bool isAiming = false;
	
	public Vector3 lastShotPosition;
	public Vector3 lastShotEulerAngles;
	
	public bool isMoving = false;
	
	bool slowDown;
	float slowDownPercentage;
	
	public LayerMask layersToHit;
	
	public bool isColliding = false;
	
	public float worldRotateSpeed;
	public float worldRotateMaxSpeed;
	
	public Vector3 lastPosition;
	public Vector3 moveDirection;
	
	// Use this for initialization
	public override void MAwake () 
	{
		base.MAwake();
		
		gameManager = MiniGameBase.instance as PhantomBlastGameManager;
		// The game manager instance must already be set when MAwake runs, or this line throws.
		gameManager.playerBall = this;
		
		rbody = GetComponent<Rigidbody>();
		
		sphereCollider = GetComponent<SphereCollider>();
		meshRenderer = GetComponent<MeshRenderer>();
		
		Reset();
	}
	
	public void StartPlayer()
	{
		// Lets physics move the ball without the reset or delay of GivePlayerControl.
		rbody.isKinematic = false;
	}
	
	public void Reset()
	{
		rbody.isKinematic = true;
		
		isRespawning = false;
		hasLaunched = false;
		isAiming = false;
		
		slowDown = false;
		isMoving = false;
		slowDownPercentage = 0;
		
		lastShotPosition = Vector3.zero;
		lastShotEulerAngles = Vector3.zero;
		transform.eulerAngles = Vector3.zero;
		
		lastPosition = Vector3.zero;
	}
	
	void OnTriggerEnter(Collider inCollider)
	{
		if(inCollider.tag == "Finish")
		{
			sphereCollider.enabled = false;
			gameManager.LevelComplete();
		}
		else if(inCollider.tag == "Respawn" && !isRespawning)
		{
			isRespawning = true;
			gameManager.Respawn();
		}
	}
	
	public void StartLevel()
	{
		gameManager.levelManager.currentLevel.RotateWorld(worldRotateSpeed,worldRotateMaxSpeed);
		
		StartCoroutine(GivePlayerControl(0.0f));
	}
	
	public void Respawn()
	{
		// Uses the stored last-shot pose, which Reset sets back to zero once GivePlayerControl
		// runs.
		PlacePlayer(lastShotPosition, lastShotEulerAngles);
		StartCoroutine(GivePlayerControl(1.5f));
	}
	
	public void PlacePlayer(Vector3 inPos, Vector3 inAngle)
	{
		transform.position = inPos;
		transform.eulerAngles = inAngle;
	}

	IEnumerator GivePlayerControl(float inDelay)
	{
		Reset();
		
		yield return new WaitForSeconds(inDelay);
		
		transform.eulerAngles = Vector3.zero;
		
		sphereCollider.enabled = true;
		
		// Here control means the ball is left to physics straight away, with no aiming step.
		rbody.isKinematic = false;
		
		isMoving = true;
	}
	
	public void FreezeYPosition(bool inMode)
	{
		if(inMode)
		{
			rbody.constraints = RigidbodyConstraints.FreezePositionY;
		}
		else
		{
			rbody.constraints = RigidbodyConstraints.None;
		}
	}
	
	public void ToggleMesh(bool inMode)
	{
		meshRenderer.enabled = inMode;
	}
	
	public void StopMovement()
	{
		hasLaunched = false;
		
		rbody.isKinematic = true;
		rbody.velocity = Vector3.zero;
	}
	
	public void AddSpeed(float inAmount)
	{
		StartCoroutine(StickToGround());
		
		rbody.AddForce(rbody.velocity.normalized * inAmount, ForceMode.Impulse);
	}
	
	IEnumerator StickToGround()
	{
		FreezeYPosition(true);
		yield return new WaitForSeconds(0.1f);
		FreezeYPosition(false);
	}
	
	public void SlowDownPlayer(float inPercent, float inTime)
	{
		slowDownPercentage = inPercent;
		StartCoroutine(SlowDownStop(inTime));
	}
	
	IEnumerator SlowDownStop(float inTime)
	{
		slowDown = true;
		yield return new WaitForSeconds(inTime);
		slowDown = false;
	}
	
	public override void MUpdate()
	{
		base.MUpdate();
		
	}
	
	void FixedUpdate()
	{
		if(gameManager != null)
		{
			if(gameManager.gameStart)
			{
				// Passing the current pose through MoveRotation and MovePosition keeps the
				// rigidbody in step with the transform; moveDirection then holds this step's
				// velocity.
				rbody.MoveRotation(transform.rotation);
				rbody.MovePosition(transform.position);
				
				moveDirection = rbody.velocity;
			}
		}
	}
}
