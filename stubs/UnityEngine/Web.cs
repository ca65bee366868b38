// Stand-in for the Unity engine (UnityEngine): WWW (real HTTP through HttpClient), WWWForm, AssetBundle (a blank placeholder;
// as in the engine, a bundle from an address cannot be loaded again until the one loaded from it is unloaded).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// The request runs at once; its answer shows at the start of the next frame, which waits for it (so runs repeat).
	public class WWW
	{
		static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static readonly Dictionary<string, byte[]> _cache = new Dictionary<string, byte[]>();
		static readonly List<WWW> _pending = new List<WWW>();
		internal static readonly HashSet<string> _loaded = new HashSet<string>();   // addresses whose bundle is loaded
		readonly string _url;
		readonly Task<(byte[], string)> _task;
		readonly string _cacheKey;
		byte[] _bytes;
		string _error;
		AssetBundle _bundle;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form, null) { }

		WWW(string url, WWWForm form, string cacheKey)
		{
			_cacheKey = cacheKey;
			_url = url;
			_task = Fetch(url, form);
			_pending.Add(this);
		}

		WWW(byte[] cached, string url) { _bytes = cached; _url = url; isDone = true; }

		public bool isDone { get; private set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string text { get { return _bytes == null ? "" : Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); } }
		public string error { get { return _error; } }
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || _error != null) return null;
				if (_bundle == null)
				{
					if (!_loaded.Add(_url)) { Debug.LogError("AssetBundle " + _url + " is loaded already"); return null; }
					_bundle = new AssetBundle { _url = _url };
				}
				return _bundle;
			}
		}

		public void Dispose() { _bytes = null; }

		static async Task<(byte[], string)> Fetch(string url, WWWForm form)
		{
			try
			{
				using HttpResponseMessage r = form == null ? await _http.GetAsync(url).ConfigureAwait(false)
					: await _http.PostAsync(url, new FormUrlEncodedContent(form._fields)).ConfigureAwait(false);
				byte[] b = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				return (b, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
			}
			catch (Exception e) { return (new byte[0], e.Message); }
		}

		internal static void Pump()
		{
			foreach (WWW w in _pending)
			{
				(w._bytes, w._error) = w._task.GetAwaiter().GetResult();
				if (w._error == null && w._cacheKey != null) _cache[w._cacheKey] = w._bytes;
				w.isDone = true;
			}
			_pending.Clear();
		}

		internal static void Reset() { _pending.Clear(); _cache.Clear(); _loaded.Clear(); }

		// Downloads once per address and version.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string key = url + "#" + version;
			return _cache.TryGetValue(key, out byte[] b) ? new WWW(b, url) : new WWW(url, null, key);
		}

		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public sealed class AssetBundle : Object
	{
		internal string _url;
		public Object[] LoadAll() { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { WWW._loaded.Remove(_url); }
	}
}
