using UnityEngine;
using System.Collections;

public class ObjectPatternSpawner : MonoBehaviour
{
	#region public varibles
	public PatternObjects patternObjects;
	public Vector2 gridSize = new Vector2(4, 4);
	[HideInInspector]
	public float gridZoom = 1;
	#endregion
	#region Private variables
	[HideInInspector]
	public int currentGridObjectCount;
	[HideInInspector]
	public float gridElementSize;
	[HideInInspector]
	public int selectedGridObj;
	[HideInInspector]
	public GridObjectType currentGridObj;
	private float currentSpawnPosX;
	private float currentSpawnPosY;
	
	/// <summary>
	/// The grid spawn pattern.
	/// Stores the values in a 2dArray mapped to a 1dArray[16]
	/// each value is the index of the prefab to spawn in that position.
	/// </summary>
	[HideInInspector]
	public int[] gridSpawnPattern = new int[16];
	[HideInInspector]
	public string[] gridSpawnPatternGUID = new string[16];
	#endregion
	#region region
	void Start()
	{
		CreatePattern();
		currentGridObjectCount = patternObjects.gridObjectList.Count;
	}
	/// <summary>
	/// Creates the pattern.
	/// Spawns the prefabs that match the gridSpawnPattern.
	/// </summary>
	void CreatePattern()
	{
		if (patternObjects.gridObjectList[0].spawnObj != null)
		{	//Default size if not set
			if (gridElementSize == 0)
			{
				gridElementSize = patternObjects.gridObjectList[0].spawnObj.transform.localScale.x;
			}
			// Rows run along y and columns along x, and the flat index is y * gridSize.x + x. On a
			// 4 by 4 grid, cell (1,2) is 9, and the last cell (3,3) is 15, the final of the 16 GUID
			// slots.
			for (int y = 0; y < gridSize.y; y++)
			{
				for (int x = 0; x < gridSize.x; x++)
				{
					int spawnIndex = -1;
					
					// Get the GUID
					string guid = this.GetGUIDFromIndex(x, y);
					
					GridObjectType gridObject = this.GetGridObjectByGUID(guid);
					if (gridObject != null)
					{
						// We can set the spawn index again (hopefully no change)
						spawnIndex = gridObject.currentIndex;
					}
					
					// Only indices above the list count are rejected here, so an index equal to
					// the count still passes this check.
					if (spawnIndex > patternObjects.gridObjectList.Count)
					{
						Dbg.LogError("OBJECT PATTERN MAKER: Object At Index: " + spawnIndex + " doesn't exist in gridObjectList");
						continue;
					}
					
					// A value of -1 marks an empty cell. Only cells whose GUID resolves to a grid
					// object get a spawn index.
					if (spawnIndex != -1)
					{
						// We should be able to use the gridObject directly now to spawn
						if (gridObject != null)
						{
							GameObject newObject = gridObject.spawnObj;					
							if (newObject == null)
							{
								Dbg.LogError("OBJECT PATTERN MAKER: Object At Index: " + spawnIndex + " is NULL!");
								continue;
							}
							
							//spawn the object with a slight delay to avoid spawning exceptions.
							StartCoroutine(
								
								SpawnObject(
									newObject,
									new Vector3(
										(currentSpawnPosX + (gridElementSize * x)),
										(currentSpawnPosY - (gridElementSize * y)),
										0)
								)
							
							);
						}
						else
						{
							Dbg.LogError("OBJECT PATTERN MAKER: Grid Object is Missing from Pattern: " + gameObject.name, gameObject);
						}
					}
				}

				// Doubling the position per row leaves both values at zero when they start at
				// zero.
				currentSpawnPosX += currentSpawnPosX;
				currentSpawnPosY += currentSpawnPosY;
			}
		}
		else
		{
			Dbg.LogWarning("OBJECT PATTERN MAKER: Object Not Set for Current Spawn Item!!!");
		}
	}
	
	/// <summary>
	/// Spawns the Object with a slight time delay to avoid spawning exceptions.
	/// </summary>
	/// <param name="inObject">Object prefab to spawn</param>
	/// <param name="inPosition">Local position of the new object</param>
	/// <returns></returns>
	IEnumerator SpawnObject(GameObject inObject, Vector3 inPosition)
	{
		// Every object is spawned one coroutine tick later than CreatePattern, about 0.01 seconds.
		yield return new WaitForSeconds(0.01f);
		// The prefab's own rotation is kept, while the position is set as a local offset after
		// parenting.
		GameObject cObject =  (GameObject)Instantiate(inObject, Vector3.zero, inObject.transform.rotation);
		cObject.transform.parent = this.transform;
		cObject.transform.localPosition = inPosition;
	}
	
