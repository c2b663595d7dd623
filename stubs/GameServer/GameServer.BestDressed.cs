// Plain stand-in (part of GameServer): the server's side of Best Dressed as the client reads it. Once loaded a player asks "ms" and
// gets its players (player index, sfs id, db id, name, avatar); when both said "go" it adds AI fill-ins and picks the round's theme
// from the BestDressed chart ("go", "ri", "rs"); both "re" open the voting ("vs"); both "ve" give the result ("sr"). AI votes are
// counted from player 0's "ve" only (every client sends the same ones). One round a match.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		const string BestDressedDef = "21903";
		const int BdAi = 5, BdRoundSeconds = 60, BdVoteSeconds = 20;
		sealed class BdMatch { public Session[] p; public int go, re, ve; public int[] votes = new int[2], voted = new int[2], aiVotes = new int[BdAi], aiVoted = new int[BdAi]; }
		readonly List<string[]> bdChart = new List<string[]>();	// theme, AI name
		readonly Dictionary<string, BdMatch> bestDressed = new Dictionary<string, BdMatch>();	// match room -> state

		void NewBestDressed(string def, string room, Session p0, Session p1)
		{
			if (def == BestDressedDef) bestDressed[room] = new BdMatch { p = new[] { p0, p1 } };
		}

		BdMatch BdOf(Session s) => s.room != null && bestDressed.TryGetValue(s.room.name, out BdMatch b) ? b : null;

		/// <summary>The id "ml" names the leaver by: its player index in Best Dressed, else its user id.</summary>
		string LeaverId(Session s) { BdMatch b = BdOf(s); return (b != null ? Array.IndexOf(b.p, s) : s.id).ToString(); }

		void BestDressedStart(Session s)
		{
			BdMatch b = BdOf(s);
			if (b == null) return;
			List<string> f = new List<string> { "2" };
			for (int i = 0; i < 2; i++) f.AddRange(new[] { i.ToString(), b.p[i].id.ToString(), b.p[i].acct.dbId.ToString(), b.p[i].acct.name, b.p[i].acct.look[0] });
			Xt(s, "ms", f.ToArray());
		}

		static void BdBoth(BdMatch b, params string[] f) { foreach (Session p in b.p) Xt(p, "mm", f); }

		bool BestDressed(Session s, string[] d)
		{
			BdMatch b = BdOf(s);
			if (b == null) return false;
			int i = Array.IndexOf(b.p, s), k = 3;
			string F(int n) => n < d.Length ? d[n] : "0";
			switch (d.Length > 1 ? d[1] : "")
			{
				case "go":
					if (++b.go != 2) break;
					List<string> go = new List<string> { "go", BdAi.ToString() };
					for (int a = 0; a < BdAi; a++) go.AddRange(new[] { rnd.Next(11).ToString(), bdChart[rnd.Next(bdChart.Count)][1] });
					BdBoth(b, go.ToArray());
					BdBoth(b, "ri", bdChart[rnd.Next(bdChart.Count)][0], rnd.Next().ToString(), "2", "0", "1");
					BdBoth(b, "rs", BdRoundSeconds.ToString());
					break;
				case "re":
					if (++b.re == 2) BdBoth(b, "vs", BdVoteSeconds.ToString());
					break;
				case "ve":		// AI count, per AI: index, kind ("0" none, "1" player, "2" AI), target; then the player's kind, target
					bool ai = i == 0;
					for (int n = int.Parse(F(2)); n > 0; n--)
					{
						int who = int.Parse(F(k++));
						string kind = F(k++);
						if (kind != "0") BdVote(b, kind, F(k++), ai);
						if (ai && kind != "0" && who >= 0 && who < BdAi) b.aiVoted[who] = 1;
					}
					if (F(k) != "0") { BdVote(b, F(k), F(k + 1), true); b.voted[i] = 1; }
					if (++b.ve != 2) break;
					List<string> sr = new List<string> { "sr", "2" };
					for (int p = 0; p < 2; p++) sr.AddRange(new[] { p.ToString(), b.p[p].acct.dbId.ToString(), b.votes[p].ToString(), b.voted[p].ToString() });
					sr.Add(BdAi.ToString());
					for (int a = 0; a < BdAi; a++) sr.AddRange(new[] { b.aiVotes[a].ToString(), b.aiVoted[a].ToString() });
					BdBoth(b, sr.ToArray());
					break;
				default:		// emotes and looks go to the other player
					if (opponents.TryGetValue(s, out Session o)) Xt(o, "mm", d[1..]);
					break;
			}
			return true;
		}

		static void BdVote(BdMatch b, string kind, string target, bool count)
		{
			int t = int.Parse(target);
			if (!count) return;
			if (kind == "1" && t >= 0 && t < 2) b.votes[t]++;
			else if (kind == "2" && t >= 0 && t < BdAi) b.aiVotes[t]++;
		}
	}
}
