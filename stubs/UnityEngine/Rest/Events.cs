// Engine stand-in: UnityEngine.Events (real listener lists).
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
		public abstract void RemoveAllListeners();
		public int GetPersistentEventCount() => 0;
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
		public void Invoke() { foreach (var l in Snapshot()) l(); }
	}
	[System.Serializable]
	public class UnityEvent<T0> : UnityEventList<UnityAction<T0>>
	{
		public void Invoke(T0 a) { foreach (var l in Snapshot()) l(a); }
	}
	[System.Serializable]
	public class UnityEvent<T0, T1> : UnityEventList<UnityAction<T0, T1>>
	{
		public void Invoke(T0 a, T1 b) { foreach (var l in Snapshot()) l(a, b); }
	}
	[System.Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventList<UnityAction<T0, T1, T2>>
	{
		public void Invoke(T0 a, T1 b, T2 c) { foreach (var l in Snapshot()) l(a, b, c); }
	}
}
