using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Camera that follows a target, or pans and zooms freely; the mode picks which options set drives
/// height, tilt, distance and zoom limits.
/// </summary>
[ManagedBehaviourManager("CameraManager")]
public class PlayerCamera : ManagedBehaviour
{	
	// Types
	
	[System.Serializable]
	public class Shake
	{
		public CameraShake	cameraShake;
		public float		shakeIntensity = 0.25f;
		public float		shakeTimer;
		public float		shakeDelay;
		public Quaternion	shakeRotation;
	}
	
	// Constants
	
	private const float DRAGBORDERSIZE = 0.25f;
	
	private const float SMOOTHVALUE = 10.0f;
	private const float ZOOMSMOOTHVALUE = 1.0f;
	private const float TRANSITIONSMOOTHVALUE = 20.0f;
	private const float TRANSITIONZOOMSMOOTHVALUE = 20.0f;
	
	// Variables
	
	public Camera	cachedCamera;
	public Transform target;
	public AudioListener audioListener;
	
	private Transform _cachedParentTrans;
	private float _addedRotY = 0.0f;
	
	public PlayerCameraMode _mode;
	
	/// <summary>
	/// While true, the next update places camera, parent and controller straight at the destination
	/// and cancels any transition; MUpdate clears it at the end of every update that passes its
	/// early returns.
	/// </summary>
	public bool snapNextUpdate = true;
	
	private float _transitionEaseOutTimer = 0.0f;

	private float _fov = 60.0f;
	
	private float _panZoomLevel = 0.0f;
	private float _followZoomLevel = 0.0f;
	
	private float _aimOffsetStop = 0.0f;
	private float _aimOffsetMin = 1.0f;
	private float _aimOffsetMax = 2.0f;
	private float _aimOffset = 0.0f;
	
	public PlayerCameraOptions	optionsWorld;
	public PlayerCameraOptions	optionsWorldPhone;
	public PlayerCameraOptions	optionsInterior;
	public PlayerCameraOptions	optionsPanZoom;
	
	private Transform		_panTransform;
	private Transform		_destinationTransform;
	private CharacterController _cachedCharacterController;
	
	private Vector3 _destinationPos = Vector3.zero;
	private Vector3 _destinationRot = Vector3.zero;
	private Vector3 _currentRotation = Vector3.zero;
	
	private bool _isTransitioning = false;
	
	private Vector2 _panVelocity = Vector2.zero;
	private Vector2 _averagedPanVelocity = Vector2.zero;
	public bool isPanning = false;
	
	private List<Shake> _shakes = new List<Shake>();
	private float _velocityMagnitude = 0;
	
	private string _lastLevel;
	
	private Quaternion _initialRotation = new Quaternion();
	
	static public PlayerCamera instance = null;
	
	GameObject _cameraFX = null;

	private float _denOffsetY = 0.0f;
	private float _desiredDenOffsetY = 0.0f;
	
	// Properties
	
	public PlayerCameraMode Mode
	{
		get { return _mode; }
		// Setting the same mode again does nothing, so no transition restarts.
		set
		{
			if (value != _mode)
			{
				_mode = value;
				SwitchedModes();
			}
		}
	}
	
	public float AimOffsetStop
	{
		get { return _aimOffsetStop; }
	}
	
	public float AimOffsetMin
	{
		get { return _aimOffsetMin; }
	}
	
	public float AimOffsetMax
	{
		get { return _aimOffsetMax; }
	}
	
