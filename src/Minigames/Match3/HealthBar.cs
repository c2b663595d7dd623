/*
 * Pushes a combatant's name, level, health, power fill and highlight state into UI widgets wired
 * in the inspector. Name, level and highlight skip their update when the widget is unassigned,
 * while health and power write to their widgets directly.
 */
using UnityEngine;

namespace Minigames.Match3
{
    public class HealthBar : MonoBehaviour
    {
        public UILabel labelName;
        public UILabel level;
        public UISlider healthBar;
        public UIProgressBar powerBar;
        public UITweener powerMeterTween;
			
			public GameObject healthBarHighlight;
			
			public void SetName(string inName) {
				if (labelName) {
					labelName.text = inName;
				}
			}
			
        public void SetLevel(int inLevel)
        {
            if (level)
                level.text = inLevel.ToString();
        }

        public void SetHealth(float inHealth)
        {
            healthBar.value = inHealth;
        }

        public void SetPowerBar(int inAmount, int inTotal, bool doPowerUpTween) {
            // Both values are cast to float before dividing so the fill can be fractional: 3 of 4
            // gives 0.75, where integer division would give 0.
            powerBar.value = (float) inAmount / (float) inTotal;

            if(doPowerUpTween && powerMeterTween != null) {
                powerMeterTween.enabled = true;
                powerMeterTween.ResetToBeginning();
                powerMeterTween.PlayForward();
            }
        }
			
			public void SetHealthBarHighlighted(bool inHighlighted) {
				if (healthBarHighlight) {
					healthBarHighlight.SetActive(inHighlighted);
				}
			}
    }
}
