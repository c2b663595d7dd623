using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Scene root that holds the managers (its public ManagerBase fields, in declaration order). A field
/// the scene left empty (e.g. [NonSerialized]) gets the manager found on this object or its children,
/// else one added here. On Awake every manager gets its instance; the Init coroutines then run one
/// after the other, and loaded is set when all are up.
/// </summary>
public abstract class CoreBase<T> : MonoBehaviour where T : CoreBase<T>
{
	private const string SplashSceneName = "Splash";

	private readonly List<ManagerBase> _managers = new List<ManagerBase>();

	public static T instance { get; private set; }

	public static bool loaded { get; private set; }

	private void Awake()
	{
		instance = (T)this;
		loaded = false;
		// Levels load over the scene, so the core and its managers must outlive them.
		DontDestroyOnLoad(gameObject);

		FieldInfo[] fields = GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		for (int i = 0; i < fields.Length; i++)
		{
			if (!typeof(ManagerBase).IsAssignableFrom(fields[i].FieldType)) continue;
			ManagerBase manager = fields[i].GetValue(this) as ManagerBase;
			if (manager == null)
			{
				manager = GetComponentInChildren(fields[i].FieldType) as ManagerBase;
				if (manager == null) manager = gameObject.AddComponent(fields[i].FieldType) as ManagerBase;
				fields[i].SetValue(this, manager);
			}
			_managers.Add(manager);
		}

		// All instances first, so an Init may use any manager of this core.
		for (int i = 0; i < _managers.Count; i++)
		{
			ManagedBehaviourManager.Claim(_managers[i]);
			_managers[i].SetInstanceInternal();
		}
		StartCoroutine(InitManagers());
	}

	private IEnumerator InitManagers()
	{
		for (int i = 0; i < _managers.Count; i++)
		{
			ManagerBase manager = _managers[i];
			if (manager == null) continue;
			Dbg.Log(typeof(T).Name + ": init " + manager.GetType().Name);
			yield return StartCoroutine(manager.Init());
			manager.loaded = true;
		}
		loaded = true;
		Dbg.Log(typeof(T).Name + ": loaded " + _managers.Count + " managers");
		for (int i = 0; i < _managers.Count; i++)
		{
			if (_managers[i] != null) ManagedBehaviourManager.SetReady(_managers[i]);
		}
	}

	public ManagerBase[] GetManagerList()
	{
		return _managers.ToArray();
	}

	/// <summary>
	/// inUnsetInstances false (a reset): the instances are kept, so the level's objects that run until the end of the
	/// frame still find them; the managers go with the core then (equal to null, as destroyed objects are), and the next
	/// core sets its own.
	/// </summary>
	public void DeinitManagers(bool inUnsetInstances = true)
	{
		loaded = false;
		for (int i = _managers.Count - 1; i >= 0; i--)
		{
			if (_managers[i] == null) continue;
			_managers[i].Deinit();
			if (inUnsetInstances) _managers[i].UnsetInstanceInternal();
		}
	}

	/// <summary>
	/// Restarts the game: managers down, the core destroyed, the splash scene loaded again.
	/// </summary>
	public void Reset()
	{
		Dbg.Log(typeof(T).Name + ": reset");
		DeinitManagers(false);
		Destroy(gameObject);
		Application.LoadLevel(SplashSceneName);
	}

	private void OnDestroy()
	{
		if (instance != this) return;
		instance = null;
		loaded = false;
	}
}
