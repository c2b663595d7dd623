/*
 * Drives one avatar. It lazily finds the Actor and Actor_Mover_World components next to it,
 * applies an AvatarInfo by loading textures, building the actor and attaching accessories, and
 * shows actions, emotes, chat and slides. UpdateAvatarInfo hands off to UpdateAvatarInfoCoroutine,
 * which plays optional switch effects and then either rebuilds the actor or only reloads its
 * textures. After that it applies colors, accessories, icon and emotes, and finally runs the
 * subclass Init hook. The mover's state acts as a shared gate: Switch during an info update, Slide
 * during a slide, and MoveInWorld afterwards.
 */
#region

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#endregion

[ManagedBehaviourManager("AvatarManager")]
public class AvatarBase : ManagedBehaviour
{
    #region public fields ------------------------------------------------------------------------

    /// <summary>
    /// Chart def ID of the animator bundle; it is copied onto the actor before every load in
    /// UpdateAvatarInfoCoroutine.
    /// </summary>
    [RootSelectorAttribute("Animator Bundle", "BundleIDChartData", false)] public string animatorBundleIDDefID;

    /// <summary>
    /// Copied onto the mover only once, the first time the Mover getter finds the component.
    /// </summary>
    public ActorMoverNavType navType;

    /// <summary>
    /// Inspector values; the info update reads its quality levels from parameters, not from these
    /// fields.
    /// </summary>
    public QualityLevel shaderQuality;
    public QualityLevel textureQuality;

    /// <summary>
    /// When false, SetLoadingSpiralActive does nothing, so no spiral UI is ever created.
    /// </summary>
    public bool usesLoadingSpiral;
    /// <summary>
    /// Gates the actorUI getter, and MAwake creates the UI eagerly when this is set. Emote, chat
    /// and PVP calls go through actorUI, so on avatars without UI those calls log an error and get
    /// null.
    /// </summary>
    public bool usesActorUI;
    /// <summary>
    /// When set, every info update is treated as a switch, so switch effects and the input blocker
    /// are used even when the avatar's id does not change.
    /// </summary>
    public bool usesSpawnFX;

    public GameObject fxSpawnPrefab;
    /// <summary>
    /// Spawned by StartSwitchFX during an info update that counts as a switch. If it is null, both
    /// switch effect phases are skipped.
    /// </summary>
    public GameObject fxSwitchPrefab;

    /// <summary>
    /// Particle system from the latest switch effect. WaitForSwitchFX polls it and stops waiting
    /// once it is destroyed or its time passes 2.8 seconds.
    /// </summary>
    private ParticleSystem _fxSwitchParticleObject;

    /// <summary>
    /// When not null, this list replaces the accessories equipped in the info during
    /// UpdateAccessoriesFromInfoCoroutine.
    /// </summary>
    public List<AvatarAccessoryInfo> overrideAccessories;

    /// <summary>
    /// Runtime-only flag; it is not saved with the prefab or scene.
    /// </summary>
    [System.NonSerialized]
    public bool isInNoSwitchTrigger;

    public Avatar_Pet activePet;

    /// <summary>
    /// When true, each avatar that is not a pet creates a test pet at the end of every finished
    /// info update.
    /// </summary>
    public static bool createTestPets = false;

    #endregion

    #region properties ---------------------------------------------------------------------------

    /// <summary>
    /// Set by UpdateAvatarInfo, which swaps in a random info when given null, so it is only null
    /// before the first update.
    /// </summary>
    public AvatarInfo info { get; set; }

    public UserInfo userInfo
    {
        get { return info.userInfo; }
    }

    protected Actor _actor;

    /// <summary>
    /// Caches the Actor component on first access. The `this != null` check uses Unity's
    /// destroyed-object comparison, so reading the property after destroy returns the cached value,
    /// or null, instead of calling GetComponent.
    /// </summary>
    public Actor actor
    {
        get
        {
            if (_actor == null && this != null && gameObject != null)
            {
                _actor = gameObject.GetComponent<Actor>();
            }
            return _actor;
        }
    }

    protected Actor_Mover_World _mover;

    /// <summary>
    /// _mover is assigned only here. Methods that use _mover directly (ShowAction's rotation,
    /// PlayerAnimation, NavigateToPos, Navigate, DetachFromAnimatedTransform) rely on Mover having
    /// been read earlier, for example by UpdateAvatarInfo.
    /// </summary>
    public Actor_Mover_World Mover
    {
        get
        {
            if (_mover == null && this != null)
            {
                _mover = GetComponent<Actor_Mover_World>();

                if (_mover)
                {
                    _mover.navType = navType;
                }
            }
            return _mover;
        }
    }

    protected UI_Actor _actorUI;

    public UI_Actor actorUI
    {
        get
        {
            // Returns null, with an error, on avatar types built without actor UI, so callers such
            // as ShowEmote then get a null reference.
            if (!usesActorUI)
            {
                Dbg.LogError("Attempt to access actor UI on avatar type that doesn't allow it");
                return null;
            }
            // The UI is created lazily, only while the HUD exists. It is parented to this avatar
            // at scale 0.002 with zero offset and rotation, so it follows the avatar.
            if (_actorUI == null && UI_HUD.instance != null)
            {
                GameObject actorObj = (GameObject) SharedUtils.Instance(
                    SingletonManagerBase<WindowManager>.instance.uiActorPrefab);

                _actorUI = actorObj.GetComponent<UI_Actor>();

                _actorUI.gameObject.transform.parent = gameObject.transform;
                _actorUI.gameObject.transform.localScale = SharedUtils.One*0.002f;
                _actorUI.gameObject.transform.localPosition = SharedUtils.Zero;
                _actorUI.gameObject.transform.localRotation = SharedUtils.Identity;

                _actorUI.InitWithAvatar(this);
            }

            return _actorUI;
        }
    }