	public float AimOffset
	{
		// Reading this property advances the easing, so each read per frame moves the value
		// further.
		get
		{
			float destinationValue = 0.0f;
			
			if (Avatar_Local.instance != null)
			{
				if (Avatar_Local.instance.Mover.VelocityMagnitude != 0)
				{
					float minSpeed = 0.0f;
					float maxSpeed = 8.0f;
					
					// Speed is mapped onto a 0 to 8 range, then onto AimOffsetStop..AimOffsetMax;
					// e.g. speed 4 gives the midpoint, 1.0 with the defaults.
					float velPercent = SharedUtils.GetPercentage(Avatar_Local.instance.Mover.VelocityMagnitude, minSpeed, maxSpeed);
					
					destinationValue = SharedUtils.GetValueFromPercentage(velPercent, AimOffsetStop, AimOffsetMax);
					
					_aimOffset = Mathf.Lerp(_aimOffset, destinationValue, Time.deltaTime * 2);
				}
				else
				{
					// When stopped, the offset drifts back to zero four times slower than it
					// grows.
					_aimOffset = Mathf.Lerp(_aimOffset, 0.0f, Time.deltaTime * 0.5f);
				}
			}
			
			return _aimOffset;
		}
	}

	public float ZoomLevel
	{
		get 
		{
			switch (_mode)
			{
			case PlayerCameraMode.PanZoom:			return _panZoomLevel;
			
			default:								return _followZoomLevel;
			}
		}
		// Each mode keeps its own zoom level, clamped to the current mode's options.
		set 
		{	
			switch (_mode)
			{
			case PlayerCameraMode.PanZoom:			_panZoomLevel = Mathf.Clamp(value, MinZoomLevel, MaxZoomLevel);		break;
			
			default:								_followZoomLevel = Mathf.Clamp(value, MinZoomLevel, MaxZoomLevel);	break;
			}
		}
	}
	
	public PlayerCameraOptions OptionsCurrent
	{
		get
		{			
			switch(_mode)
			{
			case PlayerCameraMode.PanZoom:			return optionsPanZoom;
			
			default:
				
				// Interior levels take priority over the phone layout.
				if (SingletonManagerBase<LevelManager>.instance.currentLevelDef.isInterior)
				{
					return optionsInterior;
				}
				else if (SingletonManagerBase<PlatformManager>.instance.IsPhone())
				{
					return optionsWorldPhone;
				}
				else
				{
					return optionsWorld;
				}
			}
		}
	}
	
	public float MinZoomLevel
	{
		get { return OptionsCurrent.minZoomLevel; }
	}
	
	public float MaxZoomLevel
	{
		get { return OptionsCurrent.maxZoomLevel; }
	}
	
	public Transform DestinationTransform
	{
		get { return _destinationTransform; }
	}
	
	// Methods
	
	public void RemoveShake(CameraShake inCameraShake)
	{
		Dbg.LogWarning("Removing Shake");

		for (int i = 0;  i < _shakes.Count; ++i)
		{
			if (_shakes[i].cameraShake == inCameraShake)
			{
				_shakes.RemoveAt(i);
				gameObject.transform.rotation = _initialRotation;
				return;
			}
		}
	}
	
