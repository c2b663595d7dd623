/*
 * Drives the runner minigame frame by frame in three tests: a run that loses its lives at the
 * walls and pays the gems passed, the close button's question pausing the run and then resuming or
 * leaving, and a tapped wall breaking so the runner keeps full health. Helpers come from
 * MiniGameTests by class name.
 */
using UnityEngine;
using Xunit;

public class MiniGameTestsRunner : GameTest
{
	[Fact]
	public void PhantomRunnerEndsOnTheThirdWallAndPaysTheGemsPassed()
	{
		PhantomRunGameManager game = MiniGameTests.LoadGame<PhantomRunGameManager>("1474");
		Assert.True(EngineLoop.RunUntil(() => game.uiManager.startScreen.activeSelf, 600), "start screen not shown");
		UICamera.Tap(game.uiManager.startScreen.transform.Find("btnStart").gameObject);
		// Walls stand every 20 units from x 10 and a gem 5 units before each: three walls take the three lives.
		MiniGameTests.AssertFunFact(MiniGameTests.Shown("SingleRoundFunFact"));
		// Each wall's Stumble is played twice (the second a repeat of the current state); the runner still falls at the end.
		Assert.Equal("Fall_Down", Object.FindObjectOfType<Actor>().currentAnim);
		UICamera.Tap(MiniGameTests.Shown("SingleRoundFunFact").transform.Find("btnGreen").gameObject);
		GameObject result = MiniGameTests.Shown("MultiLevel");
		// The distance is truncated to whole units, the same number the Score label shows.
		int distance = (int)game.GetPlayerDistance();
		Assert.Equal(0, game.player.health);
		// The third wall stands at x 50 (10 + 2 × 20), so the fall comes there or a little past
		// it.
		Assert.InRange(distance, 50, 64);
		// One gem lies before each of the three walls, so three are paid.
		Assert.Equal("3", MiniGameTests.Text(result, "Gems"));
		Assert.Equal(distance.ToString(), MiniGameTests.Text(result, "Score"));
		Assert.True(EngineLoop.RunUntil(() => MiniGameUserData.PhantomRunner.GetHighScore() == distance, 300), "high score not saved");
	}

	// The close button's three-way question (AlertChoiceThreeX): X plays on where the run was, red leaves for the lobby.
	[Fact]
	public void PhantomRunnerClosePlaysOnWithXAndLeavesWithRed()
	{
		LoginTests.ToLobby();
		OpenGame("PhantomRunner");
		Run(() => MiniGameBase.instance is PhantomRunGameManager, 1500, "runner did not start");
		PhantomRunGameManager game = (PhantomRunGameManager)MiniGameBase.instance;
		// The 20 frames of waiting let the run move before the close button opens the question.
		Play("until PhantomRun/UI/Start/btnStart 600", "tap PhantomRun/UI/Start/btnStart", "wait 20", "tap PhantomRun/UI/Hud/btnClose", "until AlertChoiceThreeX/btnX 300");
		GameObject q = MiniGameTests.Shown("AlertChoiceThreeX");
		Assert.Equal("Do you want to try again, quit or keep playing? Retry Quit Play on", string.Join(" ", System.Array.ConvertAll(new[] { "Message", "btnGreen/Label", "btnRed/Label", "btnBlue/Label" }, l => MiniGameTests.Text(q, l))));
		// The distance holding still over 30 frames shows the open question pauses the run.
		float at = game.GetPlayerDistance();
		EngineLoop.RunFrames(30);
		Assert.Equal(at, game.GetPlayerDistance());
		PlayAndStep("tap AlertChoiceThreeX/btnX");
		// Moving more than one unit within 100 frames shows X resumed the run.
		Assert.True(EngineLoop.RunUntil(() => game.GetPlayerDistance() > at + 1, 100), "run not resumed");
		Play("tap PhantomRun/UI/Hud/btnClose", "until AlertChoiceThreeX/btnRed 300");
		PlayAndStep("tap AlertChoiceThreeX/btnRed");
		Run(() => LevelManager.instance.currentLevelID == "1446" && LevelBase.instance?.loaded == true, 1800, "lobby not back");
	}

	[Fact]
	public void PhantomRunnerWallTappedBreaksAndTheRunnerPassesItUnhurt()
	{
		PhantomRunGameManager game = MiniGameTests.LoadGame<PhantomRunGameManager>("1474");
		Assert.True(EngineLoop.RunUntil(() => game.uiManager.startScreen.activeSelf, 600), "start screen not shown");
		// The world tap at x 10 lands on the first wall.
		Play("tap PhantomRun/UI/Start/btnStart", "wait 20", "tapworld 10 1 0");
		Assert.Single(Object.FindObjectsOfType<Minigames.PhantomRunner.PhantomWall>(), w => w.wallBroken);
		Assert.True(EngineLoop.RunUntil(() => game.GetPlayerDistance() > 15, 300), "runner stopped");
		// All three lives remain, so passing the broken wall cost none.
		Assert.Equal(3, game.player.health);
	}
}
