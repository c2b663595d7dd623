/*
 * A settings window that edits local copies of the user's preference flags and writes them back
 * only through BtnClicked_Close. MOnEnable reloads the volumes and copies the flags from
 * UserInfo.Me; the toggle buttons change only these fields. Each frame, MUpdate mirrors the fields
 * into paired on/off groups and pushes the slider values to the AudioManager. The den lock works
 * differently: its display is read from UserInfo every frame, and its buttons send a request
 * straight away. Log out goes through a yes/no popup.
 */
using FENSANOR;
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Settings : UIWindow {
    public UILabel labelWorld;

    [Header( "Scroll" )]
    public UIScrollView scrollView;

    [Header( "Username" )]
    public UILabel labelUsername;

    [Header( "Version" )]
    public UILabel labelVersion;

    [Header( "DenLock" )]
    public GameObject groupDenLocked;

    public GameObject groupDenUnlocked;
    /// <summary>
    /// Overwritten from UserInfo.Me.IsMyDenPrivate every frame, so a value set by a den lock button
    /// lasts at most until the next MUpdate.
    /// </summary>
    private bool _denLocked;

    [Header( "Doorbell" )]
    public GameObject groupDoorbellOn;

    /// <summary>
    /// Set to true in MStart and flipped by BtnClicked_ToggleDoorbell; SetUserVars does not copy it
    /// to or from UserInfo.
    /// </summary>
    private bool doorbell_isOn;

    [Header( "Sliders" )]
    public UISlider sliderMusic;

    public GameObject groupSliderMusicZero;

    public UISlider sliderFX;

    public GameObject groupSliderFXZero;

    [Header( "BuddyRequests" )]
    public GameObject groupBuddyRequestsOn;

    public GameObject groupBuddyRequestsOff;

    [Header( "GameInvites" )]
    public GameObject groupGameInvitesOn;

    public GameObject groupGameInvitesOff;

    [Header( "NameBadges" )]
    public UILabel labelBadgeSettingAvatarName;
    public UILabel labelBadgeSettingUsername;
    public GameObject groupBadgeSettingAvatarName;
    public GameObject groupBadgeSettingUserName;

    [Header("ChatBubbleUsername")]
    public GameObject groupUsernameOnChatBubblesOn;
    public GameObject groupUsernameOnChatBubblesOff;

    [Header( "FirstOpenWorld" )]
    public GameObject groupFirstOpenWorldOn;
    public GameObject groupFirstOpenWorldOff;
    private bool firstOpenWorld;

    [Header( "isguest" )]
    public GameObject groupManageAccount;
    public GameObject groupCreateAccount;

    [Header( "Other" )]
    public bool badgeIsUsername;
    public bool usernameOnChatBubbles;
    private bool receiveBuddyRequests;
    private bool receiveGameInvites;

    #region Base

    public override void MStart() {
        base.MStart();
        doorbell_isOn = true;
        // The label shows a localized prefix, a space and the version string from
        // GlobalSettingsManager.
        labelVersion.text = LocalizationChartData.GetString( "17916" ) + " " + SingletonManagerBase<GlobalSettingsManager>.instance.version;
    }

    public override void MOnEnable() {
        base.MOnEnable();
        // The sliders are reloaded on every enable, so they match the current volumes even if
        // those changed while the window was hidden.
        sliderFX.value = SingletonManagerBase<AudioManager>.instance.SoundVolume;
        sliderMusic.value = SingletonManagerBase<AudioManager>.instance.MusicVolume;
        // Reloading the flags on each enable discards staged changes from an earlier opening that
        // ended without BtnClicked_Close.
        SetUserVars( true );
        UpdateName();
    }

    protected override void OnOpen() {
        base.OnOpen();
        UI_HUD.instance.Loading( false );
    }

    /// <summary>
    /// true copies five flags from UserInfo.Me into the fields; false copies the same five back and
    /// then notifies listeners.
    /// </summary>
    private void SetUserVars( bool inSetLocal ) {
        if ( inSetLocal ) {
            badgeIsUsername = UserInfo.Me.BadgeIsUserName;
            receiveBuddyRequests = UserInfo.Me.AllowBuddyRequests;
            receiveGameInvites = UserInfo.Me.AllowGameInvites;
            usernameOnChatBubbles = UserInfo.Me.UserNameChatBubble;
            firstOpenWorld = UserInfo.Me.FirstOpenWorld;
        }
        else {
            UserInfo.Me.UserNameChatBubble = usernameOnChatBubbles;
            UserInfo.Me.BadgeIsUserName = badgeIsUsername;
            UserInfo.Me.AllowBuddyRequests = receiveBuddyRequests;
            UserInfo.Me.AllowGameInvites = receiveGameInvites;
            UserInfo.Me.FirstOpenWorld = firstOpenWorld;

            // The message is sent only after all five flags are written, so listeners read the new
            // values.
            MessageDispatcher.SendMessage( "OnBadgeSettingChange" );
        }
    }

    public override void MOnDisable() {
        base.MOnDisable();
        // Guarded because the AudioManager instance can be null when the window is disabled.
        if ( SingletonManagerBase<AudioManager>.instance != null ) {
            SingletonManagerBase<AudioManager>.instance.SoundVolume = sliderFX.value;
            SingletonManagerBase<AudioManager>.instance.MusicVolume = sliderMusic.value;
        }
        if ( UI_ChatHistory.instance != null ) {
            // Asks the chat history to refresh which name it shows, because the badge setting may
            // have just changed.
            UI_ChatHistory.instance.SetChatHistoryUsernameOrAvatarName();
        }
    }

    public override void MUpdate() {
        base.MUpdate();
        // The den lock display follows UserInfo, not the last button press.
        _denLocked = UserInfo.Me.IsMyDenPrivate;
        groupDenLocked.SetActiveUI( _denLocked );
        groupDenUnlocked.SetActiveUI( !_denLocked );

        groupBuddyRequestsOn.SetActiveUI( receiveBuddyRequests );
        groupBuddyRequestsOff.SetActiveUI( !receiveBuddyRequests );
        groupGameInvitesOn.SetActiveUI( receiveGameInvites );
        groupGameInvitesOff.SetActiveUI( !receiveGameInvites );

        groupUsernameOnChatBubblesOn.SetActiveUI( usernameOnChatBubbles );
        groupUsernameOnChatBubblesOff.SetActiveUI( !usernameOnChatBubbles );

        groupBadgeSettingAvatarName.SetActiveUI( !badgeIsUsername );
        groupBadgeSettingUserName.SetActiveUI( badgeIsUsername );

        groupFirstOpenWorldOn.SetActiveUI( firstOpenWorld );
        groupFirstOpenWorldOff.SetActiveUI( !firstOpenWorld );

        if ( SingletonManagerBase<AudioManager>.instance != null ) {
            // Volumes are written only when they differ, so dragging a slider changes the live
            // volume frame by frame.
            if ( SingletonManagerBase<AudioManager>.instance.MusicVolume != sliderMusic.value ) {
                SingletonManagerBase<AudioManager>.instance.MusicVolume = sliderMusic.value;
            }

            if ( SingletonManagerBase<AudioManager>.instance.SoundVolume != sliderFX.value ) {
                SingletonManagerBase<AudioManager>.instance.SoundVolume = sliderFX.value;
            }
        }

        // Guest users see only the create account group; all others see only manage account.
        groupManageAccount.SetActiveUI( !UserInfo.Me.IsGuest );
        groupCreateAccount.SetActiveUI( UserInfo.Me.IsGuest );
    }

    #endregion

    #region Buttons

    public void BtnClicked_World() {
    }

    public void BtnClicked_Close() {
        // The flags are written back before Close, so they are committed when the window closes
        // through this button.
        SetUserVars( false );
        Close();
    }

    public void BtnClicked_ToggleDoorbell() {
        doorbell_isOn = !doorbell_isOn;
    }

    public void BtnClicked_ToggleDenLockOn() {
        _denLocked = true;
        bool annouce = true;
        // Sends the request with announce set to true; the on-screen state changes only once
        // UserInfo.Me.IsMyDenPrivate reports it.
        DenXtHandler.RequestDenLockSet( _denLocked, annouce );
    }

    public void BtnClicked_ToggleDenLockOff() {
        _denLocked = false;
        bool annouce = true;
        DenXtHandler.RequestDenLockSet( _denLocked, annouce );
    }

    public void BtnClicked_ToggleBuddyRequestsOn() {
        receiveBuddyRequests = true;
    }

    public void BtnClicked_ToggleBuddyRequestsOff() {
        receiveBuddyRequests = false;
    }

    public void BtnClicked_ToggleGameInvitesOn() {
        receiveGameInvites = true;
    }

    public void BtnClicked_ToggleGameInvitesOff() {
        receiveGameInvites = false;
    }

    public void BtnClicked_ToggleUsernameOnChatBubblesOn() {
        usernameOnChatBubbles = true;
    }

    public void BtnClicked_ToggleUsernameOnChatBubblesOff() {
        usernameOnChatBubbles = false;
    }

    public void BtnClicked_FirstOpenWorldOn() {
        firstOpenWorld = true;
    }

    public void BtnClicked_FirstOpenWorldOff() {
        firstOpenWorld = false;
    }

    public void BtnClicked_LogOut() {
        // A yes/no popup built from localized strings; OnConfirmLogOut receives the pressed
        // button's name.
        WindowManager.QueuePopupYesNo(LocalizationChartData.GetString("17697"), string.Empty, OnConfirmLogOut, LocalizationChartData.GetString("17520"), LocalizationChartData.GetString("2561"));
    }

    private void OnConfirmLogOut(string inButton) {
        // Only "btn_yes" logs out; any other button name does nothing.
        if ( inButton == "btn_yes" ) {
            Close();
            // The window is closed first, then the core reset runs with no splash error.
            SharedUtils.CoreReset( SplashError.NONE );
        }
    }

    public void UpdateName() {
        labelUsername.text = UserInfo.Me.User.GetUserName( true );
        labelBadgeSettingUsername.text = UserInfo.Me.User.GetUserName( true );
        // The avatar-name badge label reads the local avatar's name, so Avatar_Local.instance must
        // exist when this runs.
        labelBadgeSettingAvatarName.text = Avatar_Local.instance.info.avName;
    }

    public void BtnClicked_Feedback() {
        // OpenBundledWindow is run as a coroutine on the SYBEVAN host, the same pattern used for
        // Help.
        SYBEVAN.instance.StartCoroutine( WindowManager.OpenBundledWindow( "UI_Window_Feedback" ) );
    }

    public void BtnClicked_Help() {
        SYBEVAN.instance.StartCoroutine( WindowManager.OpenBundledWindow( "UI_Window_Help" ) );
    }

    public void ToggleBadgeSettingUsernameOn() {
        badgeIsUsername = true;
    }

    public void ToggleBadgeSettingUsernameOff() {
        badgeIsUsername = false;
    }

    public void BtnClicked_ManageAccount() {
        // Opens the parent challenge in URL mode, passing this window as the caller.
        UI_Window_ParentChallenge.Open( UI_Window_ParentChallenge.EChallengeType.URL, this );
    }

    public void BtnClicked_CreateAccount() {
        WindowManager.OpenWindow( "UI_Window_Account_Register" );
    }
    
    public void OnMusicSliderValueChanged() {
        // The zero-volume group shows only when the slider is exactly 0.
        groupSliderMusicZero.SetActiveUI( sliderMusic.value == 0 );
    }
    
    public void OnFXSliderValueChanged() {
        groupSliderFXZero.SetActiveUI( sliderFX.value == 0 );
    }

    #endregion

}
