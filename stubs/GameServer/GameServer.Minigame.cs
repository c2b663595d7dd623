// Plain stand-in (part of GameServer): two-player mini-game match-making and relay, not the games' rules. "mp" invites reach the
// named player and replies or cancels the inviter; an accept or a join of a hosted game ("mcp") starts a match: both get "ms"
// (game def, then id, name, avatar id of player 0 = inviter/host and player 1) and join one room of the game's level. "mm" goes
// to the other player as sent (less the def id); "rjp" from a match tells the other "ml" and rejoins the room held before. "mj"
// joins a one-player game's level in a room of its own. A host's game (his HostPVP chat) goes with his avatar to those who come
// in later ("ac"); his hosting ends for all when his match starts.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		readonly Dictionary<string, string> games = new Dictionary<string, string>();	// mini game DefID -> LevelRef
		readonly Dictionary<Session, string[]> invites = new Dictionary<Session, string[]>();	// inviter -> game def, invited name
		readonly Dictionary<Session, Session> opponents = new Dictionary<Session, Session>();
		readonly Dictionary<Session, string> before = new Dictionary<Session, string>();
		readonly Dictionary<Session, string> hosted = new Dictionary<Session, string>();	// host -> game def, told to those who come in later
		const string HostPvpChat = "12";
		int nextMatch;

		/// <summary>A host's "uc" of type HostPVP: the game def he hosts, or "0" when he stops.</summary>
		void Host(Session s, string def) { if (def == "0") hosted.Remove(s); else hosted[s] = def; }

		bool Minigame(Session s, Account a, string cmd, string[] d)
		{
			string F(int i) => i < d.Length ? d[i] : "";
			Session o;
			switch (cmd)
			{
				case "mp":		// invite: def, "0", user name; reply: def, "0" accept / "1" decline or cancel
					if (F(2).Length > 0)
					{
						o = Online(F(2));
						if (o == null || o == s) { Xt(s, "mp", F(0), "1"); break; }
						invites[s] = new[] { F(0), o.acct.name };
						Xt(o, "mp", F(0), "0", a.name, Status(a));
						break;
					}
					if (invites.TryGetValue(s, out string[] mine))
					{
						invites.Remove(s);
						if ((o = Online(mine[1])) != null) Xt(o, "mp", mine[0], "1");
						break;
					}
					foreach (KeyValuePair<Session, string[]> i in invites)
						if (i.Value[0] == F(0) && string.Equals(i.Value[1], a.name, StringComparison.OrdinalIgnoreCase))
						{
							invites.Remove(i.Key);
							if (F(1) == "0") StartMatch(F(0), i.Key, s); else Xt(i.Key, "mp", F(0), "1");
							break;
						}
					break;
				case "mcp":		// join hosted game: def, "0", host name
					if ((o = Online(F(2))) != null && o != s) StartMatch(F(0), o, s);
					break;
				case "mm":
					if (Trivia(s, d) || FourGem(s, d) || MatchingCube(s, d) || BestDressed(s, d) || Scooped(s, d) || Bowling(s, d) || Claw(s, a, d) || !opponents.TryGetValue(s, out o)) break;
					if (d.Length > 0) Xt(o, "mm", d[1..]);
					break;
				case "mj":		// a one-player game: def, "0", "0"; "mj" "0" and a room of its own on the game's level, else "pf"
					string[] level = GameLevel(F(0));
					if (level == null) { Xt(s, "mj", "pf"); break; }
					Xt(s, "mj", "0");
					if (s.room != null && !opponents.ContainsKey(s)) before[s] = s.room.name;
					JoinLevel(s, level[1].Replace('/', '.') + "|s" + s.id, false);
					break;
				case "ms":		// a loaded game asks for its players
					BestDressedStart(s);
					ScoopedStart(s);
					break;
				case "rjp":
					if (opponents.TryGetValue(s, out o)) { opponents.Remove(s); opponents.Remove(o); Xt(o, "ml", LeaverId(s)); }
					if (before.TryGetValue(s, out string back)) JoinLevel(s, back, false);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>The Level chart row (DefID, path) of a mini game's level, or null.</summary>
		string[] GameLevel(string def) => games.TryGetValue(def, out string lr) ? levels.Find(l => l[0] == lr) : null;

		void StartMatch(string def, Session p0, Session p1)
		{
			string[] level = GameLevel(def);
			if (level == null) { Xt(p0, "mp", def, "1"); Xt(p1, "mp", def, "1"); return; }
			string room = level[1].Replace('/', '.') + "|m" + ++nextMatch;
			foreach (Session p in new[] { p0, p1 })
			{
				invites.Remove(p);
				if (hosted.Remove(p) && p.room != null) foreach (Session u in p.room.users) Xt(u, "uc", p.id.ToString(), "0", HostPvpChat, "0");	// hosting ends
				if (p.room != null && !opponents.ContainsKey(p)) before[p] = p.room.name;
				Xt(p, "ms", def, p0.id.ToString(), p0.acct.name, AvatarId.ToString(), p1.id.ToString(), p1.acct.name, AvatarId.ToString());
				JoinLevel(p, room, false);
			}
			opponents[p0] = p1; opponents[p1] = p0;
			if (def == TriviaDef) NewTrivia(room, p0, p1);
			NewBestDressed(def, room, p0, p1);
			NewScooped(def, room, p0, p1);
			NewBowling(def, room, p0, p1);
			NewFourGem(def, room, p0, p1);
			NewMatchingCube(def, room, p0, p1);
		}
	}
}
