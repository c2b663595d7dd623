/*
 * A window that keeps a reference to an avatar creation window and exposes three button click
 * handlers.
 */
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_AvatarCreate_FensaRio : UIWindow
{
	public UI_Window_AvatarCreate createWindow;

	public void BtnClicked_Back()
	{
	}

	public void BtnClicked_FensaRioAccount()
	{
	}

	public void BtnClicked_ContinueAsGuest()
	{
	}
}
