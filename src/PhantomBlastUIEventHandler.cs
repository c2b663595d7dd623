/*
 * Popup button handler for this minigame where only the close button acts, through the base
 * handler; green and red presses are ignored.
 */
using UnityEngine;

public class PhantomBlastUIEventHandler : MiniGameUIActions
{
	public void Start()
	{
	}

	public override void ButtonGreen( MiniGamePopupType inType )
	{
	}

	public override void ButtonRed( MiniGamePopupType inType )
	{
	}

	public override void ButtonX( MiniGamePopupType inType )
	{
		base.ButtonX( inType );
	}

}
