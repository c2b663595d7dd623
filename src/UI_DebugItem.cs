/*
 * One row of a debug list: on start it enables its button only when flagged as a button, otherwise
 * greying the label and showing a plain background; clicking runs the assigned callback.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_DebugItem : ManagedBehaviour {

	public UILabel label;
	public UIButton button;
	public bool isButton;
	public GameObject noButtonBG;
	public UIWidget widgetMain;
	public Transform transformScollBG;
	
	[System.NonSerialized]
    public string stackTrace = string.Empty;
    [System.NonSerialized]
    public string category = string.Empty;
	
	public System.Action callback;
	
	public override void MStart() {
        base.MStart();
        button.enabled = isButton;

        // if a log...
        if(!isButton) {
            label.color = SharedUtils.SetColor(107, 107, 107);
        }

        SharedUtils.SetActiveUI(noButtonBG, !isButton);
    }

	public void ShowStackTrace() {
        // The toggle runs only while the window is closed, so showing a trace never closes the
        // window.
        if(!UI_Debug.instance.stackTraceSelected) {
        	UI_Debug.instance.StackTraceWindowToggle();
		}
		
		UI_Debug.instance.labelStackTrace.text = stackTrace;
	}
	
	public void BtnClicked() {
		if(callback != null) { callback(); }
	}
}
