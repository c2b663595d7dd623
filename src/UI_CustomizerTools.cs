/*
 * Handlers for the avatar customizer's buttons. Refresh_Editor closes the avatar customize window
 * and runs Reopen_EditorSwitch as a coroutine on SYBEVAN.instance rather than on this component.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_CustomizerTools : ManagedBehaviour
{

	#region Avatar Customization


	public void BtnClicked_SaveAccesorry()
	{
	}


	#endregion


	#region Misc Customization


	public void BtnClicked_Pause()
	{
	}

	#region DEBUG
	public void BtnClicked_GiveAll()
	{
	}
	public void BtnClicked_Give20()
	{
	}
	#endregion

	#endregion


	public void BtnClicked_EditorSwitch()
	{
	}

	public void Refresh_Editor()
	{
		WindowManager.CloseWindow("UI_Window_AvatarCustomize", true);
		SYBEVAN.instance.StartCoroutine(Reopen_EditorSwitch());	
	}

	IEnumerator Reopen_EditorSwitch()
	{
		yield break;
	}
}
