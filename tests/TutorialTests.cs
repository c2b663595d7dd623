using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The new-player tutorial: a player who has not visited the hub (user var 19813 is 0) is sent to level 18713.</summary>
public class TutorialTests : GameTest, IDisposable
{
	const string Login = "Camera/Windows/UI_Window_Account_Login/";

	public new void Dispose() { base.Dispose(); Environment.SetEnvironmentVariable("FAKE_NEW_PLAYER", null); }

	static void ToTutorial()
	{
		Environment.SetEnvironmentVariable("FAKE_NEW_PLAYER", "1");
		StartToMain();
		Tap(Login + "groupFirstPlay/btnLogIn");
		Tap(Login + "groupNotLoading/btnSkip");
		Assert.True(EngineLoop.RunUntil(() => LevelBase.instance != null && LevelBase.instance.loaded && LevelManager.instance.currentLevelID == "18713", 2400), "tutorial level not joined");
	}

	[Fact]
	public void NewPlayerMeetsPeckThenSkipsToTheWorld()
	{
		ToTutorial();
		Assert.True(EngineLoop.RunUntil(() => TutorialManager.avatarPeck != null && TutorialManager.avatarPeck.transform.localScale == Vector3.one, 600), "Peck did not appear");
		Assert.True(LocalSaveManager.GetBool("InTutorial", true));
		Tap("botRight_grp/btnSkip");
		Assert.True(EngineLoop.RunUntil(() => LevelBase.instance != null && LevelBase.instance.loaded && LevelManager.instance.currentLevelID == "1446", 2400), "world not joined");
		// Skipping marks the hub visited (19813) and "just finished" (27872), which the HUD spends on the what-next popup once the world is shown.
		Assert.Equal((1, 1), (UserInfo.Me.GetUserVar("19813"), UserInfo.Me.GetUserVar("27872")));
	}

	[Fact]
	public void PecksLineWithAnAnalyticsIdGoesOnWithoutAnAnalyticsManager()
	{
		ToTutorial();
		Assert.False(TutorialManager.instance.bridgePath.gameObject.activeSelf);	// Peck is yet to say his welcome
		// His welcome line gets an analytics id and is followed by a second line; no analytics manager is there.
		TutorialManager.instance.welcomeDialogue[0].analyticsID = "22076";
		TutorialManager.instance.welcomeDialogue.Add(new DialogueItem { textID = "30715", audioID = "30730" });
		AnalyticsManager.instance.UnsetInstanceInternal();
		Assert.True(EngineLoop.RunUntil(() => TutorialManager.avatarPeck.actorUI?.labelChatBubble.text == LocalizationChartData.GetString("30715"), 1200), "Peck stopped at the line with the analytics id");
		Assert.True(EngineLoop.RunUntil(() => TutorialManager.instance.bridgePath.gameObject.activeSelf, 900), "Peck did not start over the bridge");
	}

	[Fact]
	public void NewPlayerFollowsPeckToTheChestAndWalksIntoJamaa()
	{
		// The Player's script, played in three parts to look at the greeting and the reward on the way.
		string[] lines = File.ReadAllLines(Path.Combine(RepoRoot, "Player", "Scripts", "tutorial.txt"));
		int a = Array.IndexOf(lines, "tap UI_HUD/groupOnOff/btnCustomizeAvatar"), c = Array.IndexOf(lines, "tap UI_Window_AvatarCustomize/btnClose"), b = Array.IndexOf(lines, "tap UI_Popup_Gift/visible/ok/btnOK");
		Environment.SetEnvironmentVariable("FAKE_NEW_PLAYER", "1");
		StartToMain();
		Play(lines[..a]);
		// Crossing the bridge fired its trigger's event (set in the level view), so the helpers greet.
		Assert.Equal(LocalizationChartData.GetString("18734"), TutorialNPCManager.NPCs[0].actorUI.labelChatBubble.text);
		Play(lines[a..c]);
		// The customiser's Peck has his own name on his name bar (his Avatar row once named him by the tutorial level's text).
		Assert.Equal("Peck", InputScript.Find("CustomizationPeck/UI_Actor(Clone)/Panel/groupNameBar/groupBarSelectionScale/labelNameBar").GetComponent<UILabel>().text);
		// Peck's last tip stands in his bubble, not in his name bar.
		Assert.Equal(LocalizationChartData.GetString("30717"), InputScript.Find("Tutorial/UI/CustomizationGUI/TextBubble/Label").GetComponent<UILabel>().text);
		Play(lines[c..b]);
		Assert.Equal("50 Gems", ((UI_Popup_Gift)WindowManager.GetWindow("UI_Popup_Gift")).labelItemName.text);
		Play(lines[b..]);
		Assert.True(LevelBase.instance.loaded && LevelManager.instance.currentLevelID == "1446");
		Assert.Equal(1, UserInfo.Me.GetUserVar("19813"));
		// Peck's reminders (repeated every 10 s on the shared coroutine runner) ended when the player did as asked.
		AudioDef line = AudioChartData.GetDefWithDefID("30730");
		float last = line.runtimeLastPlayedTime;
		EngineLoop.RunFrames(330);
		Assert.Equal(last, line.runtimeLastPlayedTime);
	}
}
