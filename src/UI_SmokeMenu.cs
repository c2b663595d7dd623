/*
 * A hidden developer menu. Four digit buttons append to _currentCode; CheckCode clears the entry
 * on any wrong digit and opens the login window when the full code from GlobalChartData matches.
 * Login sends credentials to NetworkManager.DeveloperLogin. A successful
 * "Network.OnDeveloperLogin" message turns on developer mode and the RC deploy state, then opens
 * the smoke window. Logging out turns developer mode off, which also clears the release candidate
 * token and sets the LIVE state.
 */
using FENSANOR;
using FENSANOR.NGUI;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_SmokeMenu : ManagedBehaviour {
    public UIWindow windowSmokeLogin;
    public UIWindow windowSmoke;
    public UIInput inputSmokeUsername;
    public UIInput inputSmokePassword;

    private string _enableCode = string.Empty;
    private string _currentCode;

    public GameObject groupSmokeOn;
    public GameObject groupSmokeOff;

    public GameObject groupDevModeOn;

    #region Methods

    /// <summary>
    /// Keeps no state of its own; it reads and writes the NetworkManager instance flag.
    /// </summary>
    private bool IsDevMode {
        get { return SingletonManagerBase<NetworkManager>.instance.isDeveloperMode; }
        set { SingletonManagerBase<NetworkManager>.instance.isDeveloperMode = value; }
    }

    private bool IsSmokeMode {
        // Smoke mode is on exactly when the deploy state is RC; setting it to false selects LIVE.
        get { return ( NetworkManager.ServerDeployState == ServerDeployState.RC ); }

        set {
            if ( value == true )
                NetworkManager.ServerDeployState = ServerDeployState.RC;
            else
                NetworkManager.ServerDeployState = ServerDeployState.LIVE;
        }
    }

    #endregion

    #region Base

    public override void MAwake() {
        base.MAwake();

        ClearCode();
        // The enable code is loaded once, at awake, by def ID.
        _enableCode = GlobalChartData.GetStringWithDefID( "20597" );
        MessageDispatcher.AddListener( "Network.OnDeveloperLogin", OnDeveloperLoginEvent );
    }

    public override void MOnEnable() {
        base.MOnEnable();
        groupSmokeOn.SetActiveUI( IsSmokeMode );
        groupSmokeOff.SetActiveUI( !IsSmokeMode );
    }

    public override void MUpdate() {
        base.MUpdate();
        groupDevModeOn.SetActiveUI( IsDevMode );
    }

    #endregion

    private void CheckCode() {
        Dbg.Log( "Current code = " + _currentCode );
        // Each entered character is compared with the code character at the same position. One
        // wrong digit clears the whole entry, the wrong digit included, so the sequence must start
        // again from the first digit.
        for ( int i = 0; i < _currentCode.Length; ++i ) {
            if ( _currentCode[i] != _enableCode[i] ) {
                ClearCode();
                break;
            }
        }

        // A full match opens the login window and clears the entry, so the next attempt starts
        // empty.
        if ( _currentCode == _enableCode ) {
            Dbg.Log( "Code correct!" );
            windowSmokeLogin.Open();
            ClearCode();
        }
    }

    public void ClearCode() {
        _currentCode = string.Empty;
    }

    private void OnDeveloperLoginEvent( IMessage inMsg ) {
        var dict = inMsg as DictionaryMessage;
        // Expects a DictionaryMessage with a bool "success"; a failed login changes nothing.
        var success = ( bool )dict[ "success" ];
        if ( success ) {
            // Developer mode is turned on first, then smoke mode sets the RC state and the
            // indicators, then the window opens.
            ToggleDevMode( true );
            ToggleSmokeMode( true );
            windowSmoke.Open();
        }
    }
    
    private void ToggleDevMode( bool enable ) {
        IsDevMode = enable;
        // Only disabling touches the network state: it clears the token and forces LIVE. Enabling
        // leaves the deploy state to ToggleSmokeMode.
        if ( !enable ) {
            NetworkManager.ReleaseCandidateToken = string.Empty;
            NetworkManager.ServerDeployState = ServerDeployState.LIVE;
        }
    }

    private void ToggleSmokeMode( bool enable ) {
        IsSmokeMode = enable;
        groupSmokeOn.SetActiveUI( IsSmokeMode );
        groupSmokeOff.SetActiveUI( !IsSmokeMode );
        // The HUD smoke label follows the requested value.
        UI_HUD.instance.labelSmokeMode.gameObject.SetActiveUI( enable );
    }

    public void BtnClicked_SmokeLogin() {
        // Both fields must be non-empty; otherwise the click does nothing.
        if ( string.IsNullOrEmpty( inputSmokeUsername.value ) || string.IsNullOrEmpty( inputSmokePassword.value ) ) {
            return;
        }       
        
        NetworkManager.DeveloperLogin( inputSmokeUsername.value, inputSmokePassword.value );
        // The inputs are cleared and the login window closed right after the request is sent,
        // before any result arrives.
        inputSmokeUsername.value = string.Empty;
        inputSmokePassword.value = string.Empty;
        windowSmokeLogin.Close();
    }

    public void BtnClicked_SmokeLogOut() {
        Dbg.Log( "BtnClicked_LogOutSmokeMenu" );
        windowSmoke.Close();
        // This sets the LIVE state, but the smoke on/off groups are refreshed only on the next
        // MOnEnable.
        ToggleDevMode( false );
    }

    public void BtnClicked_ToggleSmoke() {
        ToggleSmokeMode( !IsSmokeMode );
    }

    public void BtnClicked_SmokeEnable1() {
        // Every digit button appends its digit and then checks the code straight away.
        _currentCode += "1";
        CheckCode();
    }

    public void BtnClicked_SmokeEnable2() {
        _currentCode += "2";
        CheckCode();
    }

    public void BtnClicked_SmokeEnable3() {
        _currentCode += "3";
        CheckCode();
    }

    public void BtnClicked_SmokeEnable4() {
        _currentCode += "4";
        CheckCode();
    }

    public void BtnClicked_OpenSmokeMenu() {
        // Opens the smoke window directly, with no code check.
        windowSmoke.Open();
    }
}
