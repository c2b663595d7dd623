/*
 * Builds an endless run of ground tiles ahead of a target along the x axis, drawing every tile
 * from the game's pool manager and returning tiles to the pool once they fall far enough behind.
 * Start must run before generating, because it records the start position and creates the pools;
 * Update does nothing until SetTarget supplies a target, and Reset despawns everything and clears
 * the target again. Each new tile is a checkpoint, a test, a tutorial or a random template tile,
 * in that priority. The choice depends on distance, which the game manager derives from the next
 * tile position. The same distance bands and endless parameters also set the target speed and
 * checkpoint rewards that other code queries.
 */
using UnityEngine;
using System.Collections.Generic;
using Minigames.PhantomRunner;

public class PhantomRunLevelGenerator : MonoBehaviour {
	
	[System.Serializable]
	public class Template {
		/// <summary>
		/// For entries in templates this is the upper bound of the distance band the template
		/// covers and also the distance of its checkpoint; for the test template it is the spacing
		/// between repeating checkpoints.
		/// </summary>
		public float distanceThreshold;
		public int checkpointGemReward;
		public float targetSpeed;
		public GameObject[] tiles;
		/// <summary>
		/// Read only for the test template; normal template checkpoints always come from the
		/// distance thresholds.
		/// </summary>
		public bool doCheckpoint = true;
	}
	
	[Header("Testing")]
	public bool doTestTemplate;
	public Template testTemplate;
	
	[Header("Tutorial")]
	public bool forceTutorialOn;
	/// <summary>
	/// Its tiles are laid once each in array order, after which random template tiles take over.
	/// </summary>
	public Template tutorialTempates;
	
	[Header("Tile Templates")]
	public Template[] templates;
	
	[Header("Random Background")]
	public float backgroundSpawnChance;
	public float backgroundSpawnDistance;
	public GameObject[] backgroundObstacles;
	
	[Header("Endless Parameters")]
	public float endlessCheckpointDistance = 500f;
	public int endlessCheckpointReward = 50;
	public float endlessCheckpointSpeedIncrease = 2f;
	
	/// <summary>
	/// Tiles keep spawning until the next tile position is this far ahead of the target, e.g. 50
	/// units past a target at x = 100 means tiles up to x = 150.
	/// </summary>
	public float createTileDistance = 50f;
	public float destroyTileDistance = 20f;
	
	/// <summary>
	/// Starts as the inspector value, which Start saves so Reset can return here, and then advances
	/// by each spawned tile's length.
	/// </summary>
	public Vector3 nextGroundTilePos;
	public GameObject checkPointTile;
	/// <summary>
	/// Kept in spawn order, so the earliest entries are the furthest behind the target.
	/// </summary>
	List<TerrainTile> _activeGroundTiles;
	List<GameObject> _activeBackgroundObstacles;
	
	Vector3 _startGroundTilePos;
	int _tutorialTileCount;
	int _testTileCount;
	
	Vector3 _prevGroundTilePos;
	
	float _prevBackgroundSpawnX;
	/// <summary>
	/// Background obstacles are held back until the spawn edge passes the end of the last tutorial
	/// tile.
	/// </summary>
	float _tutorialEndX;
	
	PhantomRunGameManager _game;
	GameObjectPoolManager _poolManager;
	GameObject _target;
	
	/// <summary>
	/// Set right after a checkpoint is chosen so that the next tile cannot also be a checkpoint.
	/// </summary>
	bool _noCheckpointRepeat;
	
	void Start() {
		_activeGroundTiles = new List<TerrainTile>();
		_activeBackgroundObstacles = new List<GameObject>();
		_startGroundTilePos = nextGroundTilePos;
		_prevGroundTilePos = nextGroundTilePos;
		_prevBackgroundSpawnX = nextGroundTilePos.x;
		_tutorialTileCount = 0;
		_testTileCount = 0;
		_tutorialEndX = 0f;
		_game = PhantomRunGameManager.instance as PhantomRunGameManager;
		_poolManager = _game.poolManager;
		SetupTilePools();
	}
	
