// Engine stand-in: message lookup/dispatch by reflection and the activation rules (Awake/OnEnable/OnDisable).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();
		// argc: 0 = no parameters, 1 = one parameter, -1 = either (prefer 0)
		internal static MethodInfo Find(Type t, string name, int argc)
		{
			var key = (t, name, argc);
			if (s_cache.TryGetValue(key, out var r)) return r;
			for (var bt = t; r == null && bt != null && bt != typeof(MonoBehaviour) && bt != typeof(object); bt = bt.BaseType)
				foreach (var m in bt.GetMethods(F))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (argc == -1 ? n <= 1 : n == argc) { if (r == null || n < r.GetParameters().Length) r = m; }
				}
			s_cache[key] = r;
			return r;
		}
		internal static object Call(object target, MethodInfo m, object arg)
		{
			try
			{
				var ps = m.GetParameters();
				object[] a = null;
				if (ps.Length == 1) a = new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				return m.Invoke(target, a);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}
		internal static void Invoke(Object c, string name)
		{
			var m = Find(c.GetType(), name, 0);
			if (m == null) return;
			var r = Call(c, m, null);
			// A message returning IEnumerator, such as Awake, starts a coroutine here, unlike
			// Unity, where Awake cannot act as a coroutine.
			if (r is IEnumerator e && c is MonoBehaviour mb) Coroutines.Start(mb, e, null, true);
		}
		internal static bool Send(GameObject go, string name, object arg, bool _)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (var c in go.m_components.ToArray())
			{
				if (c.m_destroyed || !(c is MonoBehaviour mb)) continue;
				MethodInfo m = null;
				if (arg != null) { m = Find(c.GetType(), name, 1); if (m != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) m = null; }
				m ??= Find(c.GetType(), name, 0) ?? (arg == null ? Find(c.GetType(), name, 1) : null);
				if (m == null) continue;
				any = true;
				var r = Call(c, m, arg);
				if (r is IEnumerator e) Coroutines.Start(mb, e, name, true);
			}
			return any;
		}
		static Action Bind(MonoBehaviour mb, string name)
		{
			var m = Find(mb.GetType(), name, 0);
			if (m == null || m.ReturnType != typeof(void)) return null;
			return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
		}
		internal static void BindLoop(MonoBehaviour mb)
		{
			mb.m_bound = true;
			mb.m_update = Bind(mb, "Update"); mb.m_late = Bind(mb, "LateUpdate"); mb.m_fixed = Bind(mb, "FixedUpdate"); mb.m_post = Bind(mb, "OnPostRender");
		}
		internal static void Run(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
	}

	internal static class Activation
	{
		internal static List<(GameObject, bool)> Snapshot(Transform root)
		{
			var l = new List<(GameObject, bool)>();
			void Walk(Transform t) { l.Add((t.m_go, t.m_go.activeInHierarchy)); foreach (var c in t.m_children) Walk(c); }
			if (root != null) Walk(root);
			return l;
		}
		internal static void Apply(List<(GameObject, bool)> before)
		{
			foreach (var (go, was) in before)
			{
				if (go.m_destroyed) continue;
				bool now = go.activeInHierarchy;
				if (now == was) continue;
				foreach (var c in go.m_components.ToArray())
				{
					if (c.m_destroyed || go.activeInHierarchy != now) continue;
					if (now) Awaken(c);
					else { if (c is Behaviour b) Disable(b); if (c is MonoBehaviour mb) Coroutines.StopAll(mb); }
				}
			}
		}
		internal static void Awaken(Component c)
		{
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				if (c is MonoBehaviour) Messages.Invoke(c, "Awake");
			}
			if (c is Behaviour b && !c.m_destroyed && b.enabledRaw && c.m_go.activeInHierarchy) Enable(b);
		}
		internal static void Enable(Behaviour b)
		{
			if (b.m_enabledCalled) return;
			b.m_enabledCalled = true;
			Messages.Invoke(b, "OnEnable");
		}
		internal static void Disable(Behaviour b)
		{
			if (!b.m_enabledCalled) return;
			b.m_enabledCalled = false;
			Messages.Invoke(b, "OnDisable");
		}
	}
}
