// Stand-in for UnityEngine.WWW and WWWForm: real HTTP requests (HttpClient), polled through isDone; a pending request
// registers in EngineLoop.Waiters so the frame loop waits for it in real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly CancellationTokenSource m_cts = new CancellationTokenSource();
		volatile bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;
		Dictionary<string, string> m_headers = new Dictionary<string, string>();
		readonly Func<bool> m_waiter;

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }
		public WWW(string url, WWWForm form) : this(url, form != null ? form.data : null, form != null ? form.headers : null) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDict(headers)) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			m_waiter = () => { if (!m_done) return true; EngineLoop.Waiters.Remove(m_waiter); return false; };
			EngineLoop.Waiters.Add(m_waiter);
			Task.Run(() => Send(url, postData, headers));
		}

		static Dictionary<string, string> ToDict(Hashtable h)
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			if (h != null) foreach (DictionaryEntry e in h) d[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
			return d;
		}

		async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				string contentType = "application/x-www-form-urlencoded";
				if (headers != null)
					foreach (KeyValuePair<string, string> kv in headers)
						if (kv.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = kv.Value;
						else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				using (HttpResponseMessage resp = await s_http.SendAsync(req, m_cts.Token))
				{
					m_bytes = await resp.Content.ReadAsByteArrayAsync();
					Dictionary<string, string> h = new Dictionary<string, string>();
					foreach (KeyValuePair<string, IEnumerable<string>> kv in resp.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> kv in resp.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					h["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
					m_headers = h;
					if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (OperationCanceledException) { m_error = m_cts.IsCancellationRequested ? "Aborted" : "Request timeout"; }
			catch (Exception e) { m_error = (e.InnerException ?? e).Message; }
			finally { m_done = true; }
		}

		public string url { get; private set; }
		public bool isDone { get { return m_done; } }
		/// <summary>
		/// Only 0 or 1 here, unlike Unity, which reports partial download progress.
		/// </summary>
		public float progress { get { return m_done ? 1f : 0f; } }
		public float uploadProgress { get { return m_done ? 1f : 0f; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public int bytesDownloaded { get { return bytes.Length; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public Dictionary<string, string> responseHeaders { get { return m_done ? m_headers : new Dictionary<string, string>(); } }
		/// <summary>
		/// Gives a new blank 2x2 texture named by the URL and never decodes the downloaded bytes,
		/// unlike Unity, which builds the texture from the image data.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2) { name = url }; } }
		public AudioClip audioClip { get { return new AudioClip { name = url }; } }
		/// <summary>
		/// Empty in this stub; Unity loads the downloaded image into tex.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D tex) { }
		public void Dispose() { if (!m_done) m_cts.Cancel(); EngineLoop.Waiters.Remove(m_waiter); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		/// <summary>
		/// The encoding argument is ignored and the value is always sent as UTF-8, unlike Unity,
		/// which encodes it with e.
		/// </summary>
		public void AddField(string fieldName, string value, Encoding e) { AddField(fieldName, value); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", m_fields.ConvertAll(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)))); }
		}
	}
}
