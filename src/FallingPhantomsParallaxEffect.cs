/*
 * Moves and turns its object according to the player's horizontal position each frame, measured
 * against the game's spawn width. Start records the object's starting pose, and Update rebuilds
 * the pose from that record every frame, so offsets never build up.
 */
using UnityEngine;

public class FallingPhantomsParallaxEffect : MonoBehaviour
{
		public float maxTranslation;
		public float maxRotation;

		private Vector3 _originalPos;
		private Vector3 _originalRot;

		private FallingPhantomsGameManager _game;

		private Vector3 _cachedAdjustedRot;
		private Vector3 _cachedAdjustedTrans;

		void Start()
		{
				_game = MiniGameBase.instance as FallingPhantomsGameManager;

				_originalPos = transform.position;
				_originalRot = transform.eulerAngles;

				_cachedAdjustedRot = Vector3.zero;
				_cachedAdjustedTrans = Vector3.zero;
		}

		void Update()
		{
				float currentTrans = 0;
				float currentRot = 0;
				if (_game.Player != null)
				{
						// Example: a player at x 2 with spawnWidth 10 gives 0.2, so a
						// maxTranslation of 5 shifts the object 1 unit along x. With no player,
						// both offsets stay zero and the object returns to its starting pose.
						float playerXLerp = _game.Player.transform.position.x / _game.spawnWidth;

						currentTrans = maxTranslation * playerXLerp;
						currentRot = maxRotation * playerXLerp;
				}

				_cachedAdjustedTrans.x = currentTrans;
				_cachedAdjustedRot.y = currentRot;

				transform.position = _originalPos + _cachedAdjustedTrans;
				transform.eulerAngles = _originalRot + _cachedAdjustedRot;
		}
}
