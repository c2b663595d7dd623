/*
 * Tests the Claw and Overflow mini-games and the ways into and out of Overflow: loading directly,
 * from the games list and from the offline list. Unity's Random is seeded before a round so its
 * outcome repeats. Overflow's puzzle is solved by tapping tiles as a player would, with
 * SolveOverflow searching tile turns along the water's way.
 */
using UnityEngine;
using Xunit;
using static MiniGameTests;

public class MiniGameTestsB : GameTest
{
	/// <summary>
	/// Taps a child of inRoot found by its path; a wrong path leaves Find returning null and the
	/// gameObject access throws.
	/// </summary>
	static void Tap(GameObject inRoot, string inPath) { UICamera.Tap(inRoot.transform.Find(inPath).gameObject); }

	// One claw round from the menu: drop, hold, rise, results tween, then the game's own result screen.
	static void ClawRound(ClawGameManager inGame, int inSeed)
	{
		GameObject ui = inGame.transform.Find("UI").gameObject;
		// btnYes on the menu starts the round, and groupButtonFX shows once the go text is done.
		Tap(ui, "Menu/btnYes");
		Assert.True(EngineLoop.RunUntil(() => inGame.groupButtonFX.activeSelf, 100), "go text did not finish");
		// Seeding just before the drop makes the round repeat; the test relies on seed 1 catching
		// the gift and seed 3 missing it.
		Random.InitState(inSeed);
		Tap(ui, "Drop");
		Assert.True(EngineLoop.RunUntil(() => inGame.resultsObj.activeSelf, 300), "claw did not come back up");
		// Either the winner popup or the menu popup ends the round.
		Assert.True(EngineLoop.RunUntil(() => inGame.winnerPopUp.activeSelf || inGame.menuPopUp.activeSelf, 100), "no result screen");
	}

	[Fact]
	public void ClawGivesThePrizeOnlyWhenTheGiftIsCaughtAndOffersARetryOtherwise()
	{
		ClawGameManager game = LoadGame<ClawGameManager>("41110");
		Assert.True(EngineLoop.RunUntil(() => game.menuPopLabel.text == "Play?", 100), "menu not shown");
		ClawRound(game, 1);
		Assert.True(game.giftObj.activeSelf);
		Assert.Equal("Plushie", game.prizeNameLabel.text);
		// Keeping the prize brings back the Play? menu for the next round.
		Tap(game.winnerPopUp, "btnKeep");
		Assert.Equal("Play?", game.menuPopLabel.text);
		ClawRound(game, 3);
		Assert.False(game.giftObj.activeSelf);
		Assert.False(game.winnerPopUp.activeSelf);
		// A miss offers Try again? instead of a prize.
		Assert.Equal("Try again?", game.menuPopLabel.text);
	}

	// Turns the n-th tile of the water's way by tapping it, as a player would, until the water reaches a goal.
	static bool SolveOverflow(OverflowGrid inGrid, int n)
	{
		// The water's way is recomputed on every call because any tap can change it; a way that
		// already ends on a goal tile counts as solved.
		var path = inGrid.CreateWaterPath();
		if (path.Count > 0 && inGrid.IsGoalTile(path[path.Count - 1])) return true;
		// Candidates for position n are the tile already at n when the way is longer than n, the
		// start tile when n is 0, and otherwise any non-empty, non-goal tile not yet on the way
		// that is one step from tile n - 1 (|row difference| + |col difference| = 1).
		foreach (OverflowTile t in inGrid.Tiles)
		{
			if (path.Count > n ? t != path[n] : n == 0 ? t != inGrid.StartTile : (t.type == OverflowTile.TileType.Empty || inGrid.IsGoalTile(t) || path.Contains(t)
				|| Mathf.Abs(t.row - path[n - 1].row) + Mathf.Abs(t.col - path[n - 1].col) != 1)) continue;
			// Each candidate gets four tries. If the way now reaches it at index n, the search
			// moves on to n + 1; otherwise the tile is tapped to turn it and 20 frames pass. If no
			// turn works, the next candidate is tried, and false sends the caller back to turning
			// its own tile.
			for (int i = 0; i < 4; i++)
			{
				var now = inGrid.CreateWaterPath();
				if (now.Count > n && now[n] == t && SolveOverflow(inGrid, n + 1)) return true;
				UICamera.Tap(t.gameObject);
				EngineLoop.RunFrames(20);
			}
		}
		return false;
	}

