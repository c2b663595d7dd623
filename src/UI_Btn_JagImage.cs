/*
 * Plays two sounds, then hands this image button to the mail compose window as its choice.
 */
using UnityEngine;


public class UI_Btn_JagImage : UI_Btn_JagOption
{
	public void BtnClicked_JagImage()
	{
		SingletonManagerBase<AudioManager>.instance.PlaySound( "19738" );
		SingletonManagerBase<AudioManager>.instance.PlaySound( "19741" );
		mailComposeWindow.BtnClicked_JagImage( this );
	}
}
