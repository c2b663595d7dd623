/*
 * Hands this stamp button to the mail compose window, then plays a sound.
 */
using UnityEngine;


public class UI_Btn_JagStamp : UI_Btn_JagOption
{
	public void BtnClicked_JagStamp()
	{
		mailComposeWindow.BtnClicked_JagStamp( this );
		SingletonManagerBase<AudioManager>.instance.PlaySound( "19736" );
	}
}