	public bool ShakeCameraInQueue(CameraShake inCameraShake)
	{
		for (int i = 0;  i < _shakes.Count; ++i)
		{
			if (_shakes[i].cameraShake == inCameraShake)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// The rotation at enqueue time becomes the rest pose restored when a shake ends or is removed,
	/// so adding a shake mid-shake captures a shaken rotation.
	/// </summary>
	public void ShakeCamera(CameraShake inCameraShake)
	{
		Dbg.LogWarning("Adding Shake");
		
		Shake newShake = new Shake();		
		
		_initialRotation = gameObject.transform.rotation;
		newShake.shakeRotation = _initialRotation;
		
		newShake.shakeTimer = inCameraShake.time;
		newShake.shakeIntensity = inCameraShake.intensity;
		newShake.shakeDelay = inCameraShake.delayBetweenShakes;
		newShake.cameraShake = inCameraShake;
		
		_shakes.Add(newShake);
	}
	
	/// <summary>
	/// Only the head of the queue runs: it shakes for its time, waits its delay, then is dropped so
	/// the next starts.
	/// </summary>
	void ShakeUpdate()
	{
		if (_shakes.Count > 0)
		{
			Shake currentShake = _shakes[0];
			
			if (currentShake.shakeTimer > 0.0f)
			{
				currentShake.shakeTimer -= Time.deltaTime;
				// Noise is added on top of the current rotation each frame, so offsets accumulate
				// for the life of the shake.
				currentShake.shakeRotation = gameObject.transform.rotation;

				currentShake.shakeRotation.x += SharedUtils.Randomize(-currentShake.shakeIntensity, currentShake.shakeIntensity) * Time.deltaTime;
				currentShake.shakeRotation.y += SharedUtils.Randomize(-currentShake.shakeIntensity, currentShake.shakeIntensity) * Time.deltaTime;
				currentShake.shakeRotation.z += SharedUtils.Randomize(-currentShake.shakeIntensity, currentShake.shakeIntensity) * Time.deltaTime;
				currentShake.shakeRotation.w += SharedUtils.Randomize(-currentShake.shakeIntensity, currentShake.shakeIntensity) * Time.deltaTime;

				gameObject.transform.rotation = currentShake.shakeRotation;
				
				if (currentShake.shakeTimer <= 0.0f)
				{
					gameObject.transform.rotation = _initialRotation;
				}
			}
			else if (currentShake.shakeDelay > 0.0f)
			{
				currentShake.shakeDelay -= Time.deltaTime;
			}
			else
			{
				_shakes.RemoveAt(0);
			}
		}
	}
	
	public override void MAwake()
	{
		base.MAwake();
		
		instance = this;
		
		cachedCamera = GetComponent<Camera>();
		_cachedParentTrans = transform.parent;
		
		// Set Pan Transforms
		
		_panTransform = (new GameObject("CameraMainPanTransform")).transform;
		_panTransform.transform.position = Vector3.zero;
		// Pan and destination helpers are separate scene objects kept across level loads, so they
		// are not children of the camera.
		_panTransform.gameObject.AddComponent<DoNotDestroyOnLoad>();

		_destinationTransform = (new GameObject("CameraMainDestinationTransform")).transform;
		_destinationTransform.transform.position = Vector3.zero;
		_destinationTransform.gameObject.AddComponent<DoNotDestroyOnLoad>();
		// The destination moves through this controller, so it collides with the level rather than
		// passing through walls.
		_cachedCharacterController = _destinationTransform.gameObject.AddComponent<CharacterController>();

		// Event Listeners

		MessageDispatcher.AddListener("LevelLoaded", EventLevelLoaded);
		// A teleport is handled like a level load: the camera snaps instead of easing across the
		// distance.
		MessageDispatcher.AddListener("EventPlayerTeleport", EventLevelLoaded);
	}
	
	public override void MOnEnable()
	{
		base.MOnEnable();
		
		instance = this;
		
		SwitchedModes();
		
		StartCoroutine(OnEnableCoroutine());
	}
	
	IEnumerator OnEnableCoroutine()
	{
		// Zoom limits come from the current level, so zoom is reset only once core, level and
		// level def exist.
		while (!CoreBase<Core>.loaded || LevelBase.instance == null || SingletonManagerBase<LevelManager>.instance.currentLevelDef == null)
			yield return null;
		
		ZoomLevel = MinZoomLevel;
	}
	
	public override void MOnDisable()
	{
		base.MOnDisable();
	}
	
	public override void MOnDestroy()
	{
		base.MOnDestroy();
		
		instance = null;
	}
	
	public void StopTransitioning()
	{
		_isTransitioning = false;
		// A full second of ease-out follows, which PanZoom mode uses to soften the end of a
		// transition.
		_transitionEaseOutTimer = 1.0f;
	}
	
	/// <summary>
	/// Any mode change restarts the transition and ends panning; Off also deactivates both helper
	/// objects.
	/// </summary>
	void SwitchedModes()
	{
		// Transition
		
		_isTransitioning = true;
		isPanning = false;
		
		// Enable / Disable Script
		
		switch (_mode)
		{
		case PlayerCameraMode.Off:
			
			// Cameras
			
			gameObject.SetActive(false);
			_destinationTransform.gameObject.SetActive(false);
			_panTransform.gameObject.SetActive(false);
			
			break;
			
		default:
			
			// Cameras

			gameObject.SetActive(true);
			_destinationTransform.gameObject.SetActive(true);
			_panTransform.gameObject.SetActive(true);
			
			break;
		}
	}
	
	IEnumerator SpawnCameraFX()
	{
		if (_cameraFX != null)
		{
			GameObject.Destroy(_cameraFX);
		}
		
		LevelDef checkLevelDef = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID("1446");
		
		// The seasonal effect and the party effect both assign the camera FX, so in a level with
		// both the party one is the one kept.
		if (checkLevelDef != null && SingletonManagerBase<LevelManager>.instance.currentLevelID == checkLevelDef.defID)
		{
			CalendarDef checkDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID("27684");

			if (checkDef.isAvailable)
			{
				BundleIDDef bundleIDDef = ChartDataObject<BundleIDDef, BundleIDChartData>.GetDefWithDefID("27870");
				
				if (bundleIDDef == null)
					yield break;

				string path = bundleIDDef.path;
				
				GameObject asset = null;
				
				yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<GameObject>(path, (GameObject loadedAsset) => { asset = loadedAsset; }));
				
				GameObject clone = SharedUtils.Instance(asset) as GameObject;
				
				clone.transform.parent = gameObject.transform;
				clone.transform.localPosition = asset.transform.localPosition;
				clone.transform.localRotation = asset.transform.localRotation;
				clone.transform.localScale = asset.transform.localScale;
				
				_cameraFX = clone;
				
				SharedUtils.SetActive(_cameraFX, true);
			}
		}
		
		// Get camera fx
		
		if (SingletonManagerBase<LevelManager>.instance.currentLevelDef.levelType == ELevelType.PARTY)
		{
			BundleIDDef bundleIDDef = ChartDataObject<BundleIDDef, BundleIDChartData>.GetDefWithDefID("27869");
			
			if (bundleIDDef == null)
				yield break;
			
			string path = bundleIDDef.path;
			
			GameObject asset = null;
			
			yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<GameObject>(path, (GameObject loadedAsset) => { asset = loadedAsset; }));
			
			GameObject clone = SharedUtils.Instance(asset) as GameObject;
			
			clone.transform.parent = instance.transform;
			clone.transform.localPosition = asset.transform.localPosition;
			clone.transform.localRotation = asset.transform.localRotation;
			clone.transform.localScale = asset.transform.localScale;
			
			_cameraFX = clone;
			
			SharedUtils.SetActive(_cameraFX, true);
		}
	}
	
