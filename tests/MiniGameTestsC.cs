using UnityEngine;
using Xunit;

public class MiniGameTestsC : GameTest
{
	static GameObject Obj(Component inRoot, string inPath) { return inRoot.transform.Find(inPath).gameObject; }

	[Fact]
	public void HotCocoaMachinePacksTheFourChoicesIntoTheCocoaEmote()
	{
		LoginTests.ToLobby();
		UICamera.Tap(InputScript.Find("UI_HUD/groupOnOff/btnGames"));
		UI_Btn_MiniGame btn = null;
		Assert.True(EngineLoop.RunUntil(() => (btn = InputScript.Find("UI_Window_Games/Scroll/Grid/HotCocoaMachine")?.GetComponent<UI_Btn_MiniGame>()) != null && btn.button.isEnabled, 300), "games list not shown");
		Assert.Equal(12, btn.transform.parent.childCount);
		UICamera.Tap(btn.gameObject);
		Assert.True(EngineLoop.RunUntil(() => MiniGameBase.instance is HCMGameManager, 1000), "cocoa machine did not start");
		HCMGameManager game = HCMGameManager.Instance;
		EngineLoop.RunFrames(30);
		UICamera.Tap(Obj(game.cupSelector, "Tall"));
		UICamera.Tap(Obj(game.cupSelector, "btnSwapColor"));
		UICamera.Tap(Obj(game.cupSelector, "btnSelectColor"));
		Assert.True(EngineLoop.RunUntil(() => game.cocoaSelector.IsShowing, 200), "cocoa not offered");
		UICamera.Press(game.lever.gameObject, new Vector2(500, 500));
		UICamera.Drag(new Vector2(500, 300));
		UICamera.Release();
		Assert.Equal(1, game.lever.LeverState);
		UICamera.Tap(Obj(game.cocoaSelector, "White"));
		Assert.True(EngineLoop.RunUntil(() => game.toppingSelector1.IsShowing, 300), "toppings not offered");
		Assert.True(game.temperatureWarmEffect.activeSelf && !game.temperatureHotEffect.activeSelf);
		UICamera.Tap(Obj(game.toppingSelector1, "Marshmallow"));
		Assert.True(EngineLoop.RunUntil(() => game.toppingSelector2.IsShowing, 100), "second toppings not offered");
		UICamera.Tap(Obj(game.toppingSelector2, "CinnamonDust"));
		Assert.True(EngineLoop.RunUntil(() => game.enjoyText.activeSelf, 100), "result not shown");
		Assert.True(game.secondaryToppingsMarshmallows[3].activeSelf && !game.secondaryToppingsMarshmallows[2].activeSelf && !game.secondaryToppingsCream[3].activeSelf);
		// cup 1 colour 1 of 2 -> 3, white cocoa 2, marshmallow 1, cinnamon dust on marshmallow 3*2+1 = 7; six bits each
		Assert.Equal("3578", UserInfo.Me.PendingPersistentEmoteDefId);
		Assert.Equal(3 | 2 << 6 | 1 << 12 | 7 << 18, UserInfo.Me.PendingPersistentEmoteData);
		string plays = ChartDataObject<MiniGameDef, MiniGameChartData>.GetDefWithDefID("2933").gameCountVar;
		Assert.True(EngineLoop.RunUntil(() => MiniGameUserData.Shared.GetPlayCount(plays) == 1, 300), "play not counted");
	}

	// A cup once started: the close button asks (AlertChoiceX), its X plays on to the cocoa, and red leaves for the lobby.
	[Fact]
	public void HotCocoaMachineClosePlaysOnWithXAndLeavesWithRed()
	{
		LoginTests.ToLobby();
		OpenGame("HotCocoaMachine");
		Run(() => MiniGameBase.instance is HCMGameManager, 1500, "cocoa machine did not start");
		HCMGameManager game = HCMGameManager.Instance;
		EngineLoop.RunFrames(30);
		UICamera.Tap(Obj(game.cupSelector, "Tall"));
		UICamera.Tap(Obj(game.cupSelector, "btnSelectColor"));
		Play("tap HCM/UI/btnClose", "until AlertChoiceX/btnX 300");
		MiniGameTests.AssertQuestion("AlertChoiceX");
		EngineLoop.RunFrames(200);
		Assert.False(game.cocoaSelector.IsShowing); // paused at the cup
		PlayAndStep("tap AlertChoiceX/btnX");
		Assert.True(EngineLoop.RunUntil(() => game.cocoaSelector.IsShowing, 200), "cocoa not offered");
		Play("tap HCM/UI/btnClose", "until AlertChoiceX/btnRed 300");
		PlayAndStep("tap AlertChoiceX/btnRed");
		Run(() => LevelManager.instance.currentLevelID == "1446" && LevelBase.instance?.loaded == true, 1800, "lobby not back");
	}

