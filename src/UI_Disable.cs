/*
 * Deactivates its own GameObject when Disable is called, e.g. from a UI event.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Disable : ManagedBehaviour {
	
	public UI_Disable() {
	}
	
	//--------------------------------------------------------
	public void Disable() {
		gameObject.SetActive(false);
	}
}
