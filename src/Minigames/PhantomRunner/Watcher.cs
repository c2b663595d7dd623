/*
 * Drives a beam that hangs along the Watcher's local -Y axis. Each frame the beam grows toward the
 * ground, a touch can cut it short, and it shocks the player once if it reaches them. Update
 * raycasts the MiniGame layer toward endPoint to find the ground distance. OnTouch records a touch
 * length and flags the frame. LateUpdate then picks the touch length or grows toward the ground,
 * and moves endPoint, the line and the particles. It also toggles effects and swaps audio loops,
 * then raycasts the Player layer. A touch counts only if OnTouch runs before LateUpdate in that
 * frame, because LateUpdate clears the flag.
 */
using UnityEngine;

namespace Minigames.PhantomRunner
{
public class Watcher : MonoBehaviour 
{
	public GameObject endPoint;
	public float beamSpeed = 10f;
	public float beamLength;
	public float beamLengthScale = 1;
	public ParticleSystem beamFX;
	public GameObject beamCollisionFX;
	public GameObject fingerCollisionFX;
	
	private ParticleSystemRenderer _beamFXRenderer;
	
	private LineRenderer _beam;
	private float _maxBeamLength;
	private float _touchBeamLength;
	private float _groundBeamLength;
	private float _realGroundBeamLength;
	/// <summary>
	/// Set by OnTouch and consumed and cleared in the next LateUpdate, so a block lasts only while
	/// touches keep arriving.
	/// </summary>
	private bool _touchedThisFrame;
	
	/// <summary>
	/// Once true, the beam stops testing for the player until OnEnable clears it.
	/// </summary>
	private bool _hitPlayer;
	
	private RuntimeAudioObject _watcherLoop;
	private RuntimeAudioObject _watcherBlockedLoop;
	
	void OnEnable()
	{
		_hitPlayer = false;
		_touchedThisFrame = false;
		// Each loop is started only when its handle is null, so re-enabling does not start a
		// second copy.
		if(_watcherLoop == null)
		{
			_watcherLoop = PhantomRunAudio.StartWatcherLoop(transform);
		}
		if(_watcherBlockedLoop != null)
		{
			_watcherBlockedLoop.Stop(false);
		}
	}
	
	void Start()
	{
		_beam = GetComponentInChildren<LineRenderer>();
		// Read once, before endPoint is repositioned: the starting distance of endPoint below the
		// watcher is the longest the beam can be.
		_maxBeamLength = (Mathf.Abs(endPoint.transform.localPosition.y));
		beamLength = _maxBeamLength;
		_touchBeamLength = _maxBeamLength;
		_groundBeamLength = _maxBeamLength;
		
		if(beamFX) _beamFXRenderer = beamFX.GetComponent<ParticleSystemRenderer>();
	}
	
	void Update()
	{
		//Ground collision testing
		Ray ray = new Ray(transform.position, endPoint.transform.position-transform.position);
		int layerMask = LayerMask.GetMask("MiniGame");
		
		RaycastHit[] allHits = Physics.RaycastAll(ray, _maxBeamLength, layerMask);
		
		bool foundGround = false;
		for (int i = 0; i < allHits.Length; i++)
		{
			if(allHits[i].collider.gameObject.CompareTag("Ground"))
			{
				Vector3 dir = new Vector3(0f, -1f, 0f);
				// The dot product with local -Y gives the distance below the watcher. A 0.25 pad
				// lets the beam end just past the contact. Example: ground 3 below gives a real
				// length of 3 and a ground length of 3.25.
				_realGroundBeamLength = Vector3.Dot(transform.InverseTransformPoint(allHits[i].point), dir);
				_groundBeamLength = _realGroundBeamLength + 0.25f;
				foundGround = true;
				break;
			}
		}
		
		if(!foundGround)
		{
			_groundBeamLength = _maxBeamLength;
		}
	}
	
	void LateUpdate()
	{
		if(_touchedThisFrame)
		{
			_touchedThisFrame = false;
			// A touch snaps the beam straight to the touch length, with no growth.
			beamLength = _touchBeamLength;
			
			if(beamCollisionFX)
			{
				beamCollisionFX.transform.localPosition = Vector3.zero;
				beamCollisionFX.SetActive(true);
			}
			
			if(fingerCollisionFX)
			{
				fingerCollisionFX.SetActive(true);
			}
			
			if(_watcherLoop != null)
			{
				_watcherLoop.Stop(false);
			}
			if(_watcherBlockedLoop == null)
			{
				_watcherBlockedLoop = PhantomRunAudio.StartWatcherBlockedLoop(transform);
			}
		}
		else
		{
			//expand the line
			beamLength += Time.deltaTime * beamSpeed;
			// Growth is capped at the padded ground length, or at the max length when no ground
			// was found.
			if(beamLength > _groundBeamLength) beamLength = _groundBeamLength;
			
			if(beamCollisionFX)
			{
				if(beamLength >= _realGroundBeamLength)
				{
					// The offset equals the 0.25 pad, for example |3 - 3.25| = 0.25.
					Vector3 fxPos = new Vector3(0f, Mathf.Abs(_realGroundBeamLength - _groundBeamLength), 0f);
					beamCollisionFX.transform.localPosition = fxPos;
					beamCollisionFX.SetActive(true);
				}
				else
				{
					beamCollisionFX.SetActive(false);
				}
			}
			
			if(fingerCollisionFX)
			{
				fingerCollisionFX.SetActive(false);
			}
			
			if(_watcherLoop == null)
			{
				_watcherLoop = PhantomRunAudio.StartWatcherLoop(transform);
			}
			if(_watcherBlockedLoop != null)
			{
				_watcherBlockedLoop.Stop(false);
			}
		}
		
		//Setup the line
		Vector3 pos = new Vector3(0f, -beamLength, 0f);
		endPoint.transform.localPosition = pos;
		
		if(_beam) _beam.SetPosition(1, endPoint.transform.localPosition);
		if(_beamFXRenderer) _beamFXRenderer.lengthScale = beamLength * beamLengthScale;
		
		if(!_hitPlayer)
		{
			//Launch collision testing
			Ray launch = new Ray(transform.position, endPoint.transform.position-transform.position);
			int mask = LayerMask.GetMask("Player");
			// The ray is only as long as the current beam, so a beam shortened by a touch cannot
			// reach a player beyond the block.
			RaycastHit[] hits = Physics.RaycastAll(launch, beamLength, mask);
			for (int i = 0; i < hits.Length; i++)
			{
				GameObject player = hits[i].collider.gameObject;
				
				PhantomRunPlayer pp = player.GetComponent<PhantomRunPlayer>();
				if(pp)
				{
					pp.PlayerHit();
					_hitPlayer = true;
					
					PhantomRunAudio.PlayShock(pp.transform);
					break;
				}
			}		
		}
	}
	
	public void OnTouch(Vector3 inTouchPos)
	{
		_touchedThisFrame = true;
		
		//convert to local space
		Vector3 pointDir = new Vector3(0f, -1f, 0f);
		// Projects the world touch point onto local -Y. Example: a touch 2 units below the watcher
		// gives a beam length of 2.
		_touchBeamLength = Vector3.Dot(transform.InverseTransformPoint(inTouchPos), pointDir);
	}
}
}
