/*
 * Runs the account login window. On open it shows one of three layouts: the first-play choices, a
 * logged-in layout when a saved token exists, or a logged-out layout. Each frame it keeps the
 * login button and the 3D camera in step with the inputs. A login attempt adds OnNetworkLogin as
 * the "OnLogin" listener, sends a saved token or the typed name and password to NetworkManager,
 * and starts a 15-second Timeout coroutine. OnLogin stops that timer and then saves the login,
 * reports an error, or opens account creation. On success it waits for the "Network.ad" avatar
 * message and fades to the load screen, where OnLoadScreen joins AutoLoginRoomName or loads a
 * default level. Other windows use the static AutoLoginOnNextOpen and AutoLoginRoomName to request
 * an automatic login on the next open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FENSANOR;
using FENSANOR.NGUI;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_Window_Account_Login : UIWindow
{
	[SerializeField]
	GameObject InputGroup;
	[SerializeField]
	UIInputAJ UserNameInputAJ;
	[SerializeField]
	UIInputAJ PasswordInputAJ;
	[SerializeField]
	UIInput UserNameInput;
	[SerializeField]
	UIInput PasswordInput;
	[SerializeField]
	GameObject WaitGroup;
	[SerializeField]
	UILabel WaitLabel;
	
	public GameObject groupOnOff;
	public Camera camera3D;

	public GameObject groupLoggedIn;
	public GameObject groupLoggedInChild;
	public GameObject groupLoggedOut;
	public GameObject groupSavedData;
	public GameObject groupNoSavedData;
	public UILabel labelLoggedInAs;
	public UILabel labelLoggedInAs_NoSavedData;
	public GameObject groupCreateAccountButton;

	public Transform transformCurrentAvatar;
	public UIButton buttonLogin;
	/// <summary>
	/// Cached in MStart from buttonLogin. MonitorButton switches its style between GREEN and
	/// DISABLED to follow buttonLogin.isEnabled.
	/// </summary>
	UI_Btn_Master _buttonLoginMaster;

	public UIButton buttonNotMe;
	/// <summary>
	/// Loading sets groupLoading and groupNotLoading to opposite states. The Not-Me flow also shows
	/// groupLoading on its own while its popup is up.
	/// </summary>
	public GameObject groupLoading;
	public GameObject groupNotLoading;

	public GameObject groupFirstPlay;

	public UIButton buttonHelp;
	public UIButton buttonPlay;
	
	// Private
	bool _isCheckingVersion;
	
	/// <summary>
	/// MUpdate moves this to the local position of transformLoggedIn or transformLoggedOut,
	/// depending on which layout group is active.
	/// </summary>
	public Transform transform3DCamera;
	
	// Locations
	public Transform transformLoggedIn;
	public Transform transformLoggedOut;

	/// <summary>
	/// Copied from NetworkManager on every open that gets past the first-play branch. When it is
	/// not null, AttemptLogin logs in with the token instead of the typed fields. A token-expired
	/// reply, or Not Me, sets it back to null.
	/// </summary>
	string _savedToken = null;
	/// <summary>
	/// Only the very first open can jump to the first-play screen. Later opens with no saved name
	/// or token still go through the normal setup.
	/// </summary>
	bool _hasOpened;

	// Properties
	public string UserName
	{
		// Reads whichever of the two input pairs is switched on (KeyboardSwitcher), so the
		// custom-keyboard fields win when shown, also while the wait screen hides the form.
		get 
		{ 
			if (UserNameInputAJ.gameObject.activeSelf)
				return UserNameInputAJ.value;
			return UserNameInput.value; 
		}
		set 
		{
			if (UserNameInputAJ.gameObject.activeSelf)
				UserNameInputAJ.value = value;
			else
				UserNameInput.value = value; 
		}
	}
	public string Password
	{
		get 
		{ 
			if (PasswordInputAJ.gameObject.activeSelf)
				return PasswordInputAJ.value;
			return PasswordInput.value;
		}
		set 
		{
			if (PasswordInputAJ.gameObject.activeSelf)
				PasswordInputAJ.value = value;
			else
				PasswordInput.value = value;
		}
	}

	/// <summary>
	/// OnOpen reads this and resets it to false. When it was true, the open calls AttemptLogin
	/// instead of filling in the form.
	/// </summary>
	public static bool AutoLoginOnNextOpen { get; set; }
	/// <summary>
	/// OnLoadScreen uses this once and then clears it. A name starting with "den" loads a den
	/// level; any other name is requested as a buddy room.
	/// </summary>
	public static string AutoLoginRoomName { get; set; }

	/// <summary>
	/// Preview avatar created by SpawnAvatar and destroyed in OnClose.
	/// </summary>
	AvatarBase _spawnedAvatar;

	/// <summary>
	/// Applies the same length caps to both input pairs, so either keyboard path limits input the
	/// same way. Also caches the login button's UI_Btn_Master for MonitorButton.
	/// </summary>
	public override void MStart ()
	{
		base.MStart ();
		PasswordInput.characterLimit = SharedUtils.PasswordLengthMax;
		UserNameInput.characterLimit = SharedUtils.UserNameLengthMax;
		PasswordInputAJ.characterLimit = SharedUtils.PasswordLengthMax;
		UserNameInputAJ.characterLimit = SharedUtils.UserNameLengthMax;
		_buttonLoginMaster = buttonLogin.transform.GetComponent<UI_Btn_Master>();
	}
						
	protected override void OnOpen()
	{
		base.OnOpen();
	
		// The old value is captured before the flag is set, so only the first open sees false.
		bool wasHasOpened = _hasOpened;
		_hasOpened = true;
		
		camera3D.enabled = true;

		//if there is no saved userName or token show the no name logged in
		if (wasHasOpened == false && NetworkManager.GetSavedUserName() == null && NetworkManager.GetSavedToken() == null)
		{
			// First open with neither a saved name nor a token: hide the wait screen, lift the
			// load screen and show the first-play choices. All other setup is skipped.
			StopWaiting();
			LevelManager.FadeInFromLoadScreen();
			GotoFirstPlay();
			return;
		}

		//if we did and clear auto login for future logins
		bool isAutoLogin = AutoLoginOnNextOpen;
		// Cleared at once so one request triggers only one automatic attempt, even if that attempt
		// fails.
		AutoLoginOnNextOpen = false;
		
		//get local save data
		string userName = NetworkManager.GetSavedUserName();
		// Kept in the field so AttemptLogin and the token-expired handler can tell whether a token
		// login was made.
		_savedToken = NetworkManager.GetSavedToken();
		//is it marketing event?
	
		MarketingEvent(userName);

		// A null or empty token shows the logged-out layout. A token shows the logged-in layout
		// and registers for notifications.
		if (string.IsNullOrEmpty(_savedToken))
		{
			SharedUtils.SetActiveUI(groupLoggedIn, false);
			SharedUtils.SetActiveUI(groupLoggedOut, true);
		}
		else
		{
			NotificationManager.RegisterForNotifications();
			SharedUtils.SetActiveUI(groupLoggedIn, true);
			SharedUtils.SetActiveUI(groupLoggedOut, false);
		}

		// The auto-login path goes straight to AttemptLogin. The name field, labels and avatar
		// preview are not refreshed on this path.
		if (isAutoLogin)
		{
			AttemptLogin();
		}
		else
		{		
			// Manual path: clear UserInfo, hide the wait screen and fade in, then put the saved
			// name into whichever name field is active.
			UserInfo.Clear();
		
			StopWaiting();
			LevelManager.FadeInFromLoadScreen();
	
			UserName = userName;
			//if a saved username exists show it in the "logged in as" texts
			if (string.IsNullOrEmpty(userName) == false)
			{
				// A saved name containing "-" shows a localized string instead of the name. For
				// example, "ab-12" never appears in either label.
				bool eventServerUserName = userName.Contains ("-");
				labelLoggedInAs.text = eventServerUserName ? LocalizationChartData.GetString ("20970") : userName;
				labelLoggedInAs_NoSavedData.text = labelLoggedInAs.text;
			}

			// "last-avatar" holds a Base64 avatar string. When present, the avatar and its
			// accessories are decoded and spawned as a preview.
			string avatarString = LocalSaveManager.GetString("last-avatar");

			if (string.IsNullOrEmpty(avatarString) == false)
			{
				List<AvatarAccessoryInfo> accessories = null;
				AvatarInfo avInfo = AvatarInfo.FromBase64String( avatarString, out accessories );
				SYBEVAN.instance.StartCoroutine( SpawnAvatar( avInfo, accessories ) );
			}

			// HasKey, not the string check above, picks the saved or no-saved layout. A key
			// holding an empty string therefore shows the saved layout with no preview.
			bool hasExistingAvatar = LocalSaveManager.HasKey("last-avatar");
			
			if (hasExistingAvatar && SingletonManagerBase<PlatformManager>.instance.IsPhone())
			{
				// On phones with saved data, the label moves to a fixed local offset.
				labelLoggedInAs.transform.localPosition = new Vector3 (25f, 50f, 0);
			}

			SharedUtils.SetActiveUI(groupSavedData, hasExistingAvatar);
			SharedUtils.SetActiveUI(groupNoSavedData, !hasExistingAvatar);

			JagXtHandler.ResetMessagedPlayers();
		}
	}

	protected override void OnOpenComplete()
	{
		base.OnOpenComplete();
	}

	/// <summary>
	/// Destroys the preview avatar so the next open spawns a fresh one.
	/// </summary>
	protected override void OnClose ()
	{
		base.OnClose ();

		if (_spawnedAvatar)
			Destroy(_spawnedAvatar.gameObject);
	}

	protected override void OnCloseComplete()
	{
		base.OnCloseComplete();
		// Play is turned off on close. In this class only the creation callback in SpawnAvatar
		// turns it back on.
		buttonPlay.isEnabled = false;
	}

	// Methods
	IEnumerator SpawnAvatar( AvatarInfo inAvInfo, List<AvatarAccessoryInfo> inAccessories )
	{
		// Creates the avatar right away, then parents it under transformCurrentAvatar with the
		// same layer and an identity local transform so the 3D camera renders it in place. The
		// callback enables Play once creation reports back. The coroutine never waits, so it
		// finishes in the frame it starts.
		_spawnedAvatar = AvatarManager.CreateAvatarNow( "22087", inAvInfo, Vector3.zero, Quaternion.identity, 
			delegate(AvatarInfo avatarBase){
				buttonPlay.isEnabled = true; 
				return;
			});

		_spawnedAvatar.transform.SetLayer( transformCurrentAvatar.gameObject.layer );
		_spawnedAvatar.transform.parent = transformCurrentAvatar;
		_spawnedAvatar.transform.localPosition = SharedUtils.Zero;
		_spawnedAvatar.transform.localRotation = SharedUtils.Identity;
		_spawnedAvatar.transform.localScale = SharedUtils.One;

		// Accessories decoded from the saved string override the avatar's own.
		_spawnedAvatar.overrideAccessories = inAccessories;
		
		yield break;
	}
	
	void OpenAvatarCreateWindow()
	{
		UI_Window_AvatarCreate create = WindowManager.OpenWindow("UI_Window_AvatarCreate") as UI_Window_AvatarCreate;
		if (create != null) 
			create.SetCreateAccountMode();
	}
	
	/// <summary>
	/// A saved name containing "eventjammer" hides the Not-Me button and the create-account button.
	/// A null or empty name does nothing.
	/// </summary>
	void MarketingEvent(string inUserName)
	{
		if (string.IsNullOrEmpty(inUserName))
			return;
		bool isMarketingEvent = inUserName.Contains("eventjammer");
		
		if (isMarketingEvent)
		{
			SharedUtils.SetActiveUI(buttonNotMe.gameObject, false);
			SharedUtils.SetActiveUI(groupCreateAccountButton, false);
		}
	}

	public override void MUpdate ()
	{
		base.MUpdate ();

		if(Event.current != null && Event.current.isKey)
		{
			Dbg.LogError("Current Event: " + Event.current.ToString());
		}

		// Login is enabled only when the name reaches UserNameLengthMin and the password has at
		// least 3 characters. For example, a 2-character password keeps the button off whatever
		// the name is.
		bool lengthIsOK = (UserName.Length >= SharedUtils.UserNameLengthMin);
		bool passwordIsOK = (Password.Length >= 3);

		buttonLogin.isEnabled = lengthIsOK && passwordIsOK;
		MonitorButton();

		//switch 3D camera according to scene
		if (groupLoggedIn.activeSelf)
		{
			// In the logged-in layout, saved data puts the camera at transformLoggedIn and no
			// saved data puts it at transformLoggedOut. The position is written only when it
			// differs.
			if (groupSavedData.activeSelf && transform3DCamera.localPosition != transformLoggedIn.localPosition)
			{
				transform3DCamera.localPosition = transformLoggedIn.localPosition;			
			}
			
			if (groupNoSavedData.activeSelf && transform3DCamera.localPosition != transformLoggedOut.localPosition)
			{
				transform3DCamera.localPosition = transformLoggedOut.localPosition;
			}
		}
		else if (groupLoggedOut.activeSelf)
		{
			// The logged-out layout always uses the logged-out position.
			if (transform3DCamera.localPosition != transformLoggedOut.localPosition)
			{
				transform3DCamera.localPosition = transformLoggedOut.localPosition;
			}
		}
	}

	/// <summary>
	/// Changes the style only when it disagrees with the button state, so SetType is not called
	/// every frame.
	/// </summary>
	private void MonitorButton()
	{
		
		if (buttonLogin != null && _buttonLoginMaster != null)
		{
			if (buttonLogin.isEnabled && _buttonLoginMaster.type == UI_Btn_Master.EType.DISABLED)
			{
				_buttonLoginMaster.SetType(UI_Btn_Master.EType.GREEN);
			}
			else if (!buttonLogin.isEnabled && _buttonLoginMaster.type != UI_Btn_Master.EType.DISABLED)
			{
				_buttonLoginMaster.SetType(UI_Btn_Master.EType.DISABLED);
			}
		}
		
	}
	
	// Login
	// Wait
	public void Wait(string inMessage)
	{
		// Loading hides the form and shows the loading group before the message is set.
		Loading(true);
		WaitLabel.text = inMessage;
	}
	// Stop Waiting
	public void StopWaiting()
	{
		Loading(false);
	}

	/// <summary>
	/// Reads loginObj only on success. The listener is removed before OnLogin runs, so each attempt
	/// handles a single reply and the next attempt adds the listener again.
	/// </summary>
	void OnNetworkLogin(IMessage inMsg) 
	{
		DictionaryMessage data = inMsg as DictionaryMessage;
		LoginStatus status = (LoginStatus)data["status"];
		LoginObj loginObj = null;
		if (status == LoginStatus.Success)
		{
			loginObj = (LoginObj)data["loginObj"];
		}
		
		MessageDispatcher.RemoveListener("OnLogin", OnNetworkLogin);

		OnLogin(status, loginObj);
	}

	void OnLogin(LoginStatus status, LoginObj loginObj = null, string message = "")
	{
		Dbg.Log("**** login status="+status);
		// Stopping the pending Timeout keeps its 15-second check from showing a connection error
		// after a reply has already arrived.
		if (_timeout != null)
		{
			SYBEVAN.instance.StopCoroutine( _timeout );
			_timeout = null;
		}
		if (status == LoginStatus.Success)
		{
			// On success the login is saved and the window closes. Accounts flagged NeedsFastPass
			// go to account creation. All others wait for "Network.ad", which OnAvatarData
			// handles.
			NetworkManager.SaveLoginInfo();
			Close();
			if (UserInfo.Me.NeedsFastPass)
			{
				Close ();
				UI_Window_AvatarCreate create = WindowManager.OpenWindow("UI_Window_AvatarCreate") as UI_Window_AvatarCreate;
				create.SetCreateAccountMode();
			}
			else
			{
				MessageDispatcher.AddListener("Network.ad", OnAvatarData);
			}
		}
		else
		{
			StopWaiting();
			
			string error = string.Empty;
			
			// We tried to use a token, but it failed.  
			if( status == LoginStatus.Error_TokenExpired
			   && _savedToken != null )
			{
				// Only when a saved token was used. After OK, the saved token is cleared. The name
				// field is emptied when there is no saved name or it contains "-". The password is
				// cleared and focused, and the layout switches to logged-out so the next attempt
				// uses typed credentials.
				WindowManager.QueuePopupOK(LocalizationChartData.GetString("18079"), string.Empty,
				                           delegate(string btn) {
					StopWaiting();
					
					NetworkManager.ClearSavedToken();
					if (NetworkManager.GetSavedUserName() == null ||
					    NetworkManager.GetSavedUserName().Contains("-"))
					{
						UserName = string.Empty;
					}
					Password = string.Empty;
					
					UICamera.selectedObject = PasswordInput.gameObject;
					_savedToken = null;
					SharedUtils.SetActiveUI(groupLoggedIn, false);
					SharedUtils.SetActiveUI(groupLoggedOut, true);
				});
			}
			else if (status == LoginStatus.Error_AccountExpired)
			{
				// An expired account opens the parent-permission window with no error popup.
				WindowManager.OpenWindow("UI_Window_ParentPermission");
			}
			else
			{
				// Each remaining status maps to its own localized message. Any status not listed
				// gets a default message.
				switch(status)
				{
				case LoginStatus.Error_Invalid:
					error = LocalizationChartData.GetString("2667");
					break;
					
				case LoginStatus.Error_InUse:
					error = LocalizationChartData.GetString("2661");
					break;
					
				case LoginStatus.Error_AccountMaintenance:
					error = LocalizationChartData.GetString("2662");
					break;
					
				case LoginStatus.Error_ServerMaintenance:
					// Server maintenance shows its own popup and starts CheckVersion, so it skips
					// the shared popup below.
					WindowManager.QueuePopupOK( LocalizationChartData.GetString("2663"), string.Empty, null);
					SYBEVAN.instance.StartCoroutine(CheckVersion());
					break;
					
				case LoginStatus.Error_Suspended:
					error = LocalizationChartData.GetString("2665");
					break;
					
				case LoginStatus.Error_Connection:
					error = LocalizationChartData.GetString("2670");
					break;
					
				case LoginStatus.Error_ClientVersionMismatch:
					error = LocalizationChartData.GetString("21017");
					break;
					
				case LoginStatus.Error_AccountDisabled:
					error = LocalizationChartData.GetString("21254");					
					break;

				default:
					error = LocalizationChartData.GetString("2666");
					break;
					
				}
				if (status != LoginStatus.Error_ServerMaintenance)
					WindowManager.QueuePopupOK(error, string.Empty, OnPopupClosed_OpenLoginWindow);
			}
		}
	}
	
	IEnumerator CheckVersion()
	{
		// Only one check runs at a time; another maintenance reply during a check returns at once.
		if (_isCheckingVersion)
		{
			yield break;
		}
		_isCheckingVersion = true;
		
		// The global chart is downloaded, reloaded and initialised before the comparison, so the
		// required version comes from fresh data.
		yield return StartCoroutine(ChartDataManager.instance.globalChartData.DownloadCSVChartRunTime());
		SingletonManagerBase<ChartDataManager>.instance.globalChartData.ReloadCSVChart();
		yield return StartCoroutine(ChartDataManager.instance.globalChartData.Init());
		
		// No reset happens until the maintenance popup is no longer open or opening.
		UIWindow maintenanceWindow = WindowManager.GetWindow("UI_Popup_MaintenanceMode");
		if (maintenanceWindow != null)
		{
			while(maintenanceWindow.IsOpen || maintenanceWindow.IsOpening)
			{
				yield return null;
			}
		}
		
		string currentVersion = SingletonManagerBase<GlobalSettingsManager>.instance.version;
	
		// A missing def resets with NO_INTERNET. Any difference from the client version resets
		// with WRONG_VERSION. The string comparison is exact, so "1.2" and "1.2.0" differ.
		GlobalDef def = GlobalChartData.GetDefWithDefID ("17379", true);
		
		if(def == null)
		{
			Dbg.LogError("Can't find GlobalDefDefines.REQUIREDVERSION");
			SharedUtils.CoreReset(SplashError.NO_INTERNET);
			yield break;
		}
	
		string storeVersion = def.stringValue;
	
		if (currentVersion != storeVersion)
		{
			Dbg.LogError("Client version " + currentVersion + " doesn't match global chart version " + storeVersion);
			SharedUtils.CoreReset(SplashError.WRONG_VERSION);
			yield break;
		}
		
		_isCheckingVersion = false;
	}

	public void AttemptLogin()
	{
		// Already logged in: no network call is made. The window fades to the load screen, then
		// closes and continues through OnLoadScreen.
		if (NetworkManager.IsLoggedIn)
		{
			LevelManager.FadeToLoadScreen(delegate{
				Close ();
				OnLoadScreen ();
			});

		}
		else 
		{
			// The cast drops fractions of a second. For example, with a chart value of 60, a
			// maintenance 59.9 s ago gives 59 and shows the popup. With the default of 0, only the
			// first second afterwards blocks login.
			if ((int)(System.DateTime.Now - SingletonManagerBase<NetworkManager>.instance.LastMaintenanceMode).TotalSeconds <= GlobalChartData.GetIntWithDefID( "20352", 0 ))
			{
				//within the configured number of seconds of the last maintenance mode, 
				//show the maintenance popup again instead of logging in

				WindowManager.QueuePopupOK( LocalizationChartData.GetString("2663"), string.Empty, null);
			}
			else
			{
				Wait(LocalizationChartData.GetString("2671"));
			
				// The listener is added before the request so a fast reply is not missed.
				MessageDispatcher.AddListener("OnLogin", OnNetworkLogin);
			
				// A saved token takes priority over the typed fields and logs in under the saved
				// name.
				if (_savedToken != null)
				{
					NetworkManager.LoginWithGameAuthToken(NetworkManager.GetSavedUserName(), _savedToken);				
				}
				else
				{
					// Returns before the timeout starts, so the wait and the listener are undone here.
					if ((UserName.Length == 0) || (Password.Length == 0))
					{
						MessageDispatcher.RemoveListener("OnLogin", OnNetworkLogin);
						StopWaiting();
						WindowManager.QueuePopupOK(LocalizationChartData.GetString("2667"), string.Empty, OnPopupClosed_NoInput); // login_error_invalid
						return;
					}
				
					NetworkManager.Login(UserName, Password);
				}
			}

			// Stored so OnLogin can stop it when a reply arrives.
			_timeout = SYBEVAN.instance.StartCoroutine(Timeout());
		}
	}

	/// <summary>
	/// Either outcome removes both room-join listeners, so only the first reply is acted on.
	/// </summary>
	void OnJoinRoomFromAutoRoomJoin(IMessage inMsg)
	{
		MessageDispatcher.RemoveListener("Network.rj", OnJoinRoomFromAutoRoomJoin);
		MessageDispatcher.RemoveListener("Network.rj.error", OnJoinRoomErrorFromAutoRoomJoin);
	}
	
	void OnJoinRoomErrorFromAutoRoomJoin(IMessage inMsg)
	{
		MessageDispatcher.RemoveListener("Network.rj", OnJoinRoomFromAutoRoomJoin);
		MessageDispatcher.RemoveListener("Network.rj.error", OnJoinRoomErrorFromAutoRoomJoin);
		
		SYBEVAN.instance.StartCoroutine(CoroutineToWaitForPopupForFailedAutoRoomJoin());
	}
	
	/// <summary>
	/// Checks once per frame until a UI_Popup_OK window exists, then attaches
	/// OnCloseAutoRoomJoinErrorPopup to its confirm event.
	/// </summary>
	IEnumerator CoroutineToWaitForPopupForFailedAutoRoomJoin()
	{
		UIPopup okPopup = null;

		while(okPopup == null)
		{
			okPopup = WindowManager.GetWindow("UI_Popup_OK") as UIPopup;
		
			if (okPopup == null)
			{
				yield return null;
			}
		}

		okPopup.OnConfirmEvent += OnCloseAutoRoomJoinErrorPopup;
	}
	
	/// <summary>
	/// Detaches itself, sets the game language from the account, then fades out, logs out and does
	/// a core reset with no error.
	/// </summary>
	void OnCloseAutoRoomJoinErrorPopup(string button)
	{
		UIPopup okPopup = WindowManager.GetWindow("UI_Popup_OK") as UIPopup;
	
		if (okPopup != null)
		{
			okPopup.OnConfirmEvent -= OnCloseAutoRoomJoinErrorPopup;
		}

		SingletonManagerBase<GlobalSettingsManager>.instance.language = LocalizationChartData.LanguageIdToSystemLanguage(UserInfo.Me.AccountLanguageId);
		LevelManager.FadeToLoadScreen(delegate{
			NetworkManager.Logout(false);
			SharedUtils.CoreReset(SplashError.NONE);
		});
	}
	
	/// <summary>
	/// Closing an error popup only hides the wait screen, leaving the form ready for another try.
	/// </summary>
	void OnPopupClosed_OpenLoginWindow (string button)
	{
		StopWaiting();
	}
	
	/// <summary>
	/// Focuses the username field if it is empty, otherwise the password field. The input pair used
	/// depends on whether the custom keyboard is available.
	/// </summary>
	void OnPopupClosed_NoInput(string button)
	{
		if (KeyboardManager.CustomKeyboardAvailable)
		{
			UICamera.selectedObject = UserName.Length == 0 ? UserNameInputAJ.gameObject : PasswordInputAJ.gameObject;
		}
		else
		{
			UICamera.selectedObject = UserName.Length == 0 ? UserNameInput.gameObject : PasswordInput.gameObject;
		}
	}

	public void OnSubmit_UserName()
	{

	}
	
	public void OnSubmit_Password()
	{
		AttemptLogin();
	}
	
	public void BtnClicked_LogIn()
	{
		AttemptLogin();
	}
	
	/// <summary>
	/// A saved name containing "-" asks a yes/no question first. Only "btn_yes" goes on to
	/// GoToCreate.
	/// </summary>
	public void BtnClicked_CreateAccount()
	{
		string savedUserName = NetworkManager.GetSavedUserName();
		if (!String.IsNullOrEmpty(savedUserName) &&
		    savedUserName.Contains("-"))
		{
			WindowManager.QueuePopupYesNo(LocalizationChartData.GetString("21025"), string.Empty,
			delegate(string button) {
				if (button == "btn_yes")
				{
					GoToCreate();
				}
			},
			LocalizationChartData.GetString("2594"),
			LocalizationChartData.GetString("2561"));
		}
		else
		{
			GoToCreate();
		}
	}

	void GoToCreate()
	{
		Close();

		UI_Window_AvatarCreate create = WindowManager.OpenWindow("UI_Window_AvatarCreate") as UI_Window_AvatarCreate;
		create.SetCreateAccountMode();
	}
	
	// Skip Button
	public void BtnClicked_Skip()
	{
		// Uses the same listener and wait screen as a real login, but the request goes to
		// LoginToFakeServer.
		MessageDispatcher.AddListener ("OnLogin", OnNetworkLogin);
		Wait(LocalizationChartData.GetString("2671"));
		NetworkManager.LoginToFakeServer();
	}

	public void BtnCLicked_Log()
	{
	}

	public void BtnClicked_PlayNow()
	{
		AttemptLogin();
	}

	/// <summary>
	/// The loading group stays visible while the popup is up. OnConfirmNotMe hides it on either
	/// answer.
	/// </summary>
	public void BtnClicked_NotMe()
	{
		SharedUtils.SetActiveUI(groupLoading, true);
		
		WindowManager.QueuePopupYesNo(LocalizationChartData.GetString("17697"), string.Empty,
		                              OnConfirmNotMe,
		                              LocalizationChartData.GetString("17520"), 
		                              LocalizationChartData.GetString("2561"));
	}

	void OnConfirmNotMe(string inButton)
	{
		if (inButton == "btn_yes")
		{
			string savedUserName = NetworkManager.GetSavedUserName();
			bool eventServerLogin = false;
			if (savedUserName != null)
			{
				eventServerLogin = savedUserName.Contains ("-");
			}
				
			// A saved name containing "-" needs a second yes before anything is cleared. The
			// loading group is hidden right after the first yes, without waiting for the second
			// answer.
			if (eventServerLogin)
			{	
				WindowManager.QueuePopupYesNo(LocalizationChartData.GetString("21025"), string.Empty,
				delegate(string button) {
					if (button == "btn_yes")
					{
						ClearLoginInfo();
					}
				},
				LocalizationChartData.GetString("2594"),
				LocalizationChartData.GetString("2561"));
			}
			else
			{
				ClearLoginInfo();
			}

			SharedUtils.SetActiveUI(groupLoading, false);
		}
		if (inButton == "btn_no")
		{
			SharedUtils.SetActiveUI(groupLoading, false);
		}
	}
	
	/// <summary>
	/// Forgets the token in both the field and storage, switches to the logged-out layout, empties
	/// both fields and returns to first-play. It also deletes "last-avatar", so later opens spawn
	/// no preview.
	/// </summary>
	void ClearLoginInfo()
	{
		_savedToken = null;
		NetworkManager.ClearSavedLoginInfo();
		SharedUtils.SetActiveUI(groupLoggedIn, false);
		SharedUtils.SetActiveUI(groupLoggedOut, true);

		UserName = string.Empty;
		Password = string.Empty;

		GotoFirstPlay();

		//deleting old no-save account data as well
		LocalSaveManager.DeleteKey("last-avatar");
	}

	Coroutine _timeout;

	/// <summary>
	/// After 15 s this acts only if the client is still unconnected and WaitGroup is active. It
	/// then shows a connection popup, hides the wait screen, disconnects manually and removes the
	/// OnLogin listener.
	/// </summary>
	IEnumerator Timeout()
	{
		yield return new WaitForSeconds(15.0f);
		if (!NetworkManager.IsConnected && WaitGroup.activeSelf)
		{
			WindowManager.QueuePopupOK(LocalizationChartData.GetString("2670"), string.Empty);
			StopWaiting();
			NetworkManager.Disconnect(DisconnectReason.Manual);
			MessageDispatcher.RemoveListener("OnLogin", OnNetworkLogin);
		}
	}
	
	public void BtnClicked_OfflineMode()
	{
		Dbg.LogWarning("BtnClicked_OfflineMode");
		//Button
		WindowManager.OpenWindow("UI_Window_OfflineMode");
		Close(true, false);
		
	}
	
	public void BtnClicked_ItemEditor()
	{
		//Button
		SYBEVAN.instance.StartCoroutine(LevelManager.instance.LoadLevel("18590"));
	}
	
	/// <summary>
	/// Help is disabled and the loading group shown while CheckForInternet runs. The callback
	/// restores both whether or not a connection was found.
	/// </summary>
	public void BtnClicked_Help()
	{
		buttonHelp.isEnabled = false;
		Loading(true);
		
		SYBEVAN.instance.StartCoroutine(NetworkManager.CheckForInternet(
			delegate(bool connected) {
				if (connected)
				{
					SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Help"));
				}
				else
				{
					// No connection
					WindowManager.QueuePopupOK(LocalizationChartData.GetString("18156"), string.Empty);
				}
				
				buttonHelp.isEnabled = true;
				Loading(false);
			}));
	}
	
	public void BtnClicked_ForgotPassword()
	{
		WindowManager.OpenWindow("UI_Window_ForgotPassword");
	}

	void OnLoadScreen()
	{
		if (string.IsNullOrEmpty(AutoLoginRoomName) == false)
		{
			// Cleared before use so the room is joined only once.
			string roomName = AutoLoginRoomName;
			AutoLoginRoomName = null;
			
			// teleport
			
			if (roomName.StartsWith("den"))
			{
				// Den names lose the "den" prefix and everything from '#'. For example, "denfoo#3"
				// loads den "foo". Without '#', an error is logged and the whole remainder is
				// used.
				string stripped = roomName.Substring(3);
				int index = stripped.IndexOf('#');
				
				if (index >= 0)
				{
					stripped = stripped.Remove(index);
				}
				else
				{
					Dbg.LogError("# is index: " + index + ". This is not valid in removing from string: " + stripped);
				}
				
				SingletonManagerBase<LevelManager>.instance.LoadDenLevel(stripped, true);
				Close();
				
			}
			else
			{
				// Both room-join listeners are added before the buddy-room request is sent.
				MessageDispatcher.AddListener("Network.rj", OnJoinRoomFromAutoRoomJoin);
				MessageDispatcher.AddListener("Network.rj.error", OnJoinRoomErrorFromAutoRoomJoin);

				RoomXtHandler.RequestJoinBuddyRoom(roomName);
			}
		}
		else
		{
			//Upon load screen when non-auto-login, then find starting place for first scene
			SYBEVAN.instance.StartCoroutine(SingletonManagerBase<LevelManager>.instance.LoadLevel("1446"));
		}
	}

	void OnAvatarData(IMessage inMsg)
	{
		DictionaryMessage data = inMsg as DictionaryMessage;
		AvatarInfo avInfo = (AvatarInfo)data["avInfo"];
		
		if (NetworkManager.instance.debugVerbose)
		{
			Dbg.Log("OnAvatarData: "+avInfo.avName);
		}
		MessageDispatcher.RemoveListener("Network.ad", OnAvatarData);
		// Continues only when the avatar belongs to UserInfo.Me. The listener has already been
		// removed either way.
		if (avInfo.userInfo == UserInfo.Me.User)
		{
			// A debug chart flag, true by default, requests user vars before fading. When it is
			// false, the fade happens only if a loading window instance exists and is neither
			// opening nor open.
			bool needToLoadingPopup = DebugChartData.GetBoolWithDefID( "19567", true );

			if(needToLoadingPopup)
			{
				MessageDispatcher.AddListener("Network.zg", WaitForUserVars);
				UserVarHandler.RequestUserVars();
			}
			//If the loading window is opening or open we consider it loaded
			else if (UI_Window_Loading.instance != null &&
				UI_Window_Loading.instance.IsOpening == false &&
				UI_Window_Loading.instance.IsOpen == false)
			{
				//Loaded
				LevelManager.FadeToLoadScreen(OnLoadScreen);
			}
		}
	}
	
	/// <summary>
	/// A user var of 0 fades with no callback and calls RequestRoomFFM. Any other value fades and
	/// then runs OnLoadScreen.
	/// </summary>
	void WaitForUserVars(IMessage inMsg)
	{
		MessageDispatcher.RemoveListener("Network.zg", WaitForUserVars);
		int visitedHub = UserInfo.Me.GetUserVar("19813");
		
		if (visitedHub == 0)
		{
			LevelManager.FadeToLoadScreen(null);
			
			RoomXtHandler.RequestRoomFFM();
		}
		else
		{
			LevelManager.FadeToLoadScreen(OnLoadScreen);
		}
	}
	
	/// <summary>
	/// Leaves first-play and runs the same flow as the create-account button, including its check
	/// for "-" in the saved name.
	/// </summary>
	public void BtnClicked_FirstPlay_StartNew()
	{
		SharedUtils.SetActiveUI(groupNotLoading, true);
		SharedUtils.SetActiveUI(groupFirstPlay, false);
	
		BtnClicked_CreateAccount();
	}
	
	public void BtnClicked_FirstPlay_LogIn()
	{
		SharedUtils.SetActiveUI(groupNotLoading, true);
		SharedUtils.SetActiveUI(groupFirstPlay, false);
	}
	
	public void GotoFirstPlay()
	{
		SharedUtils.SetActiveUI(groupNotLoading, false);
		SharedUtils.SetActiveUI(groupFirstPlay, true);
	}

	/// <summary>
	/// groupLoading and groupNotLoading are always set to opposite states.
	/// </summary>
	void Loading(bool inValue)
	{
		SharedUtils.SetActiveUI(groupLoading, inValue);
		SharedUtils.SetActiveUI(groupNotLoading, !inValue);
	}

	private static System.Action ago;
}
