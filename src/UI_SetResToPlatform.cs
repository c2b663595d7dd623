/*
 * On awake, sets this object's UIRoot manualHeight from SharedUtils.GetRootResolution, if a UIRoot
 * exists.
 */
using UnityEngine;

public class UI_SetResToPlatform : ManagedBehaviour {
    public override void MAwake() {
        UIRoot uiRoot = GetComponent<UIRoot>();
        if ( uiRoot != null ) {
            uiRoot.manualHeight = SharedUtils.GetRootResolution();
        }
    }
}
