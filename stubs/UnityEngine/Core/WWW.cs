// Engine stand-in: WWW and WWWForm reading file:// (and plain paths) and http(s):// for real; done from the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		readonly int m_frame;
		Task<(byte[], string, Dictionary<string, string>)> m_task;
		byte[] m_bytes; string m_error; bool m_loaded; Dictionary<string, string> m_headers = new Dictionary<string, string>();
		AssetBundle m_bundle; Texture2D m_tex;
		public string url { get; }
		public WWW(string url) : this(url, (byte[])null, (Dictionary<string, string>)null) { }
		public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url; m_frame = Time.frameCount;
			if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
				m_task = Fetch(url, postData, headers);
			else
			{
				m_loaded = true;
				try
				{
					string p = url ?? "";
					if (p.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) p = Uri.UnescapeDataString(p.Substring(7));
					if (File.Exists(p)) m_bytes = File.ReadAllBytes(p); else m_error = "Couldn't open file " + p;
				}
				catch (Exception e) { m_error = e.Message; }
			}
		}
		public WWW(string url, byte[] postData, System.Collections.Hashtable headers) : this(url, postData, ToDict(headers)) { }
		static Dictionary<string, string> ToDict(System.Collections.Hashtable h) { var d = new Dictionary<string, string>(); if (h != null) foreach (System.Collections.DictionaryEntry e in h) d[e.Key.ToString()] = e.Value?.ToString(); return d; }
		static async Task<(byte[], string, Dictionary<string, string>)> Fetch(string url, byte[] post, Dictionary<string, string> headers)
		{
			var hd = new Dictionary<string, string>();
			try
			{
				var req = new HttpRequestMessage(post != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (post != null) req.Content = new ByteArrayContent(post);
				if (headers != null)
					foreach (var kv in headers)
						if (kv.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) { if (req.Content != null) req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value); }
						else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
				if (post != null && (headers == null || !headers.ContainsKey("Content-Type"))) req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				using var resp = await s_http.SendAsync(req).ConfigureAwait(false);
				foreach (var h in resp.Headers) hd[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
				foreach (var h in resp.Content.Headers) hd[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
				hd["STATUS"] = $"HTTP/1.1 {(int)resp.StatusCode} {resp.ReasonPhrase}";
				var b = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				return (b, resp.IsSuccessStatusCode ? null : $"{(int)resp.StatusCode} {resp.ReasonPhrase}", hd);
			}
			catch (Exception e) { return (new byte[0], e.InnerException?.Message ?? e.Message, hd); }
		}
		bool Ready()
		{
			// Unlike Unity, where isDone never blocks, the first check after the start frame waits
			// on the HTTP task, so that call stalls until the whole response has arrived or
			// failed.
			if (Time.frameCount <= m_frame) return false;
			if (!m_loaded && m_task != null)
			{
				m_task.Wait();
				(m_bytes, m_error, m_headers) = m_task.Result; m_loaded = true;
			}
			return true;
		}
		public bool isDone => Ready();
		public override bool keepWaiting => !isDone;
		/// <summary>
		/// Only 0 or 1 here, unlike Unity, where progress and uploadProgress rise through values in
		/// between while the transfer runs.
		/// </summary>
		public float progress => isDone ? 1 : 0;
		public float uploadProgress => isDone ? 1 : 0;
		public int bytesDownloaded => isDone ? (m_bytes?.Length ?? 0) : 0;
		public string error => isDone ? m_error : null;
		public byte[] bytes => isDone ? (m_bytes ?? new byte[0]) : new byte[0];
		public string text { get { var b = bytes; int o = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(b, o, b.Length - o); } }
		public Dictionary<string, string> responseHeaders => isDone ? m_headers : new Dictionary<string, string>();
		public AssetBundle assetBundle => m_bundle ??= isDone && m_error == null ? new AssetBundle(url, m_bytes) : null;
		public Texture2D texture { get { if (m_tex == null) { m_tex = new Texture2D(2, 2); if (isDone && m_bytes != null) m_tex.LoadImage(m_bytes); } return m_tex; } }
		/// <summary>
		/// Gives the same readable texture as texture, unlike Unity, which makes a texture that
		/// cannot be read back.
		/// </summary>
		public Texture2D textureNonReadable => texture;
		public void LoadImageIntoTexture(Texture2D t) { if (isDone && m_bytes != null) t.LoadImage(m_bytes); }
		/// <summary>
		/// Empty body, so nothing is released or stopped here, unlike Unity, where Dispose aborts
		/// the request and frees it.
		/// </summary>
		public void Dispose() { }
		public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
		/// <summary>
		/// The Encoding argument is ignored and the text is always escaped as UTF-8, unlike Unity,
		/// which escapes with the given encoding.
		/// </summary>
		public static string EscapeURL(string s, Encoding e) => s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+");
		public static string UnEscapeURL(string s) => UnEscapeURL(s, Encoding.UTF8);
		public static string UnEscapeURL(string s, Encoding e) => s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
		/// <summary>
		/// The version, hash and CRC arguments are ignored and nothing is cached, so every call
		/// downloads or reads again, unlike Unity, which uses its cache and checks the CRC.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) => new WWW(url);
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) => new WWW(url);
	}

	public struct Hash128
	{
		readonly string m_s;
		Hash128(string s) { m_s = s; }
		/// <summary>
		/// The text is kept as given and not checked or parsed, unlike Unity, which reads it as hex
		/// into a 128-bit value, so isValid here is true for any non-empty string.
		/// </summary>
		public static Hash128 Parse(string s) => new Hash128(s);
		public bool isValid => !string.IsNullOrEmpty(m_s);
		public override string ToString() => m_s ?? "00000000000000000000000000000000";
	}

	public class WWWForm
	{
		readonly List<(string name, byte[] data, string file, string mime)> m_fields = new List<(string, byte[], string, string)>();
		bool m_multi;
		/// <summary>
		/// The boundary is the same for every form, unlike Unity, where each WWWForm makes a random
		/// one.
		/// </summary>
		readonly string m_boundary = "----EngineFormBoundary7MA4YWxkTrZu0gW";
		public void AddField(string name, string value) => AddField(name, value, Encoding.UTF8);
		public void AddField(string name, string value, Encoding e) => m_fields.Add((name, e.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\""));
		public void AddField(string name, int i) => AddField(name, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		public void AddBinaryData(string name, byte[] data) => AddBinaryData(name, data, null, null);
		public void AddBinaryData(string name, byte[] data, string fileName) => AddBinaryData(name, data, fileName, null);
		public void AddBinaryData(string name, byte[] data, string fileName, string mime) { m_multi = true; m_fields.Add((name, data ?? new byte[0], fileName ?? "file.dat", mime ?? "application/octet-stream")); }
		public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = m_multi ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded" };
		public byte[] data
		{
			get
			{
				var ms = new MemoryStream();
				void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
				if (!m_multi)
				{
					for (int i = 0; i < m_fields.Count; i++) { if (i > 0) W("&"); W(WWW.EscapeURL(m_fields[i].name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_fields[i].data))); }
					return ms.ToArray();
				}
				foreach (var f in m_fields)
				{
					W("--" + m_boundary + "\r\nContent-Type: " + f.mime + "\r\nContent-disposition: form-data; name=\"" + f.name + "\"" + (f.file != null ? "; filename=\"" + f.file + "\"" : "") + "\r\n\r\n");
					ms.Write(f.data, 0, f.data.Length); W("\r\n");
				}
				W("--" + m_boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}
}
