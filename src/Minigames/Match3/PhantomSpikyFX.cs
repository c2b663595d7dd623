using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Minigames.Match3;

namespace Minigames.Match3
{
    // this is a really bad way to do this but I didn't have time to streamline the handling of the various smb nodes.
    public class PhantomSpikyFX : MonoBehaviour
    {
        private Match3GameManager _game;

        /// <summary>
        /// Only caches the game manager; the enemy argument is not used here.
        /// </summary>
        public void SetupEffects(EnemyPhantom inEnemy)
        {
            _game = ((Match3GameManager)MiniGameBase.instance);

        }

        // Use these functions inside the state machine behavior
        private void OnAttackPlayerFX()
        {
            _game.attackManager.ShowPlayerHitFX(PhantomType.Spiky);

            // The player hit is applied half a second after the hit effect starts, so the damage
            // lands after the effect plays instead of with it.
            StartCoroutine(DelayedPlayerHit(0.5f));
        }

        private IEnumerator DelayedPlayerHit(float inTime)
        {
            yield return new WaitForSeconds(inTime);

            _game.attackManager.PlayerHit();
        }

        private void OnAttackBoardFX()
        {
        }
    }
}
