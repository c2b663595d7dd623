/*
 * Guests get the upsell window, which is set up for account creation with journal focus once it
 * has downloaded. Other users open the journal through GameUIManager, and an error is logged if
 * that manager is missing. TouchTap follows the same path.
 */
using UnityEngine;


[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_JamaaCentral : ManagedBehaviour
{
	public void BtnClicked_JamaaCentral()
	{
		if(UserInfo.Me.IsGuest)
		{
			SYBEVAN.instance.StartCoroutine( WindowManager.OpenBundledWindow( "UI_Window_Upsell", OnWindowDownloaded) );
		}
		else if ( SingletonManagerBase<GameUIManager>.instance != null )
		{
			SingletonManagerBase<GameUIManager>.instance.ShowJamaaJournal();
		}
		else
		{
			Dbg.LogError( "GameUIManager is null" );
		}
	}

	public void TouchTap( Touchable inTouchable )
	{
		BtnClicked_JamaaCentral();
	}

	//! Called when the upsell window is created.
	void OnWindowDownloaded( FENSANOR.NGUI.UIWindow inWindow )
	{
		UI_Window_Upsell window = inWindow as UI_Window_Upsell;
		if( window != null )
		{
			SYBEVAN.instance.StartCoroutine( window.Setup( UI_Window_Upsell.ETYPE.CREATEACCOUNT, UI_Window_Upsell.ECreateAccountFocus.JOURNAL ) );
		}
	}
}
