using System;
using FENSANOR.NGUI;
using UnityEngine;
using Xunit;

/// <summary>The settings window opened from the HUD, and the popups the game raises, answered by taps.</summary>
public class SettingsTests : GameTest
{
	static void Run(Func<bool> until, int frames, string what) => Assert.True(EngineLoop.RunUntil(until, frames), what);
	static void Tap(string path) { EngineLoop.Step(); GameObject go = InputScript.Find(path); Assert.True(go != null, "nothing at " + path); UICamera.Tap(go); }

	static T Window<T>(string id) where T : UIWindow
	{
		Run(() => WindowManager.GetWindow(id) is UIWindow w && w.IsOpen, 600, id + " did not open");
		return (T)WindowManager.GetWindow(id);
	}

	static UI_Settings OpenSettings()
	{
		Tap("UI_HUD/groupOnOff/btnSettings");
		return Window<UI_Settings>("UI_Window_Settings");
	}

	[Fact]
	public void SettingsAreStagedUntilCloseAndTheVolumesKeptAfterARestart()
	{
		LoginTests.ToLobby();
		UI_Settings s = OpenSettings();
		s.sliderMusic.value = 0.3f;	// what a drag does
		s.sliderFX.value = 0f;
		Tap("UI_Window_Settings/btnBuddyRequestsOff");
		Tap("UI_Window_Settings/btnBadgeUsername");
		Assert.True(s.groupSliderFXZero.activeSelf && !s.groupSliderMusicZero.activeSelf);
		Assert.True(s.groupBuddyRequestsOff.activeSelf);
		Assert.True(UserInfo.Me.AllowBuddyRequests && !UserInfo.Me.BadgeIsUserName);	// staged only
		Tap("UI_Window_Settings/btnClose");
		Run(() => !UserInfo.Me.AllowBuddyRequests && UserInfo.Me.BadgeIsUserName, 300, "settings not sent");
		Assert.True(UserInfo.Me.AllowGameInvites && !UserInfo.Me.UserNameChatBubble);
		Run(() => !s, 300, "settings window not closed");

		EngineLoop.Reset();	// restart with the same saved data
		Statics.Restore();
		StartToMain();
		Run(() => InputScript.Find("UI_Window_Account_Login/groupNotLoading/btnSkip") != null, 1200, "no login window");
		Tap("UI_Window_Account_Login/groupNotLoading/btnSkip");
		Run(() => UI_HUD.instance != null && LevelBase.instance != null && LevelBase.instance.loaded, 2400, "lobby not joined");
		s = OpenSettings();
		Assert.Equal((0.3f, 0f), (s.sliderMusic.value, s.sliderFX.value));
		Assert.Equal((0.3f, 0f), (AudioManager.instance.MusicVolume, AudioManager.instance.SoundVolume));
	}

	[Fact]
	public void QueuedPopupsOpenInTurnAndTellTheirCallbackTheButton()
	{
		LoginTests.ToLobby();
		string yesNo = null, ok = null;
		WindowManager.QueuePopupYesNo("Leave?", "", b => yesNo = b);
		WindowManager.QueuePopupOK("Done", "", b => ok = b);
		Window<UIPopup>("UI_Popup_YesNo");
		Assert.Null(InputScript.Find("UI_Popup_OK"));
		Tap("UI_Popup_YesNo/btn_no");
		Assert.Equal(("btn_no", null), (yesNo, ok));
		Assert.Equal("Done", Window<UIPopup>("UI_Popup_OK").Message);
		Tap("UI_Popup_OK/btn_ok");
		Assert.Equal("btn_ok", ok);
		Run(() => WindowManager.CurrentPopup == null, 120, "popup queue not emptied");
	}

	[Fact]
	public void AcceptedBuddyRequestFromTheServerShowsItsPopupUntilSkipped()
	{
		LoginTests.ToLobby();
		WindowManager.QueuePopupOK("first", "");
		NetworkManager.instance.OnStrMessageReceived(new[] { "bac", "-1", "bob", "1", "0" });	// bob accepted
		Assert.True(BuddyManager.instance.IsBuddy("bob"));
		Window<UIPopup>("UI_Popup_OK");
		Tap("UI_Popup_OK/btn_ok");
		UIPopup p = Window<UIPopup>("UI_Popup_BuddyRequestAccepted");
		Assert.Equal(string.Format(LocalizationChartData.GetString("2547"), "bob"), p.Message);
		Tap("UI_Popup_BuddyRequestAccepted/btnSkip");
		Run(() => WindowManager.CurrentPopup == null, 120, "popup not closed");
	}
}
