/*
 * Builds a 4x4x4 block of 64 cubes in which each of 32 picture IDs appears on exactly two cubes,
 * shuffled from a seed so that the same seed gives the same layout. Init must run first. It fills
 * and shuffles the ID array, spawns the cubes and a small explosion pool, then places each cube
 * and sets its icon texture and offset. removeMatch and highlightSelection then search the live
 * cubes by picture ID and skip any already destroyed.
 */
using UnityEngine;


public class CubeHolder : MonoBehaviour {
	
	GameObject[] _cubes;
	public GameObject cubePrefab;
	
	public Texture2D altTexture;
	public GameObject cubeExplode;
	
	
	int[] _indexes;
	
	GameObject[] _explosions;
	private const int EXPLOSION_COUNT = 8;


	int _explosionIndex;
	
	public void Init( int seed )
	{
		_cubes = new GameObject[64];
		_indexes = new int[64];
		_explosions = new GameObject[EXPLOSION_COUNT];
		
		_indexes[0] = 0;
		_indexes[1] = 0;
		// The loop starts at 1 because slot pair 0 is filled just above; i runs to 31, so each ID
		// from 0 to 31 fills two adjacent slots.
		for ( int i = 1; i < ( _indexes.Length / 2 ); ++i )
		{
			_indexes[ ( i * 2 ) ] = i;
			_indexes[ ( ( i * 2 ) + 1 ) ] = i;
		}
		
		Random.seed = seed;
		randomizeArray(_indexes);
		
		for ( int i = 0; i < _cubes.Length; ++i )
		{
			_cubes[i] = SharedUtils.Instance( cubePrefab ) as GameObject;
			_cubes[i].transform.parent = transform;
			MatchingCubeCube mge = _cubes[i].GetComponent<MatchingCubeCube>();
			mge._textureID = _indexes[i];
		}
		
		for ( int i = 0; i < _explosions.Length; ++i )
		{
			_explosions[i] = SharedUtils.Instance( cubeExplode ) as GameObject;
		}
		
		int count = 0;
		for ( int i = 0; i < 4; ++i )
		{
			for ( int j = 0; j < 4; ++j )
			{
				for ( int k = 0; k < 4; ++k )
				{
					// Subtracting 1.5 centres the grid on the holder, so indices 0 to 3 map to
					// -1.5, -0.5, 0.5 and 1.5.
					_cubes[count].transform.localPosition = new Vector3( i - 1.5f, j - 1.5f, k - 1.5f );
					MeshRenderer m = _cubes[count].transform.Find("Icon_Mesh").GetComponent<MeshRenderer>();
					// IDs 16 to 31 use altTexture, because one sheet holds only 16 icons.
					if ( _indexes[count] >= 16 )
					{
						m.material.mainTexture = altTexture;
					}
					m.material.mainTextureOffset = getTextureOffsetFromIndex( _indexes[count] );
					count++;
				}
			}
		}
		
		transform.Rotate( -16, 49, -16, Space.Self);
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Maps an ID to its cell in a 4x4 icon sheet and folds 16 to 31 onto the second sheet.
	/// Example: 22 becomes 6, giving x = 1 * 0.25 = 0.25 and y = 2 * 0.25 = 0.5.
	/// </summary>
	Vector2 getTextureOffsetFromIndex( int index )
	{
		if ( index >= 16 )
		{
			index -= 16;
		}
		Vector2 v = new Vector2();
		v.x = (int)((float)index / 4) * 0.25f;
		v.y = (index % 4) * 0.25f;
		return v;
	}
	
	int[] randomizeArray( int[] array )
	{
		int l  = array.Length - 1;
		// Swaps in place with random positions from 0 to l; swapping keeps each ID's count of two.
		for ( int i = 0; i < l; ++i )
		{
			int r = (int)(Random.value * l);
			int i2 = array[i];
			array[i] = array[r];
			array[r] = i2;
		}
		return array;
	}
	
	/// <summary>
	/// Finds the first two live cubes with this ID, shows explosions at both, destroys both and
	/// returns 1; returns 0 if fewer than two remain.
	/// </summary>
	public int removeMatch( int id  )
	{
		int removedCount = 0;
		MatchingCubeCube mge0 = null;
		for ( int i = 0; i < _cubes.Length; ++i )
		{
			if ( _cubes[i] )
			{
				MatchingCubeCube mge = _cubes[i].GetComponent<MatchingCubeCube>();
				if (mge._textureID == id)
				{
					if ( mge0 )
					{
						// Uses the pool slot at _explosionIndex wrapped to the pool size, plus the
						// slot after it. Turning SetActive off then on restarts an effect that is
						// already showing.
						int e = (int)Mathf.Repeat(_explosionIndex, _explosions.Length);
						_explosions[e].transform.parent = transform;
						_explosions[e].transform.localPosition = mge0.transform.localPosition;
						_explosions[e].SetActive(false);
						_explosions[e].SetActive(true);
						e++;
						_explosions[e].transform.parent = transform;
						_explosions[e].transform.localPosition = mge.transform.localPosition;
						_explosions[e].SetActive(false);
						_explosions[e].SetActive(true);
						
						Destroy(mge0.transform.gameObject);
						Destroy(mge.transform.gameObject);
						
						removedCount = 1;
						break;
					}
					else
					{
						mge0 = mge;
					}
				}
			}
		}
		
		return removedCount;
	}
	
	public MatchingCubeCube highlightSelection( int id, bool localPlayer )
	{
		for ( int i = 0; i < _cubes.Length; ++i )
		{
			if ( _cubes[i] )
			{
				MatchingCubeCube mge = _cubes[i].GetComponent<MatchingCubeCube>();
				if (mge._textureID == id)
				{
					mge.Highlight(localPlayer);
					return mge;
				}
			}
		}
		
		return null;
		
	}
	
}
