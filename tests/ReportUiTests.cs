using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
using Xunit;

/// <summary>The report window opened from a buddy card, against the game-server stand-in; bob is a plain socket client.</summary>
public class ReportUiTests : GameTest, IDisposable
{
	WebApiServer api;
	GameServer gs;

	internal static void Until(Func<bool> done, string what)
	{
		var sw = System.Diagnostics.Stopwatch.StartNew();
		for (; !done(); System.Threading.Thread.Sleep(1)) { Assert.True(sw.ElapsedMilliseconds < 10000, what); EngineLoop.Step(); }
	}

	internal static void Tap(string path)
	{
		GameObject go = null;
		Until(() => (go = InputScript.Find(path)) != null, "nothing to tap at " + path);
		UICamera.Tap(go);
		EngineLoop.RunFrames(2);
	}

	const string Login = "Camera/Windows/UI_Window_Account_Login/groupNotLoading/groupLoggedOut/InputGroup/", Report = "UI_Window_Report/";

	/// <summary>Starts the stand-ins, connects bob and logs alice in to the world through the login window.</summary>
	internal static GameServer LogIn(out WebApiServer api, out SocialTests.Peer bob)
	{
		api = new WebApiServer(0); api.AddAccount("alice", "secret"); api.Start();
		GameServer gs = new GameServer(0, ChartsDir); gs.Link(api); gs.Start();
		Environment.SetEnvironmentVariable("WEB_API_URL", "http://127.0.0.1:" + api.Port + "/");
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", gs.Port.ToString());
		bob = new SocialTests.Peer(gs.Port, "bob");
		StartToMain();
		Tap("Camera/Windows/UI_Window_Account_Login/groupFirstPlay/btnLogIn");
		Tap(Login + "UserNameInput");
		UICamera.selectedObject.GetComponent<UIInput>().Insert("alice");
		Tap(Login + "PasswordInput");
		UICamera.selectedObject.GetComponent<UIInput>().Insert("secret");
		EngineLoop.RunFrames(2);
		Tap(Login + "btnLogIn");
		Until(() => LevelBase.instance != null && LevelBase.instance.loaded && UI_HUD.instance != null, "not in the world");
		return gs;
	}

	[Fact]
	public void ReportABuddyFromHisCardWithAPickedReason()
	{
		gs = LogIn(out api, out var bob);
		BuddyXtHandler.RequestBuddyAdd("bob");
		Until(() => bob.Got("bar"), "bob was not asked");
		bob.Xt("bac", "alice", "1");
		Until(() => BuddyManager.instance.IsBuddy("bob"), "bob is no buddy");

		Tap("UI_HUD/groupOnOff/btnBuddyList");
		Tap("UI_Window_BuddyList/groupAllBuddies/scroll/grid/" + UserInfo.GetByUserName("bob").GetUserName(true));
		Until(() => UI_BuddyCard.instance?.UserInfo?.GetUserName(false) == "bob", "no card for bob");
		Tap("UI_Window_BuddyCard/groupOnOff/btnReport");
		Tap(Report + "btnSelectReason");
		UI_Btn_ReportReason language = null;
		Until(() => (language = InputScript.Find(Report + "window_selectReportReason")?.GetComponentsInChildren<UI_Btn_ReportReason>().FirstOrDefault(b => b.Rule == ReportPlayerRule.Language)) != null, "no reasons");
		UICamera.Tap(language.gameObject);
		EngineLoop.RunFrames(2);
		Tap(Report + "groupBottomButtons/btnReport");
		Until(() => gs.Reports.Count == 1, "no report");
		Assert.Equal(new[] { "alice", "bob", ((int)ReportPlayerRule.Language).ToString() }, gs.Reports[0]);
	}

	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