    protected UI_Actor_LoadingSpiral _actorUILoadingSpiral;

    public UI_Actor_LoadingSpiral actorUILoadingSpiral
    {
        get
        {
            // Created the same way as actorUI but not gated by usesLoadingSpiral;
            // SetLoadingSpiralActive applies that check.
            if (_actorUILoadingSpiral == null && UI_HUD.instance != null)
            {
                GameObject actorObj = (GameObject) SharedUtils.Instance(
                    SingletonManagerBase<WindowManager>.instance.uiActorLoadingPrefab);

                _actorUILoadingSpiral = actorObj.GetComponent<UI_Actor_LoadingSpiral>();

                _actorUILoadingSpiral.gameObject.transform.parent = gameObject.transform;
                _actorUILoadingSpiral.gameObject.transform.localScale = SharedUtils.One*0.002f;
                _actorUILoadingSpiral.gameObject.transform.localPosition = SharedUtils.Zero;
                _actorUILoadingSpiral.gameObject.transform.localRotation = SharedUtils.Identity;
            }
            return _actorUILoadingSpiral;
        }
    }

    public void SetLoadingSpiralActive(bool inBool)
    {
        if (usesLoadingSpiral)
        {
            actorUILoadingSpiral.SetLoadingSpiralActive(inBool);
        }
    }

    private Texture2D _avatarIcon;

    public Texture2D avatarIcon
    {
        get { return _avatarIcon; }
    }

    private AvatarActionDef _currentActionDef;

    public AvatarActionDef CurrentActionDef
    {
        get { return _currentActionDef; }
        private set { _currentActionDef = value; }
    }

    /// <summary>
    /// Set when a special dance outfit starts its own music track for the local avatar.
    /// </summary>
    protected bool _resetMusicOnFinishAction = false;

    // Is this the local player avatar?
    public bool isLocal
    {
        get { return (this is Avatar_Local); }
    }

    #endregion

    #region MonoBehaviour methods ----------------------------------------------------------------

    /// <summary>
    /// Creates the actor UI at wake-up instead of on first use, so it exists before any emote or
    /// chat arrives.
    /// </summary>
    public override void MAwake()
    {
        if (usesActorUI)
        {
            _actorUI = actorUI;
        }
    }

    /// <summary>
    /// Unregistering keeps the shared AvatarInfo from holding a destroyed avatar.
    /// </summary>
    public override void MOnDestroy()
    {
        if (info != null)
        {
            info.UnregisterAvatar(this);
        }
    }

    #endregion

    #region public methods -----------------------------------------------------------------------

    public virtual void PlayerAction(AvatarActionDef inAction)
    {
        ShowAction(inAction);
    }

    /// <summary>
    /// Holds the pending action coroutine, so that a newer ShowAction call can cancel an action
    /// that is still waiting.
    /// </summary>
    private Coroutine _waitForNavigationQueueAndShowActionRoutine;

    public void ShowAction(AvatarActionDef inAction)
    {
        // Only the latest action is shown: an earlier action still waiting on the navigation queue
        // is stopped before the new one starts.
        if (_waitForNavigationQueueAndShowActionRoutine != null)
        {
            StopCoroutine(_waitForNavigationQueueAndShowActionRoutine);
            _waitForNavigationQueueAndShowActionRoutine = null;
        }
        _waitForNavigationQueueAndShowActionRoutine = StartCoroutine(WaitForNavigationQueueAndShowAction(inAction));

    }

    /// <summary>
    /// Waits for network movement to finish, then reports the action to analytics and records it as
    /// CurrentActionDef. Next it may swap in an outfit-specific dance, plays the animation and can
    /// snap the rotation.
    /// </summary>
    private IEnumerator WaitForNavigationQueueAndShowAction(AvatarActionDef inAction)
    {
        //if this is a network avatar, we need to wait until the location queue has been processed,
        //because the rotation will be wrong until we arrive to the final location.
        if (!isLocal)
        {
            while (Mover.HasNavigationQueue())
            {
                yield return null;
            }
        }

        // Analytics uses the fixed def ID shown here and sends the original action's animation
        // name, even when a dance replacement follows.
        if (SingletonManagerBase<AnalyticsManager>.instance != null)
        {
            AnalyticsDef nAnalyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17468");
            SingletonManagerBase<AnalyticsManager>.instance.AJEvent(nAnalyticsDef, inAction.animationName);
        }

        CurrentActionDef = inAction;

        // If this is the dance action and there is some special music associated with this outfit,
        // play that instead of the normal emote code.

        if (inAction.defID == "1858" &&
            actor.ActiveAccessorySetDef != null &&
            actor.ActiveAccessorySetDef.specialPropertyType == SpecialPropertyType.Dance)
        {
            // Music is switched only for the local avatar and only when the outfit names a track
            // other than "-1".
            if (actor.ActiveAccessorySetDef.musicTrackID != "-1" && isLocal)
            {
                _resetMusicOnFinishAction = true;
                SingletonManagerBase<AudioManager>.instance.PlayMusic(actor.ActiveAccessorySetDef.musicTrackID, null, null);
            }

            // specialPropertyRef is split on '&', and its second part is the def ID of the
            // replacement action. For example, "a&42" plays action 42. A ref without '&' leaves
            // refArray with one entry, so refArray[1] throws.
            string[] refArray = actor.ActiveAccessorySetDef.specialPropertyRef.Split(new char[]{'&'});
            inAction = ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetDefWithDefID(refArray[1]);
        }

        PlayerAnimation(inAction.animationName);

        // Needs _mover, so it assumes Mover has already been read.
        if (inAction.rotateTowardCamera)
        {
            _mover.SnapRotationForward(inAction.rotateDegrees, 4f);
        }
    }

