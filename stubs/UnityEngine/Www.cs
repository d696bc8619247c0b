// Stand-in for the Unity engine API (UnityEngine): WWW and WWWForm over real HTTP (System.Net.Http). Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
		internal readonly List<(string Name, byte[] Data, string FileName, string MimeType)> Files = new List<(string, byte[], string, string)>();
		readonly string boundary = "form-" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) => Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) =>
			Files.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		public Hashtable headers => new Hashtable
		{
			["Content-Type"] = Files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=" + boundary
		};
		public byte[] data
		{
			get
			{
				if (Files.Count == 0)
				{
					var parts = Fields.ConvertAll(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value));
					return Encoding.ASCII.GetBytes(string.Join("&", parts));
				}
				var ms = new MemoryStream();
				void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
				foreach (var f in Fields)
					W("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + f.Value + "\r\n");
				foreach (var f in Files)
				{
					W("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Name + "\"; filename=\"" + f.FileName + "\"\r\nContent-Type: " + f.MimeType + "\r\n\r\n");
					ms.Write(f.Data, 0, f.Data.Length);
					W("\r\n");
				}
				W("--" + boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] body = new byte[0];
		string bodyText;

		public string url { get; }
		public string error { get; private set; }
		public string text => bodyText ??= new StreamReader(new MemoryStream(body), Encoding.UTF8).ReadToEnd();
		public string data => text;

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			HttpRequestMessage req;
			try
			{
				req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (DictionaryEntry h in headers)
					{
						string k = h.Key.ToString(), v = h.Value?.ToString() ?? "";
						if (req.Content != null && k.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						{
							req.Content.Headers.Remove(k);
							req.Content.Headers.TryAddWithoutValidation(k, v);
						}
						else if (!k.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
							req.Headers.TryAddWithoutValidation(k, v);
					}
			}
			catch (Exception e)
			{
				error = e.Message;
				task = Task.CompletedTask;
				return;
			}
			task = Send(req);
		}

		async Task Send(HttpRequestMessage req)
		{
			try
			{
				using (req)
				using (var resp = await client.SendAsync(req).ConfigureAwait(false))
				{
					body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!resp.IsSuccessStatusCode)
					{
						string reason = string.IsNullOrEmpty(resp.ReasonPhrase) ? Regex.Replace(resp.StatusCode.ToString(), "(?<=[a-z])(?=[A-Z])", " ") : resp.ReasonPhrase;
						error = (int)resp.StatusCode + " " + reason;
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		// Blocks until the request has finished (the engine calls it before resuming a coroutine that yielded this).
		internal void Wait() => task.Wait();
		/// <summary>
		/// Does nothing, so a request already sent runs to its end. The engine's Dispose aborts a
		/// download that is still in progress.
		/// </summary>
		public void Dispose() { }
	}
}
