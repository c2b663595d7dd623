/*
 * Passes this object's topping type to the primary topping selector, which ignores it while
 * hidden.
 */
using UnityEngine;

public class HCMSelectHiglightPrimaryTopping : HCMSelectHiglight
{
    public HCMPrimaryToppingSelector.PrimaryToppingType toppingType;

    public override void Selected()
    {
        HCMSelector<HCMPrimaryToppingSelector>.Instance.Selected(toppingType);
    }
}
