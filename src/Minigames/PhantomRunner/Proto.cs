/*
 * A flying enemy that, until swiped, slides toward decreasing x while the player is within
 * attractionRange on x, easing its height toward the player's. OnTouch records a touch, and
 * LateUpdate treats the next frame without one as a release. If the swipe points within
 * maxSwipeAngle of screen up, OnSwiped makes the body dynamic and flings it harder for faster
 * swipes. UpdateFling adds extra gravity until the fling times out or falls back to its start
 * height, then FlingDone swaps the model for the explosion. OnEnable resets state for reuse.
 */
using UnityEngine;

namespace Minigames.PhantomRunner
{
	public class Proto : MonoBehaviour 
	{
		#region Public members
		public float maxSwipeAngle = 30f;
		public float flingTime = 2f;
		public float extraGravity = 2f;
		
		[Header("Seek Movement")]
		public float attractionRange;
		public float attractionSpeed;
		public AnimationCurve attractionCurve;
		public float minHeight;
		public float maxHeight;
		[Header("Fling Values")]
		public float minFlingPower;
		public float maxFlingPower;
		public bool flung;
		#endregion
		
		#region Public GameObject and component references
		public GameObject protoGFX;
		public GameObject protoExplodeFX;
		#endregion
		
		#region Private members
		private PhantomRunGameManager 						_game;
		private PhantomRunPlayer							_player;
		private float 										_flingTimer;
		private float										_originalHeight;
		private bool 										_swiped;
		private bool										_seeked;
	
		private Vector3										_startSwipePos;
		private Vector3										_lastSwipePos;
		private bool										_touchedThisFrame;
		private bool										_touchedLastFrame;
		private float										_swipeTime;
		private Vector3										_startingLocalPos;
	
		private Rigidbody									_rigidbody;
		private Collider									_collider;
	
		//Audio
		private RuntimeAudioObject							protoLP;
		#endregion
	
		/// <summary>
		/// A reused object that seeked or was swiped returns to its Start position, while the first
		/// enable keeps its placed one. The rerolled height becomes _originalHeight, from which
		/// both seeking and the fling end measure above the ground.
		/// </summary>
		void OnEnable()
		{
			Vector3 newLocalPos = transform.localPosition;
			if (_swiped || _seeked)
			{
				newLocalPos = _startingLocalPos;
			}
			newLocalPos.y = Random.Range(minHeight, maxHeight);
			_originalHeight = newLocalPos.y;
			transform.localPosition = newLocalPos;
			transform.rotation = Quaternion.identity;
			
			// On the first enable this runs before Start, so these null checks skip and Start
			// applies the same cap. The cap is raised to 15 rad/s so the fling spin is not held to
			// the engine default.
			if (_rigidbody)
			{
				_rigidbody.maxAngularVelocity = 15f;
			}
			
			// FlingDone(false) re-freezes the body without exploding but sets flung, so the last
			// line of this method clears it.
			FlingDone(false);
			
			_swiped = false;
			_seeked = false;
			_touchedLastFrame = false;
						
			protoGFX.SetActive(true);
			protoExplodeFX.SetActive(false);
			if (_collider)
			{
				_collider.enabled = true;
			}
			
			if (protoLP == null)
			{
				protoLP = PhantomRunAudio.StartProtoLoop(transform);
			}
			flung = false;
		}
		
		// Use this for initialization
		void Start () 
		{
			_game = (PhantomRunGameManager)PhantomRunGameManager.instance;
			_player = _game.player;
			_startingLocalPos = transform.localPosition;
			_collider = GetComponent<Collider>();
			
			_rigidbody = GetComponent<Rigidbody>();
			if (_rigidbody)
			{
				_rigidbody.maxAngularVelocity = 15f;
			}
		}
		
		// Update is called once per frame
		void Update () 
		{	
			float groundHeight = FindGroundHeight();
			
			if (_swiped)
			{
				UpdateFling(groundHeight);	
			}
			else
			{			
				UpdateSeek(groundHeight);
			}
		}
		
