/*
 * Logs each touch start reported by the touch manager and opens the journal screen.
 */
using UnityEngine;

[ManagedBehaviourManager("TouchManager")]
public class ClickableBillboard : ManagedBehaviour
{
	public void TouchStart( Touchable inTouchable )
	{
		Dbg.Log("ClickableBillboard");
		GameUIManager.instance.ShowJamaaJournal();
	}
}