	// Camera Update
	void LateUpdate()
	{
		// Fade objects
		
		if (Avatar_Local.instance != null)
		{	
			int fadingLayers = GetLayer.FadingObject(true);
			RaycastHit fadeHit;
			
			if (Physics.Linecast(gameObject.transform.position, Avatar_Local.instance.transform.position, out fadeHit, fadingLayers))
			{
				InteractiveFadingObject fadingObject = fadeHit.collider.gameObject.GetComponent<InteractiveFadingObject>();
				// The hit is assumed to carry InteractiveFadingObject; only the nearest blocker
				// between camera and player fades each frame.
				fadingObject.FadeOut();
			}
		}
	}
	
	public void OnLevelLoad()
	{
		if (SingletonManagerBase<LevelManager>.instance != null)
		{
			SYBEVAN.instance.StartCoroutine(SpawnCameraFX());
		}
	}
	
	public void EventLevelLoaded(IMessage inMessage)
	{
		snapNextUpdate = true;
	}
	
	void UpdateDestinationTransform()
	{
		float height = 0.0f;
		float tilt = 0.0f;
		float minTilt = 0.0f;
		float maxTilt = 0.0f;
		float distance = 0.0f;
		float dirRotation = 0.0f;
		float fov = 0.0f;
		
		if (LevelBase.instance == null)
		{
			return;
		}
		
		switch(_mode)
		{
		case PlayerCameraMode.PanZoom:
			height = OptionsCurrent.height;
			tilt = OptionsCurrent.tilt;
			dirRotation = OptionsCurrent.rotation;
			break;
		
		default:
			// Height
			height = (SingletonManagerBase<KeyboardManager>.instance != null && SingletonManagerBase<KeyboardManager>.instance.IsOpen && KeyboardManager.layoutType == KeyboardType.Chat) ? OptionsCurrent.keyboardHeight : OptionsCurrent.height;
			
			// Tilt
			tilt = OptionsCurrent.tilt;
			minTilt = OptionsCurrent.minTilt;
			maxTilt = OptionsCurrent.maxTilt;
			
			// Distance
			distance = OptionsCurrent.distance;
			
			// Rotation
			dirRotation = OptionsCurrent.rotation;
			break;
		}
		
		// FOV
		fov = _fov;
		
		// Destination Rotation
		_destinationRot = _destinationTransform.eulerAngles;
		
		if (_mode != PlayerCameraMode.PanZoom)
		{
			// Tilt
			float percentage = SharedUtils.GetPercentage(ZoomLevel, MinZoomLevel, MaxZoomLevel);
			float value = SharedUtils.GetValueFromPercentage(percentage, minTilt, maxTilt);
						
			tilt = value;
		}
		
		_destinationRot.x = tilt;
		_destinationRot.y = dirRotation;
		
		// Accelerometer movement
		if (_mode != PlayerCameraMode.PanZoom)
		{
			// Device tilt on x adds up to about 10 degrees of yaw, eased in.
			_addedRotY = Mathf.Lerp(_addedRotY, Input.acceleration.x * SMOOTHVALUE, Time.deltaTime * 4);
			_destinationRot.y += _addedRotY;
		}
		
		
		// Calculate destination position based on
		// current target and desired distance away.
		
		switch(_mode)
		{
		case PlayerCameraMode.TargetLocalPlayer:
		case PlayerCameraMode.TargetTransform:
			
			if (target)
			{
				if (_mode == PlayerCameraMode.TargetLocalPlayer && Avatar_Local.instance != null)
				{
					_velocityMagnitude = (_velocityMagnitude + Avatar_Local.instance.Mover.VelocityMaxSpeedPercent) / 2.0f;
					_destinationPos = target.position + (target.forward * AimOffset);

				}
				else
				{
					_destinationPos = target.position;
				}
			}
			

			_panTransform.eulerAngles = _destinationRot;
			
			// Height and distance are applied along the pan transform's axes, so they follow the
			// tilt and yaw just set.
			_destinationPos += _panTransform.up * height;
			_destinationPos += -_panTransform.forward * distance;

			
			break;
			
		case PlayerCameraMode.PanZoom:
			 _destinationPos = _destinationTransform.position;
			 
			 _panTransform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
			 
			 // Transition
			 
			 if (_isTransitioning == true && target != null)
			 {
				// During a transition into PanZoom the view is placed a fixed 10 units behind the
				// target.
				_destinationPos = target.position - (_panTransform.forward * SMOOTHVALUE);
			 }
				 	
			 _destinationPos.y = height + _denOffsetY;
			 
			 if (isPanning == true)
			 {
				_destinationPos = _destinationTransform.position;
				
				Vector3 xMove = (_panTransform.right * _panVelocity.x);
				Vector3 yMove = (_panTransform.forward * _panVelocity.y);
				
				_destinationPos += xMove + yMove;
			 }
			 else if (isPanning == false && _averagedPanVelocity.magnitude >= 0.01f)
			 {
				Vector3 xMove = (_panTransform.right * _averagedPanVelocity.x);
				Vector3 yMove = (_panTransform.forward * _averagedPanVelocity.y);
				
				_destinationPos += xMove + yMove;
				
				// After release the pan keeps gliding and decays by 10% per update until it falls
				// below 0.01.
				_averagedPanVelocity *= 0.9f;
			 }
			
			break;
		}

		// FOV
		
		cachedCamera.fieldOfView = fov;
		
		// Destination transform to character controller

		if (snapNextUpdate)
		{
			_isTransitioning = false;
			
			// Snapping places the controller directly and enables it; otherwise it is moved by the
			// delta so collisions apply.
			_cachedCharacterController.transform.position = _destinationPos;
			
			_cachedParentTrans.position = _destinationPos;

			_currentRotation = _destinationRot;
			transform.eulerAngles = _destinationRot;

			Vector3 zoomCam = Vector3.zero;
			zoomCam += transform.forward * ZoomLevel;
			transform.localPosition = new Vector3(zoomCam.x, zoomCam.y, zoomCam.z);
			
			_cachedCharacterController.enabled = true;
		}
		else
		{
			_cachedCharacterController.Move(_destinationPos - _destinationTransform.position);
		}
	}
	
