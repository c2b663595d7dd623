/*
 * Fills a trigger box with randomly placed, rotated and scaled copies of a prefab and keeps
 * topping it up over time. MStart creates a parent object for the copies and can spawn up to
 * maxSpawns at once. After that, MUpdate runs every spawnTime seconds, removing at most one oldest
 * copy and adding another batch of up to spawnSize, without ever exceeding maxSpawns.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class InteractiveSpawner : Interactive 
{	
	public int maxSpawns = 100;
	public int spawnSize = 5;
	public float spawnTime = 2;
	public Interactive prefab;

	public bool killOldest = true;
	public bool spawnAllOnInit = true;
	public bool hitOthers = true;

	public float minSpawnScale = 1.0f ;
	public float maxSpawnScale = 1.25f ;
	
	[Tooltip("Minimum rotation to spawn interactive prefab")]
	public Vector3 minSpawnRotation = new Vector3 (0,0,0);

	[Tooltip("Maximum rotation to spawn interactive prefab")]
	public Vector3 maxSpawnRotation = new Vector3 (360,360,360);

	private int _index ;
	private GameObject _interactiveParent;
	private float _spawnTimer;
	private BoxCollider _boxCollider;
	private List<Interactive> _interactives = new List<Interactive>();

	public override void MStart()
	{
		base.MStart();
		_boxCollider = gameObject.GetComponent<BoxCollider>();
		_boxCollider.isTrigger = true;
		_interactiveParent = new GameObject("InteractiveParent");
		_spawnTimer = spawnTime ;

		if(!hitOthers)
		{
			int temp = LayerMask.NameToLayer("InteractivePhysObject") ;
			// This is a global physics setting, so it affects every object on that layer, not only
			// these copies.
			Physics.IgnoreLayerCollision(temp, temp);
		}

		if (spawnAllOnInit)
		{
			while (_interactives.Count < maxSpawns)
			{
				InstanceInteractive();
			}
		}
	}
	
	public override void MUpdate()
	{
		base.MUpdate();

		// A spawnTime of zero or less leaves the timer idle, so no periodic spawning happens.
		if (_spawnTimer>0)
		{
			_spawnTimer -= Time.deltaTime;
			if (_spawnTimer<=0)
			{
				_spawnTimer = spawnTime;
				DestroyOldest();
				InstanceInteractive();
			}
		}
	}

	private void DestroyOldest()
	{
		// Example with spawnSize 5 and no initial fill: counts go 5, then 10, then 9 plus 5 to 14,
		// since only one copy is removed per tick.
		if (killOldest && (_interactives.Count > spawnSize))
		{
			GameObject spawnObject = _interactives[0].gameObject;
			Destroy(spawnObject);
			_interactives.RemoveAt(0);
		}
	}

	private void InstanceInteractive()
	{
		if(_interactives.Count >= maxSpawns)
			return;

		for (int i = 0; i < spawnSize; i++)
		{
			if(_interactives.Count >= maxSpawns)
				return;

			Vector3 position = SharedUtils.Zero;

			position +=  SharedUtils.GetRandomPointInBoxCollider(_boxCollider);
			
			float randRotX = SharedUtils.Randomize(minSpawnRotation.x, maxSpawnRotation.x);
			float randRotY = SharedUtils.Randomize(minSpawnRotation.y, maxSpawnRotation.y);
			float randRotZ = SharedUtils.Randomize(minSpawnRotation.z, maxSpawnRotation.z);

			Vector3 rotation = SharedUtils.Zero;
			rotation.x = randRotX;
			rotation.y = randRotY;
			rotation.z = randRotZ;

			Interactive tempInteractive = SharedUtils.Instance(prefab, position, SharedUtils.Identity ) as Interactive;
			tempInteractive.transform.eulerAngles =   rotation;

			float randScale = SharedUtils.Randomize(minSpawnScale, maxSpawnScale) ;
			tempInteractive.transform.localScale =   SharedUtils.One * randScale;

			// _index is never reset, so names stay unique after older copies are destroyed.
			tempInteractive.gameObject.name = "Interactive " + _index;
			tempInteractive.transform.parent = _interactiveParent.transform;

			_interactives.Add(tempInteractive);	
			_index++;
		}
	}
	
}
