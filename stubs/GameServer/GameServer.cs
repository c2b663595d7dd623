// Plain stand-in of the game's SmartFox server on loopback (wire format: SfsWire); not the game's server logic.
// A login is checked against the linked web API's account of its name (the game auth token it last gave, or the password); a
// name it holds none of gets a new account here. It gets the login JSON; the xt requests of the login, account and room
// paths are answered in the shapes the handlers read, from the request and kept state (accounts, avatar look, user vars,
// positions); chat and movement reach the others in the room. Level/avatar def ids come from the Data charts.
// Usage: GameServer [port [webApiPort [name:password[:email[:days[:gems]]]] ...]]] (gems: the starting balance); port also env GAME_SERVER_PORT, else 9339 (0: free
// port). With webApiPort the web API stand-in runs in this process, linked (see Link). Charts: env GAME_DATA_DIR.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using SmartFoxClientAPI;

namespace GameServerStandIn
{
	public sealed partial class GameServer
	{
		sealed class Account
		{
			public string name, hash, email, token, birthday;
			public bool guest;
			public int dbId;
			public string[] look;	// avatar def, body1, body2, pattern colour, eye colour, pattern, eye, eyelashes
			public string avName = "15188|15229|15377";
			public int avId = AvatarId, avInv;
			public readonly Dictionary<string, string> vars = new Dictionary<string, string> { ["19813"] = "1" };
		}
		sealed class Session { public int id; public string name; public Account acct; public Room room; public StreamWriter writer; public TcpClient tcp; public string[] pos = { "0", "0", "0", "0" }; }
		sealed class Room { public int id; public string name; public int max = 50; public readonly List<Session> users = new List<Session>(); }

		const int AvatarId = 1;
		readonly TcpListener listener;
		readonly object gate = new object();
		readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
		readonly List<Session> sessions = new List<Session>();
		readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
		readonly List<string[]> levels = new List<string[]>();		// DefID, DefName, LevelType, LocalizedName
		readonly Dictionary<string, string[]> avatars = new Dictionary<string, string[]>();
		readonly Dictionary<string, string> parties = new Dictionary<string, string>();	// party DefID -> LevelRef
		readonly HashSet<string> bitVars = new HashSet<string>();	// bit-field user vars: a set names a bit and its state
		string firstAvatar = "";
		int nextUserId, nextRoomId = 1, nextDbId = 1000;

		/// <summary>True when the name belongs to an account elsewhere (e.g. the web API).</summary>
		public Func<string, bool> NameTaken;
		/// <summary>Checks a login against the accounts held elsewhere (the web API): true or false, null when it holds none of that name.</summary>
		public Func<string, string, bool?> CheckLogin;
		/// <summary>Called for each account made here: name, SHA-256 hex of the password (null for a guest), e-mail, token.</summary>
		public Action<string, string, string, string> Registered;

