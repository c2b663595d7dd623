// Plain stand-in (part of GameServer): the server's side of PvP Bowling as the client reads it, 3 frames a player. Both "init" get "init"
// (id, name, avatar id of player 0 and 1); both "ready" start the first "ball" (player, frame, ball). The thrower's "pins" (this ball's
// pins, reached-a-pin flag, first contact x and z, ten pin hit counters) is scored and goes to the other player less the count, who
// replays it and answers with its own "pins"; then both get "score" (player, frame, ball, nine slots: two balls and a bonus a frame,
// three balls in the last, -1 not yet bowled) and the next "ball", or "gameover" (winner index, 2 a tie). The throw's "ball" stays here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		const string BowlingDef = "27901";
		sealed class BwMatch { public Session[] p; public bool[] init = new bool[2], ready = new bool[2]; public bool started; public int player, frame, ball, answers; public List<int[]>[] balls = { new List<int[]>(), new List<int[]>() }; }	// balls: frame, pins
		readonly Dictionary<string, BwMatch> bowling = new Dictionary<string, BwMatch>();	// match room -> state

		void NewBowling(string def, string room, Session p0, Session p1)
		{
			if (def == BowlingDef) bowling[room] = new BwMatch { p = new[] { p0, p1 } };
		}

		bool Bowling(Session s, string[] d)
		{
			if (s.room == null || !bowling.TryGetValue(s.room.name, out BwMatch m) || d.Length < 2) return false;
			int i = Array.IndexOf(m.p, s);
			if (i < 0) return false;
			void Both(params string[] f) { foreach (Session p in m.p) Xt(p, "mm", f); }
			switch (d[1])
			{
				case "init": m.init[i] = true; break;
				case "ready": m.ready[i] = true; break;
				case "ball": return true;
				case "pins":
					if (i == m.player && m.answers < 2 && d.Length > 2)
					{
						m.balls[i].Add(new[] { m.frame, int.Parse(d[2]) });
						Xt(m.p[1 - i], "mm", new[] { "pins" }.Concat(d.Skip(3)).ToArray());
					}
					if (++m.answers < 2) return true;
					m.answers = 0;
					Both(new[] { "score", m.player.ToString(), m.frame.ToString(), m.ball.ToString() }.Concat(Slots(m.balls[m.player]).Select(x => x.ToString())).ToArray());
					List<int> mine = m.balls[m.player].Where(b => b[0] == m.frame).Select(b => b[1]).ToList();
					bool more = m.frame < 2 ? mine.Count == 1 && mine[0] < 10 : mine.Count == 1 || mine.Count == 2 && mine[0] + mine[1] >= 10;
					if (more) m.ball++;
					else if (m.player == 0) { m.player = 1; m.ball = 0; }
					else if (m.frame < 2) { m.player = 0; m.frame++; m.ball = 0; }
					else
					{
						int a = Slots(m.balls[0]).Where(x => x > 0).Sum(), b = Slots(m.balls[1]).Where(x => x > 0).Sum();
						Both("gameover", (a > b ? 0 : b > a ? 1 : 2).ToString());
						bowling.Remove(s.room.name);
						return true;
					}
					Both("ball", m.player.ToString(), m.frame.ToString(), m.ball.ToString());
					return true;
				default: return false;
			}
			if (m.init[0] && m.init[1] && d[1] == "init")
				Both("init", m.p[0].id.ToString(), m.p[0].acct.name, AvatarId.ToString(), m.p[1].id.ToString(), m.p[1].acct.name, AvatarId.ToString());
			if (m.init[0] && m.init[1] && m.ready[0] && m.ready[1] && !m.started)
			{
				m.started = true;
				Both("ball", "0", "0", "0");
			}
			return true;
		}

		// A player's nine slots: frames 1 and 2 hold their balls and a bonus (a strike adds the next two balls, a spare the next one),
		// frame 3 its up to three balls.
		static int[] Slots(List<int[]> balls)
		{
			int[] s = Enumerable.Repeat(-1, 9).ToArray();
			for (int f = 0; f < 3; f++)
			{
				List<int> mine = balls.Where(b => b[0] == f).Select(b => b[1]).ToList(), later = balls.Where(b => b[0] > f).Select(b => b[1]).ToList();
				for (int k = 0; k < mine.Count; k++) s[3 * f + k] = mine[k];
				bool done = mine.Count == 2 || mine.Count == 1 && mine[0] == 10;
				if (f < 2 && done) s[3 * f + 2] = mine[0] == 10 ? later.Take(2).Sum() : mine.Sum() == 10 ? later.Take(1).Sum() : 0;
			}
			return s;
		}
	}
}
