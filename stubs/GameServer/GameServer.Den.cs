// Plain stand-in (part of GameServer): dens. Each account owns every den of the Den chart (inventory ids 0.., 0 active at
// login) and, at its first den item list ("dil", answered with the account's items in Trade), one of each den item of the
// DenAccessory chart; the den room list ("drl"), den item buy ("dib") and recycle ("dir") against the wallet at the chart's
// prices, the den change ("dc"), the den lock ("dps" set, "dpg" get); the placed items ("ds") kept per den and sent back on
// joining the den and on a den change. Not the game's server logic.
using System.Collections.Generic;
using System.IO;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		readonly List<string[]> denRooms = new List<string[]>();		// Den chart: DefID, LevelRef
		readonly Dictionary<string, string[]> denItems = new Dictionary<string, string[]>();	// DefID -> currency type, cost, colours
		readonly HashSet<Account> denStocked = new HashSet<Account>();
		readonly Dictionary<Account, int> activeDen = new Dictionary<Account, int>();
		readonly HashSet<Account> denLocked = new HashSet<Account>();
		readonly Dictionary<(Account, int), Dictionary<string, string[]>> denPlaced = new Dictionary<(Account, int), Dictionary<string, string[]>>();	// inventory id -> x, y, z, rotation

		Dictionary<string, string[]> Placed(Account a, int den)
		{
			Dictionary<string, string[]> p;
			if (!denPlaced.TryGetValue((a, den), out p)) denPlaced[(a, den)] = p = new Dictionary<string, string[]>();
			return p;
		}

		/// <summary>The placed items of the owner's active den ("ds"): count, then inventory id, in use, DefID, x, y, z, rotation, 4 colours, one unread.</summary>
		void SendDenState(Session s, Account owner)
		{
			List<string> r = new List<string>();
			foreach (KeyValuePair<string, string[]> p in Placed(owner, ActiveDen(owner)))
			{
				string[] it = GoodsOf(owner.name).items.Find(i => i[0] == "1" && i[1] == p.Key);
				if (it != null) { r.AddRange(new[] { p.Key, "1", it[2] }); r.AddRange(p.Value); r.AddRange(new[] { it[3], it[4], it[5], it[6], "0" }); }
			}
			r.Insert(0, (r.Count / 12).ToString());
			Xt(s, "ds", r.ToArray());
		}

		void LoadDens(string dataDir)
		{
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "Den.csv"))) denRooms.Add(new[] { r["DefID"], r["LevelRef"] });
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "DenAccessory.csv")))
				denItems[r["DefID"]] = new[] { r["StoreCurrencyType"], r["StoreCost"], r["ColorList"] };
		}

		/// <summary>The level of the active den of the den room's owner ("den" + user name); the first den for an unknown owner.</summary>
		string DenLevel(string roomName)
		{
			Account o;
			int i = roomName.StartsWith("den") && accounts.TryGetValue(roomName.Substring(3), out o) ? ActiveDen(o) : 0;
			return i < denRooms.Count ? denRooms[i][1] : "";
		}

		int ActiveDen(Account a) { int i; return activeDen.TryGetValue(a, out i) ? i : 0; }

		bool Den(Session s, Account a, string cmd, string[] d)
		{
			string F(int i) => i < d.Length ? d[i] : "";
			List<string> r = new List<string>();
			int[] w = Wallet(a);
			int inv, cur = 0, cost = 0;
			switch (cmd)
			{
				case "drl":		// den rooms: count, then inventory id and DefID
					r.Add(denRooms.Count.ToString());
					for (int i = 0; i < denRooms.Count; i++) r.AddRange(new[] { i.ToString(), denRooms[i][0] });
					Xt(s, "drl", r.ToArray());
					break;
				case "dil":		// the list itself is Trade's
					if (denStocked.Add(a)) foreach (string def in denItems.Keys) GiveItem(a.name, 1, def);
					return false;
				case "dib":		// buy: store def, item def, colour index; reply: balance, currency type, new inventory id
					string[] item;
					if (!denItems.TryGetValue(F(1), out item) || !int.TryParse(item[0], out cur) || cur > 1 || !int.TryParse(item[1], out cost) || w[cur] < cost) { Xt(s, "dib", "0"); break; }
					w[cur] -= cost;
					Xt(s, "dib", "1", w[cur].ToString(), cur.ToString(), GiveItem(a.name, 1, F(1)).ToString());
					break;
				case "dir":		// recycle: inventory id; half the gem price back (sapphires: the price)
					Goods g = GoodsOf(a.name);
					string[] it = g.items.Find(i => i[0] == "1" && i[1] == F(0));
					if (it == null || !denItems.TryGetValue(it[2], out item)) { Xt(s, "dir", "0"); break; }
					int.TryParse(item[0], out cur); int.TryParse(item[1], out cost);
					g.items.Remove(it);
					g.trade.RemoveAll(t => t[0] == "1" && t[1] == F(0));
					w[0] += cur == 1 ? cost : cost / 2;
					Xt(s, "dir", "1", w[0].ToString());
					break;
				case "dc":		// den change: inventory id of an owned den; reply: its DefID and the id, then its placed items
					if (!int.TryParse(F(0), out inv) || inv < 0 || inv >= denRooms.Count) break;
					activeDen[a] = inv;
					Xt(s, "dc", denRooms[inv][0], inv.ToString());
					SendDenState(s, a);
					break;
				case "ds":		// placed items of the active den: count, then each "0", inventory id, in use (1: x, y, z, rotation, "off")
					Dictionary<string, string[]> placed = Placed(a, ActiveDen(a));
					for (int i = 1, n = 0; n < (int.TryParse(F(0), out int count) ? count : 0) && i + 2 < d.Length; n++, i += F(i + 2) == "1" ? 8 : 3)
						if (F(i + 2) == "1") placed[F(i + 1)] = new[] { F(i + 3), F(i + 4), F(i + 5), F(i + 6) }; else placed.Remove(F(i + 1));
					break;
				case "dps":		// den lock: locked, kick non-buddies
					if (F(0) == "1") denLocked.Add(a); else denLocked.Remove(a);
					break;
				case "dpg":		// den lock of a user
					Account u;
					Xt(s, "dpg", F(0), accounts.TryGetValue(F(0), out u) && denLocked.Contains(u) ? "1" : "0");
					break;
				default:
					return false;
			}
			return true;
		}
	}
}
