using UnityEngine;
using Xunit;

/// <summary>The login window's fake-server path into the lobby, and the window's own input rules.</summary>
public class LoginTests : GameTest
{
	const string Login = "Camera/Windows/UI_Window_Account_Login/";

	/// <summary>Starts the game and opens the login window's name and password form (first play, then "log in").</summary>
	static void OpenLoginForm()
	{
		StartToMain();
		Assert.True(EngineLoop.RunUntil(() => Find(Login + "groupFirstPlay/btnLogIn") != null, 1200), "login window did not open");
		// the login level reloads the charts one by one; a test that adds defs later must not have them reloaded away
		Assert.True(EngineLoop.RunUntil(() => LevelBase.instance != null && LevelBase.instance.loaded, 1200), "login level not loaded");
		Tap(Login + "groupFirstPlay/btnLogIn");
	}

	/// <summary>For any test: from the start, taps the login window's fake-server button and waits until the lobby is loaded.</summary>
	internal static void ToLobby()
	{
		OpenLoginForm();
		Tap(Login + "groupNotLoading/btnSkip");
		Assert.True(EngineLoop.RunUntil(() => LevelBase.instance != null && LevelBase.instance.loaded && LevelManager.instance.currentLevelID == "1446", 2400), "lobby not joined");
	}

	[Fact]
	public void SkipLogsInToFakeServerAndJoinsLobbyWithAvatarAndHud()
	{
		ToLobby();
		Assert.True(NetworkManager.IsFakeServerMode && NetworkManager.IsLoggedIn);
		Assert.Equal("Jamaa_World", Application.loadedLevelName);
		Assert.NotNull(Avatar_Local.instance);
		Assert.True(Avatar_Local.instance.actor.finishedBuilding);
		Assert.Same(UserInfo.Me.User.CurrentAvInfo, Avatar_Local.instance.info);
		Assert.NotNull(Find("Camera/Non-Windows/UI_HUD/groupOnOff/btnMap"));
		Assert.Equal(UserInfo.Me.User.GetUserName(true), UI_HUD.instance.labelUsername.text);
		Assert.Null(Find(Login));
	}

	[Fact]
	public void LoginButtonNeedsNameAndPasswordAndEmptySubmitIsRefused()
	{
		OpenLoginForm();
		UIButton login = Find(Login + "groupNotLoading/groupLoggedOut/InputGroup/btnLogIn").GetComponent<UIButton>();
		Tap(Login + "groupNotLoading/groupLoggedOut/InputGroup/UserNameInput");
		UICamera.selectedObject.GetComponent<UIInput>().Insert("Tester");
		Tap(Login + "groupNotLoading/groupLoggedOut/InputGroup/PasswordInput");
		UIInput password = UICamera.selectedObject.GetComponent<UIInput>();
		password.Insert("ab");
		EngineLoop.RunFrames(2);
		Assert.False(login.isEnabled);
		password.Insert("c");
		EngineLoop.RunFrames(2);
		Assert.True(login.isEnabled);

		// Submitting the password field skips the button: with both fields empty the window refuses and asks for them.
		password.value = "";
		Find(Login + "groupNotLoading/groupLoggedOut/InputGroup/UserNameInput").GetComponent<UIInput>().value = "";
		password.Insert("\n");
		Assert.True(EngineLoop.RunUntil(() => Find("CameraPopups/Popups/UI_Popup_OK/btn_ok") != null, 300), "no popup");
		Assert.Equal(LocalizationChartData.GetString("2667"), WindowManager.GetWindow("UI_Popup_OK").GetComponent<FENSANOR.NGUI.UIPopup>().Message);
		Assert.False(NetworkManager.IsLoggedIn || NetworkManager.IsConnected);
		Tap("CameraPopups/Popups/UI_Popup_OK/btn_ok");
		Assert.Null(Find("CameraPopups/Popups/UI_Popup_OK"));
		Assert.Same(UICamera.selectedObject, Find(Login + "groupNotLoading/groupLoggedOut/InputGroup/UserNameInput"));	// back at the form, not "Logging in…"
	}
}
