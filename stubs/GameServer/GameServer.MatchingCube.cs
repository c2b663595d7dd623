// Plain stand-in (part of GameServer): the server's side of PvP Matching Cube as the client reads it. Both "init" give both the
// players (as in Four Gem); both "ready" start the round with the seed of the cubes' layout ("round", the same for both); "select"
// and "match" go on to the other player by the plain relay.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		const string MatchingCubeDef = "19001";
		sealed class McMatch { public Session[] p; public int init, ready; }
		readonly Dictionary<string, McMatch> matchingCube = new Dictionary<string, McMatch>();	// match room -> state

		void NewMatchingCube(string def, string room, Session p0, Session p1)
		{
			if (def == MatchingCubeDef) matchingCube[room] = new McMatch { p = new[] { p0, p1 } };
		}

		bool MatchingCube(Session s, string[] d)
		{
			if (s.room == null || !matchingCube.TryGetValue(s.room.name, out McMatch m) || d.Length < 2) return false;
			int i = Array.IndexOf(m.p, s);
			if (i < 0) return false;
			if (d[1] == "init") { if ((m.init |= 1 << i) == 3) Both(m.p, InitBoth(m.p)); }
			else if (d[1] == "ready") { if ((m.ready |= 1 << i) == 3) Both(m.p, "round", MatchSeed().ToString()); }
			else return false;
			return true;
		}
	}
}