		void LateUpdate()
		{
			HandleInput();
		}
		
		private float FindGroundHeight()
		{
			Vector3 rayOrigin = transform.position;
			// Ground up to 50 units above or below is found. The highest Ground-tagged hit wins,
			// and 0 is returned when none is hit or all hits lie below y = 0.
			rayOrigin.y += 50f;
			
			int mask = LayerMask.GetMask("MiniGame");
			
			float maxFoundY = 0f;
			RaycastHit[] hits = Physics.RaycastAll(rayOrigin, -Vector3.up, 100f, mask);
			for (int i = 0; i < hits.Length; i++)
			{
				if (hits[i].collider.gameObject.CompareTag("Ground"))
				{
					maxFoundY = Mathf.Max(maxFoundY, hits[i].point.y);
				}
			}
	
			return maxFoundY;
		}
		
		private void UpdateFling(float inGroundHeight)
		{
			if (_flingTimer > 0f)
			{
				Vector3 velocity = _rigidbody.velocity;
				
				velocity.y -= extraGravity * Time.deltaTime;
				
				_rigidbody.velocity = velocity;
				
				_flingTimer -= Time.deltaTime;
				float minHeight = inGroundHeight + _originalHeight;
				
				//Fling is over once I fall back to my original height or we time out
				if (_flingTimer <= 0f || (velocity.y < 0f && transform.position.y <= minHeight))
				{
					FlingDone(true);
				}
			}
		}
		
		private void UpdateSeek(float inGroundHeight)
		{
			if (_player && !_game.tutorialPause)
			{
				float distance = Mathf.Abs(transform.position.x - _player.transform.position.x);
				if (distance < attractionRange)
				{
					// Progress runs from 0 at the range edge to 1 at the player; range 10 and
					// distance 4 give 0.6. Speed grows from attractionSpeed to three times it as
					// the curve reaches 1.
					float linearProgress = 1f - (Mathf.Clamp01(distance / attractionRange));
					
					float speed = attractionSpeed + 	attractionSpeed * 2f * attractionCurve.Evaluate(linearProgress);
					
					Vector3 curPos = transform.position;
					curPos.x -= speed * Time.deltaTime;
					
					curPos.y = inGroundHeight + Mathf.Lerp(_originalHeight, _player.transform.position.y, attractionCurve.Evaluate(linearProgress));
					transform.position = curPos;
					
					_seeked = true;
				}
			}
		}
		
		/// <summary>
		/// Freezes the body only if it is dynamic, and always zeroes the fling timer so UpdateFling
		/// stops. With disableGFX it also hides the model, shows the explosion, plays the death
		/// sound and stops the loop.
		/// </summary>
		private void FlingDone(bool disableGFX)
		{
			if (_rigidbody && !_rigidbody.isKinematic)
			{
				_rigidbody.velocity = Vector3.zero;
				_rigidbody.angularVelocity = Vector3.zero;
				_rigidbody.isKinematic = true;
				_rigidbody.useGravity = false;
			}
			
			_flingTimer = 0f;
			
			if (disableGFX)
			{
				if (protoGFX)
				{
					protoGFX.SetActive(false);
				}
				if (protoExplodeFX)
				{
					protoExplodeFX.SetActive(true);
				}
				
				PhantomRunAudio.PlayProtoDeath(transform.position);
				if (protoLP)
				{
					protoLP.Stop(false);
				}
			}
			
			flung = true;
		}
		
		public void HitBySeed()
		{
			if (_collider)
			{
				_collider.enabled = false;
			}
			_swiped = true;
			FlingDone(true);
		}
		
