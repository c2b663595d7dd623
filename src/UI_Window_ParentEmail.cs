using UnityEngine;

using FENSANOR.NGUI;

using System;
using System.Globalization;
using System.Text.RegularExpressions;

public class UI_Window_ParentEmail : UIWindow 
{
    #region INTERNAL garbage
    public static UI_Window_ParentEmail instance = null;

	
    #region Inspector Refs

	[SerializeField]
	private UIInput ParentEmailInput;

	[SerializeField]
	private UIInput ParentEmailConfirmInput;

    // Buttons
    public UIButton createAccountButton;

	//Only one of each of these can be active the other must be inactive 
	public GameObject parentEmailLoading;
	public GameObject parentEmailOK;
	public GameObject parentEmailNotOK;

	public GameObject parentConfEmailNotOK;
	public GameObject parentConfEmailOK;

    #endregion

    #region Private/protected members

    private bool requireParentEmail = false;
    // Objects we need references in code for

	public string ParentEmail
	{
		get { return ParentEmailInput.value; }
		set { ParentEmailInput.value = value; }
	}
	public string ParentEmailConfirm
	{
		get { return ParentEmailConfirmInput.value; }
		set { ParentEmailConfirmInput.value = value; }
	}

	public Action<string> OnParentEmailSubmit = null;	// hack

    /// <summary>
    /// Allows developers to test non-sensical email addresses or to opt to use a different browser to
    /// evaluate email addresses (via a regex)
    /// </summary>
    bool invalid = false;
    string parentEmailRegexString = "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-\\w]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$";
    #endregion

    #endregion

    #region Window Functions

    protected override void OnOpen()
	{
		base.OnOpen();
		
		//allow child windows to override this.
	}

	public override void MStart()
	{
		base.MStart();

		// A non-empty chart value replaces the built-in e-mail pattern; a null or empty value
		// keeps the default.
		string chartString = ChartDataObject<GlobalDef, GlobalChartData>.GetDefWithDefID("18138",true).stringValue;

		if (chartString != null && chartString != string.Empty)
		{
			parentEmailRegexString = chartString;
		}
		

        SharedUtils.SetActiveUI(parentEmailNotOK, false);
		SharedUtils.SetActiveUI(parentEmailLoading, false);
		SharedUtils.SetActiveUI(parentEmailOK, false);
		SharedUtils.SetActiveUI(parentConfEmailOK, false);
		// The confirm field starts in its "not OK" state until the first update sets the real
		// indicator states.
		SharedUtils.SetActiveUI(parentConfEmailNotOK, true);

	}

	public override void MOnEnable()
	{
		base.MOnEnable();
		// The static instance is set only while the window is enabled and is cleared on disable,
		// close and OnClose alike.
		instance = this;
        requireParentEmail = DebugChartData.GetBoolWithDefID("19542", true);

		if (!string.IsNullOrEmpty(ParentEmail))
		{
			// Existing values are copied into the labels so that refilled fields show the text
			// again when the window is re-enabled.
			ParentEmailInput.label.text = this.ParentEmail;
		}
		if (!string.IsNullOrEmpty(ParentEmailConfirm))
		{
			ParentEmailConfirmInput.label.text = this.ParentEmailConfirm;
		}
	}

	public override void MOnDisable()
	{
		base.MOnDisable();

		instance = null;
	}

	public override void MUpdate()
	{
		base.MUpdate();

		//determine if currentname is appropriate
		if (IsValidEmail(ParentEmail))
		{
			SharedUtils.SetActiveUI(parentEmailOK, true);
			SharedUtils.SetActiveUI(parentEmailNotOK, false);

			if (ParentEmailConfirm.ToLower() == ParentEmail.ToLower())
			{
				SharedUtils.SetActiveUI(parentConfEmailOK, true);
				SharedUtils.SetActiveUI(parentConfEmailNotOK, false);

				createAccountButton.isEnabled = true;
			}
			else
			{
                createAccountButton.isEnabled = false;
			}
		}
        else
        {
            if (string.IsNullOrEmpty(ParentEmail) == false)
            {
                SharedUtils.SetActiveUI(parentEmailOK, false);
                SharedUtils.SetActiveUI(parentEmailNotOK, true);
            }
            else
            {
                SharedUtils.SetActiveUI(parentEmailOK, false);
                SharedUtils.SetActiveUI(parentEmailNotOK, false);
            }

            // When parent e-mail is not required, an invalid address leaves the button in whatever
            // state it was last given.
            if (requireParentEmail == true)
			{
				createAccountButton.isEnabled = false;
			}
        }


		if (ParentEmailConfirm != ParentEmail)
		{
			SharedUtils.SetActiveUI(parentConfEmailOK, false);
			SharedUtils.SetActiveUI(parentConfEmailNotOK, true);
		}
		if (string.IsNullOrEmpty(ParentEmailConfirm))
		{
			SharedUtils.SetActiveUI(parentConfEmailOK, false);
			SharedUtils.SetActiveUI(parentConfEmailNotOK, false);
		}
	}

