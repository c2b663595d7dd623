/*
 * Turns mouse or touch input into a physics-driven touch point that follows the pointer and keeps
 * pace with the scrolling mover. Each frame it places the point and its trail effects, raycasts
 * the MiniGame layer to route touches to game objects, and links a picked-up object to the point
 * with a hinge joint that is removed on release. A timer controls how long the fire trail effect
 * stays on. Start needs the active MiniGameBase to be a PhantomRunGameManager, or the cast fails.
 */
using UnityEngine;

using Minigames.PhantomRunner;

public class PhantomRunInput : MonoBehaviour 
{
	public GameObject touchPoint;
	public float touchPointFollowSpeed = 5f;

	[Header("Touch Trail")]
	public GameObject touchTrailObj;
	public Camera touchTrailCamera;
	public TrailRenderer touchTrail;
	public ShaderColorHelper clickObj;
	private float _cachedTrailTime;

	public ParticleSystem touchFireTrail;
	private float _onFireTimer;

	private PhantomRunGameManager _game;
	private Camera _gameCamera;
	private Vector3 _touchWorldPos;
	private Rigidbody _touchPointRB;
	private HingeJoint _pickUpJoint;
	private Plane _touchPlane;

	public Vector3 touchPlaneNormal = -Vector3.forward;
	public float touchPlaneDistance = 0.5f;

	public float touchFireDuration = 1.5f;

	public bool OnFire { get { return _onFireTimer > 0; } }
	public GameObject PickedUpObject { get { return _pickUpJoint == null ? null : _pickUpJoint.gameObject; } }

	// Use this for initialization
	void Start () 
	{
		_game = (PhantomRunGameManager)MiniGameBase.instance;

		if(_game && _game.gameCamera)
		{
			_gameCamera = _game.gameCamera.GetComponent<Camera>();
		}

		_cachedTrailTime = this.touchTrail.time;

		_touchPointRB = touchPoint.GetComponent<Rigidbody>();

		_touchWorldPos = Vector3.zero;

		// With the default values this is the plane z = 0.5, where pointer rays are projected into
		// the world.
		_touchPlane = new Plane(touchPlaneNormal, touchPlaneDistance);

		touchFireTrail.Stop();
	}
	
	// Update is called once per frame
	void Update() 
	{
		// While paused, the trail and click effects are hidden and nothing else runs, so the touch
		// point and any held object stay as they are.
		if(_game.IsPaused())
		{
			touchTrailObj.SetActive(false);
			clickObj.gameObject.SetActive(false);
			return;
		}
		
		touchTrailObj.SetActive(true);
		clickObj.gameObject.SetActive(true);

		var turnOffTouchPoint = false;

		if(Input.GetMouseButton(0) && SharedUtils.PointOnScreen(Input.mousePosition))
		{
			var camRay = _gameCamera.ScreenPointToRay(Input.mousePosition);

			var rayDist = 0f;

			if(_touchPlane.Raycast(camRay, out rayDist))
			{
				_touchWorldPos = camRay.GetPoint(rayDist);
			}

			// On the first frame of contact the point jumps to the pointer with zero velocity;
			// after that it is driven by velocity only.
			if(!touchPoint.activeSelf)
			{
				touchPoint.transform.position = _touchWorldPos;
				touchPoint.SetActive(true);
				_touchPointRB.velocity = Vector3.zero;
			}
			else
			{
				var travel = _touchWorldPos - touchPoint.transform.position;
				// Pull strength is capped at 1: a gap of 0.5 with a follow speed of 5 gives 0.5 *
				// 5 * 0.5 = 1.25 toward the pointer, plus the mover's speed along x so the point
				// is not left behind.
				var strength = travel.magnitude >= 1 ? 1 : travel.magnitude;
				_touchPointRB.velocity = (travel * (touchPointFollowSpeed * strength)) + (Vector3.right * _game.gameMover.speed);
			}
			
			if(touchTrailObj && touchTrailCamera)
			{
				var trailRay = touchTrailCamera.ScreenPointToRay(Input.mousePosition);

				var trailRayDist = 0f;

				if(_touchPlane.Raycast(trailRay, out trailRayDist))
				{
					var trailWorldPos = trailRay.GetPoint(trailRayDist);

					// On the frame of a press the trail time is set to 0 so no old trail shows,
					// and the click effect is placed instead; later frames restore the trail time
					// and move the trail.
					if(Input.GetMouseButtonDown(0))
					{
						this.touchTrail.time = 0;
						this.clickObj.gameObject.transform.position = trailWorldPos;
						this.clickObj.Fade();
					}
					else
					{
						this.touchTrail.time = _cachedTrailTime;
						touchTrailObj.transform.position = trailWorldPos;
					}
				}
			}
		}
		else
		{
			turnOffTouchPoint = true;
			touchPoint.SetActive(false);
		}

		if(Input.GetMouseButton(0))
		{
			var miniGameMask = LayerMask.GetMask("MiniGame");
			
			var camRay = _gameCamera.ScreenPointToRay(Input.mousePosition);

			GameObject pickedUpChild = null;

			foreach(var hit in Physics.RaycastAll(camRay, 100f, miniGameMask))
			{
				var sendMsg = false;
				var ccObj = hit.collider.gameObject;
				
				if(Input.GetMouseButtonDown(0))
				{
					sendMsg = true;
					
					// Only the first pickup-tagged hit of a press is taken. Its local contact
					// point becomes the hinge anchor, and it is moved so the hit point sits on the
					// touch point.
					if(pickedUpChild == null && ccObj.CompareTag("MiniGame_Pickup"))
					{
						pickedUpChild = hit.collider.attachedRigidbody.gameObject;
                        pickedUpChild.GetComponent<Rigidbody>().isKinematic = false;
						
						pickedUpChild.transform.parent = null;
	
						Vector3 contactPoint = pickedUpChild.transform.InverseTransformPoint(hit.point);
						Vector3 difPos = hit.point - pickedUpChild.transform.position;
						
						pickedUpChild.transform.position = touchPoint.transform.position - difPos;
						
						// Any earlier joint is destroyed, so only one object is held at a time.
						if(_pickUpJoint != null)
						{
							Destroy(_pickUpJoint);
						}
						
						_pickUpJoint = pickedUpChild.AddComponent<HingeJoint>();
						_pickUpJoint.connectedBody = _touchPointRB;
						_pickUpJoint.anchor = contactPoint;
						_pickUpJoint.axis = pickedUpChild.transform.forward;
					}
				}
				
				// Every hit is reported each held frame, but only the press frame counts as a
				// touch begin.
				OnMiniGameObjectTouched(ccObj, hit.point, sendMsg);
			}
		}

		if(Input.GetMouseButtonUp(0))
		{
			turnOffTouchPoint = true;

			if(OnFire)
			{
				SetOnFire(false);
			}
		}

		// The held object is released when the pointer is lifted or leaves the screen.
		if(turnOffTouchPoint && _pickUpJoint != null)
		{
			PhantomRunAudio.PlayBoomseedTossed(touchPoint.transform.position);

			Destroy(_pickUpJoint);
			_pickUpJoint = null;
		}

		if(_onFireTimer > 0)
		{
			_onFireTimer -= Time.deltaTime;

			if(_onFireTimer <= 0)
			{
				SetOnFire(false);
			}
		}
	}

