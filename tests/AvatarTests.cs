using System.Collections.Generic;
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
}
