/*
 * Passes this object's topping type to the secondary topping selector, which ignores it while
 * hidden.
 */
using UnityEngine;

public class HCMSelectHiglightSecondaryTopping : HCMSelectHiglight
{
    public HCMSecondaryToppingSelector.SecondaryToppingType toppingType;

    public override void Selected()
    {
        HCMSelector<HCMSecondaryToppingSelector>.Instance.Selected(toppingType);
    }
}
