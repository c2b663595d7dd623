// Plain stand-in of the game's SmartFox server on loopback (wire format: SfsWire). Any name logs in, the password "wrong"
// is refused; rooms are made on first join; extension messages are echoed to the users of the sender's room.
// It is not the game's server logic. Port: first argument, else env GAME_SERVER_PORT, else 9339 (0 picks a free port).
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
	public sealed class GameServer
	{
		sealed class Session { public int id; public string name; public Room room; public StreamWriter writer; public TcpClient tcp; }
		sealed class Room { public int id; public string name; public int max = 50; public readonly List<Session> users = new List<Session>(); }

		readonly TcpListener listener;
		readonly object gate = new object();
		readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
		readonly List<Session> sessions = new List<Session>();
		int nextUserId, nextRoomId;

		public GameServer(int port) { listener = new TcpListener(IPAddress.Loopback, port); }
		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

		public void Start()
		{
			listener.Start();
			new Thread(() =>
			{
				try { while (true) { TcpClient c = listener.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }
				catch (SocketException) { }
				catch (ObjectDisposedException) { }
			}) { IsBackground = true }.Start();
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

		static JsonObject UserJson(Session s) => new JsonObject { ["id"] = s.id, ["name"] = s.name };
		static JsonObject RoomJson(Room r) => new JsonObject { ["id"] = r.id, ["name"] = r.name, ["users"] = r.users.Count, ["max"] = r.max, ["game"] = false, ["priv"] = false };

		void Handle(Session s, JsonObject m)
		{
			string t = (string)m["t"];
			if (t == "login")
			{
				JsonObject reply = SfsWire.Msg("login");
				string name = (string)m["name"];
				if ((string)m["pass"] == "wrong" || string.IsNullOrEmpty(name)) { reply["ok"] = false; reply["error"] = "Login refused"; }
				else
				{
					if (s.name == null) s.id = ++nextUserId;
					s.name = name;
					reply["ok"] = true; reply["id"] = s.id; reply["name"] = name;
				}
				Send(s, reply);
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
					string roomName = (string)m["room"] ?? "";
					Room room;
					if (!rooms.TryGetValue(roomName, out room)) rooms[roomName] = room = new Room { id = ++nextRoomId, name = roomName };
					if (room == s.room) break;
					if (room.users.Count >= room.max) { JsonObject e = SfsWire.Msg("joinError"); e["error"] = "Room is full"; Send(s, e); break; }
					Leave(s);
					foreach (Session o in room.users) { JsonObject en = SfsWire.Msg("userEnter"); en["room"] = room.id; en["user"] = UserJson(s); Send(o, en); }
					room.users.Add(s);
					s.room = room;
					JsonArray users = new JsonArray();
					foreach (Session o in room.users) users.Add(UserJson(o));
					JsonObject j = SfsWire.Msg("join"); j["room"] = RoomJson(room); j["users"] = users;
					Send(s, j);
					break;
				case "xt":
					JsonArray data = new JsonArray((string)m["cmd"], (s.room?.id ?? -1).ToString());
					if (m["data"] is JsonArray a) foreach (JsonNode n in a) data.Add((string)n);
					int to = m["to"] == null ? -1 : (int)m["to"];
					List<Session> targets = to >= 0 ? sessions.FindAll(o => o.name != null && o.id == to) : s.room != null ? s.room.users : new List<Session> { s };
					foreach (Session o in targets) { JsonObject x = SfsWire.Msg("xt"); x["type"] = "str"; x["data"] = data.DeepClone(); Send(o, x); }
					break;
			}
		}

		void Leave(Session s)
		{
			Room r = s.room;
			if (r == null) return;
			r.users.Remove(s);
			s.room = null;
			foreach (Session o in r.users) { JsonObject l = SfsWire.Msg("userLeave"); l["room"] = r.id; l["user"] = UserJson(s); Send(o, l); }
		}

		public static int Main(string[] args)
		{
			int port;
			if (args.Length > 0 ? !int.TryParse(args[0], out port) : !int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "9339", out port))
			{
				Console.Error.WriteLine("usage: GameServer [port]");
				return 1;
			}
			GameServer server = new GameServer(port);
			server.Start();
			Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
