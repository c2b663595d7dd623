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

	/// <summary>Opens chat from the HUD and types the line; "\n" sends it.</summary>
	static void Say(string line)
	{
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnChat");
		Run(() => InputScript.Find(Input) != null, 300, "chat window did not open");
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
		Run(() => History.Length == 1, 300, "no history line");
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
		Run(() => InputScript.Find("CameraPopups/Popups/UI_Popup_OK/btn_ok") != null, 300, "no popup");
		Assert.Equal(LocalizationChartData.GetString("20391"), WindowManager.GetWindow("UI_Popup_OK").GetComponent<FENSANOR.NGUI.UIPopup>().Message);
		Tap("CameraPopups/Popups/UI_Popup_OK/btn_ok");
		Assert.Equal("hi qqqqq", InputScript.Find(Input).GetComponent<UIInput>().value);
		Tap("UI_Window_Chat/groupChatBar/btnClose");

		Say("hi zorbleflap\n");
		Run(() => UI_Window_ProtectiveChat.instance != null, 300, "no warning");
		Assert.True(UI_Window_ProtectiveChat.instance.highSeverityObject.activeSelf);
		Assert.Null(InputScript.Find(Input));
		Run(() => UI_Window_ProtectiveChat.instance == null, 400, "warning stays");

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
		Run(() => AvatarManager.GetByUserName("Visitor")?.actor?.finishedBuilding == true, 600, "visitor not shown");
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
		Run(() => InputScript.Find("CameraPopups/Popups/UI_Popup_OK/btn_ok") != null, 300, "no popup");
		Assert.Equal(AccountChatType.Bubble, UserInfo.Me.ChatSettingCurrent);
		Tap("CameraPopups/Popups/UI_Popup_OK/btn_ok");
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnChat");
		Run(() => InputScript.Find("CameraPopups/Popups/UI_Popup_OK/btn_ok") != null, 300, "no popup");
		Assert.Null(InputScript.Find(Input));
		Tap("CameraPopups/Popups/UI_Popup_OK/btn_ok");

		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnBubbleChat");
		Run(() => InputScript.Find("UI_Window_BubbleChat/groupBubbleChatButtons/categoryGrid/Hello!") != null, 300, "no canned chat");
		Tap("UI_Window_BubbleChat/groupBubbleChatButtons/categoryGrid/Hello!");
		Tap("UI_Window_BubbleChat/groupBubbleChatButtons/chatGrid/Hi!");
		Run(() => History.Length == 1, 300, "no history line");
		Assert.Equal("Hi!", History[0]);
		Assert.Equal("Hi!", Me.labelChatBubble.text);

		UserInfo.Me.ChatSettingCurrent = AccountChatType.NoChat;
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnBubbleChat");
		Run(() => InputScript.Find("CameraPopups/Popups/UI_Popup_OK/btn_ok") != null, 300, "no popup");
		EngineLoop.RunFrames(30);
		Assert.Null(InputScript.Find("UI_Window_BubbleChat"));
	}

	/// <summary>Parties: "sj" is answered by the game-server stand-in (the fake server drops it).</summary>
	[Fact]
	public void SeeThePartyScheduleAndJoinThePartyThatIsOn()
	{
		gs = StartStandIns(out api);
		StartToMain();
		LogInThroughTheWindow(() => InputScript.Find("Camera/Non-Windows/UI_HUD/groupOnOff/btnParties") != null && LevelBase.instance != null && LevelBase.instance.loaded);
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnParties");
		Run(() => InputScript.Find("UI_Window_Parties/Grid/11") != null, 300, "no party schedule");
		UI_Btn_Party[] list = InputScript.Find("UI_Window_Parties/Grid").GetComponentsInChildren<UI_Btn_Party>();
		Assert.Equal(new[] { "Jamaa Jam", "Beach Bash" }, list.Take(12).Select(b => b.labelPartyName.text).Distinct().OrderByDescending(n => n));
		// A party is open from its half-hour slot until 25 minutes after; the list starts at the slot that is on (or starts within 5 minutes).
		bool on = PartyManager.instance.parties[0].startTime <= DateTime.UtcNow;
		EngineLoop.RunFrames(2);
		Assert.Equal(on, list[0].groupGoNowButton.activeSelf);
		Assert.False(list[1].groupGoNowButton.activeSelf);
		PartyDef tapped = PartyManager.instance.parties[0].partyDef;	// the list moves on at each slot's 25th minute
		Tap("UI_Window_Parties/Grid/" + (on ? "0" : "1"));
		if (!on) { Run(() => InputScript.Find("CameraPopups/Popups/UI_Popup_OK/btn_ok") != null, 300, "no popup"); return; }
		Until(() => LevelManager.instance.currentLevelID == tapped.levelRef && LevelBase.instance != null && LevelBase.instance.loaded, "party not joined");
		Assert.Equal(tapped.defID, LevelManager.instance.currentPartyDef.defID);
		// Each party's room is its own level, which the HUD names as the party (Beach Bash's room read "Jamaa Jam")
		Assert.Equal(LocalizationChartData.GetString(tapped.localizedName), UI_HUD.instance.labelCurrentLevel.text);
	}

	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
