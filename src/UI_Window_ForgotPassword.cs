/*
 * Drives a password reset form whose user name and parent email are cleared on each opening.
 * MUpdate revalidates the email every frame, shows the OK or not-OK indicator, and enables the
 * submit button only for a valid email with a non-empty user name. Validation first converts the
 * domain to ASCII through DomainMapper, which flags failure in the shared invalid field, and then
 * matches parentEmailRegexString case-insensitively. Submitting sends the reset request and closes
 * the window.
 */
using UnityEngine;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Globalization;
using System;
using FENSANOR.NGUI;

public class UI_Window_ForgotPassword : UIWindow
{
    [SerializeField] private UIInputAJ UserNameInputAJ;
    [SerializeField] private UIInputAJ ParentEmailInputAJ;
    [SerializeField] private UIInput UserNameInput;
    [SerializeField] private UIInput ParentEmailInput;

    /// <summary>
    /// Both properties read and write the plain UIInput fields only.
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

    public string ParentEmail 
    {
        get 
        {
                return ParentEmailInput.value;  
        }
        set 
        {
            ParentEmailInput.value = value;
        }
    }

    public GameObject parentEmailOK;
    public GameObject parentEmailNotOK;
    public UIButton buttonForgot;
    private bool invalid = false;

    private string parentEmailRegexString = @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

    protected override void OnOpen ()
    {
        base.OnOpen ();

        UserName = string.Empty;
        ParentEmail = string.Empty;
    }

    protected override void OnClose ()
    {
        base.OnClose ();        
    }

    //===========================

    public void BtnClicked_Submit()
    {
        // Only checks that both fields are non-empty; the valid-email requirement comes from the
        // button state set in MUpdate.
        if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(ParentEmail))
        {
            NetworkManager.SendPasswordReset(UserName, ParentEmail);
            Close();
        }
    }

    //===========================

    public void OnSubmit_Username ()
    {

    }

    //===========================
    public override void MUpdate ()
    {
        base.MUpdate ();
        // An empty email hides both indicators, a non-empty invalid one shows not-OK, and a valid
        // one shows OK.
        bool isPEOK = IsValidEmail (ParentEmail);
        if (isPEOK)
        {
            SharedUtils.SetActiveUI (parentEmailOK, true);
            SharedUtils.SetActiveUI (parentEmailNotOK, false);
        }
        else if (!string.IsNullOrEmpty (ParentEmail))
        {
            SharedUtils.SetActiveUI (parentEmailOK, false);
            SharedUtils.SetActiveUI (parentEmailNotOK, true);
        } 
        else
        {
            SharedUtils.SetActiveUI (parentEmailOK, false);
            SharedUtils.SetActiveUI (parentEmailNotOK, false);
        }

        buttonForgot.isEnabled = isPEOK && !string.IsNullOrEmpty (UserName);
    }

    //===========================

    public bool IsValidEmail (string strIn)
    {
        // Reset before each check, because DomainMapper only ever sets it to true.
        invalid = false;
        if (String.IsNullOrEmpty (strIn))
        {
            return false;
        }

        try
        {
            // Use IdnMapping class to convert Unicode domain names.
            strIn = Regex.Replace (strIn, @"(@)(.+)$", this.DomainMapper, RegexOptions.None);
        }
        catch (Exception)
        {
            return false;
        }

        if (invalid)
        {
            return false;
        }

        // Return true if strIn is in valid e-mail format.
        try
        {
            return Regex.IsMatch (strIn, parentEmailRegexString, RegexOptions.IgnoreCase);
        }
        catch (Exception)
        {
            return false;
        }
    }

    //===========================

    private string DomainMapper (Match match)
    {
        IdnMapping idn = new IdnMapping ();
        // Group 2 is everything after the @; if IdnMapping rejects it, invalid is set and the
        // domain is returned unchanged.
        string domainName = match.Groups [2].Value;
        try
        {
            domainName = idn.GetAscii (domainName);
        }
        catch (ArgumentException)
        {
            invalid = true;
        }
        return match.Groups [1].Value + domainName;
    }

    //===========================
}
