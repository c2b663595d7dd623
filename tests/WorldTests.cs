/*
 * Moves the local avatar through the lobby level and its props using scripted input lines for
 * PlayAndStep and Play, such as tap, tapworld, wait and until. After bounded EngineLoop waits it
 * checks positions, mover states and scene objects. Travel teleports the way a held map building
 * does and checks which scene loads. Visitor feeds an avatar-create message so another player
 * appears, and WalkTo taps a spot and waits for the walk to end. Every test starts from
 * LoginTests.ToLobby, in level 1446.
 */
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
	static void Travel(string defID, string scene)
	{
		// What a map building button does on a held tap (UI_Btn_Map3D.TelportToLevel).
		LevelManager.instance.TeleportToLevel(defID, true, true);
		// Arrival needs the level id, a finished load and a loaded LevelBase within 2400 frames;
		// the scene name then shows which scene came up.
		Assert.True(EngineLoop.RunUntil(() => LevelManager.instance.currentLevelID == defID && LevelManager.instance.levelLoaded && !LevelManager.IsLoading && LevelBase.instance != null && LevelBase.instance.loaded, 2400), "did not arrive in " + defID);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.NotNull(Avatar_Local.instance);
	}

	[Fact]
	public void TravelByMapToTheStoreAndBack()
	{
		LoginTests.ToLobby();
		Travel("1445", "Jamaa_Interior_Store");
		Travel("1446", "Jamaa_World");

		// Back in the lobby, the visitor stands at (1, 0, 2), the fourth to sixth fields of its
		// create message.
		Assert.Equal(new Vector3(1, 0, 2), Visitor().transform.position);
	}

	static AvatarBase Visitor()
	{
		// An avatar create as the fake server sends it for a user entering the room (FakeServerManager.SendDummyAvatarCreates).
		AvatarInfo a = UserInfo.Me.User.CurrentAvInfo;
		// Visitor is the user name, while the avatar name, def and colours come from the local
		// user's current avatar; its 77 is used again by the slide test's uc message.
		NetworkManager.instance.OnStrMessageReceived(new[] { "ac", "1", "77", "1", "0", "2", "90", "", "Visitor", "10", a.avName, a.defID,
			a.colorBody1DefID, a.colorBody2DefID, a.colorPatternDefID, a.colorEyeDefID, a.patternDefID, a.eyeDefID, "0", "0", "2", "0" });
		Assert.True(EngineLoop.RunUntil(() => AvatarManager.GetByUserName("Visitor")?.actor?.finishedBuilding == true, 600), "visitor not shown");
		return AvatarManager.GetByUserName("Visitor");
	}

	[Fact]
	public void TapOnTheGroundWalksThereAndStops()
	{
		LoginTests.ToLobby();
		Actor_Mover_World mover = Avatar_Local.instance.Mover;
		Transform me = Avatar_Local.instance.transform;
		// One step after the tap a path is queued. The walk must end within 40 frames, 0.2 units
		// or less from (4, 0, 3), and 10 more frames must not move the avatar.
		PlayAndStep("tapworld 4 0 3");
		Assert.True(mover.HasNavigationQueue());
		Assert.True(EngineLoop.RunUntil(() => !mover.HasNavigationQueue(), 40), "still walking");
		Vector3 at = me.position;
		Assert.True(Vector3.Distance(at, new Vector3(4, 0, 3)) < 0.2f, "stopped at " + at);
		EngineLoop.RunFrames(10);
		Assert.Equal(at, me.position);
	}

	const string Map = "Camera/Windows/UI_Window_Map3D/";

	[Fact]
	public void MapOpensFromHudAndHeldBuildingTravelsThere()
	{
		LoginTests.ToLobby();
		// The land is tapped before its store building; the other map test taps the building alone
		// and stays put.
		PlayAndStep("wait 2", "tap Camera/Non-Windows/UI_HUD/groupOnOff/btnMap", "until " + Map + "btnClose 300", "wait 15",
			"tap " + Map + "Jamaa/JAMAA - NONE - LAND", "wait 10", "tap " + Map + "Jamaa/Store/JAMAA - JAMAA_STORE - CLOTHINGSTORE");
		Assert.True(EngineLoop.RunUntil(() => LevelManager.instance.currentLevelID == "1445" && LevelBase.instance != null && LevelBase.instance.loaded, 2400), "not in the store");
		// Arriving in the store closes the map window.
		Assert.Null(UI_Window_Map3D.instance);
	}

	[Fact]
	public void SecretAvatarEntersTheSecretAreaByItsButtonAndLeaves()
	{
		LoginTests.ToLobby();
		PlayAndStep("tapworld 8 0 6", "until Level/Gates/SecretGate/Button/btn 300");
		// Walked 11 units away, the button's tween out shrinks it to nothing and a tap misses it; back by the gate it grows again.
		Transform btn = InputScript.Find("Level/Gates/SecretGate/Button/btn").transform;
		PlayAndStep("tapworld 8 0 -5");
		// Waits until the walk to (8, 0, -5) has ended and the button's scale is zero.
		Assert.True(EngineLoop.RunUntil(() => btn.localScale == Vector3.zero && !Avatar_Local.instance.Mover.HasNavigationQueue(), 600), "the button stays shown");
		PlayAndStep("tap Level/Gates/SecretGate/Button/btn", "wait 60");	// no finger reaches a button shrunk to nothing
		Assert.Equal("1446", LevelManager.instance.currentLevelID);
		PlayAndStep("tapworld 8 0 6");
		// Walking back to the gate brings the button to full scale, and this time the tap enters
		// the hideout.
		Assert.True(EngineLoop.RunUntil(() => btn.localScale == Vector3.one, 600), "the button does not show again");
		PlayAndStep("tap Level/Gates/SecretGate/Button/btn");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "Jamaa_Secret_Hideout" && LevelBase.instance != null && LevelBase.instance.loaded, 2400), "not in the secret area");
		Assert.Equal("Secret Hideout", UI_HUD.instance.labelCurrentLevel.text);	// its own name (Level 27350), not the store's
		PlayAndStep("until Level/Gates/ExitGate/Button/btn 300", "tap Level/Gates/ExitGate/Button/btn");
		Assert.True(EngineLoop.RunUntil(() => LevelManager.instance.currentLevelID == "1446" && LevelBase.instance != null && LevelBase.instance.loaded, 2400), "not back in the lobby");
	}

	[Fact]
	public void TappingTheLampTogglesItsLightWithoutWalking()
	{
		LoginTests.ToLobby();
		GameObject light = InputScript.Find("Level/Lamp/Light");
		// The lamp is tapped without walking: the first tap turns the light off, and ten frames
		// later a second tap turns it back on.
		PlayAndStep("tapworld -6 0.5 4");
		Assert.False(light.activeSelf);
		Assert.False(Avatar_Local.instance.Mover.HasNavigationQueue());
		PlayAndStep("wait 10", "tapworld -6 0.5 4");
		Assert.True(light.activeSelf);
	}

	[Fact]
	public void TapsOnTheSkyOrDuringAnExitDoNotWalkAndTapsOffTheGroundUseTheLocalPlane()
	{
		LoginTests.ToLobby();
		Actor_Mover_World mover = Avatar_Local.instance.Mover;
		// A tap high in the sky queues no path, while (40, 0, 10), off the ground, still does.
		PlayAndStep("tapworld 0 40 100");
		Assert.False(mover.HasNavigationQueue());
		PlayAndStep("tapworld 40 0 10");
		Assert.True(mover.HasNavigationQueue());
		// The walk is stopped and an exit is started; during the exit a ground tap queues nothing.
		mover.NavigateStop();
		Avatar_Local.instance.ExitToPos(null);
		PlayAndStep("tapworld 4 0 3");
		Assert.False(mover.HasNavigationQueue());
	}

	[Fact]
	public void SecretButtonRefusesOtherAvatarsWithAPopupAndMapBuildingsWaitForTheirLand()
	{
		LoginTests.ToLobby();
		// The store building is tapped without its land first, so after 30 frames the map is still
		// open and the level unchanged.
		PlayAndStep("wait 2", "tap Camera/Non-Windows/UI_HUD/groupOnOff/btnMap", "until " + Map + "btnClose 300", "wait 3",
			"tap " + Map + "Jamaa/Store/JAMAA - JAMAA_STORE - CLOTHINGSTORE", "wait 30");
		Assert.NotNull(UI_Window_Map3D.instance);
		Assert.Equal("1446", LevelManager.instance.currentLevelID);
		PlayAndStep("tap " + Map + "btnClose", "wait 2");
		Assert.Null(UI_Window_Map3D.instance);
		// With the local avatar switched to def 2035, the secret button shows an OK popup instead,
		// and 30 frames later the avatar is still in the lobby and free to move.
		Avatar_Local.instance.info.defID = "2035";
		PlayAndStep("tapworld 8 0 6", "until Level/Gates/SecretGate/Button/btn 300", "tap Level/Gates/SecretGate/Button/btn", "until UI_Popup_OK 300");
		EngineLoop.RunFrames(30);
		Assert.Equal("1446", LevelManager.instance.currentLevelID);
		Assert.Equal(ActorMoverState.MoveInWorld, Avatar_Local.instance.Mover.State);
	}

	static void WalkTo(string x_y_z)
	{
		PlayAndStep("tapworld " + x_y_z);
		// The walk must end within 100 frames.
		Assert.True(EngineLoop.RunUntil(() => !Avatar_Local.instance.Mover.HasNavigationQueue(), 100), "still walking");
	}

	[Fact]
	public void WalkingOntoTheSlideRidesItToItsEndAndAnotherAvatarSlidesWhenTheServerSaysSo()
	{
		LoginTests.ToLobby();
		AvatarBase me = Avatar_Local.instance;
		// The tapped spot leads onto the slide: the mover enters Slide within 60 frames and is
		// parented to attach, then returns to MoveInWorld within 300 frames.
		PlayAndStep("tapworld -8 0 10");
		Assert.True(EngineLoop.RunUntil(() => me.Mover.State == ActorMoverState.Slide, 60), "no ride");
		Assert.True(EngineLoop.RunUntil(() => me.transform.parent.name == "attach", 30));
		Assert.True(EngineLoop.RunUntil(() => me.Mover.State == ActorMoverState.MoveInWorld, 300), "still riding");
		// The ride must end within 3 units of (-8, 0, 16), and the SlideRide object must be gone.
		Assert.True(Vector3.Distance(me.transform.position, new Vector3(-8, 0, 16)) < 3, "left the ride at " + me.transform.position);
		Assert.Null(GameObject.Find("SlideRide"));
		AvatarBase visitor = Visitor();
		// A uc message naming the visitor's 77 and Slide1 puts it into Slide at once, before any
		// frame runs.
		NetworkManager.instance.OnStrMessageReceived(new[] { "uc", "1", "77", "Slide1", "6" });
		Assert.Equal(ActorMoverState.Slide, visitor.Mover.State);
	}

	[Fact]
	public void WalkingIntoAGateShowsItsButtonWhoseActionCarriesTheAvatarAndThenHidesIt()
	{
		LoginTests.ToLobby();
		Transform me = Avatar_Local.instance.transform;
		WalkTo("-3 0 18");
		PlayAndStep("until Level/Gate/Button 30", "tap Level/Gate/Button", "wait 2");
		// During the gate action the mover is disabled and the avatar is parented to attach; when
		// it ends the button is gone and the avatar is 3 units further along z, at (-3, 0, 21).
		Assert.False(Avatar_Local.instance.Mover.enabled);
		Assert.Equal("attach", me.parent.name);
		Assert.True(EngineLoop.RunUntil(() => Avatar_Local.instance.Mover.enabled, 120), "action did not end");
		Assert.Null(InputScript.Find("Level/Gate/Button"));
		Assert.True(Vector3.Distance(me.position, new Vector3(-3, 0, 21)) < 0.1f);
	}

	[Fact]
	public void DancingInTheSocialSpotStartsItsEffectsAndWalkingOutStopsThem()
	{
		LoginTests.ToLobby();
		Transform spot = GameObject.Find("Level/SocialSpot").transform;
		GameObject fountain = spot.Find("Fountain").gameObject, sparkle = spot.Find("Sparkle").gameObject;
		WalkTo("-3 0 12");
		// Standing in the spot does not start the effects. Dancing starts both within 10 frames,
		// and walking out stops both within 120.
		Assert.False(fountain.activeSelf || sparkle.activeSelf);
		PlayAndStep("tap Camera/Non-Windows/UI_HUD/groupOnOff/btnActions", "until Window_Actions/parentChatNotOpen/Grid/Dance 300", "tap Window_Actions/parentChatNotOpen/Grid/Dance", "wait 10");
		Assert.True(fountain.activeSelf && sparkle.activeSelf);
		PlayAndStep("tapworld 0 0 4");
		Assert.True(EngineLoop.RunUntil(() => !fountain.activeSelf && !sparkle.activeSelf, 120), "effects still on");
	}

	[Fact]
	public void TheSpawnerKeepsItsBoxFullReplacingTheOldestAndItsBallsBounceOffTheGround()
	{
		LoginTests.ToLobby();
		Transform balls = GameObject.Find("InteractiveParent").transform;
		// There are six balls at the start. Once Interactive 6 appears within 61 frames, the count
		// is still six and the first child is Interactive 1.
		Assert.Equal(6, balls.childCount);
		Play("until \"InteractiveParent/Interactive 6\" 61");
		Assert.Equal("Interactive 1", balls.GetChild(0).name);
		Assert.Equal(6, balls.childCount);
		Rigidbody newest = balls.GetChild(5).GetComponent<Rigidbody>();
		// The newest ball must be falling within 5 frames and moving up again, the bounce, within
		// 55 more.
		Assert.True(EngineLoop.RunUntil(() => newest.velocity.y < 0, 5), "not falling");
		Assert.True(EngineLoop.RunUntil(() => newest.velocity.y > 0, 55), "no bounce");
	}

	[Fact]
	public void ThePillarFadesWhileBetweenTheCameraAndTheAvatar()
	{
		LoginTests.ToLobby();
		Material m = GameObject.Find("Level/Pillar").GetComponent<Renderer>().material;
		PlayAndStep("tapworld -10 0 20");
		// From (-10, 0, 20) the pillar stands between camera and avatar, so its material switches
		// to Fade below half alpha; the walk to (-4, 0, 24) must undo this within 120 frames.
		Assert.True(EngineLoop.RunUntil(() => m.shader?.name == "Fade" && m.color.a < 0.5f, 120), "not faded");
		PlayAndStep("tapworld -4 0 24");
		Assert.True(EngineLoop.RunUntil(() => m.shader == null, 120), "not back");
	}

	[Fact]
	public void BalloonsRiseAndATapPopsOne()
	{
		LoginTests.ToLobby();
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<BalloonMover>().Length == 6, 300), "balloons missing");
		Vector3 cam = Camera.main.transform.position;
		// The balloon nearest the camera is the one tapped.
		BalloonMover b = System.Linq.Enumerable.MinBy(Object.FindObjectsOfType<BalloonMover>(), x => Vector3.Distance(x.transform.position, cam));
		Vector3 p = b.transform.position;
		EngineLoop.Step();
		// One step must raise the balloon. The tap then destroys it, which Unity's bool conversion
		// reports as false, leaving five balloons and a BalloonBurst clone.
		Assert.True(b.transform.position.y > p.y);
		p = b.transform.position;
		PlayAndStep(System.FormattableString.Invariant($"tapworld {p.x} {p.y} {p.z}"));
		Assert.False(b);
		Assert.Equal(5, Object.FindObjectsOfType<BalloonMover>().Length);
		Assert.NotNull(GameObject.Find("BalloonBurst(Clone)"));
	}
}
