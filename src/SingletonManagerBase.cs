/*
 * Keeps one static instance for each derived manager type. SetInstanceInternal stores this object
 * and UnsetInstanceInternal clears it, so at any other time instance is null.
 */
using UnityEngine;

public abstract class SingletonManagerBase<T> : ManagerBase where T : SingletonManagerBase<T>
{
	protected static T 	_instance;

	//constructor
	protected SingletonManagerBase() {}
	
	public static T instance
	{
		get
		{
			return _instance;
		}
	}

	public override void SetInstanceInternal()
	{
		_instance = this as T;
	}

	public override void UnsetInstanceInternal()
	{
		if( _instance != null )
		{
			_instance = null;
		}
	}
}
