// Plain stand-in (part of GameServer): an account's further animals ("ab" add with its three name parts, its "ad" sent first; "as" switch, listed by
// "al" and answered by "ad") and clothing worn ("iu": the wearer gets "iu" and "ilc", the others in the room the worn list "ilu",
// kept as each item's equipped flags for the next login's "ii"); a look painted ("ap") reaches the room as "ad". Not the game's
// server logic.
using System.Collections.Generic;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		sealed class Animal { public int id, inv; public string[] look; public string avName; }
		readonly Dictionary<Account, List<Animal>> herds = new Dictionary<Account, List<Animal>>();	// the animals not worn now
		readonly Dictionary<string, int> wornFlags = new Dictionary<string, int>();	// "name/invIndex" -> bit per avatar inventory index

		List<Animal> Herd(Account a) { List<Animal> h; if (!herds.TryGetValue(a, out h)) herds[a] = h = new List<Animal>(); return h; }

		/// <summary>"al" entry of an account: count, then id, inventory index and name of each animal.</summary>
		string[] AvList(Account a)
		{
			List<string> l = new List<string> { (Herd(a).Count + 1).ToString(), a.avId.ToString(), a.avInv.ToString(), a.avName };
			foreach (Animal n in Herd(a)) l.AddRange(new[] { n.id.ToString(), n.inv.ToString(), n.avName });
			return l.ToArray();
		}

		/// <summary>"ad" reply of the animal with that id (the worn one when unknown).</summary>
		string[] AvData(Account a, string id)
		{
			Animal n = Herd(a).Find(x => x.id.ToString() == id) ?? new Animal { id = a.avId, inv = a.avInv, look = a.look, avName = a.avName };
			List<string> ad = new List<string> { a.name, "0", "0", Status(a), n.id.ToString() };
			ad.AddRange(n.look);
			ad.AddRange(new[] { n.avName, "0", n.inv.ToString() });
			return ad.ToArray();
		}

		int Flags(string name, string inv) { int f; return wornFlags.TryGetValue(name + "/" + inv, out f) ? f : 0; }

		/// <summary>"ilu" of the session's worn animal: its items worn now (def, inventory index, four colours).</summary>
		string[] Ilu(Session u)
		{
			List<string> l = new List<string>();
			foreach (string[] i in GoodsOf(u.acct.name).items)
				if (i[0] == "0" && (Flags(u.acct.name, i[1]) >> u.acct.avInv & 1) == 1) l.AddRange(new[] { i[2], i[1], i[3], i[4], i[5], i[6] });
			l.InsertRange(0, new[] { "1", u.acct.avId.ToString(), u.acct.name, (l.Count / 6).ToString() });
			return l.ToArray();
		}

		bool Avatar(Session s, Account a, string cmd, string[] d)
		{
			string F(int i) => i < d.Length ? d[i] : "";
			switch (cmd)
			{
				case "ab":		// add: 3 name def ids, avatar def; a part left unpicked ("-1") is refused
					string[] look;
					int id = a.avId;
					foreach (Animal n in Herd(a)) id = System.Math.Max(id, n.id);
					if (!avatars.TryGetValue(F(3), out look) || System.Array.Exists(d, p => p.Length == 0 || p == "-1") || Herd(a).Count + 1 >= 25) { Xt(s, "ab", "0"); break; }
					Animal add = new Animal { id = id + 1, inv = Herd(a).Count + 1, look = (string[])look.Clone(), avName = F(0) + "|" + F(1) + "|" + F(2) };
					Herd(a).Add(add);
					Xt(s, "ad", AvData(a, add.id.ToString()));	// its data first: the client switches to it on the answer
					Xt(s, "ab", "1", add.id.ToString(), add.inv.ToString());
					break;
				case "as":		// switch: avatar id; the worn animal goes back to the herd
					Animal to = Herd(a).Find(x => x.id.ToString() == F(0));
					if (to == null) { Xt(s, "as", F(0) == a.avId.ToString() ? "1" : "0", s.id.ToString(), a.avId.ToString()); break; }
					Herd(a)[Herd(a).IndexOf(to)] = new Animal { id = a.avId, inv = a.avInv, look = a.look, avName = a.avName };
					a.avId = to.id; a.avInv = to.inv; a.look = to.look; a.avName = to.avName;
					Xt(s, "as", "1", s.id.ToString(), a.avId.ToString());
					List<string> sw = new List<string> { "1", s.id.ToString(), a.avId.ToString() };
					sw.AddRange(a.look);
					sw.Add(a.avName);
					ToOthers(s, "as", sw.ToArray());
					if (s.room != null) foreach (Session o in s.room.users) if (o != s) Xt(o, "ilu", Ilu(s));
					break;
				case "iu":		// use items: count on, count off, inventory indexes on, then off
					int on = int.TryParse(F(0), out on) ? on : 0, off = int.TryParse(F(1), out off) ? off : 0;
					for (int i = 0; i < on + off; i++)
						wornFlags[a.name + "/" + F(2 + i)] = i < on ? Flags(a.name, F(2 + i)) | 1 << a.avInv : Flags(a.name, F(2 + i)) & ~(1 << a.avInv);
					Xt(s, "iu", "1");
					List<string> ilc = new List<string> { a.avId.ToString(), a.name };
					for (int i = 0; i < 2 + on + off; i++) ilc.Add(F(i));
					Xt(s, "ilc", ilc.ToArray());
					if (s.room != null) foreach (Session o in s.room.users) if (o != s) Xt(o, "ilu", Ilu(s));
					break;
				default:
					return false;
			}
			return true;
		}
	}
}