		public GameServer(int port, string dataDir = null)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			dataDir = dataDir ?? Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine("Data", "Dev", "charts");
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "Level.csv")))
				levels.Add(new[] { r["DefID"], r["DefName"], r["LevelType"], r["LocalizedName"] });
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "Avatar.csv")))
			{
				string[] c = (r["DefaultColor"] + "|||").Split('|');
				avatars[r["DefID"]] = new[] { r["DefID"], c[0], c[1], c[2], c[3], r["DefaultPatternRef"], r["DefaultEyeRef"], "0" };
				if (firstAvatar.Length == 0) firstAvatar = r["DefID"];
			}
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "Party.csv"))) parties[r["DefID"]] = r["LevelRef"];
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "UserVars.csv"))) if (r["Type"] == "2") bitVars.Add(r["DefID"]);
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "MiniGame.csv"))) games[r["DefID"]] = r["LevelRef"];
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "PvpTrivia.csv"))) triviaChart.Add(new[] { r["Question"], r["Answer"], r["Wrong1"], r["Wrong2"] });
			foreach (Dictionary<string, string> r in Csv(Path.Combine(dataDir, "BestDressed.csv"))) bdChart.Add(new[] { r["Theme"], r["AiName"] });
			LoadStore(dataDir);
			LoadClaw(dataDir);
			LoadHunts(dataDir);
			LoadDens(dataDir);
		}

		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

		/// <summary>The birthday the register sent (month/day/year), null for none.</summary>
		public string BirthdayOf(string name) { lock (gate) return accounts.TryGetValue(name, out Account a) ? a.birthday : null; }

		/// <summary>Shares accounts with the web API stand-in running in this process.</summary>
		public void Link(WebApiStandIn.WebApiServer api) { NameTaken = api.HasAccount; Registered = api.AddRegistered; CheckLogin = api.CheckLogin; }

		static IEnumerable<Dictionary<string, string>> Csv(string path)
		{
			if (!File.Exists(path)) yield break;
			string[] lines = File.ReadAllLines(path), head = lines[0].Split(',');
			for (int i = 1; i < lines.Length; i++)
			{
				string[] f = lines[i].Split(',');
				Dictionary<string, string> d = new Dictionary<string, string>();
				for (int j = 0; j < head.Length; j++) d[head[j]] = j < f.Length ? f[j] : "";
				yield return d;
			}
		}

		public void Start()
		{
			WebApiStandIn.WebApiServer.Listen(listener, Serve);
		}

		public void Stop()
		{
			listener.Stop();
			lock (gate) foreach (Session s in sessions.ToArray()) s.tcp.Close();
		}

		void Serve(TcpClient c)
		{
			NetworkStream ns = c.GetStream();
			Session s = new Session { tcp = c, writer = new StreamWriter(ns, new UTF8Encoding(false)) };
			lock (gate) sessions.Add(s);
			try
			{
				StreamReader r = new StreamReader(ns, Encoding.UTF8);
				JsonObject m;
				while ((m = SfsWire.Read(r)) != null) lock (gate) Handle(s, m);
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is System.Text.Json.JsonException) { }
			lock (gate) { Leave(s); sessions.Remove(s); }
			c.Close();
		}

		static void Send(Session s, JsonObject m)
		{
			try { SfsWire.Write(s.writer, m); } catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
		}

		/// <summary>Extension reply as the handlers read it: {cmd, roomId, fields...}.</summary>
		static void Xt(Session s, string cmd, params string[] fields)
		{
			JsonArray a = new JsonArray(cmd, (s.room?.id ?? 1).ToString());
			foreach (string f in fields) a.Add(f ?? "");
			JsonObject x = SfsWire.Msg("xt"); x["type"] = "str"; x["data"] = a;
			Send(s, x);
		}

		static void ToOthers(Session s, string cmd, params string[] fields)
		{
			if (s.room != null) foreach (Session o in s.room.users) if (o != s) Xt(o, cmd, fields);
		}

		static JsonObject UserJson(Session s) => new JsonObject { ["id"] = s.id, ["name"] = s.name };
		static JsonObject RoomJson(Room r) => new JsonObject { ["id"] = r.id, ["name"] = r.name, ["users"] = r.users.Count, ["max"] = r.max, ["game"] = false, ["priv"] = false };
		static string Status(Account a) => a.guest ? "0" : "2";

		Account NewAccount(string name, bool guest, string avatarDef = null)
		{
			Account a = new Account { name = name, guest = guest, dbId = ++nextDbId, token = Guid.NewGuid().ToString("N") };
			string[] look;
			a.look = (string[])(avatars.TryGetValue(avatarDef ?? firstAvatar, out look) ? look : new[] { avatarDef ?? "", "", "", "", "", "", "", "0" }).Clone();
			return accounts[name] = a;
		}

		bool Taken(string name) => accounts.ContainsKey(name) || (NameTaken?.Invoke(name) ?? false);

		void Handle(Session s, JsonObject m)
		{
			string t = (string)m["t"];
			if (t == "login")
			{
				JsonObject reply = SfsWire.Msg("login");
				string name = (string)m["name"];
				bool accountZone = (string)m["zone"] == "fensanorAccountZone";
				string refused = accountZone ? null : string.IsNullOrEmpty(name) ? "Login refused" : CheckLogin?.Invoke(name, (string)m["pass"]) != false ? null : "Wrong password or game auth token";
				if (refused != null) { reply["ok"] = false; reply["error"] = refused; Send(s, reply); return; }
				if (s.name == null) s.id = ++nextUserId;
				s.name = string.IsNullOrEmpty(name) ? "account" + s.id : name;
				reply["ok"] = true; reply["id"] = s.id; reply["name"] = s.name;
				Send(s, reply);
				if (!accountZone) { Account a; s.acct = accounts.TryGetValue(name, out a) ? a : NewAccount(name, false); SendLogin(s); SendGoods(s); Social(s, s.acct, "bl", i => ""); GemSerial(s); }
				return;
			}
			if (s.name == null)
			{
				if (t == "join") { JsonObject e = SfsWire.Msg("joinError"); e["error"] = "Not logged in"; Send(s, e); }
				return;
			}
			switch (t)
			{
				case "roomList":
					JsonArray list = new JsonArray();
					foreach (Room r in rooms.Values) list.Add(RoomJson(r));
					JsonObject rl = SfsWire.Msg("roomList"); rl["rooms"] = list;
					Send(s, rl);
					break;
				case "join":
					Join(s, (string)m["room"] ?? "");
					break;
				case "xt":
					List<string> d = new List<string>();
					if (m["data"] is JsonArray arr) foreach (JsonNode n in arr) d.Add((string)n ?? "");
					HandleXt(s, (string)m["cmd"] ?? "", d.ToArray(), m["to"] == null ? -1 : (int)m["to"]);
					break;
			}
		}

		void SendLogin(Session s)
		{
			Account a = s.acct;
			JsonObject p = new JsonObject
			{
				["chatType"] = 2, ["chatTypeNonDegraded"] = 2, ["userNameStatus"] = a.guest ? 0 : 2, ["hasOnlineBuddies"] = false, ["dbUserId"] = a.dbId,
				["newspaperTimestamp"] = 1415054044, ["isMyDenPrivate"] = denLocked.Contains(a), ["accountTypeChanged"] = false, ["activePetInvId"] = 0,
				["activeDenRoomId"] = 0, ["dailyGiftIndex"] = 337, ["ticketCount"] = 0, ["userId"] = s.id, ["userName"] = a.name,
				["jamaaTime"] = (long)(DateTime.UtcNow - new DateTime(2015, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds, ["avName"] = a.avName,
				["sgChatTypeNonDegraded"] = 2, ["numDaysLeftOnSubscription"] = 0, ["interactions"] = 1023, ["activeDenRoomInvId"] = ActiveDen(a), ["numUnreadJags"] = 0,
				["diamondCount"] = Wallet(a)[1], ["isGuide"] = false, ["orbCount"] = 0, ["recyclePercentage"] = 0.3, ["gemCount"] = Wallet(a)[0], ["avId"] = a.avId,
				["numLogins"] = 1, ["isModerator"] = false, ["lastBroadcastMessage"] = "", ["sessionId"] = s.id, ["accountType"] = 1,
				["pendingFlags"] = a.guest ? 0 : 2, ["maxDenItems"] = 100, ["maxDenRooms"] = 24, ["maxGifts"] = 999, ["maxTradeItems"] = 12,
				["maxClothingItems"] = 100, ["maxAvatars"] = 25, ["iapDefIds"] = "", ["unlockedAvatars"] = string.Join("|", avatars.Keys), ["unlockedDenRooms"] = "1847",
			};
			JsonObject x = SfsWire.Msg("xt"); x["type"] = "json";
			x["data"] = new JsonObject { ["_cmd"] = "login", ["status"] = 1, ["statusId"] = 1, ["params"] = p };
			Send(s, x);
		}

		void HandleXt(Session s, string cmd, string[] d, int to)
		{
			Account a = s.acct, o;
			string F(int i) => i < d.Length ? d[i] : "";
			switch (cmd)
			{
				case "lcg":		// guest account: "0", client version, avatar def, 3 name def ids
					string guest;
					for (int g = accounts.Count + 1; Taken(guest = "Guest" + g); g++) { }
					a = NewAccount(guest, true, F(2));
					a.avName = F(3) + "|" + F(4) + "|" + F(5);
					a.vars["19813"] = "0";	// a new player has not visited the hub
					Registered?.Invoke(a.name, null, null, a.token);
					Xt(s, "lcg", "1", "0", a.name, a.token);
					break;
				case "uua":		// name check: "0", name
					if (!Taken(F(1))) { Xt(s, "uua", "1"); break; }
					List<string> free = new List<string> { "-3" };
					for (int i = 1; free.Count < 4; i++) if (!Taken(F(1) + i)) free.Add(F(1) + i);
					Xt(s, "uua", free.ToArray());
					break;
				case "uar":		// register: name, e-mail, password hash, birthday, gender
					string status = F(0).Trim().Length == 0 || (Taken(F(0)) && a?.name != F(0)) ? "-27" : F(1).IndexOf('@') <= 0 ? "-8" : F(2).Length == 0 ? "-5" : "1";
					if (status != "1") { Xt(s, "uar", status); break; }
					if (a == null) a = NewAccount(F(0), false);
					accounts.Remove(a.name);
					accounts[a.name = F(0)] = a;
					a.hash = F(2); a.email = F(1); a.birthday = F(3); a.guest = false; a.token = Guid.NewGuid().ToString("N");
					Console.WriteLine("Register: " + a.name + ", born " + a.birthday);
					Registered?.Invoke(a.name, a.hash, a.email, a.token);
					Xt(s, "uar", "1", a.token);
					try { s.tcp.Client.Shutdown(SocketShutdown.Send); } catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { }
					break;
				case "al":		// avatar list: count, names
					List<string> al = new List<string> { F(0) };
					for (int i = 1; i <= (int.TryParse(F(0), out int n) ? n : 0); i++)
					{
						al.Add(F(i));
						if (F(i) == s.name) al.Add("0");
						if (accounts.TryGetValue(F(i), out o)) al.AddRange(AvList(o)); else al.Add("0");
					}
					Xt(s, "al", al.ToArray());
					break;
				case "ad":		// avatar data: user name, avatar id, list type
					if (!accounts.TryGetValue(F(0), out o)) break;
					Xt(s, "ad", AvData(o, F(1)));
					break;
				case "ap":		// paint: body1, body2, pattern colour, eye colour, pattern, eye, eyelashes
					if (a != null) for (int i = 0; i < 7; i++) a.look[i + 1] = F(i);
					Xt(s, "ap", "1");
					if (a != null && s.room != null) foreach (Session u in s.room.users) Xt(u, "ad", AvData(a, a.avId.ToString()));
					break;
				case "zg":
					List<string> zg = new List<string> { (a?.vars.Count ?? 0).ToString() };
					if (a != null) foreach (KeyValuePair<string, string> v in a.vars) zg.AddRange(new[] { v.Key, "0", v.Value });
					Xt(s, "zg", zg.ToArray());
					break;
				case "zs":		// def id, value (a bit-field var: the bit), bit state; answers the whole new value
					string zv = F(1);
					if (bitVars.Contains(F(0))) { int.TryParse(a != null && a.vars.TryGetValue(F(0), out string zo) ? zo : "0", out int zi); int zb = 1 << int.Parse(F(1)); zv = (F(2) == "0" ? zi & ~zb : zi | zb).ToString(); }
					if (a != null) a.vars[F(0)] = zv;
					Xt(s, "zs", F(0), zv);
					break;
				case "rf":		// first five minutes: the tutorial while the hub is not visited
					Xt(s, "rf", a != null && a.vars.TryGetValue("19813", out string hub) && hub == "0" ? "1" : "0");
					break;
				case "rj":
				case "dj":
					JoinLevel(s, F(0), cmd == "dj");
					break;
				case "au":		// node count, nodes (x, y, z), rotation, teleport
					int last = 1 + 3 * ((int.TryParse(F(0), out int nodes) ? nodes : 1) - 1);
					s.pos = new[] { F(last), F(last + 1), F(last + 2), F(d.Length - 2) };
					List<string> au = new List<string> { "1", s.id.ToString() };
					au.AddRange(d);
					ToOthers(s, "au", au.ToArray());
					break;
				case "aur":
					s.pos[3] = F(0);
					ToOthers(s, "aur", "1", s.id.ToString(), F(0));
					break;
				case "uc":		// chat: "text%type", room id, to user id
					int cut = F(0).LastIndexOf('%');
					string[] uc = { s.id.ToString(), cut < 0 ? F(0) : F(0).Substring(0, cut), cut < 0 ? "0" : F(0).Substring(cut + 1), "0" };
					if (uc[2] == HostPvpChat) Host(s, uc[1]);
					if (to >= 0) { foreach (Session u in sessions) if (u.id == to && u != s) Xt(u, "uc", uc); Xt(s, "uc", uc); }
					else if (s.room != null) foreach (Session u in s.room.users) Xt(u, "uc", uc);
					else Xt(s, "uc", uc);
					break;
				default:
					if (a != null && !Avatar(s, a, cmd, d) && !Hunts(s, a, cmd, d) && !Minigame(s, a, cmd, d) && !Store(s, a, cmd, d) && !Den(s, a, cmd, d) && !Trade(s, a, cmd, d)) Social(s, a, cmd, F);
					break;
			}
		}

		/// <summary>Moves the session into the named room; sends the SmartFox join and enter/leave notices. Null when full.</summary>
		Room Join(Session s, string roomName)
		{
			Room room;
			if (!rooms.TryGetValue(roomName, out room)) rooms[roomName] = room = new Room { id = ++nextRoomId, name = roomName };
			if (room == s.room) return room;
			if (room.users.Count >= room.max) { JsonObject e = SfsWire.Msg("joinError"); e["error"] = "This room is currently full"; Send(s, e); return null; }
			Leave(s);
			foreach (Session o in room.users) { JsonObject en = SfsWire.Msg("userEnter"); en["room"] = room.id; en["user"] = UserJson(s); Send(o, en); }
			room.users.Add(s);
			s.room = room;
			JsonArray users = new JsonArray();
			foreach (Session o in room.users) users.Add(UserJson(o));
			JsonObject j = SfsWire.Msg("join"); j["room"] = RoomJson(room); j["users"] = users;
			Send(s, j);
			return room;
		}

		/// <summary>Room join of the game ("rj"/"dj"): level def from the room name (a den joins its owner's active den).</summary>
		void JoinLevel(Session s, string roomName, bool den)
		{
			string defName = roomName.Split('#', '|', '@')[0].Replace('.', '/');
			string[] level = levels.Find(l => den ? l[0] == DenLevel(roomName) : string.Equals(l[1], defName, StringComparison.OrdinalIgnoreCase));
			string[] parts = roomName.Split('#');
			int shard = 1;
			if (!den && parts.Length > 1 && (!int.TryParse(parts[1], out shard) || shard < 0)) shard = 1;
			if (!den && roomName.IndexOf('|') < 0) roomName = parts[0] + "#" + shard;
			if (level == null) { Xt(s, "rj", "0", "DJEERR"); return; }
			Room room = Join(s, roomName);
			if (room == null) { Xt(s, "rj", "0", "This room is currently full"); return; }
			Xt(s, "rj", "1", "0", roomName, level[0], room.id.ToString(), room.users.Count.ToString(), room.max.ToString(), "0", "0", "0",
				level[2] == "10" ? "1" : "0", "0", "0", den && roomName.StartsWith("den") ? roomName.Substring(3) + "'s Den" : roomName, level[3], (s.acct?.avId ?? AvatarId).ToString(), "0", "0", shard.ToString());
			foreach (Session o in room.users)
				if (o != s && o.acct != null) { Xt(s, "ilu", Ilu(o)); Xt(s, "ac", Create(o)); }
			if (s.acct != null) { ToOthers(s, "ilu", Ilu(s)); ToOthers(s, "ac", Create(s)); }
			if (den && roomName.StartsWith("den") && accounts.TryGetValue(roomName.Substring(3), out Account o2)) SendDenState(s, o2);
		}

		string[] Create(Session u)
		{
			List<string> f = new List<string> { u.id.ToString() };
			f.AddRange(u.pos);
			f.AddRange(new[] { "", u.acct.name, u.acct.avId.ToString(), u.acct.avName });
			f.AddRange(u.acct.look);
			f.AddRange(new[] { "0", Status(u.acct), hosted.ContainsKey(u) ? "1024" : "0" });	// optional bit 10: the game he hosts
			if (hosted.TryGetValue(u, out string def)) f.Add(def);
			return f.ToArray();
		}

		void Leave(Session s)
		{
			Room r = s.room;
			if (r == null) return;
			r.users.Remove(s);
			foreach (Session o in r.users)
			{
				JsonObject l = SfsWire.Msg("userLeave"); l["room"] = r.id; l["user"] = UserJson(s); Send(o, l);
				if (s.acct != null) Xt(o, "ar", s.id.ToString());
			}
			s.room = null;
		}

		public static int Main(string[] args)
		{
			int port, apiPort = -1;
			if (!int.TryParse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "9339", out port)
				|| args.Length > 1 && !int.TryParse(args[1], out apiPort))
			{
				Console.Error.WriteLine("usage: GameServer [port [webApiPort [name:password[:email[:days[:gems]]]] ...]]]");
				return 1;
			}
			GameServer server = new GameServer(port);
			server.Start();
			Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port);
			if (apiPort >= 0)
			{
				WebApiStandIn.WebApiServer api = new WebApiStandIn.WebApiServer(apiPort, Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "127.0.0.1");
				for (int i = 2; i < args.Length; i++)
				{
					string[] f = args[i].Split(':', 5);
					if (f.Length >= 2) api.AddAccount(f[0], f[1], f.Length > 2 ? f[2] : null, f.Length > 3 && f[3].Length > 0 ? int.Parse(f[3]) : null);
					if (f.Length > 4) server.StartGems[f[0]] = int.Parse(f[4]);
				}
				server.Link(api);
				api.Start();
				Console.WriteLine("WebApi listening on http://127.0.0.1:" + api.Port + "/");
			}
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
