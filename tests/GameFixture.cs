using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts every test from a clean engine with its own saved data, as a fresh install would.</summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
		EngineLoop.Reset();
	}

	/// <summary>Starts the game the way the Player does and runs it until the main scene's core is up.</summary>
	protected static void StartToMain()
	{
		Program.Boot();
		Assert.True(EngineLoop.RunUntil(() => Core.loaded, 3000), "Core did not load");
	}

	public void Dispose() { EngineLoop.Reset(); }
}
