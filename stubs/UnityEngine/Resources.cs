// Stand-in for the Unity engine (UnityEngine.dll): Resources, TextAsset (prefabs from [PrefabBuilder]s, text from Assets/Resources files, art as placeholders). Not Unity's code; written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] _bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes, string name) { _bytes = bytes ?? new byte[0]; this.name = name; }
		public string text
		{
			get
			{
				int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
			}
		}
		public byte[] bytes { get { return (byte[])_bytes.Clone(); } }
		public override string ToString() { return text; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static readonly string[] TextExt = { ".xml", ".txt", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml" };
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

		internal static void Reset() { _cache.Clear(); }

		// The prefab template registered under a path: built once per Engine.Init, outside the live scene.
		internal static GameObject Template(string path)
		{
			string key = "prefab:" + Engine.NormPath(path);
			if (_cache.TryGetValue(key, out Object o) && o != null) return (GameObject)o;
			GameObject go = Engine.BuildPrefab(path);
			if (go != null) { if (go.name == "New Game Object") go.name = Path.GetFileName(path); _cache[key] = go; }
			return go;
		}

		internal static bool IsTextExt(string ext) { return TextExt.Contains(ext.ToLowerInvariant()); }
		internal static Object Placeholder(Type type, string path)
		{
			string n = Path.GetFileNameWithoutExtension(path.Replace('\\', '/'));
			if (type == typeof(AudioClip)) return new AudioClip { name = n, length = 1f };
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(4, 4) { name = n };
			if (type == typeof(Material)) return new Material(Shader.Find("Unlit/Texture")) { name = n };
			if (type == typeof(Sprite)) return new Sprite { name = n, texture = new Texture2D(4, 4) { name = n } };
			if (type == typeof(Font)) return new Font { name = n };
			if (type == typeof(AnimationClip)) return new AnimationClip { name = n };
			return null;
		}

		// A file under the root whose path matches (case-insensitively) dir/name plus one of the extensions.
		internal static string FindFile(string baseDir, string relPath, IEnumerable<string> exts)
		{
			string full = Path.Combine(baseDir, relPath.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			dir = FindDir(dir);
			if (dir == null) return null;
			foreach (string f in Directory.GetFiles(dir))
			{
				string fn = Path.GetFileName(f);
				if (exts == null ? string.Equals(fn, stem, StringComparison.OrdinalIgnoreCase)
					: exts.Any(e => string.Equals(fn, stem + e, StringComparison.OrdinalIgnoreCase))) return f;
			}
			return null;
		}
		static string FindDir(string dir)
		{
			if (Directory.Exists(dir)) return dir;
			string parent = Path.GetDirectoryName(dir);
			if (parent == null || parent == dir) return null;
			parent = FindDir(parent);
			if (parent == null) return null;
			string leaf = Path.GetFileName(dir);
			return Directory.GetDirectories(parent).FirstOrDefault(d => string.Equals(Path.GetFileName(d), leaf, StringComparison.OrdinalIgnoreCase));
		}

		static string ResourcesDir { get { return Path.Combine(Application.dataPath, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			Type t = systemTypeInstance ?? typeof(Object);
			if (t.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject go = Template(path);
				if (go != null) return go;
			}
			if (t.IsAssignableFrom(typeof(TextAsset)))
			{
				string key = "text:" + Engine.NormPath(path);
				if (_cache.TryGetValue(key, out Object o)) return o;
				string file = FindFile(ResourcesDir, path, TextExt);
				if (file != null) return _cache[key] = new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
			}
			if (t == typeof(Object) && FindFile(ResourcesDir, path, new[] { ".wav", ".mp3", ".ogg" }) != null) t = typeof(AudioClip);
			if (t != typeof(Object))
			{
				string key = t.Name + ":" + Engine.NormPath(path);
				if (_cache.TryGetValue(key, out Object o)) return o;
				// Clips, textures, materials, sprites, fonts and animation clips give a named
				// placeholder for any path, even one with no file, where Unity returns null.
				Object p = Placeholder(t, path);
				if (p != null) return _cache[key] = p;
			}
			return null;
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		/// <summary>
		/// Finishes at once with the asset already set, unlike Unity, which loads over later
		/// frames.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type), isDone = true, progress = 1f }; }

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			var result = new List<Object>();
			string prefix = Engine.NormPath(path);
			if (type.IsAssignableFrom(typeof(GameObject)))
				foreach (string p in Engine.PrefabBuilders.Keys.Where(k => prefix.Length == 0 || k == prefix || k.StartsWith(prefix + "/")).OrderBy(k => k))
				{ GameObject g = Template(p); if (g != null) result.Add(g); }
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string dir = FindDir(Path.Combine(ResourcesDir, path));
				if (dir != null)
					foreach (string f in Directory.GetFiles(dir).Where(f => IsTextExt(Path.GetExtension(f))).OrderBy(f => f))
						result.Add(Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), typeof(TextAsset)));
			}
			return result.Where(o => o != null).ToArray();
		}

		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
		public static T GetBuiltinResource<T>(string path) where T : Object { return (T)Placeholder(typeof(T), path); }
	}
}
