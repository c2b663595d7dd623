/*
 * Sets user variable "20515" to 3 when opened. It shows the done group once the loading group is
 * inactive, and unloads the logo texture on destroy.
 */
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Popup_Lore_Introduction : UIPopup
{
	public UITexture textureLogo;

	public GameObject groupLoading;
	public GameObject groupDoneLoading;

	private bool _loading = true;

	protected override void OnOpen()
	{
		base.OnOpen();
		UserInfo.Me.SetUserVar("20515", 3, true, false);
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();

		Resources.UnloadAsset(textureLogo.mainTexture);
		textureLogo.mainTexture = null;
	}

	public override void Update()
	{
		base.Update();

		// listen if it is done loading
		if (!groupLoading.activeSelf && _loading)
		{
			_loading = false;
		}

		SharedUtils.SetActiveUI(groupDoneLoading, !_loading);
	}

	public void BtnClicked_Close()
	{
		Close();
	}
	
	protected override void OnClose()
	{
		base.OnClose();
	}
}
