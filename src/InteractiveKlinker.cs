/*
 * Plays one fixed sound when a collider whose object name contains "peg" enters the trigger.
 */
using UnityEngine;

public class InteractiveKlinker : ManagedBehaviour {
	private void OnTriggerEnter(Collider inCollider) {
		if(inCollider != null && inCollider.gameObject.name.Contains("peg")) {
			AudioManager.instance.PlaySound("19723");
		}
	} 
}
