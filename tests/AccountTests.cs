using System;
using System.Net;
using System.Net.Sockets;
using FENSANOR.NGUI;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
using Xunit;

/// <summary>Account jobs against the loopback sign-in and game-server stand-ins, driven through the login window.</summary>
public class AccountTests : GameTest, IDisposable
{
	/// <summary>
	/// Both fields stay null in tests that never call Servers, such as the log-out test, so Dispose
	/// reaches them through ?.
	/// </summary>
	WebApiServer _api;
	GameServer _gs;

	/// <summary>Starts both stand-ins (alice:secret) and points the game's settings at them; no web API when offline.</summary>
	void Servers(bool online = true)
	{
		// Port 0 lets the system pick a free port, which is read back afterwards through Port.
		_api = new WebApiServer(0);
		// The forgot-password test types this parent e-mail.
		_api.AddAccount("alice", "secret", "mom@mail.example");
		_gs = new GameServer(0, ChartsDir);
		_gs.Link(_api);
		_gs.Start();
		int port = 0;
		// Offline, a listener is bound to a system-chosen port and stopped at once, so the URL
		// names a port where nothing listens and the login takes the connection-error path.
		if (online) { _api.Start(); port = _api.Port; }
		else { TcpListener l = new TcpListener(IPAddress.Loopback, 0); l.Start(); port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); }
		Environment.SetEnvironmentVariable("WEB_API_URL", "http://127.0.0.1:" + port + "/");
		Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", _gs.Port.ToString());
	}

	public new void Dispose()
	{
		base.Dispose();
		_gs?.Stop();
		_api?.Stop();
	}

	/// <summary>From the start to the login window's name and password fields.</summary>
	static void ToLogin()
	{
		StartToMain();
		Window<UI_Window_Account_Login>("UI_Window_Account_Login");
		Press("groupFirstPlay/btnLogIn");
	}

	static void LogIn(string name, string password)
	{
		Type("InputGroup/UserNameInput", name);
		Type("InputGroup/PasswordInput", password);
		Press("InputGroup/btnLogIn");
	}

	static void ToFirstRoom()
	{
		string room = null;
		// The listener reads the room name from the room entry of the Network.rj message. It is
		// added only after login was pressed, so it sees just the joins that come while Run steps
		// the game.
		MessageDispatcher.AddListener("Network.rj", m => room = ((RoomInfo)((DictionaryMessage)m)["room"]).name);
		Run(() => room != null, 3000, "no room joined");
	}

	/// <summary>
	/// Returns the OK popup's message so tests can compare it with localised strings.
	/// </summary>
	static string Popup() { UIPopup p = Window<UIPopup>("UI_Popup_OK"); return p.Message; }

	[Fact]
	public void LogInWithNameAndPasswordJoinsTheFirstRoom()
	{
		Servers();
		ToLogin();
		LogIn("alice", "secret");
		ToFirstRoom();
		Assert.True(NetworkManager.IsLoggedIn);
		Assert.Equal("alice", UserInfo.Me.UserName);
		// The HUD may name the room later than the join, so its level label is polled with Until
		// rather than asserted at once.
		Until(() => UI_HUD.instance?.labelCurrentLevel.text == LocalizationChartData.GetString("30002"), "the HUD does not name the room");
	}

	[Fact]
	public void TheGameServerTakesTheWebApisTokenOrThePasswordAndRefusesAWrongOne()
	{
		Servers();
		_api.AddAccount("bob", "x");
		ToLogin();
		LogIn("alice", "secret");	// the game logs in to the game server with the game auth token the web API gave
		ToFirstRoom();
		var eve = new SocialTests.Peer(_gs.Port, "alice");	// "x": neither alice's password nor her token
		var bob = new SocialTests.Peer(_gs.Port, "bob");	// bob's password
		// The mg message counts as the sign of a login. Bob's arrives; the 200 ms sleep gives
		// eve's answer time to come back before the test asserts she got none.
		Until(() => bob.Got("mg"), "bob not logged in");
		System.Threading.Thread.Sleep(200);
		Assert.False(eve.Got("mg"));
	}

	[Theory]
	[InlineData(true, "wrong", "2667")]	// the web API refuses the password: invalid login
	[InlineData(false, "secret", "2670")]	// nothing listens on the web API port: connection error
	public void FailedLogInShowsTheCodesErrorAndStaysLoggedOut(bool online, string password, string errorId)
	{
		// With online false the web API is never started, so even the right password fails.
		Servers(online);
		ToLogin();
		LogIn("alice", password);
		Assert.Equal(LocalizationChartData.GetString(errorId), Popup());
		Assert.False(NetworkManager.IsLoggedIn);
	}

	[Theory]
	[InlineData("alice", "21556")]	// the web API sends the reset to the account's parent e-mail
	[InlineData("nobody", "28095")]	// no such account
	public void ForgotPasswordAsksTheWebApiForAReset(string name, string messageId)
	{
		Servers();
		ToLogin();
		Press("InputGroup/btnForgotPassword");
		Window<UI_Window_ForgotPassword>("UI_Window_ForgotPassword");
		Type("UI_Window_ForgotPassword/UserNameInput", name);
		// This is the address alice was registered with in Servers.
		Type("UI_Window_ForgotPassword/ParentEmailInput", "mom@mail.example");
		Press("UI_Window_ForgotPassword/btnSubmit");
		Assert.Equal(LocalizationChartData.GetString(messageId), Popup());
	}

	[Fact]
	public void RegisterChecksNameAndPasswordThenSavesTheNewAccountWithTheChosenBirthday()
	{
		Servers();
		ToLogin();
		LogIn("alice", "secret");
		ToFirstRoom();
		WindowManager.OpenWindow("UI_Window_Account_Register");	// what the settings' create-account button does
		// The register window holds the create-username part, kept in create so its fields, labels
		// and button can be read.
		UI_Window_CreateUsername create = Window<UI_Window_Account_Register>("UI_Window_Account_Register").createUserName;
		const string sec = "UI_Window_CreateUsername/groupUsernamePassword/";
		const string pick = "UI_Window_CreateUsername/groupBirthdayGender/groupSelectBirthday/";
		Press("groupBirthdayGender/btnSelectBirthday");
		EngineLoop.RunFrames(5);	// the lists are built and centred on their first entries
		// Indexes count from zero, so Month [2] and Day [14] pick month 3 and day 15, which the
		// label shows as 3 15. Age [9] gives age 10, which is checked against the saved birthday
		// below.
		foreach (string entry in new[] { "Month/Scroll/grid/UI_DropDownItem(Clone)[2]", "Day/Scroll/grid/UI_DropDownItem(Clone)[14]", "Age/Scroll/grid/UI_DropDownItem(Clone)[9]" })
			Press(pick + entry);
		Press(pick + "btnClose");
		Assert.Equal("3 15", create.dataInput.labelSelectedBirthday.text);
		Press("groupBirthdayGender/btnNext");
		Assert.False(create.buttonCreateAccount.isEnabled);	// empty fields
		Type(sec + "UserNameInput", "alice");
		// alice already exists on the web API, so typing her name brings up name suggestions and
		// error 3183.
		Run(() => InputScript.Find(sec + "groupSuggestions/btnSuggestion1") != null, 300, "no suggestions for a taken name");
		Assert.Equal(LocalizationChartData.GetString("3183"), create.labelError.text);
		Press(sec + "groupSuggestions/btnSuggestion1");
		// The first suggestion fills the name field with alice1.
		Assert.Equal("alice1", create.UserName);
		Type(sec + "PasswordInput", "alice1x");
		Assert.Equal(LocalizationChartData.GetString("3180"), create.labelError.text);
		// Type adds to a field's text, as the parent e-mail typed in two parts below shows. So
		// after alice1x draws error 3180, the password is cleared before the accepted one is
		// typed.
		create.Password = "";
		Type(sec + "PasswordInput", "jungle42");
		Type(sec + "PasswordConfirmInput", "jungle42");
		// Name and both passwords are now acceptable, so the button turns on once the checks have
		// run.
		Run(() => create.buttonCreateAccount.isEnabled, 300, "name and password not accepted");
		Press(sec + "btnCreateAccount");
		// Creating the account opens the parent e-mail step of the same register window.
		UI_Window_ParentEmail parent = UI_Window_Account_Register.instance.parentEmail;
		Assert.True(parent.IsOpen);
		Type("UI_Window_ParentEmail/ParentEmailInput", "mom@");
		// One step lets the e-mail check run on the half-typed address mom@, which must show the
		// not-OK mark and keep the button off.
		EngineLoop.Step();
		Assert.True(parent.parentEmailNotOK.activeSelf);
		Assert.False(parent.createAccountButton.isEnabled);
		Type("UI_Window_ParentEmail/ParentEmailInput", "mail.example");
		Type("UI_Window_ParentEmail/ParentEmailConfirmInput", "mom@mail.example");
		Press("UI_Window_ParentEmail/btnCreateAccount");
		// The saved user name changing to alice1 marks the registration as done.
		Run(() => NetworkManager.GetSavedUserName() == "alice1", 300, "account not registered");
		DateTime today = DateTime.Today;
		// The year is ten back, and one more if today comes before March 15. For example,
		// Month*100+Day turns month 2, day 1 into 201, which is below 315, so the year lands
		// eleven back.
		Assert.Equal("3/15/" + (today.Year - 10 - (today.Month * 100 + today.Day < 315 ? 1 : 0)), _gs.BirthdayOf("alice1"));	// age 10
		// Registering leads into the first room again, now as alice1.
		ToFirstRoom();
		Assert.Equal("alice1", UserInfo.Me.UserName);
		Tap("UI_Window_Account_Register_Reward/btn_ok");
		Press("UI_HUD/groupOnOff/btnSettings");
		Window<UI_Settings>("UI_Window_Settings");
		// A registered account gets the manage-account group in the settings and no create-account
		// button.
		Assert.Null(InputScript.Find("UI_Window_Settings/groupCreateAccount/btnCreateAccount"));
		Assert.NotNull(InputScript.Find("UI_Window_Settings/groupManageAccount/btnManageAccount"));
	}

	[Fact]
	public void ANewPlayerStartsAsAGuestInTheTutorialAndTheSettingsOfferTheGuestToCreateTheAccount()
	{
		Servers();
		StartToMain();
		Window<UI_Window_Account_Login>("UI_Window_Account_Login");
		// Starting new skips the name and password and makes a guest.
		Press("groupFirstPlay/btnStartNew");
		EngineLoop.RunFrames(300);	// the animals are built
		Tap("UI_Window_AvatarCreate/group2DUI/groupCreateAccount/btnNext");
		// LocalizedID stays "-1" until the third name barrel has settled on a part, so the
		// generated name is read only after that.
		Until(() => Window<UI_Window_CreateAName>("UI_Window_CreateAName").nameGenerator.nameSelector03.LocalizedID != "-1", "no name");
		string name = UI_Window_CreateAName.instance.generatedName;
		Tap("UI_Window_CreateAName/groupButtonCreate/btnOK");
		// A new guest lands in level 18713 first. Skipping moves it to 1446, the level the other
		// tests call the lobby.
		Until(() => LevelBase.instance?.loaded == true && LevelManager.instance.currentLevelID == "18713", "the guest is not in the tutorial");
		Assert.True(UserInfo.Me.IsGuest);
		Tap("botRight_grp/btnSkip");
		Until(() => LevelBase.instance?.loaded == true && LevelManager.instance.currentLevelID == "1446" && Avatar_Local.instance != null, "world not joined");
		Assert.Equal(name, Avatar_Local.instance.info.avName);
		Tap("UI_HUD/groupOnOff/btnSettings");
		// A guest has no manage-account button, and its create-account button opens the register
		// window.
		Assert.Null(InputScript.Find("UI_Window_Settings/groupManageAccount/btnManageAccount"));
		Tap("UI_Window_Settings/groupCreateAccount/btnCreateAccount");
		Window<UI_Window_Account_Register>("UI_Window_Account_Register");
	}

	[Fact]
	public void LogOutFromTheHudGoesBackToLoginAndLogsInAgain()
	{
		LoginTests.ToLobby();
		EngineLoop.RunFrames(60);
		Press("UI_HUD/groupOnOff/btnLogOut");
		// Logging out asks first in a yes/no popup.
		Window<UIPopup>("UI_Popup_YesNo");
		Press("UI_Popup_YesNo/btn_yes");
		// Once back at login, the HUD must be gone. The login window's skip button then leads into
		// level 1446 again, logged in.
		Run(() => InputScript.Find("UI_Window_Account_Login/groupNotLoading/btnSkip") != null, 2400, "not back at login");
		Assert.Null(InputScript.Find("UI_HUD"));
		Press("UI_Window_Account_Login/groupNotLoading/btnSkip");
		Run(() => LevelBase.instance != null && LevelBase.instance.loaded && LevelManager.instance.currentLevelID == "1446", 2400, "lobby not joined again");
		Assert.True(NetworkManager.IsLoggedIn);
	}

	[Theory]
	[InlineData(null, 1)]	// the address shown: the web API resends the activation e-mail
	[InlineData("dad@other.example", 0)]	// a new address: the game updates it with its token instead
	public void ExpiredAccountGetsTheParentEmailResentFromThePermissionWindow(string email, int resends)
	{
		Servers();
		// bob is added with a fourth argument of -1, and logging in as him opens the parent
		// permission window titled 21031 instead of joining a room.
		_api.AddAccount("bob", "secret", "dad@mail.example", -1);
		ToLogin();
		LogIn("bob", "secret");
		UI_Window_ParentPermission w = Window<UI_Window_ParentPermission>("UI_Window_ParentPermission");
		Assert.Equal(LocalizationChartData.GetString("21031"), w.labelTitle.text);
		Press("UI_Window_ParentPermission/btnOpenResendPanel");
		Assert.Equal("dad@mail.example", w.Email);
		// The field is cleared first because Type adds to its text.
		if (email != null) { w.Email = ""; Type("UI_Window_ParentPermission/groupEmailUpdateResend/EmailInput", email); }
		Press("UI_Window_ParentPermission/groupEmailUpdateResend/btnResendEmail");
		Assert.Equal(LocalizationChartData.GetString("21175"), Popup());
		// _api.activationMails counts the activation e-mails the web API sent, so it shows which
		// of the two routes the window took. Both routes show popup 21175.
		Assert.Equal(resends, _api.activationMails);
		Assert.False(NetworkManager.IsLoggedIn);
	}
}
