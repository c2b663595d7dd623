/*
 * Hides every object in groupOffIfColorwheelOn when OnWheelOpen is called, and shows them again on
 * OnWheelClosed.
 */
using UnityEngine;

using FENSANOR.NGUI;


[ManagedBehaviourManager("WindowManager")]
public class UIRingMenuToggleObjects : ManagedBehaviour {

	public UIRingMenu ringMenu;
	public GameObject[] groupOffIfColorwheelOn;
	public UIButton avatar3Dbutton;

	void ToggleObjects(bool inBool)
	{
		Dbg.Log("Toggle Objects " + inBool + "(" + this + ")", this);
		for(int i=0; i<groupOffIfColorwheelOn.Length; i++)
		{
			// Null slots in the array are skipped, so the list can have gaps.
			if(groupOffIfColorwheelOn[i] != null)
			{
				SharedUtils.SetActiveUI(groupOffIfColorwheelOn[i], inBool);
			}
		}
	}

	public void OnWheelOpen()
	{
		ToggleObjects(false);
	}
	
	public void OnWheelClosed()
	{
		ToggleObjects(true);
	}
}
