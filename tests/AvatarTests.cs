using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using WebApiStandIn;
using UnityEngine;
using Xunit;

public class AvatarTests : GameTest
{
	// A fresh start (the fixture keeps this static from the last test), then the login window's offline "skip".
	static void LogIn()
	{
		LevelManager.startScene = "Main";
		StartToMain();
		if (string.IsNullOrEmpty(GlobalSettingsManager.instance.startAvatarID)) GlobalSettingsManager.instance.startAvatarID = "2034";
		Assert.True(EngineLoop.RunUntil(() => WindowManager.GetWindow("UI_Window_Account_Login") != null && WindowManager.GetWindow("UI_Window_Account_Login").IsOpen, 1500), "no login window");
		((UI_Window_Account_Login)WindowManager.GetWindow("UI_Window_Account_Login")).BtnClicked_Skip();
		Assert.True(EngineLoop.RunUntil(() => NetworkManager.IsLoggedIn && UserInfo.Me.User.CurrentAvInfo != null, 600), "not logged in");
	}


	static bool? AddAvatar(string defID, string n1, string n2, string n3)
	{
		bool? success = null;
		MessageDispatcher.AddListener("Network.aa", m => success = (bool)((DictionaryMessage)m)["success"]);
		AvatarXtHandler.RequestAvatarAdd(defID, n1, n2, n3);
		EngineLoop.RunUntil(() => success != null, 300);
		return success;
	}

	[Fact]
	public void IncompleteNameIsRefused()
	{
		LogIn();
		int count = UserInfo.Me.User.Avatars.Count;
		Assert.False(AddAvatar("2035", "30501", "-1", "30505"));
		Assert.Equal(count, UserInfo.Me.User.Avatars.Count);
	}

	[Fact]
	public void ReversedLanguagesSwapTheSecondAndThirdBarrels()
	{
		LevelManager.startScene = "Main";
		StartToMain();
		Assert.Equal(new List<string> { "30503", "30504" }, AvatarNameUtils.GetNameDefListForBarrel(2));
		GlobalSettingsManager.instance.language = SystemLanguage.French;
		Assert.True(AvatarNameUtils.IsCurrentLanguageReversed());
		Assert.Equal(new List<string> { "30505", "30506" }, AvatarNameUtils.GetNameDefListForBarrel(2));
		Assert.Equal(new List<string> { "30501", "30502" }, AvatarNameUtils.GetNameDefListForBarrel(1));
	}

	[Fact]
	public void ClothingPutOnAndTakenOffThroughTheServer()
	{
		LogIn();
		Assert.True(EngineLoop.RunUntil(() => UserInfo.Me.User.avatarAccessories != null && UserInfo.Me.User.avatarAccessories.Count > 0, 300));
		AvatarInfo av = UserInfo.Me.User.CurrentAvInfo;
		AvatarAccessoryInfo item = UserInfo.Me.User.avatarAccessories[0];
		int changes = 0;
		MessageDispatcher.AddListener("Network.ilc", m => changes++);
		ClothingXtHandler.RequestUseItems(new List<int> { item.invIndex }, new List<int>());
		Assert.True(EngineLoop.RunUntil(() => changes == 1, 300));
		Assert.True(item.IsEquipped(av.invIndex, av.currEnviroType));
		ClothingXtHandler.RequestUseItems(new List<int>(), new List<int> { item.invIndex });
		Assert.True(EngineLoop.RunUntil(() => changes == 2, 300));
		Assert.False(item.IsEquipped(av.invIndex, av.currEnviroType));
	}

	[Fact]
	public void EmotesAndActionsGoThroughTheServerToTheOthersInTheRoom()
	{
		var gs = StartStandIns(out var api);
		try
		{
			StartToMain();
			LogInThroughTheWindow(() => LevelBase.instance != null && LevelBase.instance.loaded && LevelManager.instance.currentLevelID == "1446" && Avatar_Local.instance != null);
			var bob = new SocialTests.Peer(gs.Port, "bob");
			bob.Xt("rj", "Jamaa.World");
			Until(() => AvatarManager.GetByUserName("bob")?.actor?.finishedBuilding == true, "bob not shown");

			Tap("UI_HUD/groupOnOff/btnEmotes");
			Tap("Window_Emotes/parentChatNotOpen/Grid/Happy");
			Until(() => bob.got.ToArray().Any(m => m[0] == "uc" && m[3] == "31101" && m[4] == "2"), "bob did not get the emote");
			Tap("UI_HUD/groupOnOff/btnActions");
			Tap("Window_Actions/parentChatNotOpen/Grid/Dance");
			Until(() => bob.got.ToArray().Any(m => m[0] == "uc" && m[3] == "1858" && m[4] == "3"), "bob did not get the action");
			Assert.Equal("1858", Avatar_Local.instance.CurrentActionDef.defID);

			// Bob's own action, relayed by the server, plays on his avatar here.
			bob.Xt("uc", "1859%3");
			Until(() => AvatarManager.GetByUserName("bob").CurrentActionDef?.defID == "1859", "bob's action not shown");
		}
		finally { gs.Stop(); api.Stop(); }
	}