    /// <summary>
    /// Used for network avatars so they finish walking their received path before they disappear; a
    /// local avatar is destroyed on the next coroutine step.
    /// </summary>
    public void DestroyAfterNavigationQueueFinished()
    {
        StartCoroutine(WaitForNavigationQueueAndDestroy());
    }

    private IEnumerator WaitForNavigationQueueAndDestroy()
    {
        //if this is a network avatar, we need to wait until the location queue has been processed,
        //before destroying this object
        if (!isLocal)
        {
            while (Mover.HasNavigationQueue())
            {
                yield return null;
            }
        }
        Destroy(gameObject);
    }

    public virtual void Chat(string inChatString, ChatSeverity inSeverity)
    {
        ShowChat(inChatString, inSeverity);
    }

    /// <summary>
    /// Only the text and the settings-based username reach the bubble.
    /// </summary>
    public void ShowChat(string inChatString, ChatSeverity inSeverity)
    {
        actorUI.ShowChatBubble(inChatString, actorUI.SettingsBasedUsername);
    }

    public virtual void ShowHostPVP(MiniGameDef inDef)
    {
        actorUI.ShowHostPVPBubble(inDef);
    }

    public virtual void HideHostPVP()
    {
        actorUI.HideHostPVPBubble();
    }

    public virtual void Emote(AvatarEmoteDef inEmote, int inOptionalData = 0)
    {
        ShowEmote(inEmote, inOptionalData);
    }

    public void ShowEmote(AvatarEmoteDef inEmote, int inOptionalData = 0)
    {
        actorUI.ShowEmote(inEmote, inOptionalData);
    }

    public void HideEmote()
    {
        actorUI.HideEmoteBubble();
    }

    public void HidePersistentEmote()
    {
        actorUI.HidePersistentEmote();
    }

    /// <summary>
    /// Navigation is stopped first so that movement does not override the new animation. Stopping
    /// happens only if Mover was read before.
    /// </summary>
    public void PlayerAnimation(string inAnimationName, bool inOneShot = false, bool inAllowRepeat = false)
    {
        if (_mover != null) _mover.NavigateStop();
        actor.PlayAnim(inAnimationName, inOneShot, inAllowRepeat);
    }

    /// <summary>
    /// Slide in progress. It stays set from the start of Slide until the slide finishes or the
    /// kick-off trigger is hit, and blocks a second slide.
    /// </summary>
    private LevelSlideItem _currentSlideItem;
    /// <summary>
    /// Set by OnTriggerEnter when the kick-off trigger ends a slide early.
    /// WalkToSlideAndAttachAndFinish then skips its own detach and walk-off.
    /// </summary>
    private bool _slideKickOff = false;

    /// <summary>
    /// Starts a slide by ID. It plays the slide's sound for the local avatar, spawns a copy of the
    /// slide's animated object at the origin and finds its "attach" child and Animation. It then
    /// puts the mover into the Slide state and hands off to WalkToSlideAndAttachAndFinish.
    /// </summary>
    public virtual void Slide(string inSlideID)
    {
        //if this avatar's mover is in it's slide state or current slide item is not null,
        //dont proceed (prevents sliding through walls)
        if (Mover.State == ActorMoverState.Slide || _currentSlideItem != null)
        {
            return;
        }

        Dbg.Log(gameObject.name + " starting slide " + inSlideID);

        if (LevelSlideManager.instance == null)
        {
            Dbg.LogError("Missing slide manager " + inSlideID);
            return;
        }

        //reset our current slide item
        _currentSlideItem = LevelSlideManager.instance.GetSlideItemWithID(inSlideID);

        GameObject slideObject = _currentSlideItem.mainAnimationObj;

        if (slideObject == null)
        {
            Dbg.LogError("Missing slide object " + inSlideID);
            return;
        }
        
        // The sound ID must be neither "-1" nor empty; only the local avatar hears it.
        if (isLocal && _currentSlideItem.soundID != "-1" && !string.IsNullOrEmpty(_currentSlideItem.soundID))
        {
            SingletonManagerBase<AudioManager>.instance.PlaySound(_currentSlideItem.soundID, gameObject.transform.position, null, 0f, true);
        }

        GameObject obj = (GameObject) Instantiate(slideObject, SharedUtils.Zero, SharedUtils.Identity);

        //delete the instantiated refill object if this player already spawned a spinner to use
        if (_currentSlideItem.instantiatedRefillObj != null)
        {
            Destroy(_currentSlideItem.instantiatedRefillObj);
        }
        
        obj.name = slideObject.name;

        // Find the attach bone
        Transform attachBone = obj.transform.FindChildByName("attach");
        if (attachBone == null)
        {
            Dbg.LogError("Unable to find attach node on slide " + obj.name);
            return;
        }

        Animation animation = obj.GetComponent<Animation>();

        if (animation == null)
        {
            Dbg.LogError("Unable to find animation on slide " + obj.name);
            return;
        }

        // The coroutine drives playback through ParentToAnimatedTransform, so the copy must not
        // start playing on its own.
        animation.playAutomatically = false;

        Mover.State = ActorMoverState.Slide;

        // Started on SYBEVAN.instance, so its lifetime is tied to that object and not to this
        // avatar.
        SYBEVAN.instance.StartCoroutine(WalkToSlideAndAttachAndFinish(inSlideID, obj, attachBone, animation));
    }

