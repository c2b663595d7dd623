/*
 * Drives the buddy list and buddy card windows from the HUD. Each test logs alice in with LogIn
 * and makes bob her buddy with BuddyUp. The servers are kept in fields and stopped in Dispose,
 * after each test whether it passed or failed. The checks cover blocking, unblocking and removing
 * a buddy, lists kept across logging out and in again, and a card showing the right avatar when
 * another avatar's answer comes first.
 */
using System;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
using Xunit;

/// <summary>The buddy list and card windows, against the game-server stand-in; bob is a plain socket client.</summary>
public class BuddyUiTests : GameTest, IDisposable
{
	/// <summary>
	/// These are fields so Dispose can reach them. The ?. in Dispose covers a test that fails
	/// before LogIn returns.
	/// </summary>
	WebApiServer api;
	GameServer gs;

	[Fact]
	public void OpenTheBuddyListFromTheHudTapABuddyBlockUnblockAndRemoveHimOnHisCard()
	{
		gs = LogIn(out api, out var bob);
		BuddyUp(bob);

		Tap("UI_HUD/groupOnOff/btnBuddyList");
		// The row is found by bob's name as GetUserName(true) returns it.
		string row = "UI_Window_BuddyList/groupAllBuddies/scroll/grid/" + UserInfo.GetByUserName("bob").GetUserName(true);
		Tap(row);
		// The card must show bob as a buddy, with the delete child of the add/remove button
		// present.
		Until(() => UI_BuddyCard.instance != null && UI_BuddyCard.instance.IsBuddy && InputScript.Find("UI_Window_BuddyCard/groupOnOff/btnAddRemove/delete") != null, "no card for bob");
		Assert.Equal("bob", UI_BuddyCard.instance.UserInfo.GetUserName(false));
		// The block button's question, yes blocks him; then the unblock question, yes unblocks him.
		foreach (string verb in new[] { "Block", "Unblock" })
		{
			Tap("UI_Window_BuddyCard/groupOnOff/btnBlock");
			Until(() => YesNo("message") == verb + " bob?", "no " + verb + " question");
			Assert.Equal((verb + " Player", verb, "No"), (YesNo("title"), YesNo("btn_yes/Label"), YesNo("btn_no/Label")));
			Tap("UI_Popup_YesNo/btn_yes");
			Until(() => UI_BuddyCard.instance.IsBlocked == (verb == "Block"), "bob not " + verb + "ed");
		}
		Tap("UI_Window_BuddyCard/groupOnOff/btnAddRemove");
		Tap("UI_Popup_YesNo/btn_yes");
		// The removal must show in the client's buddy list and as a "bd" message received by bob.
		Until(() => !BuddyManager.instance.IsBuddy("bob") && bob.Got("bd"), "bob was not removed");
		EngineLoop.RunFrames(2);
		Assert.Null(InputScript.Find(row));
		// After the removal the row is gone and the card offers the add button.
		Assert.NotNull(InputScript.Find("UI_Window_BuddyCard/groupOnOff/btnAddRemove/add"));
	}

	[Fact]
	public void BuddyAndBlockListsAreThereAfterLoggingOutAndInAgain()
	{
		gs = LogIn(out api, out var bob);
		BuddyUp(bob);
		// Right after BuddyUp, bob's card is open, so the block button is tapped directly.
		Tap("UI_Window_BuddyCard/groupOnOff/btnBlock");
		Tap("UI_Popup_YesNo/btn_yes");
		Until(() => UI_BuddyCard.instance.IsBlocked, "bob not blocked");
		Tap("UI_Window_BuddyCard/groupOnOff/btnClose");
		Tap("UI_HUD/groupOnOff/btnLogOut");
		Tap("UI_Popup_YesNo/btn_yes");
		Until(() => WindowManager.GetWindow("UI_Window_Account_Login")?.IsOpen == true, "not back at the login window");
		// Play on the login window logs back in with the saved data, without typing a password.
		Tap("UI_Window_Account_Login/groupNotLoading/groupLoggedIn/groupLoggedInChild/groupSavedData/btnPlay");
		Until(() => UI_HUD.instance != null && LevelBase.instance?.loaded == true, "not back in the world");
		Tap("UI_HUD/groupOnOff/btnBuddyList");
		Tap("UI_Window_BuddyList/groupAllBuddies/scroll/grid/" + UserInfo.GetByUserName("bob").GetUserName(true));
		Until(() => UI_BuddyCard.instance?.IsOpen == true && UI_BuddyCard.instance.IsBuddy && UI_BuddyCard.instance.IsBlocked, "bob's card: no buddy, or not blocked");
	}

	[Fact]
	public void ABuddysCardShowsHisAvatarWhenAnotherAvatarArrivesFirst()
	{
		gs = LogIn(out api, out var bob);
		// carol is added to the web API's in-memory accounts so her avatar can be requested later.
		api.AddAccount("carol", "secret");
		BuddyUp(bob);
		// bob moves to another room before alice logs in again.
		bob.Xt("rj", "Jamaa.Interior_Store");
		Tap("UI_Window_BuddyCard/groupOnOff/btnClose");
		Tap("UI_HUD/groupOnOff/btnLogOut");
		Tap("UI_Popup_YesNo/btn_yes");
		Until(() => WindowManager.GetWindow("UI_Window_Account_Login")?.IsOpen == true, "not back at the login window");
		Tap("UI_Window_Account_Login/groupNotLoading/groupLoggedIn/groupLoggedInChild/groupSavedData/btnPlay");
		Until(() => UI_HUD.instance != null && LevelBase.instance?.loaded == true, "not back in the world");
		Tap("UI_HUD/groupOnOff/btnBuddyList");
		GameObject row = null;
		Until(() => (row = Find("UI_Window_BuddyList/groupAllBuddies/scroll/grid/" + UserInfo.GetByUserName("bob").GetUserName(true))) != null, "no row for bob");
		// bob's avatar data must not be loaded yet when his row is tapped.
		Assert.False(UserInfo.GetByUserName("bob").CurrentAvInfo?.HasData == true);
		// Carol's avatar is asked for in the same frame as bob's card, so her answer arrives first.
		AvatarXtHandler.RequestAvatarGet("carol", true);
		UICamera.Tap(row);
		// The card counts as showing bob's avatar once its name label is not empty.
		Until(() => UI_BuddyCard.instance?.IsOpen == true && Find("UI_Window_BuddyCard/groupOnOff/avatarName").GetComponent<UILabel>().text != "", "bob's avatar not shown on his card");
		Assert.Equal("bob", UI_BuddyCard.instance.UserInfo.GetUserName(false));
	}

	/// <summary>
	/// YesNo returns null while the popup or label does not exist, so the waits keep polling.
	/// </summary>
	static string YesNo(string label) => Find("UI_Popup_YesNo/" + label)?.GetComponent<UILabel>().text;

	/// <summary>
	/// Both servers are stopped before the base class cleans up.
	/// </summary>
	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
