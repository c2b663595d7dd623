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

	/// <summary>Alice logs in through the login window into the world, once each player has the given items; bob is online.</summary>
	void LogIn(Action give)
	{
		gs = StartStandIns(out api);
		give();
		bob = new SocialTests.Peer(gs.Port, "bob");
		StartToMain();
		LogInThroughTheWindow();
	}

	/// <summary>Alice taps bob's avatar for his card, opens his trade list there and taps his item: the trade window asks for it.</summary>
	void AskFor()
	{
		OpenCard(bob);
		Tap("UI_Window_BuddyCard/groupOnOff/btnTrade");
		GameObject grid = null;
		Until(() => (grid = Find("UI_Window_BuddyCard/groupOnOff/tradeList/scroll/grid"))?.transform.childCount > 0, "no trade list");
		UICamera.Tap(grid.transform.GetChild(0).gameObject);
	}

	static string[] Clothes() => UserInfo.Me.User.avatarAccessories.Select(i => i.def.defID).ToArray();

	[Fact]
	public void AskFromHisCardForTheHatBobBoughtOfferMineAndSeeThemSwapWhenHeAccepts()
	{
		LogIn(() => gs.GiveItem("alice", 0, "1576"));
		bob.Xt("ib", "1", "1581", "0");		// bob buys the Tall Hat in the shop and lists it
		bob.Xt("ts", "0", "1", "0", "1");
		Until(() => bob.Got("ib"), "bob bought nothing");
		AskFor();
		Tap("UI_Window_Trade/groupAccessories/scroll/grid/Wings");
		Tap("UI_Window_Trade/listOffer/btnTrade");
		Until(() => bob.Got("ti"), "bob got no request");
		Assert.Equal(new[] { "ti", "0", "alice", "2", "0", "1", "1", "0", "1576" }, bob.got.First(m => m[0] == "ti").Where((f, i) => i != 1).Take(9));
		bob.Xt("ti", "1", "1");
		Until(() => Clothes().SequenceEqual(new[] { "1581" }), "items did not change hands");
		Until(() => WindowManager.GetWindow("UI_Popup_Trade_Success")?.GetComponent<UI_Window_Trade_Success>().itemsParent.transform.childCount == 1, "no success popup");
		Tap("UI_Popup_Trade_Success/btnOK");
		Assert.Null(WindowManager.GetWindow("UI_Window_Trade"));
		Assert.Equal(new[] { "1576" }, gs.ItemsOf("bob", 0));
		Assert.Equal(new[] { "1581" }, gs.ItemsOf("alice", 0));
	}


	static string Popup() => WindowManager.GetWindow("UI_Popup_OK")?.GetComponent<FENSANOR.NGUI.UIPopup>().Message;

	[Fact]
	public void AnEmptyOfferIsNotSentAndARefusedOrDeclinedTradeMovesNothing()
	{
		LogIn(() => { gs.GiveItem("alice", 0, "1576"); gs.GiveItem("bob", 0, "1581", true); });
		AskFor();
		Tap("UI_Window_Trade/listOffer/btnTrade");
		Until(() => Popup() == LocalizationChartData.GetString("17639"), "no popup for an empty offer");
		Tap("UI_Popup_OK/btn_ok");
		Tap("UI_Window_Trade/groupAccessories/scroll/grid/Wings");
		Tap("UI_Window_Trade/listOffer/btnTrade");
		Until(() => bob.Got("ti"), "bob got no request");
		Assert.Single(bob.got, m => m[0] == "ti");
		bob.Xt("ti", "1", "0");
		Until(() => Popup() == "bob said no to your trade.", "no refusal popup");
		Assert.Null(WindowManager.GetWindow("UI_Window_Trade"));

		bob.Xt("ti", "0", "alice", "0", "1", "1", "0", "0", "1");
		Tap("UI_Window_Trade_Requested/btnView");
		var asked = (UI_Window_Trade_Requested)WindowManager.GetWindow("UI_Window_Trade_Requested");
		Assert.Equal("bob wants to trade with you!", asked.labelNotificationFromUser.text);
		Assert.Equal(1, asked.gridIncomingItems.transform.childCount);
		Tap("UI_Window_Trade_Requested/UI_Window_Trade_Details/btnNo");
		Until(() => bob.got.Count(m => m[0] == "ti") == 2, "bob heard nothing");
		Assert.Equal(new[] { "2", "alice" }, bob.got.Last(m => m[0] == "ti").Skip(2).Take(2));
		Assert.Equal(new[] { "1576" }, Clothes());
		Assert.Equal(new[] { "1581" }, gs.ItemsOf("bob", 0));
	}

	[Fact]
	public void MyTradeListFromTheCustomiserStopsAtTwelveItemsAndTheServerKeepsItForOthers()
	{
		LogIn(() => { for (int i = 0; i < 13; i++) gs.GiveItem("alice", 0, "1576"); });
		Tap("UI_HUD/groupOnOff/btnCustomizeAvatar");
		Tap("UI_Window_AvatarCustomize/btnTradeList");
		const string L = "UI_Window_AvatarCustomize/UI_Window_Trade_List/";
		for (int i = 0; i < 13; i++) Tap(L + "groupAccessories/scroll/grid/Wings");
		Until(() => Popup() == "Your trade list is full.", "no popup at the limit");
		Assert.Equal(12, InputScript.Find(L + "listMine/scroll/grid").transform.childCount);
		Assert.Equal(1, InputScript.Find(L + "groupAccessories/scroll/grid").transform.childCount);	// the refused Wings stay in the inventory
		Tap("UI_Popup_OK/btn_ok");
		Tap(L + "btnClose");
		Assert.Equal(12, UserInfo.Me.User.tradeItems.Count);
		bob.Xt("tl", "alice");
		Until(() => bob.got.Count(m => m[0] == "tl") == 2, "bob got no list");
		Assert.Equal(new[] { "alice", "12", "0" }, bob.got.Last(m => m[0] == "tl").Skip(2).Take(3));
	}

	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
