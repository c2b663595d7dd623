/*
 * Plays a heavy phantom's attack on the player. It shakes the game camera for half a second, shows
 * the heavy hit effect, and tells the attack manager about the hit 0.2 seconds later. SetupEffects
 * must run first, because it caches the game manager.
 */
using UnityEngine;
using System.Collections;

namespace Minigames.Match3
{
	public class PhantomHeavyFX : MonoBehaviour
	{
		Match3GameManager _game;

		public void SetupEffects(EnemyPhantom inEnemy)
		{
			_game = (Match3GameManager)MiniGameBase.instance;
		}

		void OnAttackPlayerFX()
		{
			CameraShake();
			_game.attackManager.ShowPlayerHitFX(PhantomType.Heavy);
			StartCoroutine(DelayedPlayerHit(0.2f));
		}

		void CameraShake()
		{
			float duration = 0.5f;
			Vector3 magnitude = new Vector3(0.1f, 0.1f, 0.1f);
			AnimationCurve animCurve = _game.attackManager.shakeCurve;
			ObjectShaker.Shake(_game.gameCamera.gameObject, duration, 0.0f, magnitude, animCurve);
		}

		IEnumerator DelayedPlayerHit(float inTime)
		{
			yield return new WaitForSeconds(inTime);
			_game.attackManager.PlayerHit();
		}

		void OnAttackBoardFX()
		{
		}
	}
}
