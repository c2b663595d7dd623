/*
 * Covers shops, daily gifts, recycling and in-app gem offers in two ways. RealLogin starts a local
 * GameServer and WebApiServer and logs in through the login window, so purchases go to a server
 * that answers in real time and are waited for with Until; Dispose stops both servers. Login and
 * OpenItem instead log in to the fake server and open the store item popup directly. Those tests
 * step EngineLoop a bounded number of frames and then assert on UserInfo.
 */
using System;
using GameServerStandIn;
using UnityEngine;
using FENSANOR.NGUI;
using WebApiStandIn;
using Xunit;

public class StoreTests : GameTest, IDisposable
{
	WebApiServer api;
	GameServer gs;

	/// <summary>Real-server login of alice on the stand-ins, into the world; frames run while they answer in real time.</summary>
	void RealLogin()
	{
		gs = StartStandIns(out api);
		StartToMain();
		Until(() => LevelBase.instance != null && LevelBase.instance.loaded, "login level not loaded");	// its Login_Init reloads every chart (~250 frames); a def added before that is dropped
		// The login ends when the local avatar exists in a loaded level 1446 and no load is in
		// progress.
		LogInThroughTheWindow(() => Avatar_Local.instance != null && LevelBase.instance != null && LevelBase.instance.loaded && LevelManager.instance.currentLevelID == "1446" && !LevelManager.IsLoading);
	}

	/// <summary>
	/// True only while a window of that name exists and is open.
	/// </summary>
	static bool Open(string inWindow) => WindowManager.GetWindow(inWindow) is UIWindow w && w.IsOpen;

	/// <summary>
	/// Because the class lists IDisposable again, the interface maps to this method, so it stops
	/// both servers and then calls base.Dispose itself.
	/// </summary>
	public new void Dispose() { gs?.Stop(); api?.Stop(); base.Dispose(); }

	[Fact]
	public void ShopCounterListsItemsOnSaleWithPricesAndBuyingPutsOneInTheInventory()
	{
		RealLogin();
		DateTime now = StoreManager.instance.currentTime;
		AvatarAccessoryDef gone = AvatarAccessoryChartData.GetDefWithDefID("1576"), soon = AvatarAccessoryChartData.GetDefWithDefID("1577");
		// Both defs are dated by the store's own clock: one was removed a day ago and the other is
		// added tomorrow, so neither may appear on the counter.
		gone.useDateAddRemove = soon.useDateAddRemove = true;
		gone.dateAdd = now.AddDays(-9); gone.dateRemove = now.AddDays(-1);
		soon.dateAdd = now.AddDays(1); soon.dateRemove = now.AddDays(9);
		LevelManager.instance.TeleportToLevel("1445", true, true);
		Until(() => LevelManager.instance.currentLevelID == "1445" && LevelBase.instance != null && LevelBase.instance.loaded && Avatar_Local.instance != null, "not in the store");
		int gems = UserInfo.Me.Gems;
		Play("tapworld 0 0 4.5");
		Tap("Level/ShopCounter/Button");
		Until(() => InputScript.Find("UI_Window_Shop/Scroll/Grid/Tall Hat") != null, "no shop list");
		// Only the two items in date are listed, each as name=price in grid order.
		Assert.Equal(new[] { "Tall Hat=200", "Crown=5" }, Array.ConvertAll(UI_Shop.instance.gridShop.GetComponentsInChildren<UI_InventoryItem>(), i => i.labelItemName.text + "=" + i.labelItemPrice.text));
		Tap("UI_Window_Shop/Scroll/Grid/Tall Hat");
		Until(() => UI_Popup_StoreItem.instance != null && UI_Popup_StoreItem.instance.buttonBuy.isEnabled, "item did not open");
		UICamera.Tap(UI_Popup_StoreItem.instance.buttonBuy.gameObject);
		// Buying the Tall Hat adds def 1581 to the accessories and takes its price of 200 gems.
		Until(() => UserInfo.Me.User.avatarAccessories.Exists(i => i.def.defID == "1581"), "hat not in inventory");
		Assert.Equal(gems - 200, UserInfo.Me.Gems);
	}

