/*
 * Persists across scene loads as NGUI's fall-through target, so presses that hit no widget reach
 * this object and are forwarded to TouchManager when one exists.
 */
using UnityEngine;

[ManagedBehaviourManager("TouchManager")]
public class UI_FallthroughButton : ManagedBehaviour
{
	public override void MAwake()
	{
		base.MAwake();
		
		gameObject.AddComponent<DoNotDestroyOnLoad>();		
		UICamera.fallThrough = gameObject;
	}
	
	public void OnPress(bool inPress)
	{
		if (SingletonManagerBase<TouchManager>.instance != null)
			SingletonManagerBase<TouchManager>.instance.ExternalOnPress(gameObject, inPress);	
	}
}
