using System.Collections;
using UnityEngine;

namespace Minigames.PhantomRunner
{
	/// <summary>
	/// Spawns emitCount gems from the pool, one every emitTime seconds after a delay, each flying to the
	/// HUD gem icon where it is counted; optionally shows the total as a flashup first.
	/// </summary>
	public class GemEmitter : MonoBehaviour
	{
		public GameObject gemPrefab;
		public int emitCount = 1;
		public float emitTime = 0.1f;
		public float flyTime = 0.75f;
		public AnimationCurve flyCurve;

		public void StartEmitter()
		{
			StartEmitter(emitCount, emitTime, 0f, false);
		}

		public void StartEmitter(int inCount, float inEmitTime, float inDelay, bool inShowFlashup)
		{
			emitCount = inCount;
			emitTime = inEmitTime;
			StartCoroutine(Emit(inCount, inEmitTime, inDelay, inShowFlashup, transform.position));
		}

		IEnumerator Emit(int inCount, float inEmitTime, float inDelay, bool inShowFlashup, Vector3 inPosition)
		{
			PhantomRunGameManager game = MiniGameBase.instance as PhantomRunGameManager;
			if (game == null || inCount <= 0) yield break;
			if (inDelay > 0f) yield return new WaitForSeconds(inDelay);
			if (inShowFlashup) game.uiManager.ShowGemFlashup(inCount, inPosition);
			for (int i = 0; i < inCount; i++)
			{
				GameObject gemObj = gemPrefab != null ? game.poolManager.Spawn(gemPrefab, inPosition, Quaternion.identity) : null;
				Gem gem = gemObj != null ? gemObj.GetComponent<Gem>() : null;
				if (gem != null) gem.AnimateToUI(game.uiManager.hudGemIcon.transform, flyTime, flyCurve);
				else game.EarnGems(1);
				if (inEmitTime > 0f) yield return new WaitForSeconds(inEmitTime);
			}
		}
	}
}
