/*
 * Runs the game client in-process through its avatar screens: naming and adding animals, clothing,
 * colours, eyes, patterns and name bars, outfits, emotes and recycling. Each check covers both the
 * local state and what the server or a second player sees. Tests that need the server start the
 * game server and web API (StartStandIns or LogIn) and stop both in a finally block; the others
 * start from LoginTests.ToLobby. Steps tap UI objects by their hierarchy path and wait with Until
 * or EngineLoop.RunUntil, so each assertion comes after the frames that carry a message out and
 * its answer back. bob, a SocialTests.Peer, joins the same room with "rj", and his received
 * messages are searched by field position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using WebApiStandIn;
using UnityEngine;
using Xunit;

public class AvatarTests : GameTest
{
	[Fact]
	public void ReversedLanguagesSwapTheSecondAndThirdBarrels()
	{
		// The start scene is set before StartToMain runs the game.
		LevelManager.startScene = "Main";
		StartToMain();
		// Checked first with the default language, so that after the switch the lists returned for
		// barrel 2 and barrel 1 differ from this baseline.
		Assert.Equal(new List<string> { "30503", "30504" }, AvatarNameUtils.GetNameDefListForBarrel(2));
		// Only the language field is changed: IsCurrentLanguageReversed must then report true,
		// barrel 2 returns a different pair of ids, and barrel 1 returns another pair.
		GlobalSettingsManager.instance.language = SystemLanguage.French;
		Assert.True(AvatarNameUtils.IsCurrentLanguageReversed());
		Assert.Equal(new List<string> { "30505", "30506" }, AvatarNameUtils.GetNameDefListForBarrel(2));
		Assert.Equal(new List<string> { "30501", "30502" }, AvatarNameUtils.GetNameDefListForBarrel(1));
	}

	/// <summary>
	/// W is the customiser window's root path and C its clothing list; the tests append child names
	/// to these.
	/// </summary>
	const string W = "UI_Window_AvatarCustomize/", C = W + "groupAvatarClothing/window_avatar_accessories/";

	/// <summary>The switch window's add button, the panda, buy, then the name window's OK: at once (no name part picked yet) or once the barrels stand.</summary>
	static void BuyAPanda(bool atOnce)
	{
		// Ok is the name window's purchase button, tapped last.
		const string Panda = "UI_Window_AvatarCreate/group2DUI/Scroll/Grid/Panda", Ok = "UI_Window_CreateAName/groupButtonPurchase/btnBuy";
		Tap("UI_HUD/groupOnOff/groupAvatarSwitching/btnSwitchAvatar");
		Tap("UI_Window_AvatarSwitch/Scroll/Grid/00AA_Add");
		// The ?. covers frames in which the panda entry does not exist yet; the tap waits until
		// its collider is enabled.
		Until(() => Find(Panda)?.GetComponent<Collider>().enabled == true, "no panda");
		Tap(Panda);
		// The frames let the chosen animal build; the buy button is pressed only once the window
		// enables it.
		EngineLoop.RunFrames(30);
		Until(() => UI_Window_AvatarCreate.instance.buttonBuy.isEnabled, "panda not shown");
		Press("UI_Window_AvatarCreate/group2DUI/groupPurchase/btnBuy");
		// With atOnce false, the wait lasts until the name window is open and its third name
		// selector holds a LocalizedID other than "-1".
		if (!atOnce) Until(() => UI_Window_CreateAName.instance?.IsOpen == true && UI_Window_CreateAName.instance.nameGenerator.nameSelector03.LocalizedID != "-1", "no name");
		// With atOnce true, OK is tapped without waiting, before a name part is picked.
		UICamera.Tap(Find(Ok));
	}

	[Fact]
	public void AFullAccountAddsANamedAnimalAfterAnIncompleteNameIsRefused()
	{
		// LogIn returns the game server and hands out the web API and the second client bob.
		var gs = LogIn(out var api, out var bob);
		try
		{
			bob.Xt("rj", "Jamaa.World");
			// The count is taken before either purchase, so the refused add must leave it
			// unchanged and the accepted one must raise it by exactly one.
			int count = UserInfo.Me.User.Avatars.Count;
			BuyAPanda(true);
			Until(() => WindowManager.GetWindow("UI_Popup_OK")?.IsOpen == true, "not refused");
			Assert.StartsWith("That animal could not be added", WindowManager.GetWindow("UI_Popup_OK").GetComponent<FENSANOR.NGUI.UIPopup>().Message);
			Assert.Equal(count, UserInfo.Me.User.Avatars.Count);
			// The test dismisses two OK popups in turn, with frames between them for the second
			// one to open.
			Tap("UI_Popup_OK/btn_ok");
			EngineLoop.RunFrames(30);
			Tap("UI_Popup_OK/btn_ok");

			BuyAPanda(false);
			// The name is read as soon as the OK is tapped and then compared with the name the new
			// current avatar ends up with.
			string name = UI_Window_CreateAName.instance.generatedName;
			// Both sides must agree: the local avatar's def id, and an "as" message bob received
			// with the same id in field 5. ToArray takes a copy of bob's received list before it
			// is searched.
			Until(() => Avatar_Local.instance?.info.defID == "2035" && bob.got.ToArray().Any(m => m[0] == "as" && m[5] == "2035"), "not switched to the panda");
			Assert.Equal(count + 1, UserInfo.Me.User.Avatars.Count);
			Assert.Equal(name, UserInfo.Me.User.CurrentAvInfo.avName);

			// The switch window switches back to the first animal.
			AvatarInfo other = UserInfo.Me.User.Avatars.Find(a => a != UserInfo.Me.User.CurrentAvInfo);
			Tap("UI_HUD/groupOnOff/groupAvatarSwitching/btnSwitchAvatar");
			// Tapping is held back until other's select button exists and has finished loading.
			Until(() => UnityEngine.Object.FindObjectsOfType<UI_Btn_AvatarSelect>().Any(b => b.avatarInfo == other && !b.isLoading), "no button for the other avatar");
			UICamera.Tap(UnityEngine.Object.FindObjectsOfType<UI_Btn_AvatarSelect>().First(b => b.avatarInfo == other).gameObject);
			// Both the user record and the local avatar in the world must point to other.
			Until(() => UserInfo.Me.User.CurrentAvInfo == other && Avatar_Local.instance?.info == other, "not switched back");
		}
		finally { gs.Stop(); api.Stop(); }
	}

	/// <summary>Once the viewer avatar stands (before, an item does not know it is worn), taps the item of the sort tab in the open
	/// customiser's clothing list; waits until the viewer avatar wears it or not.</summary>
	static void Toggle(string sort, string item, int invIndex, bool on)
	{
		Until(() => UI_AvatarViewer.instance?.finishedSpawning == true, "no viewer avatar");
		Tap(C + "sortList/Grid/" + sort);
		Tap(C + "Scroll/Table/" + item);
		// Comparing with on lets the same wait serve both putting an item on and taking it off.
		Until(() => UI_AvatarViewer.instance.spawnedPlayer.GetAllAttachedAccessoryInfos().Any(i => i.invIndex == invIndex) == on, item + " not toggled");
	}

	/// <summary>Def ids of the items alice wears, as the last "ilu" to bob lists them.</summary>
	static string[] WornAsBobSees(SocialTests.Peer bob)
	{
		// Only the latest "ilu" bob got for alice counts, so earlier lists do not match. No such
		// message gives an empty array.
		string[] m = bob.got.ToArray().LastOrDefault(x => x[0] == "ilu" && x[4] == "alice");
		// Field 5 holds the item count, and each item takes six fields starting at field 6 with
		// its def id first. With two items, the ids are fields 6 and 12. Sorting makes the result
		// independent of wearing order.
		return m == null ? new string[0] : Enumerable.Range(0, int.Parse(m[5])).Select(i => m[6 + 6 * i]).OrderBy(d => d).ToArray();
	}

	[Fact]
	public void TwoItemsPutOnFromTheClothingListAreSeenByTheOtherPlayerAndOneTakenOff()
	{
		// StartStandIns does not log in. The items are given to alice's avatar 0 before login, and
		// the returned values serve as inventory indexes.
		var gs = StartStandIns(out var api);
		int hat = gs.GiveItem("alice", 0, "1581"), wings = gs.GiveItem("alice", 0, "1576");
		// bob connects on the game server's port before alice logs in.
		var bob = new SocialTests.Peer(gs.Port, "bob");
		try
		{
			StartToMain();
			LogInThroughTheWindow(() => LevelBase.instance?.loaded == true && UI_HUD.instance != null);
			bob.Xt("rj", "Jamaa.World");
			Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
			// Wings go on before the hat, but the expected list is sorted, as WornAsBobSees
			// returns it.
			Toggle("Back", "Wings", wings, true);
			Toggle("Head", "Tall Hat", hat, true);
			Tap(W + "btnClose");
			Until(() => WornAsBobSees(bob).SequenceEqual(new[] { "1576", "1581" }), "bob does not see both");

			Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
			Toggle("Head", "Tall Hat", hat, false);
			Tap(W + "btnClose");
			// After the hat comes off, bob's latest list must hold the wings alone.
			Until(() => WornAsBobSees(bob).SequenceEqual(new[] { "1576" }), "bob still sees the hat");
			AvatarInfo av = UserInfo.Me.User.CurrentAvInfo;
			// The client's own record must also show the hat as not equipped for the current
			// avatar and its environment type.
			Until(() => !UserInfo.Me.User.GetAvatarAccessoryByInvIndex(hat).IsEquipped(av.invIndex, av.currEnviroType), "the hat still worn");
		}
		finally { gs.Stop(); api.Stop(); }
	}

	[Fact]
	public void ABodyColourPickedOnTheWheelIsSeenByTheOtherPlayer()
	{
		var gs = LogIn(out var api, out var bob);
		try
		{
			bob.Xt("rj", "Jamaa.World");
			Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
			Until(() => UI_AvatarViewer.instance?.finishedSpawning == true, "no viewer avatar");
			Tap(W + "groupEditing/groupColors/wheel1");
			Tap(W + "groupEditing/groupColors/wheel1/items/Red");
			// The pick changes the current avatar info at once, so this line needs no wait.
			Assert.Equal("18508", UserInfo.Me.User.CurrentAvInfo.colorBody1DefID);
			Color red = ColorChartData.GetDefWithDefID("18508").primaryColor;
			// shows compares the Body renderer's "_RedColor" with the chart's primary colour for
			// that def id.
			Func<Component, bool> shows = actor => actor.GetComponentsInChildren<Renderer>(true).First(r => r.name == "Body").sharedMaterial.GetColor("_RedColor") == red;
			Assert.True(shows(UI_AvatarViewer.instance.spawnedPlayer));
			// Before the customiser closes, only the viewer avatar shows the colour and the avatar
			// in the world does not.
			Assert.False(shows(Avatar_Local.instance.actor));
			Tap(W + "btnClose");
			// After closing, bob must get an "ad" with alice in field 2 and the colour id in field
			// 8, and the world avatar must show the colour too.
			Until(() => bob.got.ToArray().Any(m => m[0] == "ad" && m[2] == "alice" && m[8] == "18508") && shows(Avatar_Local.instance.actor), "the colour is not seen");
		}
		finally { gs.Stop(); api.Stop(); }
	}

	[Fact]
	public void EmotesAndActionsGoThroughTheServerToTheOthersInTheRoom()
	{
		var gs = StartStandIns(out var api);
		try
		{
			StartToMain();
			// The wait requires level "1446" loaded and the local avatar present before bob joins.
			LogInThroughTheWindow(() => LevelBase.instance != null && LevelBase.instance.loaded && LevelManager.instance.currentLevelID == "1446" && Avatar_Local.instance != null);
			var bob = new SocialTests.Peer(gs.Port, "bob");
			bob.Xt("rj", "Jamaa.World");
			// bob's actor must be built here before his own actions are sent back at the end.
			Until(() => AvatarManager.GetByUserName("bob")?.actor?.finishedBuilding == true, "bob not shown");

			Tap("UI_HUD/groupOnOff/btnEmotes");
			Tap("Window_Emotes/parentChatNotOpen/Grid/Happy");
			// The emote and the action both arrive as "uc", with the id in field 3; field 4 is "2"
			// for the emote and "3" for the action.
			Until(() => bob.got.ToArray().Any(m => m[0] == "uc" && m[3] == "31101" && m[4] == "2"), "bob did not get the emote");
			Tap("UI_HUD/groupOnOff/btnActions");
			Tap("Window_Actions/parentChatNotOpen/Grid/Dance");
			Until(() => bob.got.ToArray().Any(m => m[0] == "uc" && m[3] == "1858" && m[4] == "3"), "bob did not get the action");
			Assert.Equal("1858", Avatar_Local.instance.CurrentActionDef.defID);

			// Bob's own action, relayed by the server, plays on his avatar here.
			bob.Xt("uc", "1859%3");
			Until(() => AvatarManager.GetByUserName("bob").CurrentActionDef?.defID == "1859", "bob's action not shown");
			// A mini game's emote (the cocoa a player's client sends back in the world) is held by his avatar here.
			bob.Xt("uc", "3578%2");
			Until(() => AvatarManager.GetByUserName("bob").actor.PersistentEmoteNode.Find("HotCocoa(Clone)") != null, "bob's cup not held");
		}
		finally { gs.Stop(); api.Stop(); }
	}

	[Fact]
	public void AddingIsRefusedWhenTheAccountIsFullAndSendsAGuestToTheUpsell()
	{
		// No servers are started in this test, so none are stopped.
		LoginTests.ToLobby();

		// A full account (as many animals as it may hold) gets the "inventory full" popup instead of the name window.
		UserInfo.Me.MaxAvatars = UserInfo.Me.User.Avatars.Count;
		Tap("UI_HUD/groupOnOff/groupAvatarSwitching/btnSwitchAvatar");
		Tap("UI_Window_AvatarSwitch/Scroll/Grid/00AA_Add");
		// Only an unowned animal whose actor has finished building is picked, within 600 frames.
		Func<UI_Btn_AvatarSelect> unowned = () => UI_Window_AvatarCreate.instance?._buttons.FirstOrDefault(b => !b.isOwned && b.spawnedAvatar?.actor.finishedBuilding == true);
		Assert.True(EngineLoop.RunUntil(() => unowned() != null, 600), "no animal to buy");
		UICamera.Tap(unowned().gameObject);
		EngineLoop.RunFrames(5);
		Tap("UI_Window_AvatarCreate/group2DUI/groupPurchase/btnBuy");
		Assert.True(EngineLoop.RunUntil(() => WindowManager.GetWindow("UI_Popup_OK")?.IsOpen == true, 300), "no popup");
		// The expected text is localization string 20927 formatted with the limit.
		Assert.Equal(string.Format(LocalizationChartData.GetString("20927"), UserInfo.Me.MaxAvatars), WindowManager.GetWindow("UI_Popup_OK").GetComponent<FENSANOR.NGUI.UIPopup>().Message);
		Assert.False(WindowManager.GetWindow("UI_Window_CreateAName")?.IsOpen == true);

		// With room, a guest (the fake server's account) is sent to the "create a free account" upsell instead.
		Tap("UI_Popup_OK/btn_ok");
		// 25 leaves room for another animal, so the second buy reaches the guest check instead of
		// the full-account popup.
		UserInfo.Me.MaxAvatars = 25;
		Tap("UI_Window_AvatarCreate/group2DUI/groupPurchase/btnBuy");
		Assert.True(EngineLoop.RunUntil(() => WindowManager.GetWindow("UI_Window_Upsell")?.IsOpen == true, 300), "no upsell");
		Assert.True(UserInfo.Me.IsGuest);
		Assert.False(WindowManager.GetWindow("UI_Window_CreateAName")?.IsOpen == true);
	}

	[Fact]
	public void RecolourThePatternAndChooseANameBar()
	{
		LoginTests.ToLobby();
		Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
		Tap(W + "groupEditing/tabPatterns");
		EngineLoop.RunFrames(10);
		Tap(W + "groupEditing/groupPatterns/btnPattern01");
		Tap(W + "groupNameBadge/btnToggle");
		// The grid must hold six name bars before the fifth one (index 4) is tapped.
		Assert.True(EngineLoop.RunUntil(() => InputScript.Find("Window_NameBadge/scrollBar/Grid")?.transform.childCount == 6, 300), "no name bars");
		UICamera.Tap(InputScript.Find("Window_NameBadge/scrollBar/Grid").transform.GetChild(4).gameObject);
		// The pick shows at once on the local avatar's name bar sprite and in the label colour of
		// name badge def 1480.
		Assert.Equal("namebar_red", Avatar_Local.instance.actorUI.textureNameBar.spriteName);
		Assert.Equal(NameBadgeChartData.GetDefWithDefID("1480").labelColor, Avatar_Local.instance.actorUI.labelNameBar.color);

		// Closing sends the new look (pattern 2001 of the chart) to the server, which confirms it.
		bool? painted = null;
		// The listener is added before the close so the server's answer is not missed; painted
		// takes the bool carried in the message data.
		MessageDispatcher.AddListener("Network.ap", m => painted = (bool)((DataMessage)m).data);
		Tap(W + "btnClose");
		Assert.True(EngineLoop.RunUntil(() => painted == true, 300), "look not saved");
		Assert.Equal("2001", UserInfo.Me.User.CurrentAvInfo.patternDefID);
	}
	[Fact]
	public void SaveAnOutfitThenPutItOnAgainThroughTheServer()
	{
		LoginTests.ToLobby();
		AvatarInfo av = UserInfo.Me.User.CurrentAvInfo;
		AvatarAccessoryInfo item = UserInfo.Me.User.avatarAccessories.Find(a => a.def.defName == "Head_StovepipeHat");
		int changes = 0;
		// Each "Network.ilc" received adds one, and the test expects counts of 1, 2 and 3 after
		// its three closes with changed clothes.
		MessageDispatcher.AddListener("Network.ilc", m => changes++);
		Func<bool> viewerWears = () => UI_AvatarViewer.instance.finishedSpawning && UI_AvatarViewer.instance.spawnedPlayer.GetAllAttachedAccessoryInfos().Contains(item);
		Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
		Toggle("Head", "Tall Hat", item.invIndex, true);
		Tap(C + "topMenu/btnOutfits");
		// The first outfit button saves the worn clothes. Outfit 000 is stored as the inventory
		// index of the hat, as a string.
		Tap(C + "groupOutfits/Scroll/Table/UI_Btn_Outfit(Clone)");
		Assert.Equal(item.invIndex.ToString(), (string)LocalSaveManager.GetString("savedOutfit.000", ""));
		Tap(W + "btnClose");
		Assert.True(EngineLoop.RunUntil(() => changes == 1, 300), "clothes not sent");
		Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
		Assert.True(EngineLoop.RunUntil(viewerWears, 600), "not worn in the customiser");

		// Change clothes (take everything off), close: the server takes the item off.
		Tap(C + "topMenu/btnClearAll");
		Tap("UI_Popup_YesNo/btn_yes");
		Tap(W + "btnClose");
		Assert.True(EngineLoop.RunUntil(() => changes == 2, 300), "clothes not sent");
		Assert.False(item.IsEquipped(av.invIndex, av.currEnviroType));

		// The saved outfit puts it back on.
		Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
		Tap(C + "topMenu/btnOutfits");
		// Only a saved outfit counts: a button in set mode that is active in the hierarchy.
		Func<UI_Btn_Outfit> saved = () => UnityEngine.Object.FindObjectsOfType<UI_Btn_Outfit>().FirstOrDefault(b => b.mode == UI_Btn_Outfit.MODE.set && b.gameObject.activeInHierarchy);
		Assert.True(EngineLoop.RunUntil(() => saved() != null && UI_AvatarViewer.instance.finishedSpawning, 600), "no saved outfit");
		UICamera.Tap(saved().gameObject);
		Assert.True(EngineLoop.RunUntil(viewerWears, 600), "outfit not applied");
		Tap(W + "btnClose");
		Assert.True(EngineLoop.RunUntil(() => changes == 3, 300), "outfit not sent");
		Assert.True(item.IsEquipped(av.invIndex, av.currEnviroType));

		// Its delete button removes it: reopened, the list holds the add button only.
		Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
		Tap(C + "topMenu/btnOutfits");
		Assert.True(EngineLoop.RunUntil(() => saved() != null, 600), "no saved outfit");
		// The delete button is found by path under the first outfit button's clone.
		Tap("UI_Btn_Outfit(Clone)/groupSet/btnDelete");
		Tap(W + "btnClose");
		Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
		Tap(C + "topMenu/btnOutfits");
		EngineLoop.RunFrames(30);
		Assert.Null(saved());
		// -1 as the default makes a missing key fail the assertion instead of matching 0.
		Assert.Equal(0, (int)LocalSaveManager.GetInt("savedOutfitCount", -1));
	}

	[Fact]
	public void AClothingItemRecycledFromTheClothingListForItsRefund()
	{
		var gs = StartStandIns(out var api);
		int hat = gs.GiveItem("alice", 0, "1581");
		try
		{
			StartToMain();
			LogInThroughTheWindow(() => LevelBase.instance?.loaded == true && UI_HUD.instance != null);
			Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
			Tap(C + "topMenu/btnRecycle");
			// R is the recycle window's root path. Item is its first recycle button, which is the
			// only one here because alice owns one item.
			const string R = "UI_Window_RecycleItem/", Item = R + "Scroll/Grid/UI_Btn_RecycleItem(Clone)";
			int gems = UserInfo.Me.Gems;
			Tap(Item);
			// The confirm question's No button must be enabled before it is tapped.
			Until(() => Find(R + "confirm/btnNo")?.GetComponent<UIButton>().isEnabled == true, "no question");
			Assert.Equal("Recycle Tall Hat for 100 Gems?", Find(R + "confirm/label").GetComponent<UILabel>().text);
			Tap(R + "confirm/btnNo");
			// No removes the question and leaves the gem count as it was.
			Assert.Null(Find(R + "confirm"));
			Assert.Equal(gems, UserInfo.Me.Gems);
			Tap(Item);
			Until(() => Find(R + "confirm/btnYes")?.GetComponent<UIButton>().isEnabled == true, "no question");
			Tap(R + "confirm/btnYes");
			// The refund equals the 100 gems named in the question.
			Until(() => UserInfo.Me.Gems == gems + 100, "no refund");
			Assert.Null(UserInfo.Me.User.GetAvatarAccessoryByInvIndex(hat));
			// The game server must also list no items left for alice's avatar 0.
			Assert.Empty(gs.ItemsOf("alice", 0));
		}
		finally { gs.Stop(); api.Stop(); }
	}

	[Fact]
	public void AnOutfitLeftEmptyByARecycleIsDroppedAndTheLaterOneTakesItsPlace()
	{
		var gs = StartStandIns(out var api);
		int hat = gs.GiveItem("alice", 0, "1581"), wings = gs.GiveItem("alice", 0, "1576");
		// Add is the first outfit button, the one that saves the worn clothes.
		const string Add = C + "groupOutfits/Scroll/Table/UI_Btn_Outfit(Clone)[0]";
		Func<UI_Btn_Outfit> saved = () => UnityEngine.Object.FindObjectsOfType<UI_Btn_Outfit>().FirstOrDefault(b => b.mode == UI_Btn_Outfit.MODE.set && b.gameObject.activeInHierarchy);
		try
		{
			StartToMain();
			LogInThroughTheWindow(() => LevelBase.instance?.loaded == true && UI_HUD.instance != null);
			// Outfit 0 the hat alone, Outfit 1 the Wings alone; a sort tab lists each owned item once.
			Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
			Toggle("Head", "Tall Hat", hat, true);
			// With only the hat owned in the Head sort, the list holds one entry.
			Assert.Equal(1, Find(C + "Scroll/Table").transform.childCount);
			Tap(C + "topMenu/btnOutfits");
			Tap(Add);
			Toggle("Head", "Tall Hat", hat, false);
			Toggle("Back", "Wings", wings, true);
			Tap(C + "topMenu/btnOutfits");
			Tap(Add);
			// Two saved outfits: 000 with the hat alone and 001 with the wings alone.
			Assert.Equal(2, (int)LocalSaveManager.GetInt("savedOutfitCount", 0));

			// The hat recycled; the Wings taken off, so the outfit has something to put on.
			Tap(C + "topMenu/btnRecycle");
			Tap("UI_Window_RecycleItem/Scroll/Grid/UI_Btn_RecycleItem(Clone)");
			Until(() => Find("UI_Window_RecycleItem/confirm/btnYes")?.GetComponent<UIButton>().isEnabled == true, "no question");
			Tap("UI_Window_RecycleItem/confirm/btnYes");
			Until(() => UserInfo.Me.User.GetAvatarAccessoryByInvIndex(hat) == null, "not recycled");
			Tap("UI_Window_RecycleItem/btnClose");
			// The wings are taken off so that putting the outfit on has a visible effect.
			Toggle("Back", "Wings", wings, false);

			// Reopened, the hat's outfit is dropped and the Wings' one is Outfit 0: it is put on, then deleted.
			Tap(C + "topMenu/btnOutfits");
			Until(() => saved() != null, "no saved outfit");
			// On reopening, the outfit left empty by the recycle is dropped and the wings' outfit
			// moves to 000.
			Assert.Equal(1, (int)LocalSaveManager.GetInt("savedOutfitCount", 0));
			Assert.Equal(wings.ToString(), (string)LocalSaveManager.GetString("savedOutfit.000", ""));
			UICamera.Tap(saved().gameObject);
			Until(() => UI_AvatarViewer.instance.spawnedPlayer.GetAllAttachedAccessoryInfos().Any(i => i.invIndex == wings), "outfit not put on");
			Tap("UI_Btn_Outfit(Clone)/groupSet/btnDelete");
			Tap(W + "btnClose");
			Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
			Tap(C + "topMenu/btnOutfits");
			EngineLoop.RunFrames(30);
			Assert.Null(saved());
			Assert.Equal(0, (int)LocalSaveManager.GetInt("savedOutfitCount", -1));
		}
		finally { gs.Stop(); api.Stop(); }
	}

	[Fact]
	public void AnAnimalRecycledFromTheSwitchWindowIsNoLongerFoundByItsId()
	{
		LoginTests.ToLobby();	// the fake user owns an animal of each kind
		Tap("UI_HUD/groupOnOff/groupAvatarSwitching/btnSwitchAvatar");
		Tap("UI_Window_AvatarSwitch/groupRecycleButton/btnRecycle");
		const string R = "UI_Window_RecycleItem/", Item = R + "Scroll/Grid/UI_Btn_RecycleItem(Clone)";
		Until(() => Find(Item) != null, "no animal to recycle");
		// The avatar is read from the button's itemInfo before the tap, so its id is known for the
		// later checks.
		AvatarInfo av = (AvatarInfo)Find(Item).GetComponent<UI_Btn_RecycleItem>().itemInfo;
		Tap(Item);
		Until(() => Find(R + "confirm/btnYes")?.GetComponent<UIButton>().isEnabled == true, "no question");
		Tap(R + "confirm/btnYes");
		// The fake server does not answer "ak"; this is the reply the game server sends: success, gems, avatar id.
		NetworkManager.instance.OnStrMessageReceived(new[] { "ak", "-1", "1", UserInfo.Me.Gems.ToString(), av.id.ToString() });
		// Two frames let the client handle the injected reply.
		EngineLoop.RunFrames(2);
		Assert.DoesNotContain(av, UserInfo.Me.User.Avatars);
		Assert.Null(UserInfo.Me.User.GetAvatarById(av.id));
	}

	[Fact]
	public void AnEyeShapePickedInTheCustomiserIsSeenByTheOtherPlayer()
	{
		var gs = LogIn(out var api, out var bob);
		try
		{
			bob.Xt("rj", "Jamaa.World");
			Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
			Until(() => UI_AvatarViewer.instance?.finishedSpawning == true, "no viewer avatar");
			Tap(W + "groupEditing/tabEyes");
			Tap(W + "groupEditing/groupEyes/btnEye01");
			// The eye id changes on the current avatar info at once.
			Assert.Equal("2956", UserInfo.Me.User.CurrentAvInfo.eyeDefID);
			// eyes returns the main texture name of the first renderer whose name contains "Eyes",
			// or null if it has no texture.
			Func<Component, string> eyes = actor => actor.GetComponentsInChildren<Renderer>(true).First(r => r.name.Contains("Eyes")).sharedMaterial.GetTexture("_MainTex")?.name;
			Until(() => eyes(UI_AvatarViewer.instance.spawnedPlayer) == "Eye00", "the viewer avatar's eyes not changed");
			// Before closing, only the viewer avatar has the new eyes.
			Assert.NotEqual("Eye00", eyes(Avatar_Local.instance.actor));
			Tap(W + "btnClose");
			// bob must get an "ad" for alice with the eye id in field 13, and the world avatar
			// must show the new eyes.
			Until(() => bob.got.ToArray().Any(m => m[0] == "ad" && m[2] == "alice" && m[13] == "2956") && eyes(Avatar_Local.instance.actor) == "Eye00", "the eyes are not seen");
		}
		finally { gs.Stop(); api.Stop(); }
	}
}
