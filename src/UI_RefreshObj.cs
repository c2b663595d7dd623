using UnityEngine;
using System.Collections;

[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_RefreshObj : ManagedBehaviour {
	public GameObject target;
	public float waitTime;

	public override void MOnEnable() {
		base.MOnEnable();
		// Runs on the shared SYBEVAN runner, so the wait goes on even if this object is disabled
		// before it ends.
		SYBEVAN.instance.StartCoroutine(Refresh());
	}

	// toggle the target off and on again after the wait time
	private IEnumerator Refresh() {
		yield return new WaitForSeconds(waitTime);
		SharedUtils.SetActiveUI(target, false);
		SharedUtils.SetActiveUI(target, true);
	}
}