	/// <summary>
	/// Replaces inspector rewards with balance chart values where they exist; entries that are
	/// missing leave the current values in place.
	/// </summary>
	public void SetupCheckpointRewards()
	{
		MiniGameBalanceDef balanceDef = MiniGameBalanceChartData.GetDefWithDefID("20420", true);
		if (balanceDef != null)
		{
			endlessCheckpointReward = balanceDef.Int;
		}
		
		for (int i = 0; i < templates.Length; ++i)
		{
			// Template i reads the entry named with i + 1, so templates[0] uses
			// "PhantomRun_Checkpoint1".
			MiniGameBalanceDef defGem = MiniGameBalanceChartData.GetDefWithDefName("PhantomRun_Checkpoint"+(i+1), false);
			if (defGem != null)
			{
				templates[i].checkpointGemReward = defGem.Int;
			}
		}
	}
	
	void Update() {
		if (_target != null) {
			UpdateGroundTiles();
		}
	}
	
	/// <summary>
	/// Creates a pool only for prefabs that have none yet, so a prefab shared by several templates
	/// gets one pool; test tiles start with two instances and every other kind starts with one.
	/// </summary>
	void SetupTilePools() {
		if (_poolManager == null) {
			return;
		}
		foreach (GameObject t in testTemplate.tiles) {
			if (!_poolManager.HasPool(t)) {
				_poolManager.CreatePool(t, 2, true);
			}
		}
		foreach (GameObject t in tutorialTempates.tiles) {
			if (!_poolManager.HasPool(t)) {
				_poolManager.CreatePool(t, 1, true);
			}
		}
		foreach (Template temp in templates) {
			foreach (GameObject t in temp.tiles) {
				if (!_poolManager.HasPool(t)) {
					_poolManager.CreatePool(t, 1, true);
				}
			}
		}
		if (!_poolManager.HasPool(checkPointTile)) {
			_poolManager.CreatePool(checkPointTile, 1, true);
		}
		foreach (GameObject t in backgroundObstacles) {
			if (!_poolManager.HasPool(t)) {
				_poolManager.CreatePool(t, 1, true);
			}
		}
	}
	
	void UpdateGroundTiles() {
		Vector3 targetPos = _target.transform.position;
		Template template;
		int templateIndex;
		
		// Several tiles can be laid in one frame, for example at the start or after a large jump,
		// until the spawn edge is filled.
		while (nextGroundTilePos.x < targetPos.x + createTileDistance) {
			// The template is chosen by the distance at the spot where the tile will start, not by
			// where the target is.
			templateIndex = GetCurrentTempateIndex();
			template = templates[templateIndex];
			bool doCheckpoint = DoCheckpointTile(_prevGroundTilePos.x, nextGroundTilePos.x);
			bool showTutorialTile = forceTutorialOn || _game.DoTutorial;
			bool isTutorial = false;
			GameObject tile = null;
			if (doCheckpoint && checkPointTile != null) {
				tile = _poolManager.Spawn(checkPointTile, nextGroundTilePos, Quaternion.identity);
			} else if (doTestTemplate && testTemplate.tiles.Length > 0) {
				tile = _poolManager.Spawn(testTemplate.tiles[_testTileCount], nextGroundTilePos, Quaternion.identity);
				// Test tiles cycle, so with three tiles the order is 0, 1, 2, 0, 1 and so on.
				_testTileCount = (_testTileCount + 1) % testTemplate.tiles.Length;
			} else if (showTutorialTile && _tutorialTileCount < tutorialTempates.tiles.Length) {
				tile = _poolManager.Spawn(tutorialTempates.tiles[_tutorialTileCount], nextGroundTilePos, Quaternion.identity);
				++_tutorialTileCount;
				isTutorial = true;
			} else {
				int index = Random.Range(0, template.tiles.Length);
				tile = _poolManager.Spawn(template.tiles[index], nextGroundTilePos, Quaternion.identity);
			}
			TerrainTile terrain = null;
			if (tile) {
				terrain = tile.GetComponent<TerrainTile>();
			}
			// The previous position is recorded before advancing so the next DoCheckpointTile call
			// sees the span this tile covers.
			_prevGroundTilePos = nextGroundTilePos;
			if (terrain) {
				nextGroundTilePos.x += terrain.length;
				_activeGroundTiles.Add(terrain);
				
				if (isTutorial) {
					_tutorialEndX = nextGroundTilePos.x;
				}
			} else {
				// A spawn that gives no TerrainTile still moves the position forward by a fixed 20
				// units, which keeps the while loop from stalling.
				nextGroundTilePos.x += 20;
			}
		}
		
		// A tile is removed once its far end is more than destroyTileDistance behind the target;
		// because the list is in spawn order, the scan stops at the first tile still in range.
		for (int i = 0; i < _activeGroundTiles.Count; i++) {
			TerrainTile tile = _activeGroundTiles[i];
			if (tile.transform.position.x + tile.length < targetPos.x - destroyTileDistance) {
				_activeGroundTiles.RemoveAt(i);
				_poolManager.Despawn(tile.gameObject);
			}
			else {
				break;
			}
		}
		
		float endChunkX = targetPos.x + createTileDistance;
		// A spawn is allowed when the spawn edge moved a full backgroundSpawnDistance or crossed a
		// multiple of it. For example, with a spacing of 30, moving from 58 to 62 wraps the
		// remainder from 28 to 2, so it counts as crossing 60.
		if (endChunkX > _prevBackgroundSpawnX && endChunkX > _tutorialEndX) {
			// check if a random background object should spawn
			if (endChunkX - _prevBackgroundSpawnX >= backgroundSpawnDistance ||
				((Mathf.Repeat(_prevBackgroundSpawnX, backgroundSpawnDistance) >= Mathf.Repeat(endChunkX, backgroundSpawnDistance)))) {
				if (Random.Range(0f, 1f) <= backgroundSpawnChance &&
					backgroundObstacles.Length > 0) {
						
					int index = Random.Range(0, backgroundObstacles.Length);
					GameObject obj = _poolManager.Spawn(backgroundObstacles[index],
						new Vector3(endChunkX, 0f, 0f), Quaternion.identity);
					_activeBackgroundObstacles.Add(obj);
				}
			}
		}
		
		// Updated every frame, even when nothing spawned, so each multiple of the spacing gets one
		// chance to spawn.
		_prevBackgroundSpawnX = endChunkX;
		for (int i = 0; i < _activeBackgroundObstacles.Count; i++) {
			GameObject bkg = _activeBackgroundObstacles[i];
			// Background objects stay for twice the tile margin, e.g. 40 units behind with the
			// default 20.
			if (bkg.transform.position.x < targetPos.x - destroyTileDistance*2) {
				_activeBackgroundObstacles.RemoveAt(i);
				_poolManager.Despawn(bkg);
			}
			else {
				break;
			}
		}
	}
	
