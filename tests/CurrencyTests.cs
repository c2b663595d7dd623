/*
 * Runs against the lobby reached through LoginTests.ToLobby, setting the balance and chart data
 * directly rather than through a server. One test checks that the currency bar opens with a store
 * item popup, formats the balance and follows a purchase, and closes with the popup. The other
 * registers a bundle and an in-app offer for a locked avatar, then runs a purchase whose billing
 * answer is unpaid and checks that nothing was granted.
 */
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;
using Xunit;

public class CurrencyTests : GameTest
{
	[Fact]
	public void CurrencyBarOpensWithTheStoreItemShowsTheBalanceAndFollowsAPurchase()
	{
		LoginTests.ToLobby();
		// Balances set directly so the bar's formatting can be checked against known numbers.
		UserInfo.Me.Gems = 12345; UserInfo.Me.Sapphires = 7;
		UI_Popup_StoreItem item = StoreTests.OpenItem("1581");
		Assert.True(EngineLoop.RunUntil(() => UI_Window_Currency.instance != null, 300), "no currency bar");
		UI_Window_Currency bar = UI_Window_Currency.instance;
		// Gems are shown with a thousands separator: 12345 appears as "12,345".
		Assert.Equal(new[] { "12,345", "7" }, new[] { bar.labelGems.text, bar.labelSapphires.text });
		item.BtnClicked_Buy();
		// The label dropping from "12,345" to "12,145" means the item cost 200 gems. The failure
		// message shows what the label read instead.
		Assert.True(EngineLoop.RunUntil(() => bar.labelGems.text == "12,145", 300), bar.labelGems.text);
		WindowManager.CloseWindow("UI_Popup_StoreItem");
		Assert.True(EngineLoop.RunUntil(() => UI_Window_Currency.instance == null, 300), "currency bar stayed open");
	}

	[Fact]
	public void LockedMemberAvatarOffersItsBundleAndBillingAnswersUnpaid()
	{
		LoginTests.ToLobby();
		// The bundle's other item lists are given as empty lists rather than left out; only the
		// avatar list holds an entry.
		BundlePackChartData.instance.AddDef(new BundlePackDef { defID = "34301", defName = "PeckPack", avatars = new List<string> { "19752" }, avatarAccessories = new List<string>(), denAccessories = new List<string>(), dens = new List<string>(), eBooks = new List<string>() });
		// The offer links to the bundle through bundlePackRefArray, and to the billing item below
		// through the same product id.
		IAPChartData.instance.AddDef(new IAPDef { defID = "34202", defName = "Peck_Pack", appleProductID = "ajpw.peck.test", bundlePackRefArray = new List<string> { "34301" } });
		Unibiller.TestAddItem(new PurchasableItem("peck", "ajpw.peck.test", 9.99m, "USD", "$9.99"));
		AvatarDef peck = AvatarChartData.GetDefWithDefID("19752");
		UserInfo.Me.UnlockedAvatarDefIds.Remove("19752");
		// The locked avatar must list exactly the offer registered above.
		Assert.Equal(new List<string> { "34202" }, peck.iapRefArray);
		UI_Window_IAP.Open(peck.iapRefArray);
		// The offer's row is named after the IAP def's defName.
		Assert.True(EngineLoop.RunUntil(() => UI_Window_IAP.instance != null && InputScript.Find("UI_Window_IAP/Scroll/Grid/Peck_Pack") != null, 300), "no member offer");
		UICamera.Tap(InputScript.Find("UI_Window_IAP/Scroll/Grid/Peck_Pack"));
		UI_Window_IAP_Details details = UI_Window_IAP.instance.windowIAPDetails;
		Assert.True(EngineLoop.RunUntil(() => details.IsOpen && details.labelPrice.text.EndsWith("$9.99"), 300), "no offer details");
		int maxAvatars = UserInfo.Me.MaxAvatars;
		// Starts the purchase as if the parent check had been passed.
		details.ParentChallengeSuccess_Purchase();
		// The condition is never true, so this simply runs 60 steps for the billing answer to
		// arrive; the result is ignored.
		EngineLoop.RunUntil(() => false, 60);
		// After an unpaid answer the loading overlay is gone, the details window stays open, and
		// none of the purchase, the avatar unlock or the avatar cap has changed.
		Assert.False(details.groupLoadingPurchase.activeSelf);
		Assert.True(details.IsOpen);
		Assert.DoesNotContain("34202", UserInfo.Me.PurchasedIAPDefIds);
		Assert.DoesNotContain("19752", UserInfo.Me.UnlockedAvatarDefIds);
		Assert.Equal(maxAvatars, UserInfo.Me.MaxAvatars);
	}
}
