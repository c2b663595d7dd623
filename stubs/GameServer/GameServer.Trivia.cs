// Plain stand-in (part of GameServer): the server's side of PvP Trivia as the client reads it. It picks the match's questions from
// the PvpTrivia chart (question and answer localization ids, the first answer right) in random order with the right answer at a random
// place, asks each once both players are ready, and scores both answers. Readies: 1 on "init", 2 after the instructions ("startup"), then
// one before each question.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		const string TriviaDef = "21869";
		const int TriviaQuestions = 5;
		sealed class TriviaMatch { public Session[] p; public List<string[]> qs; public int q, step, right; public int[] ready = new int[2], total = new int[2]; public string[] answer = new string[2]; public bool[] init = new bool[2]; }
		readonly List<string[]> triviaChart = new List<string[]>();	// question, right answer, wrong answers
		readonly Dictionary<string, TriviaMatch> trivia = new Dictionary<string, TriviaMatch>();	// match room -> state
		readonly Random rnd = new Random();

		void NewTrivia(string room, Session p0, Session p1) =>
			trivia[room] = new TriviaMatch { p = new[] { p0, p1 }, qs = triviaChart.OrderBy(_ => rnd.Next()).Take(TriviaQuestions).ToList() };

		static void ToBoth(TriviaMatch t, params string[] f) { foreach (Session p in t.p) Xt(p, "mm", f); }

		bool Trivia(Session s, string[] d)
		{
			if (s.room == null || !trivia.TryGetValue(s.room.name, out TriviaMatch t)) return false;
			int i = Array.IndexOf(t.p, s);
			if (i < 0 || d.Length < 2) return true;
			switch (d[1])
			{
				case "init":
					t.init[i] = true;
					if (t.init[0] && t.init[1])
						ToBoth(t, "init", t.qs.Count.ToString(), t.p[0].id.ToString(), t.p[0].acct.name, AvatarId.ToString(), t.p[1].id.ToString(), t.p[1].acct.name, AvatarId.ToString());
					break;
				case "ready":
					int n = Math.Min(++t.ready[i], t.ready[1 - i]);
					if (n <= t.step) break;
					t.step = n;
					if (n == 2) ToBoth(t, "startup");
					else if (n > 2 && t.q < t.qs.Count)
					{
						string[] row = t.qs[t.q++];
						List<string> a = new List<string> { row[2], row[3] };
						a.Insert(t.right = rnd.Next(3), row[1]);
						t.answer[0] = t.answer[1] = null;
						ToBoth(t, "question", t.right.ToString(), t.q.ToString(), row[0], a[0], a[1], a[2]);
					}
					break;
				case "question":
					if (t.q == 0 || t.answer[i] != null) break;
					t.answer[i] = d.Length > 2 ? d[2] : "";
					if (t.answer[1 - i] == null) break;
					List<string> f = new List<string> { "answer", t.q == t.qs.Count ? "1" : "0", "2" };
					for (int k = 0; k < 2; k++)
					{
						bool ok = t.answer[k] == t.right.ToString();
						if (ok) t.total[k]++;
						f.Add(ok ? "1" : "0"); f.Add(t.total[k].ToString());
					}
					ToBoth(t, f.ToArray());
					break;
			}
			return true;
		}
	}
}
