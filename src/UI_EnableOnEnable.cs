/*
 * Mirrors this object's enabled state onto another group: enabling shows enableThisGroup and can
 * play a sound, and disabling hides it again.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_EnableOnEnable : ManagedBehaviour
{
	public GameObject enableThisGroup;
	public bool playSound = false;
	
	public override void MOnEnable()
	{
		base.MOnEnable();
		
		if (enableThisGroup != null)
		{
			SharedUtils.SetActiveUI(enableThisGroup, true);			
		}
		
		if (playSound)
		{
			SingletonManagerBase<AudioManager>.instance.PlaySound("17929");
		}
	}
	
	public override void MOnDisable()
	{
		base.MOnDisable();
		
		if (enableThisGroup != null)
		{
			SharedUtils.SetActiveUI(enableThisGroup, false);
		}
	}
}