	[Fact]
	public void DailyGiftOpenedFromTheHudGivesTodaysGemsOnce()
	{
		RealLogin();
		DailyGiftDef today = DailyGiftChartData.GetDailyGiftForToday();	// the chart has a gift for every day
		int gems = UserInfo.Me.Gems;
		Tap("UI_HUD/groupOnOff/btnDailyGifts");
		// WaitForToday covers the calendar's slow layout before the tap.
		WaitForToday();
		Tap("UI_Window_DailyGifts/Grid/Today!");
		Until(() => Open("UI_Popup_Gift"), "no gift popup");
		Play("wait 75"); // the opened gift's 2 s animation, after which the calendar listens for the popup's close
		Tap("UI_Popup_Gift/visible/ok/btnOK");
		// Closing the gift popup pays today's gems, empties the pending gifts and closes the
		// calendar, all checked in one wait.
		Until(() => UserInfo.Me.Gems == gems + today.gems && UserInfo.Me.gifts.Count == 0 && !Open("UI_Window_DailyGifts"), "no gems or calendar still open");
		Assert.True(UserInfo.Me.HasRedeemedDailyGift(today));
		Tap("UI_HUD/groupOnOff/btnDailyGifts");
		WaitForToday();
		Tap("UI_Window_DailyGifts/Grid/Today!");
		// A second tap on today's gift, 90 frames later, opens no popup and pays nothing more.
		Play("wait 90");
		Assert.False(Open("UI_Popup_Gift"));
		Assert.Equal(gems + today.gems, UserInfo.Me.Gems);
	}

	/// <summary>The calendar lays out a gift a frame, a day of the year each (about 11 s on this machine for all).</summary>
	static void WaitForToday() => Assert.True(Net(() => InputScript.Find("UI_Window_DailyGifts/Grid/Today!") != null, 40000), "no gift for today");

	internal static void Login()
	{
		StartToMain();
		// Waits up to 1500 frames for the login window, logs in to the fake server, then waits
		// until trade items arrive.
		Assert.True(EngineLoop.RunUntil(() => WindowManager.GetWindow("UI_Window_Account_Login") is UIWindow w && w.IsOpen, 1500), "no login window");
		NetworkManager.LoginToFakeServer();
		Assert.True(EngineLoop.RunUntil(() => UserInfo.Me.User?.tradeItems != null, 600), "fake login gave no items");
	}

	internal static UI_Popup_StoreItem OpenItem(string inDefID)
	{
		WindowManager.OpenWindow("UI_Popup_StoreItem");
		Assert.True(EngineLoop.RunUntil(() => UI_Popup_StoreItem.instance != null, 300), "store item popup did not open");
		AvatarAccessoryDef def = AvatarAccessoryChartData.GetDefWithDefID(inDefID);
		// The info takes the four colours of the def's first colour set, so the def must have at
		// least one set of four; the popup then shows the item as sold by shop 34001.
		AvatarAccessoryInfo info = new AvatarAccessoryInfo { def = def, color1DefID = def.colorDefIDs[0][0], color2DefID = def.colorDefIDs[0][1], color3DefID = def.colorDefIDs[0][2], color4DefID = def.colorDefIDs[0][3] };
		UI_Popup_StoreItem.instance.UpdateWindowPropertiesFromShop("34001", info, info.color1DefID, info.color2DefID, info.color3DefID, info.color4DefID);
		// The buy button turns on once the item has loaded; callers press BtnClicked_Buy on the
		// returned popup.
		Assert.True(EngineLoop.RunUntil(() => UI_Popup_StoreItem.instance.buttonBuy.isEnabled, 300), "item did not load");
		return UI_Popup_StoreItem.instance;
	}

	[Fact]
	public void BuyClothingWithGemsFromTheShop()
	{
		Login();
		Assert.Equal(StoreManager.EStoreType.AVATARACCESSORY, StoreManager.instance.GetStoreType("34001"));
		Assert.Contains("1581", StoreManager.instance.GetAccessories("34001", StoreManager.EStoreType.AVATARACCESSORY));
		int gems = UserInfo.Me.Gems, count = UserInfo.Me.User.avatarAccessories.Count;
		// Shop 34001 is an accessory store that sells 1581; buying it appends the item at index
		// count and costs 200 gems.
		OpenItem("1581").BtnClicked_Buy();
		Assert.True(EngineLoop.RunUntil(() => UserInfo.Me.User.avatarAccessories.Count == count + 1, 300), "item not in inventory");
		Assert.Equal("1581", UserInfo.Me.User.avatarAccessories[count].def.defID);
		Assert.Equal(gems - 200, UserInfo.Me.Gems);
	}

