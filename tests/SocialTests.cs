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

	internal sealed class Peer
	{
		readonly StreamWriter w;
		public readonly ConcurrentQueue<string[]> got = new ConcurrentQueue<string[]>();

		public Peer(int port, string name)
		{
			NetworkStream ns = new TcpClient("127.0.0.1", port).GetStream();
			w = new StreamWriter(ns, new UTF8Encoding(false));
			StreamReader r = new StreamReader(ns);
			new Thread(() => { string l; while ((l = r.ReadLine()) != null) if (JsonNode.Parse(l)["data"] is JsonArray a) got.Enqueue(a.Select(n => n is JsonValue ? n.ToString() : "").ToArray()); }) { IsBackground = true }.Start();
			Send(new JsonObject { ["t"] = "login", ["zone"] = "fensanorLogin", ["name"] = name, ["pass"] = "x" });
		}

		void Send(JsonObject m) { lock (w) { w.Write(m.ToJsonString() + "\n"); w.Flush(); } }

		public void Xt(string cmd, params string[] d)
		{
			Send(new JsonObject { ["t"] = "xt", ["ext"] = "fensanor", ["cmd"] = cmd, ["room"] = -1, ["to"] = -1, ["data"] = new JsonArray(d.Select(v => (JsonNode)v).ToArray()) });
		}

		public bool Got(string cmd) => Array.Exists(got.ToArray(), m => m[0] == cmd);
	}

	Peer LogIn(string other)
	{
		gs = StartStandIns(out api);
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
		MessageHandler h = m => got = ((DictionaryMessage)m)[key] ?? "null";
		MessageDispatcher.AddListener(message, h);
		send();
		Run(() => got != null);
		MessageDispatcher.RemoveListener(message, h);
		return got;
	}

	[Fact]
	public void FindAddAcceptSeeAndRemoveBuddies()
	{
		Peer bob = LogIn("bob");
		Peer carol = new Peer(gs.Port, "carol");
		AvatarInfo found = Await("Network.ag", "avInfo", () => AvatarXtHandler.RequestAvatarGet("bob", true)) as AvatarInfo;
		Assert.Equal("bob", found?.userName);
		Assert.Equal("null", Await("Network.ag", "avInfo", () => AvatarXtHandler.RequestAvatarGet("nobody", true)));

		BuddyXtHandler.RequestBuddyAdd("bob");
		Run(() => bob.Got("bar"));
		bob.Xt("bac", "alice", "1");
		Run(() => BuddyManager.instance.IsBuddy("bob"));

		carol.Xt("ba", "alice");
		Run(() => carol.Got("ba"));
		BuddyXtHandler.RequestBuddyAddConfirm("carol", true);
		Run(() => BuddyManager.instance.IsBuddy("carol"));
		Assert.True(BuddyManager.instance.GetBuddyByUserName("Carol").IsOnline);

		BuddyXtHandler.RequestBuddyRemove("bob");
		Run(() => !BuddyManager.instance.IsBuddy("bob"));
		Await("OnBuddyListReceived", "x", BuddyXtHandler.RequestBuddyList);
		Assert.Equal(new[] { "carol" }, BuddyManager.instance.Buddies.Keys);
	}

	[Fact]
	public void BuddyAddToFullListOrUnknownUserAddsNobody()
	{
		Peer bob = LogIn("bob");
		gs.MaxBuddies = 0;
		Assert.Equal(BuddyAddFlag.FAILED_FULL, Await("Network.OnBuddyAdd", "buddyRequestFlag", () => BuddyXtHandler.RequestBuddyAdd("bob")));
		Assert.Equal(BuddyAddFlag.SEND_FAILED, Await("Network.OnBuddyAdd", "buddyRequestFlag", () => BuddyXtHandler.RequestBuddyAdd("nobody")));
		Net(() => false, 300);
		Assert.False(bob.Got("bar"));
		Assert.Empty(BuddyManager.instance.Buddies);
	}

	[Fact]
	public void SendReadAndDeleteJags()
	{
		Peer bob = LogIn("bob");
		JagXtHandler.RequestSendJag("bob", "card1", "stamp1", JagInfo.JagMessageType.SAFE, "hello bob", JagInfo.JagType.STANDARD);
		Run(() => bob.Got("ep"));
		Assert.Contains(bob.got, m => m[0] == "ep" && m[3] == "alice" && m[4] == "card1" && m[5] == "stamp1" && m[7] == "hello bob");

		bob.Xt("es", "alice", "card2", "stamp2", "2", "hi alice", "0", "-1");
		Run(() => JagManager.instance.JagList.Count == 1);
		JagInfo jag = new System.Collections.Generic.List<JagInfo>(JagManager.instance.JagList)[0];
		Assert.Equal(1, UserInfo.Me.NumUnreadJags);
		JagXtHandler.RequestJagRead(jag.MessageID);
		Run(() => jag.IsRead);
		JagXtHandler.RequestDeleteJag(jag.MessageID);
		Run(() => JagManager.instance.JagList.Count == 0);
		Await("Network.el", "jags", JagXtHandler.RequestJagList);
		Assert.Empty(JagManager.instance.JagList);
	}

	[Fact]
	public void JagsToANonBuddyStopAfterFivePerSession()
	{
		Peer bob = LogIn("bob");
		Await("Network.ag", "avInfo", () => AvatarXtHandler.RequestAvatarGet("bob", true));
		JagXtHandler.ResetMessagedPlayers();
		for (int i = 0; i < 5; i++) JagXtHandler.RequestSendJag("bob", "c", "s", JagInfo.JagMessageType.SAFE, "m" + i, JagInfo.JagType.STANDARD);
		Assert.Equal(false, Await("Network.es", "success", () => JagXtHandler.RequestSendJag("bob", "c", "s", JagInfo.JagMessageType.SAFE, "m5", JagInfo.JagType.STANDARD)));
		Net(() => false, 300);
		Assert.Equal(5, Array.FindAll(bob.got.ToArray(), m => m[0] == "ep").Length);
	}

	[Fact]
	public void ReportAPlayerWithAReason()
	{
		LogIn("bob");
		FacilitatorXtHandler.ReportPlayer("bob", ReportPlayerRule.Language);
		Run(() => gs.Reports.Count == 1);
		Assert.Equal(new[] { "alice", "bob", ((int)ReportPlayerRule.Language).ToString() }, gs.Reports[0]);
	}

	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