	#endregion
	#region GRID OBJECT LIST
	public void UpdategridObjectList()
	{
		selectedGridObj = 0;
		// Both methods need at least one entry in the list, because element 0 is read before
		// anything else.
		currentGridObj = patternObjects.gridObjectList[selectedGridObj];
	}
	
	public void ResetgridObjectList()
	{
		selectedGridObj = 0;
		currentGridObj = patternObjects.gridObjectList[selectedGridObj];
		// currentGridObj keeps a reference to the first entry even after the list is cleared.
		patternObjects.gridObjectList.Clear();
	}

	public string GetGUIDFromGridIndex(int inX, int inY)
	{
		// A stored -1 returns an empty GUID instead of indexing the list.
		int index = gridSpawnPattern[(inY * (int)gridSize.x) + inX];
		string guid = string.Empty;
		
		if (index != -1)
		{
			guid = patternObjects.gridObjectList[index].itemGUID;
		}
		
		return guid;
	}

	public int GetGridItemIndex(string inGUID)
	{
		GridObjectType gridObjType = GetGridObjectByGUID(inGUID);
		
		// Returns -1 when the GUID matches no entry, as List.IndexOf does for an item it cannot
		// find.
		return patternObjects.gridObjectList.IndexOf(gridObjType);
	}
	#endregion

	public GridObjectType GetGridObjectByGUID(string inGUID)
	{
		GridObjectType go = patternObjects.gridObjectList.GetItemWithGUID(inGUID);

		return go;
	}
	
#region GridSpawnPatternEncoding
	/// <summary>
	/// Sets the grid spawn pattern. Adds the given object at the specified grid x,y.
	/// </summary>
	/// <param name="inX">In x.</param>
	/// <param name="inY">In y.</param>
	/// <param name="inValue">In value.</param>
	public void SetGridSpawnPattern(int inX, int inY, int inValue, string inGUID)
	{
		int index = (inY * (int)gridSize.x) + inX;

		// Set the GUID
		gridSpawnPatternGUID[index] = inGUID;

		// Set the index
		gridSpawnPattern[index] = inValue;
	}

	/// <summary>
	/// Gets the GUID Value at the given X,Y index in the pattern.
	/// </summary>
	/// <returns>The GUID Value.</returns>
	/// <param name="inX">In x.</param>
	/// <param name="inY">In y.</param>
	public string GetGUIDFromIndex(int inX, int inY)
	{
		string retVal = gridSpawnPatternGUID[(inY * (int)gridSize.x) + inX];
		
		if (retVal == null)
		{
			retVal = null;
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Gets the grid spawn pattern index.
	/// </summary>
	/// <returns>The grid spawn pattern.</returns>
	/// <param name="inX">In x.</param>
	/// <param name="inY">In y.</param>
	public int GetGridSpawnPattern(int inX, int inY)
	{
		return gridSpawnPattern[(inY * (int)gridSize.x) + inX];
	}
	
#endregion
}

[System.Serializable]
public class GridObjectType : FancyListItem
{
	public GameObject	spawnObj;
	public int			currentIndex;
	/// <summary>
	/// Color components run from 0 to 1, so 255 gives an overbright red with full alpha.
	/// </summary>
	public Color		color		= new Color(255, 0, 0, 255);
	public Vector2		objectSize	= new Vector2(1.0f, 1.0f);	// NOTE: this is multipliere
	
	public override void OnGUI() 
	{
		ListGUIInt("Index", ref this.currentIndex);
		ListGUIObject("Spawn Object", ref this.spawnObj);
		ListGUIColor("Spawn Object Color", ref this.color);
		ListGUIVector2("Object Size", ref this.objectSize);
	}
}

[System.Serializable]
public class GridObjectTypeList : FancyList<GridObjectType>
{
	/// <summary>
	/// After a removal every remaining item's currentIndex is renumbered to its list position, so
	/// any stored pattern indices can point at different items.
	/// </summary>
	public override void OnRemove(GridObjectType removed)
	{
		for (int i = 0; i < list.Count; i++)
		{
			// Reset the current indexes
			list[i].currentIndex = i;
		}
	}
}
