/*
 * Counts every tap on the blocking scrim while open and logs each one as an error; OnOpen resets
 * the count.
 */
using UnityEngine;

public class UI_Window_InputBlocker : FENSANOR.NGUI.UIWindow{

    int tapCount = 0;

    protected override void OnOpen()
    {
        base.OnOpen();
        tapCount = 0;
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    public void BtnClicked_Scrim()
    {
        ++tapCount;
        Dbg.LogError("INPUT BLOCKER TAPPED " + tapCount + " times");
    }
}
