/*
 * Exposes the label that shows a name on a badge.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_NameBadge : ManagedBehaviour 
{
	public UILabel                     labelNameBadge;


	public void OpenBuddyCard()
	{
	}

}
