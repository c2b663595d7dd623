// Plain stand-in (part of GameServer): dens. Each account owns every den of the Den chart (inventory ids 0.., 0 active at
// login) and starts with one of each den item of the DenAccessory chart; the den room list ("drl"), den item list ("dil"),
// den item buy ("dib") and recycle ("dir") against the wallet at the chart's prices, the den change ("dc"), the den lock
// ("dps" set, "dpg" get). Not the game's server logic.
using System.Collections.Generic;
using System.IO;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		readonly List<string[]> denRooms = new List<string[]>();		// Den chart: DefID, LevelRef
		readonly Dictionary<string, string[]> denItems = new Dictionary<string, string[]>();	// DefID -> currency type, cost, colours
		readonly Dictionary<Account, SortedDictionary<int, string>> denOwned = new Dictionary<Account, SortedDictionary<int, string>>();	// inventory id -> DefID
		readonly Dictionary<Account, int> activeDen = new Dictionary<Account, int>();
		readonly HashSet<Account> denLocked = new HashSet<Account>();

		void LoadDens(string dataDir)
		{
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "Den.csv"))) denRooms.Add(new[] { r["DefID"], r["LevelRef"] });
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "DenAccessory.csv")))
				denItems[r["DefID"]] = new[] { r["StoreCurrencyType"], r["StoreCost"], r["ColorList"] };
		}

		SortedDictionary<int, string> DenOwned(Account a)
		{
			SortedDictionary<int, string> d;
			if (!denOwned.TryGetValue(a, out d))
			{
				denOwned[a] = d = new SortedDictionary<int, string>();
				foreach (string def in denItems.Keys) d[d.Count + 1] = def;
			}
			return d;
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
			SortedDictionary<int, string> owned = DenOwned(a);
			int[] w = Wallet(a);
			int inv, cur = 0, cost = 0;
			switch (cmd)
			{
				case "drl":		// den rooms: count, then inventory id and DefID
					r.Add(denRooms.Count.ToString());
					for (int i = 0; i < denRooms.Count; i++) r.AddRange(new[] { i.ToString(), denRooms[i][0] });
					Xt(s, "drl", r.ToArray());
					break;
				case "dil":		// den items: count, then inventory id, DefID, a spare field and four colours
					r.Add(owned.Count.ToString());
					foreach (KeyValuePair<int, string> o in owned)
					{
						r.AddRange(new[] { o.Key.ToString(), o.Value, "0" });
						r.AddRange((denItems[o.Value][2] + "|||").Split('|', 5)[..4]);
					}
					Xt(s, "dil", r.ToArray());
					break;
				case "dib":		// buy: store def, item def, colour index; reply: balance, currency type, new inventory id
					string[] item;
					if (!denItems.TryGetValue(F(1), out item) || !int.TryParse(item[0], out cur) || cur > 1 || !int.TryParse(item[1], out cost) || w[cur] < cost) { Xt(s, "dib", "0"); break; }
					w[cur] -= cost;
					inv = owned.Count == 0 ? 1 : new List<int>(owned.Keys)[owned.Count - 1] + 1;
					owned[inv] = F(1);
					Xt(s, "dib", "1", w[cur].ToString(), cur.ToString(), inv.ToString());
					break;
				case "dir":		// recycle: inventory id; half the gem price back (sapphires: the price)
					if (!int.TryParse(F(0), out inv) || !owned.ContainsKey(inv)) { Xt(s, "dir", "0"); break; }
					item = denItems[owned[inv]];
					int.TryParse(item[0], out cur); int.TryParse(item[1], out cost);
					owned.Remove(inv);
					w[0] += cur == 1 ? cost : cost / 2;
					Xt(s, "dir", "1", w[0].ToString());
					break;
				case "dc":		// den change: inventory id of an owned den; reply: its DefID and the id
					if (!int.TryParse(F(0), out inv) || inv < 0 || inv >= denRooms.Count) break;
					activeDen[a] = inv;
					Xt(s, "dc", denRooms[inv][0], inv.ToString());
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
