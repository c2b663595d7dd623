/*
 * A click or touch opens the linked 2D store, plays a sound and shows the HUD loading state; with
 * no store assigned it only logs.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_EnterStoreButton : ManagedBehaviour
{
	public StoreManager2D storeManager2D;

	public override void MStart()
	{
		base.MStart();
	}
	
	public void BtnClicked_EnterStore()
	{
		if (storeManager2D == null)
		{
			Dbg.Log("StoreManager2D is null for " + gameObject.name);
			return;
		}
		
		storeManager2D.BtnClicked_Open();
		
		SingletonManagerBase<AudioManager>.instance.PlaySound("1979");
		
		if (UI_HUD.instance != null)
		{
			UI_HUD.instance.Loading(true);
		}
	}

	public void TouchStart(Touchable t)
	{
		BtnClicked_EnterStore();
	}
}
