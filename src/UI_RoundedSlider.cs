/*
 * Each update, shows either the full sprite or the fill sprite depending on the slider's value.
 */
using UnityEngine;

[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_RoundedSlider : ManagedBehaviour {
	public GameObject spriteSliderFull;
	public GameObject spriteSliderFill;
	public UISlider slider;

	public override void MUpdate() {
		base.MUpdate();
		// Above 0.957 only the full sprite shows; at exactly 0.957 or at 0, neither sprite shows.
		SharedUtils.SetActiveUI(spriteSliderFull, slider.value > 0.957);
		SharedUtils.SetActiveUI(spriteSliderFill, slider.value > 0f && slider.value < 0.957);
	}
}
