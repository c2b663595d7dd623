/*
 * Animates a door, a swinging sign or plain particle effects when the local avatar walks into this
 * object's trigger collider, and reverses the animation when the avatar leaves. Awake prepares the
 * tween or the effects according to type. The trigger callbacks route through WeAreClose and
 * OnTriggerExit, and the _weAreClose flag lets each enter act once until a matching exit. Doors
 * and signs share one NGUI rotation tween, whose onFinished callbacks chain the follow-up work:
 * hiding door effects after closing, or starting the endless sign swing after the first tock.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatedPath : MonoBehaviour
{
	public enum EType
	{
		DOOR,
		SIGN,
		NONE
	}
	
	/// <summary>
	/// Set on the first qualifying enter and cleared on exit, so repeated enter and stay callbacks
	/// do not restart the animation.
	/// </summary>
	bool _weAreClose = false;
	public EType type = EType.DOOR;
	float _stayTimeStep = 0;

	public ParticleSystem doorFX;

	[RootSelector("Start Sound", "AudioChartData", false)]
	public string startSoundID;
	
	[RootSelector("End Sound", "AudioChartData", false)]
	public string endSoundID;

	public TweenRotation tween;
	/// <summary>
	/// Door opening angle in degrees around the local y axis; OpenDoor always tweens from 0 to this
	/// value.
	/// </summary>
	public float doorRot = 30f;
	float doorRotSpeed = .5f;
	List<ParticleSystem> extraFX = new List<ParticleSystem>();

	/// <summary>
	/// Sign swing amplitude in degrees around z; SignLoop swings between plus and minus this value.
	/// </summary>
	float signTockRot = 5f;
	float signTockSpeed = .5f;
	EventDelegate _tweenSignEvent;
	EventDelegate _tweenDoorEvent;

	#region MonoBehaviour Functions

	void OnDrawGizmos()
	{
		BoxCollider boxCollider = base.GetComponent<Collider>() as BoxCollider;
		if (boxCollider != null)
		{
			Gizmos.color = new Color(0.4f, 0.4f, 1f, 0.4f);
			// Draws in the object's local space so the collider's center and size line up with its
			// rotation and scale; the matrix is reset afterwards so later gizmos are unaffected.
			Gizmos.matrix = Matrix4x4.TRS(base.transform.position, base.transform.rotation, base.transform.lossyScale);
			Gizmos.DrawCube(boxCollider.center, boxCollider.size);
			Gizmos.color = new Color(0.6f, 0.6f, 1f, 0.8f);
			Gizmos.DrawWireCube(boxCollider.center, boxCollider.size);
			Gizmos.matrix = Matrix4x4.identity;
		}
	}

	void Awake()
	{
		if (type == EType.SIGN)
		{
			SignSetup();
		}
		else if (type == EType.DOOR)
		{
			DoorSetup();
		}

		if (type == EType.NONE)
		{
			NoneSetup();
		}
	}

	void WeAreClose( Collider inCollider )
	{
		if (_weAreClose)
		{
			return;
		}
		
		// Only the local player's avatar counts, and only while it is walking in the world.
		if (Avatar_Local.instance != null
			&& inCollider.gameObject == Avatar_Local.instance.gameObject
			&& Avatar_Local.instance.Mover.State == ActorMoverState.MoveInWorld)
		{
			if (type == EType.DOOR)
			{
				OpenDoor(true);
				ToggleDoorFX(true);
			}
			
			if (type == EType.SIGN)
			{
				ToggleSignAnimation(true);
			}
			
			if (type == EType.NONE)
			{
				if (doorFX != null)
				{
					doorFX.enableEmission = true;
					for (int i = 0; i < extraFX.Count; ++i)
					{
						extraFX[i].enableEmission = true;
					}
				}
			}
			_weAreClose = true;
		}
	}

	void OnTriggerEnter( Collider inCollider )
	{
		WeAreClose ( inCollider );
	}
	
	void OnTriggerStay( Collider inCollider )
	{
		if (type == EType.DOOR)
		{
			return;
		}

		// Every stay callback in a step is checked, so the local avatar is found even when other
		// colliders are inside too.
		if (Time.time < _stayTimeStep)
		{
			return;
		}

		_stayTimeStep = Time.time;

		WeAreClose(inCollider);
	}

	void OnTriggerExit( Collider inCollider )
	{
		if (_weAreClose == false)
		{
			return;
		}

		if (inCollider.gameObject == Avatar_Local.instance.gameObject)
		{
			if ( type == EType.DOOR )
			{
				OpenDoor(false);
			}

			if ( type == EType.SIGN )
			{
				ToggleSignAnimation(false);
			}
			
			if (type == EType.NONE)
			{
				if (doorFX != null)
				{
					doorFX.enableEmission = false;
					for (int i = 0; i < extraFX.Count; ++i)
					{
						extraFX[i].enableEmission = false;
					}
				}
			}

			_weAreClose = false;
		}
	}
	#endregion

	#region Public Functions
	public void OpenDoor(bool In)
	{
		if (tween != null)
		{
			tween.from.y = 0f;
			tween.to.y = doorRot;
			tween.duration = doorRotSpeed;

			if (tween != null) 
			{
				if (In)
				{
					if (!string.IsNullOrEmpty(startSoundID))
					{
						SingletonManagerBase<AudioManager>.instance.PlaySound( startSoundID, this.transform.position, null, 0f, true, base.gameObject.GetComponent<AudioSource>() , null, true);
					}

					// Clears a pending close callback so that an interrupted close does not switch
					// the effects off after the door reopens.
					if (tween.onFinished.Count > 0)
					{
						tween.onFinished.RemoveRange(0, tween.onFinished.Count);
					}

					ToggleDoorFX(true);
					tween.Play(In);
				}

				if (!In)
				{
					if (!string.IsNullOrEmpty(endSoundID))
					{
						SingletonManagerBase<AudioManager>.instance.PlaySound( endSoundID, this.transform.position, null, 0f, true, base.gameObject.GetComponent<AudioSource>() , null, true);
					}

					tween.Play(In);
					// Added after Play so the effects are hidden once the closing tween finishes.
					tween.onFinished.Add(_tweenDoorEvent);
				}
			}
		}
	}
	#endregion

	#region Private Functions
	void ToggleDoorFX( bool In )
	{
		if (doorFX != null)
		{
			SharedUtils.SetActive(doorFX.gameObject, In);
		}
	}
	
	void ToggleSignAnimation( bool InBool)
	{	
		if (tween != null)
		{
			if ( InBool )
			{
				tween.style = UITweener.Style.Once;
				// When this first tock finishes, SignLoop takes over with a ping-pong swing.
				tween.onFinished.Add(_tweenSignEvent);
				
				tween.from.z = 0;
				tween.to.z = signTockRot;
				
				tween.ResetToBeginning();
				tween.PlayForward();
			}
			
			if ( !InBool )
			{
				// Euler angles come back in the range 0 to 360, so a slight negative tilt is
				// remapped: with signTockRot 5, 357 exceeds 355 and becomes -3, which lets the
				// tween return to 0 the short way.
				float cleanRotZ = tween.transform.localEulerAngles.z;
				if ( cleanRotZ > 360 - signTockRot )
				{
					cleanRotZ = (360 - cleanRotZ) * -1;
				}

				tween.style = UITweener.Style.Once;
				// Drops the SignLoop callback so the sign stops swinging after it settles.
				tween.onFinished.RemoveRange(0, tween.onFinished.Count);
				tween.from.z = cleanRotZ;
				tween.to.z = 0;
				tween.PlayForward();
				tween.ResetToBeginning();
			}
		}
	}

	public void SignLoop()
	{
		if (tween != null)
		{
			tween.from.z = signTockRot;
			tween.to.z = signTockRot * -1.0f;
			tween.style = UITweener.Style.PingPong;
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}

	void SignSetup()
	{
		if (tween != null)
		{
			tween.method = UITweener.Method.EaseInOut;
			tween.duration = signTockSpeed;
			_tweenSignEvent = new EventDelegate( this, "SignLoop");
		}
	}

	void DoorSetup()
	{
		if (tween != null)
		{
			// Keeps the tween from running on its own before the avatar arrives.
			tween.enabled = false;
			_tweenDoorEvent = new EventDelegate(this, "DisableDoorFX");
		}
		ToggleDoorFX(false);
	}

	void NoneSetup()
	{
		if (doorFX != null)
		{
			// The effect object stays active, and proximity only switches emission of it and of
			// its child particle systems on and off.
			SharedUtils.SetActive(doorFX.gameObject, true);

			doorFX.enableEmission = false;
			extraFX = doorFX.transform.GetAllChildParticleSystems();
			for (int i = 0; i < extraFX.Count; ++i)
			{
				extraFX[i].enableEmission = false;
			}
		}
	}
	
	void DisableDoorFX()
	{
		ToggleDoorFX(false);
	}
	#endregion
}