	// The close question's green (Retry) at the cocoa stops that cup, puts the lever's light out and starts a new cup.
	[Fact]
	public void HotCocoaMachineRetryStartsANewCup()
	{
		LoginTests.ToLobby();
		OpenGame("HotCocoaMachine");
		Run(() => MiniGameBase.instance is HCMGameManager, 1500, "cocoa machine did not start");
		HCMGameManager game = HCMGameManager.Instance;
		EngineLoop.RunFrames(30);
		UICamera.Tap(Obj(game.cupSelector, "Tall"));
		UICamera.Tap(Obj(game.cupSelector, "btnSelectColor"));
		Run(() => game.cocoaSelector.IsShowing && game.machineLights.leverLights[0].activeSelf, 200, "cocoa not offered");
		Play("tap HCM/UI/btnClose", "until AlertChoiceX/btnGreen 300");
		PlayAndStep("tap AlertChoiceX/btnGreen");
		Assert.False(game.cocoaSelector.IsShowing || game.machineLights.leverLights[0].activeSelf || game.selectedCup.gameObject.activeSelf);
		EngineLoop.RunFrames(60);
		UICamera.Tap(Obj(game.cupSelector, "Mug"));
		UICamera.Tap(Obj(game.cupSelector, "btnSelectColor"));
		Assert.True(EngineLoop.RunUntil(() => game.cocoaSelector.IsShowing, 200), "no new cup");
		Assert.Equal(0, game.selectedCup.cupType);
	}

	// A colour swapped on the retried cup does not carry over: the new cup, confirmed without a swap, has its first colour.
	[Fact]
	public void HotCocoaMachineRetryStartsTheNewCupInItsFirstColour()
	{
		LoginTests.ToLobby();
		OpenGame("HotCocoaMachine");
		Run(() => MiniGameBase.instance is HCMGameManager, 1500, "cocoa machine did not start");
		HCMGameManager game = HCMGameManager.Instance;
		EngineLoop.RunFrames(30);
		UICamera.Tap(Obj(game.cupSelector, "Tall"));
		UICamera.Tap(Obj(game.cupSelector, "btnSwapColor"));
		UICamera.Tap(Obj(game.cupSelector, "btnSelectColor"));
		Run(() => game.cocoaSelector.IsShowing, 200, "cocoa not offered");
		Assert.Equal(1, game.selectedCup.cupColorIndex);
		Play("tap HCM/UI/btnClose", "until AlertChoiceX/btnGreen 300");
		PlayAndStep("tap AlertChoiceX/btnGreen");
		EngineLoop.RunFrames(60);
		UICamera.Tap(Obj(game.cupSelector, "Mug"));
		UICamera.Tap(Obj(game.cupSelector, "btnSelectColor"));
		Run(() => game.cocoaSelector.IsShowing, 200, "no new cup");
		Assert.Equal(0, game.selectedCup.cupColorIndex);
	}

	// The next falling fruit of the flavour asked for (or of another one); the test drops it into the cup at once.
	static GameObject Fruit(bool inGrape)
	{
		GameObject found = null;
		Assert.True(EngineLoop.RunUntil(() => (found = System.Array.Find(Object.FindObjectsOfType<SMFruit>(), f => f.gameObject.activeInHierarchy && f.name.Contains("SM_Grape") == inGrape)?.gameObject) != null, 300), "no fruit");
		return found;
	}

	// Holds the finger over the fruit so the cup slides under it, then lets it fall into the cup.
	static void Catch(SMGameManager inGame, GameObject inFruit)
	{
		Input.SetMouse(inGame.cam.WorldToScreenPoint(inFruit.transform.position), true);
		EngineLoop.Step();
		Input.SetMouse(Input.mousePosition);
		Assert.Equal(inFruit.transform.position.x, inGame.smoothieCup.transform.position.x, 2);
		inFruit.transform.position = inGame.smoothieCup.transform.position;
		EngineLoop.RunFrames(2);
	}

