/*
 * Builds the endless vertical course by stacking pattern prefabs upward in y, each one placed
 * above the last by its own height plus spawnYGap. When the player climbs more than spawnBufferY
 * past the oldest pattern, a new one is added on top and the oldest is destroyed. spawnList
 * entries act as levels: the player's height picks the level, which sets scroll speed and the next
 * distance goal, and past the last entry the goal keeps growing by that entry's threshold while
 * speed rises by endLevelSpeedIncrement. Reset, run from MStart, clears and rebuilds everything,
 * including the goal, high score and session score marker lines.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjectSet
{
	public float levelScrollSpeed;
	public float distanceThreshold;
	public int bonusGems;
	public List<GameObject> spawnTiles;
}

public class FingerDodgeObjectSpawner : MiniGameObject
{
	public float objectSpeedMultiplier = 1f;

	FingerDodgeGameManager gameManager;

	public GameObject lineGoal;
	public GameObject lineHighScore;
	public GameObject lineSessionScore;

	public float lineZOffset;
	public float lineXOffset;

	public bool useSpawnTestList;

	public List<ObjectSet> spawnTestList;
	public List<ObjectSet> spawnList;
	public int percentChanceOfGemSpawning = 50;

	public Vector3 spawnOffset;

	public float spawnBufferY;
	public float spawnYGap;
	public float spawnStartY;

	/// <summary>
	/// Running y of the last spawned pattern; it only grows until Reset sets it back to zero.
	/// </summary>
	float currentSpawnY;
	float currentPatternSizeY;
	int currentLevel;
	float nextDistanceThreshold;
	public float endLevelSpeedIncrement;

	float newLevelScrollSpeed;
	float currentLevelScrollSpeed;

	int testIndex;

	List<Transform> lineObjects = new List<Transform>();
	/// <summary>
	/// Kept oldest first, so index 0 is always the lowest pattern, which MUpdate relies on.
	/// </summary>
	List<Transform> spawnedObjects = new List<Transform>();
	
	public List<Transform> SpawnedObjects
	{
		get
		{
			return spawnedObjects;
		}
	}

	public int CurrentLevel
	{
		get
		{
			return currentLevel;
		}
	}

	public override void MStart ()
	{
		base.MStart ();

		gameManager = (FingerDodgeGameManager)FingerDodgeGameManager.instance;
		gameManager.ObjectSpawner = this;

		// Reset uses gameManager, so it must come after the lookup above.
		Reset();

	}

	public void SpawnStart()
	{
		// Adds to the zero that Reset set; e.g. spawnStartY 10, spawnOffset.y 0, gap 2 and a first
		// pattern 8 high put that pattern at y 20.
		currentSpawnY += spawnStartY;

		// The goal line sits at y equal to the distance threshold, so world y and the displayed
		// metres share units.
		gameManager.GoalLine = SpawnLineObject(nextDistanceThreshold, this.lineGoal);
		gameManager.GoalLine.SetText(nextDistanceThreshold + "m");

		if (gameManager.DistanceRecord > 0f)
		{
			gameManager.HighScoreLine = SpawnLineObject(gameManager.DistanceRecord, lineHighScore);
		}
		else
		{
			gameManager.HighScoreLine = SpawnLineObject(0f, lineHighScore);
			gameManager.HighScoreLine.gameObject.SetActive(false);
		}

		// The session line shows only for a positive session best below the all-time record;
		// otherwise it is created but deactivated.
		if (gameManager.SessionRecord > 0f && gameManager.SessionRecord < gameManager.DistanceRecord)
		{
			gameManager.SessionScoreLine = SpawnLineObject(gameManager.SessionRecord, lineSessionScore);
		}
		else
		{
			gameManager.SessionScoreLine = SpawnLineObject(0f, lineSessionScore);
			gameManager.SessionScoreLine.gameObject.SetActive(false);
		}

		// Five patterns are stacked ahead at start, and MUpdate keeps that count by adding one for
		// each one removed.
		for (int i = 0; i < 5; ++i)
		{
			if (useSpawnTestList == true)
			{
				SpawnTestSet();
			}
			else
			{
				SpawnNextSet();
			}
		}

		// Both the current and the target scroll speed start at the level speed; SetLevel later
		// changes only NewScrollSpeed.
		currentLevelScrollSpeed = spawnList[currentLevel].levelScrollSpeed;
		
		gameManager.LevelScroller.NewScrollSpeed = currentLevelScrollSpeed;
		gameManager.LevelScroller.ScrollSpeed = currentLevelScrollSpeed;
		
	}

	/// <summary>
	/// spawnList must have at least one entry; counters are reset before SpawnStart reads them.
	/// </summary>
	public void Reset()
	{
		testIndex = 0;
		currentLevel = 0;
		currentSpawnY = 0f;
		nextDistanceThreshold = spawnList[0].distanceThreshold;
		gameManager.SetNextDistanceGoal(nextDistanceThreshold);
		ClearLineObjects();
		ClearSpawner();
		SpawnStart();
	}

	public void ClearSpawner()
	{
		foreach (Transform spawnObj in spawnedObjects)
		{
			// Audio objects are stopped and unparented first, so destroying the pattern does not
			// destroy them with it.
			RuntimeAudioObject[] RAOs = spawnObj.GetComponentsInChildren<RuntimeAudioObject>();
			foreach (RuntimeAudioObject RAO in RAOs)
			{
				RAO.Stop(false);
				RAO.transform.parent = null;
			}
			Destroy(spawnObj.gameObject);
		}

		spawnedObjects.Clear();
	}

	public void ClearLineObjects()
	{
		foreach (Transform spawnObj in lineObjects)
		{
			Destroy(spawnObj.gameObject);
		}

		lineObjects.Clear();
	}

	/// <summary>
	/// Same audio detach as ClearSpawner, for one pattern, then the list entry is dropped.
	/// </summary>
	void RemoveObjectAtIndex(int index)
	{
		RuntimeAudioObject[] RAOs = spawnedObjects[index].gameObject.GetComponentsInChildren<RuntimeAudioObject>();
		foreach (RuntimeAudioObject RAO in RAOs)
		{
			RAO.Stop(false);
			RAO.transform.parent = null;
		}
		Destroy(spawnedObjects[index].gameObject);
		spawnedObjects.RemoveAt(index);
	}
	
	/// <summary>
	/// Advances at most one level per call. With thresholds 100 and 250: at 101 the level goes 0 to
	/// 1 and the goal becomes 250; at 251, already on the last level, the goal becomes 500 and
	/// speed rises by endLevelSpeedIncrement, then 750, and so on.
	/// </summary>
	public void SetLevel(float inDistance)
	{
		if (inDistance > nextDistanceThreshold)
		{
			if (currentLevel < spawnList.Count - 1)
			{
				currentLevel++;
				nextDistanceThreshold = spawnList[currentLevel].distanceThreshold;
				currentLevelScrollSpeed = spawnList[currentLevel].levelScrollSpeed;
			
			}
			else
			{
				currentLevel = spawnList.Count - 1;
				nextDistanceThreshold += spawnList[currentLevel].distanceThreshold;
				currentLevelScrollSpeed += endLevelSpeedIncrement;
			
			}
			
			gameManager.SetNextDistanceGoal(nextDistanceThreshold);
			gameManager.LevelScroller.NewScrollSpeed = currentLevelScrollSpeed;
		}

		// The passed goal line stays where it is until the player is 10 units above it, then jumps
		// to the new goal.
		if (inDistance > gameManager.GoalLine.transform.position.y + 10f)
		{
			MoveLineObject(nextDistanceThreshold, gameManager.GoalLine.transform);
		}
	}

	public FingerDodgeGoalLine SpawnLineObject(float inPosY, GameObject spawnObject)
	{
		Vector3 spawnPosition = new Vector3(lineXOffset, inPosY, lineZOffset);
		GameObject lineObject;
		lineObject = (GameObject)Instantiate(spawnObject, spawnPosition, spawnObject.transform.rotation);
		// Lines are parented to the spawner and tracked so ClearLineObjects can destroy them.
		lineObject.transform.parent = transform;
		lineObjects.Add(lineObject.transform);
		return lineObject.GetComponent<FingerDodgeGoalLine>();
	}

	public void MoveLineObject(float inPosY, Transform inTrans)
	{
		inTrans.position = new Vector3(lineXOffset, inPosY, lineZOffset);

		// The label and effect always act on the goal line and nextDistanceThreshold, whichever
		// transform was passed.
		gameManager.GoalLine.SetText(nextDistanceThreshold + "m");
		gameManager.GoalLine.lineObjectFX.SetActive(true);
	}

	public void SpawnNextSet()
	{
		// Picks a tile uniformly from the current level; the integer overload excludes Count, so
		// every index is reachable.
		int tileSelect = Random.Range(0, spawnList[currentLevel].spawnTiles.Count);

		GameObject inSpawnObject = spawnList[currentLevel].spawnTiles[tileSelect];

		if (inSpawnObject == null)
		{
			// A null entry spawns nothing and leaves currentSpawnY unchanged.
			Dbg.LogError("FingerDodgeObjectSpawner - There is an emty entry in the Spawn List for Element: " + currentLevel + " - Tile: " + tileSelect);
		}
		else
		{
			currentPatternSizeY = inSpawnObject.GetComponent<ObjectPatternSpawner>().gridSize.y;

			// The step up from the previous pattern uses the new pattern's own grid height.
			float yOffset = spawnOffset.y + currentPatternSizeY + spawnYGap;
			
			GameObject spawnedObject = null;
			
			Vector3 currentSpawnPos = Vector3.zero;

			currentSpawnY += yOffset;

			currentSpawnPos = new Vector3(spawnOffset.x, currentSpawnY, spawnOffset.z);
			spawnedObject = (GameObject)Instantiate(inSpawnObject, currentSpawnPos, inSpawnObject.transform.rotation);
			spawnedObject.transform.parent = transform;
			spawnedObjects.Add(spawnedObject.transform);
		}

	}

	void SpawnTestSet()
	{
		// Test mode walks the current level's test tiles in order and wraps to the start; the
		// testIndex++ below moves to the next tile after use.
		if (testIndex >= spawnTestList[currentLevel].spawnTiles.Count)
		{
			testIndex = 0;
		}

		float patternSizeY = spawnTestList[currentLevel].spawnTiles[testIndex].GetComponent<ObjectPatternSpawner>().gridSize.y;
		
		float yOffset = spawnOffset.y + patternSizeY + spawnYGap;
		
		GameObject spawnedObject = null;
		
		Vector3 currentSpawnPos = Vector3.zero;
		currentSpawnY += yOffset;
		

		currentSpawnPos = new Vector3(spawnOffset.x, currentSpawnY, spawnOffset.z);
		spawnedObject = (GameObject)Instantiate(spawnTestList[currentLevel].spawnTiles[testIndex], currentSpawnPos, spawnTestList[currentLevel].spawnTiles[testIndex++].transform.rotation);
		spawnedObject.transform.parent = transform;
		spawnedObjects.Add(spawnedObject.transform);

		// Test mode sets the scroll speed directly on each spawn instead of going through
		// SetLevel.
		gameManager.LevelScroller.ScrollSpeed = spawnTestList[currentLevel].levelScrollSpeed;
		
	}

	public override void MUpdate ()
	{
		base.MUpdate();

		if (gameManager.GameStart)
		{
			if (spawnedObjects.Count > 0)
			{
				// Written every frame into the static field that all obstructions read.
				FingerDodgeObstructions.speedScaleMultiplier = objectSpeedMultiplier;
				// Rounds up, e.g. a player y of 12.3 tracks as 13.
				float trackedDistance = Mathf.Ceil(gameManager.Player.transform.position.y);
							
				if (useSpawnTestList == false)
				{
					SetLevel(trackedDistance);
				}			
				
				// E.g. spawnBufferY 15 and tracked distance 40 remove the lowest pattern once its
				// y is below 25; at most one is recycled per frame.
				if (spawnedObjects[0].position.y < trackedDistance - spawnBufferY)
				{
					if (useSpawnTestList == true)
					{
						SpawnTestSet();
					}
					else
					{
						SpawnNextSet();
					}
				
					RemoveObjectAtIndex(0);
				}
			}
		}
	}
}
