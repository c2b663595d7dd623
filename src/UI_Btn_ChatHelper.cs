
/// <summary>
/// UI Btn script for the helper buttons of bubble chat window
/// </summary>
[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_ChatHelper : ManagedBehaviour {
    public UILabel label;
    private UI_Window_Chat window;

    public void Setup(UI_Window_Chat inWindow, string inLabel) {
        window = inWindow;
        label.text = inLabel;
    }

    /// <summary>
    /// Passes the label's current text, so any later change to the label changes what is sent.
    /// </summary>
    public void BtnClicked() {
        window.HelperButtonClicked(label.text);
    }
}
