/*
 * Runs a two-step account sign-up form: a birthday-and-gender section, then a username, password
 * and confirmation section, chosen by sections.currentSection and shown each frame by MUpdate.
 * Each username edit restarts a two-second countdown; when it runs out, CheckUserName asks the
 * server about availability, and OnUserNameAvailable handles the reply that arrives as a
 * "Network.uua" message and can fill the suggestion buttons. Password edits go through
 * CheckPassword. Both checks share one error label, whose text SetUserNameState, SetPasswordState
 * and UpdateUserNameError pick between them. BtnClicked_Next copies the collected data into
 * registerWindow.RegisterInfo, opens nextWindow and closes this window.
 */
using System;
using UnityEngine;

public class UI_Window_CreateUsername : FENSANOR.NGUI.UIWindow
{
    /// <summary>
    /// Set in OnOpen and cleared in OnClose, so it is null whenever the window is not open.
    /// </summary>
    public static UI_Window_CreateUsername instance = null;

    [SerializeField]
    UIInput UserNameInput;
    [SerializeField]
    UIInput PasswordInput;
    [SerializeField]
    UIInput PasswordConfirmInput;

    /// <summary>
    /// Reads and writes the username input directly with no cached copy, so assigning it, as
    /// BtnClicked_Suggestion does, changes what the next check sees.
    /// </summary>
    public string UserName
    {
        get
        {
            return UserNameInput.value;
        }
        set
        {
            UserNameInput.value = value;
        }
    }
    public string Password
    {
        get
        {
            return PasswordInput.value;
        }
        set
        {
            PasswordInput.value = value;
        }
    }
    public string PasswordConfirm
    {
        get
        {
            return PasswordConfirmInput.value;
        }
        set
        {
            PasswordConfirmInput.value = value;
        }
    }

    public override void MAwake()
    {
        base.MAwake();
        // Initial birthday label text from localization; UpdateSelectedBirthdayUI replaces it once
        // a month and day are picked.
        dataInput.labelSelectedBirthday.text = LocalizationChartData.GetString("18108");
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        instance = this;

        // Clears both stored errors so no message from a previous opening remains.
        SetPasswordState(false, PasswordError.None);
        SetUserNameState(UserNameState.Yes, UserNameError.None);

        // Every opening restarts at the birthday section with the picker closed.
        sections.currentSection = Sections.ESections.BirthdayGender;
        SharedUtils.SetActiveUI(dataInput.groupSelectBirthday, false);

        // Syncing lastMonthSelected to the dropdown keeps MUpdate from treating the month as newly
        // changed on opening.
        lastMonthSelected = monthSelected = dataInput.dropDownBirthdayMonth.currentSelection;
        // The code treats a month or day of 0 as not yet chosen, so the label keeps its localized
        // default.
        if (dataInput.birthdayMonth != 0 && dataInput.birthdayDay != 0)
        {
            UpdateSelectedBirthdayUI(dataInput.dropDownBirthdayMonth.currentSelectedString, dataInput.dropDownBirthdayDay.currentSelectedString, dataInput.birthdayYear.ToString());
        }

        HideSuggestions();
        // Arms the countdown that MUpdate uses to call CheckUserName two seconds from now.
        _sendLaTimer = _sendLaInterval;
        // The reply listener exists only while the window is open; OnClose removes it.
        MessageDispatcher.AddListener("Network.uua", OnUserNameAvailable);
    }

    protected override void OnClose()
    {
        base.OnClose();
        instance = null;
        MessageDispatcher.RemoveListener("Network.uua", OnUserNameAvailable);
        OnCloseComplete();
    }
    public override void MOnDestroy()
    {
        base.MOnDestroy();
        // Removed again here in case the object is destroyed while still open.
        MessageDispatcher.RemoveListener("Network.uua", OnUserNameAvailable);
    }
    /// <summary>
    /// Inspector-set birthday and gender widgets plus the values derived from them; UpdateInputData
    /// rewrites the four ints every frame.
    /// </summary>
    [Serializable]
    public struct DataInput
    {
        public GameObject groupSelectBirthday;
        public UISprite spriteSelectedBirthdayBG;

        public UILabel labelSelectedBirthday;

        public GameObject groupBirthdayUnselected;
        public GameObject groupBirthdaySelected;
        public UI_DropDownList dropDownBirthdayMonth;
        public UI_DropDownList dropDownBirthdayDay;
        public UI_DropDownList dropDownAge;

