// Plain stand-in (part of GameServer): the social xt requests (avatar get by name, buddies and their rooms, block list, jags, party list,
// party join, player reports) answered in the shapes the handlers read, from kept state; not the game's server logic.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		sealed class Pals { public readonly List<string> buddies = new List<string>(), blocked = new List<string>(), asked = new List<string>(); public readonly List<string[]> jags = new List<string[]>(); }

		readonly Dictionary<string, Pals> social = new Dictionary<string, Pals>(StringComparer.OrdinalIgnoreCase);
		int nextJagId;
		/// <summary>Buddy list size at which adds are refused as full.</summary>
		public int MaxBuddies = 100;
		/// <summary>Reports received: reporter, reported user, rule.</summary>
		public readonly List<string[]> Reports = new List<string[]>();

		Pals Of(string name) { Pals x; if (!social.TryGetValue(name, out x)) social[name] = x = new Pals(); return x; }
		Session Online(string name) => sessions.Find(u => u.acct != null && string.Equals(u.acct.name, name, StringComparison.OrdinalIgnoreCase));
		/// <summary>A known account, or one the linked web API holds that has not logged in to the game yet (made here on first look-up).</summary>
		Account Find(string name) { Account o; return accounts.TryGetValue(name ?? "", out o) ? o : NameTaken?.Invoke(name ?? "") == true ? NewAccount(name, false) : null; }

		void Social(Session s, Account a, string cmd, Func<int, string> F)
		{
			Pals me = Of(a.name);
			Account o = Find(F(0));
			Session on = o == null ? null : Online(o.name);
			switch (cmd)
			{
				case "ag":		// avatar get: user name, search flag
					if (o == null) { Xt(s, "ag", F(0), "3"); break; }
					List<string> ag = new List<string> { o.name, on != null ? "1" : "0", "1", "0", Status(o), AvatarId.ToString(), o.avName };
					ag.AddRange(o.look); ag.Add("0");
					Xt(s, "ag", ag.ToArray());
					break;
				case "br":		// buddy room: user name; answers his room ("Unknown" when offline), its level's name and name id, game room, language
					string[] lv = on?.room == null ? null : levels.Find(l => string.Equals(l[1], on.room.name.Split('#', '|', '@')[0].Replace('.', '/'), StringComparison.OrdinalIgnoreCase));
					Xt(s, "br", on?.room?.name ?? "Unknown", lv?[1] ?? "", lv?[3] ?? "0", lv?[2] == "10" ? "1" : "0", "0");
					break;
				case "bl":
					List<string> up = new List<string> { "0" }, down = new List<string>();
					foreach (string b in me.buddies)
					{
						Account bo = Find(b);
						if (Online(b) != null) up.AddRange(new[] { bo.name, Status(bo), bo.avName, bo.dbId.ToString(), "1" });
						else down.AddRange(new[] { bo.name, Status(bo), "0", "1" });
					}
					up.Insert(1, ((up.Count - 1) / 5).ToString());
					up.Add((down.Count / 4).ToString()); up.AddRange(down);
					Xt(s, "bl", up.ToArray());
					List<string> bk = new List<string> { "1", me.blocked.Count.ToString() }; bk.AddRange(me.blocked);
					Xt(s, "bl", bk.ToArray());
					break;
				case "ba":		// buddy add: user name
					string flag = o == null || o == a ? "0" : me.buddies.Count >= MaxBuddies || Of(o.name).buddies.Count >= MaxBuddies ? "2" : Of(o.name).blocked.Contains(a.name) ? "3" : "1";
					if (flag == "1") { if (!Of(o.name).asked.Contains(a.name)) Of(o.name).asked.Add(a.name); if (on != null) Xt(on, "bar", a.name, Status(a)); }
					Xt(s, "ba", flag, o?.name ?? F(0), o == null ? "0" : Status(o));
					break;
				case "bac":		// buddy add confirm: requester name, "1" accepted
					if (o == null || !me.asked.Remove(o.name) || F(1) != "1") break;
					if (me.buddies.Count >= MaxBuddies || Of(o.name).buddies.Count >= MaxBuddies) { Xt(s, "ba", "4", o.name, Status(o)); break; }
					me.buddies.Add(o.name); Of(o.name).buddies.Add(a.name);
					if (on != null) Xt(on, "bac", a.name, "1", Status(a));
					Social(s, a, "bl", F);
					break;
				case "bd":		// buddy remove: user name
					if (o == null) break;
					me.buddies.RemoveAll(b => string.Equals(b, o.name, StringComparison.OrdinalIgnoreCase));
					Of(o.name).buddies.RemoveAll(b => string.Equals(b, a.name, StringComparison.OrdinalIgnoreCase));
					Xt(s, "bd", o.name);
					if (on != null) Xt(on, "bd", a.name);
					break;
				case "bb":
				case "bu":		// block / unblock: user name
					bool block = cmd == "bb";
					if (o != null) { me.blocked.Remove(o.name); if (block) me.blocked.Add(o.name); }
					Xt(s, cmd, o?.name ?? F(0), o != null ? "1" : "0");
					break;
				case "el":
					List<string> el = new List<string> { me.jags.Count.ToString() };
					foreach (string[] j in me.jags) el.AddRange(j);
					Xt(s, "el", el.ToArray());
					break;
				case "er":		// jag read: id
					string[] rj = me.jags.Find(j => j[0] == F(0));
					if (rj != null) rj[4] = "1";
					Xt(s, "er", F(0), rj != null ? "1" : "0");
					break;
				case "ed":		// jag delete: id
					if (me.jags.RemoveAll(j => j[0] == F(0)) > 0) Xt(s, "ed", "1", "1", F(0)); else Xt(s, "ed", "0");
					break;
				case "es":		// jag send: to, card, stamp, message type, text, jag type, gift index
					if (o != null && !Of(o.name).blocked.Contains(a.name))
					{
						string[] jag = { (++nextJagId).ToString(), a.name, F(1), F(2), "0", F(4), F(5), "1", AvatarId.ToString(), "0", Status(a), "0" };
						Of(o.name).jags.Add(jag);
						if (on != null) { List<string> ep = new List<string>(jag); Xt(on, "ep", ep.ToArray()); }
					}
					Xt(s, "es", o != null ? "1" : "0");
					break;
				case "sl":
					Xt(s, "sl", "0");
					break;
				case "sj":		// party join: party def id; joins the room of the party's level (Party.csv LevelRef)
					string[] pl = parties.TryGetValue(F(0), out string lr) ? levels.Find(l => l[0] == lr) : null;
					if (pl == null) Xt(s, "rj", "0", "DJEERR"); else JoinLevel(s, pl[1], false);
					break;
				case "fr":		// report: user name, rule
					Reports.Add(new[] { a.name, F(0), F(1) });
					Console.WriteLine("Report: " + a.name + " reported " + F(0) + ", rule " + F(1));
					break;
			}
		}
	}
}
