/*
 * Collects a feedback message and an email through one of two input sets, chosen on each access by
 * KeyboardManager.CustomKeyboardAvailable, and sends them once validation passes. MStart opens a
 * parent challenge and loads the feedback URL and an optional override for the email regex. OnOpen
 * resets the form and revalidates any email still in the field. Edits call OnEmailChanged and
 * OnFeedbackChanged, which run IsValidEmail, toggle the accepted and not-accepted indicators and
 * gate the send button. BtnClicked_Send checks connectivity, then files a Zendesk ticket with
 * device details appended when the plain email input is assigned, and otherwise posts a form to
 * the URL.
 */
using UnityEngine;
using System.Collections;
using System;
using FENSANOR.NGUI;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Globalization;

public class UI_Window_Feedback : UIWindow
{
    /// <summary>
    /// Values are sent as the form's type field, so Bug is 1 and MessageBoard is 2.
    /// </summary>
    [Serializable]
    public enum FeedbackType
    {
        Bug = 1,
        MessageBoard,
    }

    /// <summary>
    /// Custom-keyboard inputs, used instead of the plain inputs below whenever
    /// KeyboardManager.CustomKeyboardAvailable is true.
    /// </summary>
    [SerializeField] private UIInputAJ inputMessageAJ;
    [SerializeField] private UIInputAJ inputEmailAJ;
    [SerializeField] private UIInput inputMessage;
    [SerializeField] private UIInput inputEmail;
    public FeedbackType feedbackType;

    /// <summary>
    /// The keyboard flag is checked on every get and set, so callers never need to know which
    /// message input is live.
    /// </summary>
    public string Message
    {
        get
        {
            if (KeyboardManager.CustomKeyboardAvailable)
            {
                return inputMessageAJ.value;
            }
            else
            {
                return inputMessage.value;
            }
        }

        set
        {
            if (KeyboardManager.CustomKeyboardAvailable)
            {
                inputMessageAJ.value = value;
            }
            else
            {
                inputMessage.value = value;
            }
        }
    }

    /// <summary>
    /// Same routing as Message, applied to the email inputs.
    /// </summary>
    public string Email
    {
        get
        {
            if (KeyboardManager.CustomKeyboardAvailable)
            {
                return inputEmailAJ.value;
            }
            else
            {
                return inputEmail.value;
            }
        }

        set
        {
            if (KeyboardManager.CustomKeyboardAvailable)
            {
                inputEmailAJ.value = value;
            }
            else
            {
                inputEmail.value = value;
            }
        }
    }

    public UIButton buttonSend;
    public UILabel labelVersionNumber;
    public GameObject groupEmailAccepted;
    public GameObject groupEmailNotAccepted;
    public TweenTransform tweenKeyboard;

    /// <summary>
    /// Both send paths do nothing unless this is non-null.
    /// </summary>
    private string _url;
    /// <summary>
    /// DomainMapper sets this during the Regex.Replace call in IsValidEmail, and IsValidEmail reads
    /// it right after that call; IsValidEmail clears it at the start of each check.
    /// </summary>
    private bool _emailInvalid = false;
    /// <summary>
    /// Default pattern, replaced in MStart by a non-empty config value; it is matched
    /// case-insensitively after the domain has been converted to ASCII.
    /// </summary>
    private string emailRegexString = @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

    public override void MStart ()
    {
        base.MStart ();

        // The parent challenge window is opened, with this window as its argument, before the
        // config lookups run.
        UI_Window_ParentChallenge.Open (UI_Window_ParentChallenge.EChallengeType.ACCESS, this);
        string emailRegexFromConfig = ChartDataObject<GlobalDef,GlobalChartData>.GetDefWithDefID("18138").stringValue;
        // Only a non-null, non-empty config value replaces the built-in pattern.
        if (emailRegexFromConfig != null && emailRegexFromConfig != string.Empty)
        {
            emailRegexString = emailRegexFromConfig;
        }

        _url = URLChartData.GetUrlForCurrTierWithDefID("18159");
		Dbg.Log("FeedbackURL=" + _url);
    }   

    protected override void OnOpen ()
    {
        base.OnOpen ();
        // The indicators start hidden and the button disabled; they change only through
        // OnEmailChanged or OnFeedbackChanged.
        _emailInvalid = false;
        SharedUtils.SetActiveUI (groupEmailNotAccepted, false);
        SharedUtils.SetActiveUI (groupEmailAccepted, false);
        buttonSend.isEnabled = false;
        // The message is cleared on every opening but the email is kept, so an address entered
        // earlier is revalidated below.
        Message = string.Empty;

        // Uses Unity's object-to-bool conversion, which is true if either email input exists.
        if (inputEmail || inputEmailAJ)
        {
            if (Email != string.Empty)
            {
                OnEmailChanged();
            }
        }

        if (labelVersionNumber != null)
        {
            labelVersionNumber.text = LocalizationChartData.GetString("17916") + " " + SingletonManagerBase<GlobalSettingsManager>.instance.version.ToString();
        }

        UI_HUD.instance.Loading (false);
    }

