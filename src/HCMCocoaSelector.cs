/*
 * Passes a cocoa choice to the running HCMGameManager, only while the selector is showing, then
 * hides it.
 */
using UnityEngine;

public class HCMCocoaSelector : HCMSelector<HCMCocoaSelector> 
{
	public enum CocoaType
	{
		Brown,
		DarkBrown,
		White
	}

	public void Selected(CocoaType inType)
	{
		if (!IsShowing)
			return;

		HCMGameManager gameManager = HCMGameManager.Instance;
		if (gameManager != null)
		{
			gameManager.CocoaSelected(inType);
		}
		this.Hide();
	}
}
