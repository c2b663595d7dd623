using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
	static void Travel(string defID, string scene)
	{
		// What a map building button does on a held tap (UI_Btn_Map3D.TelportToLevel).
		LevelManager.instance.TeleportToLevel(defID, true, true);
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

		// An avatar create as the fake server sends it for a user entering the room (FakeServerManager.SendDummyAvatarCreates).
		AvatarInfo a = UserInfo.Me.User.CurrentAvInfo;
		NetworkManager.instance.OnStrMessageReceived(new[] { "ac", "1", "77", "1", "0", "2", "90", "", "Visitor", "10", a.avName, a.defID,
			a.colorBody1DefID, a.colorBody2DefID, a.colorPatternDefID, a.colorEyeDefID, a.patternDefID, a.eyeDefID, "0", "0", "2", "0" });
		Assert.True(EngineLoop.RunUntil(() => AvatarManager.GetByUserName("Visitor")?.actor?.finishedBuilding == true, 600), "visitor not shown");
		Assert.Equal(new Vector3(1, 0, 2), AvatarManager.GetByUserName("Visitor").transform.position);
	}

	static void Play(params string[] lines)
	{
		var script = new InputScript(lines);
		while (!script.Step()) EngineLoop.Step();
		EngineLoop.Step();
		Assert.False(script.failed);
	}

	[Fact]
	public void TapOnTheGroundWalksThereAndStops()
	{
		LoginTests.ToLobby();
		Actor_Mover_World mover = Avatar_Local.instance.Mover;
		Transform me = Avatar_Local.instance.transform;
		Play("tapworld 4 0 3");
		Assert.True(mover.HasNavigationQueue());
		Assert.True(EngineLoop.RunUntil(() => !mover.HasNavigationQueue(), 300), "still walking");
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
		Play("wait 2", "tap Camera/Non-Windows/UI_HUD/groupOnOff/btnMap", "until " + Map + "btnClose 300",
			"tap " + Map + "Jamaa/JAMAA - NONE - LAND", "wait 3", "tap " + Map + "Jamaa/Store/JAMAA - JAMAA_STORE - CLOTHINGSTORE");
		Assert.True(EngineLoop.RunUntil(() => LevelManager.instance.currentLevelID == "1445" && LevelBase.instance != null && LevelBase.instance.loaded, 2400), "not in the store");
		Assert.Null(UI_Window_Map3D.instance);
	}

	[Fact]
	public void SecretAvatarEntersTheSecretAreaByItsButtonAndLeaves()
	{
		LoginTests.ToLobby();
		Play("tapworld 8 0 6", "until Level/Gates/SecretGate/Button/btn 300", "tap Level/Gates/SecretGate/Button/btn");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "Jamaa_Secret_Hideout" && LevelBase.instance != null && LevelBase.instance.loaded, 2400), "not in the secret area");
		Play("until Level/Gates/ExitGate/Button/btn 300", "tap Level/Gates/ExitGate/Button/btn");
		Assert.True(EngineLoop.RunUntil(() => LevelManager.instance.currentLevelID == "1446" && LevelBase.instance != null && LevelBase.instance.loaded, 2400), "not back in the lobby");
	}

	[Fact]
	public void TappingTheLampTogglesItsLightWithoutWalking()
	{
		LoginTests.ToLobby();
		GameObject light = InputScript.Find("Level/Lamp/Light");
		Play("tapworld -6 0.5 4");
		Assert.False(light.activeSelf);
		Assert.False(Avatar_Local.instance.Mover.HasNavigationQueue());
		Play("wait 10", "tapworld -6 0.5 4");
		Assert.True(light.activeSelf);
	}

	[Fact]
	public void TapsOnTheSkyOrDuringAnExitDoNotWalkAndTapsOffTheGroundUseTheLocalPlane()
	{
		LoginTests.ToLobby();
		Actor_Mover_World mover = Avatar_Local.instance.Mover;
		Play("tapworld 0 40 100");
		Assert.False(mover.HasNavigationQueue());
		Play("tapworld 40 0 10");
		Assert.True(mover.HasNavigationQueue());
		mover.NavigateStop();
		Avatar_Local.instance.ExitToPos(null);
		Play("tapworld 4 0 3");
		Assert.False(mover.HasNavigationQueue());
	}

	[Fact]
	public void SecretButtonRefusesOtherAvatarsWithAPopupAndMapBuildingsWaitForTheirLand()
	{
		LoginTests.ToLobby();
		Play("wait 2", "tap Camera/Non-Windows/UI_HUD/groupOnOff/btnMap", "until " + Map + "btnClose 300", "wait 3",
			"tap " + Map + "Jamaa/Store/JAMAA - JAMAA_STORE - CLOTHINGSTORE", "wait 30");
		Assert.NotNull(UI_Window_Map3D.instance);
		Assert.Equal("1446", LevelManager.instance.currentLevelID);
		Play("tap " + Map + "btnClose", "wait 2");
		Assert.Null(UI_Window_Map3D.instance);
		Avatar_Local.instance.info.defID = "2035";
		Play("tapworld 8 0 6", "until Level/Gates/SecretGate/Button/btn 300", "tap Level/Gates/SecretGate/Button/btn", "until UI_Popup_OK 300");
		EngineLoop.RunFrames(30);
		Assert.Equal("1446", LevelManager.instance.currentLevelID);
		Assert.Equal(ActorMoverState.MoveInWorld, Avatar_Local.instance.Mover.State);
	}
}
