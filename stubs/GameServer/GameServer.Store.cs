// Plain stand-in (part of GameServer): shop buys ("ib") against a kept wallet and inventory at the AvatarAccessory chart's prices and colours,
// clothing recycled ("ir": the item leaves the inventory, its refund goes to the gems),
// the daily gift ("gd": the DailyGift row dated today UTC, gems only) given as a gift push and taken with "gr", and mini-game gem
// rewards ("mg": a serial sent at login and after each reward; the amount read back from the reward goes to the wallet); not the
// game's server logic.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		readonly Dictionary<string, string[]> clothes = new Dictionary<string, string[]>();	// DefID -> currency type, cost, ColorList (options by ',', 4 colour def ids by '|')
		readonly Dictionary<Account, int[]> wallets = new Dictionary<Account, int[]>();		// gems, sapphires
		readonly Dictionary<int, int> giftGems = new Dictionary<int, int>();
		/// <summary>DailyGift chart rows (DefID, Date "month/day", UserVar, UserVarBit, Gems); tests may add one.</summary>
		public readonly List<Dictionary<string, string>> DailyGifts = new List<Dictionary<string, string>>();
		readonly Dictionary<Session, int> gemSerials = new Dictionary<Session, int>();
		int nextGift, nextSerial;

		void LoadStore(string dataDir)
		{
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "AvatarAccessory.csv")))
				clothes[r["DefID"]] = new[] { r["StoreCurrencyType"], r["StoreCost"], r["ColorList"] };
			DailyGifts.AddRange(Csv(Path.Combine(dataDir, "DailyGift.csv")));
		}

		/// <summary>Starting gem balance by user name (else 100,000).</summary>
		public readonly Dictionary<string, int> StartGems = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

		int[] Wallet(Account a) { int[] w; if (!wallets.TryGetValue(a, out w)) wallets[a] = w = new[] { StartGems.TryGetValue(a.name, out int g) ? g : 100000, 10000 }; return w; }

		/// <summary>The serial the client's next mini-game gem reward is encoded with.</summary>
		void GemSerial(Session s) { gemSerials[s] = ++nextSerial; Xt(s, "mg", nextSerial.ToString()); }

		bool Store(Session s, Account a, string cmd, string[] d)
		{
			string F(int i) => i < d.Length ? d[i] : "";
			int[] w = Wallet(a);
			switch (cmd)
			{
				case "ib":		// buy: store def, item def, colour index; reply: balance, currency type, new inventory id
					string[] item;
					int cur = 0, cost = 0;
					if (!clothes.TryGetValue(F(1), out item) || !int.TryParse(item[0], out cur) || cur > 1 || !int.TryParse(item[1], out cost) || w[cur] < cost) { Xt(s, "ib", "0"); break; }
					w[cur] -= cost;
					Xt(s, "ib", "1", w[cur].ToString(), cur.ToString(), GiveItem(a.name, 0, F(1), false, F(2)).ToString());
					break;
				case "ir":		// recycle: inventory index; half the gem price back (sapphires: the price), as the den's "dir"; reply: gem balance
					Goods inv = GoodsOf(a.name);
					string[] it = inv.items.Find(i => i[0] == "0" && i[1] == F(0));
					if (it == null || !clothes.TryGetValue(it[2], out item)) { Xt(s, "ir", "0"); break; }
					int.TryParse(item[0], out cur); int.TryParse(item[1], out cost);
					inv.items.Remove(it);
					inv.trade.RemoveAll(t => t[0] == "0" && t[1] == F(0));
					w[0] += cur == 1 ? cost : cost / 2;
					Xt(s, "ir", "1", w[0].ToString(), "0");
					break;
				case "gd":		// daily gift: pushed as a currency gift ("gp"), the row's bit set in its user var, then "gd" 1 and the gift id
					string today = DateTime.UtcNow.Month + "/" + DateTime.UtcNow.Day;
					Dictionary<string, string> g = DailyGifts.Find(r => r["Date"] == today);
					int bit = 0, gems = 0, v = 0;
					string uv = g?["UserVar"] ?? "", have;
					if (a.vars.TryGetValue(uv, out have)) int.TryParse(have, out v);
					if (g == null || !int.TryParse(g["UserVarBit"], out bit) || !int.TryParse(g["Gems"], out gems) || gems <= 0 || (v >> bit & 1) == 1) { Xt(s, "gd", "0"); break; }
					a.vars[uv] = (v | 1 << bit).ToString();
					Xt(s, "zs", uv, a.vars[uv]);
					giftGems[++nextGift] = gems;
					Xt(s, "gp", "1", "5", g["DefID"], nextGift.ToString(), "9", "0", "0", gems.ToString());
					Xt(s, "gd", "1", nextGift.ToString());
					break;
				case "gr":		// gift redeem: id, "1" accept; an accepted gift's gems go to the wallet ("cu" gems total)
					int id;
					if (!int.TryParse(F(0), out id) || !giftGems.TryGetValue(id, out gems)) break;
					giftGems.Remove(id);
					if (F(1) == "1") { w[0] += gems; Xt(s, "cu", "0", w[0].ToString()); }
					Xt(s, "gr", id.ToString());
					break;
				case "mg":		// gem reward: three numbers from amount, user id and the serial; the amount read back goes to the wallet, then a new serial
					int serial, s1, s3;
					if (!gemSerials.TryGetValue(s, out serial) || !int.TryParse(F(0), out s1) || !int.TryParse(F(2), out s3)) break;
					gems = (s1 - (s.id + 99) * 3 - (serial + 49) * 5) / 7 - 29;
					if (gems > 0 && s3 == (serial + s.id + gems) * 3 + gems * 3) { w[0] += gems; Xt(s, "cu", "0", w[0].ToString()); }
					GemSerial(s);
					break;
				default:
					return false;
			}
			return true;
		}
	}
}
