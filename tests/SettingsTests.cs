/*
 * Drives the settings window and the popup queue with taps, slider values and server messages fed
 * to NetworkManager, mostly after LoginTests.ToLobby has put the player in the lobby. Each test
 * lets frames pass with Run, Window or Until, then checks UserInfo, AudioManager or the open
 * popup. One test restarts the engine to show the volumes were saved. One sets FAKE_NEW_PLAYER for
 * a first-play login, and one points WEB_API_URL at a local WebApiServer; both variables are reset
 * in finally blocks so later tests start without them.
 */
using System;
using FENSANOR.NGUI;
using UnityEngine;
using Xunit;

/// <summary>The settings window opened from the HUD, and the popups the game raises, answered by taps.</summary>
public class SettingsTests : GameTest
{
	/// <summary>
	/// Taps the HUD settings button and returns the window once Window finds it.
	/// </summary>
	static UI_Settings OpenSettings()
	{
		Press("UI_HUD/groupOnOff/btnSettings");
		return Window<UI_Settings>("UI_Window_Settings");
	}

	[Fact]
	public void SettingsAreStagedUntilCloseAndTheVolumesKeptAfterARestart()
	{
		LoginTests.ToLobby();
		UI_Settings s = OpenSettings();
		Assert.False(s.groupSliderMusicZero.activeSelf || s.groupSliderFXZero.activeSelf);	// at full volume
		s.sliderMusic.value = 0.3f;	// what a drag does
		s.sliderFX.value = 0f;
		// Both buttons only stage their change in the window, so UserInfo keeps its old values
		// until close, as the next asserts check.
		Press("UI_Window_Settings/btnBuddyRequestsOff");
		Press("UI_Window_Settings/btnBadgeUsername");
		Assert.True(s.groupSliderFXZero.activeSelf && !s.groupSliderMusicZero.activeSelf);
		Assert.True(s.groupBuddyRequestsOff.activeSelf);
		Assert.True(UserInfo.Me.AllowBuddyRequests && !UserInfo.Me.BadgeIsUserName);	// staged only
		Press("UI_Window_Settings/btnClose");
		// Closing sends the staged settings, and Run steps up to 300 frames until UserInfo shows
		// them; the two untouched settings keep their values.
		Run(() => !UserInfo.Me.AllowBuddyRequests && UserInfo.Me.BadgeIsUserName, 300, "settings not sent");
		Assert.True(UserInfo.Me.AllowGameInvites && !UserInfo.Me.UserNameChatBubble);
		Run(() => !s, 300, "settings window not closed");

		EngineLoop.Reset();	// restart with the same saved data
		Statics.Restore();
		StartToMain();
		// The restarted game shows the login window again, and skipping it enters the lobby,
		// waited for up to 2400 frames.
		Run(() => InputScript.Find("UI_Window_Account_Login/groupNotLoading/btnSkip") != null, 1200, "no login window");
		Press("UI_Window_Account_Login/groupNotLoading/btnSkip");
		Run(() => UI_HUD.instance != null && LevelBase.instance != null && LevelBase.instance.loaded, 2400, "lobby not joined");
		s = OpenSettings();
		Assert.Equal((0.3f, 0f), (s.sliderMusic.value, s.sliderFX.value));
		Assert.Equal((0.3f, 0f), (AudioManager.instance.MusicVolume, AudioManager.instance.SoundVolume));
	}

	[Fact]
	public void TheMusicSliderFollowsTheFinger()
	{
		LoginTests.ToLobby();
		OpenSettings();
		PlayAndStep("press UI_Window_Settings/sliderMusic", "move -100 0", "release");	// its middle, then a quarter of its 400 pixels left
		// Worked value: the press at the middle gives 0.5, and -100 of 400 pixels is -0.25, so 0.5
		// - 0.25 = 0.25.
		Assert.Equal(0.25f, AudioManager.instance.MusicVolume);
	}

	[Fact]
	public void QueuedPopupsOpenInTurnAndTellTheirCallbackTheButton()
	{
		LoginTests.ToLobby();
		string yesNo = null, ok = null;
		// Two popups are queued at once; only the first opens, and the OK popup waits until it has
		// been answered.
		WindowManager.QueuePopupYesNo("Leave?", "", b => yesNo = b);
		WindowManager.QueuePopupOK("Done", "", b => ok = b);
		Window<UIPopup>("UI_Popup_YesNo");
		Assert.Null(InputScript.Find("UI_Popup_OK"));
		Press("UI_Popup_YesNo/btn_no");
		// The callback receives the pressed button's name, while the second callback is still null
		// at this point.
		Assert.Equal(("btn_no", null), (yesNo, ok));
		Assert.Equal("Done", Window<UIPopup>("UI_Popup_OK").Message);
		Press("UI_Popup_OK/btn_ok");
		Assert.Equal("btn_ok", ok);
		Run(() => WindowManager.CurrentPopup == null, 120, "popup queue not emptied");
	}

