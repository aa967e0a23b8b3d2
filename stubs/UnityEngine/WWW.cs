// Stand-in for the Unity engine (UnityEngine.dll): WWW (file:// and plain paths read from disk, http(s):// through HttpClient) and WWWForm. Not Unity's code; written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
		readonly List<(string name, byte[] data, string file, string mime)> _files = new List<(string, byte[], string, string)>();
		readonly string _boundary = "----standin" + Guid.NewGuid().ToString("N").Substring(0, 16);

		public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { _files.Add((fieldName, contents ?? new byte[0], fileName, mimeType)); }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", _files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + _boundary + "\"" } }; }
		}
		public byte[] data
		{
			get
			{
				if (_files.Count == 0)
					return Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
				var ms = new MemoryStream();
				void W(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
				foreach (var f in _fields) W("--" + _boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n" + f.Value + "\r\n");
				foreach (var f in _files)
				{
					W("--" + _boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.file + "\"\r\nContent-Type: " + f.mime + "\r\n\r\n");
					ms.Write(f.data, 0, f.data.Length); W("\r\n");
				}
				W("--" + _boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}

	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task _task;
		byte[] _bytes = new byte[0];
		string _error;
		bool _done;
		AssetBundle _bundle;
		Texture2D _texture;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url ?? "";
			if (this.url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || this.url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				_task = Fetch(this.url, postData, headers);
			else ReadFile(this.url);
		}

		/// <summary>
		/// A local file is read whole in the constructor, so this stub's request is already done
		/// when first checked; Unity loads local files asynchronously.
		/// </summary>
		void ReadFile(string u)
		{
			string path = u.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(u.Substring(7)) : u;
			if (path.StartsWith("/") && path.Length > 2 && path[2] == ':') path = path.Substring(1);   // file:///C:/...
			string full = Path.IsPathRooted(path) ? path : Path.GetFullPath(path);
			if (!File.Exists(full) && !Path.IsPathRooted(path)) full = Path.GetFullPath(Path.Combine(Engine.CheckoutRoot, path));
			try { _bytes = File.ReadAllBytes(full); }
			catch (Exception) { _error = "Couldn't open file " + path; }
			_done = true;
		}

		async Task Fetch(string u, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, u);
				string contentType = "application/x-www-form-urlencoded";
				if (headers != null)
					foreach (var h in headers)
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
						else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				using (HttpResponseMessage resp = await _http.SendAsync(req).ConfigureAwait(false))
				{
					byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					var rh = new Dictionary<string, string> { { "STATUS", "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase } };
					foreach (var h in resp.Headers.Concat(resp.Content.Headers)) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					lock (this)
					{
						_bytes = body;
						responseHeaders = rh;
						if (!resp.IsSuccessStatusCode) _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
			}
			catch (Exception e) { lock (this) _error = e is TaskCanceledException ? "Request timeout" : (e.InnerException ?? e).Message; }
			finally { lock (this) _done = true; }
		}

		public string url { get; }
		// The first look at a web request waits for its answer (a loopback server answers well within a frame), so runs repeat exactly.
		public bool isDone { get { _task?.Wait(); lock (this) return _done; } }
		public override bool keepWaiting { get { return !isDone; } }
		public float progress { get { return isDone ? 1f : 0.5f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }
		public int bytesDownloaded { get { return bytes.Length; } }
		public string error { get { lock (this) return _done ? _error : null; } }
		public byte[] bytes { get { lock (this) return _done ? _bytes : new byte[0]; } }
		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || error != null) return null;
				return _bundle ?? (_bundle = AssetBundle.LoadFromMemory(bytes));
			}
		}
		public Texture2D texture
		{
			get
			{
				if (_texture != null) return _texture;
				_texture = new Texture2D(2, 2) { name = url.Substring(url.LastIndexOf('/') + 1) };	// named after the file (Unity leaves it empty) so the text screen tells textures apart
				if (isDone && error == null) _texture.LoadImage(bytes);
				return _texture;
			}
		}
		/// <summary>
		/// This stub returns the same texture as texture, which can be read; Unity's
		/// textureNonReadable gives a texture that cannot be read.
		/// </summary>
		public Texture2D textureNonReadable { get { return texture; } }
		public void LoadImageIntoTexture(Texture2D tex) { if (isDone && error == null) tex.LoadImage(bytes); }
		/// <summary>
		/// Dispose does nothing in this stub; Unity's WWW disposes the request behind it and aborts
		/// a download still in progress.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace("+", " ")); }
	}
}
