// Plain stand-in (part of GameServer): the server's side of PvP Four Gem as the client reads it. Both "init" give both the players
// ("init", then id, name, avatar id of player 0 and 1); both "ready" start the round with player 0 to move ("round"). A "mark" of
// the player to move in a column with room drops his piece on a 7 x 6 board; both get "mark": player, column, then "0", "0" and the
// player to move next, or "0", "1", "2" when the board is full (a tie), or "1", "0" and the four (column, row) cells of his line of
// four; once both said "markdone" both get "markdone". "time" gives the move to the other ("wp", the next player at its fifth field).
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		const string FourGemDef = "19000";
		const int FgColumns = 7, FgRows = 6;
		sealed class FgMatch { public Session[] p; public int[,] board = new int[FgColumns, FgRows]; public int init, ready, done, turn = -1, pieces; }
		readonly Dictionary<string, FgMatch> fourGem = new Dictionary<string, FgMatch>();	// match room -> state

		/// <summary>The seed of what a match deals at random (Scooped's cones, Matching Cube's cubes): this when set, else random.</summary>
		public int? Seed = int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out int seed) ? seed : (int?)null;

		int MatchSeed() => Seed ?? rnd.Next();

		void NewFourGem(string def, string room, Session p0, Session p1)
		{
			if (def == FourGemDef) fourGem[room] = new FgMatch { p = new[] { p0, p1 } };
		}

		/// <summary>"init" and both players: id, name, avatar id of player 0 and 1.</summary>
		static string[] InitBoth(Session[] p) => new[] { "init", p[0].id.ToString(), p[0].acct.name, AvatarId.ToString(), p[1].id.ToString(), p[1].acct.name, AvatarId.ToString() };

		static void Both(Session[] p, params string[] f) { foreach (Session s in p) Xt(s, "mm", f); }

		bool FourGem(Session s, string[] d)
		{
			if (s.room == null || !fourGem.TryGetValue(s.room.name, out FgMatch m)) return false;
			int i = Array.IndexOf(m.p, s);
			if (i < 0 || d.Length < 2) return true;
			switch (d[1])
			{
				case "init":
					if ((m.init |= 1 << i) == 3) Both(m.p, InitBoth(m.p));
					break;
				case "ready":
					if ((m.ready |= 1 << i) == 3 && m.turn < 0) Both(m.p, "round", (m.turn = 0).ToString());
					break;
				case "mark":
					int c = int.TryParse(d.Length > 2 ? d[2] : "", out int n) ? n : -1, r = 0;
					if (i != m.turn) break;
					if (c < 0 || c >= FgColumns || m.board[c, FgRows - 1] != 0) { Both(m.p, "invalid", "0", "0", "0", "0", m.turn.ToString()); break; }
					while (m.board[c, r] != 0) r++;
					m.board[c, r] = i + 1;
					m.pieces++;
					m.done = 0;
					List<string> mark = new List<string> { "mark", i.ToString(), c.ToString() };
					int[] line = FgLine(m.board, c, r);
					m.turn = line != null || m.pieces == FgColumns * FgRows ? 2 : 1 - i;
					if (line != null) { mark.AddRange(new[] { "1", "0" }); foreach (int x in line) mark.Add(x.ToString()); }
					else mark.AddRange(new[] { "0", m.turn == 2 ? "1" : "0", m.turn.ToString() });
					Both(m.p, mark.ToArray());
					break;
				case "markdone":
					if ((m.done |= 1 << i) == 3) { m.done = 0; Both(m.p, "markdone"); }
					break;
				case "time":
					if (i == m.turn) Both(m.p, "wp", "0", "0", "0", "0", (m.turn = 1 - i).ToString());
					break;
			}
			return true;
		}

		/// <summary>The four (column, row) cells of a line of four through the piece at c, r, or null.</summary>
		static int[] FgLine(int[,] b, int c, int r)
		{
			foreach ((int dc, int dr) in new[] { (1, 0), (0, 1), (1, 1), (1, -1) })
			{
				int k = 0;
				while (FgAt(b, c - (k + 1) * dc, r - (k + 1) * dr) == b[c, r]) k++;	// back to the line's first piece
				int[] line = new int[8];
				for (int j = 0; j < 4; j++)
				{
					int x = c + (j - k) * dc, y = r + (j - k) * dr;
					if (FgAt(b, x, y) != b[c, r]) { line = null; break; }
					line[2 * j] = x; line[2 * j + 1] = y;
				}
				if (line != null) return line;
			}
			return null;
		}

		static int FgAt(int[,] b, int c, int r) => c >= 0 && c < FgColumns && r >= 0 && r < FgRows ? b[c, r] : 0;
	}
}
