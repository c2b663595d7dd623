using UnityEngine;
using Xunit;

public class DenTests : GameTest
{
	static void GoToMyDen()
	{
		StoreTests.Login();
		Assert.True(EngineLoop.RunUntil(() => UI_HUD.instance != null && !LevelManager.IsLoading, 1500), "no HUD");
		UI_HUD.instance.BtnClicked_Den();
		Assert.True(EngineLoop.RunUntil(() => LevelManager.instance.currentLevelDef?.defID == "1440" && LevelManager.instance.levelLoaded && !LevelManager.IsLoading, 1500), "den did not load");
	}

	[Fact]
	public void GoToOwnDenFromTheMap()
	{
		GoToMyDen();
		Assert.Equal(ELevelType.DEN, LevelManager.instance.currentLevelDef.levelType);
		Assert.True(DenManager.MyDen);
	}

	[Fact]
	public void PlaceMoveAndPutAwayADenItem()
	{
		GoToMyDen();
		DenItemManager dim = DenItemManager.instance;
		DenAccessoryInfo rug = UserInfo.Me.User.denAccessories.Find(a => a.def.defID == "32001");
		SYBEVAN.instance.StartCoroutine(dim.External_SpawnDenItem(rug, false));
		Assert.True(EngineLoop.RunUntil(() => dim.DenItem != null && dim.denItems.Count == 1, 600), "item not placed");
		DenItem item = dim.DenItem;
		dim.DragDenItemStart();
		Assert.False(item.gameObject.activeSelf);
		dim.ReleaseDenItem();
		Assert.True(item.gameObject.activeSelf);
		dim.RotateDenItem(true, true);
		dim.RemoveAccessory(item);
		EngineLoop.Step();
		Assert.Empty(dim.denItems);
		Assert.Null(dim.DenItem);
	}

	[Fact]
	public void LockAndUnlockTheDen()
	{
		GoToMyDen();
		bool? status = null;
		MessageDispatcher.AddListener("Network.dpg", m => status = (bool)((DictionaryMessage)m)["status"]);
		DenXtHandler.RequestDenLockSet(true, true);
		DenXtHandler.RequestDenLockGet(UserInfo.Me.UserName);
		Assert.True(EngineLoop.RunUntil(() => status == true, 300), "den not locked");
		DenXtHandler.RequestDenLockSet(false, false);
		DenXtHandler.RequestDenLockGet(UserInfo.Me.UserName);
		Assert.True(EngineLoop.RunUntil(() => status == false, 300), "den not unlocked");
	}
}