    public void BtnClicked_Send ()
    {
        // Sending needs at least five characters; a shorter message gets a popup and leaves the
        // button state unchanged.
        if (Message.Length >= 5)
        {
            // Disabled before the asynchronous connectivity check starts, so further taps are
            // ignored while it runs.
            buttonSend.isEnabled = false;
            // This coroutine runs on SYBEVAN's instance, while SendFeedback below is started on
            // this window.
            SYBEVAN.instance.StartCoroutine (NetworkManager.CheckForInternet (delegate(bool connected)
            {
                if (connected)
                {
                    // If the plain email input is assigned, the Zendesk path is taken in either
                    // keyboard mode; otherwise the form is posted.
                    if (inputEmail != null)
                    {
                        SendFeedbackToZendesk ();
                    }
                    else
                    {
                        StartCoroutine (SendFeedback ());
                    }
                }
                else
                {
                    // Without a connection the window closes and nothing is sent.
                    WindowManager.QueuePopupOK (LocalizationChartData.GetString ("18156"), string.Empty);
                    Close ();
                }
            }));            
        }
        else
        {
            WindowManager.QueuePopupOK(LocalizationChartData.GetString("20625"), LocalizationChartData.GetString("18154"));
        }
    }

    public void OnSubmittedInput()
    {
        // Clears focus or selection on both fields of whichever input set is active, skipping any
        // null field.
        if (KeyboardManager.CustomKeyboardAvailable)
        {
            if (inputEmailAJ != null)
            {
                inputEmailAJ.isFocused = false;
            }

            if (inputMessageAJ != null)
            {
                inputMessageAJ.isFocused = false;
            }
        }
        else
        {
            if (inputEmail != null)
            {
                inputEmail.isSelected = false;
            }

            if (inputMessage != null)
            {
                inputMessage.isSelected = false;
            }
        }
    }

    void SendFeedbackToZendesk ()
    {
        if (_url != null)
        {
            // Either email input is enough here; Email reads the one that matches the current
            // keyboard mode.
            if (inputEmail != null || inputEmailAJ != null)
            {
                // Stays "Unknown" when UserInfo.Me.User is null.
                String userName = "Unknown";
                if (UserInfo.Me.User != null)
                {
                    userName = UserInfo.Me.UserName;
                }

                // The body is the message followed by GetSystemInfo's block, which repeats the
                // user name and the email.
                NetworkManager.SendZendeskTicket(userName, Email, "AJM In-Game Help", Message + GetSystemInfo(userName, Email));
                Dbg.Log("Feedback sent from: " + userName);
                // The window closes and the confirmation is queued straight after the call,
                // without any result from it.
                Close();
                WindowManager.QueuePopupOK(LocalizationChartData.GetString("18978"), string.Empty);
            }
        }
    }

    /// <summary>
    /// Builds a footer of key=value entries: user, email, OS, device type and model, system
    /// language, memory, vibration support as 1 or 0, version, build, resolution as width x height,
    /// and DPI truncated to an int. Each \\n in the source becomes a backslash followed by n in the
    /// string, not a newline.
    /// </summary>
    private string GetSystemInfo(string inUserName, string inEmail)
    {
        return "\\n\\n\\n------------------------------------\\nusername= " + inUserName + "\\nemail= " + inEmail + "\\nos= " +
            SystemInfo.operatingSystem + "\\ntype= " + SystemInfo.deviceType + "\\nmodel= " + SystemInfo.deviceModel + "\\nlanguage= " +
            Application.systemLanguage + "\\nmemory= " + SystemInfo.systemMemorySize + "\\nvibration= " +
            (SystemInfo.supportsVibration ? "1" : "0") + "\\nversion= " + SingletonManagerBase<GlobalSettingsManager>.instance.version.ToString() +
            "\\ncurrentBuild= " + SingletonManagerBase<GlobalSettingsManager>.instance.currentBuild + 
            "\\nscreenRes= " + Screen.currentResolution.width 
            + "x" + Screen.currentResolution.height + "\\nscreenDPI= " + ((int)Screen.dpi).ToString();
    }

