/*
 * Opens the treasure hunt map through the HUD, then closes this popup.
 */
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Popup_NeedSapphires : UIPopup
{

	public void btnClicked_GotoTreasureHunts()
	{
		UI_HUD.instance.BtnClicked_TreasureHuntMap();
		Close();
	}

}
