using System;
using System.IO;
using UnityEngine;

// Starts the engine stand-in for a test: a fresh, empty persistentDataPath (a new temporary folder) each time,
// the checkout's Assets/ as dataPath, the game's scene and prefab builders registered; then loads a scene.
public static class GameHost
{
	public static string DataPath { get; private set; }

	public static string CheckoutRoot
	{
		get
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "src", "Assembly-CSharp.csproj"))) return d.FullName;
			throw new InvalidOperationException("no checkout above " + AppContext.BaseDirectory);
		}
	}

	/// <summary>Resets the engine and, when a scene is named, loads it and runs the frame that builds it.</summary>
	public static void Start(string scene = null, bool quiet = true)
	{
		DataPath = Path.Combine(Path.GetTempPath(), "gamehost-" + Guid.NewGuid().ToString("N"));
		Engine.Init(CheckoutRoot, DataPath, typeof(Static).Assembly);
		Engine.Log = quiet ? null : (Action<string>)(s => Console.WriteLine(s));
		if (scene != null)
		{
			Engine.LoadScene(scene);
			Engine.Frame();
		}
	}

	public static void Frames(int n) { Engine.Run(n); }
}