	void GetDenHeight()
	{
		if (SingletonManagerBase<DenManager>.instance != null)
		{
			LayerMask trayLayer = GetLayer.TouchCollision(true);
			
			RaycastHit trayHit;
			
			Vector3 screenPos = SharedUtils.Zero;
			screenPos.x = Screen.width * 0.5f;
			screenPos.y = Screen.height * 0.5f;
			
			Ray ray = cachedCamera.ScreenPointToRay(screenPos);
						
			if (Physics.Raycast(ray, out trayHit, Mathf.Infinity, (int)trayLayer))
			{					
				// Only fairly upward-facing surfaces set the den height, so walls under the screen
				// centre are ignored.
				if (trayHit.normal.y > 0.5f)
				{
					_desiredDenOffsetY = trayHit.point.y;
				}
			}
			
			_denOffsetY = Mathf.Lerp(_denOffsetY, _desiredDenOffsetY, Time.deltaTime * 5);
		}
		else
		{
			_desiredDenOffsetY = 0.0f;
			_denOffsetY = _desiredDenOffsetY;
		}
	}
	
	// Other
	
	void UpdateCameraTowardsDestinationTransform(float inSmoothValue)
	{
		if (snapNextUpdate == true)
		{
			_aimOffset = 0;
			_isTransitioning = false;
			_transitionEaseOutTimer = 0;
		}
		
		if (_isTransitioning == true)
		{
			inSmoothValue = TRANSITIONSMOOTHVALUE;
		}
		
		// The divisor is scaled by frame time and floored at 1; e.g. 10 at 60 fps gives 6, so each
		// frame covers a sixth of the gap, and 1 means jump straight there.
		inSmoothValue /= Time.deltaTime * 100;
		inSmoothValue = Mathf.Max(1.0f, inSmoothValue);

		// The zero test cannot pass after the floor above; the snap branch is reached only through
		// snapNextUpdate.
		if (inSmoothValue == 0 || snapNextUpdate == true)
		{		
			// Position
			
			_cachedParentTrans.position = _destinationTransform.position;
			
			// Rotation
			
			transform.eulerAngles = _destinationRot;

			// Reading back the angles keeps the stored rotation in the engine's normalised form.
			_destinationRot = transform.eulerAngles;
		}
		else
		{
			// Position
			
			Vector3 smoothPos = SharedUtils.Zero;
			smoothPos.x = _cachedParentTrans.position.x + ((_destinationTransform.position.x - _cachedParentTrans.position.x) / inSmoothValue);
			smoothPos.y = _cachedParentTrans.position.y + ((_destinationTransform.position.y - _cachedParentTrans.position.y) / inSmoothValue);
			smoothPos.z = _cachedParentTrans.position.z + ((_destinationTransform.position.z - _cachedParentTrans.position.z) / inSmoothValue);
			_cachedParentTrans.position = smoothPos;
			
			// Rotation
			
			Vector3 smoothRot = SharedUtils.Zero;
			smoothRot.x = _currentRotation.x + ((_destinationRot.x - _currentRotation.x) / inSmoothValue);
			smoothRot.y = _currentRotation.y + ((_destinationRot.y - _currentRotation.y) / inSmoothValue);
			smoothRot.z = _currentRotation.z + ((_destinationRot.z - _currentRotation.z) / inSmoothValue);

			_currentRotation = smoothRot;
			
			transform.eulerAngles = _currentRotation;
		}

		// Smooth zoom
		
		float zoomSmoothValue = _isTransitioning == true ? TRANSITIONZOOMSMOOTHVALUE : ZOOMSMOOTHVALUE;
		// Zoom easing divides by this; a factor below 1 would overshoot the target zoom.
		zoomSmoothValue /= Time.deltaTime * 100.0f;
		zoomSmoothValue = Mathf.Max(1.0f, zoomSmoothValue);

		Vector3 zoomCam = Vector3.zero;		
		zoomCam += transform.forward * ZoomLevel;
		transform.localPosition = new Vector3(transform.localPosition.x + ((zoomCam.x - transform.localPosition.x) / zoomSmoothValue), transform.localPosition.y + ((zoomCam.y - transform.localPosition.y) / zoomSmoothValue), transform.localPosition.z + ((zoomCam.z - transform.localPosition.z) / zoomSmoothValue));
		
		// Stop transition
		
		if (_isTransitioning == true && Vector3.Distance(_cachedParentTrans.position, _destinationTransform.position) <= 0.01f)
		{
			StopTransitioning();
		}
	}
	