	int GetCurrentTempateIndex() {
		float distance = _game.GetDistanceFromPositionX(nextGroundTilePos.x);
		return GetTemplateIndexForDistance(distance);
	}
	
	/// <summary>
	/// Returns the first template whose threshold exceeds the distance and clamps to the last
	/// template past every threshold. With thresholds 100, 300 and 600, distance 250 gives 1, and
	/// 700 runs off the end and clamps to 2.
	/// </summary>
	int GetTemplateIndexForDistance(float inDistance) {
		int index = 0;
		for (; index < templates.Length; ++index) {
			if (inDistance < templates[index].distanceThreshold) {
				break;
			}
		}
		return Mathf.Clamp(index, 0, templates.Length-1);
	}
	
	public float GetTargetSpeedForDistance(float inDistance) {
		float speed = 0;
		if (doTestTemplate) {
			speed = testTemplate.targetSpeed;
		} else if (_game.DoTutorial) {
			speed = tutorialTempates.targetSpeed;
		} else {
			float maxDistance = templates[templates.Length-1].distanceThreshold;
			if (inDistance < maxDistance) {
				int templateIndex = GetTemplateIndexForDistance(inDistance);
				speed = templates[templateIndex].targetSpeed;
			} else {
				speed = templates[templates.Length-1].targetSpeed;
				// With a last threshold of 600, a 500 interval and a step of 2, distance 1200
				// gives ceil(600 / 500) = 2 intervals, so 4 is added to the last template's speed;
				// exactly 600 adds nothing.
				float checkpointIntervals = Mathf.CeilToInt((inDistance - maxDistance) / endlessCheckpointDistance);
				speed += endlessCheckpointSpeedIncrease * checkpointIntervals;
			}
		}
		return speed;
	}

	public int GetRewardForDistance(float inDistance) {
		int reward = 0;
		if (doTestTemplate) {
			reward = testTemplate.checkpointGemReward;
		} else if (inDistance < templates[templates.Length-1].distanceThreshold+endlessCheckpointDistance) {
			for (int i = templates.Length-1; i >= 0; --i) {
				if (inDistance >= templates[i].distanceThreshold) {
					reward = templates[i].checkpointGemReward;
					break;
				}
			}
		} else {
			reward = endlessCheckpointReward;
		}
		
		return reward;
	}
	
