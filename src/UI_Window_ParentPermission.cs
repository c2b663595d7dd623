/*
 * Popup that warns about account expiry and lets the user resend or change the parent email.
 * OnOpen fills the title, message, days-left count and current email from UserInfo.Me, and hides
 * the resend panel. While the popup is shown, MUpdate checks the typed email every frame and
 * enables the resend button only for an address that passes IsValidEmail. Resending a matching
 * address just asks the server to send again. A changed address is first sent as an update, and
 * UserInfo.Me is changed only after status 200.
 */
using UnityEngine;
using FENSANOR.NGUI;

public class UI_Window_ParentPermission : UIPopup
{
    #region Inspector References

	[SerializeField]
	private UIInputAJ inputEmailAJ;
	
	[SerializeField]
	private UIInput inputEmail;	// for PC

    // Labels

    public UILabel labelTitle;
    public UILabel labelDaysLeft;
    public UILabel labelMessage;
    public UILabel labelCurrentEmail;

    // Buttons

    public GameObject groupCloseButton;

    [Header("ResendWindow")]

    public GameObject groupEmailUpdateResend;
    public GameObject parentEmailOK;
    public GameObject parentEmailNotOK;
    public UIButton buttonResendEmail;

    // Components

    public UISprite spriteBG;

    #endregion
    
    #region private and protected members

	/// <summary>
	/// Every read and write checks KeyboardManager.CustomKeyboardAvailable, so it goes to the
	/// custom-keyboard input when that is true and to the PC input otherwise.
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
	
	//Messages
	private string _userName;

    /// <summary>
    /// Allows developers to test non-sensical email addresses or to opt to use a different browser to
    /// evaluate email addresses (via a regex)
    /// </summary>
    bool invalid = false;
    /// <summary>
    /// IsValidEmail matches this case-insensitively against the whole address, after DomainMapper
    /// has turned the domain into ASCII.
    /// </summary>
    string parentEmailRegexString = "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-\\w]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$";

    #endregion

    //--------------------------------------------------------------------------
    #region Window Functions
		
	public override void MUpdate()
	{
		base.MUpdate();

        //determine if currentname is appropriate
        if (IsValidEmail(Email))
        {
            SharedUtils.SetActiveUI(parentEmailOK, true);
            SharedUtils.SetActiveUI(parentEmailNotOK, false);

            // Resend can be pressed only while the typed address validates.
            buttonResendEmail.isEnabled = true;
        }
        else
        {

            // A non-empty invalid address shows the not-OK mark, while an empty one shows neither
            // mark; resend stays disabled in both cases.
            if (string.IsNullOrEmpty(Email) == false)
            {
                SharedUtils.SetActiveUI(parentEmailOK, false);
                SharedUtils.SetActiveUI(parentEmailNotOK, true);
            }
            else
            {
                SharedUtils.SetActiveUI(parentEmailOK, false);
                SharedUtils.SetActiveUI(parentEmailNotOK, false);
            }

            buttonResendEmail.isEnabled = false;
        }
	}
	
	protected override void OnOpen()
	{
		base.OnOpen();

        // Hiding the panel clears Email, so this call must come before Email is loaded from
        // UserInfo.Me, or the stored address would be wiped.
        ToggleEmailResendWindow(false);

        Email = UserInfo.Me.ParentEmail;

        labelDaysLeft.text = UserInfo.Me.AccountExpirationDaysLeft.ToString();

        // Examples: 0 or -2 days uses the expired strings and hides the count label; 1 day uses
        // the singular strings; 5 days formats "5" into the plural strings.
        if (UserInfo.Me.AccountExpirationDaysLeft <= 0)
        {
            labelTitle.text = LocalizationChartData.GetString("21031");
            labelMessage.text = LocalizationChartData.GetString("21020");

            SharedUtils.SetActiveUI(labelDaysLeft.gameObject, false);
        }
        else
        {
            if (UserInfo.Me.AccountExpirationDaysLeft == 1)
            {
                labelTitle.text = LocalizationChartData.Format("21028", UserInfo.Me.AccountExpirationDaysLeft.ToString());
                labelMessage.text = LocalizationChartData.GetString("21019") + " " + LocalizationChartData.GetString("20335") + ".";
            }
            else
            {
				labelTitle.text = LocalizationChartData.Format("21027", UserInfo.Me.AccountExpirationDaysLeft.ToString()); 
				labelMessage.text = LocalizationChartData.GetString("21019") + " " + LocalizationChartData.Format("20340", UserInfo.Me.AccountExpirationDaysLeft.ToString()) + ".";
            }

            SharedUtils.SetActiveUI(labelDaysLeft.gameObject, true);
        }

        labelCurrentEmail.text = UserInfo.Me.ParentEmail;
    }

