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
}