	// Input
	
	public void Zoom(float inAmount)
	{
		StopTransitioning();
		ZoomLevel += inAmount;
	}
	
	public void PanZoomToPosition(Vector2 inPosition, float inAmount)
	{
		StopTransitioning();
		
		Quaternion tempRot = transform.rotation;
		// Rays are cast with yaw cleared so ground deltas map onto the pan axes; the rotation is
		// restored afterwards.
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, 0, 0);
		
		LayerMask touchLayer = GetLayer.TouchCollisionPanZoom(true);
		RaycastHit hit;
		
		Ray ray = cachedCamera.ScreenPointToRay(SingletonManagerBase<TouchManager>.instance.PreviousTouchPos);
		Physics.Raycast(ray, out hit, Mathf.Infinity, (int)touchLayer);
		
		Vector3 startPoint = hit.point;
		
		ZoomLevel += inAmount;
		Vector3 zoomCam = Vector3.zero;
		zoomCam += transform.forward * ZoomLevel;
		transform.localPosition = new Vector3(zoomCam.x, zoomCam.y, zoomCam.z);
		
		ray = cachedCamera.ScreenPointToRay(SingletonManagerBase<TouchManager>.instance.CurrentTouchPos);
		Physics.Raycast(ray, out hit, Mathf.Infinity, (int)touchLayer);
		
