/*
 * An eye that rises as the runner approaches and can then be poked for gems. Update raises it when
 * it is within activateDistance plus the mover's speed ahead of the runner, and lowers it once the
 * runner is activateDistance past it. EyePoked emits the reward only while the eye is raised. The
 * reward defaults to 1 and is replaced by a balance chart value when that entry exists.
 */
using UnityEngine;


namespace Minigames.PhantomRunner
{
	public class EyePopper : MonoBehaviour 
	{
		public GemEmitter gemEmitter;

		public float activateDistance = 10.0f;
		private float _activateDistanceShift = 2.0f;
		
		public Animation eyeAnimation;
		public AnimationClip eyeIdleDown = null;
		public AnimationClip eyePopup = null;
		public AnimationClip eyeIdleUp = null;
		public AnimationClip eyePoked = null;
		
		private PhantomRunGameManager _game;
		
		private bool _canBePoked = false;
		
		int gemReward = 1;
		
	    void OnEnable()
        {
			if(eyeAnimation)
			{
				eyeAnimation.Play(eyeIdleDown.name);
			}
			
			_canBePoked = false;
		}
		
		// Use this for initialization
		void Start () 
		{
			_game = (PhantomRunGameManager) MiniGameBase.instance;

			MiniGameBalanceDef miniGameBalanceData = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("20419", true);
			if(miniGameBalanceData != null)
			{
				gemReward = miniGameBalanceData.Int;
			}
		}
		
		// Update is called once per frame
		void  Update ()
		{
			if(_game && !_game.IsPaused())
			{
				float eyeX = transform.position.x;
				float playerX = _game.gameMover.transform.position.x;
	
				_activateDistanceShift = _game.gameMover.speed;
				
				if(!_canBePoked)
				{
					// _activateDistanceShift is overwritten with the speed each frame; for
					// example, distance 10 and speed 5 raise the eye when it is 15 units ahead.
					float checkDist = eyeX - _activateDistanceShift - playerX;
					
					if(eyeX > playerX && checkDist <= activateDistance)
					{
						ActivateEye();
					}
				}
				else
				{
					float uncheckDist = playerX - eyeX; 
					
					if(playerX >= eyeX && uncheckDist >= activateDistance)
					{
						DeactivateEye();
					}
				}
			}
		}
		
		public void EyePoked(Vector3 inPokePosition)
		{
			if(_canBePoked)
			{
				if(eyeAnimation)
				{
					eyeAnimation.CrossFade(eyePoked.name);
					eyeAnimation.CrossFadeQueued(eyeIdleUp.name);
					
					gemEmitter.transform.position = inPokePosition;
					gemEmitter.StartEmitter(gemReward, 0, 0, true);
					
					PhantomRunAudio.PlayEyePopperPoked();
				}
			}
		}
		
		void ActivateEye()
		{
			if(eyeAnimation)
			{
				// The popup clip is reset to play forward from its start because DeactivateEye
				// leaves it reversed.
				eyeAnimation[eyePopup.name].speed = 1.0f;
				eyeAnimation[eyePopup.name].time = 0.0f;
				
				eyeAnimation.CrossFade(eyePopup.name);
				eyeAnimation.CrossFadeQueued(eyeIdleUp.name);
				
				_canBePoked = true;
				
				PhantomRunAudio.PlayEyePopperRise();
				PhantomRunAudio.StartEyePopperLoop(0.5f);
			}
		}
		
		void DeactivateEye()
		{
			if(eyeAnimation)
			{
				// Lowering replays the popup clip backwards from its last frame instead of using a
				// separate clip.
				eyeAnimation[eyePopup.name].speed = -1.0f;
				eyeAnimation[eyePopup.name].time = eyeAnimation[eyePopup.name].length;
				eyeAnimation.CrossFade(eyePopup.name);
				eyeAnimation.CrossFadeQueued(eyeIdleDown.name);
				
				_canBePoked = false;
				
				PhantomRunAudio.StopEyePopperLoop();
				PhantomRunAudio.PlayEyePopperLower();
			}
		}
	}
}
