using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts every test from a clean engine with its own saved data, as a fresh install would.</summary>
public abstract class GameTest : IDisposable
{
	/// <summary>The checkout this file was built from: its Data/ is the content URL, wherever the tests run.</summary>
	public static readonly string RepoRoot = Path.GetDirectoryName(Path.GetDirectoryName(SourcePath()));
	static string SourcePath([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }
	/// <summary>The shipped charts, for the game-server stand-in.</summary>
	protected static readonly string ChartsDir = Path.Combine(RepoRoot, "Data", "Dev", "charts");

	static GameTest()
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CONTENT_BASE_URL")))
			Environment.SetEnvironmentVariable("CONTENT_BASE_URL", new Uri(Path.Combine(RepoRoot, "Data") + "/").AbsoluteUri);
	}

	protected GameTest()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
		EngineLoop.Reset();
		Statics.Restore();
	}

	/// <summary>Starts the game the way the Player does and runs it until the main scene's core is up.</summary>
	protected static void StartToMain()
	{
		Program.Boot();
		Assert.True(EngineLoop.RunUntil(() => Core.loaded, 3000), "Core did not load");
	}

	public void Dispose() { EngineLoop.Reset(); }
}

/// <summary>The game's and the UI toolkit's static fields as a new process has them, put back before each test.</summary>
static class Statics
{
	static readonly List<(FieldInfo field, object value, object[] items)> s_initial = Capture();

	static List<(FieldInfo, object, object[])> Capture()
	{
		var types = new HashSet<Type>();
		foreach (Assembly a in new[] { typeof(Core).Assembly, typeof(UICamera).Assembly })
			foreach (Type t in a.GetTypes())
				for (Type b = t; b != null && b.Assembly == a; b = b.BaseType)
					if (!b.ContainsGenericParameters) types.Add(b);
		var list = new List<(FieldInfo, object, object[])>();
		foreach (Type t in types)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsLiteral) continue;
				object v;
				try { v = f.GetValue(null); } catch (Exception) { continue; }
				var items = new List<object>();
				if (v is IDictionary d) foreach (DictionaryEntry e in d) items.Add(e);
				else if (v is IEnumerable c && !(v is string)) foreach (object o in c) items.Add(o);	// lists, queues, sets
				list.Add((f, v, items.ToArray()));
			}
		return list;
	}

	public static void Restore()
	{
		foreach (var (field, value, items) in s_initial)
		{
			if (!field.IsInitOnly) field.SetValue(null, value);
			if (value is IDictionary d && !d.IsReadOnly) { d.Clear(); foreach (DictionaryEntry e in items) d[e.Key] = e.Value; }
			else if (value is IList l) { if (!l.IsReadOnly && !l.IsFixedSize) { l.Clear(); foreach (object o in items) l.Add(o); } }
			else if (value is IEnumerable && !(value is string) && value.GetType().GetMethod("Clear", Type.EmptyTypes) is MethodInfo clear
				&& (value.GetType().GetMethod("Enqueue") ?? value.GetType().GetMethod("Add")) is MethodInfo add)
			{ clear.Invoke(value, null); foreach (object o in items) add.Invoke(value, new[] { o }); }	// queues and sets are not ILists
		}
	}
}