	[Fact]
	public void AcceptedBuddyRequestFromTheServerShowsItsPopupUntilSkipped()
	{
		LoginTests.ToLobby();
		WindowManager.QueuePopupOK("first", "");
		// The message is handled at once, so bob is a buddy before any frame runs; its popup
		// queues behind the "first" OK popup, which must be pressed before it opens.
		NetworkManager.instance.OnStrMessageReceived(new[] { "bac", "-1", "bob", "1", "0" });	// bob accepted
		Assert.True(BuddyManager.instance.IsBuddy("bob"));
		Window<UIPopup>("UI_Popup_OK");
		Press("UI_Popup_OK/btn_ok");
		UIPopup p = Window<UIPopup>("UI_Popup_BuddyRequestAccepted");
		Assert.Equal(string.Format(LocalizationChartData.GetString("2547"), "bob"), p.Message);
		Press("UI_Popup_BuddyRequestAccepted/btnSkip");
		Run(() => WindowManager.CurrentPopup == null, 120, "popup not closed");
	}

	[Fact]
	public void AfterTheTutorialTheWhatNextPopupSendsThePlayerToTheDen()
	{
		// With FAKE_NEW_PLAYER set, the login window offers groupFirstPlay, whose login button the
		// loop presses first; finally clears the variable for the following tests.
		Environment.SetEnvironmentVariable("FAKE_NEW_PLAYER", "1");
		try
		{
			StartToMain();
			// Each button is waited for up to 2400 frames before it is pressed, in this order:
			// first-play login, skip, then the skip under botRight_grp.
			foreach (string b in new[] { "UI_Window_Account_Login/groupFirstPlay/btnLogIn", "UI_Window_Account_Login/groupNotLoading/btnSkip", "botRight_grp/btnSkip" })
			{
				Run(() => InputScript.Find(b) != null, 2400, "nothing at " + b);
				Press(b);
			}
			UI_Popup_WhatNext w = Window<UI_Popup_WhatNext>("UI_Popup_WhatNext");
			Run(() => UserInfo.Me.GetUserVar("27872") == 0 && UserInfo.Me.GetUserVarBit("20515", 6), 60, "what-next flags not spent");	// shown once only
			// The den is the grid's first entry, labelled My Den, and tapping it must load level
			// 1440 within 1500 frames.
			Transform den = w.grid.transform.GetChild(0);
			Assert.Equal("My Den", den.GetComponentInChildren<UILabel>().text);
			UICamera.Tap(den.gameObject);
			Run(() => LevelManager.instance.currentLevelDef?.defID == "1440" && LevelManager.instance.levelLoaded && !LevelManager.IsLoading, 1500, "den did not load");
			// The conditional yields w only while a window of that name is still open, so the null
			// check passes once the popup is closed or gone.
			Assert.Null(WindowManager.GetWindow("UI_Popup_WhatNext") as UIWindow is { IsOpen: true } ? w : null);
		}
		finally { Environment.SetEnvironmentVariable("FAKE_NEW_PLAYER", null); }
	}

	[Fact]
	public void SentBuddyRequestPlaysTheEnvelopeThenClosesItselfOrOnSkip()
	{
		LoginTests.ToLobby();
		// The same server message is handled twice. The first envelope is left to close itself
		// within 200 frames; the second is closed by btnSkip, after which no popup remains.
		for (int i = 0; i < 2; i++)
		{
			NetworkManager.instance.OnStrMessageReceived(new[] { "ba", "-1", "1", "bob", "2" });	// the server took the request
			UI_Popup_SendAnim p = Window<UI_Popup_SendAnim>("UI_Popup_SendAnim");
			Assert.Equal(string.Format(LocalizationChartData.GetString("2531"), "bob"), p.Message);
			Assert.False(p.textureIcon.gameObject.activeSelf);	// the formatted text is not the bare string, so no icon
			if (i == 0) Run(() => !p.IsOpen, 200, "envelope did not close itself");
			else { Press("UI_Popup_SendAnim/btnSkip"); Run(() => WindowManager.CurrentPopup == null, 60, "skip did not close it"); }
		}
	}