        public UI_RadioButtons radioButtonGender;

        /// <summary>
        /// Month and day come from the dropdown selections and are used as 1-based, with 0 meaning
        /// nothing picked.
        /// </summary>
        public int birthdayMonth;
        public int birthdayDay;
        /// <summary>
        /// Derived from the age dropdown, not picked directly; see UpdateInputData.
        /// </summary>
        public int birthdayYear;
        /// <summary>
        /// 0 or 1 from the radio buttons; BtnClicked_Next substitutes 2 when none is selected.
        /// </summary>
        public int gender;
    }
    /// <summary>
    /// Which of the two form steps is shown; MUpdate toggles the two groups from currentSection
    /// every frame.
    /// </summary>
    [Serializable]
    public struct Sections
    {
        public enum ESections
        {
            BirthdayGender,
            UsernamePassword
        }

        public ESections currentSection;
        public GameObject groupBirthdayGender;
        public GameObject groupUsernamePassword;
    }


    public UI_Window_Account_Register registerWindow;
    public FENSANOR.NGUI.UIWindow nextWindow;
    public Sections sections;
    public DataInput dataInput;

    /// <summary>
    /// Delay after the last username edit before a check, and the repeat period after that.
    /// </summary>
    const float _sendLaInterval = 2f;
    public GameObject groupUsernameYes;
    public GameObject groupUsernameLoading;
    public GameObject groupUsernameNo;

    public GameObject groupPasswordYes;
    public GameObject groupPasswordNo;

    public GameObject groupPasswordConfirmYes;
    public GameObject groupPasswordConfirmNo;
    public GameObject groupUsernameTip;
    public GameObject groupPasswordTip;
    public GameObject groupPasswordConfirmTip;

    public GameObject groupLoading;
    public GameObject groupSuggestions;
    public GameObject groupToggleOnSuggestions;
    public GameObject groupError;
    public UILabel labelError;
    public SuggestionButton[] suggestionButtons;

    /// <summary>
    /// Counts down in MUpdate and stops once it reaches zero; OnOpen, OnUserNameChanged and
    /// CheckUserName rearm it.
    /// </summary>
    float _sendLaTimer;

    /// <summary>
    /// _ignoreNextResponse makes OnUserNameAvailable drop the next reply; _waitingForResponse is
    /// true from a request until its reply arrives.
    /// </summary>
    bool _ignoreNextResponse;
    bool _waitingForResponse;

    /// <summary>
    /// The latest username and password errors; both feed the single error label, see
    /// UpdateUserNameError.
    /// </summary>
    UserNameError _userNameError;
    PasswordError _passwordError;

    public UIButton buttonCreateAccount;
    public UIButton buttonGotoUsernameCreation;

    [RootSelectorAttribute("PeekabooHeadL", "ImageChartData", false, false)]
    public string peekabooHeadL;
    [RootSelectorAttribute("PeekabooHeadR", "ImageChartData", false, false)]
    public string peekabooHeadR;

    public UITexture textureHeadL;
    public UITexture textureHeadR;

    public enum UserNameState
    {
        No,
        Yes,
        Loading
    }

    /// <summary>
    /// Values 1 to 3 come from local checks, while the unchecked casts give Server -1, BadWord -2
    /// and Taken -3. The integer status in availability replies is cast straight into this enum, so
    /// a status with no name here still reaches the default message in UpdateUserNameError.
    /// </summary>
    public enum UserNameError
    {
        None = 0,
        Length = 1,
        Invalid = 2,
        Password = 3,

        Server = unchecked((int)0xFFFFFFFF),
        BadWord = unchecked((int)0xFFFFFFFE),
        Taken = unchecked((int)0xFFFFFFFD)
    }

    public enum PasswordError
    {
        None,
        Length,
        ContainsUserName,
        UserNameContainsPassword,
        Invalid,
    }

    /// <summary>
    /// lastYearSelected starts at -1, so the first MUpdate always sees a change and runs
    /// CheckDaysOfMonth.
    /// </summary>
    int monthSelected = 1;
    int yearSelected;
    int lastMonthSelected = 1;
    int lastYearSelected = -1;
    bool radioButtonHidden;
    /// <summary>
    /// lastCheckedUserName gates the server request in CheckUserName and is cleared on every edit;
    /// lastUsernameChecked is the last name RequestAvailability actually handled.
    /// </summary>
    string lastCheckedUserName = string.Empty;
    string lastUsernameChecked = string.Empty;

