/*
 * On close, sets user variable "20515" to 5 through UserInfo.
 */
using UnityEngine;
using FENSANOR.NGUI;

public class UI_Popup_IAPNotification : UIWindow
{
	protected override void OnClose()
	{
		base.OnClose();

		UserInfo.Me.SetUserVar("20515", 5, true, false);
	}
}
