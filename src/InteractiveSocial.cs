/*
 * Runs a group social event: a trigger volume tracks the actors inside it, and when enough of them
 * play one of the configured action animations, the linked scene objects are toggled, animated and
 * given particles and sounds, then restored once the group breaks up. MAwake records each linked
 * object's starting active state and turns action IDs into animation names. MUpdate counts
 * matching actors each frame and calls StartEventDriver or StopEventDriver, which call StartEvent
 * or StopEvent for the objects. Coroutines that wait out clip, animator and particle durations
 * move eventState between states and share the objectsWithTimer counter of pending waits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[RequireComponent(typeof(Collider))]
public class InteractiveSocial : Interactive {

	[HideInInspector]
	public GameObject[] socialEvents;
	/// <summary>
	/// Objects the event drives. Only entries that are GameObjects get animated, toggled or
	/// restored; the as-casts below skip other entries.
	/// </summary>
	public Object[] socialObjects;
	[Tooltip("How many people need to be doing the action")]
	public int socialCount;
    [Tooltip("Make any avatar or object with correct shader looks like your avatar")]
    public bool lookLikeMe;
    
    public AnimationClip legacyAnimationClip_Start;
	public AnimationClip legacyAnimationClip_Loop;
	public AnimationClip legacyAnimationClip_End;

	[Tooltip("Used when the social event gets canceled while in mid animation, to terminate the animation? (often causing a snapping effect), or to let the animation continue until the end of it's cycle")]
	public bool forceFinishAnimation;
	
	public PlaySound legacyAnimationSound_Start;
	public PlaySound legacyAnimationSound_Loop;
	public PlaySound legacyAnimationSound_End;
	
	[Tooltip("Used to make objects that are on, stay on when they are done (e.g. Mira statue in Jamaa - should not be checked)")]
	public bool toggleObjects = true;	
	
	public enum EEventSelection
	{
		ALL,
		RANDOM,
	};
		
	/// <summary>
	/// ALL starts every social object together. RANDOM starts one, avoiding the last pick when
	/// there are at least two.
	/// </summary>
	public EEventSelection eventSelection;
	
	public enum EventState
	{
		START,
		LOOP,
		END,
		STOPPED,
	};
	
    [Serializable]
    public class Socials
    {
        [RootSelector("Social ID", "AvatarActionChartData", false, false)]
        public string socialID = "Dance";
    }

    //		Social settings
    public Socials[] socialActions = null;
	
	/// <summary>
	/// Shared by the coroutines of every object: START after StartEvent, LOOP once the start clip
	/// ends, END when a stop comes mid-loop, STOPPED once restoration happens.
	/// </summary>
	public EventState eventState = EventState.STOPPED;
	private bool            _updateEvents;
	
	/// <summary>
	/// Actors currently inside the trigger. Entries that compare to null are skipped in MUpdate.
	/// </summary>
	private List<Actor> _actors = new List<Actor>();
	/// <summary>
	/// Lower-cased animation names resolved from socialActions in MAwake. Each is compared with an
	/// actor's lower-cased currentAnim.
	/// </summary>
	private List<string> actionAnim = new List<string>();
	
	private int _rndIdx;
	
	/// <summary>
	/// Count from the previous frame, so MUpdate can catch the frame where the count falls from at
	/// or above socialCount to below it.
	/// </summary>
	int lastFrameSocialActions;
	
	int socialActionCount;
	
	/// <summary>
	/// Active-in-hierarchy state of each GameObject social object at MAwake. Every restore path
	/// resets objects to these values.
	/// </summary>
	Dictionary<GameObject, bool> initialStateDictionary;
	
	/// <summary>
	/// Number of animation, animator and particle waits still pending. WaitForParticleTime, and
	/// SetSocialObjectsToOriginal in force-finish mode, restore only once it reaches zero.
	/// </summary>
	int objectsWithTimer;
	
	/// <summary>
	/// Object started by the previous RANDOM pick, kept so the same one is not picked twice in a
	/// row.
	/// </summary>
	Object lastRandomObject;

	public override void MAwake()
	{
		base.MAwake();
		initialStateDictionary = new Dictionary<GameObject, bool>();
		
		// This only logs; the component keeps running.
		if (!gameObject.GetComponent<Collider>().isTrigger)
		{
			Dbg.LogError( gameObject.name  +" is setup with a collider. It needs its trigger set to true");
		}
		
		// With nothing to drive, the whole GameObject is deactivated and the rest of setup is
		// skipped.
		if((socialObjects == null || socialObjects.Length == 0))
		{	
                Dbg.LogWarning(gameObject.name + " is being disabled. Social objects not linked.");
                SharedUtils.SetActive(gameObject, false);
            return;
		}
		
		// Each GameObject entry becomes a dictionary key, so a GameObject listed twice makes Add
		// throw. StartEvent, StopEvent and the restore paths index this dictionary, so they need
		// every GameObject entry present.
		for(int i = 0; i < socialObjects.Length; i++)
		{
			GameObject go = socialObjects[i] as GameObject;
			if(go != null)
				initialStateDictionary.Add(go, go.activeInHierarchy);
		}
		
		for(int i = 0; i < socialActions.Length; i++)
		{
			string socialID = socialActions[i].socialID;
			
			AvatarActionDef actionDef = ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetDefWithDefID(socialID, true);
			
			if(actionDef == null)
			{
				// A missing def is logged and skipped, so actionAnim can hold fewer names than
				// socialActions has entries.
				Dbg.LogError("actionDef is NULL");
				continue;
			}
			
			actionAnim.Add( actionDef.animationName.ToLower() );
		}	
	}
	
	private void OnTriggerEnter(Collider inCollider)
	{
		Actor actor = inCollider.gameObject.GetComponent<Actor>();
		if (actor != null)
		{
			// Added without a duplicate check, unlike in OnTriggerStay. OnTriggerExit removes one
			// occurrence per exit.
			_actors.Add(actor);
		}
	}
	
	private void OnTriggerExit(Collider inCollider)
	{
		Actor actor = inCollider.gameObject.GetComponent<Actor>();
		if (actor != null)
		{
			_actors.Remove(actor);
		}
	}
	
	float _stayTimeStep;
	
	   //  This is a hack, but OnTriggerEnter on the socail collider is not firing when the actor
        //  is already in the collider, and is doing an action that matches/
        private void OnTriggerStay(Collider inCollider)
        {
            // Every stay callback in a frame is handled, so each actor already inside is added;
            // the Contains check keeps an actor from being listed twice.
            if (Time.time < _stayTimeStep)
            {
                return;
            }

            _stayTimeStep = Time.time;

            Actor actor = inCollider.gameObject.GetComponent<Actor>();
            if (actor != null && _actors.Contains(actor) == false)
            {
                _actors.Add(actor);
            }

			_stayTimeStep = Time.time;
        }
	
	public override void MUpdate()
	{
		base.MUpdate();
		
		socialActionCount = 0;
		string actorsInSocialEvent = string.Empty;
		
		// This counts actor/action pairs rather than actors: an actor whose animation equals two
		// entries of actionAnim adds 2.
		for (int i = 0; i < _actors.Count; i++)
		{		
				Actor actor = _actors[i];
				if (actor == null)
				{
					continue;
				}
				
				for(int j = 0; j < actionAnim.Count; j ++)
				{
					
					if(actor.currentAnim.ToLower() == actionAnim[j])
					{
						actorsInSocialEvent += actor.gameObject.name;
						socialActionCount++;
					}
				}
		}

		// While looping, any frame below the threshold asks for a stop.
		if(socialActionCount < socialCount && eventState == EventState.LOOP)
		{
			StopEventDriver();
		}
		
		// Catches the drop in any other state. For example, with socialCount 2, last frame 2 and
		// this frame 1, the event stops even during START.
		if(socialActionCount < lastFrameSocialActions && socialActionCount < socialCount && lastFrameSocialActions >= socialCount)
		{
			StopEventDriver();
		}
		
		// Starts only from STOPPED, so a running or ending event is not restarted until its
		// coroutines set STOPPED.
		if(socialActionCount >= (socialCount) && eventState == EventState.STOPPED)
				StartEventDriver();
		
		lastFrameSocialActions = socialActionCount;
	}
	
	/// <summary>
	/// StopEvent is called once per social object. In LOOP the first call only switches to END, and
	/// later calls then run with END.
	/// </summary>
	private void StopEventDriver()
	{
		for(int i = 0; i < socialObjects.Length; i++)
			StopEvent(socialObjects[i]);
	}
	
	private void StartEventDriver()
	{
		if(eventSelection == EEventSelection.RANDOM)
		{
			// Without force-finish, every GameObject is hidden first so only the chosen one can
			// end up shown, and the pending-wait counter is cleared.
			if(!forceFinishAnimation)
			{
				for(int i = 0; i < socialObjects.Length; i++)
				{
					GameObject go = socialObjects[i] as GameObject;
					
					objectsWithTimer = 0;
					
					if(go != null)
						SharedUtils.SetActive(go.transform, false);
				}
			}
			
			// The draw is repeated until it differs from lastRandomObject, giving up after 1000
			// retries. A list with one object is accepted after a single retry.
			_rndIdx = SharedUtils.Randomize(0, socialObjects.Length - 1);
			
			int testCount = 0;
			while(lastRandomObject == socialObjects[_rndIdx])
			{
				_rndIdx = SharedUtils.Randomize(0, socialObjects.Length - 1);
				
				testCount ++;
				
				if(testCount > 1000 || socialObjects.Length < 2)
					break;
			}
		
			GameObject chosen = socialObjects[_rndIdx] as GameObject;
			// With toggling off, the hidden choice is switched back on here, because StartEvent
			// will not change its active state.
			if(!forceFinishAnimation && !toggleObjects && chosen != null)
				SharedUtils.SetActive(chosen.transform, true);
			
			// The pick is remembered before it starts, for the repeat check on the next start.
			StartEvent(lastRandomObject = socialObjects[_rndIdx]);
		}
		else
			for(int i = 0; i < socialObjects.Length; i++)
			{
				StartEvent( socialObjects[i]);
			}
	}
	
	
	private void StopEvent(Object inObject)
	{
		GameObject go = inObject as GameObject;
		
		// A looping event is only marked END. The WaitForAnimationTime coroutine then plays the
		// end clip on its next wake, so stopping from LOOP never reaches the code below.
		if(eventState == EventState.LOOP)
		{
			eventState = EventState.END;
			return;
		}
		
		// Immediate stop: every social object is handled here, not only inObject, and the method
		// returns before the per-object code.
		if(!forceFinishAnimation)
		{
			eventState = EventState.STOPPED;
							
				for(int i = 0; i < socialObjects.Length; i++)
				{
					GameObject go1 = socialObjects[i] as GameObject;
					if(go1 == null)
						continue;
					
					List<Animation> animations = go1.transform.GetAllChildAnimations();
					foreach(Animation anim1 in animations)
					{
						// Time 0 and speed 0, then Play, holds each legacy clip on its first frame
						// instead of leaving it mid-pose.
						anim1[anim1.clip.name].time = 0;
						anim1[anim1.clip.name].speed = 0;
						anim1.Play();
					}						
						
					// Restores the starting active state recorded in MAwake.
					SharedUtils.SetActive(go1.transform, initialStateDictionary[go1]);
				}
			
			return;
		}

		
		// Reached only with forceFinishAnimation on and a state other than LOOP.
		if(go != null)
		{
			List<Animation> animations = go.transform.GetAllChildAnimations();
			List<Animator> animators = go.transform.GetAllChildAnimators();// LAGGY
			
			if(!forceFinishAnimation)
			{
				foreach(Animation anim in animations)
				{
					if(anim != null && anim.gameObject != null)
					{
					}
				}
			}
			

			if(animators != null && animators.Count > 0)
			{
				foreach(Animator animator in animators)
				{
						// Each animator finishes its current cycle in WaitForAnimatorTime before
						// it is toggled and its effects are stopped.
						StartCoroutine(WaitForAnimatorTime(animator, go));
				}
			}
			//		No animation component, try and stop the wind effect
			if((animators.Count < 1 && animations.Count < 1 ))
			{
				
			// Objects with no animation fall back to particles: emission stops, and the object
			// waits until the existing particles can finish.
			ParticleSystem particle = go.GetComponent<ParticleSystem>();
			if (particle != null)
            {
                particle.Stop();
                // The wait is the longer of delay plus lifetime and the system duration. For
                // example, delay 0.5 s, lifetime 2 s and duration 1 s give 2.5 s; a result of zero
                // starts no wait.
                float time = Mathf.Max(particle.startDelay + particle.startLifetime, particle.duration);
                if (time > 0)
                {
                    StartCoroutine(WaitForParticleTime(time, particle.gameObject, go));
                }
            }
            
				
				ParticleSystem[] cParticles = go.GetComponentsInChildren<ParticleSystem>();
				if(cParticles != null)
				{
					foreach (ParticleSystem particleSystem in cParticles)
					{
						particleSystem.Stop();
						float time = Mathf.Max(particleSystem.startDelay + particleSystem.startLifetime, particleSystem.duration);
						if (time > 0)
						{
							StartCoroutine(WaitForParticleTime(time, particleSystem.gameObject, go));
						}
					}
				}
			}
		}
		
	}
	
	private void StartEvent(Object inObject)
	{
		GameObject go = inObject as GameObject;
		if(go != null)
		{
			// Flips to the opposite of the starting state, so the event reveals an object that
			// started hidden and hides one that started visible.
			if(toggleObjects)
				SharedUtils.SetActive(go.transform, !initialStateDictionary[go]);
			
			// An object that started visible is only hidden; none of the playback below runs for
			// it.
			if(initialStateDictionary[go] && toggleObjects)
				return;
		
			eventState = EventState.START;
		
		    List<Animation> animations = go.transform.GetAllChildAnimations();
		    List<Animator> animators = go.transform.GetAllChildAnimators();
			ParticleSystem particle = go.GetComponent<ParticleSystem>();
			
			ParticleSystem[] cParticles = go.GetComponentsInChildren<ParticleSystem>(true);
			
			foreach(Animation anim in animations)
			{
				if(anim != null)
				{
					float animTime;
                    
                    string name = string.Empty;
                    
                    // With no default clip, the first state on the component becomes the clip, so
                    // the wait length below matches what plays.
                    if(anim.clip == null)
                    {
                        foreach(AnimationState state in anim){
                         if(state != null){
                             name = state.name;
                             anim.clip = state.clip;
                             break;
                            }
                        }
                    }
                    else
                    {
                        name = anim.clip.name; 
                    }
                    
                        animTime = anim[name].length;
                    
                    // Restarts from the beginning at normal speed, undoing the first-frame hold
                    // that StopEvent sets.
                    anim[name].speed = 1;
                    anim[name].time = 0;
                    anim.Play();

					Dbg.Log("Setting timer for: " + anim.gameObject.name + "\t" + animTime);
					
						// One wait runs per legacy Animation child, each for its own clip length.
						// These waits drive the START, LOOP and END sequence.
						StartCoroutine(WaitForAnimationTime(animTime, anim.gameObject, go));
				}
			}
			
			//	Play any actual effects in this object
			
			if(animators != null && animators.Count > 0)
			{
				foreach(Animator animator in animators)
				{
					// With toggling on, the animator's object is only activated. Otherwise the
					// state named SocialTrigger is played directly.
					if(toggleObjects)
                        SharedUtils.SetActive(animator.transform, true);
                    else
					    animator.Play("SocialTrigger");
				}
			}
            
                if(particle != null)
                    particle.Play();
                
			
			if(cParticles != null)
			{
				foreach (ParticleSystem particleSystem in cParticles)
				{
					particleSystem.Play();
				}
			}
			
			// If any of the three configured sounds is missing, the start sounds of the object's
			// own PlaySound components are used.
			if((legacyAnimationSound_End == null || legacyAnimationSound_Loop == null || legacyAnimationSound_Start == null))
				PlaySound(go, true);
			
			// A configured start sound plays as well. With all three sounds set, only this one
			// plays.
			if(legacyAnimationSound_Start != null)
				PlaySound(legacyAnimationSound_Start.gameObject, true);
		}
	}
	
	private void StopSound(GameObject parentObject)
	{
		PlaySound ps = parentObject.GetComponent<PlaySound>();
		
			if(SingletonManagerBase<AudioManager>.instance.GetActiveAudioObjectsWithDefID(ps.startSoundID) == null || SingletonManagerBase<AudioManager>.instance.GetActiveAudioObjectsWithDefID(ps.startSoundID).Count < 1)
			{
				if(ps != null)
				{
					if(ps.enabled)
						ps.enabled = false;
					
					ps.enabled = parentObject.activeInHierarchy;
				}
				
				PlaySound[] ps2 = parentObject.GetComponentsInChildren<PlaySound>();
				
				
				if(ps2 != null)
				{
					foreach(PlaySound ps1 in ps2)
					{
						if(ps1 != null)
						{
							if(ps1.enabled)
								ps1.enabled = false;
						
							ps1.enabled = parentObject.activeInHierarchy;
						}
					}
				}
			}
		}
	
	/// <summary>
	/// Stops every active audio object whose ID matches the start sound of any PlaySound on the
	/// object or its children, inactive children included.
	/// </summary>
	private void StopAllSounds(GameObject parentObject)
	{
		PlaySound[] ps = parentObject.GetComponents<PlaySound>();
		PlaySound[] ps2 = parentObject.GetComponentsInChildren<PlaySound>(true);
		
		if(ps != null)
		{
			foreach(PlaySound ps1 in ps)
			{
				List<RuntimeAudioObject> audios = SingletonManagerBase<AudioManager>.instance.GetActiveAudioObjectsWithDefID(ps1.startSoundID);		
				
				foreach(RuntimeAudioObject audio in audios)
				{
					audio.Stop(true);
				}
			}
		}
		
		if(ps2 != null)
		{
			foreach(PlaySound ps1 in ps2)
			{
				if(ps1 != null)
				{
					List<RuntimeAudioObject> audios = SingletonManagerBase<AudioManager>.instance.GetActiveAudioObjectsWithDefID(ps1.startSoundID);		
				
					foreach(RuntimeAudioObject audio in audios)
					{
						audio.Stop(true);
					}
				}
			}
		}
	}
		
	private void PlaySound(PlaySound ps, bool playStartSound = true)
	{
		string soundToPlay = string.Empty;
		float delay = 0;
		
			if(ps != null)
			{
				
				if(playStartSound)
				{
					soundToPlay = ps.startSoundID;
					delay = ps.startSoundDelay;
				}
				else
				{
					soundToPlay = ps.destroySoundID;
					delay = ps.destroySoundDelay;
				}
				
				if(SingletonManagerBase<AudioManager>.instance.GetActiveAudioObjectsWithDefID(soundToPlay).Count < 1 )
				{
					if(soundToPlay != null && soundToPlay != string.Empty)
					{
						Dbg.Log("Playing Sound: play sound: " + soundToPlay);

						StartCoroutine(PlaySound(delay, soundToPlay));
					}
				}
			}
	}
		
	/// <summary>
	/// Queues the start or destroy sound of each PlaySound on the object and its children, inactive
	/// ones included, each after its own delay. Entries with an empty ID are skipped.
	/// </summary>
	private void PlaySound(GameObject parentObject, bool playStartSound = true)
	{
		string soundToPlay = string.Empty;
		float delay = 0;
		
		PlaySound ps = parentObject.GetComponent<PlaySound>();
		
		PlaySound[] _ps = parentObject.GetComponentsInChildren<PlaySound>(true);
		
		PlaySound[] ps2 = new PlaySound[_ps.Length+1];
		
		Array.Copy(_ps, ps2, _ps.Length);
		
		ps2[_ps.Length] = ps;
		
		foreach(PlaySound ps1 in _ps)
		{
			if(ps1 != null)
			{
				if(playStartSound)
				{
					soundToPlay = ps1.startSoundID;
					delay = ps1.startSoundDelay;
				}
				else
				{
					soundToPlay = ps1.destroySoundID;
					delay = ps1.destroySoundDelay;
				}
				if(soundToPlay != null && soundToPlay != string.Empty)
				{					
					Dbg.Log("Playing Sound "+parentObject+" : "+soundToPlay);
						
						StartCoroutine(PlaySound(delay, soundToPlay, parentObject));
				}
			}
		}	
	}
	
	/// <summary>
	/// Waits the delay, then plays through AudioManager, passing parentObject's transform.
	/// </summary>
	IEnumerator PlaySound(float delay, string soundToPlay, GameObject parentObject = null)
	{
		Dbg.LogWarning("Sound being played:  " + soundToPlay);
		
		yield return new WaitForSeconds(delay);
		
		SingletonManagerBase<AudioManager>.instance.PlaySound(soundToPlay, Vector3.zero, parentObject.transform, 0.0f, true, null, null, true);
	}
	

	
	/// <summary>
	/// Stops a legacy animation that has a clip. When an object is given, it is hidden if toggling
	/// is on, and if a parent is also given, SetSocialObjectsToOriginal runs.
	/// </summary>
	private void StopAnimation(Animation anim, GameObject obj = null, GameObject parentObject = null)
	{
		if(anim != null && anim.clip != null)
		{
			Dbg.Log("Stopping animation for obj: " + obj);
			anim.Stop();

				if(obj != null)
				{
					if(toggleObjects)
						SharedUtils.SetActive(obj.transform, false);
						
					if(parentObject != null)
						SetSocialObjectsToOriginal();
				}
		}
	}
	/// <summary>
	/// Counts itself in objectsWithTimer only while waiting. When it reschedules itself, the new
	/// instance is counted again.
	/// </summary>
	IEnumerator WaitForAnimationTime(float timeout, GameObject obj, GameObject parentObject)
	{
		++objectsWithTimer;
		
		yield return new WaitForSeconds(timeout);
		
		--objectsWithTimer;
		
		if(obj == null)
		{
			yield break;
		}
		
		Animation objAnim = obj.GetComponent<Animation>();	

		// Force-finish steps the legacy clip through its phases. START wakes after the start clip,
		// switches to the loop clip and sets LOOP. Each loop wake replays the start sound. After
		// StopEvent sets END, the next wake plays the end clip and sets STOPPED, and the wake
		// after that stops and restores.
		if(forceFinishAnimation)
		{
						
			if(parentObject != null)
				{	
					
					// Final wake after the end clip: the clip is set back to the start clip before
					// StopAnimation stops and restores.
					if(eventState == EventState.STOPPED)
						{
							objAnim.clip = legacyAnimationClip_Start;
							
							StopAnimation(objAnim, obj, parentObject);
						}	
					
					// The loop sequence needs all three clips. With any missing, the object is
					// stopped after the first clip.
					if(legacyAnimationClip_Loop != null && legacyAnimationClip_Start != null && legacyAnimationClip_End != null && eventState != EventState.END && eventState != EventState.STOPPED)
					{
						// The clip is not restarted here; only the sound is triggered again each
						// cycle.
						if(eventState == EventState.LOOP)
						{
							PlaySound(obj, true);
						}
						else
						{
							objAnim.clip = legacyAnimationClip_Loop;
							eventState = EventState.LOOP;
							
							if(legacyAnimationSound_Loop != null)
								PlaySound(legacyAnimationSound_Loop.gameObject);
							else
								PlaySound(obj);
							
							
							objAnim.Play();
						}
						
						// Reschedules itself for one clip length, so LOOP wakes once per loop
						// cycle.
						float time = objAnim.clip.length;
						StartCoroutine(WaitForAnimationTime(time, obj, parentObject));
					}
					else if (eventState != EventState.END)
					{
						StopAnimation(objAnim, obj, parentObject);
					}
					
					// END also stops particles on the parent and its children before the end clip
					// plays.
					if(eventState == EventState.END)
					{
						ParticleSystem particle = parentObject.GetComponent<ParticleSystem>();
						if (particle != null)
						{
							particle.Stop();
						}
				
						
							ParticleSystem[] cParticles = parentObject.GetComponentsInChildren<ParticleSystem>();
							if(cParticles != null)
							{
								foreach (ParticleSystem particleSystem in cParticles)
								{
									particleSystem.Stop();
								}
							}
						
						
						objAnim.clip = legacyAnimationClip_End;
						
						if(legacyAnimationSound_End!= null)
							PlaySound(legacyAnimationSound_End.gameObject);
						else
							PlaySound(obj);
						
						// STOPPED is set before the end clip plays, so the next wake takes the
						// stop-and-restore branch.
						eventState = EventState.STOPPED;
						objAnim.Play();
						float time = objAnim.clip.length;
						
						StartCoroutine(WaitForAnimationTime(time, obj, parentObject));
					}
				}
		}
		else
		{
			// Without force-finish, each wake restores its parent's starting state. eventState
			// becomes STOPPED only when no social object is still active.
			if(parentObject != null)
			{	
				bool anySet = false;
				
				SharedUtils.SetActive(parentObject.transform, initialStateDictionary[parentObject]);
				
				for(int i = 0; i < socialObjects.Length; i++)
				{
					GameObject go = socialObjects[i] as GameObject;
					
					if(go != null && go.activeInHierarchy)
						anySet = true;
				}
				
				if(!anySet)
					eventState = EventState.STOPPED;						
			}
				
		}
	}
	
	IEnumerator WaitForAnimatorTime(Animator cAnimator, GameObject parentObject)
	{
				
		if(parentObject != null && cAnimator != null && cAnimator.gameObject != null)
		{
			AnimatorStateInfo stateInfo = cAnimator.GetCurrentAnimatorStateInfo(0);

			AnimatorClipInfo[] animationClips = cAnimator.GetCurrentAnimatorClipInfo(0);
			
			if(animationClips.Length > 0)
			{
				AnimationClip animationClip = animationClips[0].clip;
				float time = 0;
				
				if(forceFinishAnimation)
                {
                    // Force-finish waits out the rest of the current cycle. For example, length 2
                    // s and normalizedTime 3.25 give 2 - 2 * 0.25 = 1.5 s. Otherwise the wait is a
                    // full clip length.
                    time = animationClip.length - (animationClip.length * (stateInfo.normalizedTime % 1));
                }
				else
                {
					time = animationClip.length;
                }
				
				++objectsWithTimer;
				
				yield return new WaitForSeconds(time);
				
				// There's a chance the animator was destroyed when we're waking back up meaning hiding didn't work
				if(parentObject != null && cAnimator != null && cAnimator.gameObject != null)
				{
					// Flips the animator object's active state rather than forcing it off.
					SharedUtils.SetActive(cAnimator.transform, !cAnimator.gameObject.activeInHierarchy);
					
					--objectsWithTimer;
					
					ParticleSystem particle = parentObject.GetComponent<ParticleSystem>();
					if (particle != null)
					{
						particle.Stop();
												
						// Unlike the wait in StopEvent, startDelay is not included here.
						float time1 = Mathf.Max(particle.startLifetime, particle.duration);
						// In the case where the duration of the particle is 0 we won't wait for the particle effect to die
						if (time1 > 0)
						{
							StartCoroutine(WaitForParticleTime(time1, particle.gameObject, parentObject));
						}
					}
			
					ParticleSystem[] cParticles = parentObject.GetComponentsInChildren<ParticleSystem>();
					if(cParticles != null)
					{
						foreach (ParticleSystem particleSystem in cParticles)
						{
							particleSystem.Stop();
							
							float time1 = Mathf.Max(particleSystem.startLifetime, particleSystem.duration);
							// In the case where the duration of the particle is 0 we won't wait for the particle effect to die
							if (time1 > 0)
							{
								StartCoroutine(WaitForParticleTime(time1, particleSystem.gameObject, parentObject));
							}
						}
					}
					
					// Stops sounds that match the PlaySound start IDs on the animator object.
					StopAllSounds(cAnimator.gameObject);
				}
			}
			else if(cAnimator != null)	// this animation actually finished already
			{
				// With no clip info on layer 0, the object is hidden after a fixed one-second
				// wait.
				yield return new WaitForSeconds(1);
				SharedUtils.SetActive(cAnimator.transform, false);
			}		
					
					// Restores all social objects. In force-finish mode this does nothing until
					// objectsWithTimer reaches zero.
					SetSocialObjectsToOriginal();
		}
	}
	
	IEnumerator WaitForParticleTime(float timeout, GameObject obj, GameObject parentObject)
	{
		++objectsWithTimer;
		
		yield return new WaitForSeconds(timeout);
		
		--objectsWithTimer;
		
		// The last pending wait to finish restores every social object and sets STOPPED.
		if(objectsWithTimer <= 0)
		{
			SetSocialObjectsToOriginal();
			eventState = EventState.STOPPED;
		}
	}

	/// <summary>
	/// Sends every social object back to its MAwake active state after stopping its sounds. In
	/// force-finish mode this waits while any timed wait is pending.
	/// </summary>
	void SetSocialObjectsToOriginal()
	{
		if(objectsWithTimer <= 0 || !forceFinishAnimation)
		{
			
			if(socialObjects == null)
			{
				eventState = EventState.STOPPED;
			}
			else
			{
					for(int i = 0; i < socialObjects.Length; i++)
					{
						GameObject go = socialObjects[i] as GameObject;
				
						if(go != null)
						{
							StopAllSounds(go);
							
							// Destroy sounds play only when none of the end sound, the loop sound
							// and the start clip is set.
							if((legacyAnimationSound_End == null && legacyAnimationSound_Loop == null && legacyAnimationClip_Start == null))
								PlaySound(go, false);	
							
							SharedUtils.SetActive(go.transform, initialStateDictionary[go]);
						}
					}	
				
				eventState = EventState.STOPPED;
			}
		}
	}
	
}