		private void HandleInput()
		{
			if (_swiped)
			{
				return;
			}
			
			// Release is found on the first LateUpdate after a touched frame that has no new
			// OnTouch call, taking the current mouse position as the swipe end.
			if (_touchedThisFrame)
			{
				_touchedLastFrame = true;
				_touchedThisFrame = false;
			}
			else if (_touchedLastFrame)
			{
				_lastSwipePos = Input.mousePosition;
				Vector3 swipeDir = (_lastSwipePos - _startSwipePos);
				// Right-leaning swipes give positive angles; a straight-right drag gives +90 and
				// is rejected by a 30 degree limit.
				float swipeAngle = AngleSigned(swipeDir, Vector3.up, Vector3.forward);
				
				if (swipeAngle >= -maxSwipeAngle && swipeAngle <= maxSwipeAngle)
				{
					// Measured in screen heights per second: 540 pixels on a 1080-high screen over
					// 0.25 s gives 2.
					float swipeSpeed = (swipeDir.magnitude / Screen.height) / _swipeTime;
				
					OnSwiped(swipeAngle, swipeSpeed);
				}
						
				_touchedLastFrame = false;
			}
		}
		
		public void OnTouch(Vector3 inScreenPos)
		{
			_touchedThisFrame = true;
			
			if (!_touchedLastFrame)
			{
				_startSwipePos = inScreenPos;
				_swipeTime = 0f;
			}
			_lastSwipePos = inScreenPos;
			_swipeTime += Time.deltaTime;
		}
		
		public void OnSwiped(float inAngle, float inSwipeSpeed)
		{
			if (_rigidbody == null)
			{
				return;
			}
			if (_collider)
			{
				_collider.enabled = false;
			}
			
			// Speeds from 0.5 to 3 map to 0 to 1, so a speed of 2 gives 0.6, and with flingTime 2
			// the timer set below starts at 1.8 s.
			float relSwipeSpeed = Mathf.Clamp01((inSwipeSpeed - 0.5f) / (3f - 0.5f));
			
				
			_rigidbody.isKinematic = false;
			_rigidbody.useGravity = true;
			
			float maxAngle = maxSwipeAngle / 180f;
			// The sideways part reduces to inAngle / 180, so a 30 degree swipe gives about 0.17
			// against 1 upward.
			Vector3 flingDir = new Vector3(inAngle / maxSwipeAngle * maxAngle, 1f, 0.15f);
			
			Vector3 flingVelocity = flingDir * (Mathf.Lerp(minFlingPower, maxFlingPower, relSwipeSpeed));
		
			float additionalX = 0f;
			if (!_game.tutorialPause)
			{
				additionalX = _game.gameMover.speed * 0.5f;
			}
			
			flingVelocity.x += additionalX;
			
			_rigidbody.velocity = flingVelocity;
			
			Vector3 flingSpin = Vector3.right;
			// Spin is mostly about x, with y and z tilted against the swipe; a 30 degree swipe at
			// a 30 degree limit gives -0.5 on each.
			float rotateSpinRelativeToFlingAngle = -inAngle / maxSwipeAngle * 0.5f;
			flingSpin.z = rotateSpinRelativeToFlingAngle;
			flingSpin.y = rotateSpinRelativeToFlingAngle;
			_rigidbody.angularVelocity = flingSpin * maxFlingPower;
			
			_flingTimer = Mathf.Lerp(flingTime * 0.75f, flingTime, relSwipeSpeed); 
			
			PhantomRunAudio.PlayProtoFlick(transform.position);
			
			_swiped = true;
			flung = true;
		}
		
		public void OnHit()
		{
			if (_collider)
			{
				_collider.enabled = false;
			}
			_swiped = true;
			FlingDone(true);
		}
		
		private float AngleSigned(Vector3 inVector1, Vector3 inVector2, Vector3 inNormal)
		{       
			float angle = Vector3.Angle(inVector1, inVector2);
			float sign = Mathf.Sign(Vector3.Dot(Vector3.Cross(inVector1, inVector2), inNormal));
			return angle * sign;
		}
	}
}
