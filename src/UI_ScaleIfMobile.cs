/*
 * On start, phones get a uniform local scale from the scale field; the scale is logged and set
 * only when it differs from the current one.
 */
using UnityEngine;

public class UI_ScaleIfMobile : ManagedBehaviour {
	public float scale;

	public override void MStart() {
		base.MStart();
		if (SingletonManagerBase<PlatformManager>.instance.IsPhone()) {
			Vector3 newScale = new Vector3(scale, scale, scale);
			if (base.gameObject.transform.localScale != newScale) {
				Dbg.Log("Changed Scale of " + base.gameObject.name + " from: " + base.gameObject.transform.localScale + " to " + newScale);
				base.gameObject.transform.localScale = newScale;
			}
		}
	}
}
