/*
 * Builds the scrolling ground as a chain of tiles stacked upward, each made from the first terrain
 * type, decorated with random elements and rotated -90 degrees on x. MUpdate adds the next tile
 * when the level scroller climbs to within one tile height of the newest one, and only the four
 * newest tiles are kept. RestartGame calls ResetSpawner, which destroys every tile and rebuilds
 * from the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class FingerDodgeLevelSpawner : MiniGameObject
{

	FingerDodgeGameManager gameManager;

	public float startPosY;

	List<GameObject> spawnedGroundSets = new List<GameObject>();

	float groundTileSize;

	public float zOffset;

	int spawnCountTotal;

	float currentSpawnPosY;
	public List<GameObject> terrainTypes; 
	public List<GameObject> terrainElements;

    
	public float groundTileHeight;

	public override void MStart()
	{
		base.MStart();
		gameManager = (FingerDodgeGameManager)FingerDodgeGameManager.instance;
		gameManager.TerrainSpawner = this;
		SpawnerInit();
	}

	void SpawnerInit()
	{
		currentSpawnPosY = 0f;
		spawnCountTotal = 0;
		SpawnGroundSet();
		
	}

	void ClearSpawner()
	{
		
		
		foreach(GameObject spawnedObj in spawnedGroundSets)
		{
			Destroy(spawnedObj);
		}
		spawnedGroundSets.Clear();
		
	}

	public void ResetSpawner()
	{
		// Clearing before init restarts the tile count at zero, so the first tile returns to
		// startPosY.
		ClearSpawner();
		SpawnerInit();
	}

	void SpawnGroundSet()
	{
		// Tile n sits at startPosY + n * groundTileHeight; with height 10 and start -5, tiles land
		// at -5, 5, 15 and so on.
		currentSpawnPosY = ((groundTileHeight * spawnCountTotal) + startPosY);
        
        
        
		GameObject newGroundSet = Instantiate(terrainTypes[0],
									new Vector3(0f, currentSpawnPosY, zOffset),
									 Quaternion.identity) as GameObject;


		if (terrainElements != null && terrainElements.Count > 0 && terrainElements[0] != null)
		{
		    var rand1 = Random.Range(0, 2);
		    // Integer Range excludes its upper bound, so x offsets run from -5 to 4.
		    var rand2 = Random.Range(-5, 5);
		    var rand3 = Random.Range(0, terrainElements.Count);

		    if (rand1 == 2)
		    {
		        var newObj = Instantiate(terrainElements[rand3],
		            new Vector3(rand2, currentSpawnPosY + 0.1f, zOffset), Quaternion.identity) as GameObject;
		        newObj.transform.parent = newGroundSet.transform;
		    }
		    else
		    {
		        // Two decorations are placed a quarter tile height in front of and behind zOffset,
		        // each with its own random element and x.
		        var moveByAmount = groundTileHeight/4;
		        var newObj = Instantiate(terrainElements[rand3],
		            new Vector3(rand2, currentSpawnPosY + 0.1f, zOffset + moveByAmount), Quaternion.identity) as GameObject;
		        newObj.transform.parent = newGroundSet.transform;

		        rand3 = Random.Range(0, terrainElements.Count);
		        rand2 = Random.Range(-5, 5);

		        var newObj2 = Instantiate(terrainElements[rand3],
		            new Vector3(rand2, currentSpawnPosY + .10f, zOffset - moveByAmount), Quaternion.identity) as GameObject;
		        newObj2.transform.parent = newGroundSet.transform;
		    }
		}
		

		// Rotated and parented after the decorations are attached, so they turn with the tile.
		newGroundSet.transform.eulerAngles = new Vector3(-90f, 0f, 0f);
		newGroundSet.transform.parent = transform;
		spawnedGroundSets.Add(newGroundSet);
		// Adding a fifth tile destroys the oldest, with its decorations, so four tiles remain.
		if (spawnedGroundSets.Count == 5)
		{
			Destroy(spawnedGroundSets[0]);
			spawnedGroundSets.RemoveAt(0);
		}
		spawnCountTotal++;
	}

	public override void MUpdate()
	{
		base.MUpdate();

		// Example: with height 10, startPosY 0 and the scroller at 0, tiles at 10 and 20 are added
		// on the next two frames, then spawning waits until the scroller reaches 10. At most one
		// tile is added per frame.
		if (gameManager.LevelScroller.transform.position.y >= (currentSpawnPosY - groundTileHeight))
		{
			SpawnGroundSet();
		}
	}

}
