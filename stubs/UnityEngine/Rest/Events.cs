// Engine stand-in: UnityEngine.Events (real listener lists; persistent calls as a view sets them: "m_Calls": [{"m_Target", "m_MethodName"}]).
using System.Collections.Generic;
namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	[System.Serializable]
	public abstract class UnityEventBase
	{
		[System.Serializable] public class PersistentCall { public Object m_Target; public string m_MethodName; }
		[SerializeField] List<PersistentCall> m_Calls = new List<PersistentCall>();
		public abstract void RemoveAllListeners();
		public int GetPersistentEventCount() => m_Calls.Count;
		protected void InvokePersistent(params object[] args)
		{
			foreach (var c in m_Calls.ToArray())
			{
				if (c.m_Target == null) continue;
				// The method is found by name alone, and it gets the event's arguments only when
				// its parameter count matches, otherwise none; Unity resolves a persistent call by
				// its name together with the argument types stored with it.
				var m = c.m_Target.GetType().GetMethod(c.m_MethodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				if (m == null) Debug.LogError("UnityEvent: " + c.m_Target.GetType().Name + " has no method " + c.m_MethodName);
				else m.Invoke(c.m_Target, m.GetParameters().Length == args.Length ? args : null);
			}
		}
	}

	public abstract class UnityEventList<D> : UnityEventBase where D : System.Delegate
	{
		protected readonly List<D> listeners = new List<D>();
		public void AddListener(D call) { if (call != null) listeners.Add(call); }
		public void RemoveListener(D call) { int i = listeners.LastIndexOf(call); if (i >= 0) listeners.RemoveAt(i); }
		public override void RemoveAllListeners() => listeners.Clear();
		protected D[] Snapshot() => listeners.ToArray();
	}

	[System.Serializable]
	public class UnityEvent : UnityEventList<UnityAction>
	{
		public void Invoke() { InvokePersistent(); foreach (var l in Snapshot()) l(); }
	}
	[System.Serializable]
	public class UnityEvent<T0> : UnityEventList<UnityAction<T0>>
	{
		public void Invoke(T0 a) { InvokePersistent(a); foreach (var l in Snapshot()) l(a); }
	}
	[System.Serializable]
	public class UnityEvent<T0, T1> : UnityEventList<UnityAction<T0, T1>>
	{
		public void Invoke(T0 a, T1 b) { InvokePersistent(a, b); foreach (var l in Snapshot()) l(a, b); }
	}
	[System.Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventList<UnityAction<T0, T1, T2>>
	{
		public void Invoke(T0 a, T1 b, T2 c) { InvokePersistent(a, b, c); foreach (var l in Snapshot()) l(a, b, c); }
	}
}
