// Plain stand-in (part of GameServer): per-account items and trade lists, sent at login ("ii" clothing, own "tl") and on "dil";
// "tl" of another player, "ts" list changes, "tb" busy, and "ti" trade requests relayed to the named player; an accept moves the
// items between the two accounts and tells both ("ti" success: added then removed). Not the game's server logic.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		sealed class Goods { public readonly List<string[]> items = new List<string[]>(), trade = new List<string[]>(); public int next; public bool busy; }	// item: type, invIndex, defId, 4 colours; trade: type, invIndex
		sealed class Offer { public Session from, to; public string[] want; public List<string[]> give; }

		readonly Dictionary<string, Goods> goods = new Dictionary<string, Goods>(StringComparer.OrdinalIgnoreCase);
		readonly List<Offer> offers = new List<Offer>();
		/// <summary>Items of one kind an account may hold (login sends 100 as maxClothingItems and maxDenItems).</summary>
		public int MaxItems = 100;

		Goods GoodsOf(string name) { Goods g; if (!goods.TryGetValue(name, out g)) goods[name] = g = new Goods(); return g; }

		/// <summary>Gives an item (type 0 clothing, 1 den) to the named account; returns its inventory index. It carries the
		/// colour def ids of its chart ColorList option colorIndex.</summary>
		public int GiveItem(string name, int type, string defId, bool listed = false, string colorIndex = "0")
		{
			lock (gate)
			{
				Goods g = GoodsOf(name);
				string[] it = { type.ToString(), (++g.next).ToString(), defId, "0", "0", "0", "0" }, row, c;
				if ((type == 0 ? clothes : denItems).TryGetValue(defId, out row) && int.TryParse(colorIndex, out int ci) && ci >= 0 && ci < (c = row[2].Split(',')).Length)
				{ c = c[ci].Split('|'); Array.Copy(c, 0, it, 3, Math.Min(4, c.Length)); }
				g.items.Add(it);
				if (listed) g.trade.Add(new[] { it[0], it[1] });
				return g.next;
			}
		}

		/// <summary>Def ids of the account's items of the type.</summary>
		public List<string> ItemsOf(string name, int type)
		{
			lock (gate) return GoodsOf(name).items.FindAll(i => i[0] == type.ToString()).ConvertAll(i => i[2]);
		}

		void SendGoods(Session s)
		{
			Goods g = GoodsOf(s.acct.name);
			List<string> ii = new List<string>();
			foreach (string[] i in g.items) if (i[0] == "0") ii.AddRange(new[] { i[2], i[1], i[3], i[4], i[5], i[6], Flags(s.acct.name, i[1]).ToString(), "0" });
			ii.Insert(0, (ii.Count / 8).ToString());
			Xt(s, "ii", ii.ToArray());
			Xt(s, "tl", TradeList(s.acct.name));
		}

		string[] TradeList(string name)
		{
			Goods g = GoodsOf(name);
			List<string> c = new List<string>(), d = new List<string>();
			foreach (string[] t in g.trade)
			{
				string[] i = g.items.Find(x => x[0] == t[0] && x[1] == t[1]);
				if (i != null) (i[0] == "0" ? c : d).AddRange(new[] { i[2], i[1], i[3], i[4], i[5], i[6] });
			}
			List<string> tl = new List<string> { name, (c.Count / 6).ToString(), (d.Count / 6).ToString() };
			tl.AddRange(c); tl.AddRange(d);
			return tl.ToArray();
		}

		bool Trade(Session s, Account a, string cmd, string[] d)
		{
			string F(int i) => i < d.Length ? d[i] : "";
			Goods me = GoodsOf(a.name);
			switch (cmd)
			{
				case "dil":
					List<string> dil = new List<string>();
					foreach (string[] i in me.items) if (i[0] == "1") dil.AddRange(new[] { i[1], i[2], "0", i[3], i[4], i[5], i[6] });
					dil.Insert(0, (dil.Count / 7).ToString());
					Xt(s, "dil", dil.ToArray());
					break;
				case "tl":		// user name
					Account o = Find(F(0));
					Xt(s, "tl", o == null ? new[] { F(0), "0", "0" } : TradeList(o.name));
					break;
				case "tb":
					me.busy = F(0) == "1";
					break;
				case "ts":		// removals (count, type/index pairs), then additions
					int at = 0;
					for (int pass = 0; pass < 2; pass++)
						for (int n = int.TryParse(F(at++), out int k) ? k : 0; n > 0; n--, at += 2)
						{
							string ty = F(at), ix = F(at + 1);
							me.trade.RemoveAll(t => t[0] == ty && t[1] == ix);
							if (pass == 1 && me.items.Exists(i => i[0] == ty && i[1] == ix)) me.trade.Add(new[] { ty, ix });
						}
					break;
				case "ti":
					if (F(0) == "0") Ask(s, a, d);
					else if (F(0) == "1") Answer(s, a, F(1));
					else
					{
						Offer mine = offers.Find(x => x.from == s);
						if (mine != null) { offers.Remove(mine); Xt(mine.to, "ti", "6", a.name, Status(a)); }
					}
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>Trade request: "0", user, "0" clothing / "1" den wanted, wanted index, clothing count, den count, audio count, indices.</summary>
		void Ask(Session s, Account a, string[] d)
		{
			string F(int i) => i < d.Length ? d[i] : "";
			Session to = Online(F(1));
			if (to == null || to == s || !GoodsOf(to.acct.name).items.Exists(i => i[0] == F(2) && i[1] == F(3))) { Xt(s, "ti", "3", F(1), "0"); return; }
			if (GoodsOf(to.acct.name).busy || offers.Exists(x => x.to == to || x.from == to || x.from == s)) { Xt(s, "ti", "4", to.acct.name, Status(to.acct)); return; }
			int nc = int.Parse(F(4)), nd = int.Parse(F(5)) + int.Parse(F(6));
			Offer offer = new Offer { from = s, to = to, want = new[] { F(2), F(3) }, give = new List<string[]>() };
			List<string> req = new List<string> { "0", a.name, Status(a), F(2), F(3), nc.ToString(), nd.ToString() };
			for (int i = 0; i < nc + nd; i++)
			{
				string[] it = GoodsOf(a.name).items.Find(x => x[0] == (i < nc ? "0" : "1") && x[1] == F(7 + i));
				if (it == null) { Xt(s, "ti", "3", to.acct.name, Status(to.acct)); return; }
				offer.give.Add(new[] { it[0], it[1] });
				req.AddRange(new[] { it[2], it[3], it[4], it[5], it[6] });
			}
			offers.Add(offer);
			Xt(to, "ti", req.ToArray());
		}

		/// <summary>Answer to a request: "1" accept, "0" reject, "2" busy.</summary>
		void Answer(Session s, Account a, string answer)
		{
			Offer o = offers.Find(x => x.to == s);
			if (o == null) return;
			offers.Remove(o);
			Account from = o.from.acct;
			if (answer != "1") { Xt(o.from, "ti", answer == "2" ? "4" : "2", a.name, Status(a)); return; }
			Goods giver = GoodsOf(from.name), taker = GoodsOf(a.name);
			string[] want = taker.items.Find(i => i[0] == o.want[0] && i[1] == o.want[1]);
			if (want == null || o.give.Exists(g => !giver.items.Exists(i => i[0] == g[0] && i[1] == g[1]))) { Xt(o.from, "ti", "3", a.name, Status(a)); return; }
			if (taker.items.FindAll(i => i[0] == "0").Count + o.give.FindAll(g => g[0] == "0").Count - (want[0] == "0" ? 1 : 0) > MaxItems
				|| taker.items.FindAll(i => i[0] == "1").Count + o.give.FindAll(g => g[0] == "1").Count - (want[0] == "1" ? 1 : 0) > MaxItems)
			{ Xt(o.from, "ti", "5", a.name, Status(a)); Xt(s, "ti", "5", from.name, Status(from)); return; }
			List<string[]> toTaker = o.give.ConvertAll(g => giver.items.Find(i => i[0] == g[0] && i[1] == g[1]));
			Xt(o.from, "ti", Success(new List<string[]> { want }, taker, giver, toTaker));
			Xt(s, "ti", Success(toTaker, giver, taker, new List<string[]> { want }));
		}

		/// <summary>Moves the items to the receiver under new indices; its success message: added items, then the ones it gave.</summary>
		static string[] Success(List<string[]> items, Goods from, Goods to, List<string[]> given)
		{
			List<string> m = new List<string> { "1", items.Count.ToString() };
			foreach (string[] i in items)
			{
				from.items.Remove(i);
				from.trade.RemoveAll(t => t[0] == i[0] && t[1] == i[1]);
				string[] got = (string[])i.Clone();
				got[1] = (++to.next).ToString();
				to.items.Add(got);
				m.AddRange(got);
			}
			m.Add(given.Count.ToString());
			foreach (string[] g in given) m.AddRange(new[] { g[0], g[1] });
			return m.ToArray();
		}
	}
}
