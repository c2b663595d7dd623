using UnityEngine;
using Xunit;
using static MiniGameTests;

public class MiniGameTestsD : GameTest
{
	static FallingPhantom FirstPhantom()
	{
		FallingPhantom first = null;
		Assert.True(EngineLoop.RunUntil(() => (first = FallingPhantomsPool.instance?.PhantomList?.Find(p => p.gameObject.activeSelf)) != null, 900), "round not started");
		return first;
	}

	// Ends the round: the fun fact popup's green button shows the ranking of all eight players.
	static GameObject Results()
	{
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("SingleRoundFunFact") != null, 2400), "round did not end");
		AssertFunFact(Shown("SingleRoundFunFact"));
		UICamera.Tap(Shown("SingleRoundFunFact").transform.Find("btnGreen").gameObject);
		return Shown("Results");
	}

	[Fact]
	public void FallingPhantomsFirstPlayerKnockedOutPlacesLastAndTakesTheLastReward()
	{
		FallingPhantomsGameManager game = LoadGame<FallingPhantomsGameManager>("41116");
		Random.InitState(1); // after loading, whose frame count follows the file reads
		FallingPhantom p = FirstPhantom();
		// A tap on the playfield where the first phantom will come down walks the avatar under it.
		Vector3 v = p.fpRigidbody.velocity, at = p.transform.position;
		Play(System.FormattableString.Invariant($"tapworld {at.x + v.x * (at.y - 1f) / -v.y} 2 1.95"));
		Assert.True(EngineLoop.RunUntil(() => !game.Player.activeSelf, 200), "player not hit");
		Assert.Equal("8th", game.uiManager.personalResultsRank.text);
		Assert.Equal("5", game.uiManager.personalResultsReward.text);
		GameObject r = Results();
		Assert.True(r.transform.Find("7/H").gameObject.activeSelf);
		Assert.Equal("8th " + UserInfo.Me.User.CurrentAvInfo.avName + " 5", Text(r, "7/Rank") + " " + Text(r, "7/Name") + " " + Text(r, "7/Gems"));
		Assert.Equal("1st 50", Text(r, "0/Rank") + " " + Text(r, "0/Gems"));
		Assert.Equal(0, MiniGameUserData.FallingPhantoms.GetWinStreak());
	}

	[Fact]
	public void FallingPhantomsSurvivorsShareFirstPlaceAndTheWinCounts()
	{
		FallingPhantomsGameManager game = LoadGame<FallingPhantomsGameManager>("41116");
		Random.InitState(1); // after loading, whose frame count follows the file reads
		game.totalGameTime = 1f;
		FirstPhantom();
		GameObject r = Results();
		for (int i = 0; i < 8; i++) Assert.Equal("1st 50", Text(r, i + "/Rank") + " " + Text(r, i + "/Gems"));
		Assert.True(r.transform.Find("0/H").gameObject.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => MiniGameUserData.FallingPhantoms.GetWinCount() == 1 && MiniGameUserData.FallingPhantoms.GetWinStreak() == 1
			&& MiniGameUserData.FallingPhantoms.GetSurviveCount() == 1, 300), "win not saved");
	}

	[Fact]
	public void FallingPhantomsReplaysAndLeavesForTheLobby()
	{
		LoginTests.ToLobby();
		OpenGame("FallingPhantoms");
		Run(() => MiniGameBase.instance is FallingPhantomsGameManager, 1500, "not started");
		var game = (FallingPhantomsGameManager)MiniGameBase.instance;
		game.totalGameTime = 1f;
		FirstPhantom();
		UICamera.Tap(Results().transform.Find("btnGreen").gameObject); // green replays
		game.totalGameTime = 60f;
		EngineLoop.RunFrames(2);
		Assert.Null(Find("FallingPhantoms/UI/btnClose")); // the new round hides it until its countdown
		FirstPhantom();
		Play("tap FallingPhantoms/UI/btnClose", "until AlertChoiceX/btnX 300");
		AssertQuestion("AlertChoiceX");
		Assert.True(game.IsPaused());
		PlayAndStep("tap AlertChoiceX/btnX"); // X plays on where the round was
		Assert.False(game.IsPaused());
		Play("until FallingPhantoms/UI/btnClose 300", "tap FallingPhantoms/UI/btnClose", "until AlertChoiceX/btnRed 300");
		PlayAndStep("tap AlertChoiceX/btnRed");
		Run(() => LevelManager.instance.currentLevelID == "1446" && LevelBase.instance?.loaded == true, 1800, "lobby not back");
	}
}
