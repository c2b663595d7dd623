/*
 * Shows one report reason with its rule. Clicking it hands the button to the report window given
 * in Setup and closes the reason-selection window.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_ReportReason : ManagedBehaviour
{
    public UILabel labelReason;

    /// <summary>
    /// Static, so the window from the latest Setup on any button is used by every button.
    /// </summary>
    private static UI_Window_Report mainWindow;

    public ReportPlayerRule Rule { get; private set; }

    public void Setup(string inLabel, ReportPlayerRule inRule, UI_Window_Report inWindow)
    {
        labelReason.text = inLabel;
        Rule = inRule;
        mainWindow = inWindow;
    }

    public void BtnClicked()
    {
        mainWindow.SetReason(this);
        WindowManager.CloseWindow("window_selectReportReason", true);
    }

}
