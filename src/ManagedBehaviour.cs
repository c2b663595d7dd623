using UnityEngine;

/// <summary>
/// Base of the game's behaviours: the engine messages are routed to the M* methods through
/// ManagedBehaviourManager, which holds MStart (and so MUpdate) back until the behaviour's manager is up.
/// </summary>
public class ManagedBehaviour : MonoBehaviour
{
	private bool _started;

	public virtual void Awake()
	{
		UAwake();
		MAwake();
	}

	public virtual void UAwake() { }

	public virtual void OnEnable()
	{
		MOnEnable();
	}

	public virtual void Start()
	{
		ManagedBehaviourManager.Start(this);
	}

	public virtual void Update()
	{
		if (_started) MUpdate();
	}

	public virtual void OnDisable()
	{
		MOnDisable();
	}

	public virtual void OnDestroy()
	{
		ManagedBehaviourManager.Remove(this);
		MOnDestroy();
	}

	internal void RunMStart()
	{
		if (_started) return;
		_started = true;
		MStart();
	}

	public virtual void MAwake() { }
	public virtual void MStart() { }
	public virtual void MUpdate() { }
	public virtual void MOnEnable() { }
	public virtual void MOnDisable() { }
	public virtual void MOnDestroy() { }
}
