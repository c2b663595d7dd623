/*
 * Stores movement requests for an Actor. A single destination, a network destination or a whole
 * path becomes a pending point array, together with the gait and navigation mode to use. Paths may
 * be smoothed with BezierSpline, and they start from the actor's current position when the
 * navigation cost chart uses tangent splines. Awake loads the navigation cost chart data, and
 * Start rebuilds the layer masks and may take the chart from a child SplineInstance.
 * CacheComponents fills the Actor and interactor references that later calls read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;




[RequireComponent(typeof(Actor))]
public class ActorMover : MonoBehaviour
{
	public const float MaxSwitchDurationSeconds = 0.25f;

	
	public float maxVerticalAngle = 60;
	
	public AnimationCurve InterpFactorOverDistance;
	
	public EnvironmentType currentEnvironment = EnvironmentType.Land;
	
	public float maxStepHeight = 0.25f;
	public float maxDropHeight = 8.0f;

	/// <summary>
	/// Delegates to PathFinder with the step and drop limits and the walkable and obstacle masks;
	/// after Start these masks come from Layers IDs, not from the inline defaults.
	/// </summary>
	public float GetWorldMoveTargetHeightLand(Vector3 positionToCheck)
	{
		return PathFinder.GetTargetFilteredHeight(positionToCheck, 
			maxStepHeight, 
			maxDropHeight, 
			validLayerMask, 
			invalidLayerMask);
	}

	
	
	public bool IsCurrentEnvironmentOcean
	{
		get
		{ 
			return (currentEnvironment == EnvironmentType.Ocean); 
		}
	}

	
	public bool IsCurrentEnvironmentLand
	{ 
		get
		{ 
			return (currentEnvironment == EnvironmentType.Land); 
		}
	}

	public bool IsCurrentEnvironmentAir
	{ 
		get
		{ 
			return (currentEnvironment == EnvironmentType.Air); 
		}
	}

	public bool IsSlidable
	{
		get { return isSlidable; }
		set { isSlidable = value; }
	}

	
	/// <summary>
	/// These inline masks and any inspector values are overwritten in Start: the two masks become
	/// StaticObstacle and StaticWalkable bits, and selfCheckingLayerMask becomes AvatarColliders
	/// plus Static, dropping layer 0.
	/// </summary>
	public LayerMask invalidLayerMask = (1 << 21);
	public LayerMask validLayerMask = (1 << 22);
	
	public LayerMask selfCheckingLayerMask = 
		(1 << Layers.ID_AvatarColliders) | (1 << 0); 

	/// <summary>
	/// Set by Start from a child SplineInstance or by UpdateNavigationCostChart; MoveToWorldPath
	/// smooths only when this is non-null.
	/// </summary>
	public NavigationCostChart curNavCostChart;

	/// <summary>
	/// Filled by CacheComponents or the inspector; MoveToWorldPath reads the actor's position
	/// through myActor, so this must be set before a tangent-spline path is requested.
	/// </summary>
	[SerializeField]
	private Actor actorLocal;

	
	private Actor myActor { get { return this.actorLocal; } }

	/// <summary>
	/// CacheComponents looks this up with FindComponent.In and only logs a warning when none is
	/// found, leaving it null.
	/// </summary>
	[SerializeField]
	WorldObjectInteractorBase interactor;

	
	private WorldObjectInteractorBase worldObjectInteractor
	{
		get { return this.interactor; }
	}

	
	private ActorMoverState state;
	
	private ActorMoverState State { get { return this.state; } }

	
	private Vector3 inputDirRelative = Vector3.zero;
	
	private Vector3 worldDestinationPos = Vector3.zero;
	
	private Vector3 lastWorldDestinationPos = Vector3.zero;
	
	private List<Vector3> curPath;
	
	private int curPointIndex = 1;
	
	private Vector3 moveDirection;
	
	private Vector3 targetDirection;
	
	private Vector3 faceDirection;

	public Vector3 FaceDirection
	{
		get { return faceDirection; }
	}

	
	private Vector2 input_MoveRelative;
	
	private float warningThreshold;
	
	private float maxAltitude;
	
	private float minAltitude;
	
	private bool hasMaxAltitude;
	
	private bool hasMinAltitude;
	
	private bool usingEnvironmentalMovement;
	
	private float targetAngle;
	
	private float angle = 0.0f;
	
	private float angleCorrection = 0.0f;
	
	private bool acceptUserInput = true;
	public bool AcceptUserInput
	{
		get { return acceptUserInput; }
		set { acceptUserInput = value; }
	}

	public float CurrentVerticalSpeed
	{
		get { return 0.0f; }
	}

	
	private bool isRunning;
	
	
	private bool isSwimming;
	
	private bool isSlidable = true;
	
	bool lastMovingState = false;

	Vector3 prevDesiredMovement; //previous distance we move after environmental collision

	
	private bool didDetectGround;
	
	
	private bool barelyWasMoving = false;
	
	private bool barelyIsMoving = false;

	/// <summary>
	/// True when either input axis is non-zero, so an input of (0, -0.2) counts as moving.
	/// </summary>
	public bool isMoving { get { return (Mathf.Abs(input_MoveRelative.x) > 0.0f || Mathf.Abs(input_MoveRelative.y) > 0.0f); } }

	
	private bool useFlightControlsAngle = false;
	
	private bool useFlightControlsThrottle = false;

	
	private float flightAngle;
	
	private float verticalDirection;
	
	private float standardMoveSpeed;
	
	private float waterMoveSpeed;
	
	private float verticalMoveSpeed;
	
	private Vector3 previousCharacterPosition;

	
	private ActorMoverRunType curRunType = ActorMoverRunType.WalkAndRun;

	public ActorMoverRunType CurRunType
	{
		get { return curRunType; }
	}

	
	private ActorMoverNavType curNavMode = ActorMoverNavType.StandardPathFind;

	public ActorMoverNavType CurNavMode
	{
		get { return curNavMode; }
	}

	
	/// <summary>
	/// Holds one point after MoveToWorldPosition or UpdateNetworkPath, a full path after
	/// MoveToWorldPath, and null after ClearPath; because it is serialized, it also shows in the
	/// inspector.
	/// </summary>
	[SerializeField]
	private Vector3[] _pendingPath;
	bool inputThisFrame = false;

	/// <summary>
	/// Passes the shared NavigationCostChartData.instance by ref so the setup helper can assign it.
	/// </summary>
	private void Awake()
	{
		ChartData.SetupChartIfNecessary<NavigationCostChart>(
			refChart: ref NavigationCostChartData.instance, 
			readyFileName: "NavigationCostChartData", 
			initMode: ChartInitMode.World);

	}

	/// <summary>
	/// If there is no child SplineInstance, curNavCostChart keeps its inspector or earlier value.
	/// </summary>
	private void Start()
	{
		int layer = Layers.ID_AvatarColliders;

		selfCheckingLayerMask = 1 << layer;
		selfCheckingLayerMask |= 1 << Layers.ID_Static;

		invalidLayerMask = 1 << Layers.ID_StaticObstacle;
		validLayerMask = 1 << Layers.ID_StaticWalkable;

		SplineInstance si = GetComponentInChildren<SplineInstance>();
		if (si != null)
		{
			curNavCostChart = si.CurNavChart;
		}
	}

	public void CacheComponents()
	{
		this.actorLocal = GetComponent<Actor>();

		this.interactor = FindComponent.In<WorldObjectInteractorBase>(this.gameObject);
		if(interactor == null)
		{
			Dbg.LogWarning("Mover is missing an interactor, which is required for head-tracking toward Anchors and Peers.");
		}
	}
		
	/// <summary>
	/// Zeroing input here makes isMoving false while the component is disabled and when it is
	/// re-enabled.
	/// </summary>
	private void OnDisable()
	{
		ClearMovementInput();
	}

	public void ClearMovementInput()
	{
		input_MoveRelative = Vector2.zero;
		inputDirRelative = Vector3.zero;
	}
		
	public void UpdateNavigationCostChart(NavigationCostChart theChange)
	{
		curNavCostChart = theChange;
	}

	/// <summary>
	/// Stores the caller's list itself, not a copy, so later edits to that list change curPath.
	/// </summary>
	public void UpdateDestination(Vector3 newDest, List<Vector3> newPath)
	{
		this.curPath = newPath;
		this.worldDestinationPos = newDest;

		DebugDrawPath();
	}
	
	public void DebugDrawPath()
	{
		if (GlobalToggles.DebugDrawActorPaths)
		{
			if (curPath != null)
			{
				foreach (Vector3 p in curPath)
				{
					DebugDraw.Sphere(p, 0.5f, 60.0f, Color.white);
				}
			}
		}
	}

	public void UpdateNetworkPath(Vector3 destinationPos)
	{
		// Reuses the existing array only when it holds a single point. A longer path from
		// MoveToWorldPath is replaced by a new single-point array.
		if (_pendingPath == null || _pendingPath.Length != 1)
		{
			_pendingPath = new Vector3[1];
		}
		_pendingPath[0] = destinationPos;
		curRunType = ActorMoverRunType.Walk;
		curNavMode = ActorMoverNavType.NetworkQueue;
	}

	/// <summary>
	/// Uses the same single-point reuse as UpdateNetworkPath, but for a local move, with the
	/// WalkAndRun gait and standard path finding.
	/// </summary>
	public void MoveToWorldPosition(Vector3 destinationPos)
	{
		if (_pendingPath == null || _pendingPath.Length != 1)
		{
			_pendingPath = new Vector3[1];
		}
		_pendingPath[0] = destinationPos;
		curRunType = ActorMoverRunType.WalkAndRun;
		curNavMode = ActorMoverNavType.StandardPathFind;
	}

	/// <summary>
	/// unSmoothedPath must be non-null in every branch. Example: with a TangentSpline chart and
	/// three path points, four points go to BezierSpline.Smooth, the current position first. With
	/// smoothing off or no chart, the three points are copied as they are.
	/// </summary>
	public void MoveToWorldPath(
		List<Vector3> unSmoothedPath, ActorMoverRunType runType, bool useSmoothing)
	{
		//we store the current path as an array
		if (useSmoothing && curNavCostChart != null)
		{
			if (curNavCostChart._DebugNavType == NavigationCostChart.DebugNavTypes.TangentSpline)
			{
				List<Vector3> allPoints = new List<Vector3>();
				
				// Prepending the actor's current position makes the smoothed curve begin where the
				// actor stands.
				allPoints.Add(myActor.transform.position);
				for (int ind = 0; ind < unSmoothedPath.Count; ++ind)
				{
					allPoints.Add(unSmoothedPath[ind]);
				}
				_pendingPath = BezierSpline.Smooth(allPoints);
			}
			else
			{
				_pendingPath = BezierSpline.Smooth(unSmoothedPath);
			}
		}
		else
		{
			_pendingPath = unSmoothedPath.ToArray();
		}

		// Any path request resets an earlier NetworkQueue mode to standard path finding.
		curNavMode = ActorMoverNavType.StandardPathFind;

		//set the movement speed seen in the animation
		curRunType = runType;
	}

	public void ClearPath()
	{
		if (_pendingPath != null)
		{
			_pendingPath = null;
		}
	}

	/// <summary>
	/// Returns 0 in the Slide state and standardMoveSpeed in every other state.
	/// </summary>
	public float GetCurrentMoveSpeedIn3DAnimation()
	{
		if (State == ActorMoverState.Slide)
		{
			return 0.0f;
		}
		return standardMoveSpeed;
	}

	//  WorldObjectProxyInterface implementation
	//  - Returns the position of the object's interaction point.
	public Vector3 GetProxyPosition()
	{
		return transform.position;
	}

	//  - Returns the facing direction of the object's interaction
	//    point. DOES NOT HAVE TO CONSIDER THE PLAYER'S RELATIVE POSITION. 
	//    That part will be handled in LookController.
	public Vector3 GetProxyForward()
	{
		return faceDirection;
	}

	public Vector3 Position
	{
		//  - Returns the position of the object. This does not need to be the
		//    same as the interaction point and may not be needed. See 
		//    IWorldObjectProxy.GetProxyPosition for a public version.
		get{ return transform.position; }
	}

	public Vector3 Forward
	{
		//  - Returns the facing direction of the object. This does not need to be 
		//    the same as the interaction point and may not be needed. See 
		//    IWorldObjectProxy.GetProxyForward for a public version.
		get { return transform.forward; }
	}

	public bool GetWarningThresholdEntered()
	{
		return false;
	}
}
