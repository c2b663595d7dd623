using UnityEngine;
using Xunit;
using static MiniGameTests;

public class MiniGameTestsE : GameTest
{
	// A finger's quick tap on the playfield; the game reads it as mouse button 0, as a phone simulates it.
	static void TapScreen(Vector3 inAt)
	{
		Input.SetTouches(new Touch { position = inAt, phase = TouchPhase.Began });
		EngineLoop.Step();
		Input.SetTouches();
		EngineLoop.Step();
	}

	[Fact]
	public void PillBugsOneShotDownTheColumnClearsTheBluePegsAndPaysScorePlusBonusForBugsLeft()
	{
		PillBugsGameManager game = LoadGame<PillBugsGameManager>("1460");
		Assert.True(EngineLoop.RunUntil(() => game.UI_DifficultySelect.gameObject.activeInHierarchy, 600), "difficulty select not shown");
		Random.InitState(1); // after loading, whose frame count follows the file reads
		EngineLoop.RunFrames(5);
		UICamera.Tap(Shown("btnEasy"));
		EngineLoop.RunFrames(5);
		UICamera.Tap(game.UI_LevelSelect.levels[0].gameObject);
		// The first level shows the instructions until they are tapped, then "ready" and "go".
		Assert.StartsWith("Hold and drag to aim", Shown("Instructions").GetComponent<UILabel>().text);
		UICamera.Tap(Shown("Instructions"));
		Assert.True(EngineLoop.RunUntil(() => game.playLevel, 300), "level did not start");
		Assert.Equal(3, game.pillBugs);
		// Six pegs stand in one column under the shooter: two blue, two multi, two purple. One shot straight down hits them all.
		TapScreen(new Vector3(100, 100, 0));
		Assert.Equal(2, game.pillBugs);
		AssertFunFact(Shown("SingleRoundFunFact"));
		UICamera.Tap(Shown("SingleRoundFunFact").transform.Find("btnGreen").gameObject);
		GameObject result = Shown("MultiLevel");
		Assert.Equal(MiniGameBase.EWinCondition.SUCCESS, game.winCondition);
		Assert.Equal(6, game.pegsHit);
		Assert.Equal(100 + 200 + 2 * 20 + 2 * 50, game.score); // blue pegs 1x and 2x, purple, multi
		Assert.Equal("640", Text(result, "Score")); // plus 100 for each of the two bugs left
		Assert.Equal("32", Text(result, "Gems"));
		Assert.True(EngineLoop.RunUntil(() => MiniGameUserData.PillBugs.GetHighScore(0) == 640 && MiniGameUserData.PillBugs.GetBugsHitCount() == 6, 300), "counts not saved");
	}

	// A peg given two hit points stands after the first shot's hit and falls to the second shot's.
	[Fact]
	public void PillBugsBluePegWithTwoHitPointsFallsToTheSecondShot()
	{
		PillBugsGameManager game = LoadGame<PillBugsGameManager>("1460");
		Assert.True(EngineLoop.RunUntil(() => game.UI_DifficultySelect.gameObject.activeInHierarchy, 600), "difficulty select not shown");
		Random.InitState(1); // after loading, whose frame count follows the file reads
		EngineLoop.RunFrames(5);
		UICamera.Tap(Shown("btnEasy"));
		EngineLoop.RunFrames(5);
		UICamera.Tap(game.UI_LevelSelect.levels[0].gameObject);
		UICamera.Tap(Shown("Instructions"));
		Assert.True(EngineLoop.RunUntil(() => game.playLevel, 300), "level did not start");
		Peg peg = System.Array.Find(Object.FindObjectsOfType<Peg>(), p => p.pegColor == Peg.EPegColor.BLUE);
		peg.hitPoints = 2;
		TapScreen(new Vector3(100, 100, 0));
		Assert.True(EngineLoop.RunUntil(() => peg.hitPoints == 1 && game.shooterTrajectory.gameObject.activeSelf, 300), "peg not hit once, or no second shot");
		TapScreen(new Vector3(100, 100, 0));
		Assert.True(EngineLoop.RunUntil(() => peg == null, 300), "peg not cleared by the second hit");
		Assert.True(EngineLoop.RunUntil(() => game.winCondition == MiniGameBase.EWinCondition.SUCCESS, 300), "level not won");
	}

	[Fact]
	public void LongShotLaunchFliesRollsToAStopOnTheGroundAndPaysGemsForTheDistance()
	{
		LongShotGameManager game = LoadGame<LongShotGameManager>("29502");
		Random.InitState(7); // after loading, whose frame count follows the file reads
		// The fade, "ready", the armadillo climbing into the bucket, then the launcher spins.
		Assert.True(EngineLoop.RunUntil(() => game.touchControls.activeInHierarchy, 600), "launcher not started");
		EngineLoop.RunFrames(10);
		// The bucket reels in from its start distance toward half of it, so the spin and the throw's power grow.
		Assert.InRange(game.launcher.launchPoint.localPosition.y, 0.5f, 0.75f);
		UICamera.Press(game.touchControls, new Vector2(512, 384));
		UICamera.Release();
		Assert.True(game.gameStart);
		Assert.True(EngineLoop.RunUntil(() => game.player.rbody.velocity.y < 0f, 60), "not thrown");
		// It lands, bounces, knocks over a rock that slows it and rolls until it stands on the ground, which ends the run.
		var rollLoops = new System.Collections.Generic.HashSet<RuntimeAudioObject>();	// the roll's loop sound, made once and kept to the end (a loop that ends at once is made again every frame)
		Assert.True(EngineLoop.RunUntil(() => { if (game.player.rollLoop != null) rollLoops.Add(game.player.rollLoop); return GameObject.Find("SingleRoundFunFact") != null; }, 1800), "run did not end");
		Assert.Single(rollLoops);
		GameObject fact = Shown("SingleRoundFunFact");
		AssertFunFact(fact);
		Assert.Equal(0f, game.player.rbody.velocity.x);
		Assert.Contains(Object.FindObjectsOfType<LongShotObject>(), o => o.isObstacle && o.endState.activeSelf);
		int distance = (int)game.distance;
		Assert.True(distance > 20, "distance " + distance);
		Assert.Equal(Mathf.CeilToInt(game.player.transform.position.x), distance);
		UICamera.Tap(fact.transform.Find("btnGreen").gameObject);
		GameObject result = Shown("SingleRound");
		Assert.Equal(distance.ToString(), Text(result, "Score"));
		Assert.Equal((Mathf.CeilToInt(distance * 0.1f) + game.gemCount).ToString(), Text(result, "Gems"));
		Assert.True(EngineLoop.RunUntil(() => MiniGameUserData.LongShot.GetHighScore() == distance, 300), "high score not saved");
	}
}
