using UnityEngine;
using System.Collections.Generic;
using Minigames.Match3;

namespace Minigames.Match3
{
    // this is a really bad way to do this but I didn't have time to streamline the handling of the various smb nodes.
    public class PhantomStandardFX : MonoBehaviour
    {
        private Match3GameManager _game;
        private EnemyPhantom _phantom;
        private ObjectToggleSMB _togglerSMB;

        public void SetupEffects(EnemyPhantom inEnemy)
        {
            _game = ((Match3GameManager)MiniGameBase.instance);

            _phantom = inEnemy;
            if (_phantom)
            {
                if (_phantom.phantomAnimator)
                {
                    // Needs an animator on the phantom; without one _togglerSMB stays null.
                    _togglerSMB = _phantom.phantomAnimator.GetBehaviour<ObjectToggleSMB>();
                }

                // Smoke trails start hidden and are handed to the animator's toggler, which shows
                // and plays them at its toggle points.
                List<Transform> smokeTrailsList = transform.FindChildrenByName("Smoke");
                foreach (Transform smokeTrailTrans in smokeTrailsList)
                {
                    ParticleSystem smokeTrail = smokeTrailTrans.GetComponent<ParticleSystem>();
                    if (smokeTrail)
                    {
                        smokeTrail.gameObject.SetActive(false);
                        _togglerSMB.AddTrailFXToToggle(smokeTrail);
                    }
                }
            }
        }

        // Use these functions inside the state machine behavior
        private void OnAttackPlayerFX()
        {
            _game.attackManager.ShowPlayerHitFX(PhantomType.Standard);

            // Unlike the spiky phantom, damage is applied at once, together with the hit effect.
            _game.attackManager.PlayerHit();
        }

        private void OnAttackBoardFX()
        {
        }
    }
}
