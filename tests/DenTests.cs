using System.Linq;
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
		LoginTests.ToLobby();
		EngineLoop.RunFrames(2);
		UICamera.Tap(GameObject.Find("Camera/Non-Windows/UI_HUD/groupOnOff/btnMap"));
		Assert.True(EngineLoop.RunUntil(() => InputScript.Find("Camera/Windows/UI_Window_Map3D/groupDenButton/btnGoToDen") != null, 600), "no den button on the map");
		UICamera.Tap(GameObject.Find("Camera/Windows/UI_Window_Map3D/groupDenButton/btnGoToDen"));
		Arrive("1440");
		Assert.Equal(UserInfo.Me.UserName, LevelManager.instance.DenUserName);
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

	static T Open<T>(string inName) where T : FENSANOR.NGUI.UIWindow
	{
		WindowManager.OpenWindow(inName);
		Assert.True(EngineLoop.RunUntil(() => WindowManager.GetWindow(inName) is T w && w.IsOpen, 300), inName + " did not open");
		return (T)WindowManager.GetWindow(inName);
	}

	static void Arrive(string inDefID)
	{
		Assert.True(EngineLoop.RunUntil(() => LevelManager.instance.currentLevelDef?.defID == inDefID && LevelManager.instance.levelLoaded && !LevelManager.IsLoading && LevelBase.instance.loaded, 1500), "did not arrive in " + inDefID);
	}

	static void TapDenOnTheDenMap(string inName)
	{
		StoreTests.Login();
		Assert.True(EngineLoop.RunUntil(() => UI_HUD.instance != null && !LevelManager.IsLoading, 1500), "no HUD");
		UI_Map_Dens map = Open<UI_Map_Dens>("UI_Map_Dens");
		Assert.Equal(new[] { "My Den", "Aquarium Den" }, map.gridSelectDen.GetComponentsInChildren<UI_Btn_MapItem>().Select(b => b.labelDenName.text));
		UICamera.Tap(map.gridSelectDen.transform.Find(inName).gameObject);
	}

	[Fact]
	public void GoToADenFromTheDenMap()
	{
		TapDenOnTheDenMap("My Den");
		Arrive("1440");
		Assert.Equal(ELevelType.DEN, LevelManager.instance.currentLevelDef.levelType);
		Assert.NotNull(Avatar_Local.instance);
	}

	[Fact]
	public void RotateAndRecycleAPlacedItemForGems()
	{
		GoToMyDen();
		DenItemManager dim = DenItemManager.instance;
		DenAccessoryInfo rug = UserInfo.Me.User.denAccessories.Find(a => a.def.defID == "32001");
		SYBEVAN.instance.StartCoroutine(dim.External_SpawnDenItem(rug, false));
		Assert.True(EngineLoop.RunUntil(() => dim.DenItem != null, 600), "item not placed");
		float y = dim.DenItem.transform.eulerAngles.y;
		dim.RotateDenItem(true, true);
		Assert.Equal((y + 45) % 360, dim.DenItem.transform.eulerAngles.y, 2);
		dim.SendDenStateChange();
		dim.ResetDenItem(); // what the customize window's recycle button does before opening the window
		UI_Window_RecycleItem win = Open<UI_Window_RecycleItem>("UI_Window_RecycleItem");
		win.Setup(UI_Window_RecycleItem.ERecycleType.DEN_ACC);
		int gems = UserInfo.Me.Gems, count = UserInfo.Me.User.denAccessories.Count;
		win.grid.GetComponentsInChildren<UI_Btn_RecycleItem>().First(b => b.itemInfo == rug).BtnClicked_Recycle();
		win.BtnClicked_Confirm_Yes();
		Assert.True(EngineLoop.RunUntil(() => UserInfo.Me.User.denAccessories.Count == count - 1, 300), "not recycled");
		Assert.Equal(gems + 50, UserInfo.Me.Gems);
		EngineLoop.Step();
		Assert.True(dim.denItems.All(d => d == null), "placed item not removed");
	}

	[Fact]
	public void SwitchToAnotherOwnedDen()
	{
		GoToMyDen();
		UserInfo.Me.IsGuest = false;
		UI_Window_DenSelection win = Open<UI_Window_DenSelection>("UI_Window_DenSelection");
		UI_Btn_DenSelectItem[] dens = win.grid.GetComponentsInChildren<UI_Btn_DenSelectItem>();
		Assert.Equal(new[] { "Small Den", "Aquarium Den" }, dens.Select(d => d.name));
		UICamera.Tap(dens[0].gameObject);
		UICamera.Tap(dens[1].gameObject);
		Arrive("1439");
		Assert.Equal(1, UserInfo.Me.ActiveDenRoomInvId);
		Assert.NotNull(DenAquariumManager.instance);
	}

	[Fact]
	public void EpicDensOnOfferVisitOne()
	{
		GoToMyDen();
		UI_Popup_EpicDens popup = Open<UI_Popup_EpicDens>("UI_Popup_EpicDens");
		EngineLoop.Step();
		UI_Btn_EpicDenSelection[] names = popup.grid.GetComponentsInChildren<UI_Btn_EpicDenSelection>();
		// A name in two dens shows once; a den whose calendar is missing is not on offer.
		Assert.Equal(new[] { "Graham", "Liza", "Cosmo" }, names.Select(b => b.uiLabel.text));
		UICamera.Tap(names[2].gameObject);
		Assert.True(EngineLoop.RunUntil(() => LevelManager.instance.DenUserName == "Cosmo" && LevelManager.instance.levelLoaded && !LevelManager.IsLoading, 1500), "epic den not visited");
	}

	[Fact]
	public void KeepFishInTheAquariumDen()
	{
		TapDenOnTheDenMap("Aquarium Den");
		Arrive("1439");
		Assert.Equal(2, DenAquariumManager.instance.fishPathPointsTier1.Length);
		DenItemManager dim = DenItemManager.instance;
		DenAccessoryInfo fish = UserInfo.Me.User.denAccessories.Find(a => a.def.defID == "32004");
		SYBEVAN.instance.StartCoroutine(dim.External_SpawnDenItem(fish, false));
		Assert.True(EngineLoop.RunUntil(() => dim.DenItem != null, 600), "fish not placed");
		Assert.Equal(DenAccessoryDef.EItemType.FISH, ((DenAccessoryDef)dim.DenItem.denAccessoryInfo.def).itemType);
		Assert.Same(fish, dim.denItems.Single().denAccessoryInfo);
	}
}
