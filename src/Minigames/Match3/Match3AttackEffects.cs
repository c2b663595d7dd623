/*
 * Plays the screen feedback for player attacks: a camera shake and a pound effect sized by the
 * attack manager's intensity, plus the pound sound. Super and mega attacks are only forwarded to
 * the attack manager. _game is cached in Start from the running game manager.
 */
using UnityEngine;

namespace Minigames.Match3 {
	public class Match3AttackEffects : MonoBehaviour {
		
		public GameObject effectCamera;
		
		private Match3GameManager _game;
		
		public AnimationCurve shakeCurve;
		public float shakeTime = 0.25f;
		public float shakeIntensityScale = 0.1f;
		
		public GameObject poundAttackBig;
		public GameObject poundAttackSmall;
		
		void Start() {
			_game = (Match3GameManager)MiniGameBase.instance;
		}
		
		public void CameraShake(float intensity){
			// Add a bit of time to the shake if it's a combo
			float extraTime = 0f;
			// Intensity above 1 lengthens the shake: at 2, extraTime is 0.25 * 0.25 = 0.0625, for
			// 0.3125 seconds in all, and power is 2 * 0.1 * 2 = 0.4 on each axis, which also
			// selects the big pound effect.
			if (intensity > 1f) {
				extraTime = shakeTime * ((intensity - 1f) * 0.25f);
			}
			
			float power = intensity * (shakeIntensityScale * intensity);
			
			ObjectShaker.Shake(effectCamera, shakeTime + extraTime, 0f, new Vector3(power, power, power), shakeCurve);
			
			poundAttackBig.SetActive(false);
			poundAttackSmall.SetActive(false);
			if (intensity > 1.5f) {
				poundAttackBig.SetActive(true);
			}
			else {
				poundAttackSmall.SetActive(true);
			}
			
			Match3Audio.PlayPlayerAttackBasicPound();
		}
		
		public void OnPlayerAttackBasic(){
			_game.attackManager.OnPlayerAttack();
			
			float intensity = _game.attackManager.GetAttackIntensity();
			
			// Alert the shake code of the strength
			CameraShake(intensity);
		}
		
		public void OnPlayerAttackSuper(){
			_game.attackManager.OnPlayerAttackSuper();
		}
		
		public void OnPlayerAttackMega(){
			_game.attackManager.OnPlayerAttackMega();
		}
	}
	
}
