/*
 * Checks jag mail through the UI against the local game server, with bob as a second socket client
 * that sends jags and records what it receives in bob.got. Each test logs alice in, makes bob a
 * buddy, then drives the inbox or compose window by tapping paths. Dispose stops whichever servers
 * the test started.
 */
using System;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
using Xunit;

/// <summary>Jags through the buddy card, the inbox and compose windows, against the game-server stand-in; bob is a plain socket client.</summary>
public class JagUiTests : GameTest, IDisposable
{
	/// <summary>
	/// Set by each test through LogIn and null until then, which Dispose allows for.
	/// </summary>
	WebApiServer api;
	GameServer gs;

	const string Inbox = "UI_Window_Mail/", Compose = "UI_Window_Mail_Compose/";

	[Fact]
	public void ReadAJagReplyWithAChosenStampAndDeleteIt()
	{
		gs = LogIn(out api, out var bob);
		BuddyUp(bob);
		// bob sends alice a jag with the text Hello jammer over the game server.
		bob.Xt("es", "alice", "40901", "40902", "2", "Hello jammer", "0", "-1");
		Until(() => JagManager.instance.JagList.Count == 1, "no jag");

		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnJagInbox");
		Until(() => UI_Inbox.instance?.messageTextLabel.text == "Hello jammer", "jag not shown");
		JagInfo jag = UI_Inbox.selectedInboxItem.jagInfo;
		// Opening the jag must mark it read and load the inbox background texture.
		Until(() => jag.IsRead && UI_Inbox.instance.backgroundTexture.mainTexture != null, "jag not read");

		Tap(Inbox + "messageWindow/groupNotYesNo/btnReply");
		// A count of two JagStamps means the compose window has loaded its stamps.
		Until(() => WindowManager.GetWindow("UI_Window_Mail_Compose") is UI_Window_Mail_Compose c && c.JagStamps?.Count == 2, "no compose window");
		Tap(Compose + "stamps/grid/JagStamp2");
		Tap(Compose + "messageInput");
		UICamera.selectedObject.GetComponent<UIInput>().Insert("Hello the jammer");
		Tap(Compose + "btnSend");
		// bob must receive an ep message for the reply whose field 5 is 40903 now that JagStamp2
		// was chosen.
		Until(() => bob.got.ToArray() is var g && Array.Exists(g, m => m[0] == "ep" && m[4] == "40901" && m[5] == "40903" && m[7] == "Hello the jammer"), "bob got no jag");

		Tap(Inbox + "groupTrashButton/btnTrash");
		// Trashing the only jag empties the list, shows the empty-inbox group and clears the
		// selection.
		Until(() => JagManager.instance.JagList.Count == 0 && InputScript.Find(Inbox + "groupInboxEmpty") != null, "jag not deleted");
		Assert.Null(UI_Inbox.selectedInboxItem);
	}

	[Fact]
	public void SendAJagFromABuddysCard()
	{
		gs = LogIn(out api, out var bob);
		BuddyUp(bob);
		// The test relies on BuddyUp leaving bob's buddy card open, so its jag button can be
		// tapped at once.
		Tap("UI_Window_BuddyCard/groupOnOff/btnJag");
		Until(() => WindowManager.GetWindow("UI_Window_Mail_Compose") is UI_Window_Mail_Compose c && c.JagStamps?.Count == 2, "no compose window");
		Tap(Compose + "messageInput");
		UICamera.selectedObject.GetComponent<UIInput>().Insert("Hello jammer");
		Tap(Compose + "btnSend");
		Until(() => Array.Exists(bob.got.ToArray(), m => m[0] == "ep" && m[3] == "alice" && m[4] == "40901" && m[7] == "Hello jammer"), "bob got no jag");
	}

	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
