/*
 * A chest opened by circling the pointer around it. While the mouse button is held and the pointer
 * lies within detectDistance, Update adds the signed angle swept around the chest each frame; the
 * pointer is projected onto the plane through the chest that faces z. Leaving range or releasing
 * the button resets the sum. Once the absolute sum passes minCircledDegrees in either direction,
 * OnCircled triggers the open animation and sound and starts the gem emitter. OnEnable clears
 * state for reuse.
 */
using UnityEngine;

namespace Minigames.PhantomRunner
{
	public class TreasureChest : MonoBehaviour 
	{
		#region Public GameObject and Component references
		[Header("Gem Rewards")]
		public GemEmitter gemEmitter;
		public int        gemReward;
		public float      gemEmitRate;
		public float      gemEmitDelay;
		public Animator   chestAnimator;
		#endregion
		
		#region Private members
		private PhantomRunGameManager 	_game;
		private Camera					_gameCamera;
		
		private Vector3 				_prevLocalPos;
		[SerializeField]
		private float 					_totalAngle;
		private bool					_wasCircling;
		#endregion
		
		#region Public members
		[Header("Circle Interaction")]
		public float minCircledDegrees = 300f;
		public float detectDistance = 5f;
		public bool opened = false;
		public bool gemShowFlashup = true;
		#endregion
		
		void OnEnable()
		{
			_prevLocalPos = Vector3.zero;
			_totalAngle = 0f;
			opened = false;
		}
		
		// Use this for initialization
		void Start () 
		{
		    _game = (PhantomRunGameManager)PhantomRunGameManager.instance;
			if (_game && _game.gameCamera)
			{
		        _gameCamera = _game.gameCamera.GetComponent<Camera>();
			}
			
			// The gem reward comes from a balance definition looked up by ID when one exists;
			// otherwise the inspector value stays.
			MiniGameBalanceDef bridgeLengthDef = (MiniGameBalanceDef)MiniGameBalanceChartData.GetDefWithDefID("20418", true);
			if (bridgeLengthDef != null)
			{
				gemReward = bridgeLengthDef.Int;
			}
		}
		
		// Update is called once per frame
		void Update () 
		{
			if (opened)
			{
				return;	
			}
			
			if (!_game.input.enabled || _game.IsPaused())
			{
				return;
			}
			
			Vector3 mouseWorldPos = Vector3.zero;
			bool inRange = false;
	
			if (Input.GetMouseButton(0))
			{
				Vector3 normal = Vector3.forward;
				Plane p = new Plane(normal, transform.position);
				
			    Ray mouseRay = _gameCamera.ScreenPointToRay(Input.mousePosition);
				float dist;
				// If the ray misses the plane, mouseWorldPos stays at the world origin for the
				// range test.
				if (p.Raycast(mouseRay, out dist))
				{
			    	mouseWorldPos = mouseRay.GetPoint(dist);
				}
				
				if (Vector3.Distance(mouseWorldPos, transform.position)  <= detectDistance)
				{
					inRange = true;
				}
			}
			
			if (inRange)
			{
				Vector3 localizedPos = transform.InverseTransformPoint(mouseWorldPos);

				// The first in-range frame seeds the previous point, so entering range adds no
				// angle.
				if (!_wasCircling)
				{
				    _prevLocalPos = localizedPos;
				}
				
				// Points are in the chest's local space, so the angle is taken around its local z
				// axis. At 10 degrees a frame, 31 frames reach 310 and pass the default 300.
				float angle = AngleSigned(_prevLocalPos.normalized, localizedPos.normalized, Vector3.forward);
				_totalAngle += angle;
				_prevLocalPos = localizedPos;
				
				_wasCircling = true;
			}
			else
			{
				_totalAngle = 0f;
				_wasCircling = false;
			}
			
			if (Mathf.Abs(_totalAngle) > minCircledDegrees)
			{
				OnCircled();
				_totalAngle = 0f;
				_wasCircling = false;
			}
		}
		
		private void OnCircled()
		{
			if (chestAnimator)
			{
				chestAnimator.SetTrigger("Open");
			}
			opened = true;
			
			PhantomRunAudio.PlayTreasureChestOpen(transform.position);
			
			EmitGems();
		}
		
		private float AngleSigned(Vector3 inVector1, Vector3 inVector2, Vector3 inNormal)
		{       
			float angle = Vector3.Angle(inVector1, inVector2);
			float sign = Mathf.Sign(Vector3.Dot(Vector3.Cross(inVector1, inVector2), inNormal));
			return angle * sign;
		}
		
		private void EmitGems()
		{
			if (gemEmitter)
			{
				gemEmitter.StartEmitter(gemReward, gemEmitRate, gemEmitDelay, gemShowFlashup);
				
				PhantomRunAudio.PlayTreasureChestGems(transform.position, gemEmitDelay);
			}
		}
	}	
}
