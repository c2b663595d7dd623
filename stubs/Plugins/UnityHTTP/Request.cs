// Replacement for UnityHTTP's HTTP.Request/Response: real HTTP through HttpClient (file:// read from disk);
// the request runs in the background and callers poll isDone from the engine's frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	public class Response
	{
		public int status;
		public byte[] bytes;
		public string Text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
	}

	public class Request
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public string uri;
		public string method = "GET";
		public byte[] bytes;
		public Response response;
		public Exception exception;
		readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		Task task;

		public Request(string uri) { this.uri = uri; }
		public Request(string uri, byte[] bytes) { this.uri = uri; this.bytes = bytes; }
		public Request(string uri, WWWForm form)
		{
			this.uri = uri;
			bytes = form.data;
			foreach (KeyValuePair<string, string> h in form.headers) AddHeader(h.Key, h.Value);
		}

		// Frames take no real time here, so a poll waits for the answer (HttpClient's timeout bounds it).
		public bool isDone => task != null && task.Wait(Timeout.Infinite);

		public void AddHeader(string name, string value) { headers.Add(new KeyValuePair<string, string>(name, value)); }

		public Request Send(string method)
		{
			this.method = method;
			task = Task.Run(Run);
			return this;
		}

		async Task Run()
		{
			try
			{
				Uri u = new Uri(uri);
				if (u.IsFile)
				{
					byte[] b = File.Exists(u.LocalPath) ? File.ReadAllBytes(u.LocalPath) : null;
					response = new Response { status = b == null ? 404 : 200, bytes = b ?? new byte[0] };
					return;
				}
				using (HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), u))
				{
					if (bytes != null) msg.Content = new ByteArrayContent(bytes);
					foreach (KeyValuePair<string, string> h in headers)
						if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
						{
							msg.Content.Headers.Remove(h.Key);
							msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					using (HttpResponseMessage r = await client.SendAsync(msg).ConfigureAwait(false))
						response = new Response { status = (int)r.StatusCode, bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false) };
				}
			}
			catch (Exception e) { exception = e; }
		}
	}
}
