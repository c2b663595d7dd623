using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
using Xunit;

/// <summary>Chat from the HUD on the fake server, which echoes each line back as the room would.</summary>
public class ChatTests : GameTest, IDisposable
{
	WebApiServer api;
	GameServer gs;

	const string Input = "UI_Window_Chat/groupChatBar/groupRegChat/chatInput";

	static void Tap(string path)
	{
		GameObject go = InputScript.Find(path);
		Assert.True(go != null, "nothing to tap at " + path);
		UICamera.Tap(go);
		EngineLoop.RunFrames(2);
	}

	static void Until(Func<bool> done, string what, int frames = 300) { Assert.True(EngineLoop.RunUntil(done, frames), what); }

	/// <summary>Opens chat from the HUD and types the line; "\n" sends it.</summary>
	static void Say(string line)
	{
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnChat");
		Until(() => InputScript.Find(Input) != null, "chat window did not open");
		Tap(Input);
		UICamera.selectedObject.GetComponent<UIInput>().Insert(line);
		EngineLoop.RunFrames(5);
	}

	static UI_Actor Me => Avatar_Local.instance.actorUI;
	static string[] History => UI_ChatHistory.instance.historyLog.Select(i => i.labelMessage.text).ToArray();

	[Fact]
	public void TypedLineShowsInTheBubbleAndTheHistory()
	{
		LoginTests.ToLobby();
		Say("Hello teh jammer!\n");
		Until(() => History.Length == 1, "no history line");
		Assert.Equal("Hello the jammer!", History[0]);
		Assert.Equal("Hello the jammer!", Me.labelChatBubble.text);
		Assert.True(Me.groupChatBubble.activeInHierarchy);
		Assert.False(WindowManager.GetWindow("UI_Window_Chat")?.IsOpen ?? false);
	}

	[Fact]
	public void UnknownWordsAskAgainBlockedWordsWarnAndEmptyLinesCloseAndNoneIsSent()
	{
		LoginTests.ToLobby();
		Say("hi qqqqq\n");
		Until(() => InputScript.Find("CameraPopups/Popups/UI_Popup_OK/btn_ok") != null, "no popup");
		Assert.Equal(LocalizationChartData.GetString("20391"), WindowManager.GetWindow("UI_Popup_OK").GetComponent<FENSANOR.NGUI.UIPopup>().Message);
		Tap("CameraPopups/Popups/UI_Popup_OK/btn_ok");
		Assert.Equal("hi qqqqq", InputScript.Find(Input).GetComponent<UIInput>().value);
		Tap("UI_Window_Chat/groupChatBar/btnClose");

		Say("hi zorbleflap\n");
		Until(() => UI_Window_ProtectiveChat.instance != null, "no warning");
		Assert.True(UI_Window_ProtectiveChat.instance.highSeverityObject.activeSelf);
		Assert.Null(InputScript.Find(Input));
		Until(() => UI_Window_ProtectiveChat.instance == null, "warning stays", 400);

		Say("   \n");
		Assert.Null(InputScript.Find(Input));
		EngineLoop.RunFrames(30);
		Assert.Empty(History);
	}

	[Fact]
	public void ARepeatedLineKeepsTheBubbleUpEightSecondsFromTheLastOne()
	{
		LoginTests.ToLobby();
		// Another user in the room and two equal lines from them, as the server relays them (FakeServerManager's "uc" echo shape).
		AvatarInfo a = UserInfo.Me.User.CurrentAvInfo;
		NetworkManager.instance.OnStrMessageReceived(new[] { "ac", "1", "77", "1", "0", "2", "90", "", "Visitor", "10", a.avName, a.defID,
			a.colorBody1DefID, a.colorBody2DefID, a.colorPatternDefID, a.colorEyeDefID, a.patternDefID, a.eyeDefID, "0", "0", "2", "0" });
		Until(() => AvatarManager.GetByUserName("Visitor")?.actor?.finishedBuilding == true, "visitor not shown", 600);
		UI_Actor visitor = AvatarManager.GetByUserName("Visitor").actorUI;
		string[] line = { "uc", "1", "77", "hey", "0", "0", "0" };
		NetworkManager.instance.OnStrMessageReceived(line);
		EngineLoop.RunFrames(150);
		NetworkManager.instance.OnStrMessageReceived(line);
		EngineLoop.RunFrames(150);
		Assert.True(visitor.groupChatBubble.activeSelf);
		Assert.Equal("hey", visitor.labelChatBubble.text);
		Assert.Equal(new[] { "hey", "hey" }, History);
		EngineLoop.RunFrames(100);
		Assert.False(visitor.groupChatBubble.activeSelf);
	}

