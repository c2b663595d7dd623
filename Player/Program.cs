using System;
using System.IO;
using UnityEngine;

// The start: plays the engine's part. Registers the scenes, loads the splash scene, runs the frame loop,
// and plays an optional input script (taps and typing delivered through NGUI's UICamera).
public static class Program
{
	public static int Main(string[] args)
	{
		Boot();
		InputScript script = args.Length > 0 ? InputScript.Load(args[0]) : null;
		int frames = 0;
		int maxFrames = int.TryParse(Environment.GetEnvironmentVariable("PLAYER_MAX_FRAMES"), out int m) ? m : 3000;
		while (!EngineLoop.quitRequested && frames < maxFrames)
		{
			if (script != null && script.Step()) break;
			EngineLoop.Step();
			frames++;
		}
		Debug.Log("Player: stopped after " + frames + " frames" + (Core.loaded ? ", Core loaded" : ""));
		return script != null && script.failed ? 1 : 0;
	}

	/// <summary>Points the content URL at Data/, registers the scenes and loads the splash scene.</summary>
	public static void Boot()
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CONTENT_BASE_URL")))
			Environment.SetEnvironmentVariable("CONTENT_BASE_URL", new Uri(FindData() + Path.DirectorySeparatorChar).AbsoluteUri);
		Scenes.Register();
		Application.LoadLevel(Scenes.Splash);
	}

	static string FindData()
	{
		foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return Path.Combine(d.FullName, "Data");
		return Path.Combine(Directory.GetCurrentDirectory(), "Data");
	}
}
