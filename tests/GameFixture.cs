using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FENSANOR.NGUI;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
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

	internal static GameObject Find(string path) { return InputScript.Find(path); }

	/// <summary>Runs frames until done while the stand-ins and file loads answer in real time; false after ms.</summary>
	internal static bool Net(Func<bool> done, int ms = 30000)
	{
		for (var sw = System.Diagnostics.Stopwatch.StartNew(); !done(); System.Threading.Thread.Sleep(1))
		{
			if (sw.ElapsedMilliseconds > ms) return false;
			EngineLoop.Step();
		}
		return true;
	}

	internal static void Until(Func<bool> done, string what) => Assert.True(Net(done), what);

	/// <summary>The HUD's games list, then the game's button once its icon has loaded (the button is off until then).</summary>
	internal static void OpenGame(string name)
	{
		Tap("UI_HUD/groupOnOff/btnGames");
		Run(() => Find("UI_Window_Games/Scroll/Grid/" + name)?.GetComponent<UI_Btn_MiniGame>().button.isEnabled == true, 300, "icon not loaded");
		Tap("UI_Window_Games/Scroll/Grid/" + name);
	}

	/// <summary>Runs at most the given frames until done (no real-time wait).</summary>
	internal static void Run(Func<bool> until, int frames, string what) => Assert.True(EngineLoop.RunUntil(until, frames), what);

	/// <summary>Waits for the object at path, taps it and runs two frames.</summary>
	internal static void Tap(string path)
	{
		GameObject go = null;
		Until(() => (go = InputScript.Find(path)) != null && go.transform.lossyScale.x != 0f && go.transform.lossyScale.y != 0f, "nothing to tap at " + path);
		UICamera.Tap(go);
		EngineLoop.RunFrames(2);
	}

	/// <summary>One frame, then a tap on what is at path now (nothing more is run after it).</summary>
	internal static void Press(string path) { EngineLoop.Step(); GameObject go = InputScript.Find(path); Assert.True(go != null, "nothing at " + path); UICamera.Tap(go); }
	internal static void Type(string path, string text) { Press(path); UICamera.selectedObject.GetComponent<UIInput>().Insert(text); }

	internal static T Window<T>(string id) where T : UIWindow
	{
		Run(() => WindowManager.GetWindow(id) is UIWindow w && w.IsOpen, 1500, id + " did not open");
		return (T)WindowManager.GetWindow(id);
	}

	/// <summary>Runs input-script lines (the Player's verbs) to their end.</summary>
	internal static void Play(params string[] lines)
	{
		var script = new InputScript(lines);
		while (!script.Step()) EngineLoop.Step();
		Assert.False(script.failed);
	}

	/// <summary>Play, then one frame more.</summary>
	internal static void PlayAndStep(params string[] lines) { Play(lines); EngineLoop.Step(); }

	/// <summary>Starts the sign-in and game-server stand-ins with the account alice:secret and points the game at them.</summary>
	internal static GameServer StartStandIns(out WebApiServer api)
	{
		api = new WebApiServer(0); api.AddAccount("alice", "secret"); api.Start();
		GameServer gs = new GameServer(0, ChartsDir); gs.Link(api); gs.Start();
		Environment.SetEnvironmentVariable("WEB_API_URL", "http://127.0.0.1:" + api.Port + "/");
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", gs.Port.ToString());
		return gs;
	}

	const string LoginForm = "Camera/Windows/UI_Window_Account_Login/groupNotLoading/groupLoggedOut/InputGroup/";

	/// <summary>After StartToMain, alice logs in through the login window on the stand-ins; frames run while they answer in real
	/// time until inWorld (by default: her avatar in a loaded level).</summary>
	internal static void LogInThroughTheWindow(Func<bool> inWorld = null)
	{
		Tap("Camera/Windows/UI_Window_Account_Login/groupFirstPlay/btnLogIn");
		Tap(LoginForm + "UserNameInput");
		UICamera.selectedObject.GetComponent<UIInput>().Insert("alice");
		Tap(LoginForm + "PasswordInput");
		UICamera.selectedObject.GetComponent<UIInput>().Insert("secret");
		EngineLoop.RunFrames(2);
		Tap(LoginForm + "btnLogIn");
		Until(inWorld ?? (() => Avatar_Local.instance != null && LevelBase.instance != null && LevelBase.instance.loaded), "not in the world");
	}

	/// <summary>Bob joins alice's level; she taps his name bar twice (a finger on the world, as the Player's tapworld): his card opens.</summary>
	internal static void OpenCard(SocialTests.Peer bob)
	{
		bob.Xt("rj", "Jamaa.World");
		AvatarBase av = null;
		Until(() => (av = AvatarManager.GetByUserName("bob"))?.actor?.finishedBuilding == true && av.actorUI != null, "bob not shown");
		EngineLoop.RunFrames(5);
		Vector3 p = av.actorUI.nameBarCollider.transform.position;
		string tap = FormattableString.Invariant($"tapworld {p.x} {p.y} {p.z}");
		Play(tap, "wait 10", tap);
		Until(() => UI_BuddyCard.instance?.UserInfo?.GetUserName(false) == "bob" && UI_BuddyCard.instance.IsOpen, "no card for bob");
	}

	/// <summary>Alice asks bob to be her buddy from his card and he accepts; the popups that tell it have closed.</summary>
	internal static void BuddyUp(SocialTests.Peer bob)
	{
		OpenCard(bob);
		Tap("UI_Window_BuddyCard/groupOnOff/btnAddRemove");
		Until(() => bob.Got("bar"), "bob was not asked");
		bob.Xt("bac", "alice", "1");
		Until(() => BuddyManager.instance.IsBuddy("bob") && WindowManager.GetWindow("UI_Popup_BuddyRequestAccepted") != null && WindowManager.CurrentPopup == null, "bob is no buddy");
	}

	/// <summary>Starts the stand-ins, connects bob and logs alice in to the world through the login window.</summary>
	internal static GameServer LogIn(out WebApiServer api, out SocialTests.Peer bob)
	{
		GameServer gs = StartStandIns(out api);
		bob = new SocialTests.Peer(gs.Port, "bob");
		StartToMain();
		LogInThroughTheWindow(() => LevelBase.instance != null && LevelBase.instance.loaded && UI_HUD.instance != null);
		return gs;
	}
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