	[Fact]
	public void FeedbackFromTheSettingsRefusesAnEmptyMessageAndPostsAFilledOneToTheWebApi()
	{
		// The WebApiServer is built with 0 and its port is read back from api.Port; the old
		// WEB_API_URL is restored and the server stopped in finally.
		var api = new WebApiStandIn.WebApiServer(0);
		api.Start();
		string old = Environment.GetEnvironmentVariable("WEB_API_URL");
		Environment.SetEnvironmentVariable("WEB_API_URL", "http://127.0.0.1:" + api.Port + "/");	// the feedback URL goes there too
		try
		{
			LoginTests.ToLobby();
			OpenSettings();
			Press("UI_Window_Settings/btnFeedback");
			UI_Window_Feedback f = Window<UI_Window_Feedback>("UI_Window_Feedback");
			Window<UI_Window_ParentChallenge>("UI_Window_ParentChallenge");	// the window asks a parent first
			int sum = 0;
			// The challenge is answered with the sum of the three numbers its labels show; for
			// example 3, 4 and 5 give 12.
			foreach (string n in new[] { "1", "2", "3" }) sum += int.Parse(InputScript.Find("UI_Window_ParentChallenge/labelNum" + n).GetComponent<UILabel>().text);
			ParentChallengeTests.Answer(sum);
			Press("UI_Window_Feedback/btnSend");	// no message: the send button is off
			// With no message typed, 60 frames pass, and the window must still be open with
			// nothing received by the server.
			EngineLoop.RunFrames(60);
			Assert.True(f.IsOpen && api.Feedback.Count == 0, "an empty message went out");
			Type("UI_Window_Feedback/inputMessage", "The slide is fun");
			Press("UI_Window_Feedback/btnSend");
			Until(() => api.Feedback.Count == 1, "no feedback posted");
			Assert.Equal(new[] { UserInfo.Me.User.GetUserName(false), "1", "The slide is fun" }, api.Feedback[0]);	// a bug report (type 1)
			Assert.Equal(LocalizationChartData.GetString("18978"), Window<UIPopup>("UI_Popup_SendAnim").Message);
		}
		finally { Environment.SetEnvironmentVariable("WEB_API_URL", old); api.Stop(); }
	}

	[Fact]
	public void HuntStartWithoutAnAllowedAnimalShowsTheRequiredAvatarWhoseStoreListsTheHuntsAnimals()
	{
		LoginTests.ToLobby();
		// Removing these three avatars leaves the player no animal the hunt allows, so the start
		// window shows its can't-go button.
		UserInfo.Me.User.Avatars.RemoveAll(a => a.defID == "2034" || a.defID == "2035" || a.defID == "2");	// the hunt takes these
		const string map = "UI_Window_TreasureHuntMap/";
		// Four taps in order: the HUD hunts button, the tutorial's OK, the CrystalSands create
		// button, then can't-go. Each is waited for up to 600 frames.
		foreach (string b in new[] { "UI_HUD/groupOnOff/btnTreasureHunts", map + "UI_Window_TreasureHuntTutorial/btnOK",
			map + "pivot/createTreasureHuntButtonLocations/UI_Btn_TreasureHunt_Create(Clone) CrystalSands", map + "UI_Window_TreasureHunt_Start/groupButtonCantGo/btnCantGo" })
		{
			Run(() => InputScript.Find(b) != null, 600, "nothing at " + b);
			Press(b);
		}
		UI_Popup_RequiredAvatar p = Window<UI_Popup_RequiredAvatar>("UI_Popup_RequiredAvatar");
		Assert.Equal("Only a Wolf can go on this hunt!", p.message.text);
		Assert.Equal(4, p.gridAnimals.transform.childCount);	// one head a hunt animal
		Press("UI_Popup_RequiredAvatar/btnCancel");
		// Cancelling closes the popup and brings its grid back to one child within 120 frames;
		// pressing can't-go again reopens it.
		Run(() => !p.IsOpen && p.gridAnimals.transform.childCount == 1, 120, "popup not closed and cleared");
		Press(map + "UI_Window_TreasureHunt_Start/groupButtonCantGo/btnCantGo");
		Window<UI_Popup_RequiredAvatar>("UI_Popup_RequiredAvatar");
		Press("UI_Popup_RequiredAvatar/btnGotoStore");	// the animal store with the hunt's animals only
		Run(() => UI_Window_AvatarCreate.instance?._buttons.Count > 0 && !p.IsOpen, 300, "no animal store");
		Assert.Equal(UI_Window_AvatarCreate.SelectionMode.Mode.Purchase, UI_Window_AvatarCreate.instance.selectionMode.mode);
		// The store opens in purchase mode with exactly the three removed avatars, in the order
		// 2034, 2035, 2.
		Assert.Equal(new[] { "2034", "2035", "2" }, UI_Window_AvatarCreate.instance._buttons.ConvertAll(b => b.avatarInfo.defID));
	}
}
