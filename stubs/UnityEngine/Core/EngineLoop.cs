// Engine stand-in: the frame loop (fixed frame time), destroy queue, scene registry and loading, Time.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>
		/// Every frame lasts exactly this long, scaled by timeScale, so deltaTime is constant; in
		/// Unity frame time varies and the default fixed step is 0.02 seconds.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		public static Func<string, Type, Object> assetLoader = ViewLoader.Load;
		public static bool assetMode;
		public static bool quitRequested { get; internal set; }
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<(string name, Action build)> s_scenes = new List<(string, Action)>();
		internal static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly List<(Object obj, float due)> s_destroy = new List<(Object, float)>();
		static readonly List<(int index, bool additive, AsyncOperation op)> s_loads = new List<(int, bool, AsyncOperation)>();
		internal static event Action afterUpdate;
		static bool s_inStep;

		public static void RegisterScene(string name, Action build)
		{
			int i = s_scenes.FindIndex(s => s.name == name);
			if (i >= 0) s_scenes[i] = (name, build); else s_scenes.Add((name, build));
		}
		public static void RegisterResource(string path, Object asset)
		{
			s_resources[Norm(path)] = asset;
			if (asset is GameObject go) MarkAsset(go);
		}
		internal static string Norm(string p) { p = (p ?? "").Replace('\\', '/').Trim('/'); int d = p.LastIndexOf('.'); return d > p.LastIndexOf('/') && d >= 0 && p.Length - d <= 5 ? p.Substring(0, d) : p; }
		internal static void MarkAsset(GameObject go)
		{
			foreach (var t in go.transform.GetComponentsInChildren<Transform>(true))
			{
				t.m_go.m_asset = true;
				foreach (var c in t.m_go.m_components) if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
			}
		}
		internal static Object LoadAsset(string path, Type type)
		{
			if (s_resources.TryGetValue(Norm(path), out var o) && o && (type == null || type.IsInstanceOfType(o) || (o is GameObject g && typeof(Component).IsAssignableFrom(type)))) return o;
			if (assetLoader == null) return null;
			bool old = assetMode; assetMode = true;
			try { o = assetLoader(path, type ?? typeof(Object)); }
			catch (Exception e) { Debug.LogException(e); o = null; }
			finally { assetMode = old; }
			if (o is GameObject go) MarkAsset(go);
			return o;
		}

		public static int RunFrames(int n) { for (int i = 0; i < n; i++) Step(); return n; }
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++) { if (done()) return true; Step(); }
			return done();
		}
		public static void Step()
		{
			if (s_inStep) return;
			s_inStep = true;
			try
			{
				Time.Advance();
				Input.NextFrame();
				s_behaviours.RemoveAll(b => b.m_destroyed);
				GameObject.s_all.RemoveAll(g => g.m_destroyed);
				for (int pass = 0; pass < 8; pass++)
				{
					bool any = false;
					foreach (var b in s_behaviours.ToArray())
						if (!b.m_started && b.m_awoken && b.isActiveAndEnabled && !b.m_go.m_asset) { b.m_started = true; any = true; Messages.Invoke(b, "Start"); }
					if (!any) break;
				}
				// FixedUpdate, contacts and fixed coroutines run exactly once per frame, unlike
				// Unity, which runs zero or more fixed steps depending on accumulated time;
				// changing fixedDeltaTime only changes what deltaTime reports inside this block.
				Time.inFixedTimeStep = true;
				ForEach(b => b.m_fixed);
				Contacts.Step();
				Contacts2D.Step();
				Coroutines.Run(Coroutines.Fixed);
				Time.inFixedTimeStep = false;
				Input.SendMouseDown();
				ForEach(b => b.m_update);
				Coroutines.Run(Coroutines.NextFrame);
				afterUpdate?.Invoke();
				ForEach(b => b.m_late);
				ForEach(b => b.m_post != null && b.GetComponent<Camera>() is Camera c && c.enabled ? b.m_post : null); // cameras "render": OnPostRender
				Coroutines.Run(Coroutines.EndOfFrame);
				Invoker.Run();
				RunDestroyQueue();
				RunLoads();
			}
			finally { s_inStep = false; }
		}
		static void ForEach(Func<MonoBehaviour, Action> pick)
		{
			foreach (var b in s_behaviours.ToArray())
			{
				if (!b.m_started || b.m_destroyed || !b.enabledRaw || !b.m_go.activeInHierarchy) continue;
				if (!b.m_bound) Messages.BindLoop(b);
				var a = pick(b);
				if (a != null) Messages.Run(a);
			}
		}

		internal static void QueueDestroy(Object o, float t) { if (!s_destroy.Exists(d => ReferenceEquals(d.obj, o) && d.due <= Time.time + t)) s_destroy.Add((o, Time.time + Math.Max(0, t))); }
		static void RunDestroyQueue()
		{
			for (int guard = 0; guard < 4 && s_destroy.Count > 0; guard++)
			{
				var now = s_destroy.FindAll(d => d.due <= Time.time);
				if (now.Count == 0) break;
				s_destroy.RemoveAll(d => d.due <= Time.time);
				foreach (var d in now) if (d.obj) DestroyNow(d.obj);
			}
		}
		internal static void DestroyNow(Object o)
		{
			if (o.m_destroyed) return;
			if (o is GameObject go)
			{
				var all = go.transform.GetComponentsInChildren<Transform>(true);
				foreach (var t in all) foreach (var c in t.m_go.m_components.ToArray()) if (c is Behaviour b && !c.m_destroyed) Activation.Disable(b);
				foreach (var t in all) foreach (var c in t.m_go.m_components.ToArray()) if (!c.m_destroyed) DestroyComponent(c, false);
				foreach (var t in all) { t.m_go.m_destroyed = true; t.m_destroyed = true; }
				go.transform.m_parent?.m_children.Remove(go.transform);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c) DestroyComponent(c, true);
			else o.m_destroyed = true;
		}
		static void DestroyComponent(Component c, bool single)
		{
			if (c is Transform) return;
			if (single && c is Behaviour b) Activation.Disable(b);
			if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invoker.Cancel(mb, null); if (c.m_awoken) Messages.Invoke(c, "OnDestroy"); Coroutines.StopAll(mb); }
			c.m_destroyed = true;
			c.m_go?.m_components.Remove(c);
		}

		internal static int SceneIndex(string name)
		{
			int i = s_scenes.FindIndex(s => s.name == name);
			if (i < 0 && ViewLoader.Has("Scenes/" + name)) { RegisterScene(name, ViewLoader.Scene("Scenes/" + name)); i = s_scenes.Count - 1; }
			return i;
		}
		internal static AsyncOperation QueueLoad(int index, bool additive)
		{
			var op = new AsyncOperation();
			if (index < 0 || index >= s_scenes.Count) { Debug.LogError($"Scene with build index {index} couldn't be loaded because it has not been added to the build settings"); op.m_done = true; return op; }
			s_loads.Add((index, additive, op));
			return op;
		}
		static void RunLoads()
		{
			while (s_loads.Count > 0)
			{
				var l = s_loads[0];
				if (!l.op.allowSceneActivation) { l.op.m_progress = 0.9f; return; }
				s_loads.RemoveAt(0);
				LoadNow(l.index, l.additive);
				l.op.m_progress = 1; l.op.m_done = true; l.op.Complete();
			}
		}
		static void LoadNow(int index, bool additive)
		{
			var (name, build) = s_scenes[index];
			if (!additive)
			{
				foreach (var g in GameObject.s_all.ToArray())
					if (!g.m_destroyed && !g.m_asset && g.transform.m_parent == null && !g.m_dontDestroy) DestroyNow(g);
				s_destroy.RemoveAll(d => !d.obj);
				Time.s_levelLoadTime = Time.time;
				SceneManager.s_active = new Scene(index, name);
				Application.loadedLevelName = name; Application.loadedLevel = index;
			}
			try { build?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
			SceneManager.RaiseLoaded(new Scene(index, name), additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
			foreach (var g in GameObject.SceneObjects()) if (g.activeInHierarchy) Messages.Send(g, "OnLevelWasLoaded", index, false);
		}
		internal static void Broadcast(string msg, object arg) { foreach (var g in GameObject.SceneObjects()) Messages.Send(g, msg, arg, false); }
		public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

		public static void Reset()
		{
			for (int pass = 0; pass < 3; pass++)
				foreach (var g in GameObject.s_all.ToArray()) if (!g.m_destroyed && g.transform.m_parent == null) { try { DestroyNow(g); } catch (Exception e) { Debug.LogException(e); } }
			GameObject.s_all.Clear(); s_behaviours.Clear(); Coroutines.s_active.Clear(); Invoker.Clear();
			foreach (var w in Object.s_loose) if (w.TryGetTarget(out var o)) o.m_destroyed = true;
			Object.s_loose.Clear();
			s_destroy.Clear(); s_loads.Clear(); s_scenes.Clear(); s_resources.Clear();
			Time.ResetAll(); quitRequested = false; assetMode = false;
			SceneManager.s_active = default; Application.loadedLevelName = ""; Application.loadedLevel = 0;
			PlayerPrefs.Forget(); Input.Clear(); Random.seed = 0;
		}
	}

	public static class Time
	{
		internal static float s_levelLoadTime;
		static float s_scale = 1, s_dt, s_smooth = EngineLoop.FrameTime;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Advances by FrameTime each frame rather than by wall-clock time as in Unity, so it
		/// tracks unscaledTime exactly.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static double timeAsDouble => time;
		public static int frameCount { get; private set; }
		public static int renderedFrameCount => frameCount;
		public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : s_dt;
		public static float unscaledDeltaTime => EngineLoop.FrameTime;
		public static float smoothDeltaTime => s_smooth;
		public static float fixedDeltaTime { get; set; } = EngineLoop.FrameTime;
		public static float fixedUnscaledDeltaTime => EngineLoop.FrameTime;
		public static float fixedTime => time;
		/// <summary>
		/// Advance never reads this value, so setting it has no effect here, unlike Unity, where it
		/// caps deltaTime.
		/// </summary>
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeSinceLevelLoad => time - s_levelLoadTime;
		public static bool inFixedTimeStep { get; internal set; }
		public static int captureFramerate { get; set; }
		public static float timeScale { get => s_scale; set => s_scale = Math.Max(0, value); }
		internal static void Advance()
		{
			frameCount++;
			s_dt = EngineLoop.FrameTime * s_scale;
			s_smooth = s_smooth * 0.8f + s_dt * 0.2f;
			time += s_dt; unscaledTime += EngineLoop.FrameTime; realtimeSinceStartup += EngineLoop.FrameTime;
		}
		internal static void ResetAll() { time = unscaledTime = realtimeSinceStartup = 0; frameCount = 0; s_scale = 1; s_dt = 0; s_smooth = EngineLoop.FrameTime; s_levelLoadTime = 0; fixedDeltaTime = EngineLoop.FrameTime; }
	}
}