	private void OnMiniGameObjectTouched(GameObject inObject, Vector3 inTouchPos, bool onTouchBegin)
	{
		var type = PhantomRunObject.GetType(inObject);

		var phantomObject = inObject.GetComponent<Collider>();

		// If the touched collider's own object has no type, the type is looked up on the object of
		// its attached rigidbody.
		if((type == PhantomRunObject.PhantomRunObjectType.None) && (phantomObject != null) && (phantomObject.attachedRigidbody != null))
		{
			inObject = phantomObject.attachedRigidbody.gameObject;
			type = PhantomRunObject.GetType(inObject);
		}

		switch(type)
		{
		case PhantomRunObject.PhantomRunObjectType.Cage:
		{
				var cage = inObject.GetComponent<Cage>();

				if(cage && onTouchBegin)
				{
					cage.OnCagePressed();
				}
				break;
		}
		case PhantomRunObject.PhantomRunObjectType.Wall:
		{
				var wall = inObject.GetComponent<Minigames.PhantomRunner.PhantomWall>();

				if(wall && onTouchBegin)
				{
					wall.OnWallPressed();
				}
				break;
		}
		case PhantomRunObject.PhantomRunObjectType.Watcher:
		{
				var watcher = inObject.GetComponent<Watcher>();

				if(watcher)
				{
					// Watchers and Protos are called on every held frame; the other types only on
					// a touch begin.
					watcher.OnTouch(inTouchPos);
				}
				break;
		}
		case PhantomRunObject.PhantomRunObjectType.Proto:
		{
				var proto = inObject.GetComponent<Proto>();

				if(proto)
				{
					// Proto receives the screen position; the other types get the world hit point.
					proto.OnTouch(Input.mousePosition);
				}
				break;
		}
		case PhantomRunObject.PhantomRunObjectType.BoomseedTree:
		{
				var tree = inObject.GetComponent<BoomSeedTree>();

				// A new seed is spawned only when nothing is held.
				if(tree && onTouchBegin && _pickUpJoint == null)
				{
					var newBoomseed = tree.SpawnBoomseed(touchPoint.transform.position);                    
					PickUpSpawnedBoomseed(newBoomseed);
				}
				break;
		}
		case PhantomRunObject.PhantomRunObjectType.EyePopper:
		{
			var popper = inObject.GetComponent<EyePopper>();

			if(popper && onTouchBegin)
			{
				popper.EyePoked(inTouchPos);
			}
			break;
		}
		}
	}

	private void PickUpSpawnedBoomseed(GameObject inBoomseed)
	{
        inBoomseed.GetComponent<Rigidbody>().isKinematic = false;

		inBoomseed.transform.parent = null;

		if(_pickUpJoint != null)
		{
			Destroy(_pickUpJoint);
		}

		_pickUpJoint = inBoomseed.AddComponent<HingeJoint>();
		_pickUpJoint.connectedBody = _touchPointRB;
		// The anchor is the seed's centre, since it spawns at the touch point.
		_pickUpJoint.anchor = Vector3.zero;
		_pickUpJoint.axis = inBoomseed.transform.forward;
	}

	private void SetOnFire(bool onFire)
	{
		// Ignored on the frame of a press.
		if(Input.GetMouseButtonDown(0))
		{
			return;
		}

		if(onFire && _onFireTimer > 0)
		{
			// A second call while already on fire only refreshes the timer.
			_onFireTimer = touchFireDuration;
			return;
		}

		if(onFire)
		{
			_onFireTimer = touchFireDuration;
			touchFireTrail.Clear();
			touchFireTrail.gameObject.SetActive(false);
			touchFireTrail.gameObject.transform.parent = this.touchTrailObj.transform;
			touchFireTrail.gameObject.transform.localPosition = Vector3.zero;
			touchFireTrail.gameObject.SetActive(true);
			touchFireTrail.Play();
		}
		else
		{
			// -1 keeps OnFire false and stops the countdown in Update.
			_onFireTimer = -1;
			touchFireTrail.Stop();
			touchFireTrail.gameObject.transform.parent = null;
		}
	}
}
