/*
 * Touch target that sends the local avatar walking to this object's position on touch start or
 * hover, but only while its mover is in the MoveInWorld state.
 */
using UnityEngine;

public class LevelMagnet : ManagedBehaviour {

    public void TouchHoverStart(Touchable inTouchable) {
        if (Avatar_Local.instance.Mover.State != ActorMoverState.MoveInWorld) { return; }

        Avatar_Local.instance.NavigateToPos(this.transform.position);
    }

    public void TouchStart(Touchable inTouchable) {
        if (Avatar_Local.instance.Mover.State != ActorMoverState.MoveInWorld) { return; }

        Avatar_Local.instance.NavigateToPos(this.transform.position);
    }
}