	static int Filled(SMGameManager inGame) { int n = 0; foreach (Transform t in inGame.smoothieCup.transform.Find("Smoothie")) if (t.gameObject.activeSelf) n++; return n; }

	[Fact]
	public void SmoothieFillsOneLevelPerRightFruitLosesOneForAWrongOneAndEndsFullWithTheFlavourEmote()
	{
		SMGameManager game = MiniGameTests.LoadGame<SMGameManager>("21683");
		Assert.True(EngineLoop.RunUntil(() => game.uiManager.popup_pickAFlavor.activeSelf, 300), "flavours not offered");
		Random.InitState(6); // after loading, whose frame count follows the file reads: the fruits that fall on their own then come the same way each run
		UICamera.Tap(game.uiManager.popup_pickAFlavor.transform.Find("btnGrape").gameObject);
		Assert.True(game.fruitHighlight.transform.Find("SM_Grape_Highlight").gameObject.activeSelf);
		Catch(game, Fruit(false));
		Assert.Equal(0, Filled(game));
		Catch(game, Fruit(true));
		Catch(game, Fruit(true));
		Catch(game, Fruit(false));
		Assert.Equal(1, Filled(game));
		for (int i = 0; i < 4; i++) Catch(game, Fruit(true));
		Assert.True(game._gameFinished);
		Assert.Equal(5, Filled(game));
		Assert.True(EngineLoop.RunUntil(() => game.enjoyText.activeSelf, 100), "result not shown");
		Assert.Equal("21810", UserInfo.Me.PendingPersistentEmoteDefId);
		Assert.Equal((int)SMGameManager.SMFlavor.SMFlavor_Grape, UserInfo.Me.PendingPersistentEmoteData);
	}

	[Fact]
	public void PhantomBlastTiltsTheStageToItsLimitRollsTheBallOverTheGemPickupAndCompletesAtTheFinish()
	{
		PhantomBlastGameManager game = MiniGameTests.LoadGame<PhantomBlastGameManager>("21552");
		Assert.True(EngineLoop.RunUntil(() => game.gameStart, 300), "stage not started");
		Transform stage = game.levelManager.currentLevel.transform;
		// Both axes tilt the far edge down (the code turns the axes 45 degrees); the ball rolls down to the gem, then the finish.
		PlayAndStep("axis Horizontal 1", "axis Vertical 1", "wait 60");
		Assert.True(Quaternion.Angle(stage.rotation, Quaternion.Euler(20, 0, 0)) < 0.1f);
		Assert.True(EngineLoop.RunUntil(() => game.gemCount == 5, 120), "gem not picked up");
		Assert.Equal("5", game.uiManager.gemCountLabel.text);
		Assert.False(stage.Find("World/Gem/Mesh").gameObject.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => game.levelCompleted, 120), "finish not reached");
		Assert.True(!game.gameStart && game.uiManager.levelCompleteText.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => game.gameStart, 300), "next stage not started");
		Assert.Equal(2, game.currentLevelIndex);
		Assert.Equal(0, game.gemCount);
	}

	[Fact]
	public void PhantomBlastBallRolledOffTheStageFallsToTheEdgeRespawnsAndTheStageIsPlayedOn()
	{
		PhantomBlastGameManager game = MiniGameTests.LoadGame<PhantomBlastGameManager>("21552");
		Assert.True(EngineLoop.RunUntil(() => game.gameStart, 300), "stage not started");
		// Both axes held back tilt the near edge down: the ball rolls off it and falls to the edge trigger below, which respawns it.
		PlayAndStep("axis Horizontal -1", "axis Vertical -1");
		Assert.True(EngineLoop.RunUntil(() => game.playerBall.isRespawning, 300), "ball did not reach the edge");
		Assert.False(game.gameStart);
		PlayAndStep("axis Horizontal 0", "axis Vertical 0");
		Assert.True(EngineLoop.RunUntil(() => game.gameStart && game.playerBall.isMoving, 300), "ball not respawned");
		// Played on: tilted forward, the ball rolls over the gem to the finish.
		PlayAndStep("axis Horizontal 1", "axis Vertical 1");
		Assert.True(EngineLoop.RunUntil(() => game.levelCompleted, 600), "finish not reached");
		Assert.Equal(5, game.gemCount);
	}
}
