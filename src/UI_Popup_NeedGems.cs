using FENSANOR.NGUI;
using System.Collections.Generic;

public class UI_Popup_NeedGems : UIPopup
{
	//
	// public methods (bind these to click events via component's inspector panel)
	//
	public void BtnClicked_BuyMore()
	{
		// Closes everything first so the shop or games window opens on its own.
		WindowManager.CloseAll();

		// open items shop to view bundled items
		UI_HUD.instance.Loading(true);
		var tabGroups = new List<string>();
		// Shop tab group 27747 is the only one shown.
		tabGroups.Add("27747");

		UI_Window_IAP.Open(tabGroups);
	}

	public void BtnClicked_GotoGames()
	{
		WindowManager.CloseAll();

		// open games window
		UI_HUD.instance.Loading(true);
		WindowManager.OpenWindow("UI_Window_Games");
	}
}
