/*
 * Shows a chat moderation warning whose panel and text depend on the chat severity and tag, and
 * then enforces a timed lockout. A severe result shows the maximum-severity panel, clears saved
 * login data, marks the disconnect reason and, after severeLockOutTime seconds, closes the window
 * and resets the game. A high result shows the high-severity panel with text chosen by tag and
 * closes the window after highLockOutTime seconds. Both timers run as coroutines on
 * SYBEVAN.instance and share one handle, so a new call stops the previous timer.
 */
using System;
using System.Collections;
using FENSANOR;
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_ProtectiveChat : UIWindow {
    public GameObject maxSeverityObject;
    public GameObject highSeverityObject;
    public GameObject mediumSeverityObject;
    public GameObject scrimObject;
    public GameObject prettyStuff;

    public UILabel maxSeverityLabel;
    public UILabel maxSeverityTitleLabel;
    public UILabel highSeverityLabel;
    public UILabel highSeverityTitleLabel;
    public UILabel mediumSeverityLabel;

    public GameObject backgroundTexture;
    public GameObject foregroundTexture;

    /// <summary>
    /// Set while the window is enabled and cleared on disable, so other code can reach the open
    /// window.
    /// </summary>
    public static UI_Window_ProtectiveChat instance = null;

    public override void MOnEnable() {
        base.MOnEnable();
        instance = this;
    }

    public override void MOnDisable() {
        // Leaves the scrim active whenever the window is disabled.
        SharedUtils.SetActive(scrimObject, true);

        base.MOnDisable();
        instance = null;
    }

    protected override void OnOpen() {
        base.OnOpen();
    }

    //pass in chatSeverity, chatTag.  To index into the Loc. Tables
    public void Setup(ChatSeverity chatSeverity, ChatTag chatTag, Int32 chatBanHours) {
        // Each call first hides all three severity panels and turns on the backgrounds and scrim.
        // Because the switch only handles Severe and High, any other severity leaves only this
        // base state visible.
        if (Avatar_Local.instance != null)
            Avatar_Local.instance.actorUI.HideChatBubble();

        SharedUtils.SetActive(scrimObject, true);

        SharedUtils.SetActive(maxSeverityObject, false);
        SharedUtils.SetActive(highSeverityObject, false);
        SharedUtils.SetActive(mediumSeverityObject, false);

        SharedUtils.SetActive(backgroundTexture, true);
        SharedUtils.SetActive(foregroundTexture, true);
        SharedUtils.SetActiveUI(prettyStuff, true);

        switch (chatSeverity) {
            case ChatSeverity.Severe:

                if (Avatar_Local.instance != null)
                    Avatar_Local.instance.actorUI.HideChatBubble();

                SharedUtils.SetActive(scrimObject, true);
                SharedUtils.SetActive(maxSeverityObject, true);
                maxSeverityTitleLabel.text = LocalizationChartData.GetString("17424");
                maxSeverityLabel.text = LocalizationChartData.GetString("17426");

                NetworkManager.ClearSavedLoginInfo();
                NetworkManager.DisconnectReason = DisconnectReason.Disciplined;

                // A repeated severe call restarts the countdown from the full severeLockOutTime.
                if (_currentLockOutRoutine != null)
                    SYBEVAN.instance.StopCoroutine(_currentLockOutRoutine);
                // Runs on SYBEVAN.instance rather than on this window, so the wait is not tied to this
                // component.
                _severeLockoutPending = true;
                _currentLockOutRoutine = SYBEVAN.instance.StartCoroutine(SevereLockout());

                break;
            case ChatSeverity.High:
                if (Avatar_Local.instance != null)
                    Avatar_Local.instance.actorUI.HideChatBubble();

                SharedUtils.SetActive(highSeverityObject, true);
                SetLabelTextAndTitleFromChatTagVIALocalizationChart(chatTag, highSeverityLabel, highSeverityTitleLabel);

                // A pending severe lockout keeps running; it closes the window and resets the game.
                if (_severeLockoutPending)
                    break;

                if (_currentLockOutRoutine != null)
                    SYBEVAN.instance.StopCoroutine(_currentLockOutRoutine);
                _currentLockOutRoutine = SYBEVAN.instance.StartCoroutine(HighLockout());

                break;
        }
    }

    private void SetLabelTextAndTitleFromChatTagVIALocalizationChart(ChatTag chatTag, UILabel text, UILabel title = null) {
        // Behavior, DefaultFilter and any unlisted tag all use the same title and text pair; the
        // title is only set when a title label is passed.
        if (chatTag == ChatTag.Behavior || chatTag == ChatTag.DefaultFilter || chatTag == ChatTag.DefaultFilter) {
            if (title != null)
                title.text = LocalizationChartData.GetString("17421");
            text.text = LocalizationChartData.GetString("17430");
        } else if (chatTag == ChatTag.Bullying) {
            if (title != null)
                title.text = LocalizationChartData.GetString("17422");
            text.text = LocalizationChartData.GetString("17427");
        } else if (chatTag == ChatTag.None) {
        } else if (chatTag == ChatTag.PersonalInfo) {
            if (title != null)
                title.text = LocalizationChartData.GetString("17423");
            text.text = LocalizationChartData.GetString("17429");
        } else if (chatTag == ChatTag.Scamming) {
            if (title != null)
                title.text = LocalizationChartData.GetString("17428");
            text.text = LocalizationChartData.GetString("17425");
        } else {
            if (title != null)
                title.text = LocalizationChartData.GetString("17421");
            text.text = LocalizationChartData.GetString("17430");
        }
    }

    /// <summary>
    /// Handle of the running lockout timer, kept so a later Setup call can stop it.
    /// </summary>
    private Coroutine _currentLockOutRoutine = null;
    /// <summary>
    /// True from the start of a severe lockout until it finishes; it stops a later High call from
    /// replacing the severe timer.
    /// </summary>
    private bool _severeLockoutPending = false;
    public float severeLockOutTime = 10;
    public float highLockOutTime = 10;

    IEnumerator SevereLockout() {
        Dbg.Log("Kicking Player off due to Severe Chat...");

        yield return new WaitForSeconds(severeLockOutTime);
        // The flag is cleared before closing, so a later Setup call starts from a clean state.
        _severeLockoutPending = false;
        // Destroy is this window's own method and only calls Close; the game object is not
        // destroyed.
        Destroy();
        SharedUtils.CoreReset(SplashError.NONE);
    }

    IEnumerator HighLockout() {
        yield return new WaitForSeconds(highLockOutTime);
        Destroy();
    }

    void Destroy() {
        Close();
    }

    protected override void OnClose() {
        base.OnClose();

        // Hides every severity panel so a later Setup call starts from a clean state.
        SharedUtils.SetActive(maxSeverityObject, false);
        SharedUtils.SetActive(highSeverityObject, false);
        SharedUtils.SetActive(mediumSeverityObject, false);
    }
}