	protected override void OnClose() {
		base.OnClose();
		instance = null;
	}
	
	public override void Close(bool inForceClose, bool inAnimate)
	{
		base.Close(inForceClose, inAnimate);
		instance = null;
	}

    #endregion

    #region Misc Window Functions

	/// <summary>
	/// A button such as the back button was clicked (input name uses PascalCase)
	/// NOTE - NEW!!! Common name for all buttons that link to functions should be
	/// 'BtnClicked_Whatevername' - similar but different form than we used for scenes.
	/// This is a contract the button names have with scripts that map Clicked functions
	/// to Prefab buttons in teh editor.  This allows any and all game objects (buttons or
	/// otherwise) to select functions in the Event associated with a button; any script can
	/// include this script and get access to all functions within it.
	/// </summary>
    public void BtnClicked_Back()
    {
        Dbg.Log("parent email Back");

        Close();
		// Back reopens the username step of registration, so UI_Window_Account_Register.instance
		// must exist at this point.
		UI_Window_Account_Register.instance.createUserName.Open(false);
		UI_Window_Account_Register.instance.createUserName.sections.currentSection = UI_Window_CreateUsername.Sections.ESections.UsernamePassword;
    }

	/// <summary>
	/// A button such as the create account button was clicked (input name uses PascalCase)
	/// NOTE - NEW!!! Common name for all buttons that link to functions should be
	/// 'BtnClicked_Whatevername' - similar but different form than we used for scenes.
	/// This is a contract the button names have with scripts that map Clicked functions
	/// to Prefab buttons in teh editor.  This allows any and all game objects (buttons or
	/// otherwise) to select functions in the Event associated with a button; any script can
	/// include this script and get access to all functions within it.
	/// </summary>
	public void BtnClicked_CreateAccount()
	{
        Dbg.Log("Create Account! ");
		if (OnParentEmailSubmit != null)
		{
			if (AnalyticsManager.instance != null)
			{
				AnalyticsDef def = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17465", true);
				AnalyticsManager.instance.AJEvent(def, "parent email created");
			}

			// An address still flagged as not OK is sent as an empty string rather than as the bad
			// text.
			if (parentEmailNotOK.activeSelf == true)
			{
				ParentEmail = string.Empty;
			}

			// The callback receives the address before Close, and Close runs even when no callback
			// is set.
			OnParentEmailSubmit(ParentEmail);
		}

        Close();
	}

    public void OnSumbit_ParentEmail()
    {
        if (KeyboardManager.CustomKeyboardAvailable == false)
        {
            ParentEmailConfirmInput.isSelected = true;
        }
	}

	public void OnSubmit_ParentEmailConfirm()
	{

	}

    #endregion

    #region Email Validity Check


    public bool IsValidEmail(string strIn)
    {
        // The flag is reset on every call because DomainMapper only ever sets it to true.
        invalid = false;
        if (String.IsNullOrEmpty(strIn))
            return false;

        // Use IdnMapping class to convert Unicode domain names.
        try
        {
            // Everything after the first "@" is converted to its ASCII (punycode) form before the
            // pattern test, so Unicode domains can still match.
            strIn = Regex.Replace(strIn, @"(@)(.+)$", this.DomainMapper, RegexOptions.None);
        }
        catch (Exception)
        {
            return false;
        }

		if (invalid)
			return false;
		
        // Return true if strIn is in valid e-mail format.
        try
        {
            // A malformed chart-supplied pattern throws an exception here, which is treated as an
            // invalid address.
            return Regex.IsMatch(strIn, parentEmailRegexString, RegexOptions.IgnoreCase);
        }
        catch (Exception)
        {
            return false;
        }
    }

    private string DomainMapper(Match match)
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
            // A domain that IdnMapping rejects is marked through this field instead of throwing,
            // and the caller then returns false.
            invalid = true;
        }
        return match.Groups[1].Value + domainName;
    }

    #endregion

    #region Event Functions

	public void OnParentEmailChanged()
	{
	}

	public void OnParentEmailConfirmChanged()
	{
	}
	#endregion
}
