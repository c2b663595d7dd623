/*
 * Shows an upsell window whose title, message, focus labels, image and button target depend on an
 * ETYPE and a focus value. Setup is a coroutine: it shows the spinner, and SetImageDef picks the
 * image and focus texts. The type switch then sets the title, message and target window, and after
 * waiting for the end of the frame the image and visibility overrides are applied before the
 * spinner is hidden. Only CREATEACCOUNT and PARENTCHANGECHATTYPE are handled; for other types
 * SetImageDef logs an error and the switch leaves _windowToOpen as it was. The button closes every
 * window and opens the stored target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FENSANOR;

public class UI_Window_Upsell : FENSANOR.NGUI.UIWindow
{
    public enum ETYPE
    {
        CREATEACCOUNT,
        PARENTCHANGECHATTYPE,
        CHATDEGRADED,
        NEEDPARENTPERMISSION
    }

    public enum ECreateAccountFocus
    {
        GENERAL,
        JAGS,
        BUDDIES_TREASUREHUNTS,
        TRADING_SWITCHING,
        CHAT,
        GEMBONUS,
        JOURNAL
    }
    public ETYPE type;
    public ECreateAccountFocus createAccountFocus;

    public UILabel labelFocus1;
    public UILabel labelFocus2;
    public GameObject groupFocusLabels;
    public GameObject groupFocusChat;
    public UITexture texture;
    public GameObject groupLoading;
    public UILabel labelTitle;
    public UILabel labelButton;
    public UILabel labelButtonCreateFreeAccount;
    public UITexture textureButtonIcon;
    public UILabel labelMessage;

    /// <summary>
    /// Set only inside Setup's type switch, and read by BtnClicked.
    /// </summary>
    private string _windowToOpen;
    private ImageDef _imageDef;
    
    public GameObject groupMessage;

    /// <summary>
    /// CloseAll runs before OpenWindow, so the newly opened target is not among the windows it
    /// closes.
    /// </summary>
    public void BtnClicked()
    {
        Close();
        WindowManager.CloseAll();
        WindowManager.OpenWindow(_windowToOpen);
    }

    public void Loading(bool inBool)
    {
        SharedUtils.SetActiveUI(groupLoading, inBool);
    }

    /// <summary>
    /// Clears the image reference before asking SharedUtils to release assets.
    /// </summary>
    public override void MOnDisable()
    {
        base.MOnDisable();
        texture.mainTexture = null;
        SharedUtils.ClearAssets();
    }

    public IEnumerator Setup(ETYPE inType, ECreateAccountFocus inCreateAccountFocus)
    {
        Loading(true);

        // Assigned before SetImageDef because that method switches on this field rather than on a
        // parameter.
        createAccountFocus = inCreateAccountFocus;

        SetImageDef(inType);

        type = inType;

        switch (inType)
        {
            case ETYPE.CREATEACCOUNT:
                if (createAccountFocus == ECreateAccountFocus.GEMBONUS)
                {
                    labelMessage.text = LocalizationChartData.GetString("20921");
                    labelTitle.text = LocalizationChartData.GetString("20922");
                }
                else
                {
                    labelMessage.text = LocalizationChartData.GetString("20651");

                    labelTitle.text = LocalizationChartData.GetString("20645");
                }
                _windowToOpen = "UI_Window_Account_Register";
                // CREATEACCOUNT shows the create-free-account button label and hides the plain
                // one; PARENTCHANGECHATTYPE does the reverse.
                SharedUtils.SetActiveUI(labelButtonCreateFreeAccount.gameObject, true);
                SharedUtils.SetActiveUI(labelButton.gameObject, false);
                break;
            case ETYPE.PARENTCHANGECHATTYPE:
                labelTitle.text = LocalizationChartData.GetString("20640");

                labelMessage.text = LocalizationChartData.GetString("20652");

                _windowToOpen = "UI_Window_ParentChallenge";
                SharedUtils.SetActiveUI(groupFocusLabels, false);
                SharedUtils.SetActiveUI(labelButtonCreateFreeAccount.gameObject, false);
                SharedUtils.SetActiveUI(labelButton.gameObject, true);
                break;
        }

        // Everything after this waits until the end of the frame, so Setup only has an effect when
        // it is run with StartCoroutine.
        yield return new WaitForEndOfFrame();

        SharedUtils.SetIconUsingImageDef(_imageDef, texture);

        // The chat group is shown for the CHAT or JAGS focus, except in the parent-change type;
        // for example, CREATEACCOUNT with JAGS shows it, and PARENTCHANGECHATTYPE with CHAT hides
        // it.
        SharedUtils.SetActiveUI(groupFocusChat, (createAccountFocus == ECreateAccountFocus.CHAT || createAccountFocus == ECreateAccountFocus.JAGS) && inType != ETYPE.PARENTCHANGECHATTYPE);

        // JOURNAL overrides the title set by the switch, hides the message and focus labels, and
        // places the image at local position (0, -40, 0).
        if (createAccountFocus == ECreateAccountFocus.JOURNAL)
        {
            labelTitle.text = LocalizationChartData.GetString("20645");
            // Disable message and focus labels when selling journal access
            SharedUtils.SetActiveUI(groupMessage, false);
            SharedUtils.SetActiveUI(groupFocusLabels, false);
            texture.transform.localPosition = new Vector3(0, -40, 0);
        }

        // GENERAL hides the focus labels even though SetImageDef filled them in.
        if (createAccountFocus == ECreateAccountFocus.GENERAL)
        {
            SharedUtils.SetActiveUI(groupFocusLabels, false);
        }

		Loading(false);
    }

    /// <summary>
    /// Resets the image first, then picks one image and two focus strings per create-account focus.
    /// GENERAL and JOURNAL share everything, while JAGS and CHAT share their strings but use
    /// different images. PARENTCHANGECHATTYPE sets only the image.
    /// </summary>
    public void SetImageDef(ETYPE inType)
    {
        _imageDef = null;

        if (inType == ETYPE.CREATEACCOUNT)
        {
            switch (createAccountFocus)
            {
                case ECreateAccountFocus.GENERAL:
                case ECreateAccountFocus.JOURNAL:
                    _imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID("20642");
                    labelFocus1.text = LocalizationChartData.GetString("21039");
                    labelFocus2.text = LocalizationChartData.GetString("21037");
                    break;
                case ECreateAccountFocus.BUDDIES_TREASUREHUNTS:
                    _imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID("20647");
                    labelFocus1.text = LocalizationChartData.GetString("21041");
                    labelFocus2.text = LocalizationChartData.GetString("21032");
                    break;
                case ECreateAccountFocus.JAGS:
                    _imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID("20649");
                    labelFocus1.text = LocalizationChartData.GetString("21040");
                    labelFocus2.text = LocalizationChartData.GetString("21033");
                    break;
                case ECreateAccountFocus.CHAT:
                    _imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID("20650");
                    labelFocus1.text = LocalizationChartData.GetString("21040");
                    labelFocus2.text = LocalizationChartData.GetString("21033");
                    break;
                case ECreateAccountFocus.TRADING_SWITCHING:
                    _imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID("20648");
                    labelFocus1.text = LocalizationChartData.GetString("21038");
                    labelFocus2.text = LocalizationChartData.GetString("21045");
                    break;
                case ECreateAccountFocus.GEMBONUS:
                    _imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID("20923");
                    labelFocus1.text = LocalizationChartData.GetString("21044");
                    labelFocus2.text = LocalizationChartData.GetString("21043");
                    break;
            }
        }
        else if (inType == ETYPE.PARENTCHANGECHATTYPE)
        {
            _imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID("20643");
        }
        else
        {
            Dbg.LogError("Type not supported: " + inType);
        }
    }
}
