using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps falling phantoms and one burst effect per created phantom, reusing them instead of
/// creating them during play.
/// </summary>
public class FallingPhantomsPool : MonoBehaviour
{
		public GameObject[] PreMadePool;


		private int nextAvailablePreMade = 0;

		public GameObject phantomPrefab;
		public GameObject phantomExplodeFXPrefab;

		public bool createIfPoolEmpty = false;

		private List<GameObject> _availablePhantoms;
		private List<FallingPhantom> _allPhantoms;

		private List<ParticleSystem> _explodeEffects;
		private int _explodeFXIndex;

		private List<FallingPhantom> _cachedPhantomSort;

		public int poolSize = 10;

		public List<FallingPhantom> PhantomList
		{
				get
				{
						return _allPhantoms;
				}
		}

		public static FallingPhantomsPool instance;

		private GameObject _phantomContainer;
		private GameObject _explodeFXContainer;

		void Start()
		{
				// create containers
				_phantomContainer = new GameObject("Phantoms");
				_phantomContainer.transform.parent = transform;

				_explodeFXContainer = new GameObject("Explode Effects");
				_explodeFXContainer.transform.parent = transform;

				_availablePhantoms = new List<GameObject>();
				_allPhantoms = new List<FallingPhantom>();

				_explodeEffects = new List<ParticleSystem>();

				// create phantoms
				for (int i = 0; i < poolSize; ++i)
				{
						CreatePhantomForPool();
				}
		}

		void OnEnable()
		{
				instance = this;
		}

		void OnDisable()
		{
				instance = null;
		}

		/// <summary>
		/// Creates a Single FallingPhantom. This method will Instantiate the phantom if our pool is not recognized. It will place the phantom under it its appropriate object then make it inactive
		/// </summary>
		void CreatePhantomForPool()
		{
				GameObject obj = null;

				// Pre-placed scene objects are used first; the prefab is instantiated only once
				// they run out.
				if (nextAvailablePreMade < PreMadePool.Length)
				{
						obj = PreMadePool[nextAvailablePreMade];
						nextAvailablePreMade++;  // only needed for the above initial block of premade. after that, we can skip this block!
				}
				else
				{
						obj = SharedUtils.Instance(phantomPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				}						

				obj.transform.parent = _phantomContainer.transform;
				obj.SetActive(false);

				_availablePhantoms.Add(obj);
				FallingPhantom phantom = obj.GetComponent<FallingPhantom>();
				_allPhantoms.Add(phantom);

				GameObject explodeObj = SharedUtils.Instance(phantomExplodeFXPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				explodeObj.transform.parent = _explodeFXContainer.transform;

				// An effect object without a ParticleSystem is not added, so the effect list can
				// be shorter than the phantom list.
				if (explodeObj.GetComponent<ParticleSystem>() != null)
				{
						explodeObj.GetComponent<ParticleSystem>().Stop();
						_explodeEffects.Add(explodeObj.GetComponent<ParticleSystem>());
				}
		}

		public GameObject Spawn(Vector3 inSpawnPos)
		{

				// With growth disabled and nothing free, index becomes -1 and the lookup below
				// throws.
				if (createIfPoolEmpty && _availablePhantoms.Count <= 0)
				{
						CreatePhantomForPool();
						poolSize++;
				}

				// Taking from the end keeps RemoveAt cheap, with no shifting of the list.
				int index = _availablePhantoms.Count - 1;
				GameObject phantom = _availablePhantoms[index];

				phantom.transform.position = inSpawnPos;
				phantom.SetActive(true);

				_availablePhantoms.RemoveAt(index);

				return phantom;
		}

		/// <summary>
		/// Spawns the phantom explosion at position and returns the object. Called by FallingPhantom UnParentTrail()
		/// </summary>
		public GameObject SpawnPhantomExplosion(Vector3 inPos)
		{
				ParticleSystem explodeSys = _explodeEffects[_explodeFXIndex];
				if (explodeSys)
				{
						explodeSys.Stop();
						explodeSys.gameObject.transform.position = inPos;
						explodeSys.Play();
				}

				// Effects are reused round-robin, so a new burst may cut off the oldest one still
				// playing.
				_explodeFXIndex = (_explodeFXIndex + 1) % _explodeEffects.Count;

				return explodeSys.gameObject;
		}

		public void Despawn(GameObject inPhantom)
		{
				if (inPhantom != null)
				{
						Vector3 pos = inPhantom.transform.position;
						// Moved well below the play area before hiding, so it never reappears at
						// its old spot.
						pos.y = -5f;
						inPhantom.transform.position = pos;

						inPhantom.SetActive(false);

						// Null is skipped, but nothing here stops the same object being added
						// twice.
						_availablePhantoms.Add(inPhantom);
				}

				// Keeps poolSize at least the free count.
				if (_availablePhantoms.Count > poolSize)
				{
						poolSize = _availablePhantoms.Count;
				}
				
		}

		/// <summary>
		/// Despawn all of the phantoms and stop all of the effects
		/// </summary>
		public void ResetPhantoms()
		{
				// Only active phantoms are returned, so inactive ones are not added to the free
				// list a second time.
				for (int i = 0; i < _allPhantoms.Count; ++i)
				{
						if (_allPhantoms[i].gameObject.activeSelf)
						{
								Despawn(_allPhantoms[i].gameObject);
						}
				}

				for (int i = 0; i < _explodeEffects.Count; ++i)
				{
						_explodeEffects[i].Stop(true);
						_explodeEffects[i].Clear(true);
				}
		}

		/// <summary>
		/// sorts all the active phantom renderers based on their velocity magnitude, the higher the velocity the higher the up in the queue
		/// </summary>
		public void SortPhantoms()
		{
				// setup cached list
				if (_cachedPhantomSort == null)
				{
						_cachedPhantomSort = new List<FallingPhantom>();
				}
				else
				{
						_cachedPhantomSort.Clear();
				}

				// go through all phantoms and determine their index in the list
				for (int i = 0; i < _allPhantoms.Count; ++i)
				{
						if (!_allPhantoms[i].gameObject.activeSelf)
						{
								continue;
						}

						// Squared speed keeps the order of real speeds without a square root.
						float magnitude = _allPhantoms[i].fpRigidbody.velocity.sqrMagnitude;
						bool placed = false;
						for (int j = 0; j < _cachedPhantomSort.Count; ++j)
						{
								float compArea = _cachedPhantomSort[j].fpRigidbody.velocity.sqrMagnitude;
								// Insertion sort, slowest first, so the fastest phantoms end at
								// the back with the highest queues.
								if (magnitude < compArea)
								{
										_cachedPhantomSort.Insert(j, _allPhantoms[i]);
										placed = true;
										break;
								}
						}

						if (!placed)
						{
								_cachedPhantomSort.Add(_allPhantoms[i]);
						}
				}

				// re calc the render queues based on the new indices                
				for (int i = 0; i < _cachedPhantomSort.Count; ++i)
				{
						// Slot 0 gets 3500, slot 2 gets 3506; the spacing of 3 leaves room between
						// neighbours, and higher queues draw later, on top.
						int queue = 3500 + (i * 3);
						_cachedPhantomSort[i].SetRenderQueue(queue);
				}
		}
}
