/*
 * Moves an actor through the world from touch input, navigation-mesh paths and waypoint queues,
 * and keeps it grounded, shadowed and animated. A tap raycasts the touch into the world and onto a
 * local touch plane, picks a reachable navmesh destination, and SetNavDestination resamples that
 * path into roughly one-unit waypoints that QueuedNavigateToPos stores. A drag instead sets a
 * decaying move vector for the CharacterController, or a spin lock that only turns the actor. Each
 * frame MUpdate raycasts for ground, picks speed multipliers from the accessory set or ground
 * name, walks the queue, and derives velocity and a blended MoveSpeed animation value. LateUpdate
 * then turns the head, updates lighting and records the pose that the next MUpdate measures
 * velocity against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ManagedBehaviourManager("AvatarManager")]
public class Actor_Mover_World : ManagedBehaviour
{
	/// <summary>
	/// Target rotation that MUpdate slerps toward while _isSnappingRotation is set; written by the
	/// drag spin path, SnapRotationForward and SnapRotationFromServer.
	/// </summary>
	private Quaternion _snapQuaternion = Quaternion.identity;

	/// <summary>
	/// Maps each ground collider name to its lowercase form, so RaycastToGround does not call
	/// ToLower again for a name already seen; entries are only ever added.
	/// </summary>
	private readonly Dictionary<string, string> _currentGroundCollisionNameToLowerDict = new Dictionary<string, string>();

	private const float _navMaxSpeed = 9f;

	private const float _navMinSpeed = 1f;

	private const float _navNetworkTopSpeed = 6f;

	private const float _navRotateSmoothTime = 0.25f;

	/// <summary>
	/// Blob shadow placed on _groundPoint on quality 10 or lower; MStart destroys it above that
	/// level, and the shadow code in MUpdate only runs at 10 or lower.
	/// </summary>
	public GameObject shadowObj;

	public float shadowOffset;

	public GameObject spinArrowsObj;

	private bool _debugTouchShapes;

	private bool _debugNavigationSpheres;

	private ActorMoverState _state;

	private Actor _actor;

	private CharacterController _charController;

	private bool _forceWalk;

	private bool _isAboveAccessory;

	private GameObject _touchLocalPlane;

	private GameObject _touchCube;

	private GameObject _touchSphere;

	private GameObject _touchCylinder;

	private bool _spinLock;

	/// <summary>
	/// Camera x/z from the previous shadow check, with world z stored in y; together with
	/// _lastAvatarPos it lets MUpdate skip the shadow fade when neither has moved on the ground
	/// plane.
	/// </summary>
	private Vector2 _lastCamPos;

	private Vector2 _lastAvatarPos;

	[NonSerialized]
	public bool noTriggerGateUntilTeleport;

	[NonSerialized]
	public Transform exitDestination;

	private bool _isSnappingRotation;

	/// <summary>
	/// Slerp rate per second for rotation snapping; null makes MUpdate use a rate of 10.
	/// </summary>
	private float? _snapSpeed;

	private Animation _parentedToTransformAnimation;

	private Vector3 _lastPosition;

	private Quaternion _lastRotation;

	/// <summary>
	/// Smoothed head yaw offset in degrees, eased each LateUpdate toward 0 or toward plus or minus
	/// 25.
	/// </summary>
	private float _currentHeadY;

	/// <summary>
	/// Normal and point of the last ground hit; the normal tilts the shadow and the point is where
	/// the shadow sits and where offsetBase is pulled when standing on an accessory.
	/// </summary>
	private Vector3 _groundNormal;

	private Vector3 _groundPoint;

	private float _smoothVelocity;

	/// <summary>
	/// Value from 0 to 1 made from smoothed velocity over 9 plus a small turning term; compared
	/// against the walk and run thresholds in MUpdate.
	/// </summary>
	private float _speedPercent;

	/// <summary>
	/// Value written to the MoveSpeed animation float, ramped toward its target at a fixed rate per
	/// second rather than jumping.
	/// </summary>
	private float _blendToAnimSpeed;

	/// <summary>
	/// Becomes true on the first MUpdate where the actor is built and the level loaded; LateUpdate
	/// does nothing until then, and that first frame re-seeds _lastPosition and _lastRotation.
	/// </summary>
	private bool _lastActorFinishedBuilding;

	/// <summary>
	/// For actors that are not local, Ruleset selects the remaining-distance speed formula used by
	/// the local actor; any other value uses the per-segment formula capped at 6.
	/// </summary>
	public ActorMoverNavType navType;

	/// <summary>
	/// World-space waypoints consumed from index 0; MUpdate moves toward the first entry and pops
	/// it when reached or when its segment distance has been covered.
	/// </summary>
	private List<Vector3> _navQueue = new List<Vector3>();

	/// <summary>
	/// Debug spheres kept index-for-index with _navQueue, so popping a waypoint also destroys the
	/// matching sphere.
	/// </summary>
	private List<GameObject> _navDebugSpheres = new List<GameObject>();

	/// <summary>
	/// Lowercase name of the nearest solid ground collider, or empty when the ground ray hit
	/// nothing solid; drives the surface speed switch, foot effects and lighting.
	/// </summary>
	private string _currentGroundCollisionName = string.Empty;

	private bool _navTouching;

	private bool _navDragging;

	private Vector3 _navDragMoveVector;

	/// <summary>
	/// Null means the current queue has not been started; MUpdate then totals the path length and
	/// turns toward the first waypoint. Otherwise it holds the facing direction.
	/// </summary>
	private Vector3? _navQueueMoveVector = Vector3.zero;

	private float _navCurrentSpeed;

	/// <summary>
	/// Total waypoint path length and distance covered so far; their difference sets the local
	/// actor's speed so it slows near the end.
	/// </summary>
	private float _navCurrentTotalDist;

	private float _navCurrentTraveledDist;

	/// <summary>
	/// Length of the current segment, measured from the actor's position when it turned toward the
	/// waypoint, and distance covered on it; reaching the total pops the waypoint.
	/// </summary>
	private float _navCurrentSegmentTotalDist;

	private float _navCurrentSegmentTraveledDist;

	/// <summary>
	/// Delay before an actor that is not local starts along a freshly queued path; it only counts
	/// down while the queue is non-empty and is set to 1 second when a path is appended to an empty
	/// queue.
	/// </summary>
	private float _navStartTimer = 0.01f;

	/// <summary>
	/// Shared SmoothDampAngle velocity for both queue and drag turning.
	/// </summary>
	private float _navRotateSmoothVelocity;

	/// <summary>
	/// Distance moved since the previous recorded position divided by frame time, written at the
	/// end of MUpdate.
	/// </summary>
	public float VelocityMagnitude
	{
		get;
		private set;
	}

	/// <summary>
	/// Dividing by 9, the top navigation speed, gives 0.5 at 4.5 units per second and 1 at or above
	/// 9.
	/// </summary>
	public float VelocityMaxSpeedPercent
	{
		get
		{
			return Mathf.Clamp01(VelocityMagnitude / 9f);
		}
	}

	public bool SpinLock
	{
		get
		{
			return _spinLock;
		}
	}

	public ActorMoverState State
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
			// These states move the actor by other means, so any pending waypoints are dropped
			// when entering them.
			if (_state == ActorMoverState.Slide || _state == ActorMoverState.ParentedToAnimatedTransform || _state == ActorMoverState.Switch)
			{
				ClearNavigationQueue();
			}
		}
	}

	public Actor Actor
	{
		get
		{
			return _actor;
		}
	}

	/// <summary>
	/// Looks up the CharacterController on first use and caches it.
	/// </summary>
	public CharacterController charController
	{
		get
		{
			if (_charController == null)
			{
				_charController = GetComponent<CharacterController>();
			}
			return _charController;
		}
	}

	public bool ForceWalk
	{
		set
		{
			_forceWalk = value;
		}
	}

	public bool HasNavigationQueue()
	{
		return _navQueue.Count > 0;
	}

	/// <summary>
	/// A new level starts in MoveInWorld with the ground point and normal refreshed for the spawn
	/// position.
	/// </summary>
	public void OnLevelLoaded(IMessage inMessage)
	{
		State = ActorMoverState.MoveInWorld;
		RaycastToGround(base.transform, Vector3.zero, ref _groundPoint, ref _groundNormal);
	}

	public void OnDenModified(IMessage inMessage)
	{
		RaycastToGround(base.transform, Vector3.zero, ref _groundPoint, ref _groundNormal);
	}

	/// <summary>
	/// Registers the level and den listeners; MOnDestroy removes the same pair, so the two must
	/// stay in step.
	/// </summary>
	public override void MAwake()
	{
		_actor = GetComponent<Actor>();
		MessageDispatcher.AddListener("LevelLoaded", OnLevelLoaded);
		MessageDispatcher.AddListener("OnDenModified", OnDenModified);
	}

	public override void MOnDestroy()
	{
		MessageDispatcher.RemoveListener("LevelLoaded", OnLevelLoaded);
		MessageDispatcher.RemoveListener("OnDenModified", OnDenModified);
	}

	/// <summary>
	/// Seeds last pose and ground so the first velocity and lighting checks after enabling do not
	/// see a jump.
	/// </summary>
	public override void MOnEnable()
	{
		_lastPosition = base.transform.position;
		_lastRotation = base.transform.rotation;
		RaycastToGround(base.transform, Vector3.zero, ref _groundPoint, ref _groundNormal);
		if (string.IsNullOrEmpty(_actor.currentAnim))
		{
			_actor.currentAnim = "Movement";
		}
	}

	/// <summary>
	/// NavigateToPos ignores requests in WorldExitTransition, so the destination must be queued
	/// before the state changes or it would be dropped.
	/// </summary>
	public void ExitToPos(Transform inDestination)
	{
		if (inDestination != null)
		{
			exitDestination = inDestination;
			NavigateToPos(inDestination.position);
		}
		State = ActorMoverState.WorldExitTransition;
	}

	/// <summary>
	/// Resetting _lastPosition and _smoothVelocity keeps the teleport jump from reading as movement
	/// speed on the next frame.
	/// </summary>
	public void Teleport(Vector3 inPoint)
	{
		State = ActorMoverState.WorldEnterTransition;
		noTriggerGateUntilTeleport = false;
		base.transform.position = inPoint;
		RaycastToGround(base.transform, Vector3.zero, ref _groundPoint, ref _groundNormal);
		_lastPosition = inPoint;
		_smoothVelocity = 0f;
		_actor.offsetBase.localPosition = SharedUtils.Zero;
	}

	/// <summary>
	/// Also copies the point's rotation as the last rotation; an optional destination is only
	/// navigated to once the actor has finished building.
	/// </summary>
	public void Teleport(Transform inPoint, Transform inDestination = null)
	{
		State = ActorMoverState.WorldEnterTransition;
		noTriggerGateUntilTeleport = false;
		base.transform.position = inPoint.position;
		RaycastToGround(base.transform, Vector3.zero, ref _groundPoint, ref _groundNormal);
		_lastPosition = inPoint.position;
		_lastRotation = inPoint.rotation;
		_smoothVelocity = 0f;
		_actor.offsetBase.localPosition = SharedUtils.Zero;
		if (inDestination != null)
		{
			StartCoroutine(NavigateAfterFinishedBuilding(inDestination.position));
		}
	}

	/// <summary>
	/// Checks once per frame until the actor is built, then queues the path.
	/// </summary>
	private IEnumerator NavigateAfterFinishedBuilding(Vector3 inPosition)
	{
		while (!_actor.finishedBuilding)
		{
			yield return null;
		}
		NavigateToPos(inPosition);
	}

	/// <summary>
	/// Moves offsetBase 10 times frame time of the way each frame, about a sixth of the remaining
	/// gap per frame at 60 frames per second.
	/// </summary>
	public void OffsetBase(Vector3 inDesiredPoint)
	{
		_actor.offsetBase.position = Vector3.Lerp(_actor.offsetBase.position, inDesiredPoint, Time.deltaTime * 10f);
	}

	/// <summary>
	/// Compares avatar and touch in viewport space, where the screen spans 0 to 1. With no drag
	/// under way, while the actor plays a non-Movement animation or spin lock is already on, a
	/// touch within 0.1 of the avatar, or any touch once spin-locked, only turns the actor.
	/// Otherwise offsets up to 0.02 are ignored and larger ones become a drag vector of offset
	/// times 20, clamped to 1..9: 0.3 gives 6, 0.03 gives 0.6 raised to 1.
	/// </summary>
	public bool NavigatePlayerOnWorldDrag(Vector2 inTouchPos)
	{
		if (!_navTouching)
		{
			return false;
		}
		if (State == ActorMoverState.Slide)
		{
			return false;
		}
		if (State == ActorMoverState.WorldExitTransition)
		{
			return false;
		}
		ClearNavigationQueue();
		// Casting to Vector2 drops the viewport depth so only screen-plane distance is measured.
		Vector2 vector = PlayerCamera.instance.cachedCamera.WorldToViewportPoint(base.transform.position);
		Vector2 vector2 = PlayerCamera.instance.cachedCamera.ScreenToViewportPoint(inTouchPos);
		Vector2 vector3 = vector2 - vector;
		// Screen x and y map straight onto world x and z; the camera's yaw is not applied.
		Vector3 vector4 = new Vector3(vector3.x, 0f, vector3.y);
		float num = Vector3.Distance(vector, vector2);
		if (!_navDragging && (_actor.currentAnim != "Movement" || _spinLock) && (num <= 0.1f || _spinLock))
		{
			// Below 0.01 the offset is too short to give a look direction, so only the spin lock
			// is set.
			if (num >= 0.01f)
			{
				_snapQuaternion = Quaternion.LookRotation(vector4, Vector3.up);
				_snapSpeed = null;
				_isSnappingRotation = true;
			}
			SetSpinLock(true);
			return false;
		}
		if (num <= 0.02f)
		{
			return false;
		}
		_navDragging = true;
		_isSnappingRotation = false;
		if (!_actor.IsMovementState)
		{
			_actor.StopAnim();
		}
		_actor.SetAnimationSpeed(1f);
		_navDragMoveVector = vector4 * 20f;
		if (_navDragMoveVector.magnitude < 1f)
		{
			_navDragMoveVector = _navDragMoveVector.normalized * 1f;
		}
		else if (_navDragMoveVector.magnitude > 9f)
		{
			_navDragMoveVector = _navDragMoveVector.normalized * 9f;
		}
		return true;
	}

	/// <summary>
	/// Builds up to two candidate points, a world hit and a hit on the local touch plane, snaps
	/// each to the navmesh within 2 units and keeps it only if the path ends within 0.1 of it. It
	/// prefers the world path, then a plane path turning at most 20 degrees, then a plane sample
	/// within 10 units turning at most 20 degrees. It returns true once a destination is found,
	/// even when the actor is not ready to receive it.
	/// </summary>
	public bool NavigatePlayerOnWorldTap(Vector2 inTouchPos)
	{
		if (PlayerCamera.instance == null || PlayerCamera.instance.cachedCamera == null || Avatar_Local.instance == null)
		{
			return false;
		}
		if (Avatar_Local.instance == null || Avatar_Local.instance.Mover.State == ActorMoverState.Slide || Avatar_Local.instance.Mover.State == ActorMoverState.WorldExitTransition)
		{
			return false;
		}
		_isSnappingRotation = false;
		_navDragMoveVector = Vector3.zero;
		Vector3 vector = Vector3.zero;
		bool flag = false;
		bool flag2 = false;
		Ray ray = PlayerCamera.instance.cachedCamera.ScreenPointToRay(inTouchPos);
		RaycastHit hitInfo;
		// First ray: world touch collision, accessories included.
		int layerMask = GetLayer.TouchCollision(includeAccessories: true);
		if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, layerMask))
		{
			vector = hitInfo.point;
			flag = true;
			if (_debugTouchShapes)
			{
				_touchCube.transform.position = vector;
			}
		}
		Vector3 plane = Vector3.zero;
		// Second ray: the thin TouchCollisionLocal box MStart attaches to the local avatar, so a
		// tap that misses the world can still give a point at the avatar's height.
		layerMask = GetLayer.TouchCollisionLocal(includeAccessories: true);
		if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, layerMask))
		{
			plane = hitInfo.point;
			if (_debugTouchShapes)
			{
				_touchCylinder.transform.position = plane;
			}
			flag2 = true;
		}
		// While a touchable is hovered, its position replaces both hits and only the plane
		// candidate stays active.
		if (SingletonManagerBase<TouchManager>.instance.CurrentSelectionState == TouchSelectionState.Hovering && SingletonManagerBase<TouchManager>.instance.ActiveTouchable != null)
		{
			flag = false;
			flag2 = true;
			plane = SingletonManagerBase<TouchManager>.instance.ActiveTouchable.transform.position;
			vector = SingletonManagerBase<TouchManager>.instance.ActiveTouchable.transform.position;
		}
		if (!flag && !flag2)
		{
			return false;
		}
		Vector3? vector2 = null;
		bool flag3 = false;
		NavMeshHit hit = default(NavMeshHit);
		bool flag4 = false;
		if (flag)
		{
			float maxDistance = 2f;
			flag4 = NavMesh.SamplePosition(vector, out hit, maxDistance, NavMesh.AllAreas);
		}
		float num = 0f;
		NavMeshPath navMeshPath = new NavMeshPath();
		// A path that stops short of the sampled point is rejected, not walked part-way.
		if (flag4 && NavMesh.CalculatePath(base.transform.position, hit.position, NavMesh.AllAreas, navMeshPath) && IsFullPath(navMeshPath, hit.position))
		{
			flag3 = true;
			vector = hit.position;
			num = GetPathLength(navMeshPath);
		}
		bool flag5 = false;
		NavMeshHit hit2 = default(NavMeshHit);
		bool flag6 = false;
		if (flag2)
		{
			flag6 = NavMesh.SamplePosition(plane, out hit2, 2f, NavMesh.AllAreas);
		}
		NavMeshPath navMeshPath2 = new NavMeshPath();
		float num2 = 0f;
		if (flag6 && NavMesh.CalculatePath(base.transform.position, hit2.position, NavMesh.AllAreas, navMeshPath2) && IsFullPath(navMeshPath2, hit2.position))
		{
			flag5 = true;
			plane = hit2.position;
			num2 = GetPathLength(navMeshPath2);
		}
		float num3 = 0f;
		// Turning is only measured when no avatar is hovered; hovering an avatar that is within
		// its maxDist makes the tap not navigate at all.
		if (SingletonManagerBase<TouchManager>.instance.CurrentSelectionState != TouchSelectionState.Hovering || !(SingletonManagerBase<TouchManager>.instance.ActiveTouchable != null) || !(SingletonManagerBase<TouchManager>.instance.ActiveTouchable is TouchableAvatar))
		{
			if (flag5)
			{
				num3 = GetNavPathAngleVariation(navMeshPath2);
			}
		}
		else if (((TouchableAvatar)SingletonManagerBase<TouchManager>.instance.ActiveTouchable).currentDist <= ((TouchableAvatar)SingletonManagerBase<TouchManager>.instance.ActiveTouchable).maxDist)
		{
			return false;
		}
		// World candidate wins if it has a path of positive length; a plane candidate needs a
		// positive length and at most 20 degrees of total turning.
		if (flag3 && flag && num > 0f)
		{
			vector2 = vector;
		}
		else if (flag5 && num2 > 0f && num3 <= 20f)
		{
			vector2 = plane;
		}
		else if (flag5)
		{
			hit2 = default(NavMeshHit);
			flag6 = false;
			flag6 = NavMesh.SamplePosition(plane, out hit2, 10f, NavMesh.AllAreas);
			navMeshPath2 = new NavMeshPath();
			num2 = 0f;
			if (flag6 && NavMesh.CalculatePath(base.transform.position, hit2.position, NavMesh.AllAreas, navMeshPath2) && IsFullPath(navMeshPath2, hit2.position))
			{
				flag5 = true;
				plane = hit2.position;
				num2 = GetPathLength(navMeshPath2);
			}
			if (flag5 && num2 > 0f)
			{
				if (Mathf.Abs(hit2.position.y - plane.y) >= 0.1f)
				{
					return false;
				}
				vector2 = hit2.position;
				num3 = GetNavPathAngleVariation(navMeshPath2);
				// Total turning above 20 degrees rejects the wider sample as well.
				if (num3 > 20f)
				{
					return false;
				}
			}
		}
		if (!vector2.HasValue)
		{
			return false;
		}
		if (_debugTouchShapes)
		{
			_touchSphere.transform.position = vector2.Value;
		}
		// Cancels any camera transition so the camera does not fight the new walk.
		PlayerCamera.instance.StopTransitioning();
		// Only a built local avatar in MoveInWorld actually gets the destination.
		if (Avatar_Local.instance != null && Avatar_Local.instance.actor.finishedBuilding && Avatar_Local.instance.Mover.State == ActorMoverState.MoveInWorld)
		{
			SetNavDestination(vector2.Value);
		}
		return true;
	}

	/// <summary>
	/// Acts only on a change; turning on shows the arrows and restarts the fade, turning off lets
	/// the running fade coroutine leave its first loop and fade out.
	/// </summary>
	private void SetSpinLock(bool inBool)
	{
		if (_spinLock != inBool)
		{
			_spinLock = inBool;
			if (spinArrowsObj != null && inBool)
			{
				spinArrowsObj.SetActive(true);
				StopCoroutine(FadeSpinLockArrows());
				StartCoroutine(FadeSpinLockArrows());
			}
		}
	}

	/// <summary>
	/// Starts from the first child's shared material alpha, fades in at 3 per second up to 0.85
	/// while locked, then out at 2 per second, then hides the arrows. Writing sharedMaterial
	/// changes every renderer that uses that material.
	/// </summary>
	private IEnumerator FadeSpinLockArrows()
	{
		float cAlpha = spinArrowsObj.transform.GetChild(0).GetComponent<Renderer>().sharedMaterial.GetColor("_Color").a;
		while (_spinLock)
		{
			if (cAlpha < 0.85f)
			{
				cAlpha += 3f * Time.deltaTime;
				for (int j = 0; j < spinArrowsObj.transform.childCount; j++)
				{
					Transform child2 = spinArrowsObj.transform.GetChild(j);
					child2.GetComponent<Renderer>().sharedMaterial.SetColor("_Color", new Color(1f, 1f, 1f, Mathf.Clamp(cAlpha, 0f, 0.85f)));
				}
			}
			yield return null;
		}
		while (cAlpha > 0f)
		{
			cAlpha -= 2f * Time.deltaTime;
			for (int i = 0; i < spinArrowsObj.transform.childCount; i++)
			{
				Transform child = spinArrowsObj.transform.GetChild(i);
				child.GetComponent<Renderer>().sharedMaterial.SetColor("_Color", new Color(1f, 1f, 1f, Mathf.Clamp(cAlpha, 0f, 0.85f)));
			}
			yield return null;
		}
		spinArrowsObj.SetActive(false);
	}

	/// <summary>
	/// Prepare for any navigation inputs from external values, positions or directions.
	/// </summary>
	public void BeginNavigationTouch()
	{
		// NavigatePlayerOnWorldDrag returns false until this is set.
		_navTouching = true;
	}

	/// <summary>
	/// Releases any pending touch navigation inputs.
	/// </summary>
	public void ReleaseNavigationTouch()
	{
		// Ending the drag lets the next drag take the spin-lock path again; clearing the spin lock
		// starts the arrow fade-out.
		_navTouching = false;
		_navDragging = false;
		SetSpinLock(false);
	}

	/// <summary>
	/// Clears the navigation vector
	/// </summary>
	public void NavigateStop()
	{
		ClearNavigationQueue();
		_navDragMoveVector = Vector3.zero;
		_isSnappingRotation = false;
		SetSpinLock(false);
	}

	/// <summary>
	/// Clears the navigation queue.
	/// </summary>
	public void ClearNavigationQueue()
	{
		// Nulling the move vector makes MUpdate restart the next queue, recomputing its total
		// length and first segment.
		_navQueueMoveVector = null;
		if (_navQueue.Count > 0)
		{
			_navQueue.Clear();
		}
	}

	/// <summary>
	/// Accepts only MoveInWorld and the two world transition states. A forced start replaces the
	/// queue and leaves _navStartTimer as it is; otherwise positions are appended, and appending to
	/// an empty queue starts the 1-second delay for actors that are not local.
	/// </summary>
	public void QueuedNavigateToPos(Vector3[] inPositions, bool inForceStart = false)
	{
		if (State != ActorMoverState.MoveInWorld && State != ActorMoverState.WorldEnterTransition && State != ActorMoverState.WorldExitTransition)
		{
			Dbg.LogError(base.gameObject.name + " rejecting QueuedNavigateToPos because of actor state: " + State.ToString());
			return;
		}
		if (inForceStart)
		{
			ClearNavigationQueue();
		}
		else if (_navQueue.Count == 0)
		{
			_navStartTimer = 1f;
		}
		_navQueue.AddRange(inPositions);
		// The debug spheres are rebuilt for the whole queue, not just the new positions.
		if (_debugNavigationSpheres)
		{
			foreach (GameObject navDebugSphere in _navDebugSpheres)
			{
				UnityEngine.Object.Destroy(navDebugSphere);
			}
			_navDebugSpheres.Clear();
			for (int i = 0; i < _navQueue.Count; i++)
			{
				GameObject gameObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				gameObject.name = "DebugQueuedNavigationSphere " + i;
				gameObject.transform.position = _navQueue[i];
				gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
				_navDebugSpheres.Add(gameObject);
			}
		}
	}

	/// <summary>
	/// Queues the Actor to the desitination provided.
	/// </summary>
	public void NavigateToPos(Vector3 inPos)
	{
		// Ignored while sliding or exiting, matching the tap and drag guards.
		if (State != ActorMoverState.Slide && State != ActorMoverState.WorldExitTransition)
		{
			_isSnappingRotation = false;
			if (!_actor.IsMovementState)
			{
				_actor.StopAnim();
			}
			_actor.SetAnimationSpeed(1f);
			SetNavDestination(inPos);
		}
	}

	/// <summary>
	/// Samples the animation just past its start so the target transform is in its first pose,
	/// waits for end of frame, reparents while keeping the world pose, then eases local position
	/// and rotation toward zero for about one second before playing the animation. The lerp factor
	/// grows with elapsed time, so the pull gets stronger each frame.
	/// </summary>
	public IEnumerator ParentToAnimatedTransform(Transform inTransform, Animation inAnimation)
	{
		NavigateStop();
		_parentedToTransformAnimation = inAnimation;
		_parentedToTransformAnimation.enabled = true;
		_parentedToTransformAnimation[_parentedToTransformAnimation.clip.name].time = 0.01f;
		_parentedToTransformAnimation.Sample();
		yield return new WaitForEndOfFrame();
		Vector3 oldWorldPosition = base.transform.position;
		Quaternion oldWorldRotation = base.transform.rotation;
		base.transform.parent = inTransform;
		base.transform.position = oldWorldPosition;
		base.transform.rotation = oldWorldRotation;
		for (float i = 0f; i <= 1f; i += Time.deltaTime)
		{
			base.transform.localPosition = Vector3.Lerp(base.transform.localPosition, SharedUtils.Zero, i);
			base.transform.localRotation = Quaternion.Slerp(base.transform.localRotation, SharedUtils.Identity, i);
			yield return null;
		}
		_parentedToTransformAnimation.Play();
	}

	/// <summary>
	/// Returns to MoveInWorld, moves the actor back under AvatarGroup and restarts the Movement
	/// animation.
	/// </summary>
	public void DetachFromAnimatedTransform()
	{
		State = ActorMoverState.MoveInWorld;
		_parentedToTransformAnimation = null;
		base.transform.parent = SingletonManagerBase<AvatarManager>.instance.AvatarGroup;
		_actor.PlayAnim("Movement", false, false);
	}

	private void OnDrawGizmos()
	{
	}

	/// <summary>
	/// Casts straight down from 1 unit above the transform plus offset, or 4 units when a
	/// DenManager exists, against touch and den-item layers. It keeps the nearest solid hit and,
	/// separately, a climbable den-item hit, with later climbable hits overwriting earlier ones.
	/// The climbable hit wins if it lies higher. Ground name and _isAboveAccessory change only for
	/// this actor's own transform, and the ref outputs stay unchanged when nothing solid is hit.
	/// </summary>
	public void RaycastToGround(Transform inTransform, Vector3 inOffset, ref Vector3 refGroundPoint, ref Vector3 refGroundNormal)
	{
		Vector3 vector = Vector3.down;
		int num = 0;
		// Masking the layer index with 0x1F keeps the shift within bits 0 to 31.
		num |= 1 << (GetLayer.TouchCollision(includeAccessories: false) & 0x1F);
		num |= 1 << (GetLayer.DenItemCollision(includeAccessories: false) & 0x1F);
		float maxDistance = float.PositiveInfinity;
		float num2 = 1f;
		if (SingletonManagerBase<DenManager>.instance != null)
		{
			num2 = 4f;
		}
		Vector3 vector2 = inTransform.position + inOffset + Vector3.up * num2;
		Dbg.DrawRay(vector2, vector, Color.blue);
		RaycastHit[] array = Physics.RaycastAll(vector2, vector, maxDistance, num);
		int num3 = 0;
		int num4 = -1;
		float num5 = 10000000f;
		int num6 = -1;
		while (num3 < array.Length)
		{
			RaycastHit raycastHit = array[num3];
			DenAccessoryDef denAccessoryDef = null;
			DenItem denItem = raycastHit.collider.gameObject.GetComponent<DenItem>();
			if (denItem != null)
			{
				denAccessoryDef = (denItem.denAccessoryInfo.def as DenAccessoryDef);
			}
			if (!raycastHit.collider.isTrigger && raycastHit.collider.gameObject.layer == GetLayer.DenItemCollision(includeAccessories: false))
			{
				if (denItem == null)
				{
					if (SingletonManagerBase<DenItemManager>.instance != null)
					{
						denItem = DenItemManager.FindDenItemFromCollider(raycastHit.collider);
						if (denItem == null)
						{
							Dbg.LogError("DenItem is NULL - This should not happen");
						}
					}
					else
					{
						// Without a DenItemManager, a den-layer collider with no DenItem counts as
						// climbable ground directly.
						num6 = num3;
					}
				}
				// An item counts as climbable only when active, its accessory def allows climbing
				// and the den manager agrees.
				if (denItem != null && denItem.gameObject.activeInHierarchy && denAccessoryDef != null && denAccessoryDef.canClimb && DenItemManager.CanClimbGroundItem(denItem))
				{
					num6 = num3;
				}
			}
			// Trigger colliders never become the nearest ground hit.
			if (raycastHit.collider.isTrigger)
			{
				num3++;
				continue;
			}
			if (array[num3].distance < num5)
			{
				num5 = array[num3].distance;
				num4 = num3;
			}
			num3++;
		}
		if (inTransform == base.transform)
		{
			if (num4 != -1)
			{
				string text = array[num4].collider.gameObject.name;
				if (!_currentGroundCollisionNameToLowerDict.ContainsKey(text))
				{
					_currentGroundCollisionNameToLowerDict.Add(text, text.ToLower());
				}
				text = _currentGroundCollisionNameToLowerDict[text];
				if (_currentGroundCollisionName != text)
				{
					_currentGroundCollisionName = text;
				}
			}
			else
			{
				_currentGroundCollisionName = string.Empty;
			}
		}
		if (inTransform == base.transform)
		{
			_isAboveAccessory = false;
		}
		// For example, floor hit at y 0 and a climbable item top at y 0.5 puts the actor on the
		// item; an item below the floor loses to the floor.
		if (num6 != -1 && (num4 == -1 || array[num6].point.y > array[num4].point.y))
		{
			refGroundPoint = array[num6].point;
			refGroundNormal = array[num6].normal;
			if (inTransform == base.transform)
			{
				_isAboveAccessory = true;
			}
		}
		else if (num4 != -1)
		{
			refGroundPoint = array[num4].point;
			refGroundNormal = array[num4].normal;
		}
	}

	/// <summary>
	/// Sums distances between consecutive corners; fewer than two corners gives 0. Corners (0,0,0),
	/// (3,0,0), (3,0,4) give 3 + 4 = 7.
	/// </summary>
	private float GetPathLength(NavMeshPath path)
	{
		if (path.corners.Length < 2)
		{
			return 0f;
		}
		Vector3 a = path.corners[0];
		float num = 0f;
		for (int i = 1; i < path.corners.Length; i++)
		{
			Vector3 vector = path.corners[i];
			num += Vector3.Distance(a, vector);
			a = vector;
		}
		return num;
	}

	/// <summary>
	/// Treats a path as complete when its last corner lies within 0.1 of the target.
	/// </summary>
	public bool IsFullPath(NavMeshPath inPath, Vector3 inTargetPosition)
	{
		if (Vector3.Distance(inTargetPosition, inPath.corners[inPath.corners.Length - 1]) <= 0.1f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns -1 when no path exists or it stops more than 0.1 short of the position.
	/// </summary>
	public float GetNavPathLengthToPosition(Vector3 inPosition)
	{
		NavMeshPath navMeshPath = new NavMeshPath();
		bool flag = NavMesh.CalculatePath(base.gameObject.transform.position, inPosition, NavMesh.AllAreas, navMeshPath);
		if (flag && Vector3.Distance(inPosition, navMeshPath.corners[navMeshPath.corners.Length - 1]) <= 0.1f)
		{
			return GetPathLength(navMeshPath);
		}
		return -1f;
	}

	/// <summary>
	/// Takes the ground-plane heading of each path segment, with height dropped, and sums how much
	/// the heading turns between consecutive segments. It returns 0 for paths with fewer than three corners.
	/// </summary>
	public float GetNavPathAngleVariation(NavMeshPath inPath)
	{
		float num = 0f;
		float num2 = 0f;
		for (int i = 0; i < inPath.corners.Length - 1; i++)
		{
			Vector3 from = inPath.corners[i];
			from.y = 0f;
			Vector3 to = inPath.corners[i + 1];
			to.y = 0f;
			Vector3 segment = to - from;
			float num3 = Mathf.Atan2(segment.x, segment.z) * Mathf.Rad2Deg;
			if (i != 0)
			{
				// For example, segments heading north, east, then north again give headings 0, 90
				// and 0, so the total is 90 + 90 = 180.
				num2 += Mathf.Abs(Mathf.DeltaAngle(num, num3));
			}
			num = num3;
		}
		return num2;
	}

	/// <summary>
	/// Raises the point 2 units and casts down onto world collision, returning the hit or the
	/// unchanged input if nothing is hit.
	/// </summary>
	private Vector3 SampleClosestWorldCollisionPoint(Vector3 inPoint)
	{
		int layerMask = GetLayer.WorldCollision(includeAccessories: true);
		Vector3 result = inPoint;
		inPoint.y += 2f;
		RaycastHit hitInfo;
		bool flag = Physics.Raycast(inPoint, Vector3.down, out hitInfo, float.PositiveInfinity, layerMask);
		if (flag)
		{
			result = hitInfo.point;
		}
		else if (_debugTouchShapes)
		{
			GameObject gameObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			gameObject.transform.position = inPoint;
			Dbg.LogError("No World Collision found at point: " + inPoint + ", path too steep?", gameObject);
		}
		return result;
	}

	/// <summary>
	/// Splits each path segment, the first measured from the actor, into equal steps just over 1
	/// unit and projects every step onto world collision. The last corner and the requested
	/// position are then appended, and the result replaces the queue. If no path is found the
	/// current queue is left as is.
	/// </summary>
	private void SetNavDestination(Vector3 inPosition)
	{
		NavMeshPath navMeshPath = new NavMeshPath();
		bool flag = NavMesh.CalculatePath(base.transform.position, inPosition, NavMesh.AllAreas, navMeshPath);
		List<Vector3> list = new List<Vector3>();
		if (!flag)
		{
			return;
		}
		float num = 1f;
		for (int i = 0; i < navMeshPath.corners.Length; i++)
		{
			Vector3 vector = navMeshPath.corners[i];
			Vector3 vector2 = (i > 0) ? navMeshPath.corners[i - 1] : base.transform.position;
			float num2 = Vector3.Distance(vector, vector2);
			// Number of whole one-unit steps in this segment.
			int num3 = (int)(num2 / num);
			float num4 = num2 - (float)num3 * num;
			// Spreads the leftover over the steps: a 3.5-unit segment gives 3 steps spaced 1.1667
			// apart, at 0, 1.17 and 2.33 from the previous corner.
			float num5 = num4 / (float)num3;
			Vector3 vector3 = vector - vector2;
			// A segment shorter than 1 unit contributes only its end corner.
			if (num3 == 0)
			{
				list.Add(SampleClosestWorldCollisionPoint(vector));
			}
			else
			{
				for (int j = 0; j < num3; j++)
				{
					Vector3 inPoint = vector2 + vector3.normalized * ((float)j * (num + num5));
					inPoint = SampleClosestWorldCollisionPoint(inPoint);
					list.Add(inPoint);
				}
			}
			// The step loop never reaches a segment's far end, so the final corner is added
			// explicitly.
			if (i == navMeshPath.corners.Length - 1)
			{
				list.Add(SampleClosestWorldCollisionPoint(vector));
			}
		}
		list.Add(SampleClosestWorldCollisionPoint(inPosition));
		QueuedNavigateToPos(list.ToArray(), inForceStart: true);
	}

	public bool IsLocal()
	{
		if (Avatar_Local.instance == null)
		{
			return false;
		}
		return Avatar_Local.instance.actor == _actor;
	}

	protected virtual void OnValidMove(Vector3 inDestinationPos)
	{
		if (IsLocal())
		{
			Avatar_Local.instance.SendUpdate();
		}
	}

	/// <summary>
	/// Picks whichever of yaw 180 minus degrees or its negative is closer to the current rotation;
	/// 90 degrees chooses between yaw 90 and yaw -90.
	/// </summary>
	public void SnapRotationForward(float inDegrees, float? inSnapSpeed = null)
	{
		_snapSpeed = inSnapSpeed;
		RaycastToGround(base.transform, Vector3.zero, ref _groundPoint, ref _groundNormal);
		_isSnappingRotation = true;
		Quaternion quaternion = Quaternion.Euler(0f, 180f - inDegrees, 0f);
		Quaternion quaternion2 = Quaternion.Euler(0f, 0f - (180f - inDegrees), 0f);
		if (Quaternion.Angle(base.transform.rotation, quaternion) < Quaternion.Angle(base.transform.rotation, quaternion2))
		{
			_snapQuaternion = quaternion;
		}
		else
		{
			_snapQuaternion = quaternion2;
		}
	}

	/// <summary>
	/// Uses the server yaw directly, with no nearest-side choice.
	/// </summary>
	public void SnapRotationFromServer(float inDegrees, float? inSnapSpeed = null)
	{
		_snapSpeed = inSnapSpeed;
		_isSnappingRotation = true;
		_snapQuaternion = Quaternion.Euler(0f, inDegrees, 0f);
	}

	/// <summary>
	/// For the local actor in Movement, the yaw change since the last frame is clamped to plus or
	/// minus 3 degrees. A turn of at least 1 degree aims the head 25 degrees into the turn with
	/// divisor 25, otherwise back to 0 with divisor 10. The divisor is scaled by frame time, so 25
	/// at 0.01 s per frame becomes 12.5 at 0.02 s, never below 1, and each frame closes that
	/// fraction of the gap.
	/// </summary>
	private void LateUpdate()
	{
		if (!_lastActorFinishedBuilding)
		{
			return;
		}
		if (Avatar_Local.instance == null)
		{
			return;
		}
		if (IsLocal() && _actor.currentAnim == "Movement")
		{
			Vector3 vector = _lastRotation * Vector3.forward;
			Vector3 vector2 = base.transform.rotation * Vector3.forward;
			float num = Mathf.Atan2(vector.x, vector.z) * 57.29578f;
			float current = Mathf.Atan2(vector2.x, vector2.z) * 57.29578f;
			float num2 = Mathf.DeltaAngle(num, current);
			num2 = Mathf.Clamp(num2, -3f, 3f);
			float num3 = 0f;
			float num4 = 10f;
			if (Mathf.Abs(num2) >= 1f)
			{
				num4 = 25f;
				num3 = 25f * Mathf.Sign(num2);
			}
			num4 /= Time.deltaTime * 100f;
			num4 = Mathf.Max(1f, num4);
			_currentHeadY += (num3 - _currentHeadY) / num4;
			if (_actor.HeadNode != null)
			{
				_actor.HeadNode.localEulerAngles = new Vector3(_actor.HeadNode.localEulerAngles.x, _currentHeadY, _actor.HeadNode.localEulerAngles.z);
			}
		}
		// Lighting and dirt take the current ground name and whether the actor moved this frame.
		_actor.UpdateLightingAndDirtColors(_currentGroundCollisionName, _lastPosition != base.transform.position);
		if (_lastPosition != base.transform.position && IsLocal())
		{
			Avatar_Local.instance.SendUpdate();
		}
		// MUpdate runs before this in the frame, so its velocity uses the previous frame's pose
		// before these lines overwrite it.
		_lastPosition = base.transform.position;
		_lastRotation = base.transform.rotation;
	}

	/// <summary>
	/// The local avatar gets a 100 by 100 flat collider on TouchCollisionLocal that follows it;
	/// this is the plane the tap's second ray hits.
	/// </summary>
	public override void MStart()
	{
		if ((int)PlatformManager.Quality > 10 && shadowObj != null)
		{
			UnityEngine.Object.Destroy(shadowObj);
		}
		if (IsLocal())
		{
			_touchLocalPlane = new GameObject("TouchLocalPlane");
			_touchLocalPlane.AddComponent<BoxCollider>();
			_touchLocalPlane.transform.parent = base.transform;
			_touchLocalPlane.transform.localPosition = Vector3.zero;
			_touchLocalPlane.layer = LayerMask.NameToLayer("TouchCollisionLocal");
			_touchLocalPlane.transform.localScale = new Vector3(100f, 0.0001f, 100f);
		}
		if (_debugTouchShapes)
		{
			_touchCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
			_touchCube.name = "DebugTouchWorldCollision";
			_touchCube.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			UnityEngine.Object.DontDestroyOnLoad(_touchCube);
			_touchCylinder = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
			_touchCylinder.name = "DebugTouchPlanePosition";
			_touchCylinder.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			UnityEngine.Object.DontDestroyOnLoad(_touchCylinder);
			_touchSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			_touchSphere.name = "DebugTouchDestination";
			_touchSphere.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			UnityEngine.Object.DontDestroyOnLoad(_touchSphere);
		}
	}

	/// <summary>
	/// Sets facing and segment length from the actor's current position, not from the previous
	/// waypoint.
	/// </summary>
	private void NavTurnToNextWaypoint()
	{
		if (_navQueue.Count > 0)
		{
			Vector3 forward = (_navQueue[0] - base.transform.position).normalized;
			_navQueueMoveVector = forward;
			_navCurrentSegmentTotalDist = Vector3.Distance(base.transform.position, _navQueue[0]);
			_navCurrentSegmentTraveledDist = 0f;
		}
	}

	/// <summary>
	/// Removing the matching debug sphere keeps the sphere list aligned with the queue.
	/// </summary>
	private void NavPopWaypointAndTurnToNext()
	{
		if (_navQueue.Count > 0)
		{
			_navQueue.RemoveAt(0);
			if (_debugNavigationSpheres)
			{
				UnityEngine.Object.Destroy(_navDebugSpheres[0]);
				_navDebugSpheres.RemoveAt(0);
			}
		}
		NavTurnToNextWaypoint();
	}

	/// <summary>
	/// Order each frame: readiness checks, ground raycast, surface or accessory speed settings,
	/// queue walking or drag movement, offsetBase, rotation snap, shadow LOD, then velocity and the
	/// animation blend.
	/// </summary>
	public override void MUpdate()
	{
		base.MUpdate();
		if (_actor == null || SingletonManagerBase<LevelManager>.instance == null)
		{
			return;
		}
		// While not ready the shadow hides and the flag resets, so the next ready frame re-seeds
		// the last pose.
		if (!_actor.finishedBuilding || !SingletonManagerBase<LevelManager>.instance.levelLoaded)
		{
			_lastActorFinishedBuilding = false;
			if (shadowObj != null)
			{
				shadowObj.SetActive(false);
			}
			return;
		}
		// Sliding skips all movement here; offsetBase is pulled back to the actor and set
		// attachments are turned off.
		if (State == ActorMoverState.Slide)
		{
			_isAboveAccessory = false;
			OffsetBase(_actor.transform.position);
			Actor.SetAllSetAttachmentsActive(inEnable: false);
			return;
		}
		if (!_lastActorFinishedBuilding)
		{
			if (shadowObj != null)
			{
				shadowObj.SetActive(true);
			}
			_lastActorFinishedBuilding = true;
			_lastPosition = base.transform.position;
			_lastRotation = base.transform.rotation;
		}
		RaycastToGround(base.transform, Vector3.zero, ref _groundPoint, ref _groundNormal);
		if (IsLocal())
		{
			_actor.UpdateFootStates();
			if (VelocityMagnitude >= 0.1f || Actor.currentAnim != "Movement")
			{
				if (_currentGroundCollisionName != string.Empty)
				{
					_actor.EnableFootFXForCollisionName(_currentGroundCollisionName);
				}
				else
				{
					_actor.EnableFootFXForCollisionName(string.Empty);
				}
			}
			else
			{
				_actor.EnableFootFXForCollisionName(string.Empty);
			}
		}
		// Run threshold on _speedPercent, speed multiplier, top navigation speed and animation
		// blend rate per second.
		float num = 0.6f;
		float num2 = 1f;
		float num3 = 9f;
		float num4 = 3f;
		if (_forceWalk)
		{
			// Multipliers stack: forced walk on ice gives 0.4 times 0.8, or 0.32.
			num2 *= 0.4f;
		}
		ActorMoverRunType actorMoverRunType = ActorMoverRunType.WalkAndRun;
		// SlowMo has no walk stage: any movement above the threshold blends straight to run.
		if (Actor.ActiveAccessorySetDef != null && Actor.ActiveAccessorySetDef.specialPropertyType == SpecialPropertyType.SlowMo)
		{
			num2 *= 0.75f;
			actorMoverRunType = ActorMoverRunType.Run;
		}
		else if (Actor.ActiveAccessorySetDef != null && Actor.ActiveAccessorySetDef.specialPropertyType == SpecialPropertyType.Hover)
		{
			// Hover sets without the flag only walk and show attachments while moving; with it
			// they can run, show attachments only above the run threshold, and blend at 1 per
			// second.
			if (!Actor.ActiveAccessorySetDef.specialPropertyBool)
			{
				actorMoverRunType = ActorMoverRunType.Walk;
				_actor.SetAnimationFloat("WalkType", Actor.ActiveAccessorySetDef.specialPropertyFloat);
				if (VelocityMagnitude > 0.1f)
				{
					_actor.SetAllSetAttachmentsActive(inEnable: true);
				}
				else
				{
					_actor.SetAllSetAttachmentsActive(inEnable: false);
				}
			}
			else
			{
				actorMoverRunType = ActorMoverRunType.WalkAndRun;
				_actor.SetAnimationFloat("RunType", Actor.ActiveAccessorySetDef.specialPropertyFloat);
				if (_speedPercent >= num)
				{
					_actor.SetAllSetAttachmentsActive(inEnable: true);
				}
				else
				{
					_actor.SetAllSetAttachmentsActive(inEnable: false);
				}
				num4 = 1f;
			}
		}
		else
		{
			// Names are already lowercase from RaycastToGround, so these lowercase literals match
			// regardless of the collider's casing.
			switch (_currentGroundCollisionName)
			{
			case "collision_ice":
				num2 *= 0.8f;
				actorMoverRunType = ActorMoverRunType.Walk;
				_actor.SetAnimationFloat("WalkType", 1f);
				_actor.SetAnimationFloat("RunType", 0f);
				break;
			case "collision_water":
			case "collision_mud":
				num2 *= 0.65f;
				_actor.SetAnimationFloat("WalkType", 0f);
				_actor.SetAnimationFloat("RunType", 0f);
				actorMoverRunType = ActorMoverRunType.Walk;
				break;
			default:
				_actor.SetAnimationFloat("WalkType", 0.5f);
				_actor.SetAnimationFloat("RunType", 0f);
				break;
			}
		}
		if (_navQueue.Count == 0)
		{
			_navQueueMoveVector = null;
		}
		else
		{
			if (_navStartTimer > 0f)
			{
				_navStartTimer -= Time.deltaTime;
			}
			if (!_navQueueMoveVector.HasValue)
			{
				// Total is measured along the waypoints only, not from the actor to the first one.
				_navCurrentTotalDist = 0f;
				Vector3 vector = _navQueue[0];
				for (int i = 1; i < _navQueue.Count; i++)
				{
					_navCurrentTotalDist += Vector3.Distance(vector, _navQueue[i]);
					vector = _navQueue[i];
				}
				_navCurrentTraveledDist = 0f;
				NavTurnToNextWaypoint();
			}
			// Pops every waypoint that is within 0.1 or whose segment length has been covered, so
			// several can be skipped in one frame.
			while (_navQueue.Count > 0 && (Vector3.Distance(base.transform.position, _navQueue[0]) <= 0.1f || _navCurrentSegmentTraveledDist >= _navCurrentSegmentTotalDist))
			{
				NavPopWaypointAndTurnToNext();
			}
		}
		if (_navQueue.Count > 0)
		{
			if (!_actor.IsMovementState)
			{
				_actor.StopAnim();
			}
			// Actors that are not local wait for the start delay; the local actor moves at once.
			if (IsLocal() || _navStartTimer <= 0f)
			{
				if (IsLocal() || navType == ActorMoverNavType.Ruleset)
				{
					// Speed is 1 plus up to 8 more, scaled by remaining distance over 3: 1.5 units
					// left gives 5, 3 or more gives 9.
					_navCurrentSpeed = 1f + Mathf.Clamp01((_navCurrentTotalDist - _navCurrentTraveledDist) / 3f) * (num3 - 1f);
				}
				else
				{
					// Per-segment speed: a 1-unit segment gives 2, halved under forced walk.
					_navCurrentSpeed = Mathf.Clamp01(_navCurrentSegmentTotalDist / 3f) * 6f * (_forceWalk ? 0.5f : 1f);
				}
				float num5 = Vector3.Distance(base.transform.position, _navQueue[0]);
				float num6 = _navCurrentSpeed * num2 * Time.deltaTime;
				// The step is capped at the remaining distance over 1.1, so one frame never
				// reaches or passes the waypoint; popping relies on the segment distance or the
				// 0.1 radius.
				num6 = Math.Min(num5 / 1.1f, num6);
				_navCurrentTraveledDist += num6;
				_navCurrentSegmentTraveledDist += num6;
				Vector3 vector2 = (_navQueue[0] - base.transform.position).normalized * num6;
				// Translate moves the transform directly, without CharacterController collision.
				base.transform.Translate(vector2, Space.World);
				Vector3 vector3 = _navQueue[0] - base.transform.position;
				bool flag = _navQueue.Count == 0 && Vector3.Dot(vector3, vector2) < 0f;
				if (flag)
				{
					charController.Move(vector3);
					NavPopWaypointAndTurnToNext();
				}
				else
				{
					// Turns toward the segment direction set when the waypoint was reached,
					// smoothed over 0.25 seconds.
					Vector3 eulerAngles = Quaternion.LookRotation(_navQueueMoveVector.Value).eulerAngles;
					Vector3 eulerAngles2 = base.transform.rotation.eulerAngles;
					base.transform.rotation = Quaternion.Euler(eulerAngles2.x, Mathf.SmoothDampAngle(eulerAngles2.y, eulerAngles.y, ref _navRotateSmoothVelocity, 0.25f), eulerAngles2.z);
				}
			}
		}
		else if (IsLocal() && _navDragMoveVector.magnitude != 0f)
		{
			Vector3 eulerAngles3 = (_navDragMoveVector != Vector3.zero) ? Quaternion.LookRotation(_navDragMoveVector).eulerAngles : Vector3.zero;
			Vector3 eulerAngles4 = base.transform.rotation.eulerAngles;
			base.transform.rotation = Quaternion.Euler(eulerAngles4.x, Mathf.SmoothDampAngle(eulerAngles4.y, eulerAngles3.y, ref _navRotateSmoothVelocity, 0.25f), eulerAngles4.z);
			charController.SimpleMove(_navDragMoveVector * num2);
			// Decays by a tenth per frame, so 9 falls to about 3.1 after 10 frames; the rate
			// depends on frame rate.
			_navDragMoveVector *= 0.9f;
			if (_navDragMoveVector.magnitude <= 0.05f)
			{
				_navDragMoveVector = Vector3.zero;
			}
		}
		// Current rotation tilted onto the ground normal; used only to orient the shadow.
		Quaternion quaternion = Quaternion.FromToRotation(base.transform.up, _groundNormal) * base.transform.rotation;
		if (_isAboveAccessory)
		{
			OffsetBase(_groundPoint);
		}
		else
		{
			OffsetBase(_actor.transform.position);
		}
		// Snapping continues every frame until something clears the flag, and the local actor
		// sends its rotation each of those frames.
		if (_isSnappingRotation)
		{
			float? snapSpeed = _snapSpeed;
			if (!snapSpeed.HasValue)
			{
				base.transform.rotation = Quaternion.Slerp(base.transform.rotation, _snapQuaternion, Time.deltaTime * 10f);
			}
			else
			{
				float? snapSpeed2 = _snapSpeed;
				base.transform.rotation = Quaternion.Slerp(base.transform.rotation, _snapQuaternion, Time.deltaTime * snapSpeed2.Value);
			}
			if (IsLocal())
			{
				AvatarXtHandler.SendAvatarRotation(base.transform.rotation);
			}
		}
		if ((int)PlatformManager.Quality <= 10)
		{
			bool flag2 = false;
			if (_lastCamPos.x != PlayerCamera.instance.cachedCamera.transform.position.x)
			{
				_lastCamPos.x = PlayerCamera.instance.cachedCamera.transform.position.x;
				flag2 = true;
			}
			if (_lastCamPos.y != PlayerCamera.instance.cachedCamera.transform.position.z)
			{
				_lastCamPos.y = PlayerCamera.instance.cachedCamera.transform.position.z;
				flag2 = true;
			}
			if (_lastAvatarPos.x != base.transform.position.x)
			{
				_lastAvatarPos.x = base.transform.position.x;
				flag2 = true;
			}
			if (_lastAvatarPos.y != base.transform.position.z)
			{
				_lastAvatarPos.y = base.transform.position.z;
				flag2 = true;
			}
			if (flag2)
			{
				// Fade is 1 within 8 units of the camera on the ground plane and falls to 0 at 14:
				// 11 units gives 0.5. At 0 the shadow hides and low LOD turns on.
				float num7 = Vector2.Distance(_lastCamPos, _lastAvatarPos);
				float num8 = 8f;
				float num9 = 14f;
				float num10 = Mathf.Max(num7 - num8, 0f) / (num9 - num8);
				num10 = Mathf.Clamp(1f - num10, 0f, 1f);
				if (shadowObj.activeInHierarchy && num10 <= 0f)
				{
					SharedUtils.SetActiveUI(shadowObj, f: false);
					_actor.SetLowLOD(inLowLOD: true);
				}
				else if (!shadowObj.activeInHierarchy && num10 > 0f)
				{
					SharedUtils.SetActiveUI(shadowObj, f: true);
					_actor.SetLowLOD(inLowLOD: false);
				}
				if (shadowObj.activeInHierarchy)
				{
					shadowObj.transform.position = _groundPoint;
					shadowObj.transform.rotation = quaternion;
					shadowObj.transform.Translate(0f, shadowOffset, 0f);
				}
			}
		}
		VelocityMagnitude = (base.transform.position - _lastPosition).magnitude / Time.deltaTime;
		// Turning term: rotation since last frame over 15 degrees, capped at 0.1, so a turn of 1.5
		// degrees or more adds 0.1.
		float num11 = Mathf.Clamp(Quaternion.Angle(base.transform.rotation, _lastRotation) / 15f, 0f, 0.1f);
		if (VelocityMagnitude > _smoothVelocity)
		{
			_smoothVelocity += (VelocityMagnitude - _smoothVelocity);
		}
		else
		{
			_smoothVelocity += (VelocityMagnitude - _smoothVelocity) / 1f;
		}
		// For example, 4.5 units per second without turning gives 0.5, below the 0.6 run
		// threshold.
		_speedPercent = Mathf.Clamp(_smoothVelocity / 9f + num11, 0f, 1f);
		float num12 = 0f;
		// Target blend: WalkAndRun gives 1 at or above the run threshold, 0.5 from 0.05, else 0;
		// Walk tops out at 0.5; Run jumps from 0 straight to 1.
		switch (actorMoverRunType)
		{
		case ActorMoverRunType.WalkAndRun:
			if (_speedPercent >= num)
			{
				num12 = 1f;
				break;
			}
			if (_speedPercent >= 0.05f)
			{
				num12 = 0.5f;
				break;
			}
			num12 = 0f;
			break;
		case ActorMoverRunType.Walk:
			if (_speedPercent >= 0.05f)
			{
				num12 = 0.5f;
				break;
			}
			num12 = 0f;
			break;
		case ActorMoverRunType.Run:
			if (_speedPercent >= 0.05f)
			{
				num12 = 1f;
				break;
			}
			num12 = 0f;
			break;
		}
		// Ramps at the blend rate without overshooting: 0 to 0.5 at 3 per second takes about 0.17
		// seconds.
		if (_blendToAnimSpeed < num12)
		{
			_blendToAnimSpeed += num4 * Time.deltaTime;
			if (_blendToAnimSpeed > num12)
			{
				_blendToAnimSpeed = num12;
			}
		}
		if (_blendToAnimSpeed > num12)
		{
			_blendToAnimSpeed -= num4 * Time.deltaTime;
			if (_blendToAnimSpeed < num12)
			{
				_blendToAnimSpeed = num12;
			}
		}
		if (num12 == 3f)
		{
			float inAnimSpeed = Mathf.Clamp(_speedPercent / num, 0.75f, 1f);
			_actor.SetAnimationSpeed(inAnimSpeed);
		}
		else if (num12 == 1f)
		{
			_actor.SetAnimationSpeed(1f);
		}
		else
		{
			_actor.SetAnimationSpeed(1f);
		}
		// The animation controller receives the ramped value, not the instant target.
		_actor.SetAnimationFloat("MoveSpeed", _blendToAnimSpeed);
	}
}