	[Fact]
	public void OverflowPaysGemsPerTileTheWaterCrossesOnTheWayToTheGoalAndItsResultGoesOnToTheNextLevel()
	{
		OverflowGameManager game = LoadGame<OverflowGameManager>("41111");
		Random.InitState(7);
		UICamera.Tap(Shown("btnEasy"));
		// Easy is chosen after seeding Random with 7, so the same puzzle is built on every run;
		// the start button is enabled once the grid has its start tile.
		Assert.True(EngineLoop.RunUntil(() => game.uiManager.waterStartButton.isEnabled && game.grid.StartTile != null, 100), "level not built");
		Assert.True(SolveOverflow(game.grid, 0), "no way through");
		// The first tile of the way is not counted, so a way of 8 tiles gives 7 tiles and 7 × 2 =
		// 14 gems on the SimplePVP result.
		int tiles = game.grid.CreateWaterPath().Count - 1;
		UICamera.Tap(game.uiManager.waterStartButton.gameObject);
		AssertFunFact(Shown("SingleRoundFunFact"));
		UICamera.Tap(Shown("SingleRoundFunFact").transform.Find("btnGreen").gameObject);
		Assert.Equal((tiles * 2).ToString(), Text(Shown("SimplePVP"), "Gems"));
		// The saved best must be that gem count with a level count of 1.
		Assert.True(EngineLoop.RunUntil(() => MiniGameUserData.Overflow.GetGemCount() == tiles * 2 && MiniGameUserData.Overflow.GetLevelCount() == 1, 100), "best not saved");
		UICamera.Tap(Shown("SimplePVP").transform.Find("btnGreen").gameObject);
		// The green button moves on to level 2 with the start and close buttons ready.
		Assert.True(EngineLoop.RunUntil(() => game.currentLevel == 2 && game.uiManager.waterStartButton.isEnabled && game.uiManager.closeButton.activeSelf, 100), "next level not built");
	}

	// Medium, Hard and Expert each start at their own first level (11, 21, 31) with their own puzzle and gems per tile; the close leaves.
	[Fact]
	public void OverflowMediumHardAndExpertEachBuildTheirOwnPuzzle()
	{
		OverflowGameManager game = LoadGame<OverflowGameManager>("41111");
		string[] names = { "Medium", "Hard", "Expert" };
		for (int d = 1; d <= 3; d++)
		{
			UICamera.Tap(Shown("btn" + names[d - 1]));
			Assert.True(EngineLoop.RunUntil(() => game.uiManager.waterStartButton.isEnabled && game.grid.StartTile != null, 300), "level not built");
			// For d = 1, 2, 3 the grid must have solution lengths 7, 9, 11, loop counts 0, 1, 1,
			// and 3, 4, 5 gems per tile.
			Assert.Equal(new[] { 5 + 2 * d, d / 2, d + 2 }, new[] { game.grid.solutionLength, game.grid.allowedLoopCount, game.difficulties[d].gemsAwardedPerTile });
			// extraPathTileCount must be d or d + 1.
			Assert.InRange(game.grid.extraPathTileCount, d, d + 1);
			// Closing asks through AlertChoiceX, whose red button leaves the game.
			PlayAndStep("tap Overflow/UI/btnClose", "until AlertChoiceX/btnRed 300", "tap AlertChoiceX/btnRed");
			Run(() => MiniGameBase.instance == null && LevelBase.instance?.loaded == true, 1800, "lobby not back");
			// After each of the first two difficulties, the level is loaded again to get back to
			// the difficulty menu.
			if (d < 3) { LevelManager.instance.TeleportToLevel("41111"); Run(() => (game = MiniGameBase.instance as OverflowGameManager) != null, 1000, "Overflow did not start again"); }
		}
	}

	[Fact]
	public void OverflowFromTheGamesListRetriesAMissAndItsRedButtonLeavesForTheLobby()
	{
		LoginTests.ToLobby();
		// OpenGame enters Overflow through the games list.
		OpenGame("Overflow");
		Run(() => MiniGameBase.instance is OverflowGameManager, 1500, "Overflow did not start");
		// Starting the water at once on Easy, without turning any tiles, is expected to miss and
		// bring up the retry question.
		PlayAndStep("wait 30", "tap Overflow/UI/Difficulty/btnEasy", "wait 60", "tap Overflow/UI/InGame/btnWater", "until SingleRoundFunFact/btnGreen 600",
			"tap SingleRoundFunFact/btnGreen", "until AlertChoice/btnGreen 300");
		AssertQuestion();
		// Green retries; the second miss is answered with red, which must lead back to level 1446.
		PlayAndStep("tap AlertChoice/btnGreen", "wait 60", "tap Overflow/UI/InGame/btnWater",
			"until SingleRoundFunFact/btnGreen 600", "tap SingleRoundFunFact/btnGreen", "until AlertChoice/btnRed 300", "tap AlertChoice/btnRed");
		Run(() => LevelManager.instance.currentLevelID == "1446" && LevelBase.instance?.loaded == true, 1800, "lobby not back");
	}

	// The offline list, opened from the login window, names each game and enters it by its level; leaving goes back.
	[Fact]
	public void TheOfflineListOpensOverflowByNameAndLeavingItGoesBackToTheLogin()
	{
		StartToMain();
		const string w = "Camera/Windows/UI_Window_Account_Login/";
		// Waiting for the Match-3 entry shows the offline list has been filled before Overflow's
		// entry is tapped.
		PlayAndStep("until " + w + "groupFirstPlay/btnLogIn 1200", "tap " + w + "groupFirstPlay/btnLogIn", "wait 5", "tap " + w + "groupNotLoading/btnOfflineMode",
			"until Camera/Windows/UI_Window_OfflineMode/Scroll/Grid/Match-3 600", "tap Camera/Windows/UI_Window_OfflineMode/Scroll/Grid/Overflow");
		Run(() => MiniGameBase.instance is OverflowGameManager, 1500, "Overflow did not start");
		PlayAndStep("wait 30", "tap Overflow/UI/btnClose");
		// Leaving a game started from the offline list goes to level 1470 instead of the lobby.
		Run(() => LevelManager.instance.currentLevelID == "1470" && LevelBase.instance?.loaded == true, 1800, "login not back");
	}
}
