// The console start: the host's part. Sets the paths, loads the first scene ("Intro"), runs frames and reads typed
// commands from standard input, one a line, so a person or a script plays the game as a player would:
//   tree              the screen: active objects, label texts, sprite and texture names, [button]s, toggles [on]/[off]
//   tree PATH         the same for one object and what is under it
//   click PATH        NGUI's OnClick to that object (UIButton runs its onClick list)
//   type PATH = TEXT  TEXT typed into the text field (UIInput) at PATH, then Enter (its onSubmit)
//   press PATH        a touch on the object: OnPress(true), a frame, OnPress(false)
//   drag PATH DX DY   a touch that starts on the object and moves by (DX, DY) screen pixels, then lifts
//   key NAME          a key (KeyCode name, e.g. Escape) for one frame; NAME+NAME presses several together
//   wait N            run N frames
//   quit
// PATH is "/"-separated names from a root (e.g. UI Root/Popup/Button) or the name of one active object (which may hold "/").
// After each command a few frames run so the result settles. The game's log is printed as it happens.
// Data folder: --data PATH, or the GAME_DATA_PATH environment variable, or <checkout>/.gamedata.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Start
{
	public static class Program
	{
		const int SettleFrames = 5;

		public static int Main(string[] args)
		{
			string root = FindCheckoutRoot();
			if (root == null) { Console.Error.WriteLine("Cannot find the checkout (a folder holding src/Assembly-CSharp.csproj)."); return 1; }
			string data = null;
			for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--data") data = args[i + 1];
			data = data ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH");
			if (string.IsNullOrEmpty(data)) data = Path.Combine(root, ".gamedata");
			Directory.CreateDirectory(data);

			Engine.Init(root, data, typeof(Static).Assembly);
			Console.WriteLine("checkout " + root + ", data " + Path.GetFullPath(data));
			GameServerStandIn server = StartServerIfOnline(root, data);
			if (Engine.HasScene("Intro")) Engine.LoadScene("Intro");
			else Console.WriteLine("No scene builder is registered for \"Intro\"; running an empty loop.");
			Engine.Run(30);

			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				try
				{
					if (!Execute(line)) break;
				}
				catch (Exception e) { Console.WriteLine("command failed: " + e.Message); }
				if (!Engine.QuitRequested) Engine.Run(SettleFrames);
			}
			Console.WriteLine(Engine.QuitRequested ? "The game quit." : "Bye.");
			if (server != null) server.Stop();
			return 0;
		}

		// The online mode (isonline true in xml_IntroSetup) talks to the game's web server: its stand-in is started on
		// the loopback address and port that the setup's active server row names; it keeps what it learns in the data folder.
		static GameServerStandIn StartServerIfOnline(string root, string data)
		{
			XmlBaseDoc setup = new XmlBaseDoc();
			setup.LoadXmlFromText(File.ReadAllText(Path.Combine(root, "Assets/Resources/Xml/xml_IntroSetup.xml")));
			if (!bool.TryParse(setup.GetString("isonline", "Data"), out bool online) || !online) return null;
			Uri url = new Uri(setup.GetString(setup.GetString("active server url node name", "Data"), "Data"));
			GameServerStandIn server = new GameServerStandIn();
			server.Trace = Console.Out;
			server.StateFile = Path.Combine(data, "server-state.json");
			server.Start(url.Port);
			Console.WriteLine("online mode: the server stand-in answers on " + server.Url);
			return server;
		}

		static string FindCheckoutRoot()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "src", "Assembly-CSharp.csproj"))) return d.FullName;
			return null;
		}

		// Returns false to stop.
		static bool Execute(string line)
		{
			string[] w = line.Split(new[] { ' ' }, 2);
			string cmd = w[0].ToLowerInvariant(), rest = w.Length > 1 ? w[1].Trim() : "";
			switch (cmd)
			{
				case "quit": case "exit": return false;
				case "tree": if (rest.Length > 0) { GameObject t = Resolve(rest); if (t != null) Tree(t, 0); } else foreach (GameObject r in Engine.Roots) Tree(r, 0); return true;
				case "wait": Engine.Run(rest.Length > 0 ? int.Parse(rest) : 1); return true;
				case "key":
					foreach (string k in rest.Split('+')) Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), k.Trim(), true));
					Engine.Frame();
					return true;
				case "click":
				{
					GameObject go = Resolve(rest);
					if (go != null) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					return true;
				}
				case "type":
				{
					// type PATH = TEXT: the text typed into the field at PATH, then Enter (UIInput.Submit)
					int eq = rest.IndexOf(" = ");
					if (eq < 0) { Console.WriteLine("usage: type PATH = TEXT"); return true; }
					GameObject go = Resolve(rest.Substring(0, eq));
					UIInput input = go != null ? go.GetComponent<UIInput>() : null;
					if (input == null) { if (go != null) Console.WriteLine("no text field at \"" + rest.Substring(0, eq) + "\""); return true; }
					input.value = rest.Substring(eq + 3);
					input.Submit();
					return true;
				}
				case "press":
				{
					GameObject go = Resolve(rest);
					if (go == null) return true;
					Vector2 p = ScreenPos(go);
					Input.SetTouch(p, TouchPhase.Began);
					go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
					Engine.Frame();
					if (go == null) return true;
					Input.SetTouch(p, TouchPhase.Ended);
					go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
					Engine.Frame();
					return true;
				}
				case "drag":
				{
					// PATH may hold spaces: the last two words are DX and DY.
					string[] parts = rest.Split(' ');
					if (parts.Length < 3) { Console.WriteLine("usage: drag PATH DX DY"); return true; }
					float dx = float.Parse(parts[parts.Length - 2], System.Globalization.CultureInfo.InvariantCulture);
					float dy = float.Parse(parts[parts.Length - 1], System.Globalization.CultureInfo.InvariantCulture);
					GameObject go = Resolve(string.Join(" ", parts.Take(parts.Length - 2)));
					if (go == null) return true;
					Vector2 p = ScreenPos(go);
					Input.SetTouch(p, TouchPhase.Began);
					go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
					Engine.Frame();
					const int steps = 4;
					for (int i = 1; i <= steps; i++)
					{
						Input.SetTouch(p + new Vector2(dx, dy) * ((float)i / steps), TouchPhase.Moved);
						Engine.Frame();
					}
					Input.SetTouch(p + new Vector2(dx, dy), TouchPhase.Ended);
					if (go != null) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
					Engine.Frame();
					return true;
				}
				default:
					Console.WriteLine("commands: tree [PATH] | click PATH | type PATH = TEXT | press PATH | drag PATH DX DY | key NAME | wait N | quit");
					return true;
			}
		}

		// "/"-separated names from a root, or the name of a single active object.
		static GameObject Resolve(string path)
		{
			path = path.Trim();
			if (path.Length == 0) { Console.WriteLine("no path given"); return null; }
			string[] parts = path.Trim('/').Split('/');
			var hits = new List<GameObject>();
			foreach (GameObject r in Engine.Roots)
			{
				if (!r.activeInHierarchy || r.name != parts[0]) continue;
				Transform t = r.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = Child(t, parts[i]);
				if (t != null && t.gameObject.activeInHierarchy) hits.Add(t.gameObject);
			}
			if (hits.Count == 0)
				foreach (GameObject r in Engine.Roots) Collect(r, path, hits);
			if (hits.Count == 1) return hits[0];
			Console.WriteLine(hits.Count == 0 ? "no active object at \"" + path + "\"" : "\"" + path + "\" names " + hits.Count + " objects; give the path from a root");
			return null;
		}
		static Transform Child(Transform t, string name)
		{
			for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).name == name && t.GetChild(i).gameObject.activeInHierarchy) return t.GetChild(i);
			return null;
		}
		static void Collect(GameObject g, string name, List<GameObject> hits)
		{
			if (!g.activeInHierarchy) return;
			if (g.name == name) hits.Add(g);
			for (int i = 0; i < g.transform.childCount; i++) Collect(g.transform.GetChild(i).gameObject, name, hits);
		}

		static Vector2 ScreenPos(GameObject go)
		{
			Camera cam = Camera.main;
			return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : new Vector2(Screen.width / 2f, Screen.height / 2f);
		}

		// ---- the text screen ----
		static void Tree(GameObject g, int depth)
		{
			if (!g.activeInHierarchy) return;
			var notes = new List<string>();
			bool button = false;
			foreach (Component c in g.GetComponents<Component>())
			{
				if (c == null || c is Behaviour off && !off.enabled && c.GetType().Name.StartsWith("UI")) continue; // a disabled widget is not drawn
				Type t = c.GetType();
				string text = StringProperty(c, "text");
				if (text != null) notes.Add("\"" + text.Replace("\n", "\\n") + "\"");
				PropertyInfo on = t.GetProperty("value", BindingFlags.Public | BindingFlags.Instance);
				if (on != null && on.PropertyType == typeof(bool) && c is MonoBehaviour) notes.Add((bool)on.GetValue(c) ? "[on]" : "[off]");
				string sprite = StringProperty(c, "spriteName");
				if (!string.IsNullOrEmpty(sprite)) notes.Add("sprite " + sprite);
				PropertyInfo tex = c is MonoBehaviour ? t.GetProperty("mainTexture", BindingFlags.Public | BindingFlags.Instance) : null;
				try { if (tex != null && tex.GetValue(c) is Texture x && !string.IsNullOrEmpty(x.name)) notes.Add("texture " + x.name); } catch { }
				for (Type b = t; b != null; b = b.BaseType) if (b.Name == "UIButton") button = true;
				if (c is MonoBehaviour && g.GetComponent<Collider>() != null && HasMethod(t, "OnClick")) button = true;
			}
			Console.WriteLine(new string(' ', depth * 2) + g.name + (button ? " [button]" : "") + (notes.Count > 0 ? "  " + string.Join("  ", notes) : ""));
			for (int i = 0; i < g.transform.childCount; i++) Tree(g.transform.GetChild(i).gameObject, depth + 1);
		}

		static string StringProperty(object o, string name)
		{
			PropertyInfo p = o.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (p == null || p.PropertyType != typeof(string) || !p.CanRead) return null;
			try { return (string)p.GetValue(o); } catch { return null; }
		}

		static bool HasMethod(Type t, string name)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				if (t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(m => m.Name == name)) return true;
			return false;
		}
	}
}
