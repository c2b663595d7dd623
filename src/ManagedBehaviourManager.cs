using System;
using System.Collections.Generic;

/// <summary>
/// Routes MStart: a manager starts once its core has loaded every manager; a behaviour whose class
/// names a manager ([ManagedBehaviourManager]) starts once that manager is up. Others start at once.
/// </summary>
public static class ManagedBehaviourManager
{
	private static readonly Dictionary<ManagerBase, bool> _claimed = new Dictionary<ManagerBase, bool>();
	private static readonly Dictionary<Type, string> _names = new Dictionary<Type, string>();
	private static readonly List<ManagedBehaviour> _waiting = new List<ManagedBehaviour>();

	/// <summary>A core owns the manager: its MStart waits for SetReady.</summary>
	public static void Claim(ManagerBase inManager)
	{
		_claimed[inManager] = false;
	}

	public static void SetReady(ManagerBase inManager)
	{
		_claimed[inManager] = true;
		Flush();
	}

	public static void Start(ManagedBehaviour inBehaviour)
	{
		if (IsReady(inBehaviour)) inBehaviour.RunMStart();
		else if (!_waiting.Contains(inBehaviour)) _waiting.Add(inBehaviour);
	}

	public static void Remove(ManagedBehaviour inBehaviour)
	{
		_waiting.Remove(inBehaviour);
		ManagerBase manager = inBehaviour as ManagerBase;
		if (manager != null && _claimed.ContainsKey(manager))
		{
			_claimed.Remove(manager);
			Flush();
		}
	}

	private static bool IsReady(ManagedBehaviour inBehaviour)
	{
		bool ready;
		ManagerBase manager = inBehaviour as ManagerBase;
		if (manager != null) return !_claimed.TryGetValue(manager, out ready) || ready;

		string managerName = ManagerName(inBehaviour.GetType());
		if (managerName == null) return true;
		// Waits only while a core is still loading a manager of that name.
		foreach (KeyValuePair<ManagerBase, bool> pair in _claimed)
		{
			if (!pair.Value && pair.Key != null && pair.Key.GetType().Name == managerName) return false;
		}
		return true;
	}

	private static string ManagerName(Type inType)
	{
		string name;
		if (!_names.TryGetValue(inType, out name))
		{
			object[] attributes = inType.GetCustomAttributes(typeof(ManagedBehaviourManagerAttribute), true);
			name = attributes.Length > 0 ? ((ManagedBehaviourManagerAttribute)attributes[0]).managerName : null;
			_names[inType] = name;
		}
		return name;
	}

	private static void Flush()
	{
		for (int i = 0; i < _waiting.Count; i++)
		{
			ManagedBehaviour behaviour = _waiting[i];
			if (behaviour == null)
			{
				_waiting.RemoveAt(i--);
			}
			else if (IsReady(behaviour))
			{
				_waiting.RemoveAt(i--);
				behaviour.RunMStart();
				i = -1;
			}
		}
	}
}
