/*
 * Builds and drives one animated avatar. A coroutine pipeline loads the body model, its animator
 * controller and clip data, eye and pattern textures, and footstep effects from asset bundles,
 * wires them into an OffsetBase, Animated and mesh hierarchy, and then shows the result. Static
 * caches keyed by bundle-derived strings keep inactive copies of loaded meshes and controllers,
 * and pending sets make concurrent builds of the same asset wait instead of loading it twice.
 * Accessories live in one list, stay hidden until UpdateAttachedAccessoriesForCurrentMesh parents
 * them to bone nodes, and are counted into accessory sets that can add attachments, scale the
 * body, alter animation speed or play sounds. Animation, accessory placement and colour calls need
 * BuildActor to have created the mesh and animator first, and finishedBuilding reports when it
 * has. The remaining code tracks foot contact, fades a dirt tint and sampled fake lighting into
 * shader colours, and edits materials and render queues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lifecycle hooks arrive through ManagedBehaviour overrides rather than Unity messages; the
/// per-actor state below is rebuilt by BuildActor, while the static caches are shared by every
/// actor.
/// </summary>
public class Actor : ManagedBehaviour {
	/// <summary>
	/// Read when LoadAndApplyBody captures foot nodes and when BuildActor loads effects; when it is
	/// false, the foot node and foot state arrays stay null and UpdateFootStates returns at its
	/// guard.
	/// </summary>
	public bool			usesFootstepFX						= false;
	
	// loaded def
	[NonSerialized] public string			avatarDefID;
	/// <summary>
	/// Set by either SetAvatarDef overload. LoadAndApplyBody stops with an error when it is null,
	/// and its bundleID is the mesh cache key.
	/// </summary>
	[NonSerialized] public AvatarDef		avatarDef;
	/// <summary>
	/// Optional chart ID; when it is non-empty, LoadAndApplyBody replaces the shared World animator
	/// path with the path of the referenced BundleIDDef.
	/// </summary>
	[NonSerialized] public string			animatorBundleIDDefID;
	[NonSerialized] public BundleIDDef		animatorBundleIDDef;
	
	// scale
	[NonSerialized] public float			avatarScale;
	
	// base
	[NonSerialized] private Transform		_offsetBase				= null;
	/// <summary>
	/// Created on first read as a child with identity local transform, so callers such as the dirt
	/// and shader helpers never need to check for it; the Animated root built by LoadAndApplyBody
	/// hangs beneath it. Unity's overloaded null test also makes a destroyed instance be rebuilt on
	/// the next read.
	/// </summary>
	public Transform offsetBase {
		get {
			if(_offsetBase == null) {
				_offsetBase								= (new GameObject("OffsetBase")).transform;
				_offsetBase.parent						= base.transform;
				
				_offsetBase.localPosition				= Vector3.zero;
				_offsetBase.localRotation				= Quaternion.identity;
				_offsetBase.localScale					= Vector3.one;
			}
			return _offsetBase;
		}
	}
	
    //
    // Cache
    //
    [NonSerialized] private static Transform _cacheBase = null;
    /// <summary>
    /// One root shared by all actors, created on first use with DoNotDestroyOnLoad added and then
    /// left inactive, so cached copies parented under it neither render nor run.
    /// </summary>
    public  static Transform cacheBase
    {
        get
        {
            if (_cacheBase == null)
            {
                _cacheBase = (new GameObject("AvatarCache")).transform;
                _cacheBase.gameObject.AddComponent<DoNotDestroyOnLoad>();
				
				_cacheBase.localPosition			= Vector3.zero;
				_cacheBase.localRotation			= Quaternion.identity;
				_cacheBase.localScale				= Vector3.one;
				
				_cacheBase.gameObject.SetActive(false);
            }

            return _cacheBase;
        }
    }

    /// <summary>
    /// One cache entry, pairing the key string with the inactive template copy; the controller and
    /// accessory entry classes below have the same shape.
    /// </summary>
    private class CachedAvatarMesh
    {
        public string hash;
        public GameObject gameObject;
    }
    /// <summary>
    /// Kept in insertion order; SetAvatarMeshWithHash evicts index 0 first.
    /// </summary>
    private static List<CachedAvatarMesh> _avatarMeshCache = new List<CachedAvatarMesh>();
    /// <summary>
    /// Keys whose load is in flight. LoadAndApplyBody waits a frame at a time while its key is
    /// here, and the loader removes the key on success or failure.
    /// </summary>
    private static HashSet<string> _avatarMeshPending = new HashSet<string>();
    /// <summary>
    /// Static, so body loads from all actors share one count toward the periodic asset clear in
    /// LoadAndApplyBody.
    /// </summary>
    static int _clearAssetsCounter = 0;

    /// <summary>
    /// Scans for the first entry with the key whose template still exists and returns a fresh
    /// Instantiate copy, so the caller owns the result and can reparent or destroy it without
    /// touching the cache. A hit does not reorder the list, so eviction stays by insertion age, not
    /// by use.
    /// </summary>
    private static GameObject GetAvatarMeshWithHash(string inHash)
    {
        int count = _avatarMeshCache.Count;
		for(int i=0; i<count; i++)
		{
			var cached = _avatarMeshCache[i];

			if (cached.hash == inHash && cached.gameObject != null)
			{
				return (GameObject)Instantiate(cached.gameObject);
			}
		}
		
		// If null is returned, the actor will need to load from launch file.
		return null;
	}

	/// <summary>
	/// The pending mark is cleared first; waiting loaders see that on their next frame and find the
	/// entry added below.
	/// </summary>
	private static void SetAvatarMeshWithHash(string inHash, GameObject inAvatarMeshGameObject)
	{
		_avatarMeshPending.Remove(inHash);
		
		// Capacity is 10: with 10 entries, the oldest insertion is destroyed and removed before
		// the new one is added, so the count never exceeds 10.
		if (_avatarMeshCache.Count >= 10)
		{
			if (_avatarMeshCache[0].gameObject != null)
			{
				Destroy (_avatarMeshCache[0].gameObject);
			}
			_avatarMeshCache.RemoveAt(0);
		}
		
		// A copy is stored rather than the caller's object, because the caller keeps using that
		// object as its live mesh.
		_avatarMeshCache.Add(new CachedAvatarMesh{hash = inHash, gameObject = (GameObject)Instantiate(inAvatarMeshGameObject)});

		// The copy is marked to survive scene loads, moved under the inactive cacheBase and
		// renamed with its key, which keeps the template hidden and easy to find in the hierarchy.
		DontDestroyOnLoad(_avatarMeshCache[_avatarMeshCache.Count-1].gameObject);
		_avatarMeshCache[_avatarMeshCache.Count-1].gameObject.transform.parent = Actor.cacheBase;
        _avatarMeshCache[_avatarMeshCache.Count-1].gameObject.name = "CachedAvatarMesh-" + inHash;
    }

    private class CachedAnimatorController
    {
        public string hash;
        public GameObject gameObject;
    }
    /// <summary>
    /// Controller templates keyed by body bundle plus animator path, each already carrying that
    /// body's override clips; the pending set below works like the mesh one.
    /// </summary>
    private static List<CachedAnimatorController> _animatorControllerCache = new List<CachedAnimatorController>();
	private static HashSet<string> _animatorControllerPending = new HashSet<string>();
	
    /// <summary>
    /// Same lookup as GetAvatarMeshWithHash, returning a private copy of the configured controller
    /// object.
    /// </summary>
    private static GameObject GetAnimatorControllerWithHash(string inHash)
    {
        int count = _animatorControllerCache.Count;
		for(int i=0; i<count; i++)
		{
			var cached = _animatorControllerCache[i];

			if (cached.hash == inHash && cached.gameObject != null)
			{
				return (GameObject)Instantiate(cached.gameObject);
			}
		}
		
		return null;
	}

	/// <summary>
	/// Empties all three caches and pending sets, so later lookups miss and reload. Clearing a
	/// pending set also releases any loader currently waiting on those keys, and that loader then
	/// starts its own load.
	/// </summary>
	public static void ClearCache()
	{
		_animatorControllerCache.Clear();
		_animatorControllerPending.Clear();
		_avatarMeshCache.Clear();
		_avatarMeshPending.Clear();
		_avatarAccessoryCache.Clear();
		_avatarAccessoryPending.Clear();
	}

	private static void SetAnimatorControllerWithHash(string inHash, GameObject inAnimControllerGameObject)
	{
		_animatorControllerPending.Remove(inHash);
		
		// Capacity 5 for controllers; eviction works as it does for meshes.
		if (_animatorControllerCache.Count >= 5)
		{
			if (_animatorControllerCache[0].gameObject != null)
			{
				Destroy (_animatorControllerCache[0].gameObject);
			}
			_animatorControllerCache.RemoveAt(0);
		}
		
		_animatorControllerCache.Add(new CachedAnimatorController{hash = inHash, gameObject = (GameObject)Instantiate(inAnimControllerGameObject)});
		DontDestroyOnLoad(_animatorControllerCache[_animatorControllerCache.Count-1].gameObject);
        _animatorControllerCache[_animatorControllerCache.Count-1].gameObject.transform.parent = Actor.cacheBase;
        _animatorControllerCache[_animatorControllerCache.Count-1].gameObject.name = "CachedAnimController-" + inHash;
    }

    private class CachedAvatarAccessory
    {
        public string hash;
        public GameObject gameObject;
    }
    private static List<CachedAvatarAccessory> _avatarAccessoryCache = new List<CachedAvatarAccessory>();
	private static HashSet<string> _avatarAccessoryPending = new HashSet<string>();
	
    private static GameObject GetAvatarAccessoryWithHash(string inHash)
    {
        int count = _avatarAccessoryCache.Count;
		for(int i=0; i<count; i++)
		{
			var cached = _avatarAccessoryCache[i];

			if (cached.hash == inHash && cached.gameObject != null)
			{
				return (GameObject)Instantiate(cached.gameObject);
			}
		}
		
		return null;
	}

	private static void SetAvatarAccessoryWithHash(string inHash, GameObject inAvatarAccessoryGameObject)
	{
		_avatarAccessoryPending.Remove(inHash);
		
		// Capacity 100 for accessories, with the same oldest-first eviction.
		if (_avatarAccessoryCache.Count >= 100)
		{
			if (_avatarAccessoryCache[0].gameObject != null)
			{
				Destroy (_avatarAccessoryCache[0].gameObject);
			}
			_avatarAccessoryCache.RemoveAt(0);
		}
		
		_avatarAccessoryCache.Add(new CachedAvatarAccessory{hash = inHash, gameObject = (GameObject)Instantiate(inAvatarAccessoryGameObject)});
		DontDestroyOnLoad(_avatarAccessoryCache[_avatarAccessoryCache.Count-1].gameObject);
        _avatarAccessoryCache[_avatarAccessoryCache.Count-1].gameObject.transform.parent = Actor.cacheBase;
        _avatarAccessoryCache[_avatarAccessoryCache.Count-1].gameObject.name = "CachedAvatarAccessory-" + inHash; 
    }
	
	/// <summary>
	/// False when no local avatar exists; otherwise true only for the actor held by that local
	/// avatar.
	/// </summary>
	public bool IsLocal() {
		if(Avatar_Local.instance == null) {
			return false;
		}
		return Avatar_Local.instance.actor == this;
	}
	
	//
	// Properties
	//
	// attach points
	[NonSerialized]		public string		currentAnim								= "Movement";
						/// <summary>
						/// Head, ear and tail bones are found by name in LoadAndApplyBody and stay
						/// null when the model lacks the bone; MUpdate scales the ear and tail
						/// joints.
						/// </summary>
						private Transform	_headNode								= null;
	public Transform HeadNode {
		get {
			return _headNode;
		}
	}
						private Transform	_earNode								= null;
	public Transform EarNode {
		get {
			return _earNode;
		}
	}
						private Transform	_tailNode								= null;
	public Transform TailNode {
		get {
			return _tailNode;
		}
	}

	/// <summary>
	/// Reads the attach node array directly, so it needs LoadAndApplyBody to have filled
	/// _attachNodes first; a model without this node gives null.
	/// </summary>
	public Transform ChatBubbleNode {
		get {
			return _attachNodes[(int)Actor_AttachNode.NodePersistentChatBubble];
		}
	}
	
	public Transform PersistentEmoteNode {
		get {
			return _attachNodes[(int)Actor_AttachNode.NodePersistentEmote];
		}
	}

	/// <summary>
	/// The set whose member accessories are all attached, as recomputed by
	/// RecalcuateActiveAvatarAccessorySetDef; null when no set is complete.
	/// </summary>
	public AvatarAccessorySetDef	ActiveAccessorySetDef 					{ get { return _activeAvatarAccessorySetDef; } }
	private AvatarAccessorySetDef	_activeAvatarAccessorySetDef			= null;
	
	/// <summary>
	/// Tracks whether set attachments are switched on, so repeated SetAllSetAttachmentsActive calls
	/// with the same value return early; the audio list holds the sounds that the enabling call
	/// started.
	/// </summary>
	private bool						specialAvatarAccessorySetActive		= false;
	private List<RuntimeAudioObject>	specialAvatarAccessorySetPlayingAudio = new List<RuntimeAudioObject>();
	
	// base
	private Transform	_baseTransform							= null;
	/// <summary>
	/// The Animated root created in LoadAndApplyBody, null before the first body load. Show and
	/// Hide toggle it, and its localScale carries avatarScale and any set multiplier.
	/// </summary>
	public Transform baseTransform {
		get {
			return _baseTransform;
		}
	}
						/// <summary>
						/// _meshObject is the instantiated body model; the three skinned objects
						/// below are its Body (or Bengal), Eyes and EyeLash children, found by
						/// name.
						/// </summary>
						private GameObject	_meshObject								= null;
						private GameObject	_meshSkinnedObject						= null;
						private GameObject	_meshSkinnedEyeObject					= null;
						private GameObject	_meshSkinnedEyeLashObject				= null;
	/// <summary>
	/// The Animator on the body model; the animation methods reach it only after VerifyMeshAnimator
	/// passes.
	/// </summary>
	[NonSerialized]		private Animator	_meshAnimator							= null;
						/// <summary>
						/// _attachNodes is indexed by (int)Actor_AttachNode and _footFXNodes by
						/// foot index, both filled in LoadAndApplyBody; an entry is null where the
						/// model lacks that node.
						/// </summary>
						private Transform[]	_attachNodes							= null;
						private Transform[]	_footFXNodes							= null;

	// LOD
	private bool					_isVisible					= false;
	/// <summary>
	/// The level last applied by SetQuality, copied onto each new accessory in
	/// AttachAccessoryWithInfo.
	/// </summary>
	private QualityLevel			_quality					= QualityLevel.Default;
	
	// anim controller
	private RuntimeAnimatorController	__meshAnimatorController				= null;
	/// <summary>
	/// Set by SetCustomRuntimeAnimatorController; while it is true, IsMovementState reports false.
	/// </summary>
	private bool						_usingCustomAnimatorController			= false;
	
	// colors
	private ColorDef					_bodyColor0Ref							= null;
	/// <summary>
	/// Together with _bodyColor0Ref, these hold body slots 0 to 2 and eye slot 3 as set by
	/// SetBodyColor; UpdateBodyColors does nothing until all four are non-null.
	/// </summary>
	private ColorDef					_bodyColor1Ref							= null;
	private ColorDef					_bodyColor2Ref							= null;
	private ColorDef					_eyeColor0Ref							= null;
	
	// fake lights
	private Color						_lastFakeLightMultColor					= Color.white;
	/// <summary>
	/// _lastFakeLightMultColor is the last probe multiplier written and is compared against to skip
	/// redundant writes; _lastFakeLightAnimated remembers whether dynamic lighting was detected,
	/// and _fakeLightRoutine is the per-frame refresh started when it was.
	/// </summary>
	private bool						_lastFakeLightAnimated					= false;
	private Coroutine					_fakeLightRoutine						= null;
	
	// dirt overlay
	private bool						_dirtShaderEnabled						= false;
	/// <summary>
	/// Starts empty, and SetQuality passes this same value back, so only a genuinely new ground
	/// name reaches the dirt switch.
	/// </summary>
	private string						_lastGroundCollisionName				= string.Empty;
	/// <summary>
	/// The dirt tint fades toward _dirtTargetColor: _dirtAccel is the change per second applied to
	/// _dirtCurrentLerp, which is clamped to 0 to 1 and sets the tint's alpha.
	/// </summary>
	private float						_dirtAccel								= 0;
	private Color						_dirtTargetColor						= Color.white;
	private Color						_dirtCurrentColor						= Color.white;
	private float						_dirtCurrentLerp						= 0;
	
	// footstep fx
	private FX[]						_footFX									= new FX[4];
						
	/// <summary>
	/// Holds the last name given to EnableFootFXForCollisionName. _footGroundState holds one
	/// Actor_FootState per foot and exists only if usesFootstepFX was set during LoadAndApplyBody;
	/// _footFX above holds the per-foot effect scripts and stays null where no node or script was
	/// found.
	/// </summary>
	private		string							_currentFootFXCollisionName		= "-1";
	private		Actor_FootState[]				_footGroundState;

	// eye lash
    private     string                          _eyeTextureBundleID             = "Eye01";
    /// <summary>
    /// The eye and pattern IDs used by a build when SetEyeTexture or SetBodyPatternTexture was not
    /// called first.
    /// </summary>
    private     string                          _patternTextureBundleID         = "Pattern00";
	/// <summary>
	/// _eyeLashEnabled is reapplied by BuildActor; _attachedAccessories is the single list that
	/// every accessory method reads and edits.
	/// </summary>
	private 	bool							_eyeLashEnabled					= true;
	private     List<Actor_AttachedAccessory>   _attachedAccessories            = new List<Actor_AttachedAccessory>();

    // viewer/internal flags
    private     bool                            _isHighPriority                 = false;
	/// <summary>
	/// _isHighPriority is forwarded to the bundle loader for body and accessory models;
	/// _finishedBuilding turns true only when BuildActor reaches its last line.
	/// </summary>
	private     bool							_finishedBuilding				= false;
    private     bool                            _finishedBuildingAccessories    = false;

	// flags
	public bool finishedBuilding {
		get {
			return _finishedBuilding;
		}
	}
	public bool finishedBuildingAccessories {
		get {
			return _finishedBuildingAccessories;
		}
		set {
			_finishedBuildingAccessories = value;
		}
	}
	
	// anim routines
	private Coroutine					_crossFadeRoutine						= null;
	/// <summary>
	/// Handles for the running cross-fade and one-shot watchers; PlayAnim refuses new animations
	/// while _crossFadeRoutine is non-null.
	/// </summary>
	private Coroutine					_oneShotRoutine							= null;
	
	// optimization
	private static Dictionary<string, int>	abd					= null;
	
	//
	// MB
	//
	public override void MAwake() {
	}
	
	public override void MOnEnable()
	{
	
	}
	
	/// <summary>
	/// Only drops the references to the animator and its controller after the base teardown.
	/// </summary>
	public override void MOnDestroy() {
		base.MOnDestroy();
		
		if(__meshAnimatorController != null) {
			__meshAnimatorController						= null;
		}
        if(_meshAnimator != null) {
			_meshAnimator									= null;
		}
	}
	
	public override void MOnDisable()
	{
		base.MOnDisable();

		// Clearing currentAnim lets the next PlayAnim with any name pass its same-name check. If
		// BuildActor then runs, it replays this empty name, and PlayAnim returns at that check
		// without playing anything.
		currentAnim = string.Empty;
		
		// shutoff any pending coroutines
		if(_oneShotRoutine != null) {
			// Both handles are stopped and nulled, so a cross-fade interrupted here cannot leave
			// _crossFadeRoutine set and block every later PlayAnim.
			StopCoroutine(_oneShotRoutine);
			_oneShotRoutine									= null;
		}
		if(_crossFadeRoutine != null) {
			StopCoroutine(_crossFadeRoutine);
			_crossFadeRoutine								= null;
		}
	}
	
	/// <summary>
	/// Runs every frame. A zero localScale collapses the ear or tail joint and everything under it,
	/// and a scale of one restores it; the flags come from UpdateAttachedAccessoriesForCurrentMesh.
	/// </summary>
	public override void MUpdate() {
		
		// This is to accomodate the runt animation which forgets to turn off the ears and tail sometimes.
		
		
		if(EarNode != null)
		{	
			if (hideEars) 
			{
				EarNode.transform.localScale = Vector3.zero;
			}
			else
			{
				EarNode.transform.localScale = Vector3.one;
			}
		}
		if(TailNode != null)
		{
			if (hideTail) 
			{
				TailNode.transform.localScale = Vector3.zero;
			}
			else
			{
				TailNode.transform.localScale = Vector3.one;
			}
		}
	}
	
	public override void MStart()
	{
	
	}
	
	
	// Accessory "Special Fun" stuff.
	[NonSerialized] public bool hideEars;
	/// <summary>
	/// hideEars follows accessories with disableEarLayer, and hideTail follows a centred Tail
	/// accessory; UpdateAttachedAccessoriesForCurrentMesh recomputes both from scratch.
	/// </summary>
	[NonSerialized] public bool hideTail;
	
	
	//
	// init
	//
    public void SetAvatarDef(AvatarDef inDef)
    {
        // Takes the ID and scale from the def. The scale reaches the model at the next body load
        // or set recalculation.
        avatarDef       = inDef;
		avatarDefID     = inDef.defID;
        avatarScale     = avatarDef.scale;
    }
	
   	/// <summary>
   	/// Resolves the def by ID through the chart data, then reads its scale at once.
   	/// </summary>
   	public void SetAvatarDef(string inAvatarDefID)
	{
        avatarDefID     = inAvatarDefID;
        avatarDef       = ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID(avatarDefID, true);
        avatarScale     = avatarDef.scale;
    }
 
  	//
	// build
	//
	
	// public entry
	public IEnumerator BuildActor(bool inHighPriority = false, QualityLevel inTextureQuality = QualityLevel.Default, QualityLevel inShaderQuality = QualityLevel.Default)
	{
		// The order matters: the body comes first because it creates the mesh, animator and nodes
		// that later steps write to; then eye and pattern textures, then foot effects, and only
		// then quality, colours and Show. Clearing the flag first means callers polling
		// finishedBuilding see false for the whole run.
		_finishedBuilding = false;
		
		// Stored for LoadAndApplyBody and the accessory loads, which pass it to the bundle loader.
		_isHighPriority = inHighPriority;
		
		// hide by default
		Hide();
		
		// load model, build hierarchy, and apply animator
		yield return SYBEVAN.instance.StartCoroutine(LoadAndApplyBody());
		// Each sub-step runs on SYBEVAN.instance, and yielding the returned Coroutine waits for it
		// to finish. Unity's overloaded null test is true once this component or its object is
		// destroyed, so each check ends the build instead of touching a dead actor.
		if(this == null || gameObject == null) yield break;
		// Each 0.1 second wait spreads the build steps across later frames.
		yield return new WaitForSeconds (0.1f);
		
		// build material colors
		yield return SYBEVAN.instance.StartCoroutine(LoadAndApplyEyeTexture());
		if(this == null || gameObject == null) yield break;
		yield return new WaitForSeconds (0.1f);
		yield return SYBEVAN.instance.StartCoroutine(LoadAndApplyBodyPatternTexture(inTextureQuality));
		if(this == null || gameObject == null) yield break;
		yield return new WaitForSeconds (0.1f);
		
		// load fx objects
		if(usesFootstepFX) {
			yield return SYBEVAN.instance.StartCoroutine(UpdateFootFXObjects());
		}
		if(this == null || gameObject == null) yield break;
		
		// set flag
		SetEyeLash(_eyeLashEnabled);
		SetQuality(inShaderQuality, true, true, true);
		
		// this must come before show so all colors are assigned before displaying
		offsetBase.SetAllChildMultiShaderDirty(false);
		UpdateLightingAndDirtColors(string.Empty, true);
		yield return null;
		SetProbeMultColor(Color.white);
		
		// show
		Show();
		
		// if anim is set, play it back
		string nCurrentAnim = currentAnim;
		// currentAnim is cleared before it is replayed, so PlayAnim's same-name check does not
		// skip it. With the default Movement, a fresh build therefore starts the Movement state.
		currentAnim = string.Empty;
		PlayAnim(nCurrentAnim);
		
		// Reached only when no destroy check ended the run earlier.
		_finishedBuilding = true;
	}
	
	public void Debug_ChangeScale(float inNewScale = -1)
	{
		// -1 means keep the current scale, and any other value replaces avatarScale before it is
		// applied. Only avatarScale is used here, without the Scale set multiplier that
		// RecalcuateActiveAvatarAccessorySetDef applies.
		if(inNewScale != -1) {
			avatarScale = inNewScale;
		}
		
		_baseTransform.transform.localScale = new Vector3(avatarScale, avatarScale, avatarScale);
	}

	// body load
	public IEnumerator LoadAndApplyBody()
	{
	
		// error checking
		if(SingletonManagerBase<BundleManager>.instance == null) {
			Debug.LogError("BundleManager is NULL");
			yield break;
		}
		if(avatarDef == null) {
			Debug.LogError("avatarDef is NULL");
			yield break;
		}
		
		// get hash
        string bundlePath = avatarDef.fullBundleID;
        // The mesh cache key is avatarDef.bundleID, while the load path is fullBundleID +
        // "Model_HQ/". If another actor is loading the same body, this waits a frame at a time
        // until that loader removes the key, then reads the cache that loader filled.
        bool isPendingMesh = _avatarMeshPending.Contains(avatarDef.bundleID);
		while (isPendingMesh)
		{
			yield return null;
			isPendingMesh = _avatarMeshPending.Contains(avatarDef.bundleID);
		}
		// A hit returns a private copy. A miss, including an entry whose template was destroyed,
		// falls through to loading.
		_meshObject = GetAvatarMeshWithHash(avatarDef.bundleID);
        if(_meshObject == null) {
			
			// Marked pending before the first yield, so actors that start meanwhile wait instead
			// of loading the same bundle.
			_avatarMeshPending.Add(avatarDef.bundleID);

			// load model
        	yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.InstantiateBundledAssetAtPath<GameObject>(
        		bundlePath + "Model_HQ/",
        		delegate(GameObject loadedAsset)
        		{
 					_meshObject = loadedAsset;
        		},

                new Vector3(), new Quaternion(), null, QualityLevel.Default, false, _isHighPriority
        	));
            // The loaded instance stays as this actor's mesh; SetAvatarMeshWithHash stores a
            // separate copy and clears the pending mark.
            if (_meshObject != null)
            {
                if (avatarDef == null)
                {
                    Dbg.LogError("avatarDef is NULL!");
                }

            	SetAvatarMeshWithHash(avatarDef.bundleID, _meshObject);
            }
		}
        // Reached on a failed load. Removing the pending key lets waiting actors stop waiting,
        // miss the cache and attempt the load themselves.
        if (_meshObject == null)
        {
            _avatarMeshPending.Remove(avatarDef.bundleID);
            Dbg.LogError("Unable to load mesh");
            yield break;
        }
   
        // From here on _meshObject is valid; it is renamed with its bundle ID.
        _meshObject.name = avatarDef.bundleID + "_MESH_OBJ";
        _meshAnimator = _meshObject.GetComponent<Animator>();
        if (_meshAnimator == null)
        {
            Dbg.LogError("_meshAnimator is NULL!");
        }
		_meshAnimator.logWarnings = false;
		
		// create default root structure (and use avatar scale - this may chance per body part in the future)
		_baseTransform 									= (new GameObject("Animated")).transform;
		// The Animated root starts inactive and stays hidden until Show. Its uniform scale is
		// avatarScale, so 1.2 gives (1.2, 1.2, 1.2), and the model sits under it at identity, so
		// that scale alone sizes it.
		_baseTransform.gameObject.SetActive(false);
		
		_baseTransform.transform.parent					= offsetBase;
		_baseTransform.transform.localRotation			= Quaternion.identity;
		_baseTransform.transform.localScale				= new Vector3(avatarScale, avatarScale, avatarScale);
		_baseTransform.transform.localPosition			= Vector3.zero;
		
		// parent model
		_meshObject.transform.parent 					= _baseTransform;
		_meshObject.transform.localRotation 			= Quaternion.identity;
		_meshObject.transform.localScale 				= Vector3.one;
		_meshObject.transform.localPosition 			= Vector3.zero;
		
		// split all materials (for accessories)
		_baseTransform.SplitAllMaterials();
		
		// case if there is an Animator Bundle override
        string animatorBundlePath = "/Avatars/Shared/Animators/World";
        // This is the default controller path. With animatorBundleIDDefID set, the def's path
        // replaces the last segment, so a def path P gives "/Avatars/Shared/Animators/" + P.
        if (!string.IsNullOrEmpty(animatorBundleIDDefID))
        {
            animatorBundleIDDef = ChartDataObject<BundleIDDef, BundleIDChartData>.GetDefWithDefID(animatorBundleIDDefID, true);
            animatorBundlePath = "/Avatars/Shared/Animators/" + animatorBundleIDDef.path;
        }
		
		// animation clips (MOVED)
		string animatorControllerHash = avatarDef.bundleID + "-" + animatorBundlePath;
		// The controller key joins body and animator path, so bundle ID B with the default path
		// gives "B-/Avatars/Shared/Animators/World". The body is part of the key because the
		// override clips come from that body's own clip data. The wait and lookup follow the same
		// pattern as the mesh, on its own pending set.
		bool isPendingAnimatorController = _animatorControllerPending.Contains(animatorControllerHash);
		while (isPendingAnimatorController)
		{
			yield return null;
			isPendingAnimatorController = _animatorControllerPending.Contains(animatorControllerHash);
		}
		GameObject animatorControllerObject = GetAnimatorControllerWithHash(animatorControllerHash);
		
		Animator animator = null;
		
		// On a miss: load the controller prefab, load this body's clip data, build an override
		// controller from them, and only then cache it.
		if(animatorControllerObject == null) {
			
			_animatorControllerPending.Add(animatorControllerHash);
			
			// load animator controller
			yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.InstantiateBundledAssetAtPath<GameObject>(
				// file
                animatorBundlePath,
				
				// data
				delegate(GameObject loadedAsset)
				{
					animatorControllerObject = loadedAsset;
				}
			));
		
			
			// error check instance
			if(animatorControllerObject == null) {
				// Each failure path from here removes the pending key before leaving, so other
				// actors waiting on it stop waiting.
				Dbg.LogError("Unable to load AnimatorController " + animatorBundlePath);
				
				_animatorControllerPending.Remove(animatorControllerHash);
				
				yield break;
			}
			
			// The actor may have been destroyed while the controller was loading.
			if(this == null || offsetBase == null || gameObject == null) {
				_animatorControllerPending.Remove(animatorControllerHash);
				yield break;
			}
			
			// hookup
			animatorControllerObject.transform.parent		= transform;
			
			// extract clip data into override controller
			animator = animatorControllerObject.GetComponent<Animator>();
			// A controller object without an Animator only logs and releases the key; it is not
			// cached.
			if(animator == null) {
				_animatorControllerPending.Remove(animatorControllerHash);
				Dbg.LogError(gameObject.name + " animator is NULL");
			} else {
				// load in clip data
				ActorAnimationClipsDataObject cAnimationClipsData = null;
				
				// :: SHOT DATA ::
				string cClipDataBundleID = bundlePath + "AnimationClipsData/";
				
				// :: LOAD DATA ::
				yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<ActorAnimationClipsDataObject>(
					// file
					cClipDataBundleID,
		
					// data
					delegate(ActorAnimationClipsDataObject loadedAsset)
					{
						cAnimationClipsData = loadedAsset;
					}
				));
				
				// :: CHECK DATA ::
				if(cAnimationClipsData == null) {
					Dbg.LogError("Unable to load AnimationClipData " + cClipDataBundleID);
					_animatorControllerPending.Remove(animatorControllerHash);
					yield break;
				}

				// offset animation being used
                AnimatorOverrideController nOverride = new AnimatorOverrideController();
                // a hack to work around a Unity bug where the AnimatorOverrideController won't properly take the original
                // clips into account when no overrides are set
                var tempController = animator.runtimeAnimatorController;
                animator.runtimeAnimatorController = null;
                nOverride.runtimeAnimatorController = tempController;
                animator.runtimeAnimatorController = nOverride;

				// Each clip of the base controller is looked up by name in the clip data, and a
				// match replaces it, so a base clip named Walk takes the data clip named Walk.
				// Null data entries are logged and skipped, and base clips with no match keep
				// their original clip.
				for (int iClip = 0; iClip < nOverride.runtimeAnimatorController.animationClips.Length; iClip++)
				{
					string cClipName = nOverride.runtimeAnimatorController.animationClips[iClip].name;
					
					AnimationClip cAnimationClip = null;
					
					// :: FIND IT ::
					for (int iDataClip = 0; iDataClip < cAnimationClipsData.animationClips.Count; iDataClip++)
					{
						if (cAnimationClipsData.animationClips[iDataClip] == null) {
							Dbg.LogError("Null clip found on " + avatarDef.defName + " AnimationClipsData");
							continue;
						} else if (cAnimationClipsData.animationClips[iDataClip].name == cClipName) {
						
							cAnimationClip = cAnimationClipsData.animationClips[iDataClip];
							break;
						}
					}
					
					// :: ERROR CHECK ::
					if(cAnimationClip == null) {
						Dbg.LogError("Unable to load AnimationClip " + cClipName);
						continue;
					}
					
					// :: INSERT IT ::
					nOverride[cClipName] = cAnimationClip;
                }
                
                // Only a fully built override controller is cached; this call also clears the
                // pending key for waiting actors.
                SetAnimatorControllerWithHash(animatorControllerHash, animatorControllerObject);
			}
		}
			
		// get runtime-instanced animator controller
        animator = animatorControllerObject.GetComponent<Animator>();
        if (animator == null)
        {
            Dbg.LogError("_meshAnimator is NULL!");
        }
        __meshAnimatorController = animator.runtimeAnimatorController;
        if (__meshAnimatorController == null)
        {
            Dbg.LogError("__meshAnimatorController is NULL!");
        }
        // After the handover, the controller object is destroyed. Unity defers Destroy to the end
        // of the frame, so reading its Animator again right after still works.
        _meshAnimator.runtimeAnimatorController = __meshAnimatorController;
        
        // kill the old one
        Destroy(animatorControllerObject);
		
        // get runtime-instanced animator
        __meshAnimatorController = animatorControllerObject.GetComponent<Animator>().runtimeAnimatorController;
        if(__meshAnimatorController == null) {
			Dbg.LogError("Unable to load AnimatorController " + animatorBundlePath);
			
			_animatorControllerPending.Remove(animatorControllerHash);

			yield break;
		}
		
		// apply to mesh
		_meshAnimator.runtimeAnimatorController = __meshAnimatorController;

		// capture skinned body
    	Transform meshSkinnedTrans									= _meshObject.transform.FindSkinnedMeshObjectContainingName("Body");

    	// bengals and other cats dont have bodies, and pre-rigged models might break the standard body naming convention
    	if (meshSkinnedTrans == null) {
    		meshSkinnedTrans = _meshObject.transform.FindSkinnedMeshObjectContainingName("Bengal");
		}

        if (meshSkinnedTrans != null)
        {
            _meshSkinnedObject											= meshSkinnedTrans.gameObject;
        }

        // Without a body renderer the load stops here, leaving nodes and quality unset; the eye
        // and lash meshes below are optional and only logged.
        if(_meshSkinnedObject == null) {
			Dbg.LogError("Mesh has no Skinned Body mesh " + bundlePath);
			yield break;
		}

		// capture skinned eyes
		meshSkinnedTrans											= _meshObject.transform.FindSkinnedMeshObjectContainingName("Eyes");
		if(meshSkinnedTrans != null) {
			_meshSkinnedEyeObject									= meshSkinnedTrans.gameObject;
		}
		if(_meshSkinnedEyeObject == null) {
			Dbg.LogError("Mesh has no Skinned Eye mesh " + bundlePath);
		}

        // capture eyelashes
        meshSkinnedTrans											= _meshObject.transform.FindSkinnedMeshObjectContainingName("EyeLash");
        if(meshSkinnedTrans != null) {
			_meshSkinnedEyeLashObject								= meshSkinnedTrans.gameObject;
		}
		if(_meshSkinnedEyeLashObject == null) {
			Dbg.LogError("Mesh has no Skinned EyeLash mesh " + bundlePath);
		}
	
		// capture attach points
		int[] attachNodeValues 				= (int[])System.Enum.GetValues(typeof(Actor_AttachNode));
		_attachNodes						= new Transform[attachNodeValues.Length];
		for(int i=0; i<attachNodeValues.Length; i++) {
			_attachNodes[i]					= FindAttachNodeTransformOnMesh((Actor_AttachNode)attachNodeValues[i]);
		}
		
		// capture footstep fx
		if(usesFootstepFX) {
			// Foot nodes use the same indexing. The ground state array is fixed at four feet, all
			// starting Planted, so the first event a foot can produce is a lift.
			int[] fxNodeValues					= (int[])System.Enum.GetValues(typeof(Actor_Foot_FXNode));
			_footFXNodes						= new Transform[fxNodeValues.Length];
			for(int i=0; i<fxNodeValues.Length; i++) {
				_footFXNodes[i]					= FindFXNodeTransformOnMesh((Actor_Foot_FXNode)fxNodeValues[i]);
			}
			
			// init foot fx status
			_footGroundState = new Actor_FootState[4];
			for(int i = 0; i < 4; i++)
			{
				_footGroundState[i] = Actor_FootState.Planted;
			}
		}
		
		// check for head node
		_headNode										= _meshObject.transform.FindChildByName("Head");
		// Bone lookups by exact name; MUpdate scales the ear and tail joints found here.
		_earNode										= _meshObject.transform.FindChildByName("EarScale_jnt");
		_tailNode										= _meshObject.transform.FindChildByName("Tail_jnt");
		
		// set lod
		SetQuality(PlatformManager.Quality, true, true, false);
		
		// SetQuality above applied the platform level to everything under the actor; BuildActor
		// applies its requested shader level later. After this wait, UpdateBodyColors recolours
		// only if all four colour slots were set beforehand.
		yield return new WaitForSeconds (0.1f);
		
		// update colors will do all the work of updating the rend's material color and pattern values which set above
		// ideally this would be done before setting the avatar def
		UpdateBodyColors();
		
		// :: DEBUG ::
		if(_clearAssetsCounter >= 5) {
			// The static counter runs from 0 to 5 across body loads, so
			// SharedUtils.ClearAssets(false) runs on every sixth load: loads one to five raise it
			// to 5, and the sixth resets it and clears.
			_clearAssetsCounter = 0;
			SharedUtils.ClearAssets(false);
		} else {
			_clearAssetsCounter++;
		}
		
		// super weird bug on death
		if(offsetBase == null || gameObject == null) {
			Dbg.LogError("Tried to update destroyed actor!");
			yield break;
		}
		
		// Copying the actor's layer through offsetBase reaches the body and every other object
		// under that root.
		if (offsetBase != null) {
			offsetBase.SetLayer(gameObject.layer);
		}
	}
	
	/// <summary>
	/// Only Neck, Face and Feet accessories are toggled; true hides them and false shows them
	/// again, and other attach points are left alone.
	/// </summary>
	public void SetLowLOD(bool inLowLOD)
	{
		int cAccessoryCounter = _attachedAccessories.Count;
		for(int iAccs=0; iAccs < cAccessoryCounter; iAccs++) {
			Actor_AttachedAccessory cAccessory 	= _attachedAccessories[iAccs];
			
			if(cAccessory.attachPoint == Actor_Accessory_AttachPoint.Neck ||
		 	cAccessory.attachPoint == Actor_Accessory_AttachPoint.Face ||
		 	cAccessory.attachPoint == Actor_Accessory_AttachPoint.Feet) {
				cAccessory.SetActive(!inLowLOD);
			}
		}
	}

	
	// quality
	public void SetQuality(QualityLevel inQuality, bool inSetBody, bool inSetEyes, bool inSetAccessories) {
		// Default is resolved to the platform level before it is stored, so the stored level and
		// the level copied to new accessories come from the platform setting.
		if (inQuality == QualityLevel.Default)
		{
			inQuality = PlatformManager.Quality;
		}
		
		_quality = inQuality;
		// Pushes the level to every multi-shader under the actor transform, which includes
		// accessories parented anywhere beneath it.
		transform.SetAllChildMultiShaderQuality(inQuality);
		
		// set colors needs to be updated to support the new quality level
		UpdateLightingAndDirtColors(_lastGroundCollisionName, true);
	}
	
	//
	// destroy
	//
	public void ClearAll() {        
		// Destroying the Animated root removes the body and any accessory objects already parented
		// to its nodes; the list is then emptied without calling each accessory's own cleanup.
		if(_baseTransform != null && _baseTransform.gameObject != null) {
			SafeDestroy(_baseTransform.gameObject);
		}
		
		// clear entry
		_attachedAccessories.Clear();
	}
	
	public void ClearAccessories(Actor_Accessory_AttachPoint inAttachPoint = Actor_Accessory_AttachPoint.All)
	{
		// Walks backwards, so removing the current entry does not shift entries not yet visited.
		// All matches every accessory; any other value removes only accessories whose primary
		// point equals it.
		for(int iAcc=_attachedAccessories.Count-1; iAcc >= 0; iAcc--) {
			var cAcc = _attachedAccessories[iAcc];
			
			// accessory comparison
			if(inAttachPoint == Actor_Accessory_AttachPoint.All ||
			   inAttachPoint == cAcc.attachPoint) {
				
				_attachedAccessories.Remove(cAcc);
				// Uses the accessory's own Destroy rather than RemoveAttachedAccessory; the set is
				// recalculated once, after the loop.
				cAcc.Destroy();  
			}
		}
		
		// update the set def if any were removed
		RecalcuateActiveAvatarAccessorySetDef();
	}
	
	//
	// LOD/visibility
	//
	public void Show() {
		// The _isVisible flag makes Show and Hide idempotent. Before LoadAndApplyBody creates the
		// root, only the flag changes, and the root created later starts inactive either way.
		if(_isVisible) return;
		_isVisible = true;
		
		if(_baseTransform) {
			_baseTransform.gameObject.SetActive(true);
		}
	}
	public void Hide() {
		if(!_isVisible) return;
		_isVisible = false;
		
		if(_baseTransform) {
			_baseTransform.gameObject.SetActive(false);
		}
	}

	public void Destroy() {
	}
	
	//
	// utils
	//
	public Transform FindFXNodeTransformOnMesh(Actor_Foot_FXNode inFXNode) {
		
		// The node name is the enum member name. A miss is logged against the mesh object and null
		// is returned, which later leaves that foot without an effect.
		string cNodeName = inFXNode.ToString();
		Transform cNodeTransform = _meshObject.transform.FindChildByName(cNodeName);
		if(cNodeTransform != null) {
			return cNodeTransform;
		}
		
		// no soft-error if missing, we need anim points to init strictly
		Dbg.LogError("Missing fx point " + cNodeName + " on Object " + _meshObject.name, _meshObject);
		
		return null;
	}

	public Transform FindAttachNodeTransformOnMesh(Actor_AttachNode inAttachNode) {
		
		// Attach nodes are optional per model, so a miss returns null without a log;
		// GetAccessoryAttachNodeTransform is the variant that logs.
		var cNodeName 		= inAttachNode.ToString();
		Transform cNodeTransform = _meshObject.transform.FindChildByName(cNodeName);
		if(cNodeTransform != null) {
			return cNodeTransform;
		}
		
		return null;
	}
	
	public Transform GetAccessoryAttachNodeTransform(Actor_AttachNode inNode) {
		Transform cNodeTransform = _attachNodes[(int)inNode];
		if(cNodeTransform == null) {
			Dbg.LogError("Unable to find attach node: " + inNode.ToString() + " on: " + gameObject.name);
		}
		return cNodeTransform;
	}

	//
	//
	//
	public List<AvatarAccessoryDef> GetAllAttachedAccessoryDefs() {
		// Returns a new list on each call, so callers may change it or detach accessories while
		// iterating; GetAllAttachedAccessoryInfos below works the same way.
		List<AvatarAccessoryDef> cResult = new List<AvatarAccessoryDef>();
		for(int i=0; i < _attachedAccessories.Count; i++) {
			Actor_AttachedAccessory aAcc = _attachedAccessories[i];
			cResult.Add(aAcc.def);
		}
		return cResult;
	}	
	//
	//
	//
	public List<AvatarAccessoryInfo> GetAllAttachedAccessoryInfos() {
		List<AvatarAccessoryInfo> cResult = new List<AvatarAccessoryInfo>();
		for(int i=0; i < _attachedAccessories.Count; i++) {
			Actor_AttachedAccessory aAcc 	= _attachedAccessories[i];
			cResult.Add(aAcc.info);
		}
		return cResult;
	}	
	//
	//
	//
	public List<Actor_AttachedAccessory> GetAllAttachedAccessories() {
		// A shallow copy of the internal list: the accessory objects are shared, but the list is
		// not.
		List<Actor_AttachedAccessory> cResult = new List<Actor_AttachedAccessory>();
		for(int i=0; i < _attachedAccessories.Count; i++) {
			Actor_AttachedAccessory aAcc 	= _attachedAccessories[i];
			cResult.Add(aAcc);
		}
		return cResult;
	}	
	//
	//
	//
	public Actor_AttachedAccessory GetAttachedAccessoryOnAttachPoint(Actor_Accessory_AttachPoint inAttachPoint) {
		// Returns the first accessory in attach order whose primary point matches; second and
		// third points are not considered.
		for(int i=0; i < _attachedAccessories.Count; i++) {
			Actor_AttachedAccessory aAcc 	= _attachedAccessories[i];
			if(aAcc.attachPoint == inAttachPoint) {
				return aAcc;
			}
		}
		return null;
	}
	//
	//
	//
	public Actor_AttachedAccessory GetAttachedAccessoryWithInfo(AvatarAccessoryInfo inAvatarAccessoryInfo) {
		for(int i=0; i < _attachedAccessories.Count; i++) {
			Actor_AttachedAccessory aAcc 	= _attachedAccessories[i];
			if(aAcc.info == inAvatarAccessoryInfo) {
				return aAcc;
			}
		}
		return null;
	}
	//
	//
	//
	public Actor_AttachedAccessory GetAttachedAccessoryWithDefID(string inAvatarAccessoryDefID) {
		// Compares against info.def.defID, so each accessory in the list needs both info and its
		// def set.
		for(int i=0; i < _attachedAccessories.Count; i++) {
			Actor_AttachedAccessory aAcc 	= _attachedAccessories[i];
			if(aAcc.info.def.defID == inAvatarAccessoryDefID) {
				return aAcc;
			}
		}
		return null;
	}
	//
	//
	//
	public Actor_AttachedAccessory GetAttachedAccessoryWithInvIndex(int inAvatarAccessoryInvIndex) {
		for(int i=0; i < _attachedAccessories.Count; i++) {
			Actor_AttachedAccessory aAcc 	= _attachedAccessories[i];
			if(aAcc.info.invIndex == inAvatarAccessoryInvIndex) {
				return aAcc;
			}
		}
		return null;
	}

	public void SetAllSetAttachmentsActive(bool inEnable)
	{
		// Returns at once when the state is already current, so sounds are not started twice and
		// toggles are not repeated.
		if (specialAvatarAccessorySetActive == inEnable)
		{
			return;
		}
		
		specialAvatarAccessorySetActive = inEnable;
		
		// Only set attachments that have already loaded are toggled; ones still loading get the
		// active state chosen in AttachAttachment.
		for(int i = 0; i < _attachedAccessories.Count; i++)
		{
			if (_attachedAccessories[i].setAttachment != null)
			{
				_attachedAccessories[i].setAttachment.SetActive(inEnable);
			}
		}
		
		if (inEnable)
		{
			// Set sounds play only for the local player, on this actor's transform, and each
			// handle is kept so that disabling can stop it. This path reads ActiveAccessorySetDef,
			// so it expects an active set when enabling.
			if (IsLocal() && ActiveAccessorySetDef.specialPropertyRefs != null)
			{
				for (int i = 0; i < ActiveAccessorySetDef.specialPropertyRefs.Count; i++)
				{
					var audio = SingletonManagerBase<AudioManager>.instance.PlaySound(ActiveAccessorySetDef.specialPropertyRefs[i], Vector3.zero, base.transform, 0, true, null, null, true);
					specialAvatarAccessorySetPlayingAudio.Add(audio);
				}
			}
		}
		else if (specialAvatarAccessorySetPlayingAudio.Count > 0)
		{
			for(int i = 0; i < specialAvatarAccessorySetPlayingAudio.Count; i++)
			{
			
				// check against null to bypass local player muting
				if(specialAvatarAccessorySetPlayingAudio[i] != null) {	
					specialAvatarAccessorySetPlayingAudio[i].Stop(true);
				}
			}
		}
	}
	
	// remove
	public void RemoveAttachedAccessory(Actor_AttachedAccessory inAttachedAcc) {
		// A null argument is logged but still triggers the set recalculation at the end.
		if(inAttachedAcc == null) {
			Dbg.LogError("-------------------------- Trying to remove a NULL accessory");
		} else {
			// All five model slots are destroyed, with null ones ignored by SafeDestroy;
			// attachments loaded under these objects go with them as children.
			SafeDestroy(inAttachedAcc.accObjCentered);
			SafeDestroy(inAttachedAcc.accObjFrontLeft);
			SafeDestroy(inAttachedAcc.accObjFrontRight);
			SafeDestroy(inAttachedAcc.accObjBackLeft);
			SafeDestroy(inAttachedAcc.accObjBackRight);
	                                                   
			if(_attachedAccessories.Contains(inAttachedAcc)) {
				_attachedAccessories.Remove(inAttachedAcc);
			}
		}
		
		// check to see if this effects the active set def
		RecalcuateActiveAvatarAccessorySetDef();
	}

	public string[] GetPossibleAccessoryIDs()
	{
		return null;
	}
	
	//
	// accessory code
	//
	IEnumerator AttachAttachment(Actor_AttachedAccessory inAttachedAcc, bool inIsSetAttachment) {
		// checks
		if (SingletonManagerBase<BundleManager>.instance == null
			|| inAttachedAcc == null)
        {
			// Loads either the plain attachment or the set attachment of an accessory. It stops
			// quietly when the def lacks the requested kind, when the accessory has no options, or
			// when a set attachment is already present.
			yield break;
		}
			
		AvatarAccessoryDef accDef = inAttachedAcc.def;
		if (accDef == null)
		{
			yield break;
		}
		
		if (!inIsSetAttachment && !accDef.hasAttachment)
		{
			yield break;
		}
		
		if (inIsSetAttachment && !accDef.hasSetAttachment)
		{
			yield break;
		}
		
		if (inAttachedAcc.data == null && inAttachedAcc.footData == null)
		{
			yield break;
		}
		
		// Don't load this twice
		if (inIsSetAttachment && inAttachedAcc.setAttachment != null)
		{
			yield break;
		}
		
		// Special handling for feet-attached accessories
		
		string modelPath = inAttachedAcc.data != null ? inAttachedAcc.data.bundleID : inAttachedAcc.footData.frontBundleID;
		GameObject asset = null;
		
		// The path is the def's bundle, then the options' model ID, then a kind folder, so bundle
		// F and model B give F + B + "/Attachment/". Feet accessories use their front model ID.
		string path = inAttachedAcc.def.fullBundleID + modelPath + (inIsSetAttachment ? "/SetAttachment/" : "/Attachment/");
		yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.InstantiateBundledAssetAtPath<GameObject>(
			path,
			delegate(GameObject loadedAsset)
			{
				asset = loadedAsset;
			}
		));
		
		if (asset == null)
		{
			yield break;
		}
		
		asset.name = "FX";
		
		// Attachments hang under the centred object; feet accessories have none, so theirs hangs
		// under the front foot whose model it is loaded with. With neither, the instance goes.
		GameObject attachParent = inAttachedAcc.accObjCentered != null ? inAttachedAcc.accObjCentered
			: (inAttachedAcc.accObjFrontLeft != null ? inAttachedAcc.accObjFrontLeft : inAttachedAcc.accObjFrontRight);
		if (attachParent == null)
		{
			GameObject.Destroy(asset);
			yield break;
		}
		asset.transform.parent = attachParent.transform;
		asset.transform.localPosition = SharedUtils.Zero;
		asset.transform.localRotation = SharedUtils.Identity;
		// Set attachments start visible only when the active set has no special property. Plain
		// attachments keep the state they loaded with, and both get identity local position and
		// rotation on their parent.
		bool defaultActive = _activeAvatarAccessorySetDef != null && _activeAvatarAccessorySetDef.specialPropertyType == SpecialPropertyType.None;
		if (inIsSetAttachment)
		{
			asset.SetActive(defaultActive);
			inAttachedAcc.setAttachment = asset;
		}
		else
		{
			inAttachedAcc.attachment = asset;
		}	
	}
		
	//
	//
	//	
	public IEnumerator AttachAccessoryWithInfo(AvatarAccessoryInfo inInfo, Action<Actor_AttachedAccessory> outResult = null, bool inUpdateMeshNow = false) {
		
		// accessory def
		AvatarAccessoryDef cAccessoryDef	= inInfo.def as AvatarAccessoryDef;
		
		// The flow: load this body's options, evict accessories sharing the new one's attach
		// points, register it and load its models, then parent the models to the actor, hidden
		// until UpdateAttachedAccessoriesForCurrentMesh places them. The def is cast with as, so a
		// def of another type ends here.
		if(cAccessoryDef == null) {
            Dbg.LogError("No accessory def in accessory info on attach");
			yield break;
		}
		
		// e.g. "Face/Model_??_??/"
		string bundlePath						= cAccessoryDef.fullBundleID;

        // get bundle data
		AvatarAccessoryDataObject cAccessoryDataObject 			= null;
		AvatarAccessoryFootDataObject cAccessoryFootDataObject 	= null;
		
		// Feet accessories use a separate data type with front and back models; both kinds are
		// read from bundlePath + "data/".
		if (cAccessoryDef.attachPoint == Actor_Accessory_AttachPoint.Feet)
		{
			// Front
			yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<AvatarAccessoryFootDataObject>(
        		// file
        		bundlePath + "data/",
        		
        		// data
        		delegate(AvatarAccessoryFootDataObject loadedAsset)
        		{
		        	cAccessoryFootDataObject = loadedAsset;
        		}
			));
		}
		else
		{
			yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<AvatarAccessoryDataObject>(
        		// file
        		bundlePath + "data/",
        		
        		// data
        		delegate(AvatarAccessoryDataObject loadedAsset)
        		{
		        	cAccessoryDataObject = loadedAsset;
        		}
			));
		}
		
		// get options
		AvatarAccessoryOptions cAccessoryOptions 			= null;
		AvatarAccessoryFootOptions cAccessoryFootOptions 	= null;
		
		// Options are chosen by the body's def ID, so one accessory can sit differently on each
		// avatar.
		if (cAccessoryDef.attachPoint == Actor_Accessory_AttachPoint.Feet)
		{
			// error check data
			if(cAccessoryFootDataObject == null) {
				Dbg.LogError("Unable to load accessory Data Object for def: " + cAccessoryDef.defName + " " + bundlePath + "Data/");
				yield break;
			}
			
			// get options for this model
			cAccessoryFootOptions 	= cAccessoryFootDataObject.GetAccessoryOptionsForAvatarID(avatarDef.defID, true);
		}
		else
		{
			// error check data
			if(cAccessoryDataObject == null) {
				Dbg.LogError("Unable to load accessory Data Object for def: " + cAccessoryDef.defName + " " + bundlePath + "Data/");
				yield break;
			}
			
			// get options for this model
			cAccessoryOptions 		= cAccessoryDataObject.GetAccessoryOptionsForAvatarID(avatarDef.defID, true);
		}
		
		//
		// ALREADY_ATTACHED
		//
		List<Actor_AttachedAccessory> removeAccessories = null;
		
		// rem dupes at the attach point
		Actor_AttachedAccessory alreadyAttachedAcc 		= GetAttachedAccessoryOnAttachPoint(cAccessoryDef.attachPoint);
		// Conflicts are collected first and removed afterwards, so the list is not changed during
		// the scan. For example, a new Face accessory with attachPoint2 Neck removes the Face
		// holder, the Neck holder, and any accessory whose second or third point is Face.
		if(alreadyAttachedAcc != null) {
			removeAccessories = removeAccessories ?? new List<Actor_AttachedAccessory>();
			removeAccessories.Add(alreadyAttachedAcc);
		}
		
		// case if there is a secondary attachpoint
		if(cAccessoryDef.attachPoint2 != Actor_Accessory_AttachPoint.None) {
			alreadyAttachedAcc 							= GetAttachedAccessoryOnAttachPoint(cAccessoryDef.attachPoint2);
			if(alreadyAttachedAcc != null) {
				removeAccessories = removeAccessories ?? new List<Actor_AttachedAccessory>();
				removeAccessories.Add(alreadyAttachedAcc);
			}
		}
		
		// case if there is a third attachpoint
		if(cAccessoryDef.attachPoint3 != Actor_Accessory_AttachPoint.None) {
			alreadyAttachedAcc 							= GetAttachedAccessoryOnAttachPoint(cAccessoryDef.attachPoint3);
			if(alreadyAttachedAcc != null) {
				removeAccessories = removeAccessories ?? new List<Actor_AttachedAccessory>();
				removeAccessories.Add(alreadyAttachedAcc);
			}
		}
		
		// rem things that use the attach point as a secondary and tertiary attach point
		for(int iAttached = 0; iAttached < _attachedAccessories.Count; iAttached++) {
			alreadyAttachedAcc 							= _attachedAccessories[iAttached];
			if(alreadyAttachedAcc.def.attachPoint2 == cAccessoryDef.attachPoint || 
			   alreadyAttachedAcc.def.attachPoint3 == cAccessoryDef.attachPoint) {
				
				removeAccessories = removeAccessories ?? new List<Actor_AttachedAccessory>();
				removeAccessories.Add(alreadyAttachedAcc);
			}
		}
		
		// the actual removal
		if(removeAccessories != null) {
			for(int iRemove=0; iRemove<removeAccessories.Count; iRemove++) {
				RemoveAttachedAccessory(removeAccessories[iRemove]);
			}
		}

		//
		// CREATE
		//
		if(cAccessoryOptions == null && cAccessoryFootOptions == null)
		{
			// When neither options object exists, both defaults are filled in, so either branch of
			// the switch below has data.
			Dbg.LogError("Unable to load " + avatarDef.defName + " options for accessory " + cAccessoryDef.defName + ", using defaults!");
			cAccessoryOptions = AvatarAccessoryOptions.GetDefault();
			cAccessoryFootOptions = AvatarAccessoryFootOptions.GetDefault();
		}
				
		// make sure there is no "parent" accessory listed
		Actor_AttachedAccessory nAttachedAcc = new Actor_AttachedAccessory{
			def						= cAccessoryDef,
			info 					= inInfo,
			data 					= cAccessoryOptions,
			footData				= cAccessoryFootOptions,
			attachPoint				= cAccessoryDef.attachPoint
		};
		
		// hooup to avatar
		_attachedAccessories.Add(nAttachedAcc);
		
		// The accessory joins the list before its models load, so during the yields below lookups
		// already find it, and a concurrent attach on the same point can remove it.
		switch(nAttachedAcc.attachPoint) {
			case Actor_Accessory_AttachPoint.Feet:
				// cache path
				string frontModelBundlePath = bundlePath + cAccessoryFootOptions.frontBundleID + "/Model_HQ/";
				// Front feet share one model and back feet another; the right-hand copies are
				// mirrored later, when they are placed.
				string backModelBundlePath 	= bundlePath + cAccessoryFootOptions.backBundleID + 	"/Model_HQ/";
				
				// Front Left
				// load accessory
				if(cAccessoryFootOptions.frontLeft)
				{
					// Each foot loads only when its option flag is set, and a loaded piece is
					// hidden at once.
					yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.InstantiateBundledAssetAtPath<GameObject>(
						// file
						frontModelBundlePath,
						
						// data
						delegate(GameObject loadedAsset)
						{
							nAttachedAcc.accObjFrontLeft = loadedAsset;
						},

                        new Vector3(), new Quaternion(), null, QualityLevel.Default, false, _isHighPriority
					));
					
					// failsafe attach
					if(nAttachedAcc.accObjFrontLeft != null) {
						nAttachedAcc.accObjFrontLeft.transform.SplitAllMaterials();
						nAttachedAcc.accObjFrontLeft.SetActive(false);
					}
				}
				
				// Front Right
				// load accessory
				if(cAccessoryFootOptions.frontRight)
				{
					yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.InstantiateBundledAssetAtPath<GameObject>(
						// file
						frontModelBundlePath,
						
						// data
						delegate(GameObject loadedAsset)
						{
							nAttachedAcc.accObjFrontRight = loadedAsset;
						},

                        new Vector3(), new Quaternion(), null, QualityLevel.Default, false, _isHighPriority
					));
					
					// failsafe attach
					if(nAttachedAcc.accObjFrontRight != null) {
						nAttachedAcc.accObjFrontRight.transform.SplitAllMaterials();
						nAttachedAcc.accObjFrontRight.SetActive(false);
					}
				}
				
				// Back Left
				// load accessory
				if(cAccessoryFootOptions.backLeft)
				{
					yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.InstantiateBundledAssetAtPath<GameObject>(
						// file
						backModelBundlePath,
						
						// data
						delegate(GameObject loadedAsset)
						{
							nAttachedAcc.accObjBackLeft = loadedAsset;
						},

                        new Vector3(), new Quaternion(), null, QualityLevel.Default, false, _isHighPriority
					));
					
					//failsafe attach
					if(nAttachedAcc.accObjBackLeft != null) {
						nAttachedAcc.accObjBackLeft.transform.SplitAllMaterials();
						nAttachedAcc.accObjBackLeft.SetActive(false);
					}
				}
				
				// Back Right
				// load accessory
				if(cAccessoryFootOptions.backRight)
				{
					yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.InstantiateBundledAssetAtPath<GameObject>(
						// file
						backModelBundlePath,
						
						// data
						delegate(GameObject loadedAsset)
						{
							nAttachedAcc.accObjBackRight = loadedAsset;
						},

                        new Vector3(), new Quaternion(), null, QualityLevel.Default, false, _isHighPriority
					));
					
					// failsafe attach
					if(nAttachedAcc.accObjBackRight != null) {
						nAttachedAcc.accObjBackRight.transform.SplitAllMaterials();
						nAttachedAcc.accObjBackRight.SetActive(false);
					}
				}
				break;
				
			default:
				// e.g. "Face/Model_??_??/"
				string modelBundlePath = bundlePath + cAccessoryOptions.bundleID + "/Model_HQ/";
				// Copied onto the accessory so UpdateAttachedAccessoriesForCurrentMesh can set
				// hideEars.
				nAttachedAcc.disableEarLayer = cAccessoryOptions.disableEarLayer;
				
				// load accessory
				yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.InstantiateBundledAssetAtPath<GameObject>(
					// file
					modelBundlePath,
					
					// data
					delegate(GameObject loadedAsset)
					{
						nAttachedAcc.accObjCentered = loadedAsset;
					},

                    new Vector3(), new Quaternion(), null, QualityLevel.Default, false, _isHighPriority
				));
				
				// failsafe attach
				if(nAttachedAcc.accObjCentered != null) {
					nAttachedAcc.accObjCentered.transform.SplitAllMaterials();
				}
				break;
		}
		
		// in case the actor is destroyed in the middle of attaching an object
		if(this == null) {
			// If the actor died during loading, the accessory's own cleanup runs instead of
			// parenting; by this point it is already in the list.
			nAttachedAcc.Destroy();
			yield break;
		}
		
		// CENTER
		if(nAttachedAcc.accObjCentered != null) {
			// Each loaded piece is parented to the actor root and deactivated. Its renderer is its
			// own or, failing that, the one on the first skinned mesh found beneath it.
			nAttachedAcc.accTransCentered 									= nAttachedAcc.accObjCentered.transform;
			nAttachedAcc.accTransCentered.parent							= transform;
			nAttachedAcc.accObjCentered.SetActive(false);
			
			// find scaling
			nAttachedAcc.accRendererCentered                                = nAttachedAcc.accObjCentered.GetComponent<Renderer>();
			if(nAttachedAcc.accRendererCentered == null) {
				Transform skinnedObj = nAttachedAcc.accTransCentered.FindSkinnedMeshObject();
				if(skinnedObj != null) {
					nAttachedAcc.accRendererCentered = skinnedObj.GetComponent<Renderer>();
				}
			}
		}
		
		// FL
		if(nAttachedAcc.accObjFrontLeft != null) {
			nAttachedAcc.accTransFrontLeft 									= nAttachedAcc.accObjFrontLeft.transform;
			if(nAttachedAcc.accObjFrontLeft.transform == null)
				Dbg.LogError("@Dev Null acc transform! " + gameObject.name + ", " + nAttachedAcc.def.defName);
				
			nAttachedAcc.accTransFrontLeft.parent							= transform;
			nAttachedAcc.accObjFrontLeft.SetActive(false);
			
			// find scaling
			nAttachedAcc.accRendererFrontLeft								= nAttachedAcc.accObjFrontLeft.GetComponent<Renderer>();
			if(nAttachedAcc.accRendererFrontLeft == null) {
				Transform skinnedObj = nAttachedAcc.accTransFrontLeft.FindSkinnedMeshObject();
				if(skinnedObj != null) {
					nAttachedAcc.accRendererFrontLeft = skinnedObj.GetComponent<Renderer>();
				}
			}
		}
		// FR
		if(nAttachedAcc.accObjFrontRight != null) {
			nAttachedAcc.accTransFrontRight 								= nAttachedAcc.accObjFrontRight.transform;
			if(nAttachedAcc.accObjFrontRight.transform == null)
				Dbg.LogError("@Dev Null acc transform! " + gameObject.name + ", " + nAttachedAcc.def.defName);
				
			nAttachedAcc.accTransFrontRight.parent							= transform;
			nAttachedAcc.accObjFrontRight.SetActive(false);
			
			// find scaling
			nAttachedAcc.accRendererFrontRight								= nAttachedAcc.accObjFrontRight.GetComponent<Renderer>();
			if(nAttachedAcc.accRendererFrontRight == null) {
				Transform skinnedObj = nAttachedAcc.accTransFrontRight.FindSkinnedMeshObject();
				if(skinnedObj != null) {
					nAttachedAcc.accRendererFrontRight = skinnedObj.GetComponent<Renderer>();
				}
			}
		}
		
		// BL
		if(nAttachedAcc.accObjBackLeft != null) {
			if(nAttachedAcc.accObjBackLeft.transform == null)
				Dbg.LogError("@Dev Null acc transform! " + gameObject.name + ", " + nAttachedAcc.def.defName);
			
			nAttachedAcc.accTransBackLeft 									= nAttachedAcc.accObjBackLeft.transform;
			nAttachedAcc.accTransBackLeft.parent							= transform;
			nAttachedAcc.accObjBackLeft.SetActive(false);

			// find scaling
			nAttachedAcc.accRendererBackLeft								= nAttachedAcc.accObjBackLeft.GetComponent<Renderer>();
			if(nAttachedAcc.accRendererBackLeft == null) {
				Transform skinnedObj = nAttachedAcc.accTransBackLeft.FindSkinnedMeshObject();
				if(skinnedObj != null) {
					nAttachedAcc.accRendererBackLeft = skinnedObj.GetComponent<Renderer>();
				}
			}
		}
		// BR
		if(nAttachedAcc.accObjBackRight != null) {
			if(nAttachedAcc.accObjBackRight.transform == null)
				Dbg.LogError("@Dev Null acc transform! " + gameObject.name + ", " + nAttachedAcc.def.defName);
			
			nAttachedAcc.accTransBackRight 									= nAttachedAcc.accObjBackRight.transform;
			nAttachedAcc.accTransBackRight.parent							= transform;
			nAttachedAcc.accObjBackRight.SetActive(false);
			
			// find scaling
			nAttachedAcc.accRendererBackRight								= nAttachedAcc.accObjBackRight.GetComponent<Renderer>();
			if(nAttachedAcc.accRendererBackRight == null) {
				Transform skinnedObj = nAttachedAcc.accTransBackRight.FindSkinnedMeshObject();
				if(skinnedObj != null) {
					nAttachedAcc.accRendererBackRight = skinnedObj.GetComponent<Renderer>();
				}
			}
		}
		
		// update all quality settings
		nAttachedAcc._quality = _quality;
		// Quality and the four colour IDs from the info are applied before any piece is shown.
		nAttachedAcc.SetQuality(nAttachedAcc._quality);
		
		// update the accessory color definition
		nAttachedAcc.SetColorFromDefIDs(inInfo.color1DefID, inInfo.color2DefID, inInfo.color3DefID, inInfo.color4DefID);
		
		// Sorry, this is a bit of a hack.
		//
		// Some special accessory sets have a default attachment, and some have a scaling factor per accessory
		// We don't load the default attachment when processing a scaling accessory set because we want to use the scaling factor,
		// but we do need to load it when we're in "default" mode.
		bool cAttachStandardAttachment = true;
		if (_activeAvatarAccessorySetDef != null && _activeAvatarAccessorySetDef.specialPropertyType == SpecialPropertyType.Scale)
		{
			cAttachStandardAttachment = false;
		}
		if (cAttachStandardAttachment)
		{
			yield return SYBEVAN.instance.StartCoroutine(AttachAttachment(nAttachedAcc, false));	
		}
		
		// Recalculating here can complete a set and start set attachments for its members,
		// including this accessory.
		RecalcuateActiveAvatarAccessorySetDef();
		
		yield return null;

		// some accessories need to be re-applied after the entire avatar has been built
		// we exlicitly update the avatar after the build
		if(inUpdateMeshNow) {
			// Otherwise the pieces stay inactive under the actor root until
			// UpdateAttachedAccessoriesForCurrentMesh runs.
			UpdateAttachedAccessoriesForCurrentMesh();
		}

		if(outResult != null) {
			// The callback receives the accessory even when some of its models failed to load.
			outResult(nAttachedAcc);
		}
		
        yield break;
	}
	
	public void RecalcuateActiveAvatarAccessorySetDef()
	{
		// Rebuilt from nothing on each call: the active set is cleared and every existing set
		// attachment destroyed, then the sets are counted again.
		_activeAvatarAccessorySetDef = null;
		Dictionary<AvatarAccessorySetDef, int> accessoryHash = new Dictionary<AvatarAccessorySetDef, int>();
		
		// simple counting of accessories which belong to a set def, when a set def is satisfied, it will replace all default avatar accessories
		int accCount = _attachedAccessories.Count;
		for(int i=0; i < accCount; i++) {
			
			Actor_AttachedAccessory cAcc					= _attachedAccessories[i];
			if (cAcc.setAttachment != null)
			{
				GameObject.Destroy(cAcc.setAttachment);
				cAcc.setAttachment = null;
			}
			
			// check if accessory is in a set
			if (cAcc.def.belongsToSet != "-1")
			{
				// "-1" marks an accessory outside any set; for every other accessory, its set
				// def's count goes up by one.
				AvatarAccessorySetDef def = ChartDataObject<AvatarAccessorySetDef, AvatarAccessorySetChartData>.GetDefWithDefID(cAcc.def.belongsToSet, true);
				
				if (def != null)
				{
					if(!accessoryHash.ContainsKey(def)) {
						accessoryHash.Add(def, 1);
					} else {
						accessoryHash[def]++;
					}
				}
			}
		}
		
		// check if any def is satisfied
		foreach(KeyValuePair<AvatarAccessorySetDef, int> kvp in accessoryHash)
		{
			// A set is complete when its count reaches the number of its accessoryIDs, for example
			// 3 attached of 3. The first complete set met while enumerating the dictionary wins.
			if (kvp.Value >= kvp.Key.accessoryIDs.Count)
			{
				// only replace the set def if it has changed.
				if(_activeAvatarAccessorySetDef != (kvp.Key)) {
					_activeAvatarAccessorySetDef = kvp.Key;
					// Sets with no special property switch set attachments on;
					// SetAllSetAttachmentsActive does nothing if they are already on.
					if (_activeAvatarAccessorySetDef.specialPropertyType == SpecialPropertyType.None)
					{
						SetAllSetAttachmentsActive(true);
					}
				}
				break;
			}
		}
		
		if (_activeAvatarAccessorySetDef != null)
		{
			// Set attachments load only for members of the active set whose def has one; these
			// loads are started without being awaited.
			for(int i = 0; i < _attachedAccessories.Count; i++) 
			{
				var cAcc = _attachedAccessories[i];
				
				// check if accessory is part of the set def (this avoids issues already having a set def that doesnt have a unique accessory)
				if (cAcc.def.belongsToSet != _activeAvatarAccessorySetDef.defID)
				{
					continue;
				}
				
				// no need to attach there is no set attachment
				if(!cAcc.def.hasSetAttachment) {
					continue;
				}
				
				SYBEVAN.instance.StartCoroutine(AttachAttachment(cAcc, true));
			}
		}
		
		// Body scale is recomputed every time, so leaving a Scale set restores plain avatarScale;
		// avatarScale 1.2 with multiplier 1.5 gives 1.8.
		float adjustedScale = avatarScale;
		if (_activeAvatarAccessorySetDef != null && _activeAvatarAccessorySetDef.specialPropertyType == SpecialPropertyType.Scale)
		{
			adjustedScale *= _activeAvatarAccessorySetDef.specialPropertyFloat;
		}
		
		if(_baseTransform != null)
		{
			_baseTransform.transform.localScale = new Vector3(adjustedScale, adjustedScale, adjustedScale);
		} 
	}
	
	bool IsValidLQAttachPoint(Actor_Accessory_AttachPoint inAttachPoint)
	{		
		// sorted by z
		List<Actor_Accessory_AttachPoint> cLQAttachPoints = new List<Actor_Accessory_AttachPoint>();
		// Priority by index: Feet 0, Neck 1, Face 2, Tail 3, Back 4, Head 5. Points not in the
		// list get -1 from IndexOf and so rank ahead of all of them.
		cLQAttachPoints.Add(Actor_Accessory_AttachPoint.Feet);
		cLQAttachPoints.Add(Actor_Accessory_AttachPoint.Neck);
		cLQAttachPoints.Add(Actor_Accessory_AttachPoint.Face);
		cLQAttachPoints.Add(Actor_Accessory_AttachPoint.Tail);
		cLQAttachPoints.Add(Actor_Accessory_AttachPoint.Back);
		cLQAttachPoints.Add(Actor_Accessory_AttachPoint.Head);
		
		// get all attach points and indexes
		List<Actor_Accessory_AttachPoint> cAttachPoints = new List<Actor_Accessory_AttachPoint>();
		// Collects each attached accessory's primary point. The answer is yes outright when fewer
		// than three are attached or when the requested point is already among them.
		for(int iAcc=0; iAcc < _attachedAccessories.Count; iAcc++) {
			Actor_AttachedAccessory cAcc				= _attachedAccessories[iAcc];
			cAttachPoints.Add(cAcc.attachPoint);
		}
		
		// if there are less than 3, no worries with LQ, accept it
		if(cAttachPoints.Count < 3) {
			return true;
		}
		
		// if our attach point is already included, accept it
		if(cAttachPoints.Contains(inAttachPoint)) {
			return true;
		}
	
		// if another attach point is going to take the face position first, reject it
		Actor_Accessory_AttachPoint cWinningAttachPoint = cAttachPoints[0];
		for(int iAcc=1; iAcc < cAttachPoints.Count; iAcc++) {
			if(cLQAttachPoints.IndexOf(cAttachPoints[iAcc]) < cLQAttachPoints.IndexOf(cWinningAttachPoint)) {
				cWinningAttachPoint = cAttachPoints[iAcc];
			}
		}
		
		// if our index is before the winning index remove the winner and return true
		// we include the index for the attach point so we dont gank it up the yeah
		Int32 cAttachPointOfInterest = cLQAttachPoints.IndexOf(inAttachPoint);
		Int32 cAttachPointWinner = cLQAttachPoints.IndexOf(cWinningAttachPoint);
		if(cAttachPointWinner < cAttachPointOfInterest) {
			Actor_AttachedAccessory cNeedlessAttachPoint = GetAttachedAccessoryOnAttachPoint(cWinningAttachPoint);
			if(cNeedlessAttachPoint != null) {
				RemoveAttachedAccessory(cNeedlessAttachPoint);
				Dbg.Log("Pruning extra accessory for LQ mode");
			}
			return true;
		}
		
		
		// false otherwise
		return false;
	}

	public void UpdateAttachedAccessoriesForCurrentMesh()
	{
		// Moves every accessory piece onto its bone and shows it. It can be called repeatedly,
		// since hideEars and hideTail are recomputed from scratch and parents and local transforms
		// are reassigned each time.
		if (this == null)
		{
			return;
		}
		
		// On an unbuilt avatar it only logs, then carries on.
		if (!_finishedBuilding)
		{
			Dbg.LogError("Update Attach Accessories on an unbuilt avatar: " + gameObject.name);
		}
	
		// :: UPDATE THE MESH ::
		// reset the variable
		hideTail = false;
		hideEars = false;
		int accCount = _attachedAccessories.Count;
		for(int iAcc = 0; iAcc < accCount; iAcc++) {
			Actor_AttachedAccessory cAcc = _attachedAccessories[iAcc];
			
            if (cAcc.disableEarLayer)
            {
                hideEars = true;
            }

			// Centred pieces pick a node by primary point; other points keep their current parent
			// but still get layer, transform and activation. Back uses the upper spine node when
			// alternateAttachPoint is set.
			if(cAcc.accObjCentered != null && _attachNodes != null) {
				switch(cAcc.attachPoint) {
					case Actor_Accessory_AttachPoint.Head:
						cAcc.accTransCentered.transform.parent		= _attachNodes[(int)Actor_AttachNode.NodeHeadCenter];
						break;
					case Actor_Accessory_AttachPoint.Face:
						cAcc.accTransCentered.transform.parent		= _attachNodes[(int)Actor_AttachNode.NodeJawTip];
						break;
					case Actor_Accessory_AttachPoint.Back:
						if(cAcc.data.alternateAttachPoint)
						{
							cAcc.accTransCentered.transform.parent	= _attachNodes[(int)Actor_AttachNode.NodeSpineUpper];
						}
						else
						{
							cAcc.accTransCentered.transform.parent	= _attachNodes[(int)Actor_AttachNode.NodeSpineMiddle];
						}
						
						break;
					case Actor_Accessory_AttachPoint.Neck:
						cAcc.accTransCentered.transform.parent		= _attachNodes[(int)Actor_AttachNode.NodeNeckMain];
						break;
						
					case Actor_Accessory_AttachPoint.Tail:
						cAcc.accTransCentered.transform.parent		= _attachNodes[(int)Actor_AttachNode.NodeTail3];
						
						// This is to accomodate the runt animation which forgets to turn off the ears and tail sometimes.
						hideTail = true;
						break;
					default:
						break;
				}
				// Local offset, scale and rotation are set after the reparent, because assigning a
				// parent keeps the world pose.
				cAcc.accTransCentered.SetLayer(gameObject.layer);
				
				cAcc.accTransCentered.transform.localPosition				= cAcc.data.offset;
				cAcc.accTransCentered.transform.localScale					= cAcc.data.scale;
				cAcc.accTransCentered.transform.localEulerAngles			= cAcc.data.rotation;
				cAcc.accObjCentered.SetActive(true);
			}
			
			
			if(_attachNodes != null) {
				// FL
				if(cAcc.accObjFrontLeft != null) {
					if(cAcc.accTransFrontLeft == null) {
						Dbg.LogError("@Dev Null acc transform during update! " + gameObject.name + ", " + cAcc.def.defName);
						// continue skips the remaining pieces of this accessory, not just this
						// one.
						continue;
					}
					
					cAcc.accTransFrontLeft.transform.parent							= _attachNodes[(int)Actor_AttachNode.NodeFootFrontLeft];
					cAcc.accTransFrontLeft.SetLayer(gameObject.layer);
					
					cAcc.accTransFrontLeft.transform.localPosition					= new Vector3(cAcc.footData.frontOffset.x, cAcc.footData.frontOffset.y, cAcc.footData.frontOffset.z);
					cAcc.accTransFrontLeft.transform.localScale						= new Vector3(cAcc.footData.frontScale.x, cAcc.footData.frontScale.y, cAcc.footData.frontScale.z);
					cAcc.accTransFrontLeft.transform.localEulerAngles				= new Vector3(cAcc.footData.frontRotation.x, cAcc.footData.frontRotation.y, cAcc.footData.frontRotation.z);
					
					cAcc.accObjFrontLeft.SetActive(true);
				}				
				// FR
				if(cAcc.accObjFrontRight != null) {
					if(cAcc.accTransFrontRight == null) {
						Dbg.LogError("@Dev Null acc transform during update! " + gameObject.name + ", " + cAcc.def.defName);
						continue;
					}
					
					cAcc.accTransFrontRight.transform.parent						= _attachNodes[(int)Actor_AttachNode.NodeFootFrontRight];
					cAcc.accTransFrontRight.SetLayer(gameObject.layer);
					
					// Right-side pieces mirror the left ones: x of offset and scale flips sign, as
					// do the y and z rotations. Offset (0.1, 0, 0.2) and rotation (10, 20, 30)
					// become (-0.1, 0, 0.2) and (10, -20, -30).
					cAcc.accTransFrontRight.transform.localPosition					= new Vector3(cAcc.footData.frontOffset.x * -1f,	cAcc.footData.frontOffset.y, 							cAcc.footData.frontOffset.z);
					cAcc.accTransFrontRight.transform.localScale					= new Vector3(cAcc.footData.frontScale.x * -1f,		cAcc.footData.frontScale.y, 							cAcc.footData.frontScale.z);
					cAcc.accTransFrontRight.transform.localEulerAngles				= new Vector3(cAcc.footData.frontRotation.x, 		cAcc.footData.frontRotation.y * -1f, 					cAcc.footData.frontRotation.z * -1f);
					
					cAcc.accObjFrontRight.SetActive(true);
				}
				// BL
				if(cAcc.accObjBackLeft != null) {
					if(cAcc.accTransBackLeft == null) {
						Dbg.LogError("@Dev Null acc transform during update! " + gameObject.name + ", " + cAcc.def.defName);
						continue;
					}
					
					cAcc.accTransBackLeft.transform.parent							= _attachNodes[(int)Actor_AttachNode.NodeFootBackLeft];
					cAcc.accTransBackLeft.SetLayer(gameObject.layer);
					
					cAcc.accTransBackLeft.transform.localPosition					= new Vector3(cAcc.footData.backOffset.x,	 		cAcc.footData.backOffset.y, 						cAcc.footData.backOffset.z);
					cAcc.accTransBackLeft.transform.localScale						= new Vector3(cAcc.footData.backScale.x,	 		cAcc.footData.backScale.y, 						cAcc.footData.backScale.z);
					cAcc.accTransBackLeft.transform.localEulerAngles				= new Vector3(cAcc.footData.backRotation.x, 		cAcc.footData.backRotation.y, 					cAcc.footData.backRotation.z);
					
					cAcc.accObjBackLeft.SetActive(true);
				}
				// BR
				if(cAcc.accObjBackRight != null) {
					if(cAcc.accTransBackRight == null) {
						Dbg.LogError("@Dev Null acc transform during update! " + gameObject.name + ", " + cAcc.def.defName);
						continue;
					}
					
					cAcc.accTransBackRight.transform.parent							= _attachNodes[(int)Actor_AttachNode.NodeFootBackRight];
					cAcc.accTransBackRight.SetLayer(gameObject.layer);
					
					cAcc.accTransBackRight.transform.localPosition					= new Vector3(cAcc.footData.backOffset.x * -1f, 	cAcc.footData.backOffset.y, 			cAcc.footData.backOffset.z);
					cAcc.accTransBackRight.transform.localScale						= new Vector3(cAcc.footData.backScale.x * -1f,	 	cAcc.footData.backScale.y, 				cAcc.footData.backScale.z);
					cAcc.accTransBackRight.transform.localEulerAngles				= new Vector3(cAcc.footData.backRotation.x, 		cAcc.footData.backRotation.y * -1f, 	cAcc.footData.backRotation.z * -1f);
					
					cAcc.accObjBackRight.SetActive(true);
				}
			} else {
				Dbg.LogError("_attachNodes are NULL!");
			}
		}

		if(_meshAnimator == null) {
			Dbg.LogError ("------------------- _meshAnimator is NULL!", gameObject);
			return;
		}
	}
	
	//
	// eye lashes
	//
	public void SetEyeLash(bool inEnabled) {
		// True shows the lash mesh and hides the plain eye mesh, false the reverse; the choice is
		// stored so BuildActor can reapply it after a rebuild.
		_eyeLashEnabled 		= inEnabled;
		
		if(_eyeLashEnabled) {
			if(_meshSkinnedEyeObject) {
				_meshSkinnedEyeObject.SetActive(false);
			}
			if(_meshSkinnedEyeLashObject) {
				_meshSkinnedEyeLashObject.SetActive(true);
			}
        } else {
			if(_meshSkinnedEyeObject) {
                _meshSkinnedEyeObject.SetActive(true);
            }
            if(_meshSkinnedEyeLashObject) {
                _meshSkinnedEyeLashObject.SetActive(false);
            }
		}
	}
	
	//
	// patterns
	//
	public void SetEyeTexture(string inBundleID) {
		// Only stores the ID; LoadAndApplyEyeTexture reads it during the next build.
		_eyeTextureBundleID	= inBundleID;
	}
	
	/// <summary>
	/// The eye texture is shared by all bodies and loaded from "/Avatars/Shared/Eyes/" + ID + "/",
	/// so the default ID gives "/Avatars/Shared/Eyes/Eye01/".
	/// </summary>
	public IEnumerator LoadAndApplyEyeTexture() {
	
		// get body texture
        string eyesPath                                                                 = "/Avatars/Shared/Eyes/" + _eyeTextureBundleID + "/";
                                                                                             
        Texture2D eyesTexture                                                           = null;
                                                                                        
        // :: LOAD ASSET ::                                                             
        yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>(
	        // file
	        eyesPath,
	
	        // data
	        delegate(Texture2D loadedAsset)
	        {
		        eyesTexture = loadedAsset;
	        }
        ));
        // Writes through sharedMaterials, changing the material objects the renderers reference
        // rather than making per-renderer copies; every slot of the eye and lash renderers gets
        // the same texture. A failed load leaves textures unchanged, with no log.
        if(eyesTexture) {                       

            // actual
            GameObject colorizeObj                                                      = _meshSkinnedEyeObject;
            if(colorizeObj != null) {
                Renderer rend                                                           = colorizeObj.GetComponent<Renderer>();
                if(rend != null) {
                    for(int ii = 0; ii < rend.sharedMaterials.Length; ii++) {
                        Material cMaterial                                              = rend.sharedMaterials[ii];
                        cMaterial.SetTexture("_MainTex", eyesTexture);
                    }
                }
            }

            // lash
            colorizeObj                                                                 = _meshSkinnedEyeLashObject;
            if(colorizeObj != null) {
                Renderer rend                                                           = colorizeObj.GetComponent<Renderer>();
                if(rend != null) {
                    for(int ii = 0; ii < rend.sharedMaterials.Length; ii++) {
                        Material cMaterial                                              = rend.sharedMaterials[ii];
                        cMaterial.SetTexture("_MainTex", eyesTexture);
                    }
                }
            }
        }

	} 
	
	                          
	//
	// patterns
	//                                        
	public void SetBodyPatternTexture(string inBundleID) {                                                         
        // Only stores the ID; LoadAndApplyBodyPatternTexture reads it.
        _patternTextureBundleID = inBundleID;
    }
	
	/// <summary>
	/// When the global quality setting is Low, the loader gets EmergencyLowTextures; otherwise the
	/// level the caller passed goes through as given.
	/// </summary>
	public IEnumerator LoadAndApplyBodyPatternTexture(QualityLevel inQuality = QualityLevel.Low) {
	
		// get body texture
		QualityLevel cQualityLevel = (SingletonManagerBase<GlobalSettingsManager>.instance.quality == QualityLevel.Low) ? QualityLevel.EmergencyLowTextures : inQuality;
		if(inQuality == QualityLevel.Default)
        {
            inQuality = PlatformManager.Quality;
        }

        // Patterns come from the body's own bundle, at fullBundleID + "Patterns/" + ID.
        string patternPath			                                                = avatarDef.fullBundleID + "Patterns/" + _patternTextureBundleID;

        Texture2D patternTexture                                                    = null;

		// :: LOAD ASSET ::
		yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>(
			// file
			patternPath,
	
			// data
			delegate(Texture2D loadedAsset)
			{
				patternTexture = loadedAsset;
			},

            // quality
            null, cQualityLevel, false, false, false
		));

        // Only the body renderer receives the pattern; a failed load is logged.
        if(patternTexture) {
            GameObject colorizeObj                                                      = _meshSkinnedObject;
            if(colorizeObj != null) 
            {
                Renderer rend                                                           = colorizeObj.GetComponent<Renderer>();
                if(rend != null) 
                {
                    for(int ii = 0; ii < rend.sharedMaterials.Length; ii++) 
                    {
                        // :: INSERT ::
                        Material cMaterial                                              = rend.sharedMaterials[ii];
                        cMaterial.SetTexture("_MainTex", patternTexture);
                    }
                }
            }
        }
        else {
			Dbg.LogError("Failed to apply body texture: " + patternPath);
		}
	}  
	
	//
	// colors
	//
	
	// set
	public void SetBodyColor(int inID, ColorDef inColorDef) {
		// error check
		if(inID > 3 || inID < 0) {
			Dbg.LogError("Unable to modify color ID " + inID + " on Object " + gameObject.name, gameObject);
			return;
		}
		
		// set color
		switch(inID) {
			// Slots 0 to 2 feed the body's red, green and blue channels and slot 3 the eyes; once
			// all four are set, each call recolours immediately.
			case 0: _bodyColor0Ref = inColorDef; break;
			case 1: _bodyColor1Ref = inColorDef; break;
			case 2: _bodyColor2Ref = inColorDef; break;
			case 3: _eyeColor0Ref = inColorDef; break;
		}
		
		// update
		UpdateBodyColors();
	}
	
	
	public void SetAccessoryProbeColor(Color color)
	{
		// Applies to every renderer found under the actor, including the body, not only
		// accessories.
		List<Renderer> accessoryRends = gameObject.transform.GetAllChildRenderers();
		for ( int z=0; z<accessoryRends.Count; ++z ) {
			Renderer rend = accessoryRends[z];
			for(int ii = 0; ii < rend.sharedMaterials.Length; ii++) {
				Material cMaterial = rend.sharedMaterials[ii];
				cMaterial.SetColor("_ProbeColorMult", color);
			}   
		}
	}
	
	// update
	public void UpdateBodyColors() {
		// Waits until all four slots are set. Slot 0 drives red and occluded red, slot 1 green and
		// occluded green, and slot 2 blue only; the eye and lash meshes take slot 3 on green, with
		// a fixed sclera colour on red.
		if(_bodyColor0Ref == null ||
		   _bodyColor1Ref == null ||
		   _bodyColor2Ref == null ||
		   _eyeColor0Ref == null) {
			return;
		}

        // The skinned body is preferred, with the model root as the fallback.
        GameObject rendObj = null;
        if (_meshSkinnedObject != null)
        {
            rendObj = _meshSkinnedObject;
        }
        else
        {
            rendObj = _meshObject;
        }

		// base mesh
		if(rendObj != null) {
			Renderer rend 							= rendObj.GetComponent<Renderer>();
			if(rend != null) {
				for(int ii = 0; ii < rend.sharedMaterials.Length; ii++) {
					Material cMaterial = rend.sharedMaterials[ii];
					cMaterial.SetColor("_RedColor", 			_bodyColor0Ref.primaryColor);
					cMaterial.SetColor("_RedColorOccluded", 	_bodyColor0Ref.bodySecondaryColor);
					
					cMaterial.SetColor("_GreenColor", 			_bodyColor1Ref.primaryColor);
					cMaterial.SetColor("_GreenColorOccluded", 	_bodyColor1Ref.bodySecondaryColor);
					
					cMaterial.SetColor("_BlueColor", 			_bodyColor2Ref.primaryColor);
				}
			}
		}
		// eye mesh
		if(_meshSkinnedEyeObject != null) {
			Renderer rendEye 						= _meshSkinnedEyeObject.GetComponent<Renderer>();
			if(rendEye != null) {
				for(int ii = 0; ii < rendEye.sharedMaterials.Length; ii++) {
					Material cMaterial = rendEye.sharedMaterials[ii];
					// NOTE: REGARDLESS OF WHAT THE EYE COLOR IS, THE EYE SCLERA MUST BE WHITE
					cMaterial.SetColor("_RedColor", 			new Color(0.956862747f, 0.8784314f, 0.827451f, 1f));
					cMaterial.SetColor("_GreenColor", 			_eyeColor0Ref.primaryColor);
					cMaterial.SetColor("_GreenColorOccluded", 	_eyeColor0Ref.eyeSecondaryColor);
				}
			}
		}
		// eye lash
        if(_meshSkinnedEyeLashObject != null) {
            Renderer rendEye                        = _meshSkinnedEyeLashObject.GetComponent<Renderer>();
            if(rendEye != null) {
                for(int ii = 0; ii < rendEye.sharedMaterials.Length; ii++) {
                    Material cMaterial              = rendEye.sharedMaterials[ii];
					// NOTE: REGARDLESS OF WHAT THE EYE COLOR IS, THE EYE SCLERA MUST BE WHITE
					cMaterial.SetColor("_RedColor",         new Color(0.956862747f, 0.8784314f, 0.827451f, 1f));
                    cMaterial.SetColor("_GreenColor",       _eyeColor0Ref.primaryColor);
                    cMaterial.SetColor("_GreenColorOccluded", _eyeColor0Ref.eyeSecondaryColor);
                }
            }
        }
	}
	
	// additional light color (used for display room so you can see your face)
	private IEnumerator UpdateAnimatedFakeLights()
	{
		// Started by UpdateLightingAndDirtColors when dynamic lighting is detected; it resamples
		// lighting every frame until that method stops it.
		yield return null;
		
		// always update animated lights
		while(true) {
			UpdateLightingAndDirtColors(_lastGroundCollisionName, true);
			yield return null;
		}
	}
	  
	/// <summary>
	/// Sets the additive probe colour on the body's materials and passes the colour on to each
	/// accessory.
	/// </summary>
	public void SetAdditiveLightColor(Color inColor) {
		// get child
		GameObject rendObj = null;
				
		if(_meshSkinnedObject != null) {
			rendObj = _meshSkinnedObject;
		} else {
			rendObj = _meshObject;
		}
		// base mesh
		if(rendObj != null) {
			Renderer rend 							= rendObj.GetComponent<Renderer>();
			if(rend != null) {
				for(Int32 ii = 0; ii < rend.sharedMaterials.Length; ii++) {
					Material cMaterial = rend.sharedMaterials[ii];
					cMaterial.SetColor("_ProbeColorAdd", inColor);
				}
			}
		}
		
		// attached accs
		int accCount = _attachedAccessories.Count;
		for(int iAcc=0; iAcc<accCount; iAcc++) {
			Actor_AttachedAccessory aAcc = _attachedAccessories[iAcc];
			aAcc.SetProbeMultColor(null, inColor);
		}
	}
	
	/// <summary>
	/// Handles dirt fading and fake-light sampling in one pass; BuildActor, SetQuality and the
	/// animated-light routine all call it.
	/// </summary>
	public void UpdateLightingAndDirtColors(string inCurrentGroundCollisionName, bool inResampleFakeLighting) {
		// update colors if groundather changed
		if(inCurrentGroundCollisionName != _lastGroundCollisionName) {
			// A ground change picks the dirt direction. Mud sets the target colour and fills at 1
			// per second; water drains at 5 per second and other ground at 0.1 per second, both
			// only while some dirt is present. After 0.5 s on mud, lerp is 0.5 and alpha 0.475;
			// from 1, water empties in 0.2 s and other ground in 10 s.
			switch(inCurrentGroundCollisionName) {
				case "collision_mud": 		_dirtTargetColor = new Color(0.27f, 0.18f, 0.05f); 	_dirtAccel = 1;					break;
				case "collision_water": 	if(_dirtCurrentLerp > 0)	_dirtAccel = -5.0f;													break;
				default: 					if(_dirtCurrentLerp > 0) 	_dirtAccel = -0.1f;													break;
			}
			
			_lastGroundCollisionName = inCurrentGroundCollisionName;
		}
		
		// check shader enabled state
		if(_dirtShaderEnabled == false && _dirtCurrentLerp > 0) {
			// The dirt shader variant is on only while dirt is present, judged on the value from
			// before this call's update.
			_dirtShaderEnabled = true;
			offsetBase.SetAllChildMultiShaderDirty(true);
		} else if(_dirtShaderEnabled == true && _dirtCurrentLerp <= 0) {
			_dirtShaderEnabled = false;
			offsetBase.SetAllChildMultiShaderDirty(false);
		}
		
		// lerp dirt shader
		if(_dirtAccel != 0) {
			// The tint is rewritten on every call while _dirtAccel is non-zero, even once the lerp
			// sits at a clamp limit.
			_dirtCurrentLerp 						= Mathf.Clamp01(_dirtCurrentLerp + _dirtAccel * Time.deltaTime);
			_dirtCurrentColor 						= _dirtTargetColor;
			_dirtCurrentColor.a 					= _dirtCurrentLerp * 0.95f;
			
			// apply
			offsetBase.SetAllChildShaderColor("_DirtyColor", _dirtCurrentColor);
		}
		
		// the material color lerping we found out is too expensive for mid to low machines
		if(PlatformManager.Quality >= QualityLevel.Low) {
			// Runs only when platform quality compares at or above Low. Without resampling, the
			// last colour is reused and dynamic lighting counts as not detected.
			Color nFakeLightColor 					= _lastFakeLightMultColor;
			bool cDynamicLightingDetected			= false;
			
			// lerp fake lighting
			if(inResampleFakeLighting) {
				Actor_FakeLight.GetColorsForPosition(gameObject.transform.position, out nFakeLightColor, out cDynamicLightingDetected);
			}
			
			// apply animated
			if(cDynamicLightingDetected == true && _lastFakeLightAnimated == false) {
				// A change in detected dynamic lighting starts or stops the per-frame routine,
				// which runs on SYBEVAN.instance, not on this actor.
				_fakeLightRoutine = SYBEVAN.instance.StartCoroutine(UpdateAnimatedFakeLights());
			} else if(cDynamicLightingDetected == false && _lastFakeLightAnimated == true) {
				if(_fakeLightRoutine != null) {
					SYBEVAN.instance.StopCoroutine(_fakeLightRoutine);
					_fakeLightRoutine = null;
				}
			}
			_lastFakeLightAnimated 					= cDynamicLightingDetected;
			
			// set
			if(nFakeLightColor != _lastFakeLightMultColor) {
				// Materials are written only when the colour actually changes.
				_lastFakeLightMultColor 			= nFakeLightColor;
				SetProbeMultColor(nFakeLightColor);
			}
		}
	}
	
	// probe color mult
	public void SetProbeMultColor(Color inColor) {
		// get child
		GameObject rendObj = null;
				
		// Writes the multiplier to the preferred body renderer and hands the same colour to every
		// accessory.
		if(_meshSkinnedObject != null) {
			rendObj = _meshSkinnedObject;
		} else {
			rendObj = _meshObject;
		}
	
		
		// base mesh
		if(rendObj != null) {
			Renderer rend 							= rendObj.GetComponent<Renderer>();
			if(rend != null) {
				for(Int32 ii = 0; ii < rend.sharedMaterials.Length; ii++) {
					Material cMaterial = rend.sharedMaterials[ii];
					cMaterial.SetColor("_ProbeColorMult", inColor);
				}
			}
		}
		
		// attached accs
		int accCount = _attachedAccessories.Count;
		for(int iAcc=0; iAcc<accCount; iAcc++) {
			Actor_AttachedAccessory aAcc = _attachedAccessories[iAcc];
			aAcc.SetProbeMultColor(inColor);
		}
	}
	
	//
	// footstep fx
	//
	public void EnableFootFXForCollisionName(string inName) {
		// Stores the ground name and updates each existing effect by its foot's state: just
		// planted, planted, or off for a lifting foot. Null effect slots are skipped before
		// GetFootState runs, so actors without footstep effects never read the state array.
		_currentFootFXCollisionName 			= inName;
		if(_footFX != null) {
			for(int i = 0; i < 4; i++)
			{
				if (_footFX[i] == null)
				{
					continue;
				}
				
				if (GetFootState (i) == Actor_FootState.JustPlanted)
				{
					_footFX[i].EnableFXWithID(_currentFootFXCollisionName, true, true);
				}
				else if (GetFootState(i) == Actor_FootState.Planted)
				{
					_footFX[i].EnableFXWithID(_currentFootFXCollisionName, true, false);
				}
				else
				{
					_footFX[i].EnableFXWithID(string.Empty, false, false);
				}
			}
		}
	}
	
	/// <summary>
	/// Needs the four-slot effect array and the captured foot nodes, so it ends with an error when
	/// usesFootstepFX was off during the body load.
	/// </summary>
	public IEnumerator UpdateFootFXObjects()
	{
		// error check
		if(_footFX == null || _footFX.Length < 4 || _footFXNodes == null || _footFXNodes.Length == 0) {
			Dbg.LogError("_footFX didn't init appropriately for: " + _baseTransform.gameObject.name);
			yield break;
		}
		
		// :: SHOT DATA ::
		string bundlePath = "FX/Avatar/World/Footstep";
		GameObject loadedFX = null;
		// The prefab is loaded once and instantiated for each foot that has a node, placed at
		// identity on that node.
		yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<GameObject>(
			// file
			bundlePath,

			// data
			delegate(GameObject loadedAsset)
			{
				loadedFX = loadedAsset;
			}
		));
					
		// :: CHECK DATA ::
		if(loadedFX == null)
		{
			Dbg.LogError("Couldn't load footstep FX: " + bundlePath);
			yield break;
		}
		
		// create new
		for(int i = 0; i < 4; i++) {
			// don't load anything for feet where we aren't attaching an FX
			if(_footFXNodes[i] == null) {
				continue;
			}
			
			GameObject nFXObject = (GameObject)Instantiate(loadedFX);
			if(nFXObject != null) {			
				nFXObject.transform.parent 						= _footFXNodes[i];
				nFXObject.transform.localPosition 				= SharedUtils.Zero;
				nFXObject.transform.localRotation 				= SharedUtils.Identity;
				nFXObject.transform.localScale 					= SharedUtils.One;
				nFXObject.SetActive(true);
				
				// capture script
				FX fx 											= nFXObject.GetComponent<FX>();
				if(_footFX == null) {
					Dbg.LogError("_footFX is NULL!");
					break;
				}
				if(fx != null) {
					_footFX[i] 									= fx;
					fx.Init();
				} else {
					Dbg.LogError(nFXObject.gameObject.name + " is missing its FX script!");
				}
			} else {
				Dbg.LogError("nFXObject is NULL");
			}
		}
	}
	
	/// <summary>
	/// Takes an index from 0 to 3; the state array exists only when usesFootstepFX was set at body
	/// load.
	/// </summary>
	public Actor_FootState GetFootState(int inFootIndex)
	{
		return _footGroundState[inFootIndex];
	}
	
	public void UpdateFootStates()
	{
		// error check
		if(_footFX == null || _footFX.Length < 4 || _footFXNodes == null || _footFXNodes.Length == 0) {
			return;
		}
		
		// Each call moves each foot one step, using its height above the actor origin. Planted
		// becomes JustLifted at 0.02 or more, JustLifted always becomes Lifted, Lifted becomes
		// JustPlanted below 0.02, and JustPlanted always becomes Planted. Heights 0, 0.03, 0.05,
		// 0.01, 0 leave Planted, JustLifted, Lifted, JustPlanted, Planted.
		for(int i = 0; i < 4; i++) {
			Transform cFootTransform = _footFXNodes[i];
			if(cFootTransform == null){
				continue;
			}
			
			float cFootHeight = cFootTransform.position.y - transform.position.y;
			
			switch(_footGroundState[i]) {
				case Actor_FootState.JustPlanted:
					Dbg.DrawRay(cFootTransform.position, Vector3.up, Color.yellow);
					_footGroundState[i] = Actor_FootState.Planted;
					break;
				case Actor_FootState.Planted:
					Dbg.DrawRay(cFootTransform.position, Vector3.up, Color.green);
					if(cFootHeight >= (0.02f)) { // if foot is planted and foot raises past some height
						_footGroundState[i] = Actor_FootState.JustLifted;
					}
					break;
				case Actor_FootState.JustLifted:
					_footGroundState[i] = Actor_FootState.Lifted;
					break;
				case Actor_FootState.Lifted:
					if(cFootHeight < (0.02f)) { // if foot is not planted and foot lowers past some height
						_footGroundState[i] = Actor_FootState.JustPlanted;
					}
					break;
				default:
					break;
			}
		}
	}
	//
	
	//
	// animations
	//
	public void PlayAnim(string inAnimName, bool inOneShot = false, bool allowRepeat = false) {
		// Calls are dropped, not queued: on an inactive object, without an animator, for the name
		// already current unless allowRepeat is set, or while a cross-fade is still in progress.
		if (!gameObject.activeInHierarchy) {
			return;
		}
	
		// error checks
		if(!VerifyMeshAnimator()) {
			return;
		}
		
		// success if already playing back
		if (!allowRepeat)
		{
			if(currentAnim == inAnimName) {
				return;
			}
		}
		
		// let the routine play first
		if(_crossFadeRoutine != null) {
			return;
		}
		
		// Started on this actor, and MOnDisable stops it through the stored handle.
		_crossFadeRoutine = StartCoroutine(CrossFadeAnimationState(inAnimName, inOneShot));
	}
	
	// Routines
	private IEnumerator CrossFadeAnimationState(string inStateName, bool inOneShot = false) {
		
		// stop the earlier one if we need to
		if(_oneShotRoutine != null) {
			// An older one-shot watcher is stopped so it cannot call StopAnim after the new
			// animation begins. The state check below asks for the hashed name on layer 0.
			StopCoroutine(_oneShotRoutine);
		}
		
		// :: FIX (UMT only supports mecanim hashes not strings)
		bool cHasState = _meshAnimator.HasState(0, Animator.StringToHash(inStateName));
		if(!cHasState) {
			Dbg.LogWarning(inStateName + " state not found in " + _meshAnimator.name);
			// the field is cleared a frame on, after PlayAnim has stored this routine
			yield return null;
			_crossFadeRoutine = null;
			yield break;
		}
		
		// :: CROSS-FADE ::
        currentAnim = inStateName;
		// A normalized transition of 0.1, on layer 0, entering the target at its start.
		_meshAnimator.CrossFade(inStateName, 0.1f, 0, 0f);
		
		// :: BUSY WAIT :: (at least a frame, so a state already current does not end the routine before PlayAnim stores it)
		yield return null;
		// Waits until the animator reports the target state, then frees PlayAnim; a cleared or
		// destroyed animator also ends the wait.
		while(_meshAnimator != null && !_meshAnimator.GetCurrentAnimatorStateInfo(0).IsName(inStateName)) {
			yield return null;
        }
		_crossFadeRoutine = null;
		
		// :: ONE SHOT ::
		if(inOneShot){
			// One-shots return to Movement by themselves through StopOneShotAnim.
			_oneShotRoutine = StartCoroutine(StopOneShotAnim(inStateName));
		}
	}
	
	/// <summary>
	/// Watches while the one-shot state is current. Once its normalized time, wrapped to a single
	/// loop, reaches 0.9, it calls StopAnim; 2.93 wraps to 0.93 and triggers. If another state
	/// takes over first, the watcher ends quietly.
	/// </summary>
	private IEnumerator StopOneShotAnim(string inStateName) {
		// make sure we're on the same anim incase we changed
		while(_meshAnimator != null && _meshAnimator.GetCurrentAnimatorStateInfo(0).IsName(inStateName)) {
			
			// check if we're within 10% of blending back to our default state
			if((_meshAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1f) >= 0.9f) {
				StopAnim();
				_oneShotRoutine = null;
				yield break;
			}

			// continue waiting if we're not there yet
			yield return null;
		}

	    _oneShotRoutine = null;
	}
	
	/// <summary>
	/// Already in plain Movement, with no fade pending and no custom controller, means there is
	/// nothing to do. Otherwise it plays Movement, which PlayAnim still skips if currentAnim
	/// already reads Movement.
	/// </summary>
	public void StopAnim() {
		if(IsMovementState) {
			return;
		}
		
		PlayAnim("Movement");
	}
	
	/// <summary>
	/// Disabling the Animator freezes the pose until UnPauseAnimator enables it again.
	/// </summary>
	public void PauseAnimator() {
		if(!VerifyMeshAnimator()) {
			return;
		}
		
		_meshAnimator.enabled = false;
	}
	
	public void UnPauseAnimator() {
		if(!VerifyMeshAnimator()) {
			return;
		}
		
		_meshAnimator.enabled = true;
	}

	public bool IsMovementState {
		get {
			return currentAnim == "Movement" && _crossFadeRoutine == null && _usingCustomAnimatorController == false;
		}
	}

	/// <summary>
	/// Dance sets scale the speed only while the current animation is the one named by the action
	/// def in the second '&amp;'-separated part of specialPropertyRef; SlowMo sets always scale it.
	/// Speed 1 with multiplier 0.5 becomes 0.5.
	/// </summary>
	public void SetAnimationSpeed(float inSpeed) {
		if(!VerifyMeshAnimator()) {
			return;
		}
		
		if (_activeAvatarAccessorySetDef != null)
		{
			if (_activeAvatarAccessorySetDef.specialPropertyType == SpecialPropertyType.Dance)
			{
				var parts = _activeAvatarAccessorySetDef.specialPropertyRef.Split('&');
				if (parts.Length > 1)
				{
					AvatarActionDef actionDef = ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetDefWithDefID(parts[1], false);
					if (actionDef != null)
					{
						if (currentAnim == actionDef.animationName)
						{
							inSpeed *= this._activeAvatarAccessorySetDef.specialPropertyFloat;
						}
					}
				}
			}
			if (_activeAvatarAccessorySetDef.specialPropertyType == SpecialPropertyType.SlowMo)
			{
				inSpeed *= this._activeAvatarAccessorySetDef.specialPropertyFloat;
			}
		}
		
		_meshAnimator.speed = inSpeed;
	}

	/// <summary>
	/// Returns true only when a new value was written, so callers can tell a real change from a
	/// repeat; SetAnimationFloat below works the same way.
	/// </summary>
	public bool SetAnimationBool(string inVarName, bool inValue)
	{
		if (VerifyMeshAnimator() == false) {
			return false;
		}
		
		if (_meshAnimator.GetBool(inVarName) == inValue) {
			return false;
		}

		_meshAnimator.SetBool(inVarName, inValue);
		return true;
	}

	/// <summary>
	/// Triggers are always set and report true whenever the animator exists.
	/// </summary>
	public bool SetAnimationTrigger(string inVarName)
	{
		if (VerifyMeshAnimator() == false) {
			return false;
		}

		_meshAnimator.SetTrigger(inVarName);
		return true;
	}

	public bool SetAnimationFloat(string inVarName, float inValue)
	{
		if (VerifyMeshAnimator() == false) {
			return false;
		}
		
		if (_meshAnimator.GetFloat(inVarName) == inValue) {
			return false;
		}
		
		_meshAnimator.SetFloat(inVarName, inValue);
		return true;
	}
	
	/// <summary>
	/// Both the model and its Animator must exist; every animation helper checks this before
	/// touching the Animator.
	/// </summary>
	private bool VerifyMeshAnimator() {
		if(_meshObject == null || _meshAnimator == null) {
			return false;
		}
		
		return true;
	}
	
	//
	// helper
	//
	public void SetCustomRuntimeAnimatorController(RuntimeAnimatorController inController) {
		// Replaces the controller on the mesh animator; the flag set below makes IsMovementState
		// report false.
		if(!VerifyMeshAnimator()) {
			return;
		}
		
		_meshAnimator.runtimeAnimatorController 			= inController;
		_usingCustomAnimatorController						= true;
	}

    /// <summary>
    /// Null is ignored. Destroy is deferred and only allowed in play mode, so outside play mode the
    /// object is destroyed immediately.
    /// </summary>
    public static void SafeDestroy(GameObject inObject) {
	    if(inObject == null) {
	    	return;
	    }
	    
        if(Application.isPlaying) {
		    Destroy(inObject);
        } else {
            DestroyImmediate(inObject);
        }
    }
    
    /// <summary>
    /// Sets the layer on the three skinned objects themselves and on each accessory's five root
    /// slots, not on their children; the three skinned objects must exist.
    /// </summary>
    public void SetActorLayer(Int32 inLayerIndex) {
    	_meshSkinnedObject.layer		= inLayerIndex;
    	_meshSkinnedEyeObject.layer		= inLayerIndex;
    	_meshSkinnedEyeLashObject.layer	= inLayerIndex;
    	
    	Int32			cAccessoryCounter	= _attachedAccessories.Count;
    	GameObject[]	cAccObjects			= new GameObject[5];
		for(int iAccs=0; iAccs < cAccessoryCounter; iAccs++) {
	    	cAccObjects[0]						= _attachedAccessories[iAccs].accObjBackLeft;
	    	cAccObjects[1]						= _attachedAccessories[iAccs].accObjBackRight;
	    	cAccObjects[2]						= _attachedAccessories[iAccs].accObjCentered;
			cAccObjects[3]						= _attachedAccessories[iAccs].accObjFrontLeft;
			cAccObjects[4]						= _attachedAccessories[iAccs].accObjFrontRight;
			// failfa if object is null
			for(int i=0; i<5; i++)
			{
	    		if(cAccObjects[i] != null) {
	    			cAccObjects[i].layer = inLayerIndex;
	    		}
	    	}
    	}
    }
	
	//
	// clears depth pass
	//
	public void AddDepthClearPass(Material inDepthClearMaterial) {
		// Puts the depth-clear material in slot 0 of the body, eye and lash renderers and of every
		// non-particle accessory renderer; RemoveDepthClearPass takes it back out by reference.
		if(_meshSkinnedObject) {
			InsertMaterial(_meshSkinnedObject.GetComponent<Renderer>(), inDepthClearMaterial, 0);
		}
		if(_meshSkinnedEyeObject) {
			InsertMaterial(_meshSkinnedEyeObject.GetComponent<Renderer>(), inDepthClearMaterial, 0);
		}
		if(_meshSkinnedEyeLashObject) {
			InsertMaterial(_meshSkinnedEyeLashObject.GetComponent<Renderer>(), inDepthClearMaterial, 0);
		}
		
		List<Renderer> renderers = GetAccessoryRenderers();
		for(int i = 0; i < renderers.Count; i++)
		{
			InsertMaterial(renderers[i], inDepthClearMaterial, 0);
		}
	} 
	
	// accessory rend helper
	private List<Renderer> GetAccessoryRenderers()
	{
		// Gathers non-particle renderers under all five slots of every accessory. cInternalRend is
		// reused, with GetComponentsInChildren refilling it for each object.
		Int32 cAccessoryCounter		= _attachedAccessories.Count;
		GameObject[] cAccObjects	= new GameObject[5];
		List<Renderer> cRenderers	= new List<Renderer>();
		List<Renderer> cInternalRend= new List<Renderer>();
		for(int iAccs=0; iAccs < cAccessoryCounter; iAccs++) {
			cAccObjects[0]						= _attachedAccessories[iAccs].accObjBackLeft;
			cAccObjects[1]						= _attachedAccessories[iAccs].accObjBackRight;
			cAccObjects[2]						= _attachedAccessories[iAccs].accObjCentered;
			cAccObjects[3]						= _attachedAccessories[iAccs].accObjFrontLeft;
			cAccObjects[4]						= _attachedAccessories[iAccs].accObjFrontRight;
			for(int i=0; i<5; i++)
			{
	    		if(cAccObjects[i] != null) {
					cAccObjects[i].GetComponentsInChildren<Renderer>(cInternalRend);
					
					for(int j=0; j<cInternalRend.Count; j++)
					{
						if(!(cInternalRend[j] is ParticleSystemRenderer))
						{
							cRenderers.Add(cInternalRend[j]);
						}
					}
	    		}
	    	}
    	}
    	
    	return cRenderers;
    }
	
	public void RemoveDepthClearPass(Material inDepthClearMaterial) {
		if(_meshSkinnedObject) {
			RemoveMaterial(_meshSkinnedObject.GetComponent<Renderer>(), inDepthClearMaterial);
		}
		if(_meshSkinnedEyeObject) {
			RemoveMaterial(_meshSkinnedEyeObject.GetComponent<Renderer>(), inDepthClearMaterial);
		}
		if(_meshSkinnedEyeLashObject) {
			RemoveMaterial(_meshSkinnedEyeLashObject.GetComponent<Renderer>(), inDepthClearMaterial);
		}
		
		List<Renderer> renderers = GetAccessoryRenderers();
		for(int i = 0; i < renderers.Count; i++)
		{
			RemoveMaterial(renderers[i], inDepthClearMaterial);
		}
	} 

	/// <summary>
	/// Builds an array one longer, with the new material at the clamped index and the rest shifted.
	/// [A, B] with X at 0 gives [X, A, B], and an index past the end clamps to the last slot,
	/// giving [A, B, X].
	/// </summary>
	private void InsertMaterial(Renderer inRenderer, Material inNewMaterial, int inIndex) {
		if(inRenderer == null) {
			return;
		}
		
		Material[] originalMaterials = inRenderer.materials;
		Material[] newMaterials = new Material[originalMaterials.Length + 1];
		inIndex = Mathf.Clamp(inIndex, 0, newMaterials.Length - 1);
		
		for(int i = 0; i < newMaterials.Length; i++)
		{
			if(i == inIndex)
			{
				newMaterials[i] = inNewMaterial;
			}
			else if(i > inIndex) {
				newMaterials[i] = originalMaterials[i - 1];
			}
			else
			{
				newMaterials[i] = originalMaterials[i];
			}
		}
		
		inRenderer.materials = newMaterials;
	}
	
	private void RemoveMaterial(Renderer inRenderer, Material inRemoveMaterial) {
		if(inRenderer == null) {
			return;
		}
		
		// Removing B from [A, B, C]: the match sets foundIndex to 1, A copies across, B is
		// skipped, and C moves down to slot 1, giving [A, C].
		Material[] originalMaterials = inRenderer.materials;
		Material[] newMaterials = new Material[originalMaterials.Length - 1];
		// foundIndex starts past the end, so every slot before the match copies straight across.
		// The match is skipped and everything after it shifts down one slot.
		int foundIndex = newMaterials.Length;
		
		for(int i = 0; i < originalMaterials.Length; i++)
		{
			if(originalMaterials[i] == inRemoveMaterial)
			{
				foundIndex = i;
			}
		
			if(i < foundIndex) {
				newMaterials[i] = originalMaterials[i];
			} else if(i > foundIndex) {
				newMaterials[i - 1] = originalMaterials[i];
			}
		}
		
		inRenderer.materials = newMaterials;
	}
	
	/// <summary>
	/// Slot 0 of each material list gets the base queue, and later slots are offset by group. With
	/// queue 3000: accessories 3001, body 3002, eyes 3003, lashes 3004, particle renderers 3005 on
	/// their main material, and every slot 0 stays at 3000.
	/// </summary>
	public void SetRenderQueue(int queue)
	{
		List<Renderer> renderers = GetAccessoryRenderers();
		for(int i = 0; i < renderers.Count; i++)
		{
			SetRenderQueueOnRenderer(renderers[i], queue + 1, queue);
		}
		
		
		if(_meshSkinnedObject) {
			SetRenderQueueOnRenderer(_meshSkinnedObject.GetComponent<Renderer>(), queue + 2, queue);
		}
		
		if(_meshSkinnedEyeObject) {
			SetRenderQueueOnRenderer(_meshSkinnedEyeObject.GetComponent<Renderer>(), queue + 3, queue);
		}
		
		if(_meshSkinnedEyeLashObject) {
			SetRenderQueueOnRenderer(_meshSkinnedEyeLashObject.GetComponent<Renderer>(), queue + 4, queue);
		}
		
		SetRenderQueueForParticles(gameObject, queue + 5);
	}
	
	public void StopParticleSystems()
	{
		// Stops and clears each active particle system under the actor; inactive ones are not
		// returned by GetComponentsInChildren.
		var particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		
		for(int i = 0; i < particles.Length; i++)
		{
			particles[i].Stop();
			particles[i].Clear();
		}
	}
	
	public void StartParticleSystems()
	{
		// Each particle object is switched off and on again before Play, which restarts it.
		var particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		
		for(int i = 0; i < particles.Length; i++)
		{
			particles[i].gameObject.SetActive(false);
			particles[i].gameObject.SetActive(true);
			particles[i].Play();
		}
	}
	
	private void SetRenderQueueOnRenderer(Renderer inRenderer, int inQueue, int inDepthQueue)
	{
		if(inRenderer == null) {
			return;
		}
		
		// Reading renderer.materials gives this renderer its own material instances; slot 0 gets
		// the depth queue and the remaining slots the given queue.
		for(int i = 0; i < inRenderer.materials.Length; i++)
		{
			inRenderer.materials[i].renderQueue = (i == 0) ? inDepthQueue : inQueue;
		}
	}
	
	private void SetRenderQueueForParticles(GameObject inParticleObject, int inQueue)
	{
		ParticleSystemRenderer[] renderers = inParticleObject.GetComponentsInChildren<ParticleSystemRenderer>();
		for(int i = 0; i < renderers.Length; i++) {
			// renderer.material likewise gives each particle renderer its own material instance
			// before the queue is set.
			renderers[i].material.renderQueue = inQueue;
		}
	}
}
