/*
 * Exercises buddy search, buddy requests and jags against a local GameServer and WebApiServer,
 * with a second player played by Peer, a raw TCP client of the same server. LogIn starts both
 * servers and connects the peer, then starts the game and logs alice in; Dispose stops both
 * servers. Tests either tap through the UI and wait with Until, or call the xt handlers directly
 * and catch the reply with Await. Then they check what the game shows and what the peer received.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
using Xunit;

/// <summary>Social jobs. Buddies, jags and reports are answered by the game-server stand-in (the fake server drops them),
/// so those tests log in to it; another player is a plain socket client of the stand-in.</summary>
public class SocialTests : GameTest, IDisposable
{
	WebApiServer api;
	GameServer gs;

	/// <summary>
	/// Speaks the server's line protocol: one JSON object per line goes out, and a reader thread
	/// keeps each incoming line's data array as strings.
	/// </summary>
	internal sealed class Peer
	{
		readonly StreamWriter w;
		/// <summary>
		/// A ConcurrentQueue, because the reader thread fills it while the test thread reads it
		/// through Got.
		/// </summary>
		public readonly ConcurrentQueue<string[]> got = new ConcurrentQueue<string[]>();

		public Peer(int port, string name)
		{
			NetworkStream ns = new TcpClient("127.0.0.1", port).GetStream();
			w = new StreamWriter(ns, new UTF8Encoding(false));
			StreamReader r = new StreamReader(ns);
			// Only lines whose data is a JSON array are queued, and nested arrays or objects
			// become empty strings, so m[0] holds the command. As a background thread it never
			// keeps the process alive.
			new Thread(() => { string l; while ((l = r.ReadLine()) != null) if (JsonNode.Parse(l)["data"] is JsonArray a) got.Enqueue(a.Select(n => n is JsonValue ? n.ToString() : "").ToArray()); }) { IsBackground = true }.Start();
			// The constructor logs the peer in at once, so later Xt calls go out as that user.
			Send(new JsonObject { ["t"] = "login", ["zone"] = "fensanorLogin", ["name"] = name, ["pass"] = "x" });
		}

		/// <summary>
		/// The lock keeps two sends from interleaving their lines on the shared writer.
		/// </summary>
		void Send(JsonObject m) { lock (w) { w.Write(m.ToJsonString() + "\n"); w.Flush(); } }

		public void Xt(string cmd, params string[] d)
		{
			Send(new JsonObject { ["t"] = "xt", ["ext"] = "fensanor", ["cmd"] = cmd, ["room"] = -1, ["to"] = -1, ["data"] = new JsonArray(d.Select(v => (JsonNode)v).ToArray()) });
		}

		/// <summary>
		/// Scans a snapshot of everything received so far, so it is true once any message with that
		/// command has arrived, however long ago.
		/// </summary>
		public bool Got(string cmd) => Array.Exists(got.ToArray(), m => m[0] == cmd);
	}

	Peer LogIn(string other)
	{
		gs = StartStandIns(out api);
		// The peer connects before the game starts, so it is already on the server when alice logs
		// in.
		Peer peer = new Peer(gs.Port, other);
		StartToMain();
		NetworkManager.Login("alice", "secret");
		Until(() => NetworkManager.IsLoggedIn && UserInfo.Me.User != null, "not logged in");
		return peer;
	}

	static void Run(Func<bool> done) => Assert.True(Net(done));

	static object Await(string message, string key, Action send)
	{
		object got = null;
		// A null value is recorded as the string "null", so the wait still ends when the reply
		// carries no value.
		MessageHandler h = m => got = ((DictionaryMessage)m)[key] ?? "null";
		MessageDispatcher.AddListener(message, h);
		send();
		Run(() => got != null);
		// The listener is removed after the reply, so it does not stay registered for later
		// messages.
		MessageDispatcher.RemoveListener(message, h);
		return got;
	}

	/// <summary>
	/// Returns the open OK popup's message, or null when there is no such window.
	/// </summary>
	static string Popup() => WindowManager.GetWindow("UI_Popup_OK")?.GetComponent<FENSANOR.NGUI.UIPopup>().Message;

	/// <summary>
	/// The tap selects the input, and the text is inserted into whatever UICamera now has selected.
	/// </summary>
	static void Enter(string path, string text) { Tap(path); UICamera.selectedObject.GetComponent<UIInput>().Insert(text); }

	[Fact]
	public void SearchOpensTheFoundPlayersCardAndAnUnknownNameGetsThePopup()
	{
		gs = LogIn(out api, out Peer bob);
		Tap("UI_HUD/groupOnOff/btnBuddyList");
		Tap("UI_Window_BuddyList/btnSearch");
		Enter("UI_Window_Search_User/inputSearch", "bob");
		Tap("UI_Window_Search_User/btnSearch");
		Until(() => UI_BuddyCard.instance?.UserInfo?.GetUserName(false) == "bob" && UI_BuddyCard.instance.IsOpen, "no card for bob");
		// A found name opens the card and closes the search window.
		Assert.Null(InputScript.Find("UI_Window_Search_User"));

		Tap("UI_Window_BuddyList/btnSearch");
		Enter("UI_Window_Search_User/inputSearch", "nobody");
		Tap("UI_Window_Search_User/btnSearch");
		Until(() => Popup() == LocalizationChartData.GetString("2578"), "no not-found popup");
		// An unknown name shows string 2578 and leaves the search window open.
		Assert.NotNull(InputScript.Find("UI_Window_Search_User"));
	}

	[Fact]
	public void SearchOpensTheCardOfAnAccountThatHasNotPlayedYet()
	{
		gs = LogIn(out api, out Peer bob);
		api.AddAccount("carol", "secret");
		Tap("UI_HUD/groupOnOff/btnBuddyList");
		Tap("UI_Window_BuddyList/btnSearch");
		// The name is typed with a capital letter, yet the card opens for carol, an account with
		// no game played.
		Enter("UI_Window_Search_User/inputSearch", "Carol");
		Tap("UI_Window_Search_User/btnSearch");
		Until(() => UI_BuddyCard.instance?.UserInfo?.GetUserName(false) == "carol" && UI_BuddyCard.instance.IsOpen, "no card for carol");
	}

	[Fact]
	public void ARequestAcceptedInThePopupMakesAnOnlineBuddyInTheList()
	{
		gs = LogIn(out api, out Peer bob);
		bob.Xt("ba", "alice");
		Until(() => WindowManager.GetWindow("UI_Popup_ConfirmBuddy") is UI_ConfirmBuddy c && c.IsOpen && c.labelAvatarName.text.Length > 0, "no request popup");
		Assert.Equal("bob wants to be your buddy!", ((UI_ConfirmBuddy)WindowManager.GetWindow("UI_Popup_ConfirmBuddy")).Message);
		Tap("UI_Popup_ConfirmBuddy/btn_accept");
		// Accepting sends bac to bob, who then counts as an online buddy and appears in the list
		// under GetUserName(true).
		Until(() => BuddyManager.instance.IsBuddy("bob") && bob.Got("bac"), "bob is no buddy");
		Assert.True(BuddyManager.instance.GetBuddyByUserName("bob").IsOnline);
		Tap("UI_HUD/groupOnOff/btnBuddyList");
		Until(() => InputScript.Find("UI_Window_BuddyList/groupAllBuddies/scroll/grid/" + UserInfo.GetByUserName("bob").GetUserName(true)) != null, "bob not listed");
	}

	[Fact]
	public void ARequestLeftUntilThePopupClosesIsNotShownForTheNextOne()
	{
		gs = LogIn(out api, out Peer bob);
		Peer carol = new Peer(gs.Port, "carol");
		bob.Xt("ba", "alice");
		Until(() => WindowManager.GetWindow("UI_Popup_ConfirmBuddy") is UI_ConfirmBuddy c && c.IsOpen, "no request popup");
		// The first popup is left unanswered until it closes by itself; carol's request must then
		// open a fresh popup naming her, not bob.
		Until(() => !(WindowManager.GetWindow("UI_Popup_ConfirmBuddy") is UI_ConfirmBuddy c && c.IsOpen), "the popup does not close by itself");
		carol.Xt("ba", "alice");
		Until(() => WindowManager.GetWindow("UI_Popup_ConfirmBuddy") is UI_ConfirmBuddy c && c.IsOpen, "no second request popup");
		Assert.Equal("carol wants to be your buddy!", ((UI_ConfirmBuddy)WindowManager.GetWindow("UI_Popup_ConfirmBuddy")).Message);
	}

	[Fact]
	public void AnAddToAFullListShowsThePopupAndAsksNobody()
	{
		gs = LogIn(out api, out Peer bob);
		// With MaxBuddies 0 the list counts as full, so adding bob shows string 2533 and no bar
		// request reaches him.
		gs.MaxBuddies = 0;
		OpenCard(bob);
		Tap("UI_Window_BuddyCard/groupOnOff/btnAddRemove");
		Until(() => Popup() == string.Format(LocalizationChartData.GetString("2533"), "bob"), "no full-list popup");
		Assert.False(bob.Got("bar"));
		Assert.Empty(BuddyManager.instance.Buddies);
	}

	[Fact]
	public void JagsToANonBuddyStopAfterFivePerSession()
	{
		Peer bob = LogIn("bob");
		Await("Network.ag", "avInfo", () => AvatarXtHandler.RequestAvatarGet("bob", true));
		// Bob's avatar is fetched first, and the messaged-player count is reset so the five-jag
		// limit starts from zero.
		JagXtHandler.ResetMessagedPlayers();
		for (int i = 0; i < 5; i++) JagXtHandler.RequestSendJag("bob", "c", "s", JagInfo.JagMessageType.SAFE, "m" + i, JagInfo.JagType.STANDARD);
		// The sixth jag is refused: Network.es reports success as false.
		Assert.Equal(false, Await("Network.es", "success", () => JagXtHandler.RequestSendJag("bob", "c", "s", JagInfo.JagMessageType.SAFE, "m5", JagInfo.JagType.STANDARD)));
		// The condition never holds, so all 300 frames run, leaving time for late messages before
		// the count; exactly five ep messages got through.
		Net(() => false, 300);
		Assert.Equal(5, Array.FindAll(bob.got.ToArray(), m => m[0] == "ep").Length);
	}

	/// <summary>
	/// Because the class lists IDisposable again, the interface maps to this method rather than the
	/// base one, so it must call base.Dispose itself.
	/// </summary>
	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
