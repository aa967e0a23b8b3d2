// Stand-in for the Unity engine (UnityEngine.dll): Time, Debug, Application, Screen, PlayerPrefs. Not Unity's code; written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	// A fixed step per frame (Engine.FrameSeconds), so runs repeat exactly.
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Grows by the fixed step each frame, like the other clocks here, unlike Unity, which
		/// reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - _levelLoadTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// fixedTime and smoothDeltaTime mirror time and deltaTime here; Unity tracks the time of
		/// the last fixed step and a smoothed average.
		/// </summary>
		public static float fixedTime { get { return time; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		static float _levelLoadTime;

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = _levelLoadTime = 0f;
			frameCount = 0; timeScale = 1f;
		}
		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = Engine.FrameSeconds;
			deltaTime = unscaledDeltaTime * timeScale;
			time += deltaTime;
			unscaledTime += unscaledDeltaTime;
			realtimeSinceStartup += unscaledDeltaTime;
		}
		internal static void LevelLoaded() { _levelLoadTime = time; }
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		/// <summary>
		/// Always true here; Unity reports whether the player is a development build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		static void Write(string s) { Engine.Log?.Invoke(s); }
		public static void Log(object message) { Write(Str(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: " + Str(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		/// <summary>
		/// Also counts errors in Engine.ErrorCount, which Unity's Debug does not do.
		/// </summary>
		public static void LogError(object message) { Engine.ErrorCount++; Write("Error: " + Str(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception)
		{
			Engine.ErrorCount++;
			// the engine's own reflection frames say nothing about the game: left out
			Write("Exception: " + string.Join("\n", exception.ToString().Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" UnityEngine.Messages.")).Select(l => l.TrimEnd('\r'))));
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + Str(message)); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, Unknown = 42 }

	public static class Application
	{
		internal static string _dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/');
		internal static string _persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), ".gamedata").Replace('\\', '/');
		public static string dataPath { get { return _dataPath; } }
		public static string persistentDataPath { get { return _persistentDataPath; } }
		public static string temporaryCachePath { get { return _persistentDataPath + "/cache"; } }
		public static string streamingAssetsPath { get { return _dataPath + "/StreamingAssets"; } }
		/// <summary>
		/// platform, isEditor, isMobilePlatform and systemLanguage are fixed here whatever machine
		/// runs the code; Unity reports the real device.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get { return "1.0"; } }
		public static string identifier { get { return "com.game.standin"; } }
		public static string bundleIdentifier { get { return identifier; } }
		public static string productName { get { return "Game"; } }
		public static string unityVersion { get { return "5.6.0f3"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Korean; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		/// <summary>
		/// Only raises a flag for the engine loop; Unity shuts the player down.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
		// Logs the URL; as on a device the app then loses focus for a frame and gets it back (OnApplicationPause/Focus).
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); Runtime.FocusBounce = 1; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class Screen
	{
		/// <summary>
		/// Writable here, where Unity's width and height are read-only; SetResolution also applies
		/// at once, while Unity applies it at the end of the frame.
		/// </summary>
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		public static float dpi { get { return 320f; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool fullScreen { get; set; } = true;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	// Kept in <persistentDataPath>/PlayerPrefs.txt, one "type<TAB>key<TAB>value" line each (key and value URI-escaped):
	// read on first use, written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> _prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Reset() { _prefs = null; }
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (_prefs != null) return _prefs;
				_prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
						if (p[0] == "i" && int.TryParse(v, out int i)) _prefs[k] = i;
						else if (p[0] == "f" && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f)) _prefs[k] = f;
						else if (p[0] == "s") _prefs[k] = v;
					}
				return _prefs;
			}
		}
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, Prefs.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
				Uri.EscapeDataString(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())));
		}
		static void Set(string key, object v) { Prefs[key] = v; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
	}
}
