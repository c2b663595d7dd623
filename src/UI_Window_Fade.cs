/*
 * A fade window whose work is to turn its input-blocking collider on when it opens and off when it
 * closes, so input is blocked while the fade is up.
 */
using UnityEngine;

using FENSANOR.NGUI;

public class UI_Window_Fade : UIWindow
{
	//----------------------------------------------
	// Inspector
	//----------------------------------------------
	[SerializeField] 
	protected Collider _inputBlocker = null;

	//----------------------------------------------
	// Window methods
	//----------------------------------------------
	protected override void OnOpen()
	{
		base.OnOpen();
        // The collider is assigned in the Inspector and must be set, because it is used without a
        // null check.
        _inputBlocker.enabled = true;
    }

	protected override void OnClose()
	{
		base.OnClose();
        _inputBlocker.enabled = false;
	}

    //----------------------------------------------
    // Events
    //----------------------------------------------
    public void OnPress()
	{
	}

	public void BtnCLicked_Log()
	{
	}

}
