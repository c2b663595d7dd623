// Replacement for the SmartFox client API: talks to a server over TCP (format in SfsWire). A background thread reads
// the socket; the events below are raised only from ProcessEventQueue(), which the caller runs once per frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using SmartFoxClientAPI.Data;
using UnityEngine;

namespace SmartFoxClientAPI
{
	public class SmartFoxClient
	{
		TcpClient tcp;
		StreamWriter writer;
		readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

		public bool IsConnected { get; private set; }
		public int myUserId = -1;
		public string myUserName;
		public int activeRoomId = -1;
		public readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();

		public event Action<bool, string> onConnection;
		public event Action onConnectionLost;
		/// <summary>success, user name, error</summary>
		public event Action<bool, string, string> onLogin;
		public event Action<Dictionary<int, Room>> onRoomListUpdate;
		public event Action<Room> onJoinRoom;
		public event Action<string> onJoinRoomError;
		public event Action<int, User> onUserEnterRoom;
		public event Action<int, User> onUserLeaveRoom;
		/// <summary>(data, type): type "str" gives string[] {cmd, roomId, params...}; type "json" gives the JSON text.</summary>
		public event Action<object, string> onExtensionResponse;

		public Room GetActiveRoom() { Room r; return rooms.TryGetValue(activeRoomId, out r) ? r : null; }

		public void Connect(string host, int port)
		{
			if (tcp != null) Disconnect();
			TcpClient c = new TcpClient();
			tcp = c;
			new Thread(() => ReadLoop(c, host, port)) { IsBackground = true, Name = "SmartFoxClient" }.Start();
		}

		public void Disconnect()
		{
			TcpClient c = tcp;
			if (c == null) return;
			tcp = null;
			writer = null;
			c.Close();
			Lost();
		}

		void Lost()
		{
			if (!IsConnected) return;
			IsConnected = false; myUserId = -1; activeRoomId = -1; rooms.Clear();
			queue.Enqueue(() => onConnectionLost?.Invoke());
		}

		public void Login(string zone, string name, string password)
		{
			JsonObject m = SfsWire.Msg("login");
			m["zone"] = zone; m["name"] = name; m["pass"] = password;
			Send(m);
		}

		public void GetRoomList() => Send(SfsWire.Msg("roomList"));

		public void JoinRoom(string roomName)
		{
			JsonObject m = SfsWire.Msg("join");
			m["room"] = roomName;
			Send(m);
		}

		/// <summary>Extension request with string parameters; roomId -1 means the active room, toUserId -1 the whole room.</summary>
		public void SendXtMessage(string xtName, string cmd, string[] data, int roomId = -1, int toUserId = -1)
		{
			JsonObject m = SfsWire.Msg("xt");
			m["ext"] = xtName; m["cmd"] = cmd; m["room"] = roomId < 0 ? activeRoomId : roomId; m["to"] = toUserId;
			JsonArray a = new JsonArray();
			if (data != null) foreach (string s in data) a.Add(s);
			m["data"] = a;
			Send(m);
		}

		void Send(JsonObject m)
		{
			StreamWriter w = writer;
			if (w == null || !IsConnected) { Debug.LogWarning("SmartFoxClient: not connected, dropped " + (string)m["t"]); return; }
			try { SfsWire.Write(w, m); }
			catch (Exception e) { Debug.LogWarning("SmartFoxClient: send failed: " + e.Message); Disconnect(); }
		}

		void ReadLoop(TcpClient c, string host, int port)
		{
			StreamReader reader;
			try
			{
				c.Connect(host, port);
				NetworkStream s = c.GetStream();
				StreamWriter w = new StreamWriter(s, new UTF8Encoding(false));
				reader = new StreamReader(s, Encoding.UTF8);
				queue.Enqueue(() => { if (tcp != c) { c.Close(); return; } writer = w; IsConnected = true; onConnection?.Invoke(true, null); });
			}
			catch (Exception e)
			{
				queue.Enqueue(() => { if (tcp != c) return; tcp = null; onConnection?.Invoke(false, e.Message); });
				return;
			}
			try
			{
				JsonObject m;
				while ((m = SfsWire.Read(reader)) != null) { JsonObject msg = m; queue.Enqueue(() => Handle(c, msg)); }
			}
			catch (Exception) { }
			queue.Enqueue(() =>
			{
				if (tcp != c) return;
				tcp = null; writer = null;
				c.Close();
				Lost();
			});
		}

		/// <summary>Raises the events for everything received since the last call. Run it from the frame loop.</summary>
		public void ProcessEventQueue()
		{
			Action a;
			// Events in this stub only ever reach handlers through this queue, so nothing is
			// raised until ProcessEventQueue runs. The SmartFox client queues events for
			// ProcessEventQueue only when its runInQueueMode is on, and otherwise raises them from
			// its own socket thread.
			while (queue.TryDequeue(out a))
			{
				try { a(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		void Handle(TcpClient c, JsonObject m)
		{
			if (tcp != c) return;
			switch ((string)m["t"])
			{
				case "login":
					bool ok = (bool)m["ok"];
					if (ok) { myUserId = (int)m["id"]; myUserName = (string)m["name"]; }
					onLogin?.Invoke(ok, (string)m["name"], (string)m["error"]);
					break;
				case "roomList":
					foreach (JsonNode n in m["rooms"].AsArray()) { Room r = Room.From(n); rooms[r.Id] = r; }
					onRoomListUpdate?.Invoke(rooms);
					break;
				case "join":
					Room room = Room.From(m["room"]);
					foreach (JsonNode n in m["users"].AsArray()) { User u = User.From(n); room.Users[u.Id] = u; }
					rooms[room.Id] = room;
					activeRoomId = room.Id;
					onJoinRoom?.Invoke(room);
					break;
				case "joinError":
					onJoinRoomError?.Invoke((string)m["error"]);
					break;
				case "userEnter":
				case "userLeave":
					int roomId = (int)m["room"];
					User user = User.From(m["user"]);
					Room rm = null;
					rooms.TryGetValue(roomId, out rm);
					bool enter = (string)m["t"] == "userEnter";
					if (rm != null)
					{
						if (enter) rm.Users[user.Id] = user; else rm.Users.Remove(user.Id);
						rm.UserCount = rm.Users.Count;
					}
					if (enter) onUserEnterRoom?.Invoke(roomId, user); else onUserLeaveRoom?.Invoke(roomId, user);
					break;
				case "xt":
					string type = (string)m["type"];
					if (type == "str")
					{
						JsonArray a = m["data"].AsArray();
						string[] data = new string[a.Count];
						for (int i = 0; i < data.Length; i++) data[i] = (string)a[i];
						onExtensionResponse?.Invoke(data, type);
					}
					else onExtensionResponse?.Invoke(m["data"]?.ToJsonString(), type);
					break;
			}
		}
	}
}
