/*
 * Shows a load button when the local avatar enters the trigger; DisableGate hides it again.
 */
using UnityEngine;

public class InteractiveGate : Interactive {
	public UI_ButtonLoadInteractive button;

	private void OnTriggerEnter(Collider inCollider) {
		if(inCollider.gameObject == Avatar_Local.instance.gameObject) {
			if(button != null)
				SharedUtils.SetActive(button.gameObject,true);
		}
	}

	public void DisableGate() {
		SharedUtils.SetActive(button.gameObject,false);
	}
}
