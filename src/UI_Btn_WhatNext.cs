/*
 * Button in the what-next popup. Setup shows the loading group until the HQ image callback hides
 * it. A click acts on the first option that applies: going to the den, then teleporting to
 * levelID, then opening the window looked up from windowIdString. The popup is closed in every
 * case, even when no option applies.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_WhatNext : ManagedBehaviour
{
    UI_Popup_WhatNext.WhatNextOption _whatNextOption;
    public UILabel label;
    public UITexture texture;
    public GameObject groupLoading;

    public void Setup(UI_Popup_WhatNext.WhatNextOption inOption)
    {
        Loading(true);
        _whatNextOption = inOption;
        label.text = LocalizationChartData.GetString(inOption.locString);
        SharedUtils.SetIconUsingImageDefID(inOption.imageString, texture,SharedUtils.EImageQuality.HQ, OnImageDownloaded, false);
    }

    void OnImageDownloaded()
    {
        Loading(false);
    }

    public void BtnClicked()
    {
        if(_whatNextOption.GoToDen)
            UI_HUD.instance.BtnClicked_Den();
        else if(!string.IsNullOrEmpty(_whatNextOption.levelID))
            SingletonManagerBase<LevelManager>.instance.TeleportToLevel(_whatNextOption.levelID, true, true);
        else if(!string.IsNullOrEmpty(_whatNextOption.windowIdString))
        {
            // The chart lookup turns the ID string into a def, and its defName is what OpenWindow
            // receives.
            WindowDef windowDef = WindowChartData.GetDefWithDefID(_whatNextOption.windowIdString, true);
            WindowManager.OpenWindow(windowDef.defName, null);
        }
        
        WindowManager.CloseWindow("UI_Popup_WhatNext", false);
    }

    private void Loading(bool inValue)
    {
        SharedUtils.SetActiveUI(groupLoading, inValue);
    }
}
