// Replacement for MonsterLove's StateBehaviour: a MonoBehaviour state machine over an enum that calls the subclass's
// <State>_Enter / <State>_Update / <State>_Exit methods (an IEnumerator Enter/Exit runs as a coroutine, stopped when the state changes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
	public class StateBehaviour : MonoBehaviour
	{
		sealed class StateMethods { public MethodInfo enter, update, exit; }

		Dictionary<Enum, StateMethods> states;
		StateMethods currentMethods;
		int version;

		protected void Initialize<T>() where T : struct, Enum
		{
			states = new Dictionary<Enum, StateMethods>();
			const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (T value in Enum.GetValues(typeof(T)))
			{
				string n = value.ToString();
				states[value] = new StateMethods { enter = Find(n + "_Enter", F), update = Find(n + "_Update", F), exit = Find(n + "_Exit", F) };
			}
			currentMethods = null;
		}

		MethodInfo Find(string name, BindingFlags f)
		{
			for (Type t = GetType(); t != null && t != typeof(StateBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, f | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}

		public void ChangeState(Enum newState)
		{
			StateMethods next;
			// An unknown state, or a call made before Initialize, is only logged here and the call
			// returns with the current state unchanged, while MonsterLove's StateBehaviour throws
			// an exception in these cases.
			if (states == null || newState == null || !states.TryGetValue(newState, out next))
			{
				Debug.LogError("StateBehaviour.ChangeState: state " + newState + " is unknown; call Initialize first");
				return;
			}
			int v = ++version;
			if (currentMethods != null) Run(currentMethods.exit, -1);
			if (v != version) return;
			currentMethods = next;
			Run(next.enter, v);
		}

		void Run(MethodInfo m, int v)
		{
			if (m == null) return;
			object r;
			try { r = m.Invoke(this, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }
			if (r is IEnumerator e2) StartCoroutine(v < 0 ? e2 : Guard(e2, v));
		}

		IEnumerator Guard(IEnumerator e, int v)
		{
			while (v == version && e.MoveNext())
			{
				if (v != version) yield break;
				yield return e.Current;
			}
		}

		void Update()
		{
			if (currentMethods != null && currentMethods.update != null) Run(currentMethods.update, version);
		}
	}
}
