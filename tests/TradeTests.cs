using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
using Xunit;

/// <summary>Trades on the game-server stand-in, which keeps each account's items and trade list and relays "ti" between players.
/// Bob is a plain socket client that sends his side in the game's own shapes.</summary>
public class TradeTests : GameTest, IDisposable
{
	WebApiServer api;
	GameServer gs;
	SocialTests.Peer bob;

	static bool Net(Func<bool> done, int ms = 10000)
	{
		for (var sw = System.Diagnostics.Stopwatch.StartNew(); !done(); System.Threading.Thread.Sleep(1))
		{
			if (sw.ElapsedMilliseconds > ms) return false;
			EngineLoop.Step();
		}
		return true;
	}

	static void Until(Func<bool> done, string what) => Assert.True(Net(done), what);

	static void Tap(string path)
	{
		GameObject go = null;
		Until(() => (go = InputScript.Find(path)) != null, "nothing to tap at " + path);
		UICamera.Tap(go);
		EngineLoop.RunFrames(2);
	}

	/// <summary>Alice logs in into the world with her items; bob is online.</summary>
	void LogIn()
	{
		api = new WebApiServer(0); api.AddAccount("alice", "secret"); api.Start();
		gs = new GameServer(0, ChartsDir); gs.Link(api); gs.Start();
		Environment.SetEnvironmentVariable("WEB_API_URL", "http://127.0.0.1:" + api.Port + "/");
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", gs.Port.ToString());
		bob = new SocialTests.Peer(gs.Port, "bob");
		StartToMain();
		NetworkManager.Login("alice", "secret");
		Until(() => Avatar_Local.instance != null && LevelBase.instance != null && LevelBase.instance.loaded, "not in the world");
	}

	/// <summary>What bob's card does when his listed item is tapped: the trade window in request mode, asking for that item.</summary>
	static UserInfo AskFor(string user)
	{
		AvatarXtHandler.RequestAvatarGet(user, false);
		UserInfo other = null;
		Until(() => (other = UserInfo.GetByUserName(user)) != null, "no " + user);
		TradeXtHandler.RequestTradeList(user);
		Until(() => other.tradeItems != null && other.tradeItems.Count > 0, "no trade list");
		SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Trade", w =>
		{
			((UI_Window_Trade)w).SetMode(UI_Window_Trade.Mode.Request);
			UI_Window_Trade_Request.Open(other, other.tradeItems[0]);
		}));
		return other;
	}

	static string[] Mine(int type) => type == 0 ? UserInfo.Me.User.avatarAccessories.Select(i => i.def.defID).ToArray() : UserInfo.Me.User.denAccessories.Select(i => i.def.defID).ToArray();

	[Fact]
	public void AskForBobsListedItemOfferMineAndSeeThemSwapWhenHeAccepts()
	{
		LogIn_With(() => { gs.GiveItem("alice", 0, "1576"); gs.GiveItem("bob", 0, "1581", true); });
		AskFor("bob");
		Tap("UI_Window_Trade/groupAccessories/scroll/grid/Wings");
		Tap("UI_Window_Trade/request/btnTrade");
		Until(() => bob.Got("ti"), "bob got no request");
		Assert.Equal(new[] { "ti", "0", "alice", "2", "0", "1", "1", "0", "1576" }, bob.got.First(m => m[0] == "ti").Where((f, i) => i != 1).Take(9));
		bob.Xt("ti", "1", "1");
		Until(() => Mine(0).SequenceEqual(new[] { "1581" }), "items did not change hands");
		Tap("UI_Popup_Trade_Success/btnOK");
		Assert.Equal(new[] { "1576" }, gs.ItemsOf("bob", 0));
		Assert.Equal(new[] { "1581" }, gs.ItemsOf("alice", 0));
	}

	void LogIn_With(Action give)
	{
		api = new WebApiServer(0); api.AddAccount("alice", "secret"); api.Start();
		gs = new GameServer(0, ChartsDir); gs.Link(api); gs.Start();
		give();
		Environment.SetEnvironmentVariable("WEB_API_URL", "http://127.0.0.1:" + api.Port + "/");
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", gs.Port.ToString());
		bob = new SocialTests.Peer(gs.Port, "bob");
		StartToMain();
		NetworkManager.Login("alice", "secret");
		Until(() => Avatar_Local.instance != null && LevelBase.instance != null && LevelBase.instance.loaded, "not in the world");
	}

	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
