/*
 * Shows a popup when the help button is clicked, with its message and title looked up in
 * localization chart data by the two keys set on this component.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Help_Button : ManagedBehaviour
{
    [RootSelector("Message", "LocalizationChartData", false, false)]
    public string errorMessage;
    
    [RootSelector("Title", "LocalizationChartData", false, false)]
    public string errorTitle;



    public void BtnClicked_Help()
    {
        WindowManager.QueuePopupOK(LocalizationChartData.GetString(errorMessage), LocalizationChartData.GetString(errorTitle), null, null);
    }
}