    /// <summary>
    /// Ends a slide early when the avatar touches the current slide item's kick-off trigger. Other
    /// colliders, or any collider when no slide is active, are ignored.
    /// </summary>
    private void OnTriggerEnter(Collider inCollider)
    {
        if (_currentSlideItem != null)
        {
            if (_currentSlideItem.kickOffTrigger != null)
            {
                if (inCollider.gameObject == _currentSlideItem.kickOffTrigger)
                {
                    if (isLocal && _currentSlideItem.kickOffSoundID != "-1" && !string.IsNullOrEmpty(_currentSlideItem.kickOffSoundID))
                    {
                        SingletonManagerBase<AudioManager>.instance.PlaySound(_currentSlideItem.kickOffSoundID, gameObject.transform.position, null, 0f, true);
                    }

                    //set slide kicks off to true this will allow the ienumerator to transition the character out of a slide state correctly
                    _slideKickOff = true;

                    //set current slide item to null so that subsequent ontriggerenters dont clobber this triggerenter
                    _currentSlideItem = null;

                    DetachFromAnimatedTransform();

                    // Only the local avatar picks a walk-off point; network avatars get their
                    // moves from the server. The target is 0.5 to 2.5 units ahead, up to 0.5 to
                    // either side and 2 up, for example (1.5, 2, 0.3) relative to the avatar. It
                    // is snapped to the NavMesh within 5 units on area mask 1, then lifted by 0.1.
                    if (this == Avatar_Local.instance)
                    {
                        float randDist = UnityEngine.Random.Range(0.5f, 2.5f);
                        float randX = UnityEngine.Random.Range(-0.5f, 0.5f);
                        Vector3 randPoint = transform.position + transform.forward * randDist + transform.right * randX + Vector3.up * 2f;

                        NavMeshHit navMeshHit;

                        bool validPath = NavMesh.SamplePosition(randPoint, out navMeshHit, 5f, 1);
                        if (validPath)
                        {
                            randPoint = navMeshHit.position + Vector3.up * .1f;
                            NavigateToPos(randPoint);
                        }
                    }

                    // The state is restored even if no NavMesh point was found.
                    Mover.State = ActorMoverState.MoveInWorld;
                }
            }
        }
    }

    /// <summary>
    /// Plays the slide animation, activates any spinner and waits while the mover is parented to
    /// the attach bone. It spawns the refill object, tells the server about local slides and waits
    /// for the animation to end. Cleanup then takes one of two paths, depending on whether the
    /// kick-off trigger already ended the slide.
    /// </summary>
    private IEnumerator WalkToSlideAndAttachAndFinish(string inSlideID, GameObject inSlideObject,
        Transform inAttachTransform, Animation inAnimation)
    {
        // Reads _currentSlideItem, so it must run before anything else clears it. Slide sets the
        // item just before starting this coroutine.
        PlayerAnimation(_currentSlideItem.animationName);

        // Kept in a local because OnTriggerEnter can null _currentSlideItem while the slide is
        // still running.
        LevelSlideItem spinnerSlideItem = null;

        //if current slide item has a spinner, then set it active so the spinner will slide around while the slide plays
        if (_currentSlideItem.spinner != null)
        {
            spinnerSlideItem = _currentSlideItem;
            spinnerSlideItem.spinnerActive = true;
        }

        yield return
           SYBEVAN.instance.StartCoroutine(Mover.ParentToAnimatedTransform(inAttachTransform, inAnimation));

        //spawn in the refill animation object now that the spinner is sliding
        if (spinnerSlideItem != null && spinnerSlideItem.refillAnimationObj != null && spinnerSlideItem.instantiatedRefillObj == null)
        {
            spinnerSlideItem.instantiatedRefillObj = Instantiate(spinnerSlideItem.refillAnimationObj);
        }

        // Only the local avatar reports its slide; network avatars start theirs from the received
        // message.
        if (this == Avatar_Local.instance)
        {
            UserCommXtHandler.SendAvatarSlide(inSlideID);
        }

        // Wait for animation
        while (inAnimation.isPlaying)
        {
            yield return null;
        }

        //if current slide item had a spinner, then it has finished sliding so set it inactive
        if (spinnerSlideItem != null)
        {
            spinnerSlideItem.spinnerActive = false;
        }

        // If the kick-off trigger already detached the avatar and sent it walking, only the flag
        // and the slide object are cleaned up here.
        if (_slideKickOff)
        {
            _slideKickOff = false;

            _currentSlideItem = null;

            Destroy(inSlideObject);

            yield break;
        }

        // Normal finish: the avatar stays attached until the animation ends, then detaches, and
        // the slide object is destroyed.
        DetachFromAnimatedTransform();

        _currentSlideItem = null;
        Destroy(inSlideObject);

        // Let animation settle before starting next state
        yield return null;

        // Same random walk-off as in OnTriggerEnter: 0.5 to 2.5 ahead, up to 0.5 sideways, snapped
        // to the NavMesh within 5 units.
        if (this == Avatar_Local.instance)
        {
            float randDist = UnityEngine.Random.Range(0.5f, 2.5f);
            float randX = UnityEngine.Random.Range(-0.5f, 0.5f);
            Vector3 randPoint = transform.position + transform.forward * randDist + transform.right * randX + Vector3.up * 2f;

            NavMeshHit navMeshHit;

            bool validPath = NavMesh.SamplePosition(randPoint, out navMeshHit, 5f, 1);
            if (validPath)
            {
                randPoint = navMeshHit.position + Vector3.up * .1f;
                NavigateToPos(randPoint);
            }
        }

        Mover.State = ActorMoverState.MoveInWorld;
    }

