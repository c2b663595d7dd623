// Plain stand-in of the game's web API (sign-in service, and the feedback post, kept and printed) on loopback, answering in the shapes src/NetworkManager.cs parses.
// It is not the game's server logic. Accounts live in memory (from the arguments name:password[:email]); a token login
// by a name it does not know (an account the game server made) keeps that name with that token. The game server stand-in
// adds the accounts it makes through AddRegistered (password as SHA-256 hex) when both run in one process.
// Usage: WebApi [port] [name:password[:email[:days left, below 0 expired]] ...]; port also from env WEB_API_PORT, else 5080 (0 picks a free port).
// The game server address it hands out is env GAME_SERVER_HOST, else 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace WebApiStandIn
{
	public sealed class WebApiServer
	{
		sealed class Account { public string name, password, email, token, hash, game; public int? days; }

		readonly TcpListener listener;
		readonly object gate = new object();
		readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
		readonly string gameServerHost;

		public WebApiServer(int port, string gameServerHost = "127.0.0.1")
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			this.gameServerHost = gameServerHost;
		}

		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

		public void AddAccount(string name, string password, string email = null, int? days = null)
		{
			lock (gate) accounts[name] = new Account { name = name, password = password, email = email, days = days };
		}

		/// <summary>Activation e-mails sent on request (resend_activation_email).</summary>
		public int activationMails;

		/// <summary>Feedback posted from the game's feedback window: user name, type, message.</summary>
		public readonly List<string[]> Feedback = new List<string[]>();

		public bool HasAccount(string name) { lock (gate) return accounts.ContainsKey(name); }

		/// <summary>An account made by the game server: password as its SHA-256 hex (null for a guest), token for token login.</summary>
		public void AddRegistered(string name, string passwordHash, string email, string token)
		{
			lock (gate) accounts[name] = new Account { name = name, hash = passwordHash, email = email, token = token };
		}

		public void Start()
		{
			Listen(listener, Serve);
		}

		public void Stop() => listener.Stop();

		/// <summary>Starts the listener and serves each connection on its own thread until the listener stops.</summary>
		public static void Listen(TcpListener listener, Action<TcpClient> serve)
		{
			listener.Start();
			new Thread(() =>
			{
				try { while (true) { TcpClient c = listener.AcceptTcpClient(); new Thread(() => serve(c)) { IsBackground = true }.Start(); } }
				catch (SocketException) { }
				catch (ObjectDisposedException) { }
			}) { IsBackground = true }.Start();
		}

		void Serve(TcpClient c)
		{
			try
			{
				using (c)
				{
					NetworkStream s = c.GetStream();
					string[] start = ReadLine(s).Split(' ');
					int length = 0;
					string line;
					while ((line = ReadLine(s)).Length > 0)
						if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
					byte[] body = new byte[length];
					for (int n = 0; n < length;) { int r = s.Read(body, n, length - n); if (r <= 0) break; n += r; }
					int status;
					string text;
					lock (gate) text = Handle(start[0], start.Length > 1 ? start[1] : "/", Encoding.UTF8.GetString(body), out status);
					byte[] payload = Encoding.UTF8.GetBytes(text);
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (status == 200 ? "OK" : "Error") + "\r\nContent-Type: " +
						(text.StartsWith("{") ? "application/json" : "text/plain") + "; charset=utf-8\r\nContent-Length: " + payload.Length + "\r\nConnection: close\r\n\r\n");
					s.Write(head, 0, head.Length);
					s.Write(payload, 0, payload.Length);
				}
			}
			catch (Exception e) when (e is IOException || e is FormatException || e is ObjectDisposedException) { }
		}

		static string ReadLine(Stream s)
		{
			StringBuilder sb = new StringBuilder();
			int b;
			while ((b = s.ReadByte()) >= 0 && b != '\n') if (b != '\r') sb.Append((char)b);
			return sb.ToString();
		}

		static Dictionary<string, string> Form(string text)
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int i = pair.IndexOf('=');
				d[Uri.UnescapeDataString((i < 0 ? pair : pair.Substring(0, i)).Replace('+', ' '))] = i < 0 ? "" : Uri.UnescapeDataString(pair.Substring(i + 1).Replace('+', ' '));
			}
			return d;
		}

		JsonObject GameServer() => new JsonObject { ["smartfoxServer"] = gameServerHost, ["blueboxServer"] = gameServerHost };

		JsonObject Session(Account a)
		{
			a.token = a.token ?? Guid.NewGuid().ToString("N");
			JsonObject o = new JsonObject
			{
				["game_auth_token"] = a.game = Guid.NewGuid().ToString("N"), ["web_auth_token"] = a.token,
				["game_server"] = GameServer(), ["user"] = new JsonObject { ["email"] = a.email },
			};
			if (a.days != null) o["expiry_in_days"] = a.days;
			return o;
		}

		string Handle(string method, string target, string body, out int status)
		{
			int q = target.IndexOf('?');
			string[] p = Array.ConvertAll((q < 0 ? target : target.Substring(0, q)).Trim('/').Split('/'), Uri.UnescapeDataString);
			Dictionary<string, string> form = Form(body);
			string v;
			Account a;
			status = 200;
			switch (p[0])
			{
				case "login" when method == "POST":
					if (!accounts.TryGetValue(form.TryGetValue("screen_name", out v) ? v : "", out a)) { status = 403; return "Invalid username"; }
					if (!form.TryGetValue("password", out v) || !PasswordIs(a, v)) { status = 404; return "Invalid password"; }
					return Session(a).ToJsonString();
				case "game_auth_token" when method == "GET" && p.Length == 3:
					if (!accounts.TryGetValue(p[1], out a)) accounts[p[1]] = a = new Account { name = p[1], token = p[2] };
					if (a.token != p[2]) { status = 404; return "Token expired"; }
					return Session(a).ToJsonString();
				case "available_game_servers" when method == "GET":
					return new JsonObject { ["game_server"] = GameServer() }.ToJsonString();
				case "password_reset" when method == "POST":
					if (!accounts.TryGetValue(form.TryGetValue("screen_name", out v) ? v : "", out a)) { status = 404; return "Game account not found"; }
					if (!form.TryGetValue("email", out v) || !string.Equals(v, a.email, StringComparison.OrdinalIgnoreCase)) { status = 400; return "Email does not match"; }
					return "Password reset e-mail sent";
				case "game_account" when p.Length == 4 && p[2] == "resend_activation_email" && method == "POST":
					if (!accounts.TryGetValue(p[1], out a)) { status = 404; return "Game account not found"; }
					if (string.IsNullOrEmpty(a.email)) { status = 400; return "No parent e-mail"; }
					activationMails++;
					return "Activation e-mail sent";
				case "game_account" when p.Length == 4 && p[2] == "user" && method == "PUT":
					if (!accounts.TryGetValue(p[1], out a)) { status = 404; return "Game account not found"; }
					if (a.token == null || !form.TryGetValue("token", out v) || v != a.token) { status = 401; return "Invalid token"; }
					if (p[3].IndexOf('@') <= 0) { status = 400; return "Invalid e-mail"; }
					a.email = p[3];
					return "Parent e-mail updated";
				case "feedback" when method == "POST":
					Feedback.Add(new[] { form.TryGetValue("userName", out v) ? v : "", form.TryGetValue("type", out v) ? v : "", form.TryGetValue("message", out v) ? v : "" });
					Console.WriteLine("Feedback: from " + Feedback[^1][0] + ", type " + Feedback[^1][1] + ": " + Feedback[^1][2]);
					return "Feedback received";
				case "developer_login" when method == "POST":
					if (!accounts.TryGetValue(form.TryGetValue("username", out v) ? v : "", out a) || !form.TryGetValue("password", out v) || v != Sha1(a.password)) { status = 401; return "Invalid developer login"; }
					return Guid.NewGuid().ToString("N");
			}
			status = 404;
			return "Not found";
		}

		static bool PasswordIs(Account a, string v) => v != null && (a.hash != null ? Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(v))).ToLowerInvariant() == a.hash : v == a.password);

		/// <summary>The game server's login check: true for the last game auth token handed to the account or its password; null for a
		/// name it holds no account of.</summary>
		public bool? CheckLogin(string name, string pass)
		{
			lock (gate) return accounts.TryGetValue(name ?? "", out Account a) ? pass != null && pass == a.game || PasswordIs(a, pass) : null;
		}

		static string Sha1(string s) => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();

		public static int Main(string[] args)
		{
			int port;
			int first = args.Length > 0 && !args[0].Contains(':') ? 1 : 0;
			if (!int.TryParse(first == 1 ? args[0] : Environment.GetEnvironmentVariable("WEB_API_PORT") ?? "5080", out port))
			{
				Console.Error.WriteLine("usage: WebApi [port] [name:password[:email[:days]] ...]");
				return 1;
			}
			WebApiServer server = new WebApiServer(port, Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "127.0.0.1");
			for (int i = first; i < args.Length; i++)
			{
				string[] f = args[i].Split(':', 4);
				if (f.Length >= 2) server.AddAccount(f[0], f[1], f.Length > 2 ? f[2] : null, f.Length > 3 ? int.Parse(f[3]) : null);
			}
			server.Start();
			Console.WriteLine("WebApi listening on http://127.0.0.1:" + server.Port + "/");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