	[Fact]
	public void TooLittleCurrencyBuysNothingAndShowsNeedGemsToMembers()
	{
		Login();
		// 150 gems against the 200-gem hat leaves it 50 short, the number the popup later shows.
		UserInfo.Me.Gems = 150;
		OpenItem("1581").BtnClicked_Buy();
		// The condition never holds, so all 120 frames run; before IsGuest is set to false, the
		// failed buy opens no NeedGems popup.
		EngineLoop.RunUntil(() => false, 120);
		Assert.Null(WindowManager.GetWindow("UI_Popup_NeedGems"));
		UserInfo.Me.IsGuest = false;
		int count = UserInfo.Me.User.avatarAccessories.Count;
		OpenItem("1581").BtnClicked_Buy();
		Assert.True(EngineLoop.RunUntil(() => WindowManager.GetWindow("UI_Popup_NeedGems") is UIPopup p && p.IsOpen, 300), "no need-gems popup");
		Assert.Equal("You need 50 more Gems for Tall Hat. Get more?", ((UIPopup)WindowManager.GetWindow("UI_Popup_NeedGems")).Message);
		// Buy more opens the IAP window, which must list the 10K gem pack.
		UICamera.Tap(InputScript.Find("UI_Popup_NeedGems/btnBuyMore"));
		Assert.True(EngineLoop.RunUntil(() => UI_Window_IAP.instance != null && InputScript.Find("UI_Window_IAP/Scroll/Grid/Gems_10K") != null, 300), "Buy more lists no gem pack");
		Assert.Equal("10,000 Gems", InputScript.Find("UI_Window_IAP/Scroll/Grid/Gems_10K").GetComponent<UI_Btn_IAP>().labelName.text);
		EngineLoop.RunUntil(() => false, 120);
		// Four sapphires are one short of the five the crown costs, so this buy fails too; nothing
		// is added and both currencies stay unchanged.
		UserInfo.Me.Sapphires = 4;
		OpenItem("34101").BtnClicked_Buy();
		EngineLoop.RunUntil(() => false, 120);
		Assert.Equal(count, UserInfo.Me.User.avatarAccessories.Count);
		Assert.Equal(150, UserInfo.Me.Gems);
		Assert.Equal(4, UserInfo.Me.Sapphires);
	}

	[Fact]
	public void RecycleClothingPaysTheRecyclePercentOfItsPrice()
	{
		Login();
		WindowManager.OpenWindow("UI_Window_RecycleItem");
		Assert.True(EngineLoop.RunUntil(() => UI_Window_RecycleItem.instance != null, 300));
		UI_Window_RecycleItem window = UI_Window_RecycleItem.instance;
		// Setup runs for accessories, and one Step lets the grid build before it is searched for
		// the 1581 button.
		window.Setup(UI_Window_RecycleItem.ERecycleType.AVATAR_ACC);
		EngineLoop.Step();
		UI_Btn_RecycleItem hat = System.Array.Find(window.grid.GetComponentsInChildren<UI_Btn_RecycleItem>(), b => b.itemInfo.def.defID == "1581");
		// The inventory index is kept because the recycled item is looked up by it afterwards.
		int gems = UserInfo.Me.Gems, invIndex = hat.itemInfo.invIndex;
		hat.BtnClicked_Recycle();
		// Recycling pays half of the 200-gem price: the confirm text offers 100 gems, and
		// confirming removes the item and adds 100.
		Assert.True(EngineLoop.RunUntil(() => window.labelConfirm.text == "Recycle Tall Hat for 100 Gems?", 60), window.labelConfirm.text);
		window.BtnClicked_Confirm_Yes();
		Assert.True(EngineLoop.RunUntil(() => UserInfo.Me.User.GetAvatarAccessoryByInvIndex(invIndex) == null, 300), "item not removed");
		Assert.Equal(gems + 100, UserInfo.Me.Gems);
	}

