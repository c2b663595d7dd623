/*
 * A breakable cage that frees a lightning bolt. Each OnCagePressed removes one health and spawns a
 * timed breaking effect, and the press that reaches zero gives the player one health.
 * SetCageHealth maps health to a break animation and, at zero, calls OnOpened, which starts the
 * bolt tween from the cage toward the player. OnEnable restores start health, returns leftover
 * effects to the pool and resets the bolt for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Minigames.PhantomRunner
{
	public class Cage : MonoBehaviour 
	{
		public Animation cageAnimation;	
		public int startHealth;	

		public TweenTransform boltMoverTween;
		public GameObject boltFX;
		public GameObject boltPopFX;
		public float breakingFXDespawnTime = 2.0f;
		public GameObject breakingFXPrefab;

		[Space(10.0f)] 
		public Animator boltAnimator;

		[Space(10.0f)] 
		public bool opened = false;
		
		private PhantomRunGameManager _game;
		private int _health;
		private Queue<GameObject> _activeFXList;
		
		private RuntimeAudioObject _lightningLoop;
		
	    void OnEnable()
        {
			SetCageHealth(startHealth);

			// The queue is created in Start, which runs after the first OnEnable, hence the null
			// check.
			if(_activeFXList != null)
			{
				while(_activeFXList.Count > 0)
				{
					GameObject activeFX = _activeFXList.Dequeue();
					if(activeFX)
					{
						_game.poolManager.Despawn(activeFX);
					}
				}
			}

			if(boltAnimator)
			{
				boltAnimator.SetTrigger("Idle");
			}

			if(boltFX)
			{
				boltFX.SetActive(true);
			}

			if(boltPopFX)
			{
				boltPopFX.SetActive(false);
			}

			if(boltMoverTween)
			{
				boltMoverTween.enabled = false;
				boltMoverTween.transform.localPosition = Vector3.zero;
				boltMoverTween.transform.localScale = Vector3.one;
				boltMoverTween.transform.rotation = Quaternion.identity;
			}
			
			// The lightning loop is started once and kept across re-enables.
			if(_lightningLoop == null)
			{
				_lightningLoop = PhantomRunAudio.StartLightningLoop(transform);
			}

			opened = false;
		}
		
		// Use this for initialization
		void Start () 
		{
			_game = (PhantomRunGameManager)MiniGameBase.instance;
			
			_activeFXList = new Queue<GameObject>();
		}
		
		public void OnCagePressed()
		{
			if(_health > 0)
			{
				SetCageHealth(_health - 1);
				DoBreakingFX();
				
				PhantomRunAudio.PlayCageBreaking(transform.position);
				
				if(_health <= 0)
				{
					// The reward is given only on the press that takes health from 1 to 0, since
					// later presses fail the outer check.
					_game.player.AddHealth(1);
				}
			}
		}
		
		public void SetCageHealth(int inHealth)
		{
			_health = inHealth;
			
			if(cageAnimation)
			{
				// OnOpened is reached only through this branch, so it depends on cageAnimation
				// being assigned; health of 3 or more plays the default clip.
				if(_health <= 0)
				{
					cageAnimation.Play("Break_03");

					OnOpened();
				}
				else if(_health == 1)
				{
					cageAnimation.Play("Break_02");
				}
				else if(_health == 2)
				{
					cageAnimation.Play("Break_01");
				}
				else
				{
					cageAnimation.Play();
				}
			}
		}
		
		private void DoBreakingFX()
		{
			if(breakingFXPrefab)
			{
				GameObject newBreakingFXObject = _game.poolManager.Spawn(breakingFXPrefab, transform.position, Quaternion.identity);
				// Every effect is enqueued with one Invoke of the same delay, so each
				// EndBreakingFX dequeues the oldest effect, which is the one whose timer ended.
				_activeFXList.Enqueue(newBreakingFXObject);
				
				Invoke("EndBreakingFX", breakingFXDespawnTime);
			}
		}
		
		private void EndBreakingFX()
		{
			GameObject activeFX = _activeFXList.Dequeue();
			if(activeFX)
			{
				_game.poolManager.Despawn(activeFX);
			}
		}

		private void OnOpened()
		{
			opened = true;

			if(boltAnimator)
			{
				boltAnimator.SetTrigger("Grow");
			}

			if(boltMoverTween)
			{
				boltMoverTween.from = boltMoverTween.transform.parent;
				boltMoverTween.to = _game.player.transform;

				boltMoverTween.enabled = true;
				boltMoverTween.ResetToBeginning();
				boltMoverTween.PlayForward();
			}
			
			PhantomRunAudio.PlayLightningBoost();
		}

		public void OnBoltTrackingFinished()
		{
			if(boltFX)
			{
				boltFX.SetActive(false);
			}
			if(boltPopFX)
			{
				boltPopFX.SetActive(true);
			}
		}
	}
}
