/*
 * Checkpoint balloon that starts the checkpoint go audio loop when the player is goChantDuration
 * seconds away at the current runner speed. OnPlayerEnter pays out the checkpoint reward as gems,
 * flies the balloons away and tells the game manager the checkpoint was reached.
 */
using System.Timers;
using UnityEngine;
using Timer = System.Timers.Timer;

namespace Minigames.PhantomRunner
{
	public class BonusObstacle : MonoBehaviour
	{
		public GemEmitter gemEmitter;
		public Animation ballonAnimation;

		public AnimationClip flyAnim;

		public float goChantDuration = 2.3f; // in seconds


		PhantomRunGameManager _game;

		private bool _checkpointReached;
		private float _lastPlayerPosX;

		private void OnEnable()
		{
			if (ballonAnimation)
				ballonAnimation.Play();

			// _game is set in Start, so on the first enable this is skipped and _lastPlayerPosX
			// starts at 0.
			if (_game)
				_lastPlayerPosX = _game.player.gameObject.transform.position.x;

			_checkpointReached = false;
		}

		private void Start()
		{
			_game = (PhantomRunGameManager)MiniGameBase.instance;
		}


		private void Update()
		{
			if (_game != null && !_checkpointReached)
			{
				float playerPosX = _game.player.gameObject.transform.position.x;
				float dist = goChantDuration * _game.gameMover.speed;
				// With goChantDuration 2.3 and speed 10, goPosX lies 23 units before the obstacle.
				float goPosX = transform.position.x - dist;

				// Firing only when the player crosses goPosX between two frames starts the loop
				// once per pass.
				if (_lastPlayerPosX < goPosX && playerPosX >= goPosX)
				{
					PhantomRunAudio.StopCheckpointGoLoop();
					PhantomRunAudio.StartCheckpointGoLoop();
				}

				_lastPlayerPosX = playerPosX;

				if (_game.player.health <= 0)
				{
					PhantomRunAudio.StopCheckpointGoLoop();
				}
			}
		}

		public void OnPlayerEnter()
		{
			int totalReward = _game.GetCheckpointReward();
			gemEmitter.emitCount = totalReward;
			// With 30 gems this gives 0.05; with 5 gems it gives 0.3, capped to 0.1.
			gemEmitter.emitTime = Mathf.Min(0.1f, 1.5f / totalReward);
			gemEmitter.StartEmitter();

			if (ballonAnimation)
				ballonAnimation.CrossFade(flyAnim.name, 0.25f);

			PhantomRunAudio.PlayCheckpointBalloons();
			PhantomRunAudio.StopCheckpointGoLoop();

			_game.player.PlayCheckpointFX();

			_checkpointReached = true;

			_game.OnCheckpointReached();
		}



	}
}
