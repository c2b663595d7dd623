/*
 * On click or touch, plays a sound, shows HUD loading and opens the recycle window. It then waits
 * for that window's instance before passing it the configured recycle type.
 */
using UnityEngine;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class UI_EnterRecycleButton : ManagedBehaviour
{
	public UI_Window_RecycleItem.ERecycleType recycleType;
	
	public override void MStart()
	{
		base.MStart();
	}
	
	public void BtnClicked_EnterRecycle()
	{
		StartCoroutine(OpenRecycleWindow());
		SingletonManagerBase<AudioManager>.instance.PlaySound("1979");
		
		if (UI_HUD.instance != null)
		{
			UI_HUD.instance.Loading(true);
		}
	}
	
	private IEnumerator OpenRecycleWindow()
	{
		// this should have already been instantiated and should live on dontdestroyonload
		WindowManager.OpenWindow("UI_Window_RecycleItem");

		// Polls once per frame with no limit; because the coroutine runs on this object,
		// deactivating the object ends the wait before Setup runs.
		while (UI_Window_RecycleItem.instance == null)
		{
			yield return null;
		}
		
		UI_Window_RecycleItem.instance.Setup(recycleType);

	}

	public void TouchStart(Touchable t)
	{
		BtnClicked_EnterRecycle();
	}
}
