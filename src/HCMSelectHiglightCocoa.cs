/*
 * Passes this object's cocoa type to the cocoa selector instance.
 */
using UnityEngine;

public class HCMSelectHiglightCocoa : HCMSelectHiglight
{
    public HCMCocoaSelector.CocoaType cocoaType;

    public override void Selected()
    {
        HCMSelector<HCMCocoaSelector>.Instance.Selected(cocoaType);
    }
}
