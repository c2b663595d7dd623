/*
 * A den tutorial popup that shows its effects group once fully open, sets a user variable to 0 on
 * close, and can switch the HUD into customize mode.
 */
using UnityEngine;
using FENSANOR.NGUI;
public class UI_Window_DenTutorial : UIWindow
{
	public GameObject groupFX;
	protected override void OnOpenComplete()
	{
		base.OnOpenComplete();

		SharedUtils.SetActiveUI(groupFX , true);
	}
	protected override void OnClose()
	{
		base.OnClose();
		UserInfo.Me.SetUserVar("20515" , 0 , true , false );
	}
	public void BtnClicked_OK()
	{
		Close();
	}
	public void BtnClicked_DenCustomize()
	{
		UI_HUD.instance.BtnClicked_Mode_Customize();
		Close();
	}
}