    /// <summary>
    /// These wrappers use _mover directly, so Mover must have been read before.
    /// </summary>
    public virtual void DetachFromAnimatedTransform()
    {
        _mover.DetachFromAnimatedTransform();
    }

    public virtual void NavigateToPos(Vector3 inPos)
    {
        _mover.NavigateToPos(inPos);
    }

    public virtual void Navigate(Vector3[] inPosQueue)
    {
        // Follows a queue of positions, for example a path received for a network avatar; the
        // false argument is passed through unchanged.
        _mover.QueuedNavigateToPos(inPosQueue, false);
    }

    public virtual void SetRotationFromServer(float inRotation)
    {
        Mover.SnapRotationFromServer(inRotation, null);
    }

    /// <summary>
    /// State for the idle blend: a timer that picks a new target every 2 seconds, and a current
    /// value that eases toward that target.
    /// </summary>
    private float _idleTimer;
    private float _currentIdleType;
    private float _destIdleType;
    private string _username;

    /// <summary>
    /// Blends the "IdleType" animator float while the actor is built and in its movement state. No
    /// idle blending happens during builds or other states.
    /// </summary>
    public override void MUpdate()
    {
        if (actor.IsMovementState &&
            actor.finishedBuilding)
        {
            // Idle type business
            _idleTimer += Time.deltaTime;

            if (_idleTimer >= 2.0f)
            {
                _idleTimer = 0f;
                // Weighted table with 15 entries: 0 appears 5 times, 1 four times, and 2, 3 and 4
                // twice each. Times 0.25, this gives targets 0, 0.25, 0.5, 0.75 or 1, with 0
                // picked a third of the time.
                int[] avail = new int[] {
					0, 0, 0, 0, 0,
					1, 1, 1, 1,
					2, 2,
					3, 3,
					4, 4
				};
                _destIdleType = avail[ Random.Range(0, avail.Length) ] * 0.25f;
            }

            // this is to move the fade over + perlin noise
            if (_currentIdleType < _destIdleType)
            {
                _currentIdleType += 0.75f*Time.deltaTime;
                if (_currentIdleType > _destIdleType)
                {
                    _currentIdleType = _destIdleType;
                }
                actor.SetAnimationFloat("IdleType", _currentIdleType);
            }
            else if (_currentIdleType > _destIdleType)
            {
                _currentIdleType -= 0.75f*Time.deltaTime;
                if (_currentIdleType < _destIdleType)
                {
                    _currentIdleType = _destIdleType;
                }
                actor.SetAnimationFloat("IdleType", _currentIdleType);
            }
        }
    }

    /// <summary>
    /// Does nothing if a pet already exists. Otherwise it spawns a pet from the fixed def IDs at
    /// this avatar's position and links it back to this owner.
    /// </summary>
    public void CreateTestPet()
    {
        if (activePet != null)
        {
            return;
        }

        AvatarInfo petInfo = AvatarInfo.CreateDefault("27913");
        activePet = AvatarManager.CreateAvatarNow("27873", petInfo, transform.position, Quaternion.identity, null) as Avatar_Pet;
        activePet.ownerAvatar = this;
    }

    /// <summary>
    /// Randomizes all four body color slots, the eye texture and the body pattern texture, then
    /// loads both textures on SYBEVAN.instance. The pattern is loaded at low quality.
    /// </summary>
    public void SetRandomLook()
    {
        actor.SetBodyColor(0, ChartDataObject<ColorDef, ColorChartData>.GetRandomDef());
        actor.SetBodyColor(1, ChartDataObject<ColorDef, ColorChartData>.GetRandomDef());
        actor.SetBodyColor(2, ChartDataObject<ColorDef, ColorChartData>.GetRandomDef());
        actor.SetBodyColor(3, ChartDataObject<ColorDef, ColorChartData>.GetRandomDef());

        actor.SetEyeTexture(ChartDataObject<AvatarEyeDef, AvatarEyeChartData>.GetRandomDef().bundleID);
        actor.SetBodyPatternTexture(ChartDataObject<AvatarPatternDef, AvatarPatternChartData>.GetRandomDef().bundleID);

        SYBEVAN.instance.StartCoroutine(actor.LoadAndApplyEyeTexture());
        SYBEVAN.instance.StartCoroutine(actor.LoadAndApplyBodyPatternTexture(QualityLevel.Low));
    }

