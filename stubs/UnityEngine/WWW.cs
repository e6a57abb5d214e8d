// Stand-in for Unity 4.x WWW, WWWForm, AssetBundle(CreateRequest) and Caching: no network; file:// URLs are read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		private readonly StringBuilder m_data = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (m_data.Length > 0) m_data.Append('&');
			m_data.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}
	}

	/// <summary>
	/// A download. There is no network in the stand-in: a file:// URL is answered with the local file;
	/// anything else ends with error "not reachable". The answer is there at once.
	/// </summary>
	public sealed class WWW
	{
		private readonly byte[] m_bytes;
		private readonly string m_error;
		private AssetBundle m_assetBundle;

		public WWW(string url)
		{
			this.url = url;
			byte[] bytes = null;
			if (url.StartsWith("file://") && File.Exists(url.Substring(7))) bytes = File.ReadAllBytes(url.Substring(7));
			if (bytes == null) m_error = "not reachable";
			m_bytes = bytes ?? new byte[0];
		}

		/// <summary>A POST: answered like a GET of the same URL.</summary>
		public WWW(string url, WWWForm form) : this(url) { }

		/// <summary>Downloads (or takes from the cache) and records url at version as cached.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			WWW www = new WWW(url);
			if (www.error == null) Caching.Add(url, version);
			return www;
		}

		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get { return m_error; } }

		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}

		/// <summary>The downloaded bytes as an AssetBundle named after the file (null after an error).</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (m_error != null) return null;
				if (m_assetBundle == null)
				{
					string file = url.Substring(url.LastIndexOf('/') + 1);
					int dot = file.LastIndexOf('.');
					m_assetBundle = new AssetBundle(dot > 0 ? file.Substring(0, dot) : file, m_bytes);
				}
				return m_assetBundle;
			}
		}
	}

	/// <summary>
	/// A bundle of blank assets. Stand-in format: the bytes, read as UTF-8 text, list the asset names one per line;
	/// the first is the main asset (with no names, the main asset is named after the bundle).
	/// </summary>
	public class AssetBundle : Object
	{
		private readonly List<string> m_names = new List<string>();
		private readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

		internal AssetBundle(string name, byte[] bytes)
		{
			this.name = name;
			string text = Encoding.UTF8.GetString(bytes);
			if (text.IndexOf('\0') >= 0) return;
			foreach (string line in text.Split('\n'))
			{
				string n = line.Trim().TrimStart('\uFEFF');
				if (n.Length > 0) m_names.Add(n);
			}
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest(new AssetBundle("", binary));
			// The request is completed before it is returned; Unity finishes loading the bundle
			// over later frames.
			request.Complete();
			return request;
		}

		public Object mainAsset
		{
			get { return Asset(m_names.Count > 0 ? m_names[0] : name, typeof(GameObject)); }
		}

		public bool Contains(string name) { return m_names.Contains(name); }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		public Object Load(string name, Type type)
		{
			return Contains(name) ? Asset(name, type) : null;
		}

		private Object Asset(string assetName, Type type)
		{
			string key = type.FullName + "|" + assetName;
			Object asset;
			if (m_assets.TryGetValue(key, out asset) && asset != null) return asset;
			asset = Resources.Placeholder(assetName, type);
			m_assets[key] = asset;
			return asset;
		}

		/// <summary>Frees the bundle; with true also destroys the assets loaded from it.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Object asset in m_assets.Values) EngineLoop.DestroyNow(asset);
			}
			m_assets.Clear();
			m_destroyed = true;
		}
	}

	public sealed class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; }

		public AssetBundle assetBundle { get; private set; }
	}

	public static class Caching
	{
		private static readonly HashSet<string> s_cached = new HashSet<string>();

		public static bool IsVersionCached(string url, int version)
		{
			lock (s_cached) return s_cached.Contains(version + "|" + url);
		}

		public static bool CleanCache()
		{
			lock (s_cached) s_cached.Clear();
			// This always returns true; Unity returns false while the cache is in use.
			return true;
		}

		internal static void Add(string url, int version)
		{
			lock (s_cached) s_cached.Add(version + "|" + url);
		}
	}
}