		Vector3 pos = hit.point;
		
		transform.rotation = tempRot;

		// Ground points are read before and after the zoom so the point under the finger stays
		// put; the camera moves opposite to the finger's ground movement.
		_panVelocity = new Vector2(-(pos.x - startPoint.x), -(pos.z - startPoint.z));
		_averagedPanVelocity = (_averagedPanVelocity + _panVelocity) / 2.0f;
	}

	public void PanStart()
	{
		StopTransitioning();
		
		isPanning = true;
		_panVelocity = Vector2.zero;
		_averagedPanVelocity = Vector2.zero;
	}
	
	public void Pan(Vector2 inDelta)
	{
		Quaternion tempRot = transform.rotation;
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, 0, 0);
		
		LayerMask touchLayer = GetLayer.TouchCollisionPanZoom(true);
		RaycastHit hit;
		
		Ray ray = cachedCamera.ScreenPointToRay(SingletonManagerBase<TouchManager>.instance.PreviousTouchPos);
		Physics.Raycast(ray, out hit, Mathf.Infinity, (int)touchLayer);
		
		Vector3 startPoint = hit.point;
		
		ray = cachedCamera.ScreenPointToRay(SingletonManagerBase<TouchManager>.instance.CurrentTouchPos);
		Physics.Raycast(ray, out hit, Mathf.Infinity, (int)touchLayer);
		
		Vector3 pos = hit.point;
		
		transform.rotation = tempRot;
		
		_panVelocity = new Vector2(-(pos.x - startPoint.x), -(pos.z - startPoint.z));
		_averagedPanVelocity = (_averagedPanVelocity + _panVelocity) / 2.0f;
	}
	
	public void PanRelease()
	{
		isPanning = false;
	}
	
	public void ProcessBorderDrag(Vector2 inPos)
	{
		PanRelease();

		Vector2 screenPosition = cachedCamera.ScreenToViewportPoint(new Vector3(inPos.x, inPos.y, 0));
		
		if (screenPosition.x >= (1.0f - DRAGBORDERSIZE))
		{
			// Holding a touch in the outer quarter of the screen pushes the pan that way, capped
			// at 0.15 per axis.
			_averagedPanVelocity.x = Mathf.Min(_averagedPanVelocity.x + (4 * Time.deltaTime), 0.15f);
		}
		else if (screenPosition.x <= DRAGBORDERSIZE)
		{
			_averagedPanVelocity.x = Mathf.Max(_averagedPanVelocity.x + (-4 * Time.deltaTime), -0.15f);
		}

		if (screenPosition.y >= (1.0f - DRAGBORDERSIZE))
		{
			_averagedPanVelocity.y = Mathf.Min(_averagedPanVelocity.y + (4 * Time.deltaTime), 0.15f);
		}
		else if (screenPosition.y <= DRAGBORDERSIZE)
		{
			_averagedPanVelocity.y = Mathf.Max(_averagedPanVelocity.y + (-4 * Time.deltaTime), -0.15f);
		}

	}
	
	// Camera Update
	
	public override void MUpdate ()
	{		
		base.MUpdate();
		
		if (Avatar_Local.instance == null)
		{
			return;
		}

		if (LevelBase.instance == null)
		{
			return;
		}		

		GetDenHeight();
		
		if (Avatar_Local.instance.Mover.VelocityMagnitude > 2.0f)
		{
			// Running faster than 2 units per second zooms out steadily, stopping at the minimum
			// zoom.
			instance.Zoom(-Time.deltaTime * 4);
		}
		
		switch (_mode)
		{
		case PlayerCameraMode.SmoothStop:
			UpdateCameraTowardsDestinationTransform(SMOOTHVALUE);
			break;
			
		case PlayerCameraMode.TargetLocalPlayer:
		case PlayerCameraMode.TargetTransform:
			
			if (target == null || (_mode == PlayerCameraMode.TargetLocalPlayer && target != Avatar_Local.instance.transform))
			{
				if (_mode == PlayerCameraMode.TargetLocalPlayer)
				{
					target = Avatar_Local.instance.transform;
				}
			}
			
			if (target == null)
				return;
			
			UpdateDestinationTransform();
			UpdateCameraTowardsDestinationTransform(SMOOTHVALUE);
			break;
			
		case PlayerCameraMode.PanZoom:
			UpdateDestinationTransform();
			// With no ease-out the factor is 0, which the floor makes 1 (instant follow); during
			// ease-out it is 1 to 2, giving a brief lag.
			UpdateCameraTowardsDestinationTransform(0.0f + (_transitionEaseOutTimer > 0.0f ? (_transitionEaseOutTimer + 1.0f) : 0.0f));
			
			if (_transitionEaseOutTimer > 0.0f)
			{
				_transitionEaseOutTimer = Mathf.Clamp01(_transitionEaseOutTimer - Time.deltaTime);
			}
			
			break;
		}
		
		snapNextUpdate = false;
		
		ShakeUpdate();
	}
}