    /// <summary>
    /// Slot order differs from the info fields: slot 0 gets body color 1, slot 1 gets body color 2,
    /// slot 2 gets the pattern color and slot 3 gets the eye color.
    /// </summary>
    public virtual void UpdateColorsFromInfo()
    {
        var col1 = ChartDataObject<ColorDef, ColorChartData>.GetDefWithDefID(info.colorBody1DefID);
        var col2 = ChartDataObject<ColorDef, ColorChartData>.GetDefWithDefID(info.colorBody2DefID);
        var col3 = ChartDataObject<ColorDef, ColorChartData>.GetDefWithDefID(info.colorEyeDefID);
        var col4 = ChartDataObject<ColorDef, ColorChartData>.GetDefWithDefID(info.colorPatternDefID);

        actor.SetBodyColor(0, col1);
        actor.SetBodyColor(1, col2);
        actor.SetBodyColor(2, col4);
        actor.SetBodyColor(3, col3);
    }

    /// <summary>
    /// An unknown eye def ID falls back to the fixed default eye def, so the texture load always
    /// gets a bundle ID.
    /// </summary>
    public virtual void UpdateEyesFromInfo()
    {
        var eyeDef = ChartDataObject<AvatarEyeDef, AvatarEyeChartData>.GetDefWithDefID(info.eyeDefID);

        // If we fail to set Eyes, give default.
        if (eyeDef == null)
        {
            eyeDef = ChartDataObject<AvatarEyeDef, AvatarEyeChartData>.GetDefWithDefID("2956");
        }

        actor.SetEyeTexture(eyeDef.bundleID);
        actor.SetEyeLash(info.hasEyelashes);

        SYBEVAN.instance.StartCoroutine(actor.LoadAndApplyEyeTexture());
    }

    /// <summary>
    /// An unknown pattern def ID falls back to the fixed default pattern def, the same one used in
    /// UpdateAvatarInfoCoroutine.
    /// </summary>
    public virtual void UpdatePatternFromInfo()
    {
        var patDef = ChartDataObject<AvatarPatternDef, AvatarPatternChartData>.GetDefWithDefID(info.patternDefID);

        // If we fail to set patterns, give default.
        if (patDef == null)
        {
            patDef = ChartDataObject<AvatarPatternDef, AvatarPatternChartData>.GetDefWithDefID("1990");
        }

        actor.SetBodyPatternTexture(patDef.bundleID);

        SYBEVAN.instance.StartCoroutine(actor.LoadAndApplyBodyPatternTexture());
    }

    /// <summary>
    /// Applies new avatar info. It puts the mover into Switch and stops animations, decides whether
    /// this counts as a switch and unregisters from the old info. A null info is replaced with a
    /// random one, and only info that has data goes on to the coroutine.
    /// </summary>
    public virtual void UpdateAvatarInfo(AvatarInfo inInfo,
                                         QualityLevel inTextureQuality = QualityLevel.Default,
                                         QualityLevel inShaderQuality = QualityLevel.Default,
                                         System.Action<AvatarInfo> callback = null)
    {
        bool isSwitching = false;

        if (Mover != null)
        {
            Mover.State = ActorMoverState.Switch;
        }

        if (actor != null)
        {
            actor.StopAnim();
        }


        // It counts as a switch when the avatar had info and the new info is null or has a
        // different id. The very first assignment is not a switch unless usesSpawnFX is set.
        if (info != null &&
            (inInfo == null || info.id != inInfo.id))
        {
            isSwitching = true;
        }

        //if we currently have info registered, then unregister ourself from that info
        if (info != null)
        {
            info.UnregisterAvatar(this);
        }

        if (usesSpawnFX)
        {
            isSwitching = true;
        }

        info = inInfo;

        if (info == null)
        {
            info = AvatarInfo.CreateRandom();
        }

        // Without data the coroutine never runs, so the mover state is not set back to MoveInWorld
        // here.
        if (info.HasData)
        {
            SYBEVAN.instance.StartCoroutine(UpdateAvatarInfoCoroutine(inTextureQuality, inShaderQuality, isSwitching, callback));
        }
        else
        {
            Dbg.LogWarning("UpdateAvatarInfo: no data");
        }
    }

