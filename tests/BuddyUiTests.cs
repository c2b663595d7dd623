using System;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
using Xunit;

/// <summary>The buddy list and card windows, against the game-server stand-in; bob is a plain socket client.</summary>
public class BuddyUiTests : GameTest, IDisposable
{
	WebApiServer api;
	GameServer gs;

	static void Until(Func<bool> done, string what)
	{
		var sw = System.Diagnostics.Stopwatch.StartNew();
		for (; !done(); System.Threading.Thread.Sleep(1)) { Assert.True(sw.ElapsedMilliseconds < 10000, what); EngineLoop.Step(); }
	}

	static void Tap(string path)
	{
		GameObject go = null;
		Until(() => (go = InputScript.Find(path)) != null, "nothing to tap at " + path);
		UICamera.Tap(go);
		EngineLoop.RunFrames(2);
	}

	const string Login = "Camera/Windows/UI_Window_Account_Login/groupNotLoading/groupLoggedOut/InputGroup/";

	[Fact]
	public void OpenTheBuddyListFromTheHudTapABuddyAndRemoveHimOnHisCard()
	{
		api = new WebApiServer(0); api.AddAccount("alice", "secret"); api.Start();
		gs = new GameServer(0, ChartsDir); gs.Link(api); gs.Start();
		Environment.SetEnvironmentVariable("WEB_API_URL", "http://127.0.0.1:" + api.Port + "/");
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", gs.Port.ToString());
		var bob = new SocialTests.Peer(gs.Port, "bob");
		StartToMain();
		Tap("Camera/Windows/UI_Window_Account_Login/groupFirstPlay/btnLogIn");
		Tap(Login + "UserNameInput");
		UICamera.selectedObject.GetComponent<UIInput>().Insert("alice");
		Tap(Login + "PasswordInput");
		UICamera.selectedObject.GetComponent<UIInput>().Insert("secret");
		EngineLoop.RunFrames(2);
		Tap(Login + "btnLogIn");
		Until(() => LevelBase.instance != null && LevelBase.instance.loaded && UI_HUD.instance != null, "not in the world");
		BuddyXtHandler.RequestBuddyAdd("bob");
		Until(() => bob.Got("bar"), "bob was not asked");
		bob.Xt("bac", "alice", "1");
		Until(() => BuddyManager.instance.IsBuddy("bob"), "bob is no buddy");

		Tap("UI_HUD/groupOnOff/btnBuddyList");
		string row = "UI_Window_BuddyList/groupAllBuddies/scroll/grid/" + UserInfo.GetByUserName("bob").GetUserName(true);
		Tap(row);
		Until(() => UI_BuddyCard.instance != null && UI_BuddyCard.instance.IsBuddy && InputScript.Find("UI_Window_BuddyCard/groupOnOff/btnAddRemove/delete") != null, "no card for bob");
		Assert.Equal("bob", UI_BuddyCard.instance.UserInfo.GetUserName(false));
		Tap("UI_Window_BuddyCard/groupOnOff/btnAddRemove");
		Tap("UI_Popup_YesNo/btn_yes");
		Until(() => !BuddyManager.instance.IsBuddy("bob") && bob.Got("bd"), "bob was not removed");
		EngineLoop.RunFrames(2);
		Assert.Null(InputScript.Find(row));
		Assert.NotNull(InputScript.Find("UI_Window_BuddyCard/groupOnOff/btnAddRemove/add"));
	}

	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
