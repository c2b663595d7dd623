/*
 * Shows the shop button and plays tween group 18 when the local avatar enters the trigger, and
 * plays group 19 when it leaves while the button is active. A sound plays on every entry and exit,
 * by any collider, once a local avatar exists.
 */
using UnityEngine;

public class InteractiveShop : Interactive {
	public GameObject buttonObject;

	private void OnTriggerEnter(Collider inCollider) {
		if (Avatar_Local.instance == null) {
			return;
		}
		
		if (inCollider.gameObject.layer == GetLayer.Player() &&
			inCollider.gameObject == Avatar_Local.instance.gameObject &&
			buttonObject != null) {
			SharedUtils.SetActive(buttonObject, true);
			UIUtils.PlayTweenGroup(gameObject, 18, true, true);
		}
		AudioManager.instance.PlaySound("17678");
	}

	private void OnTriggerExit(Collider inCollider) {
		if (Avatar_Local.instance == null) {
			return;
		}
		
		if(inCollider.gameObject.layer == GetLayer.Player() &&
			inCollider.gameObject == Avatar_Local.instance.gameObject &&
			buttonObject != null &&
			buttonObject.activeSelf) {
				// The button is not deactivated here; only the exit tween group is played.
				UIUtils.PlayTweenGroup(gameObject, 19, true, true);
		}
		AudioManager.instance.PlaySound("17682");
	}
}
