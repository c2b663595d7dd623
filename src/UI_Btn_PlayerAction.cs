/*
 * Plays one avatar action on the local avatar; on each press, ActionID is looked up in the avatar
 * action chart and played only when both the local avatar and the def exist.
 */
using System;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_PlayerAction : ManagedBehaviour {
	[RootSelector("Action", "AvatarActionChartData")]
	public string ActionID;

    public void PlayerAction() {
        if ((bool)Avatar_Local.instance) {
            AvatarActionDef AD = ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetDefWithDefID(ActionID);
            if (AD != null) {
                Avatar_Local.instance.PlayerAction(AD);
            }
        }
    }
}