    protected override void OnClose()
    {
        base.OnClose();

        ToggleEmailResendWindow(false);
    }

    #endregion

    //--------------------------------------------------------------------------
    #region Button Functions
    /// <summary>
    /// Resend Email Button
    /// </summary>
    public void BtnClicked_ResendEmail()
    {
        if (Email.Equals(UserInfo.Me.ParentEmail, System.StringComparison.CurrentCultureIgnoreCase))
        {
            // Resend Email
            NetworkManager.ResendParentEmail();

            WindowManager.ShowPopupNowOK(LocalizationChartData.GetString("21175"),
                string.Empty,
                (string button) => { Close(); }, null);
        }
        else
        {
            // Update the email and resend automatically
            string newEmail = Email;

            // The callback updates the local email only on status 200, before the shared response
            // handler shows the result.
            NetworkManager.UpdateParentEmail(newEmail, (int inStatusCode, string inBody) =>
            {
                if (inStatusCode == 200)
                {
                    UserInfo.Me.ParentEmail = newEmail;
                }
                OnUpdateParentEmailResponse(inStatusCode, inBody);
            });
        }
    }

    public void BtnClicked_OpenResendPanel()
    {
        ToggleEmailResendWindow(true);
    }

    public void BtnClicked_CloseResendPanel()
    {
        ToggleEmailResendWindow(false);
    }

    /// <summary>
    /// On status 200 the popup's OK button closes this window. Any other code shows an error and
    /// leaves the window open so the user can try again.
    /// </summary>
    private void OnUpdateParentEmailResponse(int inStatusCode, string inBody)
    {
        if (inStatusCode == 200)
        {
            WindowManager.ShowPopupNowOK(LocalizationChartData.GetString("21175"),
                string.Empty,
                (string button) => { Close(); }, null);
        }
        else
        {
            WindowManager.ShowPopupNowOK(LocalizationChartData.GetString("21551"), 
                string.Empty,
                null, null);
        }
    }

	/// <summary>
	/// Show/Hides the email / resend window
	/// </summary>
    private void ToggleEmailResendWindow(bool inBool)
    {
        // Showing the panel plays tween group 22 on this object. Hiding it clears Email, so the
        // panel reopens empty and MUpdate then disables resend.
        if (inBool == true)
        {
            UIUtils.PlayTweenGroup(gameObject, 22, true, true, -1f, false, -1f, -1f);
        }

        if (inBool == false)
        {
            Email = string.Empty;
        }

        SharedUtils.SetActiveUI(groupEmailUpdateResend, inBool);
    }
    #endregion

    //--------------------------------------------------------------------------
	#region Misc Window Functions
	
    public bool IsValidEmail(string strIn)
    {
        // The flag is reset here because DomainMapper sets it through this shared field during
        // Regex.Replace below.
        invalid = false;
        if (string.IsNullOrEmpty(strIn))
            return false;

        // Use IdnMapping class to convert Unicode domain names.
        try
        {
            // "(@)(.+)$" matches from the first "@" to the end of the string, and DomainMapper
            // rewrites that part. Any non-ASCII domain is converted to its ASCII form.
            strIn = System.Text.RegularExpressions.Regex.Replace(strIn, @"(@)(.+)$", this.DomainMapper, System.Text.RegularExpressions.RegexOptions.None);
        }
        catch (System.Exception)
        {
            return false;
        }

        // Set when IdnMapping rejected the domain. The address fails without ever reaching the
        // format pattern.
        if (invalid)
            return false;

        // Return true if strIn is in valid e-mail format.
        try
        {
            // A malformed pattern or other regex error gives false instead of an exception.
            return System.Text.RegularExpressions.Regex.IsMatch(strIn, parentEmailRegexString, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Group 1 is the "@" and group 2 the domain. It returns "@" plus the ASCII domain, or the
    /// unchanged domain with invalid set if GetAscii throws ArgumentException.
    /// </summary>
    private string DomainMapper(System.Text.RegularExpressions.Match match)
    {
        // IdnMapping class with default property values.
        System.Globalization.IdnMapping idn = new System.Globalization.IdnMapping();

        string domainName = match.Groups[2].Value;
        try
        {
            domainName = idn.GetAscii(domainName);
        }
        catch (System.ArgumentException)
        {
            invalid = true;
        }
        return match.Groups[1].Value + domainName;

    }
    #endregion
}
