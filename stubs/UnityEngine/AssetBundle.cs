// Stand-in for the Unity engine (UnityEngine.dll): AssetBundle, AssetBundleRequest. Not Unity's code; written from the game's calls.
//
// Bundle file format (this stand-in's own, plain UTF-8 text): one asset path per line, as Unity names bundle assets,
// relative to the checkout root, e.g.
//     Assets/06. Xml/xml_Item.xml
//     Assets/Prefabs/UI/Popup_Shop.prefab
// Blank lines and lines starting with '#' are skipped. The first asset is the bundle's mainAsset.
// LoadAsset(name) accepts the full path, the path without extension, or the file name (with or without extension),
// case-insensitively, and resolves it as:
//   - a [PrefabBuilder] registered under the path (tried with and without "Assets/" / "Assets/Resources/" and
//     the extension) -> that prefab's template GameObject;
//   - else a file under the checkout root: text extensions (.xml .txt .bytes .json ...) -> TextAsset;
//     audio (.wav .mp3 .ogg) -> AudioClip placeholder; images (.png .jpg ...) -> Texture2D (its bytes if the file
//     exists); .mat -> Material placeholder (placeholders need no file).
// Names the bundle does not list give null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		public Object[] allAssets { get { return asset != null ? new[] { asset } : new Object[0]; } }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public sealed class AssetBundle : Object
	{
		static readonly string[] AudioExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
		static readonly string[] ImageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp" };
		readonly List<string> _paths = new List<string>();
		readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		bool _unloaded;

		AssetBundle() { }

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			if (binary == null) return null;
			string text = Encoding.UTF8.GetString(binary).TrimStart('\uFEFF');
			if (text.IndexOf('\0') >= 0) { Debug.LogError("AssetBundle: data is not a stand-in bundle (text list of asset paths)"); return null; }
			var b = new AssetBundle();
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length > 0 && !line.StartsWith("#")) b._paths.Add(line.Replace('\\', '/'));
			}
			return b;
		}
		public static AssetBundle LoadFromFile(string path) { return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null; }
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path), isDone = true, progress = 1f }; }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary), isDone = true, progress = 1f }; }

		public Object mainAsset { get { return _paths.Count > 0 ? LoadAsset(_paths[0]) : null; } }
		public string[] GetAllAssetNames() { return _paths.Select(p => p.ToLowerInvariant()).ToArray(); }
		public bool Contains(string name) { return Find(name) != null; }

		string Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			name = name.Replace('\\', '/');
			foreach (Func<string, string> key in new Func<string, string>[] { p => p, StripExt, Path.GetFileName, p => Path.GetFileNameWithoutExtension(p) })
				foreach (string p in _paths) if (string.Equals(key(p), name, StringComparison.OrdinalIgnoreCase)) return p;
			return null;
		}
		static string StripExt(string p) { string e = Path.GetExtension(p); return e.Length > 0 ? p.Substring(0, p.Length - e.Length) : p; }

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type)
		{
			if (_unloaded) { Debug.LogError("AssetBundle was unloaded"); return null; }
			string path = Find(name);
			if (path == null) return null;
			if (!_loaded.TryGetValue(path, out Object o)) _loaded[path] = o = Resolve(path);
			return o != null && (type == null || type.IsInstanceOfType(o)) ? o : null;
		}
		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { asset = LoadAsset(name, type), isDone = true, progress = 1f }; }
		public Object[] LoadAllAssets() { return _paths.Select(p => LoadAsset(p)).Where(o => o != null).ToArray(); }
		public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets().OfType<T>().ToArray(); }

		public void Unload(bool unloadAllLoadedObjects)
		{
			_unloaded = true;
			if (unloadAllLoadedObjects) foreach (Object o in _loaded.Values) if (o != null) o._destroyed = true;
			_loaded.Clear();
		}

		static Object Resolve(string path)
		{
			string noAssets = path.StartsWith("Assets/", StringComparison.OrdinalIgnoreCase) ? path.Substring(7) : path;
			string noRes = noAssets.StartsWith("Resources/", StringComparison.OrdinalIgnoreCase) ? noAssets.Substring(10) : noAssets;
			foreach (string p in new[] { path, noAssets, noRes })
				if (Engine.HasPrefab(p)) return Resources.Template(p);
			string ext = Path.GetExtension(path).ToLowerInvariant();
			string file = Resources.FindFile(Engine.CheckoutRoot, path, null);
			string n = Path.GetFileNameWithoutExtension(path);
			if (Resources.IsTextExt(ext)) return file != null ? new TextAsset(File.ReadAllBytes(file), n) : null;
			if (AudioExt.Contains(ext)) return Resources.Placeholder(typeof(AudioClip), path);
			if (ImageExt.Contains(ext))
			{
				var t = (Texture2D)Resources.Placeholder(typeof(Texture2D), path);
				if (file != null) t.LoadImage(File.ReadAllBytes(file));
				return t;
			}
			if (ext == ".mat") return Resources.Placeholder(typeof(Material), path);
			if (ext == ".prefab") Debug.LogWarning("AssetBundle: no [PrefabBuilder] for " + path);
			return null;
		}
	}
}
