// Plain stand-in (part of GameServer): treasure hunts. "js"/"jc" answer the start and cancel; the hunt game ("mj" join, then "mm")
// runs in a room of its own: "start" gets the hunt def, its keys, the player name and the chest cells (one an item chest, +200)
// drawn from the hunt's difficulty (grid, treasure chance); "empty" credits 5/10/15 gems, "collect" of a chest pushes a gems gift
// of a prize chest drawn from the difficulty's prize and answers "collected". Not the game's server logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		sealed class Hunt { public string def, prize; public int cols, keys; public Dictionary<int, bool> chests = new Dictionary<int, bool>(); }
		readonly Dictionary<Session, Hunt> hunts = new Dictionary<Session, Hunt>();
		/// <summary>Draws the chest cells and prize chests; tests may seed it.</summary>
		public Random HuntRandom = new Random();
		const string HuntGame = "20979";
		Dictionary<string, Dictionary<string, string>> huntChart, huntDiffs, prizes, prizeChests;

		void LoadHunts(string dir)
		{
			huntChart = Rows(dir, "TreasureHunt"); huntDiffs = Rows(dir, "TreasureHuntDifficulty"); prizes = Rows(dir, "Prize"); prizeChests = Rows(dir, "PrizeChest");
		}

		static Dictionary<string, Dictionary<string, string>> Rows(string dir, string chart)
		{
			Dictionary<string, Dictionary<string, string>> rows = new Dictionary<string, Dictionary<string, string>>();
			string path = Path.Combine(dir, chart + ".csv");
			if (!File.Exists(path)) return rows;
			string[] lines = File.ReadAllLines(path), head = lines[0].Split(',');
			for (int i = 1; i < lines.Length; i++)
			{
				string[] f = Regex.Split(lines[i], ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
				Dictionary<string, string> d = new Dictionary<string, string>();
				for (int j = 0; j < head.Length; j++) d[head[j]] = j < f.Length ? f[j].Trim('"') : "";
				rows[d["DefID"]] = d;
			}
			return rows;
		}

		bool Hunts(Session s, Account a, string cmd, string[] d)
		{
			string F(int i) => i < d.Length ? d[i] : "";
			Hunt h;
			switch (cmd)
			{
				case "js":		// avatar id, hunt def
					hunts[s] = new Hunt { def = F(1) };
					Xt(s, "js", "1", F(1));
					return true;
				case "jc":
					hunts.Remove(s);
					Xt(s, "jc", "1", F(0));
					return true;
				case "mj":
					if (F(0) != HuntGame) return false;
					string[] level = GameLevel(F(0));
					if (level == null || !hunts.ContainsKey(s)) { Xt(s, "mj", "pf"); return true; }
					Xt(s, "mj", "0");
					if (s.room != null) before[s] = s.room.name;
					JoinLevel(s, level[1].Replace('/', '.') + "|h" + s.id, false);
					return true;
				case "mm":
					if (F(0) != HuntGame || !hunts.TryGetValue(s, out h)) return false;
					if (F(1) == "start") HuntStart(s, a, h);
					else if (F(1) == "empty" && h.keys > 0 && int.TryParse(F(2), out int g) && g >= 0 && g < 3)
					{
						h.keys--;
						Xt(s, "cu", "0", (Wallet(a)[0] += 5 * (g + 1)).ToString());
					}
					else if (F(1) == "collect" && h.keys > 0 && int.TryParse(F(2), out int x) && int.TryParse(F(3), out int y) && x >= 0 && x < h.cols
						&& h.chests.TryGetValue(y * h.cols + x, out bool open) && !open)
					{
						h.keys--;
						h.chests[y * h.cols + x] = true;
						string[] refs = prizes.TryGetValue(h.prize, out Dictionary<string, string> p)
							? p["PrizeChestRefArray"].Split(',', StringSplitOptions.RemoveEmptyEntries) : new string[0];
						if (refs.Length > 0 && prizeChests.TryGetValue(refs[HuntRandom.Next(refs.Length)], out Dictionary<string, string> c) && int.TryParse(c["Gems"], out int gems))
						{
							giftGems[++nextGift] = gems;
							Xt(s, "gp", "1", "5", c["DefID"], nextGift.ToString(), "4", HuntGame, "0", gems.ToString());
						}
						Xt(s, "mm", "collected");
					}
					return true;
			}
			return false;
		}

		void HuntStart(Session s, Account a, Hunt h)
		{
			Dictionary<string, string> th, diff;
			if (!huntChart.TryGetValue(h.def, out th) || !huntDiffs.TryGetValue(th["JourneyDifficultyRef"], out diff)) return;
			h.prize = diff["PrizeRef"];
			int rows = int.Parse(diff["GridSizeRow"]), cells = rows * (h.cols = int.Parse(diff["GridSizeColumn"]));
			h.keys = Math.Max(1, cells * int.Parse(diff["TreasureChance"]) / 100);
			h.chests.Clear();
			List<string> m = new List<string> { "start", h.def, h.keys.ToString(), a.name, h.keys.ToString() };
			while (h.chests.Count < h.keys)
			{
				int cell = HuntRandom.Next(cells);
				if (h.chests.TryAdd(cell, false)) m.Add((h.chests.Count == 1 ? cell + 200 : cell).ToString());
			}
			Xt(s, "mm", m.ToArray());
		}
	}
}