    /// <summary>
    /// Posts the feedback as a form and queues a success popup chosen by feedbackType; if _url is
    /// null, only an error is logged. The coroutine has no wait, so all of it runs on its first
    /// step.
    /// </summary>
    IEnumerator SendFeedback()
    {
        if (_url != null)
        {
            string message = null;
            if (inputEmail != null)
            {
                message = Email + "||deviceID=" + WWW.EscapeURL (SystemInfo.deviceUniqueIdentifier)
                    + "&os=" + WWW.EscapeURL (SystemInfo.operatingSystem) + "&type="
                    + WWW.EscapeURL (SystemInfo.deviceType.ToString ()) + "&model="
                    + WWW.EscapeURL (SystemInfo.deviceModel) + "&language=" + WWW.EscapeURL (Application.systemLanguage.ToString ())
                    + "&memory=" + WWW.EscapeURL (SystemInfo.systemMemorySize.ToString ()) + "&vibration="
                    + WWW.EscapeURL (SystemInfo.supportsVibration ? "1" : "0") + "&version="
                    + WWW.EscapeURL (SingletonManagerBase<GlobalSettingsManager>.instance.version.ToString ())
                    + "&currentBuild="
                    + WWW.EscapeURL (SingletonManagerBase<GlobalSettingsManager>.instance.currentBuild)
                    + "&screenRes=" + WWW.EscapeURL (Screen.currentResolution.width.ToString () + "x" + Screen.currentResolution.height.ToString ())
                    + "&screenDPI=" + WWW.EscapeURL (((int)Screen.dpi).ToString ())
                    + "||" + Message;
            }
            else
            {
                message = Message;
            }

            WWWForm form = new WWWForm ();
            // userName is sent as _na when no user is logged in.
            if (UserInfo.Me.User != null)
            {
                form.AddField ("userName", UserInfo.Me.User.GetUserName (false));
            }
            else
            {
                form.AddField ("userName", "_na");
            }

            form.AddField ("type", ((int)feedbackType).ToString ());
            form.AddField ("secondaryType", 0);
            form.AddField ("message", message);
            // languageId comes from the configured language setting, mapped to its numeric ID, not
            // from the device language.
            form.AddField ("languageId", ((int)LocalizationChartData.SystemLanguageToLanguageId (SingletonManagerBase<GlobalSettingsManager>.instance.language)).ToString ());
            // Creating the WWW starts the request; nothing here waits for or checks its response.
            WWW w = new WWW (_url, form);

            String successMessage = null;
            // Any other feedbackType leaves successMessage null.
            switch (feedbackType)
            {
                case FeedbackType.Bug:
                    successMessage = LocalizationChartData.GetString ("18978");
                    break;
                case FeedbackType.MessageBoard:
                    successMessage = LocalizationChartData.GetString ("17394");
                    break;
                default:
                    break;
            }
            WindowManager.QueuePopupSendAnim (successMessage, LocalizationChartData.GetString ("17395"));
            Close ();
        }
        else
        {
            Dbg.LogError("Could not find Global def for Feedback URL!");
        }
        yield break;
    }

    string DomainMapper(Match match)
    {
        // IdnMapping class with default property values.
        IdnMapping idn = new IdnMapping();

        string domainName = match.Groups[2].Value;
        try
        {
            domainName = idn.GetAscii(domainName);
        }
        catch (ArgumentException)
        {
            _emailInvalid = true;
        }
        return match.Groups[1].Value + domainName;
    }

    public bool IsValidEmail(string inEmailAddress)
    {
        _emailInvalid = false;
        if (String.IsNullOrEmpty(inEmailAddress))
            return false;

        try
        {
            inEmailAddress = Regex.Replace(inEmailAddress, @"(@)(.+)$", this.DomainMapper, RegexOptions.None);

        }
        catch (Exception)
        {
            // Any exception from the replacement, including one thrown inside the callback, counts
            // as invalid.
            return false;
        }

        if (_emailInvalid)
            return false;

        try
        {
            // A malformed pattern from config throws ArgumentException here, and that also counts
            // as invalid.
            return Regex.IsMatch(inEmailAddress, emailRegexString, RegexOptions.IgnoreCase);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Enables send only for messages longer than five characters. When the plain email input
    /// exists, the accepted indicator must also be active; without that input, no email is
    /// required.
    /// </summary>
    public void OnFeedbackChanged ()
    {       
        if (Message.Length > 5)
        {
            buttonSend.isEnabled = inputEmail == null || groupEmailAccepted.activeSelf;   
        }
        else
        {
            buttonSend.isEnabled = false;
        }
    }

    public void OnEmailChanged()
    {
        // Exactly one indicator is shown; an empty email shows not-accepted.
        if (IsValidEmail(Email))
        {
            SharedUtils.SetActiveUI(groupEmailAccepted, true);
            SharedUtils.SetActiveUI(groupEmailNotAccepted, false);         
        }
        else
        {
            SharedUtils.SetActiveUI(groupEmailAccepted, false);
            SharedUtils.SetActiveUI(groupEmailNotAccepted, true);
        }
        // Re-gates the send button against the new accepted state.
        OnFeedbackChanged();
    }

    /// <summary>
    /// Moves focus to the email field of the active input set: that field's flag is set true and
    /// the other set's flag is set false.
    /// </summary>
    public void OnSubmit_Message()
    {
        if (inputEmailAJ != null)
        {
            inputEmailAJ.isFocused = KeyboardManager.CustomKeyboardAvailable;
        }

        if (inputEmail != null)
        {
            inputEmail.isSelected = !KeyboardManager.CustomKeyboardAvailable;
        }
    }    
}
