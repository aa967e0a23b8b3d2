using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests' host of the program: a start (the game's static state reset as a new process would have it, the
/// engine on a data folder, a scene), frames run until what a test waits for has happened (the patch step writes
/// and reads real files, so a fixed number of frames is never enough on a busy machine), the boot to the lobby
/// map, and the player's taps on the objects the scenes build (found by name or path, as the start's commands).
/// </summary>
public static class GameHost
{
	/// <summary>The data folder (persistentDataPath) of the last start.</summary>
	public static string DataPath { get; private set; }

	static string _root;
	public static string CheckoutRoot
	{
		get
		{
			if (_root != null) return _root;
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "src", "Assembly-CSharp.csproj"))) return _root = d.FullName;
			throw new InvalidOperationException("no checkout above " + AppContext.BaseDirectory);
		}
	}

	/// <summary>A new, not yet created, temporary data folder.</summary>
	public static string NewDataDir(string prefix = "gamehost")
	{
		return Path.Combine(Path.GetTempPath(), prefix + "-" + Guid.NewGuid().ToString("N"));
	}

	public static void DeleteDir(string dir)
	{
		try { if (dir != null) Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
	}

	// ---- a start ----

	static List<FieldInfo> _statics;

	/// <summary>The game's static state as a new process has it: every Singleton, MonoSingleton and web client
	/// instance dropped, the scene changer, avatar and quit flags cleared, LoadInfo's once-a-process setup due.</summary>
	public static void ResetGame()
	{
		if (_statics == null)
		{
			List<FieldInfo> fields = new List<FieldInfo>();
			foreach (Type t in typeof(Static).Assembly.GetTypes())
				for (Type b = t.BaseType; b != null; b = b.BaseType)
				{
					if (!b.IsGenericType || b.ContainsGenericParameters) continue;
					Type g = b.GetGenericTypeDefinition();
					if (g == typeof(Singleton<>) || g == typeof(MonoSingleton<>) || g == typeof(SlWebBase<>))
						fields.Add(b.GetField(g == typeof(SlWebBase<>) ? "_inst" : "_instance", BindingFlags.NonPublic | BindingFlags.Static));
				}
			_statics = fields;
		}
		foreach (FieldInfo f in _statics) f.SetValue(null, null);
		typeof(SceneChanger).GetField("_activeCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		typeof(InstanceAvatar).GetField("_isDestroyed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		MonoInstanceObject.ApplicationIsQuitting = false;
		LoadInfo.IsLoaded = false;
		Facebook.FacebookSdk.Invites.Clear();
	}

	/// <summary>Drops one Singleton's or MonoSingleton's instance (the next use makes a new one).</summary>
	public static void ResetSingleton(Type t)
	{
		for (Type b = t.BaseType; b != null; b = b.BaseType)
			if (b.IsGenericType && (b.GetGenericTypeDefinition() == typeof(Singleton<>) || b.GetGenericTypeDefinition() == typeof(MonoSingleton<>)))
			{
				b.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
				return;
			}
	}

	/// <summary>A table of the game's own, read from XML text and added under the name (as the patch step adds one).</summary>
	public static void AddTable(string name, string xml, XmlBaseDoc doc = null)
	{
		doc = doc ?? new XmlBaseDoc();
		doc.LoadXmlFromText(xml);
		Singleton<XmlManager>.Instance.AddXml(name, doc);
	}

	/// <summary>A start of the program: the game's static state reset, the engine on the data folder (a new
	/// temporary one when none is given; the same one again for a later start on that save), then, when a scene
	/// is named, that scene loaded and the frame that builds it run.</summary>
	public static void Start(string scene = null, bool quiet = true, string data = null)
	{
		ResetGame();
		DataPath = data ?? NewDataDir();
		Engine.Init(CheckoutRoot, DataPath, typeof(Static).Assembly);
		Engine.Log = quiet ? null : (Action<string>)(s => Console.WriteLine(s));
		if (scene != null)
		{
			Engine.LoadScene(scene);
			Engine.Frame();
		}
	}

	/// <summary>A start of the program as a device runs it: scene "Intro" on the data folder, its first frames.</summary>
	public static void Boot(string data)
	{
		Start("Intro", true, data);
		Engine.Run(9);
	}

	public static void Frames(int n) { Engine.Run(n); }

	/// <summary>Runs frames until the condition holds (checked before each frame) and returns the frames run.
	/// Past the first 100 frames, a frame that leaves it false gives the machine a millisecond for the game's real
	/// file work. Fails after maxFrames frames and at least 10 s (a busy machine's grace), or when the game quits
	/// first, with a message naming what was awaited.</summary>
	public static int RunUntil(Func<bool> condition, int maxFrames = 3000, string what = null)
	{
		return RunUntil(condition, maxFrames, () => what ?? "the condition");
	}

	/// <summary>RunUntil, with the game's state (as state tells it) in the failure's message.</summary>
	public static int RunUntil(Func<bool> condition, int maxFrames, Func<string> state)
	{
		Stopwatch clock = Stopwatch.StartNew();
		int frames = 0;
		while (!condition())
		{
			if ((frames >= maxFrames && clock.ElapsedMilliseconds >= 10000) || Engine.QuitRequested)
				Assert.Fail("waited " + frames + " frames (" + clock.ElapsedMilliseconds + " ms) in vain for " + state()
					+ (Engine.QuitRequested ? " (the game quit)" : "") + "; scene " + Scene + "; shown: " + Shown());
			Engine.Frame();
			frames++;
			if (frames > 100 && !condition()) Thread.Sleep(1);
		}
		return frames;
	}

	/// <summary>Runs frames until the object at the path is active.</summary>
	public static int RunUntil(string path, int maxFrames = 3000)
	{
		return RunUntil(() => Find(path) != null, maxFrames, "an active " + path);
	}

	// ---- the boot ----

	public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
	public static UserInfoManager Info { get { return Singleton<UserInfoManager>.Instance; } }
	public static User Me { get { return Singleton<UserInfoManager>.Instance.MyUser; } }

	/// <summary>From a start to the sign-in: the policy agreed when it shows (a first start), then frames until the
	/// patch step has written and loaded the bundles and "Google Sign In" shows.</summary>
	public static void ToGoogleSignIn()
	{
		RunUntil(() => Find("Toggle Terms") != null || Find("Google Sign In") != null, 3000, "the policy or Google Sign In");
		if (Find("Toggle Terms") != null)
		{
			Click("Toggle Terms");
			Click("Toggle Privacy");
			Click("OK");
		}
		RunUntil("Google Sign In");
	}

	/// <summary>From a start to the lobby map: sign-in, offline login, the map loaded and placed (at least the 150
	/// frames after the tap that the boot takes on an idle machine). The day's reward may be open.</summary>
	public static void ToLobby()
	{
		ToGoogleSignIn();
		Click("Google Sign In");
		OnTheMap(150);
	}

	/// <summary>A start on the data folder to the lobby map; the day's reward closed unless asked not to.</summary>
	public static void StartToLobby(string data, bool closeDaily = true)
	{
		Boot(data);
		ToLobby();
		if (closeDaily) CloseDailyReward();
	}

	/// <summary>Frames until the lobby map has loaded and placed itself (the loading reads bundles in real time),
	/// then more: at least 30, and at least atLeast frames in all.</summary>
	public static void OnTheMap(int atLeast = 0)
	{
		int n = RunUntil(() => Scene == IntroScene.LobbyScene && MapSectorManager.Instance != null && !MapSectorManager.Instance.AllShowMap
			&& Find("loading_panel_15(Clone)") == null, 3000, "the lobby map");
		Engine.Run(Math.Max(30, atLeast - n));
		Assert.Equal(IntroScene.LobbyScene, Scene);
	}

	/// <summary>The lobby map again (as after a scene change), with the player's data as it is now.</summary>
	public static void ReloadLobby()
	{
		Engine.LoadScene(IntroScene.LobbyScene);
		Engine.Run(5);
		OnTheMap();
	}

	/// <summary>Closes the day's reward (shown on the first lobby of a day; its Close shows once granted).</summary>
	public static void CloseDailyReward()
	{
		GameObject daily = Find("07. Daily Reward(Clone)");
		if (daily == null) return;
		GameObject close = daily.transform.Find("Close").gameObject;
		RunUntil(() => close.activeInHierarchy, 600, "the daily reward's Close");
		Click(close);
		Assert.Null(Find("07. Daily Reward(Clone)"));
	}

	// ---- finding and tapping ----

	/// <summary>The active object at a path: a name alone is the first active object so named (depth first, in root
	/// order); "A/B/C" starts at a root named A, else at any active A, and takes the first active child so named at
	/// each step. With under, only that object and its children are searched.</summary>
	public static GameObject Find(string path, GameObject under = null)
	{
		string[] parts = path.Split('/');
		List<GameObject> starts = new List<GameObject>();
		IEnumerable<GameObject> tops = under != null ? new[] { under } : Engine.Roots;
		if (parts.Length > 1 && under == null)
			foreach (GameObject r in tops)
				if (r.activeInHierarchy && r.name == parts[0]) starts.Add(r);
		foreach (GameObject r in tops)
			if (Collect(r, parts[0], starts, parts.Length == 1)) break;
		foreach (GameObject s in starts)
		{
			Transform t = s.transform;
			for (int i = 1; i < parts.Length && t != null; i++)
			{
				Transform next = null;
				for (int c = 0; c < t.childCount && next == null; c++)
					if (t.GetChild(c).name == parts[i] && t.GetChild(c).gameObject.activeInHierarchy) next = t.GetChild(c);
				t = next;
			}
			if (t != null) return t.gameObject;
		}
		return null;
	}

	static bool Collect(GameObject g, string name, List<GameObject> found, bool first)
	{
		if (!g.activeInHierarchy) return false;
		if (g.name == name) { found.Add(g); if (first) return true; }
		for (int i = 0; i < g.transform.childCount; i++)
			if (Collect(g.transform.GetChild(i).gameObject, name, found, first)) return true;
		return false;
	}

	/// <summary>The active objects two levels below the roots and the texts of active labels (for failure messages).</summary>
	public static string Shown()
	{
		List<string> shown = new List<string>();
		foreach (GameObject r in Engine.Roots)
			if (r.activeInHierarchy)
				foreach (UILabel l in r.GetComponentsInChildren<UILabel>())
					if (l.gameObject.activeInHierarchy && !string.IsNullOrEmpty(l.text) && shown.Count < 40)
						shown.Add(l.transform.parent.name + "/" + l.name + " \"" + l.text + "\"");
		foreach (GameObject r in Engine.Roots)
			if (r.activeInHierarchy)
				for (int i = 0; i < r.transform.childCount; i++)
					if (r.transform.GetChild(i).gameObject.activeInHierarchy && shown.Count < 80) shown.Add(r.name + "/" + r.transform.GetChild(i).name);
		return string.Join(", ", shown);
	}

	public static bool Active(string path, GameObject under = null) { return Find(path, under) != null; }

	/// <summary>The active object at the path; fails when there is none.</summary>
	public static GameObject Get(string path, GameObject under = null)
	{
		GameObject go = Find(path, under);
		Assert.True(go != null, "no active " + path);
		return go;
	}

	/// <summary>A tap, as NGUI's UICamera sends it (OnClick), then 5 frames.</summary>
	public static void Click(string path, GameObject under = null) { Click(Get(path, under)); }

	public static void Click(GameObject go)
	{
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.Run(5);
	}

	/// <summary>A touch that starts on the block at cell "x,y" and moves one cell (dx, dy), as the start's drag,
	/// then frames.</summary>
	public static void Drag(string cell, int dx, int dy, int frames = 60)
	{
		GameObject go = Find(cell);
		Assert.True(go != null, "no block at " + cell);
		Vector2 p = Camera.main.WorldToScreenPoint(go.transform.position);
		Input.SetTouch(p, TouchPhase.Began);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Engine.Frame();
		for (int i = 1; i <= 4; i++)
		{
			Input.SetTouch(p + new Vector2(dx, dy) * 95f * i / 4f, TouchPhase.Moved);
			Engine.Frame();
		}
		Input.SetTouch(p + new Vector2(dx, dy) * 95f, TouchPhase.Ended);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		Engine.Run(frames);
	}

	/// <summary>The text of the label at the path; a label not shown is read too: "A/B" is then child B of the
	/// first active A, shown or not.</summary>
	public static string Text(string path, GameObject under = null)
	{
		GameObject go = Find(path, under);
		int slash = path.IndexOf('/');
		if (go == null && slash > 0)
		{
			GameObject top = Find(path.Substring(0, slash), under);
			Transform t = top == null ? null : top.transform.Find(path.Substring(slash + 1));
			if (t != null) go = t.gameObject;
		}
		Assert.True(go != null, "no label at " + path);
		return go.GetComponent<UILabel>().text;
	}

	public static string Text(string parent, string child) { return Text(parent + "/" + child); }
	public static void Click(string parent, string child) { Click(parent + "/" + child); }

	/// <summary>The text of the newest message box shown, or null.</summary>
	public static string Message()
	{
		GameObject box = Find("MessageBox(Clone)");
		return box == null ? null : box.transform.Find("Comment").GetComponent<UILabel>().text;
	}

	/// <summary>Typed text: the input's value set and submitted, then 5 frames.</summary>
	public static void Type(string path, string text)
	{
		UIInput input = Get(path).GetComponent<UIInput>();
		input.value = text;
		input.Submit();
		Engine.Run(5);
	}
}
