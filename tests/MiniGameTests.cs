/*
 * Shares helpers for mini-game tests and tests Finger Dodge. LoadGame logs in, teleports to a
 * game's level and returns its MiniGameBase instance. Shown, Text, AssertFunFact and
 * AssertQuestion find and check result popups by name, and MiniGameTestsB imports them with using
 * static.
 */
using UnityEngine;
using Xunit;

public class MiniGameTests : GameTest
{
	// Logs in on the fake server and joins the game's level through the level manager, as the games list does.
	internal static T LoadGame<T>(string inLevelID) where T : MiniGameBase
	{
		LevelManager.startScene = "Main";
		StartToMain();
		// Login needs a start avatar, and 2034 is used only when none is set.
		if (string.IsNullOrEmpty(GlobalSettingsManager.instance.startAvatarID)) GlobalSettingsManager.instance.startAvatarID = "2034";
		NetworkManager.LoginToFakeServer();
		Assert.True(EngineLoop.RunUntil(() => UserInfo.Me.User != null && LevelManager.instance.levelLoaded, 3000), "not logged in");
		LevelManager.instance.TeleportToLevel(inLevelID);
		// The game counts as started once MiniGameBase.instance has type T, which must happen
		// within 1000 frames.
		Assert.True(EngineLoop.RunUntil(() => MiniGameBase.instance is T, 1000), inLevelID + " did not start");
		return (T)MiniGameBase.instance;
	}

	internal static GameObject Shown(string inName)
	{
		GameObject go = null;
		// The lambda stores each lookup in go, so the found object is returned without a second
		// search.
		Assert.True(EngineLoop.RunUntil(() => (go = GameObject.Find(inName)) != null, 600), inName + " not shown");
		return go;
	}

	/// <summary>
	/// transform.Find returns null for a wrong path, and the GetComponent call after it then
	/// throws.
	/// </summary>
	internal static string Text(GameObject inParent, string inPath) { return inParent.transform.Find(inPath).GetComponent<UILabel>().text; }

	// The fun fact popup shows one of its game's facts (FactRef of its MiniGame row).
	internal static void AssertFunFact(GameObject inPopup)
	{
		string fact = Text(inPopup, "FunFact/Fact");
		Assert.NotEqual("-1", fact);
		// The shown text must be one of the localized facts listed in factsIDs of this game's
		// MiniGame row.
		Assert.Contains(fact, MiniGameChartData.GetDefWithDefID(MiniGameBase.instance.miniGameID).factsIDs.ConvertAll(id => LocalizationChartData.GetString(FactsChartData.GetDefWithDefID(id).fact)));
	}

	// The close and retry question (the popup set's AlertChoice, or AlertChoiceX whose X plays on) asks and names its buttons.
	internal static void AssertQuestion(string inPopup = "AlertChoice")
	{
		GameObject q = Shown(inPopup);
		// The message and both button labels are joined with spaces, so one assertion checks all
		// three.
		Assert.Equal("Do you want to try again or quit? Retry Quit", Text(q, "Message") + " " + Text(q, "btnGreen/Label") + " " + Text(q, "btnRed/Label"));
	}

	static FingerDodgeGameManager FingerDodgeShown()
	{
		FingerDodgeGameManager game = LoadGame<FingerDodgeGameManager>("17319");
		// The touch controls show with the start menu, and 5 more frames pass before the test
		// presses.
		Assert.True(EngineLoop.RunUntil(() => game.touchControls.activeInHierarchy, 200), "start menu not shown");
		EngineLoop.RunFrames(5);
		return game;
	}

	[Fact]
	public void FingerDodgeClimbsWhileHeldAndPaysGemsForDistanceAndGoalsWhenLifted()
	{
		FingerDodgeGameManager game = FingerDodgeShown();
		// Holding the press and moving 116 up must make the player climb past y 12 within 100
		// frames.
		Play("press FingerDodge/UI/TouchControls", "move 0 116");
		Assert.True(EngineLoop.RunUntil(() => game.Player.transform.position.y > 12f, 100), "player did not climb");
		Play("release");
		int distance = int.Parse(game.distanceLabel.text);
		// The gem label must read 10 during play, and the result screen adds three gems per unit
		// of distance, so distance 15 gives 15 × 3 + 10 = 55.
		Assert.Equal("10", game.gemCountLabel.text);
		AssertFunFact(Shown("SingleRoundFunFact"));
		UICamera.Tap(Shown("SingleRoundFunFact").transform.Find("btnGreen").gameObject);
		Assert.Equal((distance * 3 + 10).ToString(), Text(Shown("SingleRound"), "Gems"));
		Assert.True(EngineLoop.RunUntil(() => MiniGameUserData.FingerDodge.GetHighScore() == distance, 300), "high score not saved");
	}

	[Fact]
	public void FingerDodgeForgivesOneEarlyLiftThenFails()
	{
		FingerDodgeGameManager game = FingerDodgeShown();
		// A lift before the game has started only shows the finger-down warning and does not end
		// the game.
		UICamera.Press(game.touchControls, new Vector2(512, 384));
		UICamera.Release();
		Assert.False(game.GameStart);
		Assert.True(game.fingerDownPopUpText.activeSelf);
		Assert.False(game.gameOverPopUpText.activeSelf);
		EngineLoop.RunFrames(5);
		// A second press starts the game, and lifting during it ends the game with the game-over
		// text.
		UICamera.Press(game.touchControls, new Vector2(512, 384));
		Assert.True(game.GameStart);
		UICamera.Release();
		Assert.True(game.gameOverPopUpText.activeSelf);
	}
}
