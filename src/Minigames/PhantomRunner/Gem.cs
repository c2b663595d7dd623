/*
 * A collectable gem that, once AnimateToUI is called, flies from its current spot to the screen
 * point of a UI element over a set time. On arrival it returns to the pool and calls EarnGems with
 * 1. OnEnable gives it a random material, full scale and restarted tweens, and leaves it idle with
 * _timer at -1.
 */
using UnityEngine;

namespace Minigames.PhantomRunner
{
	public class Gem : MonoBehaviour 
	{
		public Material[] colors;

		private float _timer;
		private Vector3 _startPosition;
		private float _totalTime;
		private AnimationCurve _animCurve;
		
		private PhantomRunGameManager _game;		
		private GameObjectPoolManager _poolManager;
		private Camera _gameCam;
		private Camera _uiCam;
		
		private Vector3 _uiViewportPos;
		
		private Renderer _renderer;
		
	    void OnEnable()
        {
			_timer = -1.0f;
			if(_renderer == null)
			{
				_renderer = GetComponent<Renderer>();
			}
			
			if(_renderer)
			{
				_renderer.material = colors[Random.Range(0, colors.Length)];
			}
			
			_game = (PhantomRunGameManager) MiniGameBase.instance;
			_poolManager = _game.poolManager;
			_gameCam = _game.gameCamera.GetComponent<Camera>();
			_uiCam = _game.uiManager.uiCamera;
			
			transform.localScale = Vector3.one;
			
			UITweener[] tweens = GetComponents<UITweener>();
			for(int i = 0; i < tweens.Length; i++)
			{
				tweens[i].ResetToBeginning();
				tweens[i].PlayForward();
			}
		}
		
		// Update is called once per frame
		void  Update ()
		{
			if(_timer >= 0)
			{
				_timer -= Time.deltaTime;
				
				// The target is rebuilt each frame from the stored viewport point, so it follows
				// the game camera as it moves.
				Vector3 uiPos = _gameCam.ViewportToWorldPoint(_uiViewportPos);
				// Example: a total of 1 second with 0.25 seconds left gives a ratio of 0.75 for
				// the curve.
				float timeRatio = Mathf.Clamp01(1.0f - (_timer / _totalTime));
				
				float amt = _animCurve.Evaluate(timeRatio);
				transform.position = Vector3.Lerp(_startPosition, uiPos, amt);
				
				if(_timer <= 0)
				{
					OnAnimateToDone();
				}
			}
		}
		
		public void AnimateToUI(Transform inUIObject, float inTime, AnimationCurve inCurve)
		{
			_totalTime = inTime;
			_timer = inTime;
			_startPosition = transform.position;
			_uiViewportPos = _uiCam.WorldToViewportPoint(inUIObject.position);
			Vector3 playerPos = _gameCam.WorldToViewportPoint(_game.gameMover.transform.position);
			// Using the runner's depth makes the UI point land in the game world at the runner's
			// distance from the camera.
			_uiViewportPos.z = playerPos.z;
			_animCurve = inCurve;
			if(_animCurve == null)
			{
				_animCurve = AnimationCurve.Linear(0, 0, 1, 1);
			}
		}
		
		private void OnAnimateToDone()
		{
			_poolManager.Despawn(gameObject);
			
			_game.EarnGems(1);
		}
		
	}
}