	[Fact]
	public void BubbleOnlyAccountsPickCannedLinesAndNoChatAccountsGetNone()
	{
		LoginTests.ToLobby();
		// The server suspends typed chat ("fd" fc on): the account drops to canned (bubble) chat.
		NetworkManager.instance.OnStrMessageReceived(new[] { "fd", "-1", "fc", "1", "0", "0", "0" });
		Until(() => InputScript.Find("CameraPopups/Popups/UI_Popup_OK/btn_ok") != null, "no popup");
		Assert.Equal(AccountChatType.Bubble, UserInfo.Me.ChatSettingCurrent);
		Tap("CameraPopups/Popups/UI_Popup_OK/btn_ok");
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnChat");
		Until(() => InputScript.Find("CameraPopups/Popups/UI_Popup_OK/btn_ok") != null, "no popup");
		Assert.Null(InputScript.Find(Input));
		Tap("CameraPopups/Popups/UI_Popup_OK/btn_ok");

		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnBubbleChat");
		Until(() => InputScript.Find("UI_Window_BubbleChat/groupBubbleChatButtons/categoryGrid/Hello!") != null, "no canned chat");
		Tap("UI_Window_BubbleChat/groupBubbleChatButtons/categoryGrid/Hello!");
		Tap("UI_Window_BubbleChat/groupBubbleChatButtons/chatGrid/Hi!");
		Until(() => History.Length == 1, "no history line");
		Assert.Equal("Hi!", History[0]);
		Assert.Equal("Hi!", Me.labelChatBubble.text);

		UserInfo.Me.ChatSettingCurrent = AccountChatType.NoChat;
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnBubbleChat");
		Until(() => InputScript.Find("CameraPopups/Popups/UI_Popup_OK/btn_ok") != null, "no popup");
		EngineLoop.RunFrames(30);
		Assert.Null(InputScript.Find("UI_Window_BubbleChat"));
	}

	/// <summary>Parties: "sj" is answered by the game-server stand-in (the fake server drops it).</summary>
	[Fact]
	public void SeeThePartyScheduleAndJoinThePartyThatIsOn()
	{
		api = new WebApiServer(0); api.AddAccount("alice", "secret"); api.Start();
		gs = new GameServer(0, ChartsDir); gs.Link(api); gs.Start();
		Environment.SetEnvironmentVariable("WEB_API_URL", "http://127.0.0.1:" + api.Port + "/");
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", gs.Port.ToString());
		const string Login = "Camera/Windows/UI_Window_Account_Login/";
		StartToMain();
		Until(() => InputScript.Find(Login + "groupFirstPlay/btnLogIn") != null, "no login window", 1200);
		Tap(Login + "groupFirstPlay/btnLogIn");
		Tap(Login + "groupNotLoading/groupLoggedOut/InputGroup/UserNameInput");
		UICamera.selectedObject.GetComponent<UIInput>().Insert("alice");
		Tap(Login + "groupNotLoading/groupLoggedOut/InputGroup/PasswordInput");
		UICamera.selectedObject.GetComponent<UIInput>().Insert("secret");
		EngineLoop.RunFrames(2);
		Tap(Login + "groupNotLoading/groupLoggedOut/InputGroup/btnLogIn");
		Assert.True(Net(() => InputScript.Find("Camera/Non-Windows/UI_HUD/groupOnOff/btnParties") != null && LevelBase.instance != null && LevelBase.instance.loaded), "not in the world");
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnParties");
		Until(() => InputScript.Find("UI_Window_Parties/Grid/11") != null, "no party schedule");
		UI_Btn_Party[] list = InputScript.Find("UI_Window_Parties/Grid").GetComponentsInChildren<UI_Btn_Party>();
		Assert.Equal(new[] { "Jamaa Jam", "Beach Bash" }, list.Take(12).Select(b => b.labelPartyName.text).Distinct().OrderByDescending(n => n));
		// A party is open from its half-hour slot until 25 minutes after; the list starts at the slot that is on (or starts within 5 minutes).
		bool on = PartyManager.instance.parties[0].startTime <= DateTime.UtcNow;
		EngineLoop.RunFrames(2);
		Assert.Equal(on, list[0].groupGoNowButton.activeSelf);
		Assert.False(list[1].groupGoNowButton.activeSelf);
		Tap("UI_Window_Parties/Grid/" + (on ? "0" : "1"));
		if (!on) { Until(() => InputScript.Find("CameraPopups/Popups/UI_Popup_OK/btn_ok") != null, "no popup"); return; }
		Assert.True(Net(() => LevelManager.instance.currentLevelID == "40400" && LevelBase.instance != null && LevelBase.instance.loaded), "party not joined");
		Assert.Same(PartyManager.instance.parties[0].partyDef, LevelManager.instance.currentPartyDef);
	}

	/// <summary>Runs frames until done while the stand-in answers over its socket in real time.</summary>
	static bool Net(Func<bool> done)
	{
		for (var sw = System.Diagnostics.Stopwatch.StartNew(); !done(); System.Threading.Thread.Sleep(1))
		{
			if (sw.ElapsedMilliseconds > 10000) return false;
			EngineLoop.Step();
		}
		return true;
	}

	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
