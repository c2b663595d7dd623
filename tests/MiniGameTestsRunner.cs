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
		UICamera.Tap(MiniGameTests.Shown("SingleRoundFunFact").transform.Find("btnGreen").gameObject);
		GameObject result = MiniGameTests.Shown("MultiLevel");
		int distance = (int)game.GetPlayerDistance();
		Assert.Equal(0, game.player.health);
		Assert.InRange(distance, 50, 64);
		Assert.Equal("3", MiniGameTests.Text(result, "Gems"));
		Assert.Equal(distance.ToString(), MiniGameTests.Text(result, "Score"));
		Assert.True(EngineLoop.RunUntil(() => MiniGameUserData.PhantomRunner.GetHighScore() == distance, 300), "high score not saved");
	}

	[Fact]
	public void PhantomRunnerWallTappedBreaksAndTheRunnerPassesItUnhurt()
	{
		PhantomRunGameManager game = MiniGameTests.LoadGame<PhantomRunGameManager>("1474");
		Assert.True(EngineLoop.RunUntil(() => game.uiManager.startScreen.activeSelf, 600), "start screen not shown");
		Play("tap PhantomRun/UI/Start/btnStart", "wait 20", "tapworld 10 1 0");
		Assert.Single(Object.FindObjectsOfType<Minigames.PhantomRunner.PhantomWall>(), w => w.wallBroken);
		Assert.True(EngineLoop.RunUntil(() => game.GetPlayerDistance() > 15, 300), "runner stopped");
		Assert.Equal(3, game.player.health);
	}
}
