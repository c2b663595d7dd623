/*
 * Drives the player ball of the blast minigame through repeated aim-and-shoot turns. StartLevel,
 * Respawn and EndTurn each run GivePlayerControl, which resets the ball to a kinematic state with
 * its collider off, waits, then turns touch input back on. While touch is active and the ball is
 * still, MUpdate passes the aim drag to ActivateDragArrow, which on release calls Launch to fire
 * the ball with an impulse. FixedUpdate clamps speed, ends the turn once the ball stops, and eases
 * the ball to a halt below speed 1. Trigger hits report level completion or a respawn to the game
 * manager.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Player ball that is aimed by dragging and launched with an impulse. A turn ends when its speed
/// drops below 0.2 after it has gone faster than 5, or after a launch has moved it at 0.2 or more.
/// </summary>
public class PhantomBlastPlayer : MiniGameObject {
	
	PhantomBlastGameManager gameManager;
	
	SphereCollider sphereCollider;
	MeshRenderer meshRenderer;
	
	public float launchAngle;
	public float launchPower;
	
	public Rigidbody rbody;
	
	public bool launch = false;
	public bool hasLaunched = false;
	public bool touchActive = false;
	public bool aimingActive = false;
	
	public bool isRespawning = false;
	public bool inverseHorizontalAim = false;
	
	public Transform aimingArrow;
	public UISprite aimingSprite;
	public UISprite activateSprite;
	public DragAngleAndDistance aimControls;
	public DragAngleAndDistance cameraControls;
	
	public PhantomBlastAimReticle aimLine;
	
	public bool isAiming = false;
	public Transform aimingReticle;
	
	public float currentCamAimAngle;
	public float lastAimAngle;
	public float diffAimAngle;
	float lastDragPos;
	
	public bool isAdjustingCamera = false;
	
	public float minDragDistance;
	public float maxDragDistance;
	public float maxVelocity;
	
	public float minLaunchPower;
	public float maxLaunchPower;
	
	public Vector3 lastShotPosition;
	public Vector3 lastShotEulerAngles;
	
	public bool isMoving = false;
	
	bool slowDown;
	float slowDownPercentage;
	
	// Use this for initialization
	public override void MAwake () 
	{
		base.MAwake();
		
		gameManager = MiniGameBase.instance as PhantomBlastGameManager;
		
		rbody = GetComponent<Rigidbody>();
		
		sphereCollider = GetComponent<SphereCollider>();
		meshRenderer = GetComponent<MeshRenderer>();
		
		Reset();
	}
	
	public void Reset()
	{
		// Kinematic while aiming, so physics cannot move the ball until Launch clears it; the
		// collider stays off until GivePlayerControl enables it.
		rbody.isKinematic = true;
		
		hasLaunched = false;
		isRespawning = false;
		
		slowDown = false;
		isMoving = false;
		slowDownPercentage = 0;
		
		// TouchActive(false) ends with EnableAimReticle(false), so after Reset the camera-drag
		// control is left active while the aim control is off.
		TouchActive(false);
		EnableAimReticle(false);
		AimingControls(false);
		
		isAiming = false;
		aimingActive = false;
		
		sphereCollider.enabled = false;
		
		lastShotPosition = Vector3.zero;
		lastShotEulerAngles = Vector3.zero;
		transform.eulerAngles = Vector3.zero;
		currentCamAimAngle = 0;
		
		aimLine.Reset();
	}
	
	void OnTriggerEnter(Collider inCollider)
	{
		if(inCollider.tag == "Finish")
		{
			// Disabling the collider first stops further triggers from reaching the game manager
			// after the finish.
			sphereCollider.enabled = false;
			gameManager.LevelComplete();
		}
		else if(inCollider.tag == "Respawn" && !isRespawning)
		{
			// isRespawning blocks repeat Respawn calls while the ball stays in the zone; Reset
			// clears it.
			isRespawning = true;
			gameManager.Respawn();
		}
	}
	
	public void StartLevel()
	{
		StartCoroutine(GivePlayerControl(0.0f));
	}
	
	public void Respawn()
	{
		// The ball returns to the level start but keeps the yaw of its last shot until
		// GivePlayerControl zeroes it after the 1.5 second wait.
		PlacePlayer(gameManager.levelManager.currentLevel.startPosition.position, lastShotEulerAngles);
		StartCoroutine(GivePlayerControl(1.5f));
	}
	
	public void PlacePlayer(Vector3 inPos, Vector3 inAngle)
	{
		transform.position = inPos;
		transform.eulerAngles = inAngle;
	}

	IEnumerator GivePlayerControl(float inDelay)
	{
		// Resetting before the wait keeps the ball frozen and unaimable during the delay.
		Reset();
		
		yield return new WaitForSeconds(inDelay);
		
		transform.eulerAngles = Vector3.zero;
		
		sphereCollider.enabled = true;
		
		TouchActive(true);
		aimingSprite.gameObject.SetActive(true);
		
		aimingActive = true;
		
		// Draws the aim line at angle 0 and zero power until the first drag.
		aimLine.ProjectAimLine(0, 0);
	}
	
	public void EndTurn()
	{
		hasLaunched = false;
		isMoving = false;
		
		rbody.velocity = Vector3.zero;
		
		StartCoroutine(GivePlayerControl(0.5f));
	}
	
	public void FreezeYPosition(bool inMode)
	{
		if(inMode)
		{
			rbody.constraints = RigidbodyConstraints.FreezePositionY;
		}
		else
		{
			// None also clears any other constraint set on the rigidbody.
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
	
	public void TouchActive(bool inMode)
	{
		touchActive = inMode;
		
		aimControls.gameObject.SetActive(touchActive);
		cameraControls.gameObject.SetActive(touchActive);
		
		AimingControls(inMode);
		
		EnableAimReticle(inMode);
	}
	
	public void ActivateCameraControls()
	{
	}
	
	public void AimingControls(bool inMode)
	{
		aimControls.gameObject.SetActive(inMode);
		activateSprite.gameObject.SetActive(inMode);
	}
	
	public void EnableAimReticle(bool inMode)
	{
		// Toggles only the camera-drag control, opposite to inMode, so camera dragging is off
		// while an aim is shown.
		if(inMode)
		{
			cameraControls.gameObject.SetActive(false);
		}
		else
		{
			cameraControls.gameObject.SetActive(true);
		}
	}
	
	public void ActivateDragArrow(float inDragDistance)
	{
		activateSprite.gameObject.SetActive(true);
		
		// Drags shorter than minDragDistance hide the aim and never launch, even on release.
		if(inDragDistance < minDragDistance)
		{
			EnableAimReticle(false);
			
			aimLine.ProjectAimLine(0.0f, 0);
		}
		else
		{
			float launchBarDistance = inDragDistance;
			
			// The arrow turns by dragAngle - 180 on z, while the launch yaw is -dragAngle - 90: a
			// drag angle of 90 gives an arrow at -90 and a yaw of -180, before currentCamAimAngle
			// is added.
			float aimAngle = aimControls.dragAngle - 180f;
			float launchAngle = -aimControls.dragAngle - 90f;
			
			float currentLaunchAngle = currentCamAimAngle + launchAngle;
			
			EnableAimReticle(true);
			
			aimingArrow.eulerAngles = new Vector3(0,0, aimAngle);
			
			// Past maxDragDistance the sprite keeps the last width it was given.
			if(inDragDistance <= maxDragDistance)
			{
				aimingSprite.width = (int)aimControls.dragDistance;
			}
			
			if(launchBarDistance > maxDragDistance)
			{
				launchBarDistance = maxDragDistance;
			}
			
			// Power scales with the clamped drag: with maxDragDistance 100, a drag of 50 gives 0.5
			// * maxLaunchPower and a drag of 150 gives full power.
			float percent = launchBarDistance / maxDragDistance;
			
			aimLine.ProjectAimLine(currentLaunchAngle, percent);
			
			// Releasing the drag fires the shot; MUpdate calls this every frame, and Launch clears
			// aimingActive so the shot is taken once.
			if(!aimControls.buttonDown)
			{
				aimingSprite.gameObject.SetActive(false);
			
				Launch(currentLaunchAngle, percent * maxLaunchPower);
			}
		}
	}
	
	
	public void Launch(float inAngle, float inPower, bool AddToScore = true)
	{
		
		float newLaunchAngle = inAngle;
		
		launchAngle = newLaunchAngle;
		launchPower = inPower;
		
		transform.eulerAngles = Vector3.zero;
		// Only the yaw is set, so the impulse along forward stays horizontal.
		transform.eulerAngles = new Vector3(0, launchAngle, 0);
		
		lastShotPosition = transform.position;
		// Respawn reuses these stored angles.
		lastShotEulerAngles = transform.eulerAngles;
		
		
		rbody.isKinematic = false;
		
		// Y is frozen for 0.1 seconds while the impulse takes effect.
		StartCoroutine(StickToGround());
		
		rbody.AddForce(transform.forward * launchPower, ForceMode.Impulse);
		
		launch = true;
		isMoving = true;
		
		// Teleporter relaunches pass false so they do not count as a shot.
		if(AddToScore)
		{
			gameManager.shotCount ++;
		}
		
		aimControls.Reset();
		aimingActive = false;
		
		EnableAimReticle(false);
	}
	
	public void AddSpeed(float inAmount)
	{
		StartCoroutine(StickToGround());
		
		// Pushes along the current direction of travel; a ball at rest gets no push because its
		// normalized velocity is zero.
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
		// If a second slow-down starts while one runs, the first coroutine still clears slowDown
		// when its own time ends.
		slowDown = true;
		yield return new WaitForSeconds(inTime);
		slowDown = false;
	}
	
	public override void MUpdate()
	{
		base.MUpdate();
		
		if(touchActive)
		{
			// Holding the camera control takes precedence over aiming.
			isAdjustingCamera = cameraControls.buttonDown;
			
			if(isAdjustingCamera && cameraControls.isDragging)
			{
				ActivateCameraControls();
			}
			
			if(!isAdjustingCamera && aimingActive && !isMoving)
			{
				isAiming = aimControls.buttonDown;
				AimingControls(true);
				ActivateDragArrow(aimControls.dragDistance);
			}
			else
			{
				isAiming = false;
				EnableAimReticle(false);
				AimingControls(false);
			}
		}
	}
	
	void FixedUpdate()
	{
		if(gameManager != null)
		{
			// Clamped first, so every check below uses the capped speed.
			rbody.velocity = Vector3.ClampMagnitude(rbody.velocity, maxVelocity);
			
			float playerSpeed = rbody.velocity.magnitude;
			
			// hasLaunched is set once speed exceeds 5, or once a launched ball moves at 0.2 or more.
			// Until then, the stop check below cannot end a turn that has just started.
			if (playerSpeed > 5 || (launch && playerSpeed >= 0.2f))
	        {
				
				launch = false;
				hasLaunched = true;
			}
			
			if (playerSpeed < 0.2f && hasLaunched && !isRespawning && !gameManager.levelCompleted)
			{
				Dbg.Log("Object stopped!");
				EndTurn();
			}
			
			if(slowDown)
			{
				rbody.velocity *= slowDownPercentage;
			}
			
			if(!slowDown && hasLaunched)
			{
				// Below speed 1, a one second slow-down multiplies the velocity by 0.98 each
				// physics step; at 50 steps per second that leaves about 0.36 of the speed.
				if(playerSpeed < 1.0f)
				{
					SlowDownPlayer(0.98f, 1.0f);
				}
			}
		}
	}
}