    /// <summary>
    /// Runs the full info application. It registers with the info, opens the input blocker and
    /// plays the first switch-effect phase, then loads the actor. A full build happens only when
    /// the AvatarDef changed; otherwise only textures reload. Colors, accessories, quality, icon
    /// and emotes follow, then the second effect phase, state restore, Init, callback and optional
    /// test pet.
    /// </summary>
    protected IEnumerator UpdateAvatarInfoCoroutine(
        QualityLevel inTextureQuality = QualityLevel.Default,
        QualityLevel inShaderQuality = QualityLevel.Default,
        bool inSwitch = false, System.Action<AvatarInfo> callback = null)
    {
        if (info == null)
        {
            Debug.LogError("info is NULL. This should not happen.");
            yield break;
        }

        info.RegisterAvatar(this);

        // Default texture quality means Low; default shader quality means the platform's current
        // quality.
        if (inTextureQuality == QualityLevel.Default)
        {
            inTextureQuality = QualityLevel.Low;
        }

        if (inShaderQuality == QualityLevel.Default)
        {
            inShaderQuality = PlatformManager.Quality;
        }

        // Get the input blocker if we can, also ensure it's open.
        FENSANOR.NGUI.UIWindow blockerWindow = WindowManager.GetWindow("UI_Window_InputBlocker");

        // The blocker is opened only for a local switch, and only if it is not already open or
        // opening. It is closed again at the end of a local switch.
        if (isLocal && inSwitch
            && blockerWindow != null && !blockerWindow.IsOpen && !blockerWindow.IsOpening)
        {
            blockerWindow.Open(true);
        }

        if (inSwitch && fxSwitchPrefab != null)
        {
            yield return StartCoroutine(StartSwitchFX());
        }

        // A full load happens when the actor currently holds a different AvatarDef than the info
        // names. It clears the actor and rebuilds it, showing the loading spiral meanwhile.
        bool fullLoad = false;

        AvatarDef adef = ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID(info.defID);
        if (adef == null)
        {
            Dbg.LogError("Error: could not find AvatarDef for defID=" + info.defID);
            yield break;
        }

        if (actor == null)
        {
            Debug.LogError("Actor is NULL - this should not happen");
            yield break;
        }

        // Prevent reload of actors if same def is detected
        if (actor.avatarDef != adef)
        {
            fullLoad = true;
        }

        // Store constant reference
        actor.animatorBundleIDDefID = animatorBundleIDDefID;

        // Color this puppy up!

        AvatarPatternDef patternDef = ChartDataObject<AvatarPatternDef, AvatarPatternChartData>.GetDefWithDefID(info.patternDefID);
        // Pattern and eye defs fall back to the same defaults as UpdatePatternFromInfo and
        // UpdateEyesFromInfo.
        if (patternDef == null)
        {
            patternDef = ChartDataObject<AvatarPatternDef, AvatarPatternChartData>.GetDefWithDefID("1990");
        }

        actor.SetBodyPatternTexture(patternDef.bundleID);

        AvatarEyeDef eyeDef = ChartDataObject<AvatarEyeDef, AvatarEyeChartData>.GetDefWithDefID(info.eyeDefID);
        if (eyeDef == null)
        {
            eyeDef = ChartDataObject<AvatarEyeDef, AvatarEyeChartData>.GetDefWithDefID("2956");
        }

        actor.SetEyeTexture(eyeDef.bundleID);
        actor.SetEyeLash(info.hasEyelashes);

        if (!fullLoad)
        {
            ActorCheck_Log();
            yield return SYBEVAN.instance.StartCoroutine(actor.LoadAndApplyEyeTexture());
            ActorCheck_Log();
            yield return SYBEVAN.instance.StartCoroutine(actor.LoadAndApplyBodyPatternTexture(inTextureQuality));
        }
        else
        {
            actor.SetAvatarDef(adef.defID);

            actor.ClearAll();

            SetLoadingSpiralActive(true);

            yield return SYBEVAN.instance.StartCoroutine(actor.BuildActor(isLocal, inTextureQuality, inShaderQuality));

            // The build runs on SYBEVAN.instance, so this avatar may have been destroyed
            // meanwhile. In that case only the orphaned spiral object is removed.
            if (this)
            {
                SetLoadingSpiralActive(false);
            }
            else if (_actorUILoadingSpiral != null)
            {
                Destroy(_actorUILoadingSpiral.gameObject);
            }
        }

        // Colors are applied after any rebuild, because ClearAll and BuildActor come first on a
        // full load.
        UpdateColorsFromInfo();

        yield return SYBEVAN.instance.StartCoroutine(UpdateAccessoriesFromInfoCoroutine());

        actor.SetQuality(inShaderQuality, true, true, true);

        // Cleared first so a failed load leaves no icon from the previous avatar. The load
        // callback fills it in.
        _avatarIcon = null;

        ImageDef imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(adef.iconDefID);
        if (imageDef != null)
        {
            yield return
                SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>(imageDef.bundleID,
                    imageAsset => { _avatarIcon = imageAsset; }, null, QualityLevel.Default));
        }
        else
        {
            Dbg.LogError("Avatar Icon not setup for " + actor.avatarDef.defName + " id: " + adef.iconDefID);
        }

        if (_avatarIcon == null)
        {
            Dbg.LogError("Avatar Icon not setup for " + actor.avatarDef.defName);
        }

        // Assumes LevelManager and its current level def are present.
        bool isMinigame = SingletonManagerBase<LevelManager>.instance.currentLevelDef.levelType == ELevelType.MINIGAME;

        //minigames have no persistent emote display
        if (isMinigame == false)
        {
            // Re-set emotes after changing avatars
            if (this is Avatar_Local || this is Avatar_Network)
            {
                if (info.persistentEmote != null)
                {
                    ShowEmote(info.persistentEmote, info.persistentEmoteData);
                }
                if (info.activeEmote != null)
                {
                    ShowEmote(info.activeEmote);
                }
                if (info.hostPvpDef != null)
                {
                    ShowHostPVP(info.hostPvpDef);
                }
            }
        }

        // Second effect phase: waits for the particle effect, then grows the avatar back to full
        // scale.
        if (inSwitch && fxSwitchPrefab != null)
        {
            yield return StartCoroutine(WaitForSwitchFX());
        }

        if (Mover != null)
        {
            Mover.State = ActorMoverState.MoveInWorld;
        }

        if (isLocal && inSwitch && blockerWindow != null)
        {
            blockerWindow.Close(true);
        }

        // Subclass hook that runs after the avatar is fully applied and the mover is back in
        // MoveInWorld.
        Init();

        if (callback != null)
        {
            callback(info);
        }

        if (createTestPets == true && !(this is Avatar_Pet))
        {
            CreateTestPet();
        }