	[Fact]
	public void GemOffersFromTheHudListPricesAndBuyingGoesToBillingWhichAnswersUnpaid()
	{
		LoginTests.ToLobby();
		// Registers a 4.99 USD product with Unibiller so the IAP window has a price to show.
		Unibiller.TestAddItem(new PurchasableItem("gems", "ajpw.gems.test", 4.99m, "USD", "$4.99"));
		UICamera.Tap(InputScript.Find("UI_HUD/groupOnOff/btnIAP"));
		Assert.True(EngineLoop.RunUntil(() => UI_Window_IAP.instance != null && InputScript.Find("UI_Window_IAP/Scroll/Grid/Gems_Pack") != null, 300), "no gem offers");
		Assert.Equal("$4.99", UI_Window_IAP.instance.grid.GetComponentInChildren<UI_Btn_IAP>().labelPrice.text);
		UICamera.Tap(InputScript.Find("UI_Window_IAP/Scroll/Grid/Gems_Pack"));
		UI_Window_IAP_Details details = UI_Window_IAP.instance.windowIAPDetails;
		Assert.True(EngineLoop.RunUntil(() => details.IsOpen && details.labelPrice.text.EndsWith("$4.99"), 300), "no offer details");
		int gems = UserInfo.Me.Gems, maxItems = UserInfo.Me.MaxClothingItems;
		// Calling the success handler directly starts the purchase without going through the
		// parent challenge.
		details.ParentChallengeSuccess_Purchase();
		EngineLoop.RunUntil(() => false, 60);
		// After 60 frames the loading group is hidden and both windows stay open, with no IAP def,
		// gems or clothing capacity granted.
		Assert.False(details.groupLoadingPurchase.activeSelf);
		Assert.True(details.IsOpen && UI_Window_IAP.instance != null);
		Assert.DoesNotContain("34201", UserInfo.Me.PurchasedIAPDefIds);
		Assert.Equal(gems, UserInfo.Me.Gems);
		Assert.Equal(maxItems, UserInfo.Me.MaxClothingItems);
	}

	[Fact]
	public void GemOffersOnTheStandInsShowTheNotificationUntilItIsClosed()
	{
		RealLogin();
		Tap("UI_HUD/groupOnOff/btnIAP");
		// Opening the gem offers here also opens the IAP notification, and closing it must set bit
		// 5 of user var 20515.
		Until(() => InputScript.Find("UI_Window_IAP/Scroll/Grid/Gems_Pack") != null && Open("UI_Popup_IAPNotification"), "no gem offers or no notification");
		Tap("UI_Popup_IAPNotification/btnClose");
		Until(() => UserInfo.Me.GetUserVarBit("20515", 5), "notification not marked seen");
	}

	[Fact]
	public void BuyWithSapphiresAndTooFewSapphiresShowsTheirPopup()
	{
		Login();
		// Seven sapphires buy the five-sapphire crown and leave 2; the second buy is then 3 short,
		// as the popup states, and adds nothing.
		UserInfo.Me.Sapphires = 7;
		UserInfo.Me.IsGuest = false;
		int count = UserInfo.Me.User.avatarAccessories.Count;
		OpenItem("34101").BtnClicked_Buy();
		Assert.True(EngineLoop.RunUntil(() => UserInfo.Me.User.avatarAccessories.Count == count + 1, 300), "crown not in inventory");
		Assert.Equal("34101", UserInfo.Me.User.avatarAccessories[count].def.defID);
		Assert.Equal(2, UserInfo.Me.Sapphires);
		EngineLoop.RunUntil(() => false, 120);
		OpenItem("34101").BtnClicked_Buy();
		Assert.True(EngineLoop.RunUntil(() => WindowManager.GetWindow("UI_Popup_NeedSapphires") is UIPopup p && p.IsOpen, 300), "no need-sapphires popup");
		Assert.Equal("You need 3 more Sapphires for Crown. Get more?", ((UIPopup)WindowManager.GetWindow("UI_Popup_NeedSapphires")).Message);
		Assert.Equal(count + 1, UserInfo.Me.User.avatarAccessories.Count);
	}
}
