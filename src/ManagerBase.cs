using System.Collections;

/// <summary>
/// Base of every manager that a core (CoreBase) holds: the core sets the instance, runs Init in
/// order and, when all are up, lets the managers' MStart run.
/// </summary>
public abstract class ManagerBase : ManagedBehaviour
{
	public bool debugVerbose;

	/// <summary>True once Init has finished; false again after Deinit.</summary>
	[System.NonSerialized]
	public bool loaded;

	public virtual IEnumerator Init()
	{
		yield break;
	}

	public virtual void Deinit()
	{
		loaded = false;
	}

	public abstract void SetInstanceInternal();

	public abstract void UnsetInstanceInternal();

	public void Log(object inMessage)
	{
		Dbg.Log(GetType().Name + ": " + inMessage, this);
	}

	public void LogError(object inMessage)
	{
		Dbg.LogError(GetType().Name + ": " + inMessage, this);
	}
}
