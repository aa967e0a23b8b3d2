// Stand-in for the Unity engine (UnityEngine.dll): the host API (Engine, builders), SceneManager, AsyncOperation. Not Unity's code; written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// ---- stand-in host API (not Unity's): used by the start, the tests and the scene/prefab builders ----

	/// <summary>Marks a static void method (no arguments) that creates the GameObjects of a scene.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class SceneBuilderAttribute : Attribute
	{
		public string Scene { get; }
		public SceneBuilderAttribute(string scene) { Scene = scene; }
	}

	/// <summary>Marks a static method returning GameObject that builds the prefab loaded under a path
	/// (Resources path or asset bundle path, without extension; case-insensitive).</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class PrefabBuilderAttribute : Attribute
	{
		public string Path { get; }
		public PrefabBuilderAttribute(string path) { Path = path; }
	}

	/// <summary>Stand-in host API: sets up the engine, runs frames, loads scenes.</summary>
	public static class Engine
	{
		internal static readonly Dictionary<string, MethodInfo> SceneBuilders = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
		internal static readonly Dictionary<string, MethodInfo> PrefabBuilders = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Receives every Debug.Log line (warnings and errors carry a prefix). Set to null to silence.</summary>
		public static Action<string> Log = s => Console.Out.WriteLine(s);
		/// <summary>Number of errors and exceptions logged since Init.</summary>
		public static int ErrorCount { get; internal set; }
		public static bool QuitRequested { get; internal set; }
		/// <summary>Seconds each frame advances the clock (1/30 by default).</summary>
		public static float FrameSeconds { get; set; } = 1f / 30f;
		public static string CheckoutRoot { get; private set; } = Directory.GetCurrentDirectory();

		public static void Init(string checkoutRoot, string persistentDataPath, params Assembly[] gameAssemblies)
		{
			CheckoutRoot = Path.GetFullPath(checkoutRoot);
			Application._dataPath = Path.Combine(CheckoutRoot, "Assets").Replace('\\', '/');
			Application._persistentDataPath = Path.GetFullPath(persistentDataPath).Replace('\\', '/');
			Directory.CreateDirectory(Application._persistentDataPath);
			Runtime.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			SceneManager.Reset();
			Random.InitState(0);
			QuitRequested = false;
			ErrorCount = 0;
			SceneBuilders.Clear();
			PrefabBuilders.Clear();
			foreach (Assembly asm in gameAssemblies ?? new Assembly[0]) Scan(asm);
		}

		static void Scan(Assembly asm)
		{
			Type[] types;
			try { types = asm.GetTypes(); }
			catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
			foreach (Type t in types)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					foreach (SceneBuilderAttribute a in m.GetCustomAttributes<SceneBuilderAttribute>()) SceneBuilders[a.Scene] = m;
					foreach (PrefabBuilderAttribute a in m.GetCustomAttributes<PrefabBuilderAttribute>()) PrefabBuilders[NormPath(a.Path)] = m;
				}
		}

		internal static string NormPath(string p)
		{
			p = p.Replace('\\', '/').Trim('/');
			string ext = Path.GetExtension(p);
			if (ext.Length > 0 && ext.Length <= 8 && !ext.Contains(" ")) p = p.Substring(0, p.Length - ext.Length);
			return p.ToLowerInvariant();
		}

		public static bool HasScene(string name) { return SceneBuilders.ContainsKey(name); }
		public static IEnumerable<string> SceneNames { get { return SceneBuilders.Keys.ToList(); } }

		/// <summary>One frame: clock, pending scene load, Start, (Fixed)Update, invokes and coroutines, animations,
		/// LateUpdate, end-of-frame coroutines, destroy queue, input reset.</summary>
		public static void Frame() { Runtime.Frame(); }
		public static void Run(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Runtime.Frame(); }
		/// <summary>Scene roots (DontDestroyOnLoad ones included), in creation order.</summary>
		public static IEnumerable<GameObject> Roots { get { return Runtime.Roots(); } }
		public static void LoadScene(string name) { SceneManager.LoadScene(name); }
		/// <summary>Unity's Script Execution Order project setting: behaviours of lower order get Awake (on scene
		/// load), Start, Update and LateUpdate first; the default is 0 (or [DefaultExecutionOrder]).</summary>
		public static void SetExecutionOrder(Type behaviour, int order) { lock (Runtime.ExecutionOrder) Runtime.ExecutionOrder[behaviour] = order; }

		/// <summary>Builds (once) and returns the template registered for a prefab path, or null.</summary>
		internal static GameObject BuildPrefab(string path)
		{
			if (!PrefabBuilders.TryGetValue(NormPath(path), out MethodInfo m)) return null;
			Runtime.AssetScope++;
			try { return m.Invoke(null, null) as GameObject; }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			finally { Runtime.AssetScope--; }
		}
		internal static bool HasPrefab(string path) { return PrefabBuilders.ContainsKey(NormPath(path)); }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get { return !string.IsNullOrEmpty(name); } }
		public bool IsValid() { return isLoaded; }
		public GameObject[] GetRootGameObjects() { return Runtime.Roots().Where(g => !g._dontDestroy).ToArray(); }
	}

	public static class SceneManager
	{
		static string _pending;
		static AsyncOperation _pendingOp;
		static Scene _active;

		internal static void Reset() { _pending = null; _pendingOp = null; _active = new Scene(); }
		public static Scene GetActiveScene() { return _active; }
		public static int sceneCount { get { return 1; } }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, null); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			return Queue(sceneName, op) ? op : null;
		}

		static bool Queue(string name, AsyncOperation op)
		{
			if (!Engine.SceneBuilders.ContainsKey(name ?? ""))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings (no [SceneBuilder] registered).");
				return false;
			}
			_pending = name; _pendingOp = op;
			return true;
		}

		// Runs at the start of the next frame, as Unity loads a scene at the end of the frame it was asked in.
		internal static void ProcessPending()
		{
			if (_pending == null) return;
			string name = _pending; AsyncOperation op = _pendingOp;
			_pending = null; _pendingOp = null;
			if (op != null && !op.allowSceneActivation) { _pending = name; _pendingOp = op; op.progress = 0.9f; return; }
			foreach (GameObject root in Runtime.Roots()) if (!root._dontDestroy) Runtime.DestroyNow(root);
			MethodInfo builder = Engine.SceneBuilders[name];
			_active = new Scene { name = name, buildIndex = Engine.SceneBuilders.Keys.ToList().IndexOf(name) };
			Runtime.Defer++;
			try { builder.Invoke(null, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			finally { Runtime.Defer--; }
			Runtime.ActivateScene();
			Time.LevelLoaded();
			if (op != null) { op.progress = 1f; op.isDone = true; }
		}
	}
}

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
