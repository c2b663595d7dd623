/*
 * A rope bridge the player must cut down to cross. Update runs three stages: while idle it lowers
 * the bridge once the runner enters a window ahead of it; while lowered it reads mouse swipes
 * across the rope and raises the bridge again if the player reaches it uncut; after a cut it does
 * nothing more. A cut swaps the blocking hit collider for the walkable one, plays the drop and
 * squid animations, and spawns pooled effects that EndBridgeFX returns after bridgeFXDespawnTimer.
 * OnEnable resets all of this state for reuse.
 */
using UnityEngine;

namespace Minigames.PhantomRunner
{
	public class Bridge : MonoBehaviour 
	{
		[Header("Colliders")]
		public Collider bridgeWalkCollider;
		public Collider bridgeHitCollider;
		
		[Header("Rope")]
		public Transform ropeStartTransform; 
		public float ropeHeight;
		public GameObject ropeCutFX;
		
		[Header("Bridge")]
		public Animation bridgeAnimation;
		public GameObject bridgeDropFX;
		public float bridgeFXDespawnTimer;
		
		[Header("Phantom Squid")]
		public Animation phantomSquidAnim;
		public AnimationClip phantomSquidIdle;
		public AnimationClip phantomSquidGrab;
		public AnimationClip phantomSquidBridgeGrab;
		
		public bool bridgeDown = false;

		public float lowerDistance = 16.0f;
		public float raiseDistance = 3.0f;
		public float baseScreenAspect = 1.7777778f;
		
		private float _aspectScalar;

		private bool _canCutRope;
		private bool _ropeCut;
		private Vector3 _lastLocalPos;
		private Vector3 _lastScreenPos;

		private PhantomRunGameManager _game;
		private GameObject _activeRopeCutFX;
		private GameObject _activeBridgeDropFX;
		private RuntimeAudioObject _phantomSquidLoopSFX;
		
	    void OnEnable()
        {
			_canCutRope = false;
			_ropeCut = false;
			_lastLocalPos = Vector3.zero;

			// Ratio of the current screen aspect to the 16:9 base; a 4:3 screen gives about 0.75,
			// which shortens how far ahead the bridge starts to lower.
			_aspectScalar = (float)Screen.width / (float)Screen.height / baseScreenAspect;

			bridgeWalkCollider.enabled = false;
			bridgeHitCollider.enabled = true;

			if(bridgeAnimation)
			{
				bridgeAnimation.Play();
			}
			
			if(phantomSquidAnim != null && phantomSquidIdle != null)
			{
				phantomSquidAnim.Play(phantomSquidIdle.name);
				
				if(_phantomSquidLoopSFX != null)
				{
					_phantomSquidLoopSFX.Stop(false);
				}
				_phantomSquidLoopSFX = PhantomRunAudio.StartPhantomSquidIdleLoop(transform);
			}
			
			bridgeDown = false;
		}
		
		// Use this for initialization
		void Start () 
		{
			_game = (PhantomRunGameManager)MiniGameBase.instance;
		}
		
		// Update is called once per frame
		void Update () 
		{
			if(_canCutRope)
			{
				// While input is disabled or the game is paused, neither the swipe check nor the
				// raise check runs.
				if(!_game.input.enabled || _game.IsPaused())
				{
					return;
				}

				CheckForSwipe();

				if(!_ropeCut)
				{
					CheckToRaiseBridge();
				}
			}
			else if(!_ropeCut)
			{
				CheckToLowerBridge();
			}
		}

		private void CheckForSwipe()
		{
			bool doCut = false;
			Vector3 cutPos = Vector3.zero;
			Vector3 screenPos = Input.mousePosition;
			bool inputValid = false;
			Vector3 worldPos = Vector3.zero;
			
			if(Input.GetMouseButtonDown(0))
			{
				_lastScreenPos = screenPos;
			}

			if(Input.GetMouseButton(0))
			{
				Vector3 normal = Vector3.forward;
				// The pointer is projected onto a plane with world-forward normal through the
				// rope's start, then expressed in rope-local space, where local x 0 is the rope
				// line and local y from 0 to ropeHeight spans its length.
				Plane dragPlane = new Plane(normal, ropeStartTransform.position);
				Ray camRay = _game.gameCamera.GetComponent<Camera>().ScreenPointToRay(screenPos);
				float hitDist;
		
				if(dragPlane.Raycast(camRay, out hitDist) == true)
				{
					worldPos = camRay.GetPoint(hitDist);

					inputValid = true;
				}
			}

			if(inputValid)
			{
				Vector3 localPos = ropeStartTransform.InverseTransformPoint(worldPos);
				float minHeight = 0.0f;
				float maxHeight = ropeHeight;

				// On press the previous sample is set to the current one, so a press alone never
				// counts as a crossing.
				if(Input.GetMouseButtonDown(0))
				{
					_lastLocalPos = localPos;
				}

				// A cut needs the pointer to cross local x 0 between two frames, for example from
				// x -0.3 to 0.2, with both samples inside the rope's height range.
				if((_lastLocalPos.x < 0.0f && localPos.x >= 0) || (_lastLocalPos.x > 0.0f && localPos.x <= 0))
				{
					if(_lastLocalPos.y >= minHeight && _lastLocalPos.y <= maxHeight && localPos.y >= minHeight && localPos.y <= maxHeight)
					{
						Vector3 dif = screenPos - _lastScreenPos;
						float speed = dif.magnitude / Time.smoothDeltaTime;
						Dbg.Log("Approx Swipe Speed: " + speed);

						if(speed >= 0)
						{
							doCut = true;
							// The cut point is placed on the rope line at the current sample's
							// height.
							cutPos = ropeStartTransform.TransformPoint(new Vector3(0.0f, localPos.y, 0.0f));
						}
					}
				}

				_lastLocalPos = localPos;
			}

			_lastScreenPos = screenPos;

			if(doCut)
			{
				OnRopeCut(cutPos);
			}
		}