	/// <summary>
	/// Reports whether a checkpoint distance lies between the start of the previous tile and the
	/// spot where the next tile would go, so the checkpoint tile is placed at the first tile start
	/// at or past that distance.
	/// </summary>
	bool DoCheckpointTile(float inPrevGroundTileX, float inNextGroundTileX) {
		if (_noCheckpointRepeat) {
			_noCheckpointRepeat = false;
			return false;
		}
		bool doCheckpoint = false;
		
		float prevDistance = _game.GetDistanceFromPositionX(inPrevGroundTileX);
		float currDistance = _game.GetDistanceFromPositionX(inNextGroundTileX);
		if (doTestTemplate) {
			if (testTemplate.doCheckpoint) {
				float distanceThreshold = testTemplate.distanceThreshold;
				if (currDistance - prevDistance >= distanceThreshold) {
					doCheckpoint = true;
				} else {
					// Same wrap test as the background spawn. With a spacing of 100, moving from
					// 190 to 210 wraps from 90 to 10, so it crosses 200.
					prevDistance = Mathf.Repeat(prevDistance, distanceThreshold);
					currDistance = Mathf.Repeat(currDistance, distanceThreshold);
					if (currDistance < prevDistance) {
						doCheckpoint = true;
					}
				}
			}
		} else {
			float checkpointDistance = 0f;
			float maxDistance = templates[templates.Length-1].distanceThreshold;
			if (prevDistance > maxDistance) {
				checkpointDistance = maxDistance;
				// In the endless region the checkpoint is the first step of the endless interval
				// at or past the previous distance, e.g. the last threshold 600 plus 500 steps
				// gives 1100 for a previous distance of 1050.
				while (checkpointDistance < prevDistance) {
					checkpointDistance += endlessCheckpointDistance;
				}
			} else {
				// Walking from the top index down and overwriting leaves the lowest-indexed
				// threshold above the previous distance, e.g. 300 for 250 with thresholds 100, 300
				// and 600.
				for (int i = templates.Length-1; i >= 0; --i) {
					if (prevDistance < templates[i].distanceThreshold) {
						checkpointDistance = templates[i].distanceThreshold;
					}
				}
			}
			
			if (prevDistance < checkpointDistance && currDistance >= checkpointDistance) {
				doCheckpoint = true;
			}
		}
		_noCheckpointRepeat = doCheckpoint;
		return doCheckpoint;
	}
	
	/// <summary>
	/// Walks tiles in spawn order and returns the first path point strictly ahead of the position
	/// in x. If no point lies ahead, it returns the last point examined, or one unit to the right
	/// when no tile has path points.
	/// </summary>
	public Vector3 GetNextPathPoint(Vector3 inPosition)
	{
		Vector3 point = inPosition + Vector3.right;
		if (_activeGroundTiles != null) {
			for (int i = 0; i < _activeGroundTiles.Count; ++i) {
				if (_activeGroundTiles[i].PathPoints == null) {
					continue;
				}
				bool found = false;
				for (int j = 0; j < _activeGroundTiles[i].PathPoints.Count; ++j) {
					point = _activeGroundTiles[i].PathPoints[j].position;
					if (point.x > inPosition.x) {
						found = true;
						break;
					}
				}
				if (found) {
					break;
				}
			}
		}
		return point;
	}
	
	/// <summary>
	/// Clearing the target stops generation in Update until SetTarget is called again; all tiles
	/// and obstacles go back to the pool.
	/// </summary>
	public void Reset() {
		_target = null;
		nextGroundTilePos = _startGroundTilePos;
		_prevGroundTilePos = nextGroundTilePos;
		_prevBackgroundSpawnX = nextGroundTilePos.x;
		_testTileCount = 0;
		_tutorialTileCount = 0;
		_tutorialEndX = 0f;
		for (int i = 0; i < _activeGroundTiles.Count; ++i) {
			_poolManager.Despawn(_activeGroundTiles[i].gameObject);
		}
		_activeGroundTiles.Clear();
		for (int i = 0; i < _activeBackgroundObstacles.Count; ++i) {
			_poolManager.Despawn(_activeBackgroundObstacles[i]);
		}
		_activeBackgroundObstacles.Clear();
	}
	
	public void SetTarget(GameObject inTarget) {
		_target = inTarget;
	}
	
}
