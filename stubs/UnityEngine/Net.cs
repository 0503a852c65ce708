// Stand-in for Unity 4's WWW, WWWForm and AssetBundle: real HTTP requests through System.Net.Http on a background task
// (file:// URLs read the file); an AssetBundle is a plain holder of named assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Each WWW starts its request on a background task when constructed and joins a shared
	/// in-flight list, which the frame loop drains through WaitInFlight. Until the task sets the
	/// done flag, the getters return empty, zero or null values. Unlike Unity, the media and bundle
	/// getters give placeholders or empty holders instead of decoded content.
	/// </summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };
		static readonly List<WWW> s_inFlight = new List<WWW>();
		// when true (the default), each frame first waits for the requests in flight, so a request ends in the frame after it starts
		public static bool completeBeforeNextFrame = true;

		readonly string m_url;
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		Task m_task;
		volatile bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;
		string m_text;
		Dictionary<string, string> m_headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		AssetBundle m_bundle;
		Texture2D m_texture;

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, ToDict(headers)) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url;
			lock (s_inFlight) s_inFlight.Add(this);
			m_task = Task.Run(() => Run(url, postData, headers));
		}

		static Dictionary<string, string> ToDict(Hashtable h)
		{
			if (h == null) return null;
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (DictionaryEntry e in h) d[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
			return d;
		}

		async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					m_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
					return;
				}
				using (HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					string contentType = "application/x-www-form-urlencoded";
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
							else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					if (postData != null)
					{
						req.Content = new ByteArrayContent(postData);
						req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					}
					using (HttpResponseMessage resp = await s_client.SendAsync(req, m_cancel.Token).ConfigureAwait(false))
					{
						m_bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						Dictionary<string, string> hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						hs["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						m_headers = hs;
						if (!resp.IsSuccessStatusCode) m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				while (e.InnerException != null) e = e.InnerException;
				m_error = e is OperationCanceledException ? "aborted" : e.Message;
			}
			finally
			{
				m_done = true;
			}
		}

		// waits for the requests in flight (called by the frame loop)
		internal static void WaitInFlight()
		{
			WWW[] all;
			lock (s_inFlight) { all = s_inFlight.ToArray(); s_inFlight.Clear(); }
			if (!completeBeforeNextFrame) { lock (s_inFlight) foreach (WWW w in all) if (!w.m_done) s_inFlight.Add(w); return; }
			foreach (WWW w in all)
			{
				try { w.m_task.Wait(TimeSpan.FromSeconds(90)); } catch (AggregateException) { }
			}
		}

		public string url { get { return m_url; } }
		public bool isDone { get { return m_done; } }
		/// <summary>
		/// Jumps from 0 to 1 on completion, unlike Unity, which reports fractional progress during
		/// the transfer.
		/// </summary>
		public float progress { get { return m_done ? 1f : 0f; } }
		public float uploadProgress { get { return m_done ? 1f : 0f; } }
		public int bytesDownloaded { get { return m_done ? m_bytes.Length : 0; } }
		public int size { get { return m_done ? m_bytes.Length : 0; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public Dictionary<string, string> responseHeaders { get { return m_done ? m_headers : new Dictionary<string, string>(); } }
		public string text
		{
			get
			{
				if (!m_done) return "";
				if (m_text == null)
				{
					int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
					m_text = Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
				}
				return m_text;
			}
		}
		public string data { get { return text; } }
		public Texture2D texture
		{
			get
			{
				// Gives a blank placeholder named after the URL's file name, unlike Unity, which
				// decodes the downloaded image.
				if (m_texture == null) m_texture = (Texture2D)Resources.Placeholder("Texture2D", Path.GetFileNameWithoutExtension(m_url));
				return m_texture;
			}
		}
		public Texture2D textureNonReadable { get { return texture; } }
		/// <summary>
		/// Empty body: the texture is left unchanged, unlike Unity, which loads the downloaded
		/// image into it.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D tex) { }
		public AudioClip audioClip { get { return (AudioClip)Resources.Placeholder("AudioClip", Path.GetFileNameWithoutExtension(m_url)); } }
		public AudioClip GetAudioClip(bool threeD) { return audioClip; }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return audioClip; }
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_done || m_error != null) return null;
				// The bundle wraps the raw bytes and holds no assets, unlike Unity, which reads
				// the assets stored in the downloaded bundle.
				if (m_bundle == null) m_bundle = new AssetBundle(m_bytes) { name = Path.GetFileNameWithoutExtension(m_url) };
				return m_bundle;
			}
		}

		public void Dispose() { if (!m_done) m_cancel.Cancel(); }

		/// <summary>
		/// The version and crc are ignored and nothing is cached, unlike Unity, which reuses a
		/// cached bundle of the same version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		/// <summary>
		/// The encoding argument is ignored and UTF-8 escaping is always used, unlike Unity, which
		/// escapes with the given encoding.
		/// </summary>
		public static string EscapeURL(string s, Encoding e) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
		public static string UnEscapeURL(string s, Encoding e) { return WebUtility.UrlDecode(s); }
	}

	public class WWWForm
	{
		sealed class Field { public string name; public byte[] value; public string fileName; public string mimeType; }
		readonly List<Field> m_fields = new List<Field>();
		readonly string m_boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");
		bool m_multipart;

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { m_fields.Add(new Field { name = fieldName, value = e.GetBytes(value ?? "") }); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_multipart = true;
			m_fields.Add(new Field { name = fieldName, value = contents ?? new byte[0], fileName = fileName ?? fieldName + ".dat", mimeType = mimeType ?? "application/octet-stream" });
		}

		public Hashtable headers
		{
			get
			{
				Hashtable h = new Hashtable();
				h["Content-Type"] = m_multipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream s = new MemoryStream();
				if (!m_multipart)
				{
					for (int i = 0; i < m_fields.Count; i++)
					{
						string part = (i > 0 ? "&" : "") + WebUtility.UrlEncode(m_fields[i].name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(m_fields[i].value));
						byte[] b = Encoding.ASCII.GetBytes(part);
						s.Write(b, 0, b.Length);
					}
					return s.ToArray();
				}
				foreach (Field f in m_fields)
				{
					string head = "--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" +
						(f.fileName != null ? "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType : "\r\nContent-Type: text/plain; charset=\"utf-8\"") + "\r\n\r\n";
					byte[] hb = Encoding.UTF8.GetBytes(head);
					s.Write(hb, 0, hb.Length);
					s.Write(f.value, 0, f.value.Length);
					s.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + m_boundary + "--\r\n");
				s.Write(end, 0, end.Length);
				return s.ToArray();
			}
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
		public Object[] allAssets { get { return m_asset == null ? new Object[0] : new Object[] { m_asset }; } }
	}

	// A plain holder: the downloaded bytes and the assets added to it by name (a downloaded bundle holds none).
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		readonly byte[] m_bytes;

		public AssetBundle() : this(new byte[0]) { }
		internal AssetBundle(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle(binary); }
		public static AssetBundle CreateFromFile(string path) { return File.Exists(path) ? new AssetBundle(File.ReadAllBytes(path)) : null; }

		public byte[] bytes { get { return m_bytes; } }
		public Object mainAsset { get; set; }
		public void Add(string name, Object asset) { m_assets[name] = asset; }
		public bool Contains(string name) { return name != null && m_assets.ContainsKey(name); }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type)
		{
			Object o;
			return name != null && m_assets.TryGetValue(name, out o) && o && (type == null || type.IsInstanceOfType(o)) ? o : null;
		}
		public T Load<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest { m_asset = Load(name, type), m_done = true }; }
		public Object[] LoadAll() { return LoadAll(typeof(Object)); }
		public Object[] LoadAll(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (Object o in m_assets.Values) if (o && type.IsInstanceOfType(o)) l.Add(o);
			return l.ToArray();
		}
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in m_assets.Values) if (o) Object.DestroyNow(o);
			m_assets.Clear();
			mainAsset = null;
		}
	}
}