		private void CheckToLowerBridge()
		{
			bool lowerBridge = false;
			
			float speedAdjust = _game.gameMover.speed * 0.17f;
			float raiseDist = raiseDistance + speedAdjust;
			float lowerDist = lowerDistance + speedAdjust;
			// Example: speed 10 gives a 1.7 adjustment, so with the default distances on a 16:9
			// screen the bridge lowers while the runner is between 17.7 and 4.7 units before the
			// bridge's x.
			float start = transform.position.x - ( lowerDist * _aspectScalar );
			float end = transform.position.x - raiseDist;
			float playerPos = _game.gameMover.transform.position.x;
			
			if(playerPos >= start && playerPos < end)
			{
				lowerBridge = true;
			}
			
			if(lowerBridge)
			{
				LowerBridge();
			}
		}

		private void CheckToRaiseBridge()
		{
			bool raiseBridge = false;

			float speedAdjust = _game.gameMover.speed * 0.17f;
			float raiseDist = raiseDistance + speedAdjust;
			float start = transform.position.x - raiseDist;

			// Raising compares the player's position, not the mover's, against the same near edge
			// that closes the lowering window.
			float playerPos = _game.player.transform.position.x;

			if(playerPos >= start)
			{
				raiseBridge = true;
			}
			
			if(raiseBridge)
			{
				RaiseBridge();
			}
		}

		private void OnRopeCut(Vector3 inCutPos)
		{
			_canCutRope = false;
			_ropeCut = true;

			bridgeWalkCollider.enabled = true;
			bridgeHitCollider.enabled = false;
			
			if(bridgeAnimation)
			{
				bridgeAnimation.CrossFade("Bridge_Drop", 0.1f);
			}
			
			if(phantomSquidAnim != null && phantomSquidBridgeGrab != null)
			{
				phantomSquidAnim.CrossFade(phantomSquidBridgeGrab.name, 0.15f);
				
				// Each new squid loop stops the previous one first, so this bridge plays only one
				// loop sound at a time.
				if(_phantomSquidLoopSFX != null)
				{
					_phantomSquidLoopSFX.Stop(false);
				}
				_phantomSquidLoopSFX = PhantomRunAudio.StartPhantomSquidBridgeLoop(transform);
			}
			
			if(ropeCutFX)
			{
				_activeRopeCutFX = _game.poolManager.Spawn(ropeCutFX, inCutPos, Quaternion.identity);
			}
			
			if(bridgeDropFX)
			{
				_activeBridgeDropFX = _game.poolManager.Spawn(bridgeDropFX, transform.parent.position, Quaternion.identity);
			}
			
			// EndBridgeFX is scheduled even if neither effect was spawned; it skips the null
			// references.
			Invoke("EndBridgeFX", bridgeFXDespawnTimer);
			
			PhantomRunAudio.PlayBridgeDropped(transform.position);
			PhantomRunAudio.PlayBridgeRopeCut(inCutPos);
			
			bridgeDown = true;
		}
		
		private void EndBridgeFX()
		{
			if(_activeRopeCutFX != null)
			{
				_game.poolManager.Despawn(_activeRopeCutFX);
			}
			
			if(_activeBridgeDropFX != null)
			{
				_game.poolManager.Despawn(_activeBridgeDropFX);
			}
		}

		private void LowerBridge()
		{
			_canCutRope = true;

			if(bridgeAnimation)
			{
				// The enter clip plays at once and the loop clip is queued to fade in after it.
				bridgeAnimation.Play("Bridge_Enter");
				bridgeAnimation.CrossFadeQueued("Bridge_Loop", 0.2f);
			}
			
			PhantomRunAudio.PlayBridgeLowered(transform.position);
		}

		private void RaiseBridge()
		{
			_canCutRope = false;

			if(bridgeAnimation)
			{
				bridgeAnimation.CrossFade("Bridge_Exit", 0.2f);
			}
			
			if(phantomSquidAnim && phantomSquidGrab != null)
			{
				phantomSquidAnim.CrossFade(phantomSquidGrab.name, 0.3f);
				
				if(_phantomSquidLoopSFX != null)
				{
					_phantomSquidLoopSFX.Stop(false);
				}
				_phantomSquidLoopSFX = PhantomRunAudio.StartPhantomSquidGrabLoop(transform);
			}
			
			PhantomRunAudio.PlayBridgeRaised(transform.position);
		}
	
		public void OnPlayerHit()
		{
			// An assigned squid animation selects the water entry sound for the player; otherwise
			// the sludge sound plays.
			if(phantomSquidAnim)
			{
				PhantomRunAudio.PlayWaterEnter(_game.player.transform);	
			}
			else
			{
				PhantomRunAudio.PlaySludgeEnter(_game.player.transform);
			}
		}
		
	}
}
