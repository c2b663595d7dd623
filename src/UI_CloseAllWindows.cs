/*
 * A press closes every window in WindowManager.Windows that reports CanClose. It skips nulls, the
 * HUD, the buddy-confirm popup by name, and any UIPopup.
 */
using UnityEngine;
using FENSANOR.NGUI;

[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_CloseAllWindows : ManagedBehaviour
{
	public void OnPress()
	{
		CloseAllWindows();
	}

	void CloseAllWindows()
	{
		foreach (UIWindow window in WindowManager.Windows)
		{
			if (window != null && window != UI_HUD.instance && window.name != "UI_Popup_ConfirmBuddy" && !(window is UIPopup) && window.CanClose)
			{
				window.Close();
			}

		}
	}

}
