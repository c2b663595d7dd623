/*
 * Drives the pre-launch spinning launcher and fires the player from it. MStart registers the
 * launcher with the game manager, copies its tuning values and records the bucket's rest pose.
 * Each MUpdate then spins the bucket and gears while reeling the bucket in and out between random
 * targets. Spin speed rises the closer the bucket sits to the hub. Launch turns the current spin
 * into launch power and uses the rope angle as the launch direction, after AttachPlayer has
 * parented the player to the bucket.
 */
using UnityEngine;
using System.Collections;

public class LongShotLauncher : MiniGameObject
{
	LongShotGameManager gameManager;
	
	public Transform 	launchPoint;
	public Transform	attachPoint;
	/// <summary>
	/// Outermost reel distance, taken from the bucket's starting local y; the random reel targets
	/// are fractions of it.
	/// </summary>
	float 				xPosMax;
	
	bool				startLauncher = false;
	public LongShotHelperArmadillo helper;
	
	public Transform	bucketAttachPoint;
	public Transform	bucketRopes;
	public Transform	pullHandle;
	public Transform	pullRope;
	
	public Transform	topGear;
	public Transform	bottomGear;
	
	public float		minPosX;
	public float		maxPosX;
	
	public float		rotateXSpeed;
	public float		baseRotateSpeed;
	public float		maxRotateXSpeed;
	public float		reelSpeed;
	
	public float		launchBasePower;
	public float		launchPowerMax;
	public float		launchAngle;
	
	/// <summary>
	/// True while the bucket moves out toward maxPosX, false while it moves in toward minPosX.
	/// </summary>
	bool				reelOutward;
	float				startRotation;
	
	/// <summary>
	/// Pause before the reel direction flips; only counts down while PickNewDestination keeps being
	/// called at a target.
	/// </summary>
	float				delayTimer;
	bool				delayTimerSet;
	
	public float			ropeScaleMax;
	
	Vector3				bucketStartPos;
	Vector3				bucketRopeScale;
	Vector3				pullHandleStart;
	
	public bool			swingSFXPlayed;
	
	public override void MStart()
	{
		base.MStart();
		gameManager = (LongShotGameManager)LongShotGameManager.instance;
		gameManager.launcher	= this;
		
		baseRotateSpeed 		= gameManager.launcherBaseRotateSpeed;
		maxRotateXSpeed			= gameManager.launcherMaxRotateSpeed;
		reelSpeed				= gameManager.launcherReelSpeed;
		launchBasePower			= gameManager.launcherLaunchPowerBase;
		launchPowerMax			= gameManager.launcherLaunchPowerMax;
		
		// The bucket starts fully reeled out, so the first inward target is half that distance.
		xPosMax					= launchPoint.localPosition.y;
		maxPosX					= xPosMax;
		minPosX					= xPosMax/2;
		// Reference scale for the bucket ropes.
		ropeScaleMax			= bucketRopes.localScale.y;
		
		bucketStartPos			= launchPoint.localPosition;
		pullHandleStart			= pullHandle.position;
		
		// Must run after the rest positions above are captured, because ResetLauncher restores
		// them.
		ResetLauncher();
	}
	
	public void ResetLauncher()
	{
		startLauncher			= false;
		reelOutward				= false;
		delayTimerSet			= false;
		swingSFXPlayed			= false;
		launchPoint.localPosition = bucketStartPos;
		// Bucket and ropes get the same z angle so they stay aligned while MUpdate rotates both by
		// equal amounts.
		bucketAttachPoint.eulerAngles = new Vector3(0, 0, startRotation);
		bucketRopes.eulerAngles = new Vector3(0, 0, startRotation);
		
		pullRope.localScale		= Vector3.one;
		bucketRopes.localScale	= Vector3.one;
		pullHandle.position		= pullHandleStart;
		
		helper.SetIdle();
	}
	
	public void AttachPlayer()
	{
		gameManager.playerTrans.position 	= attachPoint.position;
		// Parenting makes the player ride the spinning bucket until Launch reparents it.
		gameManager.playerTrans.parent 		= attachPoint;
	}
	
	public void StartLauncher()
	{
		startLauncher = true;
		gameManager.PlayLoopingSound("1936");	
	}
	
	public void Launch()
	{
		// Power grows linearly with the hub-driven part of the spin, rotateXSpeed, and ignores
		// baseRotateSpeed. For example, with the bucket at half of maxPosX, rotateXSpeed is half
		// of maxRotateXSpeed, so power is launchPowerMax * 0.5 + launchBasePower.
		float power = launchPowerMax * (rotateXSpeed/maxRotateXSpeed)  + launchBasePower;
		Dbg.Log("Launch Power : " + power);
		Dbg.Log("Launch Angle : " + launchAngle);
		// The player is detached before launching so it no longer follows the bucket's rotation.
		gameManager.playerTrans.parent = gameManager.gameParent;
		gameManager.player.LaunchWithAngle(launchAngle,power);
		gameManager.StopLoopingSound();
		gameManager.PlaySound("1938");
		StartCoroutine(StopLauncher());
	}
	
