/*
 * A name-bar choice in the name-badge window. Setup applies the bar sprite and label colour from
 * the def and links the window. Each time the bar is enabled, its label is filled with the current
 * avatar's name, and a click passes the def to the window when one is linked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_NameBadge_Bar : ManagedBehaviour {
	private UI_Window_NameBadge panelNameBadge;

	public UISprite textureBar;
	
	public UILabel label;
	
	private NameBadgeDef _def;
	
	public void Setup(NameBadgeDef inDef, UI_Window_NameBadge inWindow)
	{
		_def = inDef;
		
		textureBar.spriteName = inDef.assetName;
		
		label.color = inDef.labelColor;
		
		panelNameBadge = inWindow;
	}
	
	public override void MOnEnable()
	{
		base.MOnEnable();
		SetAvatarNameLabel();
	}
	
	public void BtnClicked()
	{
		Dbg.Log("Bar Clicked!");
		
		if(panelNameBadge != null)
		{
			panelNameBadge.SetNameBarTexture(_def);
		}
	}
	
	public void SetAvatarNameLabel()
	{
		SYBEVAN.instance.StartCoroutine(SetName());
	}
	
	private IEnumerator SetName()
	{
		// Polls once per frame until the user and its current avatar info are loaded, so a bar
		// enabled before that data arrives still gets the name later.
		while (UserInfo.Me.User == null || UserInfo.Me.User.CurrentAvInfo == null) {
			yield return null;
		}

		label.text = UserInfo.Me.User.CurrentAvInfo.avName;
	}
}
