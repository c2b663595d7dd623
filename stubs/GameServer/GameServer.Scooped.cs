// Plain stand-in (part of GameServer): the server's side of PvP Scooped as the client reads it. A loaded player asks "ms" and gets
// the def, his own id and the other's, then avatar id and name of each in that order, and the match's cone seed; both "ready"
// start the race ("start"); "sc_click" goes on by the plain relay; "sc_done" goes to the other player with the sender's id.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		const string ScoopedDef = "27238";
		sealed class ScMatch { public Session[] p; public int seed, ready; }
		readonly Dictionary<string, ScMatch> scooped = new Dictionary<string, ScMatch>();	// match room -> state

		void NewScooped(string def, string room, Session p0, Session p1)
		{
			if (def == ScoopedDef) scooped[room] = new ScMatch { p = new[] { p0, p1 }, seed = MatchSeed() };
		}

		ScMatch ScOf(Session s) => s.room != null && scooped.TryGetValue(s.room.name, out ScMatch m) ? m : null;

		void ScoopedStart(Session s)
		{
			ScMatch m = ScOf(s);
			if (m == null) return;
			Session[] q = s == m.p[0] ? m.p : new[] { m.p[1], m.p[0] };	// the asking player first: his seat is the near one
			Xt(s, "ms", ScoopedDef, q[0].id.ToString(), q[1].id.ToString(), AvatarId.ToString(), q[0].acct.name, AvatarId.ToString(), q[1].acct.name, m.seed.ToString());
		}

		bool Scooped(Session s, string[] d)
		{
			ScMatch m = ScOf(s);
			if (m == null || d.Length < 2) return false;
			if (d[1] == "ready") { if (++m.ready == 2) foreach (Session p in m.p) Xt(p, "mm", "start"); }
			else if (d[1] == "sc_done") Xt(m.p[Array.IndexOf(m.p, s) == 0 ? 1 : 0], "mm", "sc_done", s.id.ToString());
			else return false;
			return true;
		}
	}
}
