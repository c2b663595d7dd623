/*
 * Counts avatar spins for UI_AvatarViewer: entering the trigger adds one spin, and exiting re-arms
 * it so each pass counts once.
 */
using UnityEngine;

[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_AvatarViewer_SpinCheck : ManagedBehaviour
{
	void OnTriggerEnter()
	{
		if (UI_AvatarViewer.instance.spinCountCheck)
		{
			UI_AvatarViewer.instance.AddToSpinCount();
			UI_AvatarViewer.instance.spinCountCheck = false;
		}
	}
	void OnTriggerExit()
	{
		UI_AvatarViewer.instance.spinCountCheck = true;
	}
}
