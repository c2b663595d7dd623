/*
 * A click or touch shows the HUD loading state and opens the daily gifts window.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_EnterDailyGiftsButton : ManagedBehaviour
{
	public void BtnClicked()
	{
		UI_HUD.instance.Loading(true);
		WindowManager.OpenWindow("UI_Window_DailyGifts");
	}

	public void TouchStart(Touchable t)
	{
		BtnClicked();
	}
}
