// Plain stand-in (part of GameServer): the server's side of the Claw 3D machines as the client reads it; not the game's server logic.
// "mm" "cp" charges a play (the MiniGameBalance row the client names for the machine) and picks the result with the stand-in's RNG:
// "-1" too few gems, else "0" lost or "1" won with the prize type (1 avatar item, 2 den item) and def id. The plushie machine (2931)
// gives den items whose model is published (Manifest.csv), the others clothing or den items. "cw" after a won round gives the prize as
// a redeemed gift push ("gp") and answers "1"; "0" when no prize is held.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		const string PlushieClawDef = "2931";
		static readonly Dictionary<string, string> clawCostRefs = new Dictionary<string, string> { [PlushieClawDef] = "27778", ["27649"] = "27781", ["27763"] = "27782", ["27764"] = "27775" };
		readonly Dictionary<string, int> clawCosts = new Dictionary<string, int>();		// claw def -> gems a play
		readonly List<string> clawDenPrizes = new List<string>(), clawAvatarPrizes = new List<string>();
		readonly Dictionary<Session, string[]> clawWon = new Dictionary<Session, string[]>();	// prize type, def id

		void LoadClaw(string dataDir)
		{
			Dictionary<string, int> balance = new Dictionary<string, int>();
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "MiniGameBalance.csv"))) if (int.TryParse(r["Int"], out int v)) balance[r["DefID"]] = Math.Abs(v);
			foreach (KeyValuePair<string, string> c in clawCostRefs) if (balance.TryGetValue(c.Value, out int cost)) clawCosts[c.Key] = cost;
			HashSet<string> manifest = new HashSet<string>();
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "Manifest.csv"))) manifest.Add(r["DefID"]);
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "DenAccessory.csv")))
				if (r["ItemLocation"] == "0" && manifest.Contains("android_denaccessories_" + r["BundleID"].ToLowerInvariant().Replace('/', '_') + "_model")) clawDenPrizes.Add(r["DefID"]);
			clawAvatarPrizes.AddRange(clothes.Keys);
		}

		bool Claw(Session s, Account a, string[] d)
		{
			if (d.Length < 2 || !clawCosts.TryGetValue(d[0], out int cost)) return false;
			int[] w = Wallet(a);
			switch (d[1])
			{
				case "cp":
					if (w[0] < cost) { Xt(s, "mm", "cp", "-1"); break; }
					w[0] -= cost;
					Xt(s, "cu", "0", w[0].ToString());
					clawWon.Remove(s);
					bool den = d[0] == PlushieClawDef || clawAvatarPrizes.Count == 0 || rnd.Next(2) == 0;
					List<string> prizes = den ? clawDenPrizes : clawAvatarPrizes;
					if (prizes.Count == 0 || rnd.Next(2) == 0) { Xt(s, "mm", "cp", "0"); break; }
					clawWon[s] = new[] { den ? "2" : "1", prizes[rnd.Next(prizes.Count)] };
					Xt(s, "mm", "cp", "1", clawWon[s][0], clawWon[s][1]);
					break;
				case "cw":
					if (!clawWon.TryGetValue(s, out string[] prize)) { Xt(s, "mm", "cw", "0"); break; }
					clawWon.Remove(s);
					int inv = GiveItem(a.name, prize[0] == "2" ? 1 : 0, prize[1]);
					giftGems[++nextGift] = 0;
					Xt(s, "gp", "1", prize[0] == "2" ? "0" : "2", prize[1], nextGift.ToString(), "4", d[0], inv.ToString(), "0", "0", "0", "0");
					Xt(s, "mm", "cw", "1");
					break;
				default:
					return false;
			}
			return true;
		}
	}
}
