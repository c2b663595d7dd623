/*
 * Exercises the den: getting there from the HUD, the map and the den map; placing, moving,
 * rotating, putting away, flooring and recycling items in the customize window; locking the den;
 * switching to the aquarium den; and visiting epic dens. Some tests run on the plain login helpers
 * (StoreTests.Login, LoginTests.ToLobby). Those that need the server side, such as the first-visit
 * tutorial, den locking and saved item positions, go through CustomizeOnTheGameServer, which
 * starts the GameServer and WebApiServer kept in the fields. Dispose stops those only when they
 * were started. Level ids used: "1440" is the player's den, "1439" the aquarium den, "3135" the
 * den shop, "1445" the store and "1446" the world, as the failure messages name them.
 */
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
using Xunit;

public class DenTests : GameTest, IDisposable
{
	WebApiServer api;
	GameServer gs;

	/// <summary>
	/// Because IDisposable is listed again, xUnit calls this Dispose. The null checks let it run
	/// after tests that never started the servers.
	/// </summary>
	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}

	/// <summary>
	/// Each wait allows up to 1500 steps; the den counts as reached once level "1440" has loaded
	/// and no load is pending.
	/// </summary>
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
		// The den loaded must be the player's own, which is also what DenManager.MyDen reports.
		Assert.Equal(UserInfo.Me.UserName, LevelManager.instance.DenUserName);
		Assert.Equal(ELevelType.DEN, LevelManager.instance.currentLevelDef.levelType);
		Assert.True(DenManager.MyDen);
	}

	/// <summary>
	/// Path prefix shared by every button of the customize window.
	/// </summary>
	const string Customize = "Camera/Windows/UI_Window_DenCustomize/";

	/// <summary>
	/// With no walk given, Play gets an empty array. The window counts as ready only once the
	/// furniture table lists a "Rug" entry.
	/// </summary>
	static UI_DenCustomize OpenCustomize(params string[] inWalk)
	{
		GoToMyDen();
		EngineLoop.RunFrames(2);
		Play(inWalk);	// a walk first, when one is given
		UICamera.Tap(GameObject.Find("Camera/Non-Windows/UI_HUD/groupOnOff/btnDenCustomize"));
		Assert.True(EngineLoop.RunUntil(() => UI_DenCustomize.instance != null && UI_DenCustomize.instance.IsOpen && Entry("Rug") != null, 300), "customize window did not open");
		return UI_DenCustomize.instance;
	}

	/// <summary>
	/// Matches by GameObject name and returns null when no entry has that name.
	/// GetComponentsInChildren without includeInactive skips inactive entries, so a hidden entry
	/// also counts as absent.
	/// </summary>
	static UI_DenItem Entry(string inName) => UI_DenCustomize.instance.cat.tableFurniture.GetComponentsInChildren<UI_DenItem>().FirstOrDefault(i => i.name == inName);

	/// <summary>
	/// Expects the den to be empty beforehand: it waits for exactly one placed item, so with
	/// another item already placed it times out. The held item it returns is the one just placed,
	/// and the entry's highlight marks it as in use.
	/// </summary>
	static DenItem Place(UI_DenItem inEntry)
	{
		UICamera.Tap(inEntry.gameObject);
		DenItemManager dim = DenItemManager.instance;
		Assert.True(EngineLoop.RunUntil(() => dim.DenItem != null && dim.denItems.Count == 1 && inEntry.highlight.activeSelf, 600), "item not placed");
		return dim.DenItem;
	}

	[Fact]
	public void PlaceMoveRotateAndPutAwayFromTheCustomizeWindow()
	{
		UI_DenCustomize win = OpenCustomize();
		Assert.True(DenManager.instance.Customizing);
		Assert.False(win.groupSwitchDenButton.activeSelf); // a guest cannot switch dens
		// The furniture table has one entry per den accessory the player owns.
		Assert.Equal(UserInfo.Me.User.denAccessories.Count, win.cat.tableFurniture.GetComponentsInChildren<UI_DenItem>().Length);
		UI_DenItem rug = Entry("Rug");
		DenItem item = Place(rug);
		DenItemManager dim = DenItemManager.instance;
		// Dragging hides the item and switches the window from the edit group to the move group.
		// Releasing shows the item and the edit group again.
		dim.DragDenItemStart(); // a finger dragging the placed item, as TouchManager takes it
		EngineLoop.Step();
		Assert.False(item.gameObject.activeSelf);
		Assert.True(win.m_groupItemMove.activeSelf && !win.m_groupItemEdit.activeSelf);
		dim.ReleaseDenItem();
		EngineLoop.Step();
		Assert.True(item.gameObject.activeSelf && win.m_groupItemEdit.activeSelf);
		float y = item.transform.eulerAngles.y;
		UICamera.Tap(GameObject.Find(Customize + "groupItemEdit/btnRotate"));
		// Each rotate press turns the item by 45 degrees, wrapping at 360. For example, 330
		// becomes 15; the comparison is to two decimal places.
		Assert.Equal((y + 45) % 360, item.transform.eulerAngles.y, 2);
		UICamera.Tap(GameObject.Find(Customize + "groupItemEdit/btnPutAway"));
		EngineLoop.Step();
		// Putting away removes the item from the den, clears the held item and takes the highlight
		// off its entry.
		Assert.Empty(dim.denItems);
		Assert.Null(dim.DenItem);
		Assert.False(rug.highlight.activeSelf);
		UICamera.Tap(GameObject.Find(Customize + "groupAll/groupOnOff/groupTopMenu/btnClose"));
		Assert.True(EngineLoop.RunUntil(() => !win.IsOpen, 300), "window did not close");
		// Closing the window also ends customizing mode.
		Assert.False(DenManager.instance.Customizing);
	}

	[Fact]
	public void TappingAPlacedEntryPutsItAwayAndFlooringSwapsBack()
	{
		OpenCustomize();
		DenItemManager dim = DenItemManager.instance;
		Place(Entry("Rug"));
		// A second tap on an entry that is already placed puts the item away.
		UICamera.Tap(Entry("Rug").gameObject);
		EngineLoop.Step();
		Assert.Empty(dim.denItems);
		UI_DenItem floor = Entry("Plain Floor");
		UICamera.Tap(floor.gameObject);
		// Flooring is kept in dim.flooring rather than among the placed items, so denItems stays
		// empty. A second tap on the same entry lifts it again.
		Assert.True(EngineLoop.RunUntil(() => dim.flooring == floor.denAccessoryInfo && floor.highlight.activeSelf, 300), "flooring not laid");
		Assert.Empty(dim.denItems);
		UICamera.Tap(floor.gameObject);
		Assert.Null(dim.flooring);
	}

	[Fact]
	public void RecycleAPlacedItemFromTheCustomizeWindowForGems()
	{
		OpenCustomize();
		DenItemManager dim = DenItemManager.instance;
		DenAccessoryInfo rug = Entry("Rug").denAccessoryInfo;
		Place(Entry("Rug"));
		UICamera.Tap(GameObject.Find(Customize + "groupAll/groupOnOff/groupTopMenu/btnRecycle"));
		UI_Btn_RecycleItem btn = null;
		// Keeps polling until the recycle window's grid holds a button for this rug's info, then
		// captures that button for the tap below.
		Assert.True(EngineLoop.RunUntil(() => (btn = UI_Window_RecycleItem.instance?.grid.GetComponentsInChildren<UI_Btn_RecycleItem>().FirstOrDefault(b => b.itemInfo == rug)) != null, 300), "recycle window not set up");
		Assert.Null(dim.DenItem); // the held item is let go before recycling
		int gems = UserInfo.Me.Gems, count = UserInfo.Me.User.denAccessories.Count;
		UICamera.Tap(btn.gameObject);
		UICamera.Tap(GameObject.Find("Camera/Windows/UI_Window_RecycleItem/confirm/btnYes"));
		Assert.True(EngineLoop.RunUntil(() => UserInfo.Me.User.denAccessories.Count == count - 1, 300), "not recycled");
		// Recycling this rug pays 50 gems and removes one den accessory.
		Assert.Equal(gems + 50, UserInfo.Me.Gems);
		EngineLoop.Step();
		// Checks that every slot is null rather than that the list is empty, because a removed
		// item's slot may still be in the list.
		Assert.True(dim.denItems.All(d => d == null), "placed item not removed");
		// With the only rug recycled, its entry is gone from the list.
		Assert.Null(Entry("Rug"));
	}

	/// <summary>Alice's first visit to her den on the stand-ins (bob online): the tutorial's button opens the customize window.</summary>
	SocialTests.Peer CustomizeOnTheGameServer()
	{
		// The tutorial's customize button, shown on the first visit to the den.
		const string Tutorial = "Camera/Windows/UI_Window_DenTutorial/btnDenCustomize";
		gs = LogIn(out api, out SocialTests.Peer bob);
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnDen");
		// Waits until the avatar can move in the den as well as for the tutorial button, before
		// tapping it.
		Until(() => InputScript.Find(Tutorial) != null && LevelBase.instance?.loaded == true && Avatar_Local.instance?.Mover.State == ActorMoverState.MoveInWorld, "no den tutorial");
		Tap(Tutorial);
		// The "Lamp" entry shows that the den items from the server have been listed. The peer is
		// returned for tests that need a second client.
		Until(() => UI_DenCustomize.instance != null && UI_DenCustomize.instance.IsOpen && Entry("Lamp") != null, "customize window did not open with the den items");
		return bob;
	}

	/// <summary>The tutorial needs a real login (game-server stand-in): the fake server never shows it.</summary>
	[Fact]
	public void FirstVisitToTheDenShowsTheTutorialOnceItsButtonOpensCustomize()
	{
		CustomizeOnTheGameServer();
		// The tutorial's completion is stored as bit 0 of user var "20515".
		Until(() => UserInfo.Me.GetUserVarBit("20515", 0), "tutorial flag not kept"); // so it shows no more
	}

	[Fact]
	public void LockAndUnlockTheDenFromTheCustomizeWindow()
	{
		SocialTests.Peer bob = CustomizeOnTheGameServer();
		// alice's lock request has no answer, and bob's question on his own connection may reach the stand-in first: he asks
		// again (at most 20 times) until the answer is the one looked for.
		string Lock(string inGroup, string inWindow, string inLooked)
		{
			// The lock button sits in the group for the current state, so locking goes through
			// groupDenUnlocked and unlocking through groupDenLocked, in that order.
			Tap(Customize + "groupAll/groupOnOff/groupTopMenu/" + inGroup + "/btnDenLock");
			Tap(inWindow);
			string[] m = null;
			// On the first pass m is null, so the loop always asks at least once. Field 3 of the
			// "dpg" reply is "1" for locked and "0" for unlocked. If 20 replies never match, the
			// last one is returned and the assertion fails on it.
			for (int i = 0; i < 20 && m?[3] != inLooked; i++)
			{
				// Cleared before each question so that only a reply to this question can be
				// matched.
				bob.got.Clear();
				bob.Xt("dpg", "alice");
				Until(() => (m = bob.got.ToArray().FirstOrDefault(g => g[0] == "dpg")) != null, "no den lock answer");
			}
			return m[3];
		}
		Assert.Equal("1", Lock("groupDenUnlocked", "UI_Window_LockDen/btnLockDen", "1"));
		// The window must switch its groups to the locked state before unlocking is tried.
		Until(() => UI_DenCustomize.instance.groupDenLocked.activeSelf && !UI_DenCustomize.instance.groupDenUnlocked.activeSelf, "not shown locked");
		Assert.Equal("0", Lock("groupDenLocked", "UI_Window_UnlockDen/btnUnlockDen", "0"));
	}

	[Fact]
	public void TheCustomizeWindowReopenedInTheSameDenListsTheDenItems()
	{
		CustomizeOnTheGameServer();
		Tap(Customize + "groupAll/groupOnOff/groupTopMenu/btnClose");
		Until(() => !UI_DenCustomize.instance.IsOpen, "window did not close");
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnDenCustomize");
		// The entry must be active in the hierarchy, not just present, in the reopened window.
		Until(() => UI_DenCustomize.instance.IsOpen && Entry("Lamp")?.gameObject.activeInHierarchy == true, "the reopened window lists no den items");
	}

	/// <summary>The stand-in keeps the den state the window sends on closing and sends it back when alice comes into her den again.</summary>
	[Fact]
	public void APlacedLampIsInTheSameSpotAfterLeavingTheDenAndComingBack()
	{
		CustomizeOnTheGameServer();
		// The lamp's position is recorded before closing, since closing the window is what sends
		// the den state to the server.
		Vector3 p = Place(Entry("Lamp")).transform.position;
		Tap(Customize + "groupAll/groupOnOff/groupTopMenu/btnClose");
		const string Map = "Camera/Windows/UI_Window_Map3D/";
		// Leaves through the map to the store, so that coming back loads the den afresh.
		PlayAndStep("wait 30", "tap Camera/Non-Windows/UI_HUD/groupOnOff/btnMap", "until " + Map + "btnClose 300", "wait 15",
			"tap " + Map + "Jamaa/JAMAA - NONE - LAND", "wait 10", "tap " + Map + "Jamaa/Store/JAMAA - JAMAA_STORE - CLOTHINGSTORE");
		Until(() => LevelManager.instance.currentLevelID == "1445" && LevelBase.instance?.loaded == true, "not in the store");
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnDen");
		DenItem lamp = null;
		// Finds the lamp by def id "32002"; null slots are skipped.
		Until(() => (lamp = DenItemManager.instance.denItems.FirstOrDefault(d => d != null && d.denAccessoryInfo.def.defID == "32002")) != null, "the lamp is not back");
		// Allows 0.02 units of drift between the saved and the restored position.
		Assert.True(Vector3.Distance(p, lamp.transform.position) < 0.02f, p + " to " + lamp.transform.position);
	}

	[Fact]
	public void DraggingAPlacedItemMovesItToWhereTheFingerGoes()
	{
		OpenCustomize("tapworld 0.3 0 -3.5", "wait 200");	// a walk first: the customize view is 10 units behind the avatar
		EngineLoop.RunFrames(30);	// the camera settles on the customize view
		DenItem lamp = Place(Entry("Lamp"));
		Vector3 p = lamp.transform.position;
		Assert.Equal(0.05f, p.y, 2);	// on the floor's top, where the view's centre meets it
		// Starts half a unit above the lamp and ends at (2, 0, 1). The invariant formatting keeps
		// a decimal point in the numbers whatever the culture.
		Play(FormattableString.Invariant($"dragworld {p.x} {p.y + 0.5f} {p.z} 2 0 1"));
		EngineLoop.RunFrames(3);	// the finger's lift reaches the den item a frame later
		// Anywhere within 0.3 units of the drag's end point counts. The item must also end up
		// visible, with the edit group showing.
		Assert.True(Vector3.Distance(new Vector3(2, 0, 1), lamp.transform.position) < 0.3f, p + " to " + lamp.transform.position);
		Assert.True(lamp.gameObject.activeSelf && UI_DenCustomize.instance.m_groupItemEdit.activeSelf);
	}

	/// <summary>The den selection's den-shop button to the den shop (3135); its counter sells a second Lamp, whose gems are
	/// spent; the door out to the world; back in the den the customise window lists both Lamps.</summary>
	[Fact]
	public void ALampBoughtInTheDenShopFromTheDenSelectionShowsInTheCustomizeWindow()
	{
		CustomizeOnTheGameServer();
		int gems = UserInfo.Me.Gems;
		Tap(Customize + "groupAll/groupOnOff/groupTopMenu/groupSwitchDenButton/btnChangeDen");
		Window<UI_Window_DenSelection>("UI_Window_DenSelection");
		Tap("UI_Window_DenSelection/btnDenShop");
		// Level "3135" is the den shop; the avatar must exist before it is walked.
		Until(() => LevelManager.instance.currentLevelID == "3135" && !LevelManager.IsLoading && LevelBase.instance?.loaded == true && Avatar_Local.instance != null, "not in the den shop");
		EngineLoop.RunFrames(60);
		// Walks to the counter, waits up to 300 steps for its button, then taps it.
		Play("tapworld 0 0 4.5", "until Level/ShopCounter/Button 300", "tap Level/ShopCounter/Button");
		Tap("UI_Window_Shop/Scroll/Grid/Lamp");
		Until(() => UI_Popup_StoreItem.instance?.buttonBuy.isEnabled == true, "the lamp's popup did not load");
		Tap("UI_Popup_StoreItem/btnBuy");
		// The player already owned one lamp, so a count of two with def id "32002" means the
		// purchase went through. It must have cost 150 gems.
		Until(() => UserInfo.Me.User.denAccessories.Count(a => a.def.defID == "32002") == 2, "the lamp was not bought");
		Assert.Equal(gems - 150, UserInfo.Me.Gems);
		Tap("UI_Popup_StoreItem/btnClose");
		Tap("UI_Window_Shop/btnClose");
		EngineLoop.RunFrames(30);
		// Walking to this point goes through the door out to the world.
		Play("tapworld -4 0 2");
		Until(() => LevelManager.instance.currentLevelID == "1446" && !LevelManager.IsLoading && LevelBase.instance?.loaded == true, "not back in the world");
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnDen");
		Until(() => LevelManager.instance.currentLevelID == "1440" && !LevelManager.IsLoading && LevelBase.instance?.loaded == true, "not in the den");
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnDenCustomize");
		// Only active entries named "Lamp" are counted; there must be exactly two.
		Until(() => UI_DenCustomize.instance.IsOpen && UI_DenCustomize.instance.cat.tableFurniture.GetComponentsInChildren<UI_DenItem>().Count(i => i.name == "Lamp" && i.gameObject.activeInHierarchy) == 2, "the customise window does not list both lamps");
	}

	/// <summary>
	/// Opens a window by name and waits until it is open and of type T. A window of another type
	/// under that name makes the wait time out, so the cast on return cannot fail.
	/// </summary>
	static T Open<T>(string inName) where T : FENSANOR.NGUI.UIWindow
	{
		WindowManager.OpenWindow(inName);
		Assert.True(EngineLoop.RunUntil(() => WindowManager.GetWindow(inName) is T w && w.IsOpen, 300), inName + " did not open");
		return (T)WindowManager.GetWindow(inName);
	}

	/// <summary>
	/// Arrival needs the level def, the level manager and LevelBase all loaded, with no load
	/// pending, within 1500 steps.
	/// </summary>
	static void Arrive(string inDefID)
	{
		Assert.True(EngineLoop.RunUntil(() => LevelManager.instance.currentLevelDef?.defID == inDefID && LevelManager.instance.levelLoaded && !LevelManager.IsLoading && LevelBase.instance.loaded, 1500), "did not arrive in " + inDefID);
	}

	/// <summary>
	/// The den map must list its two buttons in the order "My Den", "Aquarium Den" before the
	/// button with the given GameObject name is tapped.
	/// </summary>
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
	public void SwitchToTheAquariumDenFromTheCustomizeWindow()
	{
		CustomizeOnTheGameServer();
		Tap(Customize + "groupAll/groupOnOff/groupTopMenu/groupSwitchDenButton/btnChangeDen");
		Until(() => InputScript.Find("UI_Window_DenSelection/Scroll/Grid/Aquarium Den") != null, "no den list");
		// The selection lists the player's dens in order; the first is the den the player is in.
		UI_Btn_DenSelectItem[] dens = Window<UI_Window_DenSelection>("UI_Window_DenSelection").grid.GetComponentsInChildren<UI_Btn_DenSelectItem>();
		Assert.Equal(new[] { "Small Den", "Aquarium Den" }, dens.Select(d => d.name));
		UICamera.Tap(dens[0].gameObject); // the active den: nothing happens
		Tap("UI_Window_DenSelection/Scroll/Grid/Aquarium Den");
		// Level "1439" is the aquarium den.
		Until(() => LevelManager.instance.currentLevelDef?.defID == "1439" && LevelManager.instance.levelLoaded && !LevelManager.IsLoading && LevelBase.instance.loaded, "not in the aquarium den");
		// After the switch, the active den room's inventory id is 1.
		Assert.Equal(1, UserInfo.Me.ActiveDenRoomInvId);
		Assert.NotNull(DenAquariumManager.instance);
	}

	[Fact]
	public void EpicDensOnOfferVisitOne()
	{
		GoToMyDen();
		UI_Popup_EpicDens popup = Open<UI_Popup_EpicDens>("UI_Popup_EpicDens");
		// One step lets the popup fill its grid before the buttons are read.
		EngineLoop.Step();
		UI_Btn_EpicDenSelection[] names = popup.grid.GetComponentsInChildren<UI_Btn_EpicDenSelection>();
		// A name in two dens shows once; a den whose calendar is missing is not on offer.
		Assert.Equal(new[] { "Graham", "Liza", "Cosmo" }, names.Select(b => b.uiLabel.text));
		// Taps the third name, and waits until the den loaded belongs to that user.
		UICamera.Tap(names[2].gameObject);
		Assert.True(EngineLoop.RunUntil(() => LevelManager.instance.DenUserName == "Cosmo" && LevelManager.instance.levelLoaded && !LevelManager.IsLoading, 1500), "epic den not visited");
	}

	[Fact]
	public void KeepFishInTheAquariumDen()
	{
		TapDenOnTheDenMap("Aquarium Den");
		Arrive("1439");
		// The aquarium den has two tier-1 fish path points.
		Assert.Equal(2, DenAquariumManager.instance.fishPathPointsTier1.Length);
		DenItemManager dim = DenItemManager.instance;
		DenAccessoryInfo fish = UserInfo.Me.User.denAccessories.Find(a => a.def.defID == "32004");
		// Places the fish through the manager's spawn coroutine rather than through a window tap.
		SYBEVAN.instance.StartCoroutine(dim.External_SpawnDenItem(fish, false));
		Assert.True(EngineLoop.RunUntil(() => dim.DenItem != null, 600), "fish not placed");
		Assert.Equal(DenAccessoryDef.EItemType.FISH, ((DenAccessoryDef)dim.DenItem.denAccessoryInfo.def).itemType);
		// The only placed item must carry the very same info object as the owned fish.
		Assert.Same(fish, dim.denItems.Single().denAccessoryInfo);
	}
}