	/// <summary>
	/// The launcher keeps spinning for 1.5 seconds after the player leaves, then stops and idles
	/// the helper.
	/// </summary>
	IEnumerator StopLauncher()
	{
		yield return new WaitForSeconds(1.5f);
		startLauncher = false;
		helper.SetIdle();		
	}
	
	void PickNewDestination()
	{
		// The first call at a target starts a random 0.15–0.30 second pause. Later calls count it
		// down by the frame time.
		if(!delayTimerSet)
		{
			delayTimerSet = true;
			delayTimer = Random.Range(0.15f,0.30f);
		}
		
		if(delayTimer <= 0.0f)
		{
			delayTimerSet	= false;
			
			// After reeling out, the next inward stop falls between 60% and 75% of xPosMax. After
			// reeling in, the next outward stop falls between 90% and 100% of it.
			if(reelOutward == true)
			{	
				minPosX = Random.Range(xPosMax * 0.6f,xPosMax * 0.75f);
				reelOutward = false;
			}
			else
			{
				maxPosX = Random.Range(xPosMax * 0.9f,xPosMax);	
				reelOutward = true;
			}
		}
		else
		{
			delayTimer -= Time.deltaTime;	
		}
		
		
	}
	
	public override void MUpdate()
	{
		base.MUpdate();
		
		// Animates only once StartLauncher has run and before the main game starts.
		if(startLauncher && !gameManager.gameStart)
		{
			float currentPosX = launchPoint.localPosition.y;
			// speedMod is 1 at the hub and 0 at maxPosX. Overshooting past maxPosX would make it
			// negative, so it is clamped to 0.
			float speedMod = 1 - (currentPosX/maxPosX);
			
			if(speedMod < 0)
			{
				speedMod = 0;	
			}
			
			rotateXSpeed = speedMod * maxRotateXSpeed;
			float rotateSpeed = rotateXSpeed + baseRotateSpeed;
			bucketAttachPoint.Rotate(0,0,-rotateSpeed * Time.deltaTime);
			bucketRopes.Rotate(0,0,-rotateSpeed * Time.deltaTime);
			// The gears turn at half the bucket speed and in opposite directions.
			topGear.Rotate(0,0,-rotateSpeed * .5f * Time.deltaTime);
			bottomGear.Rotate(0,0,rotateSpeed * .5f * Time.deltaTime);
			launchAngle = bucketRopes.eulerAngles.z;
			
			// The ropes stretch in proportion to the bucket's distance from the hub.
			float ropeScale = launchPoint.localPosition.y/maxPosX;
			bucketRopes.localScale = new Vector3(bucketRopes.localScale.x,ropeScale,bucketRopes.localScale.x);
			
			float ropeScaleX = -(pullHandleStart.x + pullHandle.localPosition.x - 0.200f);
			
			pullRope.localScale = new Vector3(ropeScaleX,pullRope.localScale.y,pullRope.localScale.z);
			
			// Acts as a latch: the swing sound plays once as the angle passes 330–359 degrees. It
			// is re-armed only after the angle wraps into 0–45 degrees, which gives one sound per
			// revolution.
			if(launchAngle < 359 && launchAngle > 330 && swingSFXPlayed == false)
			{
				swingSFXPlayed = true;
				gameManager.PlaySound("1914");
			}
			else if(launchAngle > 0 && launchAngle < 45 && swingSFXPlayed == true)
			{
				
				swingSFXPlayed = false;
			}
					
			if(reelOutward)
			{
				// Reeling out, y grows until it passes the outer target maxPosX; reeling in, y
				// shrinks until it drops below the inner target minPosX.
				if(currentPosX <= maxPosX)
				{
					launchPoint.localPosition = new Vector3(0,launchPoint.localPosition.y + reelSpeed * Time.deltaTime, 0);	
					pullHandle.localPosition = new Vector3(pullHandle.localPosition.x - reelSpeed * Time.deltaTime,pullHandle.localPosition.y,pullHandle.localPosition.z);
					helper.SetReelForward();
				}
				else
				{
					PickNewDestination();
				}
			}
			else
			{
				if(currentPosX >= minPosX)
				{
					launchPoint.localPosition = new Vector3(0,launchPoint.localPosition.y - reelSpeed * Time.deltaTime, 0);
					pullHandle.localPosition = new Vector3(pullHandle.localPosition.x + reelSpeed * Time.deltaTime,pullHandle.localPosition.y,pullHandle.localPosition.z);
					
					helper.SetReelBackward();
				}
				else
				{
					PickNewDestination();
				}
			}
		}
		
	}
	
}