	[Fact]
	public void SwitchToTheOtherAvatarAndAddOnlyWhileTheAccountHasRoom()
	{
		LoginTests.ToLobby();
		Assert.True(AddAvatar("2035", "30501", "30503", "30505"));
		AvatarInfo other = UserInfo.Me.User.Avatars.Find(a => a != UserInfo.Me.User.CurrentAvInfo);
		Tap("UI_HUD/groupOnOff/groupAvatarSwitching/btnSwitchAvatar");
		Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UI_Btn_AvatarSelect>().Any(b => b.avatarInfo == other && !b.isLoading), 600), "no button for the other avatar");
		UICamera.Tap(UnityEngine.Object.FindObjectsOfType<UI_Btn_AvatarSelect>().First(b => b.avatarInfo == other).gameObject);
		Assert.True(EngineLoop.RunUntil(() => UserInfo.Me.User.CurrentAvInfo == other && Avatar_Local.instance?.info == other && WindowManager.GetWindow("UI_Window_AvatarSwitch") == null, 900), "not switched");

		// A full account (as many animals as it may hold) gets the "inventory full" popup instead of the name window.
		UserInfo.Me.MaxAvatars = UserInfo.Me.User.Avatars.Count;
		Tap("UI_HUD/groupOnOff/groupAvatarSwitching/btnSwitchAvatar");
		Tap("UI_Window_AvatarSwitch/Scroll/Grid/00AA_Add");
		Func<UI_Btn_AvatarSelect> unowned = () => UI_Window_AvatarCreate.instance?._buttons.FirstOrDefault(b => !b.isOwned && b.spawnedAvatar?.actor.finishedBuilding == true);
		Assert.True(EngineLoop.RunUntil(() => unowned() != null, 600), "no animal to buy");
		UICamera.Tap(unowned().gameObject);
		EngineLoop.RunFrames(5);
		Tap("UI_Window_AvatarCreate/group2DUI/groupPurchase/btnBuy");
		Assert.True(EngineLoop.RunUntil(() => WindowManager.GetWindow("UI_Popup_OK")?.IsOpen == true, 300), "no popup");
		Assert.Equal(string.Format(LocalizationChartData.GetString("20927"), UserInfo.Me.MaxAvatars), WindowManager.GetWindow("UI_Popup_OK").GetComponent<FENSANOR.NGUI.UIPopup>().Message);
		Assert.False(WindowManager.GetWindow("UI_Window_CreateAName")?.IsOpen == true);

		// With room, a guest (the fake server's account) is sent to the "create a free account" upsell instead.
		Tap("UI_Popup_OK/btn_ok");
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
		const string W = "UI_Window_AvatarCustomize/";
		Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
		Tap(W + "groupEditing/tabPatterns");
		EngineLoop.RunFrames(10);
		Tap(W + "groupEditing/groupPatterns/btnPattern01");
		Tap(W + "groupNameBadge/btnToggle");
		Assert.True(EngineLoop.RunUntil(() => InputScript.Find("Window_NameBadge/scrollBar/Grid")?.transform.childCount == 6, 300), "no name bars");
		UICamera.Tap(InputScript.Find("Window_NameBadge/scrollBar/Grid").transform.GetChild(4).gameObject);
		Assert.Equal("namebar_red", Avatar_Local.instance.actorUI.textureNameBar.spriteName);
		Assert.Equal(NameBadgeChartData.GetDefWithDefID("1480").labelColor, Avatar_Local.instance.actorUI.labelNameBar.color);

		// Closing sends the new look (pattern 2001 of the chart) to the server, which confirms it.
		bool? painted = null;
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
		MessageDispatcher.AddListener("Network.ilc", m => changes++);
		ClothingXtHandler.RequestUseItems(new List<int> { item.invIndex }, new List<int>());
		Assert.True(EngineLoop.RunUntil(() => changes == 1, 300));
		const string W = "UI_Window_AvatarCustomize/", C = W + "groupAvatarClothing/window_avatar_accessories/";
		Func<bool> viewerWears = () => UI_AvatarViewer.instance.finishedSpawning && UI_AvatarViewer.instance.spawnedPlayer.GetAllAttachedAccessoryInfos().Contains(item);
		Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
		Assert.True(EngineLoop.RunUntil(viewerWears, 600), "not worn in the customiser");
		Tap(C + "topMenu/btnOutfits");
		Tap(C + "groupOutfits/Scroll/Table/UI_Btn_Outfit(Clone)");
		Assert.Equal(item.invIndex.ToString(), (string)LocalSaveManager.GetString("savedOutfit.000", ""));

		// Change clothes (take everything off), close: the server takes the item off.
		Tap(C + "topMenu/btnClearAll");
		Tap("UI_Popup_YesNo/btn_yes");
		Tap(W + "btnClose");
		Assert.True(EngineLoop.RunUntil(() => changes == 2, 300), "clothes not sent");
		Assert.False(item.IsEquipped(av.invIndex, av.currEnviroType));

		// The saved outfit puts it back on.
		Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
		Tap(C + "topMenu/btnOutfits");
		Func<UI_Btn_Outfit> saved = () => UnityEngine.Object.FindObjectsOfType<UI_Btn_Outfit>().FirstOrDefault(b => b.mode == UI_Btn_Outfit.MODE.set && b.gameObject.activeInHierarchy);
		Assert.True(EngineLoop.RunUntil(() => saved() != null && UI_AvatarViewer.instance.finishedSpawning, 600), "no saved outfit");
		UICamera.Tap(saved().gameObject);
		Assert.True(EngineLoop.RunUntil(viewerWears, 600), "outfit not applied");
		Tap(W + "btnClose");
		Assert.True(EngineLoop.RunUntil(() => changes == 3, 300), "outfit not sent");
		Assert.True(item.IsEquipped(av.invIndex, av.currEnviroType));
	}
}
