using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Some Generic Code for Object Pooling, this will help with things like spawning and despawning objects, regular usecase is for projectiles, collectibles, on the fly objects

// Dev Usage -- Call CreatePool() on Start and it should take GameObjectPoolManager.ObjectPool objectsToPool;

public class GameObjectPoolManager : MonoBehaviour 
{
	
	#region Storage
	/// <summary>
	/// Pools are keyed by prefab name, and instances are given the same name, so
	/// Despawn(GameObject) can find its pool.
	/// </summary>
	[System.Serializable]
	public class ObjectPool
	{
		public GameObject prefab;
		public int poolSize;
		public bool reparentToPoolManager = true;
		
		// Keeps track of all our objects in the pool
		public Queue<GameObject> unused;
		public List<GameObject> all;
	}
	
	public ObjectPool[] objectsToPool;
	Dictionary<string, ObjectPool> objectPools;

	// Should you be able to expand the Pools at Runtime?
	public bool allowPoolsToGrow = true;
	#endregion
	
	#region Setup and Destroy
	
	
	void Start() 
	{
		InitializePools();
	}
	
	// Instantiates our Object Pool List
	public void InitializePools()
	{
		for(int i = 0; i < objectsToPool.Length; i++)
		{		
			CreatePool(objectsToPool[i].prefab, objectsToPool[i].poolSize, objectsToPool[i].reparentToPoolManager);
		}
	}
	#endregion
	
	#region Core Methods (Create, Delete, Reset)
	
	/// <summary>
	/// Creates the object pool.
	/// </summary>
	/// <param name='inPrefab'>
	/// Prefab to instantiate AND make pool of; the pool is named after it.
	/// </param>
	/// <param name='inPoolSizse'>
	/// Amount of Objects in the pool (ex: 30).
	/// </param>
	public void CreatePool(GameObject inPrefab, int inPoolSizse, bool inReparentToPoolManager)
	{
		if(objectPools == null)
		{
			objectPools = new Dictionary<string, ObjectPool>();
		}
		
		string poolName = inPrefab.name;
		
		// A duplicate prefab name logs an error and keeps the existing pool; the new size and
		// reparent setting are ignored.
		if(objectPools.ContainsKey(poolName))
		{
			Dbg.LogError("A Pool with name (" + poolName + ") already exists! Pool creation failed!");
			return;
		}
		
		ObjectPool newPool = new ObjectPool();
		newPool.prefab = inPrefab;
		newPool.reparentToPoolManager = inReparentToPoolManager;
		newPool.unused = new Queue<GameObject>();
		newPool.all = new List<GameObject>();
		
		// Copies the Object into the Pool
		for(int i = 0; i < inPoolSizse; i ++)
		{
			// Each instance is created inactive, stored in the all list for cleanup, and then
			// queued as available.
			GameObject poolObject = InstantiateForPool(inPrefab, newPool);
			newPool.unused.Enqueue(poolObject);
		}
		
		objectPools.Add(poolName, newPool);
	}
	
	/// <summary>
	/// Return true if the pool already exists.
	/// </summary>
	public bool HasPool(GameObject inPrefab) 
	{
		return HasPool(inPrefab.name);
	}
	
	public bool HasPool(string name)
	{
		return objectPools != null && objectPools.ContainsKey(name);
	}
	
	
	/// <summary>
	/// Deletes a specific object pool
	/// </summary>
	/// <param name='inPrefab'>
	/// Prefab whose object pool is deleted.
	/// </param>
	public void RemovePool(GameObject inPrefab) 
	{
		RemovePool(inPrefab.name);
	}
	
	public void RemovePool(string inPoolName)
	{
		ObjectPool pool;
		// This throws NullReferenceException if it is called before any pool has been created,
		// because objectPools is still null.
		if(objectPools.TryGetValue(inPoolName, out pool))
		{
			for(int i = 0; i < pool.all.Count; i ++)
			{
				GameObject inObject = pool.all[i];
				Destroy(inObject);
			}
			
			pool.all.Clear();
			pool.unused.Clear();
			
			// Removes the Object from the Pool Over all
			objectPools.Remove(inPoolName);
		}
		else
		{
			Dbg.Log("Trying to remove a pool that doesn't exist (" + inPoolName + ")");
		}
	}
	
	public void RemoveAllPools()
	{
		if(objectPools == null)
		{
			return;
		}
		
		foreach(ObjectPool pool in objectPools.Values)
		{
			for(int i = 0; i < pool.all.Count; i ++)
			{
				GameObject inObject = pool.all[i];
				Destroy(inObject);
			}
			
			pool.all.Clear();
			pool.unused.Clear();
		}
		
		objectPools.Clear();
	}
	