    [Serializable]
    public struct SuggestionButton
    {
        public UILabel label;
        public GameObject gameObject;
    }

    /// <summary>
    /// Hides the gender radio button with index 1 and shows the others. radioButtonHidden is set
    /// only when such a button is found, so MUpdate keeps calling this each frame until it exists.
    /// </summary>
    private void HideRadioButton()
    {
        UI_Btn_Radio[] childButtons = dataInput.radioButtonGender.transform.GetComponentsInChildren<UI_Btn_Radio>();
        foreach (UI_Btn_Radio radioButton in childButtons)
        {
            if (radioButton.index == 1)
            {
                radioButtonHidden = true;
                radioButton.gameObject.SetActive(false);
            }
            else
            {
                radioButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// True only when all three Yes marks show; MUpdate enables the create-account button from it,
    /// and an empty field hides its mark and so disables the button.
    /// </summary>
    private bool CheckUsernamePasswordSection()
    {
        return (groupUsernameYes.activeSelf && groupPasswordYes.activeSelf && groupPasswordConfirmYes.activeSelf);
    }

    private bool CheckBirthdayGenderSection()
    {
        return (dataInput.radioButtonGender.selectedRadioButton != 0 && dataInput.dropDownBirthdayDay.selectionMade && dataInput.dropDownBirthdayMonth.selectionMade);
    }

    public override void MUpdate()
    {
        base.MUpdate();
        // Refreshes month, day, year and gender first, so the change test below compares this
        // frame's values.
        UpdateInputData();

        monthSelected = dataInput.dropDownBirthdayMonth.currentSelection;
        yearSelected = dataInput.birthdayYear;

        // The day count depends on both month and year (February has 29 days in leap years), so a
        // change in either rebuilds the day list.
        if (lastMonthSelected != monthSelected || lastYearSelected != yearSelected)
        {
            CheckDaysOfMonth();
        }

        SharedUtils.SetActiveUI(sections.groupBirthdayGender, sections.currentSection == Sections.ESections.BirthdayGender);
        SharedUtils.SetActiveUI(sections.groupUsernamePassword, sections.currentSection == Sections.ESections.UsernamePassword);

        if (!radioButtonHidden)
        {
            HideRadioButton();
        }
        buttonCreateAccount.isEnabled = CheckUsernamePasswordSection();
        // The step-one button is always enabled; BtnClicked_Next fills defaults for any birthday
        // or gender left unpicked.
        buttonGotoUsernameCreation.isEnabled = true;

        SharedUtils.SetActiveUI(dataInput.groupBirthdaySelected, (dataInput.dropDownBirthdayDay.selectionMade && dataInput.dropDownBirthdayMonth.selectionMade));
        
        // When the countdown crosses zero it calls CheckUserName once. That call rearms the timer
        // unless the name is empty, so a non-empty name is rechecked every 2 seconds, though the
        // server is only asked about a name not yet checked.
        if (_sendLaTimer > 0f)
        {
            _sendLaTimer -= Time.deltaTime;
            if (_sendLaTimer <= 0f)
            {
                CheckUserName(true);
            }
        }

        SharedUtils.SetActiveUI(groupUsernameTip, UserNameInput.isSelected);
        SharedUtils.SetActiveUI(groupPasswordTip, PasswordInput.isSelected);

        // Empty fields show no mark at all, overriding whatever the last check left; because the
        // Yes marks go too, the create button stays disabled until all three fields are filled.
        if (string.IsNullOrEmpty(UserName))
        {
            SharedUtils.SetActive(groupUsernameNo, false);
            SharedUtils.SetActive(groupUsernameLoading, false);
            SharedUtils.SetActive(groupUsernameYes, false);
        }

        if (string.IsNullOrEmpty(Password))
        {
            SharedUtils.SetActive(groupPasswordNo, false);
            SharedUtils.SetActive(groupPasswordYes, false);
        }

        if (string.IsNullOrEmpty(PasswordConfirm))
        {
            SharedUtils.SetActive(groupPasswordConfirmNo, false);
            SharedUtils.SetActive(groupPasswordConfirmYes, false);
        }
    }

    /// <summary>
    /// Shows only the day buttons that exist in the chosen month and year and recentres the day
    /// list. Example: month 2 in a leap year gives 29 days, so buttons 0 to 28 stay active and any
    /// beyond are hidden.
    /// </summary>
    private void CheckDaysOfMonth()
    {
        // DateTime.DaysInMonth throws for a month outside 1–12 or a year outside 1–9999. So a 0
        // month or year resets month and day to 1 and the year to five years before today.
        if (monthSelected == 0 || dataInput.birthdayYear == 0)
        {
            monthSelected = 1;
            dataInput.dropDownBirthdayMonth.currentSelection = 1;
            dataInput.dropDownBirthdayDay.currentSelection = 1;
            dataInput.birthdayDay = 1;
            dataInput.birthdayYear = DateTime.Today.Year - 5;
        }

        // Records the handled values so MUpdate does not redo this work until one of them changes.
        lastMonthSelected = monthSelected;
        lastYearSelected = yearSelected;

        int numberOfDaysInMonth = DateTime.DaysInMonth(dataInput.birthdayYear, monthSelected);

        for (int d = 0; d < dataInput.dropDownBirthdayDay.spawnedButtons.Count; d++)
        {
            // Clears every day button's selected flag, so no day stays highlighted after the list
            // changes.
            dataInput.dropDownBirthdayDay.spawnedButtons[d].isSelected = false;
            if (d < numberOfDaysInMonth)
            {
                SharedUtils.SetActive(dataInput.dropDownBirthdayDay.spawnedButtons[d].gameObject, true);
            } 
            else
            {
                SharedUtils.SetActive(dataInput.dropDownBirthdayDay.spawnedButtons[d].gameObject, false);
            }
        }

        if (dataInput.dropDownBirthdayDay.spawnedButtons != null 
            && dataInput.dropDownBirthdayDay.spawnedButtons.Count > 0)
        {
            // If the chosen day no longer exists, the list centres on the last valid day, so a
            // 31st becomes the 30th or the 28th/29th. A day of 0 centres on the first day.
            if (numberOfDaysInMonth < dataInput.birthdayDay)
            {
                dataInput.dropDownBirthdayDay.centerOnChild.CenterOn(dataInput.dropDownBirthdayDay.spawnedButtons[numberOfDaysInMonth - 1].transform as Transform);
            } else
            {
                dataInput.dropDownBirthdayDay.centerOnChild.CenterOn(dataInput.dropDownBirthdayDay.spawnedButtons[Mathf.Max(dataInput.birthdayDay, 1) - 1].transform as Transform);
            }
        }
    }

    /// <summary>
    /// On the first section Back closes the whole register window; on the second it only returns to
    /// the first. Either way, suggestions and the error group are hidden.
    /// </summary>
    public void BtnClicked_Back()
    {
        if (sections.currentSection == Sections.ESections.BirthdayGender)
            UI_Window_Account_Register.instance.Close(true, false);
        else
        {
            sections.currentSection = Sections.ESections.BirthdayGender;
        }
        HideSuggestions();
        SharedUtils.SetActiveUI(groupError, false);
    }

    /// <summary>
    /// Copies the chosen suggestion's text into the username field; inIndex must lie within
    /// suggestionButtons.
    /// </summary>
    public void BtnClicked_Suggestion(int inIndex)
    {
        UserName = suggestionButtons[inIndex].label.text;
        HideSuggestions();
    }

    /// <summary>
    /// Ends a timed analytics event and copies the form into registerWindow.RegisterInfo, using
    /// defaults for unpicked values. It then opens nextWindow and closes this one; nextWindow opens
    /// even when registerWindow is unset.
    /// </summary>
    public void BtnClicked_Next()
    {
        Dbg.Log("Next!");

        AnalyticsDef gemsU18AjDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17465", true);
        SingletonManagerBase<AnalyticsManager>.instance.AJEventTimedEnd(gemsU18AjDef, "username");

        if (registerWindow)
        {
            int month = dataInput.birthdayMonth;
            int day = dataInput.birthdayDay;
            // Holds the birth year despite its name, as derived by UpdateInputData.
            int age = dataInput.birthdayYear;
            int gender = dataInput.gender;

            // With no radio button selected, gender becomes 2, alongside the 0 and 1 set by
            // UpdateInputData.
            if (dataInput.radioButtonGender.selectedRadioButton == 0)
            {
                gender = 2;
            }

            if (!dataInput.dropDownBirthdayDay.selectionMade)
            {
                day = 1; // default to the first day of the month.
            }    

            if (!dataInput.dropDownBirthdayMonth.selectionMade)
            {
                month = 1;  // default to January.
            }

            // Without an age choice the year falls back to 1900 instead of the value derived from
            // the dropdown.
            if (!dataInput.dropDownAge.selectionMade)
            {
                age = 1900;
            }

            registerWindow.RegisterInfo.birthdayMonth = month;
            registerWindow.RegisterInfo.birthdayDay = day;
            registerWindow.RegisterInfo.birthdayYear = age;
            registerWindow.RegisterInfo.password = Password;
            registerWindow.RegisterInfo.userName = UserName;
            registerWindow.RegisterInfo.gender = (RegisterAccountInfo.Gender)gender;
            Dbg.Log("month: " + registerWindow.RegisterInfo.birthdayMonth + " day: " + registerWindow.RegisterInfo.birthdayDay + " year: " + registerWindow.RegisterInfo.birthdayYear + " gender: " + registerWindow.RegisterInfo.gender);
        }

        nextWindow.Open(false);
        Close();
    }

    public void BtnClicked_OpenSelectBirthday()
    {
        SharedUtils.SetActiveUI(dataInput.groupSelectBirthday, true);
    }

    public void BtnClicked_CloseSelectBirthday()
    {
        SharedUtils.SetActiveUI(dataInput.groupSelectBirthday, false);
        // Closing the picker refreshes the label from the dropdowns' current text.
        UpdateSelectedBirthdayUI(dataInput.dropDownBirthdayMonth.currentSelectedString, dataInput.dropDownBirthdayDay.currentSelectedString, 
            dataInput.birthdayYear.ToString());
    }

    public void UpdateSelectedBirthdayUI(string InMonth, string InDay, string InYear)
    {
        // Month and day text joined by one space.
        dataInput.labelSelectedBirthday.text = InMonth + " " + InDay;
    }

    string getRandEmail()
    {
        string ret = string.Empty;

        for (int i = 0; i < 10; i++)
            ret += (char)UnityEngine.Random.Range('a', 'z');

        return ret + "@mail.example";
    }

    /// <summary>
    /// Shows exactly one of the No, Yes and Loading marks for inState and records error. A No state
    /// or any error sets _ignoreNextResponse, so a reply still in flight is dropped;
    /// OnUserNameAvailable clears the flag and OnUserNameChanged resets it.
    /// </summary>
    public void SetUserNameState(UserNameState inState, UserNameError error)
    {
        SharedUtils.SetActiveUI(groupUsernameNo, inState == UserNameState.No);
        SharedUtils.SetActiveUI(groupUsernameYes, inState == UserNameState.Yes);
        SharedUtils.SetActiveUI(groupUsernameLoading, inState == UserNameState.Loading);
        _userNameError = error;

        if (inState == UserNameState.No || error != UserNameError.None)
        {
            _ignoreNextResponse = true;
        }

        UpdateUserNameError();
    }

    /// <summary>
    /// Shows the username error text if there is one. Otherwise it falls back to a stored password
    /// error, and closes the error group when neither has text. This method and SetPasswordState
    /// call each other at most once in a row: this one calls out only when no username error is
    /// set, and SetPasswordState calls back only when one is.
    /// </summary>
    void UpdateUserNameError()
    {
        string message = null;
        switch (_userNameError)
        {
            case UserNameError.None: break;
            case UserNameError.Taken: message = "3183"; break;
            case UserNameError.BadWord: message = "3181"; break;
            case UserNameError.Password: message = "19923"; break;
            // Length, Invalid, Server and any status value without a name here all share this
            // message key.
            default: message = "3181"; break;
        }
        if (message != null)
        {
            labelError.text = LocalizationChartData.GetString(message);
            ToggleErrorGroup(true);
        }
        else if (_passwordError != PasswordError.None)
        {
            SetPasswordState(false, _passwordError);
        }
        else
        {
            BtnClicked_CloseError();
        }
    }

    /// <summary>
    /// Stores the password error and shows its text. Length and None have no message, so they show
    /// the username error if one is set, or else close the error group.
    /// </summary>
    void SetPasswordState(bool inYes, PasswordError error)
    {
        _passwordError = error;

        string message = null;
        switch (error)
        {
            case PasswordError.ContainsUserName: message = "3180"; break;
            case PasswordError.UserNameContainsPassword: message = "19923"; break;
            case PasswordError.Invalid: message = "3568"; break;
            case PasswordError.None:
                break;
        }
        if (message != null)
        {
            labelError.text = LocalizationChartData.GetString(message);
            ToggleErrorGroup(true);
        }
        else if (_userNameError != UserNameError.None)
        {
            UpdateUserNameError();
        }
        else
        {
            BtnClicked_CloseError();
        }
    }

    /// <summary>
    /// Derives the birthday values from the dropdowns. The age dropdown gives an age, and dates are
    /// packed as month*100+day to compare with today. If today is 305 (month 3, day 5) and the
    /// birthday is 712, the birthday has not come yet this year, so age 10 gives the current year
    /// minus 11; a birthday of 204 gives minus 10.
    /// </summary>
    public void UpdateInputData()
    {
        dataInput.birthdayMonth = dataInput.dropDownBirthdayMonth.currentSelection;
        dataInput.birthdayDay = dataInput.dropDownBirthdayDay.currentSelection;

        //calculate age by date
        int ageYear = dataInput.dropDownAge.currentSelection;

        int nowMonth = DateTime.Today.Month * 100;
        int nowDay = DateTime.Today.Day;
        int nowDate = nowMonth + nowDay;

        int inMonth = dataInput.birthdayMonth * 100;
        int inDay = dataInput.birthdayDay;
        int inDate = inMonth + inDay;

        int yearOffset = ageYear;

        if (inDate > nowDate)
        {
            yearOffset += 1;
        }

        dataInput.birthdayYear = DateTime.Today.Year - yearOffset;

        // Radio values 2 and 3 map to 0 and 1; any other value leaves the previous gender in
        // place.
        if (dataInput.radioButtonGender.selectedRadioButton == 2)
        {
            dataInput.gender = 0;
        }
        else if (dataInput.radioButtonGender.selectedRadioButton == 3)
        {
            dataInput.gender = 1;
        }
    }

    public void BtnCLicked_GotoUsernamePassword()
    {
        sections.currentSection = Sections.ESections.UsernamePassword;
    }

    public void OnUserNameServerError()
    {
        // Treats a server failure as an unavailable name, which through SetUserNameState also sets
        // _ignoreNextResponse.
        SetUserNameState(UserNameState.No, UserNameError.Server);
    }

    public void HideSuggestions()
    {
        // Plays backwards the same tween group that ShowSuggestions plays forward.
        UIUtils.PlayTweenGroup(gameObject, 50, false);
        SharedUtils.SetActiveUI(groupToggleOnSuggestions, false);
        SharedUtils.SetActiveUI(groupSuggestions, false);
    }

    /// <summary>
    /// Fills one button per suggestion in order and hides the rest; null or empty input hides the
    /// whole panel. There must be no more suggestions than suggestionButtons entries, or the fill
    /// loop indexes past the array.
    /// </summary>
    void ShowSuggestions(string[] inSuggestions)
    {
        if (inSuggestions == null || inSuggestions.Length == 0)
            HideSuggestions();
        else
        {
            SharedUtils.SetActiveUI(groupToggleOnSuggestions, true);
            SharedUtils.SetActiveUI(groupSuggestions, true);
            UIUtils.PlayTweenGroup(gameObject, 50, true);

            int i = 0;
            if (inSuggestions != null && inSuggestions.Length > 0)
            {
                for (; i < inSuggestions.Length; i++)
                {
                    suggestionButtons[i].gameObject.SetActive(true);
                    suggestionButtons[i].label.text = inSuggestions[i];
                }
            }

            // i continues from the fill loop, so only the unused buttons are hidden.
            for (; i < suggestionButtons.Length; i++)
            {
                suggestionButtons[i].gameObject.SetActive(false);
            }
        }
    }
    #region Suggestion Buttons
    /// <summary>
    /// Parameterless handlers for buttons wired in the inspector, mapping to suggestion indices 0
    /// to 3.
    /// </summary>
    public void BtnClicked_Suggestion1()
    {
        BtnClicked_Suggestion(0);
    }
    public void BtnClicked_Suggestion2()
    {
        BtnClicked_Suggestion(1);
    }
    public void BtnClicked_Suggestion3()
    {
        BtnClicked_Suggestion(2);
    }
    public void BtnClicked_Suggestion4()
    {
        BtnClicked_Suggestion(3);
    }
    #endregion

    #region groupError
    public void BtnClicked_CloseError()
    {
        ToggleErrorGroup(false);
    }
    void ToggleErrorGroup(bool inShow)
    {
        SharedUtils.SetActiveUI(groupError, inShow);
    }
    #endregion

    public void OnSubmit_Username()
    {
        // Enter in the username field moves focus to the password field, unless a custom keyboard
        // is available.
        if (!KeyboardManager.CustomKeyboardAvailable)
        {
            UserNameInput.isSelected = false;
            PasswordInput.isSelected = true;
        }
    }
    public void OnSubmit_password()
    {
        PasswordConfirmInput.isSelected = true;
    }
    public void OnSubmit_PasswordConfirm()
    {
    }

    /// <summary>
    /// Marks the name as loading and restarts the countdown. Clearing lastCheckedUserName makes the
    /// next tick ask the server even if the name returns to an earlier value. A pending reply is
    /// for an older name, so _ignoreNextResponse copies _waitingForResponse. The password is
    /// rechecked because its rules compare against the username.
    /// </summary>
    public void OnUserNameChanged()
    {
        SetUserNameState(UserNameState.Loading, UserNameError.None);
        _sendLaTimer = _sendLaInterval;
        lastCheckedUserName = string.Empty;
        _ignoreNextResponse = _waitingForResponse;
        if (Password.Length > 0)
        {
            OnPasswordChanged();
        }
    }

    public void OnPasswordChanged()
    {
        CheckPassword();
    }

    /// <summary>
    /// Runs the local username checks, then requests availability if checkServer is set and the
    /// name changed since the last check. An empty name returns before the timer is rearmed, so
    /// MUpdate stops rechecking until the name is edited.
    /// </summary>
    public void CheckUserName(bool checkServer = true)
    {
        string inUserName = UserName;

        if (string.IsNullOrEmpty(inUserName))
        {
            return;
        }

        _sendLaTimer = _sendLaInterval;

        // A too-short name gets only the No mark, with no error text and no server request.
        if (inUserName.Length < SharedUtils.UserNameLengthMin && inUserName.Length > 0)
        {
            SharedUtils.SetActiveUI(groupUsernameNo, true);
            SharedUtils.SetActiveUI(groupUsernameLoading, false);
            SharedUtils.SetActiveUI(groupUsernameYes, false);
            return;
        }

        // Flagged only when the password is non-empty and not already marked invalid, so an
        // existing password error is not replaced.
        if (SharedUtils.CaseInsensitiveContains(inUserName, Password) && !string.IsNullOrEmpty(Password) && !groupPasswordNo.activeSelf)
        {
            SetPasswordState(false, PasswordError.UserNameContainsPassword);
        }

        if (checkServer && inUserName != lastCheckedUserName)
        {
            SetUserNameState(UserNameState.Loading, UserNameError.None);

            lastCheckedUserName = inUserName;
            RequestAvailability();
        }
    }

    /// <summary>
    /// Applies the password rules in order, and the first that fails sets the marks and the error:
    /// length, contains the username, contained in the username, then the bad-password list. Both
    /// containment tests ignore case and are skipped for an empty username. A passing password also
    /// rechecks the username.
    /// </summary>
    public void CheckPassword()
    {
        string inPassword = Password;

        if (string.IsNullOrEmpty(inPassword))
        {
            SharedUtils.SetActiveUI(groupPasswordNo, false);
            SharedUtils.SetActiveUI(groupPasswordYes, false);
            SetPasswordState(false, PasswordError.None);
        }
        else if (inPassword.Length < SharedUtils.PasswordLengthMin || inPassword.Length > SharedUtils.PasswordLengthMax)
        {
            SharedUtils.SetActiveUI(groupPasswordNo, true);
            SharedUtils.SetActiveUI(groupPasswordYes, false);
            SetPasswordState(false, PasswordError.Length);
        }
        else if (UserName != string.Empty && SharedUtils.CaseInsensitiveContains(inPassword, UserName))
        {
            SharedUtils.SetActiveUI(groupPasswordNo, true);
            SharedUtils.SetActiveUI(groupPasswordYes, false);
            SetPasswordState(false, PasswordError.ContainsUserName);
        }
        else if (UserName != string.Empty && SharedUtils.CaseInsensitiveContains(UserName, inPassword))
        {
            SharedUtils.SetActiveUI(groupPasswordNo, true);
            SharedUtils.SetActiveUI(groupPasswordYes, false);
            SetPasswordState(false, PasswordError.UserNameContainsPassword);
        }
        else if (CheckBadPassword())
        {
            SharedUtils.SetActiveUI(groupPasswordNo, true);
            SharedUtils.SetActiveUI(groupPasswordYes, false);
            SetPasswordState(false, PasswordError.Invalid);
        }
        else
        {
            SharedUtils.SetActiveUI(groupPasswordNo, false);
            SharedUtils.SetActiveUI(groupPasswordYes, true);
            SetPasswordState(true, PasswordError.None);
            CheckUserName(true);
        }

        // The confirm mark does not depend on which rule failed above. It needs a non-empty
        // confirmation equal to the password and within the length limits; an empty confirmation
        // shows neither mark.
        string passConfirm = PasswordConfirm;
        if (!string.IsNullOrEmpty(passConfirm) && passConfirm == inPassword && passConfirm.Length >= SharedUtils.PasswordLengthMin && passConfirm.Length < SharedUtils.PasswordLengthMax)
        {
            SharedUtils.SetActiveUI(groupPasswordConfirmNo, false);
            SharedUtils.SetActiveUI(groupPasswordConfirmYes, true);
        }
        else
        {
            if (string.IsNullOrEmpty(passConfirm))
            {
                SharedUtils.SetActiveUI(groupPasswordConfirmNo, false);
                SharedUtils.SetActiveUI(groupPasswordConfirmYes, false);
            }
            else
            {
                SharedUtils.SetActiveUI(groupPasswordConfirmNo, true);
                SharedUtils.SetActiveUI(groupPasswordConfirmYes, false);
            }
        }
    }

    /// <summary>
    /// Bad-password list, split on commas at first use and kept for the window's lifetime.
    /// </summary>
    string[] _invalidPasswords;

    bool CheckBadPassword()
    {
        if (_invalidPasswords == null)
        {
            string badPasswordString = GlobalChartData.GetStringWithDefID("19936", string.Empty);
            _invalidPasswords = badPasswordString.Split(',');
        }

        string password = Password;
        for (int i = 0; i < _invalidPasswords.Length; i++)
        {
            // Matches the whole password, ignoring case; a listed word inside a longer password
            // does not match.
            if (password.Equals(_invalidPasswords[i], StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Handles an availability reply. If _ignoreNextResponse is set, the reply is dropped and both
    /// flags are cleared. Otherwise an available name is marked Yes and suggestions are hidden. An
    /// unavailable name takes its error from the integer status and shows any suggestions the reply
    /// carries.
    /// </summary>
    void OnUserNameAvailable(IMessage inMsg)
    {
        if (_ignoreNextResponse)
        {
            _ignoreNextResponse = false;
            _waitingForResponse = false;
            return;
        }

        _waitingForResponse = false;

        var msg = (DictionaryMessage)inMsg;

        bool availability = (bool)msg["isUserNameAvailable"];
        if (availability)
        {
            SetUserNameState(UserNameState.Yes, UserNameError.None);
            HideSuggestions();
        }
        else
        {
            UserNameError error = (UserNameError)(int)msg["status"];
            SetUserNameState(UserNameState.No, error);

            string[] userNameSuggestions = (string[])msg["userNameSuggestions"];
            if (userNameSuggestions == null || userNameSuggestions.Length == 0)
            {
                HideSuggestions();
            }
            else
            {
                ShowSuggestions(userNameSuggestions);
            }
        }
    }

    /// <summary>
    /// Sends the request when the name differs from the last one handled or when the Loading mark
    /// is showing, and records the name as handled either way.
    /// </summary>
    void RequestAvailability()
    {
        if (lastUsernameChecked != UserName || groupUsernameLoading.activeInHierarchy)
        {
            _waitingForResponse = true;
            CreateAccountXtHandler.RequestUserNameAvailableToRegister(UserName);
            SetUserNameState(UserNameState.Loading, UserNameError.None);
        }
        lastUsernameChecked = UserName;
    }
}