        yield break;
    }

    void ActorCheck_Log()
    {
        if (actor == null)
        {
            Debug.LogError("Error: Actor is NULL!");
        }
    }

    protected virtual void Init()
    {
    }

    /// <summary>
    /// Does nothing until the actor has finished building; after a build, accessories are applied
    /// by UpdateAvatarInfoCoroutine itself.
    /// </summary>
    public virtual void UpdateAccessoriesFromInfo()
    {
        if (actor.finishedBuilding)
        {
            SYBEVAN.instance.StartCoroutine(UpdateAccessoriesFromInfoCoroutine());
        }
    }

    /// <summary>
    /// First switch-effect phase. It plays the swap sound for the local avatar and spawns the
    /// effect parented to the actor, destroyed after its duration. After 0.3 seconds it shrinks
    /// offsetBase toward 0.01 scale over 0.5 seconds while fading the additive light from black to
    /// white. The light reaches full white after 0.2 seconds, because Color.Lerp clamps its factor.
    /// </summary>
    public IEnumerator StartSwitchFX()
    {
        if (fxSwitchPrefab == null)
        {
            yield break;
        }

        //if this is the local player start switch then play swap sound effect
        if (isLocal)      
        {
            SingletonManagerBase<AudioManager>.instance.PlaySound("19640", new Vector3());
        }

        GameObject nSwitchFXObj = (GameObject) Instantiate(fxSwitchPrefab, actor.offsetBase.position, Quaternion.identity);
        _fxSwitchParticleObject = nSwitchFXObj.GetComponent<ParticleSystem>();

        nSwitchFXObj.transform.parent = actor.transform;

        Destroy(_fxSwitchParticleObject.gameObject, _fxSwitchParticleObject.duration);

        yield return new WaitForSeconds(0.3f);

        float tempTimer = 0f;
        while (tempTimer <= 0.5f)
        {
            // The lerp starts from the current scale each frame, so the shrink speeds up as
            // tempTimer grows. At 0.25 seconds each frame moves halfway to 0.01.
            actor.offsetBase.localScale = Vector3.Lerp(actor.offsetBase.localScale, Vector3.one * 0.01f, tempTimer/ 0.5f);
            actor.SetAdditiveLightColor(Color.Lerp(Color.black, Color.white, (tempTimer / 0.2f)));

            yield return null;
            tempTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Second switch-effect phase. It waits until the effect is gone or its time passes 2.8
    /// seconds. It then runs one second, restoring offsetBase to scale 1, which it reaches at 0.5
    /// seconds because of the clamp, and fading the additive light from white back to black.
    /// </summary>
    public IEnumerator WaitForSwitchFX()
    {
        //if this avatar has switched and it's associated switch particle effect has'nt finished
        //then wait until it has

        while (_fxSwitchParticleObject != null && _fxSwitchParticleObject.time <= 2.8f)
        {
            yield return null;
        }

        Vector3 destScale = Vector3.one;
            
        float tempTimer = 0f;
        while (tempTimer <= 1f)
        {
            actor.offsetBase.localScale = Vector3.Lerp(actor.offsetBase.localScale, destScale, Mathf.Clamp01(tempTimer / 0.5f));
            actor.SetAdditiveLightColor(Color.Lerp(Color.white, Color.black, (tempTimer / 1f)));

            yield return null;
            tempTimer += Time.deltaTime;
        }
    }

    public void ClearAllAccessories()
    {
        actor.ClearAccessories(Actor_Accessory_AttachPoint.All);
    }

    /// <summary>
    /// Rebuilds all accessories from scratch. finishedBuildingAccessories stays false while they
    /// attach one at a time, each attach awaited in turn. Entries whose def is not an
    /// AvatarAccessoryDef are skipped.
    /// </summary>
    private IEnumerator UpdateAccessoriesFromInfoCoroutine()
    {
        actor.finishedBuildingAccessories = false;
        actor.ClearAccessories(Actor_Accessory_AttachPoint.All);

        // The override list, when set, wins over the info's equipped accessories. An empty
        // override list therefore leaves the avatar bare.
        List<AvatarAccessoryInfo> accessories = overrideAccessories;

        if (accessories == null)
        {
            accessories = info.FindMyEquippedAccessories();
        }

        if (accessories != null)
        {
            // Receives the result of each attach through the callback. It is used only for the
            // verbose log and keeps the last non-null value.
            Actor_AttachedAccessory attached = null;
            for (int i = 0; i < accessories.Count; i++)
            {
                AvatarAccessoryInfo accessory = accessories[i];
                AvatarAccessoryDef def = accessory.def as AvatarAccessoryDef;
                if (def == null) continue;

                if (SingletonManagerBase<AvatarManager>.instance.debugVerbose)
                {
                    Dbg.Log(" - " + accessory.def.defName);
                }

                yield return
                    SYBEVAN.instance.StartCoroutine(actor.AttachAccessoryWithInfo(accessory, inAttached => { attached = inAttached; }, false));

                if (SingletonManagerBase<AvatarManager>.instance.debugVerbose && attached != null) Dbg.Log(attached.def.defName + "    - attached!");
            }
            // Runs once after all attaches instead of per accessory. It is skipped when there is
            // no list at all.
            actor.UpdateAttachedAccessoriesForCurrentMesh();
        }

        actor.finishedBuildingAccessories = true;

        yield break;
    }
   
    #endregion
}