	/// <summary>
	/// Resets the object pool. (Use in case you want to reset everything to defaults and make all objects in the pool active == false)
	/// </summary>
	/// <param name='inPoolPrefab'>
	/// Prefab the pool was created from in CreatePool.
	/// </param>
	public void ResetPool(GameObject inPoolPrefab) 
	{
		ResetPool(inPoolPrefab.name);
	}
	
	public void ResetPool(string inPoolName)
	{
		ObjectPool pool;
		if(objectPools.TryGetValue(inPoolName, out pool))
		{	
			// Clears the queue
			pool.unused.Clear();
	
			// Resets everything to defaults as if starting at 0
			foreach(GameObject inObject in pool.all)
			{
				if(pool.reparentToPoolManager)
				{
					inObject.transform.parent = transform;
				}
				
				SetObjectActive(inObject, false, pool);

				// Enqueues all the objects for reocurring use later
				pool.unused.Enqueue(inObject);
			}
		}
		else
		{
			Dbg.Log("Trying to reset a pool that doesn't exist (" + inPoolName + ")");
		}
	}
	
	public void ResetAllPools()
	{
		// Calling this before any pool exists throws, because objectPools is null.
		foreach(string inPoolName in objectPools.Keys)
		{
			ResetPool(inPoolName);
		}
	}
	#endregion
	
	#region Middle Man Methods
	
	GameObject InstantiateForPool(GameObject inPrefab, ObjectPool pool)
	{
		GameObject instantiatedObject = Instantiate(inPrefab) as GameObject;
		// Setting the name drops Unity's "(Clone)" suffix, so the name lookup in Despawn still
		// matches the pool.
		instantiatedObject.name = inPrefab.name;
		
		if(pool.reparentToPoolManager)
		{
			instantiatedObject.transform.parent = transform;
		}
		
		SetObjectActive(instantiatedObject, false, pool);
		
		// Track this object in our "all" list.
		pool.all.Add(instantiatedObject);
		return instantiatedObject;
	}
	
	// Pull from the inactive queue and sets their properties + makes the object Active
	public GameObject Spawn (GameObject inPrefab, Vector3 inPosition, Quaternion inRotation)
	{
		return Spawn(inPrefab.name, inPosition, inRotation);
	}
	
	public GameObject Spawn (string inObjectPoolName, Vector3 inPosition, Quaternion inRotation)
	{
		GameObject poolObject = null;
		
		// Look up the pool
		ObjectPool pool;
		if(objectPools.TryGetValue(inObjectPoolName, out pool))
		{	
		
			if(pool.unused.Count > 0)
			{
				// Objects are handed out first in, first out; a grown instance is never enqueued
				// here, so it goes straight into use.
				poolObject = pool.unused.Dequeue();
			}
			else if(allowPoolsToGrow)
			{
				// Make more 
				poolObject = InstantiateForPool(pool.prefab, pool);
				
				Dbg.Log("The pool for " + inObjectPoolName + "is empty! Expanding pool size by 1.");
			}
			else
			{
				Dbg.Log("The pool for " + inObjectPoolName + " is empty! No object spawned.");
			}
			
			// Initialize our object
			if(poolObject != null)
			{
				poolObject.transform.position = inPosition;
				poolObject.transform.rotation = inRotation;
				
				SetObjectActive(poolObject, true, pool);
			}
			
		}
		else
		{
			Dbg.LogError("Trying to spawn " + inObjectPoolName + "which isn't part of the Object Pool! Must call CreateTilePool() First!");
			return null;
		}

		return poolObject;
	}
	
	public void Despawn (GameObject inPooledObject)
	{
		// Relies on the object keeping its pool name; if it has been renamed, the lookup fails and
		// the object is destroyed.
		Despawn(inPooledObject.name, inPooledObject);
	}
	
	public void Despawn (string inPoolName, GameObject inPooledObject)
	{
		ObjectPool pool;
		if(objectPools.TryGetValue(inPoolName, out pool))
		{	
			if(pool.reparentToPoolManager)
			{
				inPooledObject.transform.parent = transform;
			}
			
			SetObjectActive(inPooledObject, false, pool);
			
			// Add back to our unused queue
			if(!pool.unused.Contains(inPooledObject))
			{
				pool.unused.Enqueue(inPooledObject);
			}
		}
		else
		{
			Dbg.LogError("Trying to despawn object " + inPoolName + ", that isn't part of the Object Pool! Destroying instead.");
			Destroy(inPooledObject);
		}
	}
	
	// Put custom code here on Object Activation/Deactivation
	void SetObjectActive(GameObject inObject, bool inActive, ObjectPool inPool)
	{
		SharedUtils.SetActive(inObject, inActive);
	}
	#endregion
}
