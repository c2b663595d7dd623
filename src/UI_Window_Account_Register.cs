/*
 * Builds an account registration from a RegisterAccountInfo. When the parent-email window submits
 * an address, it sends the request and waits for the "Network.uar" reply. On success it saves the
 * user name with the returned token and waits for the connection to drop. Five seconds later it
 * sets UI_Window_Account_Login.AutoLoginOnNextOpen and teleports to the login level, so the new
 * account logs in automatically. Failures close the loading window, show a localized error and
 * reopen the parent-email step. The static instance is set only while the window is open.
 */
using System.Collections;
using FENSANOR;
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_Account_Register : UIWindow
{
	public static UI_Window_Account_Register instance;
	public UI_Window_ParentEmail parentEmail;
	public UI_Window_CreateUsername createUserName;
	public GameObject groupLoading;
	
	private RegisterAccountInfo _registerInfo;
	
	public RegisterAccountInfo RegisterInfo
	{
		get
		{
			return _registerInfo;
		}
	}
	
	public override void MStart ()
	{
		base.MStart ();
		
		_registerInfo = new RegisterAccountInfo();
	}
	
	protected override void OnOpen ()
	{
		base.OnOpen ();
		instance = this;

		// Added on open and removed on close, so email submissions trigger Register only while
		// this window is open.
		parentEmail.OnParentEmailSubmit += OnParentEmail;
	}
	
	protected override void OnClose ()
	{
		base.OnClose ();
		
		instance = null;

		parentEmail.OnParentEmailSubmit -= OnParentEmail;
	}
	
	public void OnParentEmail(string inEmail)
	{
		_registerInfo.email = inEmail;
		Register();
	}
	
	public void Register()
	{
		WindowManager.OpenWindow("UI_Window_Loading");
		
		Dbg.LogWarning("Attempting to register account");
		CreateAccountXtHandler.RequestRegisterAccount(_registerInfo);
		MessageDispatcher.AddListener("Network.uar", OnRegisterAccountResponse);
	}
	
	void OnRegisterAccountResponse(IMessage inMsg)
	{
		DictionaryMessage data = inMsg as DictionaryMessage;
		RegisterAccountStatus status = (RegisterAccountStatus)(int)data["status"];
		
		MessageDispatcher.RemoveListener("Network.uar", OnRegisterAccountResponse);
		
		// The comparison is numeric, so any status ordered at or after Success is treated as
		// success.
		if (status >= RegisterAccountStatus.Success)
		{
			
			string token = (string)data["token"];
			
			AnalyticsDef endTimeEvent = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID ("17465",true);
				SingletonManagerBase<AnalyticsManager>.instance.AJEventTimedEnd(endTimeEvent, "account registration server response");
			
			//we want to catch the exception as the connection is closed after successful registration
			//so with the wrong user name, login will time out
			MessageDispatcher.AddListener("Network.OnSfsConnectionLost", OnConnectionLost);
			NetworkManager.DisconnectReason = DisconnectReason.RegisterAccount;
			NetworkManager.SetAndSaveLoginInfo(RegisterInfo.userName, token);
		}
		else
		{
			string errorLocId = null;
			switch(status)
			{
			case RegisterAccountStatus.TooManyEmails:
				errorLocId = "3573";
				break;
				
			case RegisterAccountStatus.EmailInvalid:
				errorLocId = "3577";
				break;

			case RegisterAccountStatus.PasswordInvalid:
				errorLocId = "3568";
				break;

			case RegisterAccountStatus.UserNameInvalid:
				errorLocId = "3181";
				break;

			case RegisterAccountStatus.ServerError:
				errorLocId = "3579";
				break;
	
			default:
				errorLocId = "3579";
				break;
			}
			
			ErrorLoading(errorLocId);
		}
	}

	void ErrorLoading(string inErrorLocDefId)
	{
		WindowManager.CloseWindow("UI_Window_Loading", true);
		
		WindowManager.QueuePopupOK(LocalizationChartData.GetString(inErrorLocDefId), string.Empty,
		delegate(string button) {
			parentEmail.Open(false);
		});
	}
	
	void OnConnectionLost(IMessage inMsg)
	{
		MessageDispatcher.RemoveListener("Network.OnSfsConnectionLost", OnConnectionLost);
		
		SYBEVAN.instance.StartCoroutine(AutoLogin());
	}
	
	IEnumerator AutoLogin()
	{
		// Waits 5 s after the connection drops, then clears UserInfo and sets the login window's
		// flag before teleporting. The login window's next OnOpen then logs in with the token
		// saved above.
		yield return new WaitForSeconds(5f);

		UserInfo.Clear();
		UI_Window_Account_Login.AutoLoginOnNextOpen = true;
		SingletonManagerBase<LevelManager>.instance.TeleportToLevel( SingletonManagerBase<GlobalSettingsManager>.instance.loginLevelID, false, true );
		LocalSaveManager.SetBool("JustRegistered", true, true, true);
		Close(true, false);
		yield break;
	}

	public void Loading(bool inValue)
	{
		SharedUtils.SetActiveUI(groupLoading, inValue);
	}
}
