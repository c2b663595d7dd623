// Engine stand-in: MonoBehaviour, coroutines (scheduler driven by EngineLoop), yield instructions, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_started;
		[NonSerialized] internal Action m_update, m_late, m_fixed, m_post;
		[NonSerialized] internal bool m_bound;
		public bool useGUILayout { get; set; } = true;
		/// <summary>
		/// Stored only and never read here, while in Unity setting it lets the script run in the
		/// Editor outside Play Mode.
		/// </summary>
		public bool runInEditMode { get; set; }
		public static void print(object message) => Debug.Log(message);
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null, true);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName, value != null ? 1 : 0) ?? Messages.Find(GetType(), methodName, -1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
			var e = (IEnumerator)Messages.Call(this, m, value);
			return e == null ? null : Coroutines.Start(this, e, methodName, true);
		}
		public void StopCoroutine(IEnumerator routine) { foreach (var c in Coroutines.s_active.ToArray()) if (ReferenceEquals(c.owner, this) && c.routine == routine) Coroutines.Stop(c); }
		public void StopCoroutine(Coroutine routine) { if (routine != null && ReferenceEquals(routine.owner, this)) Coroutines.Stop(routine); }
		public void StopCoroutine(string methodName) { foreach (var c in Coroutines.s_active.ToArray()) if (ReferenceEquals(c.owner, this) && c.methodName == methodName) Coroutines.Stop(c); }
		public void StopAllCoroutines() => Coroutines.StopAll(this);
		public void Invoke(string methodName, float time) => Invoker.Add(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Invoker.Add(this, methodName, time, repeatRate);
		public void CancelInvoke() => Invoker.Cancel(this, null);
		public void CancelInvoke(string methodName) => Invoker.Cancel(this, methodName);
		public bool IsInvoking() => Invoker.Has(this, null);
		public bool IsInvoking(string methodName) => Invoker.Has(this, methodName);
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner; internal IEnumerator routine; internal string methodName;
		internal int kind, frame; internal float until; internal object wait; internal Coroutine nested; internal bool done;
		internal List<Coroutine> waiters;
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_until;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; m_until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < m_until;
	}
	public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> m_p; public WaitUntil(Func<bool> predicate) { m_p = predicate; } public override bool keepWaiting => !m_p(); }
	public sealed class WaitWhile : CustomYieldInstruction { readonly Func<bool> m_p; public WaitWhile(Func<bool> predicate) { m_p = predicate; } public override bool keepWaiting => m_p(); }

	internal static class Coroutines
	{
		internal const int NextFrame = 0, Seconds = 1, Fixed = 2, EndOfFrame = 3, Custom = 4, WaitCo = 5, Async = 6;
		internal static readonly List<Coroutine> s_active = new List<Coroutine>();
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name, bool check)
		{
			if (routine == null) return null;
			if (check && (!owner || !owner.gameObject.activeInHierarchy))
			{ Debug.LogError($"Coroutine couldn't be started because the game object '{(owner ? owner.name : "null")}' is inactive!"); return null; }
			var co = new Coroutine { owner = owner, routine = routine, methodName = name };
			s_active.Add(co);
			Advance(co);
			return co;
		}
		internal static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				object cur;
				try { if (!co.routine.MoveNext()) { Finish(co); return; } cur = co.routine.Current; }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (co.done) return;
				co.frame = Time.frameCount; co.wait = cur; co.nested = null;
				switch (cur)
				{
					case null: co.kind = NextFrame; return;
					case WaitForSeconds w: co.kind = Seconds; co.until = Time.time + w.m_Seconds; return;
					case WaitForFixedUpdate _: co.kind = Fixed; return;
					case WaitForEndOfFrame _: co.kind = EndOfFrame; return;
					case CustomYieldInstruction c:
						bool kw; try { kw = c.keepWaiting; } catch (Exception e) { Debug.LogException(e); Finish(co); return; }
						if (!kw) continue; co.kind = Custom; return;
					case Coroutine c2:
						if (c2.done) continue; co.kind = WaitCo; (c2.waiters ??= new List<Coroutine>()).Add(co); return;
					case AsyncOperation a: co.kind = Async; return;
					case IEnumerator e:
						var ch = Start(co.owner, e, null, false);
						if (ch == null || ch.done) continue;
						co.nested = ch; co.kind = WaitCo; (ch.waiters ??= new List<Coroutine>()).Add(co); return;
					default: co.kind = NextFrame; return;
				}
			}
		}
		static void Finish(Coroutine co)
		{
			if (co.done) return;
			co.done = true; s_active.Remove(co);
			if (co.waiters == null) return;
			var ws = co.waiters; co.waiters = null;
			foreach (var w in ws) if (!w.done && w.kind == WaitCo && w.wait is var x && (x == co || x == co.routine)) Advance(w);
		}
		internal static void Stop(Coroutine co)
		{
			if (co.done) return;
			var n = co.nested; co.waiters = null; Finish(co);
			if (n != null) Stop(n);
		}
		internal static void StopAll(MonoBehaviour mb) { foreach (var c in s_active.ToArray()) if (ReferenceEquals(c.owner, mb)) { c.waiters = null; c.done = true; s_active.Remove(c); } }
		internal static void Run(int phase)
		{
			if (s_active.Count == 0) return;
			int f = Time.frameCount;
			foreach (var co in s_active.ToArray())
			{
				if (co.done) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { StopAll(co.owner); continue; }
				bool go = false;
				try
				{
					switch (co.kind)
					{
						case NextFrame: go = phase == NextFrame && f > co.frame; break;
						case Seconds: go = phase == NextFrame && f > co.frame && Time.time + 1e-4f >= co.until; break;
						case Custom: go = phase == NextFrame && f > co.frame && !((CustomYieldInstruction)co.wait).keepWaiting; break;
						case Async: go = phase == NextFrame && f > co.frame && ((AsyncOperation)co.wait).isDone; break;
						case Fixed: go = phase == Fixed && f > co.frame; break;
						case EndOfFrame: go = phase == EndOfFrame; break;
					}
				}
				catch (Exception e) { Debug.LogException(e); Stop(co); continue; }
				if (go) Advance(co);
			}
		}
	}

	internal static class Invoker
	{
		class Entry { public MonoBehaviour owner; public string name; public float due, rate; public bool dead; }
		static readonly List<Entry> s_list = new List<Entry>();
		internal static void Add(MonoBehaviour mb, string name, float t, float rate) => s_list.Add(new Entry { owner = mb, name = name, due = Time.time + t, rate = rate });
		internal static void Cancel(MonoBehaviour mb, string name) { foreach (var e in s_list) if (e.owner == (object)mb && (name == null || e.name == name)) e.dead = true; s_list.RemoveAll(e => e.dead); }
		internal static bool Has(MonoBehaviour mb, string name) { foreach (var e in s_list) if (!e.dead && e.owner == (object)mb && (name == null || e.name == name)) return true; return false; }
		internal static void Clear() => s_list.Clear();
		internal static void Run()
		{
			if (s_list.Count == 0) return;
			foreach (var e in s_list.ToArray())
			{
				if (e.dead) continue;
				if (!e.owner) { e.dead = true; continue; }
				if (Time.time < e.due) continue;
				if (e.rate > 0) e.due += e.rate; else if (e.rate == 0) e.due = Time.time + EngineLoop.FrameTime; else e.dead = true;
				var m = Messages.Find(e.owner.GetType(), e.name, 0);
				if (m == null) { Debug.LogError($"Trying to Invoke method: {e.owner.GetType().Name}.{e.name} couldn't be called."); e.dead = true; continue; }
				Messages.Call(e.owner, m, null);
			}
			s_list.RemoveAll(e => e.dead);
		}
	}
}
