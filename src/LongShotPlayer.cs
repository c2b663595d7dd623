/*
 * Drives the player's physics body and model through a run. MAwake registers with the game manager
 * and builds the model. The launch methods store a force that FixedUpdate applies once.
 * FixedUpdate then caps speed, sets parallax and wind volume, runs the trick meter and ends the
 * run when the body stops on the ground. The collision callbacks set isGrounded from objects whose
 * name contains "Terrain" and drive roll and bounce sounds and effects. SetJump, Crash and
 * ResetJump switch between the upright pose and the ball, and ResetPlayer returns all state to the
 * start pose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LongShotPlayer : MiniGameObject
{
	public bool canJump;
	public bool canCheat;
	
	private LongShotGameManager gameManager;
	public LongShotUIController uiController;
	public GameObject armadilloAsset;
	public RuntimeAnimatorController armadilloAnimator;
	private GameObject armadilloObj;
	
	public CircleCollider2D circleCollider;
	public GameObject armadillo;
	public GameObject armadilloBall;
	public Animator armadilloAnim;
	public Animation currentAnim;
	/// <summary>
	/// Animator speed saved at wake and by PausePlayer; it is put back on unpause and in
	/// ResetPlayer.
	/// </summary>
	private float currentAnimSpeed;
	public Rigidbody2D rbody;
	public float maxVelocityX;
	public float maxVelocityY;
	public float maxRotation;
	
	/// <summary>
	/// Set by the launch methods and cleared by FixedUpdate as soon as it applies the stored force,
	/// so each launch pushes the body a single time.
	/// </summary>
	private bool applyForce;
	public bool isGrounded;
	
	public bool rollSoundPlayed;
	public bool jumpSoundPlayed;
	public bool rollingStopSoundPlayed;
	
	/// <summary>
	/// Launch force held until the next physics step. A positive Y selects a fixed world-space
	/// force; otherwise X is applied along the body's facing.
	/// </summary>
	private float launchPowerX;
	private float launchPowerY;
	
	private Vector3 startPoint;
	private Vector3 startRotation;
	
	public bool sfxTrickBarAppear;
	public bool isJumping;
	public bool isCrashed;
	public bool isLaunching;
	private int jumpingChance;
	/// <summary>
	/// Seconds the current airborne trick has been held. It is compared against jumpBonusTime to
	/// fill the bar and award gems.
	/// </summary>
	public float jumpHoldTime;
	private float jumpBonusTime;
	private int jumpBonusCount;
	public GameObject jumpFillUI;
	public UISprite fillBar;
	
	private bool gameFail;
	
	public RuntimeAudioObject windLoop;
	public RuntimeAudioObject rollLoop;
	/// <summary>
	/// Volume the roll loop had when it was created; ToggleRollSFX restores this value after
	/// muting.
	/// </summary>
	private float rollLoopVolume;
	public RuntimeAudioObject trickMeterLoop;
	/// <summary>
	/// True while the trick meter loop counts as started. FixedUpdate starts the loop only when
	/// this is false and clears it whenever the meter stops.
	/// </summary>
	public bool meterCharge;
	
	/// <summary>
	/// Cycles 0, 1, 2 through ResetJump and picks Trick_A, Trick_B or Trick_C in SetArmadilloJump.
	/// </summary>
	private int currentTrickIndex;
	/// <summary>
	/// Index 0 is the crash effect and 1 to 7 follow the ground types in PlayBounceFX, so the list
	/// needs at least eight entries.
	/// </summary>
	public GameObject[] fxList;
	
	[RootSelectorAttribute("Roll SFX", "AudioChartData", false, false)]
    public string rollSFX;
	[RootSelectorAttribute("Dust Bounce SFX", "AudioChartData", false, false)]
    public string dustBounceSFX;
	
	public override void MAwake()
	{
		base.MAwake();
		
		// Registers this player with the game manager; TerrainSpawner reads playerTrans from it.
		gameManager = (LongShotGameManager)MiniGameBase.instance;
		gameManager.playerTrans = transform;
		gameManager.player = this;
		
		// Builds the model as a child at half scale, turned 90 degrees about Y. Its Armadillo and
		// Armadillo_Ball children are found by name, and the ball starts hidden.
		armadilloObj = (GameObject)GameObject.Instantiate(armadilloAsset, Vector3.zero, Quaternion.identity);
		armadilloObj.transform.parent = transform;
		armadilloObj.transform.localPosition = Vector3.zero;
		armadilloObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		armadilloObj.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		
		armadillo = armadilloObj.transform.FindChild("Armadillo").gameObject;
		armadilloBall = armadilloObj.transform.FindChild("Armadillo_Ball").gameObject;
		armadilloObj.GetComponent<Animator>().runtimeAnimatorController = armadilloAnimator;
		armadilloAnim = armadilloObj.GetComponent<Animator>();
		armadilloBall.SetActive(false);
		
		circleCollider = GetComponent<CircleCollider2D>();
		maxVelocityX = gameManager.playerMaxVelocityX;
		maxVelocityY = gameManager.playerMaxVelocityY;
		maxRotation = gameManager.playerMaxRotation;
		jumpBonusTime = gameManager.jumpBonusHoldTime;
		jumpBonusCount = gameManager.jumpBonusCount;
		
		rbody = GetComponent<Rigidbody2D>();
		
		// SetStart restores this captured start pose on every reset.
		startPoint = transform.position;
		startRotation = transform.eulerAngles;
		currentAnimSpeed = armadilloAnim.speed;
	}
	
	public void PausePlayer(bool inPause)
	{
		// Saves the running speed before freezing, so unpausing restores it.
		if (inPause)
		{
			currentAnimSpeed = armadilloAnim.speed;
			armadilloAnim.speed = 0f;
		}
		else
			armadilloAnim.speed = currentAnimSpeed;
	}

	/// <summary>
	/// Spawns a landing effect 0.25 to the right of the player at ground height. While crashed it
	/// uses the crash effect; otherwise it uses the effect for the current ground type and plays
	/// the dust sound. An unlisted ground type spawns nothing. The first bounce after a launch also
	/// turns the model into the ball.
	/// </summary>
	private void PlayBounceFX()
	{
		GameObject inSpawn = null;
		
		if (isLaunching)
		{
			SetArmadilloBall();
		}
		
		if (isCrashed)
		{
			inSpawn = fxList[0];
		}
		else
		{
			switch  (gameManager.currentGroundType)
			{
			case GroundType.ASH: 	inSpawn = fxList[1];
									break;
			case GroundType.DIRT: 	inSpawn = fxList[2];
									break;
			case GroundType.GRASS: 	inSpawn = fxList[3];
									break;
			case GroundType.ICE: 	inSpawn = fxList[4];
									break;
			case GroundType.ROCK: 	inSpawn = fxList[5];
									break;
			case GroundType.SAND: 	inSpawn = fxList[6];
									break;
			case GroundType.VOLCANO: inSpawn = fxList[7];
									break;
			default: break;
			}
			gameManager.PlaySound(dustBounceSFX);
		}
		
		if (inSpawn != null)
		{
			GameObject.Instantiate(inSpawn, new Vector3(transform.position.x + 0.25f, gameManager.groundLevel, transform.position.z), Quaternion.identity);
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		string otherCollider = coll.gameObject.name;
		
		if(otherCollider.Contains("Terrain"))
		{
			isGrounded = true;
		}
	}
	
	void OnCollisionStay2D(Collision2D coll)
	{
		string otherCollider = coll.gameObject.name;
		
		if(otherCollider.Contains("Terrain"))
		{
			isGrounded = true;
		}
		
		// The roll sounds advance one step per contact frame. Below 0.2 horizontal speed a
		// one-shot plays, once until LaunchWithPower or ResetPlayer clears rollSoundPlayed.
		// Otherwise the looping roll sound is created and its volume recorded, and after that a
		// muted loop is unmuted once speed exceeds 0.2.
		if (!gameFail)
		{
			if (rbody.velocity.x < 0.2f && !rollSoundPlayed)
			{
				rollSoundPlayed = true;
				gameManager.PlaySound("1937");
			}
			else
			if (rollLoop == null)
			{
				rollLoop = SingletonManagerBase<AudioManager>.instance.PlaySound(rollSFX, Vector3.zero, null, 0f, true);
				rollLoopVolume = rollLoop.audioDef.volume;
			}
			else
			if (rollLoop.audioDef.volume == 0f)
			{
				if (rbody.velocity.x > 0.2f)
				{
					ToggleRollSFX(true);
				}
			}
		}
	}
	
	void OnCollisionExit2D(Collision2D coll)
	{
		string otherCollider = coll.gameObject.name;
		
		if(otherCollider.Contains("Terrain"))
		{
			isGrounded = false;
		}
		
		// Leaving contact while rising faster than 0.1 above height 0.19 counts as a bounce.
		// Looping sounds stop, the crash or normal bounce sound plays with its effect, and the
		// roll loop is muted rather than destroyed, so OnCollisionStay can restore it.
		if (rbody.velocity.y > 0.1f)
		{
			if (transform.position.y > 0.19f)
			{
				gameManager.StopLoopingSound();
				if (isCrashed)
				{
					gameManager.PlaySound("17416");
				}
				else
				{
					gameManager.PlaySound("1989");
				}
				PlayBounceFX();
				
				if (rollLoop != null)
				if (rollLoop.audioDef.volume > 0f)
				{
					Dbg.Log("Roll Loop Stop: Collision Exit");
					ToggleRollSFX(false);
				}
			}
		}
	}
	
	public void SetStart()
	{
		transform.position = startPoint;
		transform.eulerAngles = startRotation;
		armadilloBall.SetActive(false);
		armadillo.SetActive(true);
		SetAnimationState("Pre_Start_Idle");
	}
	
	public void SetPlayerStart()
	{
		SetArmadillo();
		SetAnimationState("Start");
		gameManager.PlaySound("1907");
	}
	
	public void SetArmadillo()
	{
		armadilloBall.SetActive(false);
		armadillo.SetActive(true);
	}
	
	public void SetArmadilloJump()
	{
		SetArmadillo();
		
		// The trick shown rotates with currentTrickIndex. The jump sound plays once until
		// SetArmadilloBall clears jumpSoundPlayed.
		if (currentTrickIndex == 0)
		{
			SetAnimationState("Trick_A");
		}
		else
		if (currentTrickIndex == 1)
		{
			SetAnimationState("Trick_B");
		}
		else
		if (currentTrickIndex == 2)
		{
			SetAnimationState("Trick_C");
		}
		
		if (!jumpSoundPlayed)
		{
			jumpSoundPlayed = true;
			gameManager.PlaySound("1918");
		}
	}
	
	public void SetArmadilloBall()
	{
		jumpSoundPlayed = false;
		isJumping = false;
		isLaunching = false;
		// Unfreezing rotation lets the ball roll. The jump and launch flags are cleared, so
		// FixedUpdate stops the trick meter.
		rbody.constraints = RigidbodyConstraints2D.None;
		SharedUtils.SetActive(armadillo, false);
		SharedUtils.SetActive(armadilloBall, true);
		SetAnimationState("Ball_Idle");
	}
	
	public void SetArmadilloEnd()
	{
		isCrashed = false;
		transform.eulerAngles = Vector3.zero;
		SharedUtils.SetActive(armadilloBall, false);
		SharedUtils.SetActive(armadillo, true);
		SetAnimationState("Success_Intro");
		gameManager.PlaySound("1920");
	}
	
	/// <summary>
	/// Mutes or restores the roll loop by volume instead of stopping it. This is how
	/// OnCollisionStay tells a muted loop, at volume 0, from a missing one.
	/// </summary>
	public void ToggleRollSFX(bool inMode)
	{
		if (rollLoop != null)
		{
			if (inMode)
				rollLoop.audioDef.volume = rollLoopVolume;
			else
				rollLoop.audioDef.volume = 0f;
		}
		else
		{
			Dbg.Log("Roll Loop is NULL!");
		}
	}
	
	public void SetAnimationState(string inStateName)
	{
		// Blends over 0.25 seconds on layer 0, so state changes are never instant.
		armadilloAnim.CrossFade(inStateName, 0.25f, 0);
	}
	
	public void ResetPlayer()
	{
		applyForce = false;
		isGrounded = false;
		rollSoundPlayed = false;
		jumpSoundPlayed = false;
		isLaunching = false;
	
		// The body stays kinematic until LaunchWithAngle, so it holds the start pose.
		rbody.isKinematic = true;
		rbody.constraints = RigidbodyConstraints2D.None;
		armadilloAnim.speed = currentAnimSpeed;
		
		launchPowerX = 0f;
		launchPowerY = 0f;
		
		gameFail = false;
		
		sfxTrickBarAppear = false;
		jumpFillUI.SetActive(false);
		fillBar.fillAmount = 0f;
		jumpHoldTime = 0f;
		
		SetMaxVelocity(gameManager.playerMaxVelocityX, gameManager.playerMaxVelocityY);
		
		// Loops are stopped and nulled so the next run creates fresh ones; OnCollisionStay
		// recreates the roll loop when it finds null.
		if (windLoop != null)
		{
			windLoop.Stop(false);
			windLoop = null;
		}
		
		if (trickMeterLoop != null)
		{
			trickMeterLoop.Stop(false);
			trickMeterLoop = null;
		}
		
		if (rollLoop != null)
		{
			rollLoop.Stop(false);
			rollLoop = null;
		}
		
		// With meterCharge true, the trick meter loop starts only after the not-jumping or bonus
		// branch of FixedUpdate has cleared it.
		meterCharge = true;
		
		// ResetJump shows the ball and advances the trick index, and SetStart then replaces it
		// with the upright pre-start pose, so this order matters.
		ResetJump();
		SetStart();
	}
	
	/// <summary>
	/// Stores a world-space force for FixedUpdate to apply; an inPowerY above 0 selects that path
	/// there.
	/// </summary>
	public void LaunchWithPower(float inPowerX, float inPowerY)
	{
		launchPowerX = inPowerX;
		launchPowerY = inPowerY;
		applyForce = true;
		rollSoundPlayed = false;
	}
	
	public void LaunchWithAngle(float inAngle, float inPower)
	{
		windLoop = SingletonManagerBase<AudioManager>.instance.PlaySound("1939", Vector3.zero, null, 0f, true);
		
		float rot = 0f;
		float power = 500f;
		
		// Maps the toss angle to a body tilt and a power. Above 270 gives inPower at 45 degrees,
		// and 135 to 270 gives inPower at 60. 75 to 135 gives a fixed 350 at 360 degrees, and 0 to
		// 75 a fixed 425 at 45. An angle of 0 or below keeps power 500 with no tilt.
		if (inAngle > 270)
		{
			power = inPower;
			rot = 45f;
			Dbg.Log("TOSS ANGLE: " + inAngle + " POWER: " + power + " : Good!!!");
		}
		else
		if (inAngle > 135 && inAngle <= 270)
		{
			rot = 60f;
			power = inPower;
			Dbg.Log("TOSS ANGLE: " + inAngle + " POWER: " + power + " : Perfect!!!");
		}
		else
		if (inAngle > 75 && inAngle <= 135)
		{
			power *= 0.7f;
			rot = 360f;
			Dbg.Log("TOSS ANGLE: " + inAngle + " POWER: " + power + " : Ok!!!");
		}
		else
		if (inAngle > 0 && inAngle <= 75)
		{
			power *= 0.85f;
			rot = 45f;
			Dbg.Log("TOSS ANGLE: " + inAngle + " POWER: " + power + " : Decent!!!");
		}
		
		transform.eulerAngles = new Vector3(0f, 0f, rot);
		// A launchPowerY of 0 makes FixedUpdate push along the tilted facing, so the tilt sets the
		// launch direction.
		launchPowerX = power;
		launchPowerY = 0f;
		isLaunching = true;
		
		applyForce = true;
		// Turning off kinematic lets physics move the body on the next step.
		rbody.isKinematic = false;
	}
	
	public void SetLaunchAnim()
	{
		SetArmadillo();
		isJumping = false;
		
		// Random.Range with ints excludes 10, so values 0 to 5 pick Trick_B (six in ten) and 6 to
		// 9 pick Trick_C.
		int trickChance = UnityEngine.Random.Range(0, 10);
		if (trickChance <= 5)
		{
			SetAnimationState("Trick_B");
		}
		else
		if (trickChance > 5)
		{
			SetAnimationState("Trick_C");
		}
		
		if (!jumpSoundPlayed)
		{
			jumpSoundPlayed = true;
			gameManager.PlaySound("1918");
		}
		
		// Keeps the model upright and rotation-locked for the launch pose until SetArmadilloBall
		// frees rotation on the first bounce.
		rbody.constraints = RigidbodyConstraints2D.FreezeRotation;
		transform.eulerAngles = Vector3.zero;
	}
	
	public void SetMaxVelocity(float inX, float inY)
	{
		maxVelocityX = inX;
		maxVelocityY = inY;
	}
	
	/// <summary>
	/// Ends a stalled run: mutes rolling, hides the HUD, waits one second, freezes the body and
	/// reports failure.
	/// </summary>
	private IEnumerator ArmadilloStopped()
	{
		if (rollLoop != null)
		{
			Dbg.Log("Roll Loop Stop: Armadillo Stopped");
			ToggleRollSFX(false);
		}
		
		gameManager.PlaySound("17630");
		gameManager.ToggleHUD(false);
		yield return new WaitForSeconds(1f);
		rbody.isKinematic = true;
		gameManager.GameOver(MiniGameBase.EWinCondition.FAILURE);
	}
	
	public void ResetJump()
	{
		SetArmadilloBall();
		isJumping = false;
		isLaunching = false;
		rbody.constraints = RigidbodyConstraints2D.None;
		jumpHoldTime = 0f;
		
		// Advances the trick cycle from 0 to 1 to 2, then back to 0.
		currentTrickIndex++;
		if (currentTrickIndex > 2)
		{
			currentTrickIndex = 0;
		}
	}
	
	/// <summary>
	/// Handles press and release input while not crashed or failed. In the air, a press shows the
	/// upright trick pose locked at zero rotation, and a release returns to the ball with a sound.
	/// On the ground the model becomes the ball. During a launch, releases and ground contact leave
	/// the launch pose alone.
	/// </summary>
	public void SetJump(bool inSet)
	{
		if (!isCrashed && !gameFail)
		{
			if (!isGrounded)
			{
				if (inSet)
				{
					isLaunching = false;
					SetArmadilloJump();
					isJumping = true;
					rbody.constraints = RigidbodyConstraints2D.FreezeRotation;
					transform.eulerAngles = Vector3.zero;
				}
				else
				{
					if (!isLaunching)
					{
						ResetJump();
						gameManager.PlaySound("1916");
					}
				}
			}
			else
			{
				if (!isLaunching)
				{
					SetArmadilloBall();
					rbody.constraints = RigidbodyConstraints2D.None;
				}
			}
		}
	}
	
	public void Crash()
	{
		Dbg.Log("Crash!");
		
		jumpFillUI.SetActive(false);
		fillBar.fillAmount = 0f;
		
		// Slows horizontal speed by crashDecelerateX, never below zero. At 8 with a deceleration
		// of 3 the speed becomes 5; at 2 it becomes 0.
		float leftVel = rbody.velocity.x - gameManager.crashDecelerateX;
		// Keeps the share of vertical speed left after subtracting crashDecelerateY, clamped 0 to
		// 1. At vy -10 and decel 4: (10-4)/10 = 0.6, so vy becomes -6. When vy is exactly 0 the
		// division is skipped and the share is 0.
		float percentOfDown = rbody.velocity.y != 0f ? Mathf.Clamp01((Mathf.Abs(rbody.velocity.y) - gameManager.crashDecelerateY) / Mathf.Abs(rbody.velocity.y)) : 0f;
		float downVel = rbody.velocity.y * percentOfDown;
		
		if (leftVel < 0f)
		{
			leftVel = 0f;
		}
		
		rbody.velocity = new Vector2(leftVel, downVel);
		
		isCrashed = true;
		StartCoroutine(ArmadilloCrash());
		
		uiController.StuntFail();
	}
	
	/// <summary>
	/// Shows the crash pose for two seconds, then returns to the ball unless the run has already
	/// failed. isCrashed blocks SetJump and the trick meter until then.
	/// </summary>
	private IEnumerator ArmadilloCrash()
	{
		SetArmadillo();
		SetAnimationState("Crash");
		yield return new WaitForSeconds(2f);
		if (!gameFail)
		{
			ResetJump();
		}
		isCrashed = false;
	}
	
	public void FixedUpdate()
	{
		if (applyForce)
		{
			applyForce = false;
			
			// A positive Y means the fixed world force from LaunchWithPower; otherwise the force
			// follows transform.right, which LaunchWithAngle tilted.
			if (launchPowerY > 0f)
			{
				rbody.AddForce(new Vector2(launchPowerX, launchPowerY));
			}
			else
			{
				rbody.AddForce(transform.right * launchPowerX);
			}
			
			// The spin opposes the push: a launch power of 500 adds a torque of -125.
			rbody.AddTorque(-launchPowerX * 0.25f);
			
			if (isLaunching)
			{
				SetLaunchAnim();
			}	
		}
		
		if (gameManager != null)
		if (gameManager.gameStart)
		if (rbody != null)
		{
			// Wind volume scales with horizontal speed relative to the cap: at half of
			// maxVelocityX it is 0.5.
			windLoop.audioDef.volume = rbody.velocity.x / maxVelocityX;
			
			// Stopping on the ground ends the run. This branch repeats every step, and gameFail
			// makes the failure sequence start only once.
			if (rbody.velocity.x <= 0.05f && isGrounded)
			{
				rbody.velocity = new Vector2(0.0f, 0.0f);
				if (gameManager.isMusicPlaying)
				{
					gameManager.StopMusic();
				}
				
				if (!gameFail)
				{
					gameFail = true;
					SetArmadilloBall();
					StartCoroutine(ArmadilloStopped());
				}
			}
			else
			if (rbody.velocity.x < 3f)
			{
				// Below 3 horizontal speed the backgrounds stop scrolling and spin decays by a
				// tenth per step. A body sinking below 0.20 is lifted back to a fixed height.
				gameManager.bgParallax.SetParallaxSpeed(0f);
				LongShotGroundSet.SetParallax(false);
				rbody.angularVelocity *= 0.9f;
				
				if (transform.position.y < 0.20f)
				{
					transform.position = new Vector3(transform.position.x, 0.1381986f, transform.position.z);
				}
			}
			else
			{
				// Scrolling speed is a hundredth of horizontal speed: 10 gives 0.1.
				gameManager.bgParallax.SetParallaxSpeed(rbody.velocity.x * 0.01f);
				LongShotGroundSet.SetParallax(true);
			}
			
			if (rbody.velocity.x > 0.1)
			{
				if (isJumping && !isCrashed && !gameFail)
				{
					SharedUtils.SetActiveUI(jumpFillUI, true);
					
					if (sfxTrickBarAppear == false)
					{
						sfxTrickBarAppear = true;
						gameManager.PlaySound("17415");
					}
					
					// The bar fills over jumpBonusTime: with a bonus time of 2, one second held
					// shows 0.5.
					jumpHoldTime += Time.deltaTime;
				
					fillBar.fillAmount = jumpHoldTime / jumpBonusTime;
					
					if (!meterCharge)
					{
						meterCharge = true;
						trickMeterLoop = SingletonManagerBase<AudioManager>.instance.PlaySound("17419", Vector3.zero, null, 0f, true);
					}
				
					// Holding past jumpBonusTime awards jumpBonusCount gems and restarts the
					// count, so a long hold can earn several bonuses.
					if (jumpHoldTime > jumpBonusTime)
					{
						jumpHoldTime = 0f;
						fillBar.fillAmount = 0f;
						gameManager.GivePlayerBonusGem(jumpBonusCount);
						uiController.SetTrickGemBonus(jumpBonusCount);
						uiController.StuntSucceed();
						gameManager.PlaySound("17418");
				
						if (trickMeterLoop != null)
						{
							trickMeterLoop.Stop(false);
						}
						meterCharge = false;
					}
				
					// Touching the ground while still in the trick pose counts as a crash.
					if (isGrounded)
					{
						if (trickMeterLoop != null)
						{
							trickMeterLoop.Stop(false);
						}
						meterCharge = false;
						Crash();
					}
				}
				else
				{
					// When not in a trick, this hides the bar, plays the closing sound if the bar
					// was shown, and stops the meter loop.
					SharedUtils.SetActiveUI(jumpFillUI, false);
					
					if (sfxTrickBarAppear)
					{
						gameManager.PlaySound("17417");
					}
					sfxTrickBarAppear = false;
					
					if (trickMeterLoop != null)
					{
						trickMeterLoop.Stop(false);
					}
					meterCharge = false;
				}
			}
			
			// Caps horizontal speed and upward speed only; falling speed is not capped here.
			if (rbody.velocity.x > maxVelocityX)
			{
				rbody.velocity = new Vector2(maxVelocityX, rbody.velocity.y);
			}
			
			if (rbody.velocity.y > maxVelocityY)
			{
				rbody.velocity = new Vector2(rbody.velocity.x, maxVelocityY);
			}
			
			// Holds angular velocity at or above maxRotation.
			if (rbody.angularVelocity < maxRotation)
			{
				rbody.angularVelocity = maxRotation;
			}
			
			// If the ball's bottom dips below the edge collider height, the ball is placed at a
			// height equal to its radius. Its downward speed is then reflected at 90 percent, so
			// -5 becomes 4.5.
			if (transform.position.y - circleCollider.radius < gameManager.edgeColliderYPos)
			{
				transform.position = new Vector3(transform.position.x, circleCollider.radius, transform.position.z);
				if (rbody.velocity.y < 0f)
					rbody.velocity = new Vector2(rbody.velocity.x, rbody.velocity.y * -0.9f);
				isGrounded = false;
			}
		}
	}

}
