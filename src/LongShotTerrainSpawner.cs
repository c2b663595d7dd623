/*
 * Builds the ground ahead of the player from theme prefabs, one fixed-width set at a time, and
 * keeps at most three sets alive. MStart reads tile counts and stage thresholds from the game
 * manager. MUpdate spawns the next set whenever the player passes the left edge of the newest one,
 * then points the edge collider at the recorded set positions. A spawn counter picks each set's
 * theme: three level themes separated by bonus stretches. The X range of each bonus stretch
 * switches the bonus stage and the sky.
 */
using System.Collections.Generic;
using UnityEngine;

public class LongShotTerrainSpawner : MiniGameObject
{
	private LongShotGameManager gameManager;
	public LongShotThemeSet[] themeSets;
	
	public EdgeCollider2D edgeCollider2D;
	public Transform baseGroundTile;
	public Transform startThemeSet;
	public int groundTileCount;
	private float groundTileWidth;
	private float startPosX;
	private float groundTileSize;
	private float themeSetWidth;
	private int _lvlOneThreshold;
	private int _lvlTwoThreshold;
	private int _lvlThreeThreshold;
	private int _bStageOneThreshold;
	private int _bStageTwoThreshold;
	private int _bStageThreeThreshold;
	private int _allLevelsThreshold;
	private int _allBonusThreshold;
	private int _oneTwoLevelThreshold;
	private int _oneTwoBonusThreshold;
	public float bonusStartPosX;
	public float bonusEndPosX;
	
	public int spawnCountTotal;
	public float currentSpawnPosX;
	private int nextSet;
	private int currentTheme;
	private bool skySwapped;

	public List<Vector2> spawnedGroundSetLoc;
	public List<GameObject> spawnedGroundSets;

	public override void MStart()
	{
		base.MStart();
		
		gameManager = (LongShotGameManager)MiniGameBase.instance;
		gameManager.terrainSpawner = this;
		
		edgeCollider2D = (EdgeCollider2D)GetComponent<EdgeCollider2D>().GetComponent<Collider2D>();
		
		groundTileCount = gameManager.terrainGroundTileCount;
		
		_lvlOneThreshold = gameManager.levelOneThreshold;
		_lvlTwoThreshold = gameManager.levelTwoThreshold;
		_lvlThreeThreshold = gameManager.levelThreeThreshold;
		_bStageOneThreshold = gameManager.bonusOneThreshold;
		_bStageTwoThreshold = gameManager.bonusTwoThreshold;
		_bStageThreeThreshold = gameManager.bonusThreeThreshold;
		
		_allLevelsThreshold = _lvlOneThreshold + _lvlTwoThreshold + _lvlThreeThreshold;
		_allBonusThreshold = _bStageOneThreshold + _bStageTwoThreshold + _bStageThreeThreshold;
		_oneTwoLevelThreshold = _lvlOneThreshold + _lvlTwoThreshold;
		_oneTwoBonusThreshold = _bStageOneThreshold + _bStageTwoThreshold;
		
		// Set width is the tile count times the tile's X scale: 10 tiles of scale 1 make each set
		// 10 wide.
		groundTileWidth = baseGroundTile.localScale.x;
		
		themeSetWidth = groundTileCount * groundTileWidth;
		
		// Sets start two tiles past the start theme set.
		startPosX = (groundTileWidth * 2f) + startThemeSet.position.x;
		
		SpawnerInit();
	}
	
	private void SpawnerInit()
	{
		bonusStartPosX 			= 0f;
		bonusEndPosX 			= 0f;
		currentSpawnPosX 		= 0f;
		spawnCountTotal 		= 0;
		
		// nextSet alternates between each theme's two ground-set variants; boosterFirst starts on
		// the second one.
		if (gameManager.boosterFirst)
			nextSet					= 1;
		else
			nextSet					= 0;
		
		currentTheme 			= 0;
		
		// The collider point list starts with this extra point, so it always holds one more entry
		// than spawnedGroundSets.
		spawnedGroundSetLoc.Add(new Vector2(startPosX, gameManager.edgeColliderYPos));
		
		SpawnGroundSet();
	}
	
	public void ClearSpawner()
	{
		foreach(GameObject g in spawnedGroundSets)
		{
			Destroy(g);
		}
		
		spawnedGroundSets.Clear();
		spawnedGroundSetLoc.Clear();
	}
	
	public void ResetSpawner()
	{
		ClearSpawner();
		SpawnerInit();
	}
	
	public void SpawnGroundSet()
	{
		// Set n starts n widths past startPosX. SetTheme runs before the counter increments, so a
		// bonus range starts at this set's position.
		currentSpawnPosX = (themeSetWidth * spawnCountTotal) + startPosX;
		
		currentTheme = SetTheme(spawnCountTotal);
		
		GameObject newObj = Instantiate(themeSets[currentTheme].groundSets[nextSet], new Vector3(currentSpawnPosX, 0f, 0f), Quaternion.identity) as GameObject;
		newObj.GetComponent<LongShotGroundSet>().numTiles = groundTileCount;
		
		if (currentTheme == 3)
		{
			newObj.GetComponent<LongShotGroundSet>().isBonusSet = true;
		}
		
		newObj.transform.parent = transform;
		spawnedGroundSets.Add(newObj);
		
		if (nextSet == 0)
			nextSet = 1;
		else
			nextSet = 0;
		
		// On the fourth set, the oldest set and its collider point are dropped together, which
		// keeps the one-point offset between the lists.
		if (spawnedGroundSets.Count == 4)
		{
			Destroy(spawnedGroundSets[0]);
			spawnedGroundSets.RemoveAt(0);
			spawnedGroundSetLoc.RemoveAt(0);
		}
		
		spawnedGroundSetLoc.Add(new Vector2(currentSpawnPosX, -0.25f));
		
		spawnCountTotal++;
	}
	
	private int SetTheme(int inCount)
	{
		// Spawn counts run level one, bonus one, level two, bonus two, level three, bonus three.
		// With every level threshold 5 and every bonus threshold 2: sets 0 to 4 use theme 0, sets
		// 5 and 6 bonus theme 3, sets 7 to 11 theme 1, sets 12 and 13 bonus, sets 14 to 18 theme
		// 2, sets 19 and 20 bonus, and theme 2 from 21 on.
		if (CheckBonusRound())
		{
			// At the first set of each bonus stretch this records its X range. With sets 10 wide
			// and the thresholds above, bonus one begins at startPosX + 50 and ends 20 later.
			if (spawnCountTotal == (_allLevelsThreshold + _oneTwoBonusThreshold))
			{
				bonusStartPosX = currentSpawnPosX;
				bonusEndPosX = bonusStartPosX + (themeSetWidth * _bStageThreeThreshold);
			}
			else
			if (spawnCountTotal == (_oneTwoLevelThreshold + _bStageOneThreshold))
			{
				bonusStartPosX = currentSpawnPosX;
				bonusEndPosX = bonusStartPosX + (themeSetWidth * _bStageTwoThreshold);
			}
			else
			if (spawnCountTotal == _lvlOneThreshold)
			{
				bonusStartPosX = currentSpawnPosX;
				bonusEndPosX = bonusStartPosX + (themeSetWidth * _bStageOneThreshold);
			}
			
			return 3;
		}
		else
		{
			if (inCount >= (_oneTwoLevelThreshold + _bStageOneThreshold))
			{
				return 2;
			}
			else
			if (inCount >= (_lvlOneThreshold + _bStageOneThreshold))
			{
				return 1;
			}
			
			return 0;
		}
	}
	
	private bool CheckBonusRound()
	{
		bool hasBonus = false;
		
		if (spawnCountTotal >= (_allLevelsThreshold + _oneTwoBonusThreshold) && spawnCountTotal < (_allLevelsThreshold + _allBonusThreshold))
		{
			hasBonus = true;
		}
		else
		if (spawnCountTotal >= (_oneTwoLevelThreshold + _bStageOneThreshold) && spawnCountTotal < (_oneTwoLevelThreshold + _oneTwoBonusThreshold))
		{
			hasBonus = true;
		}
		else
		if (spawnCountTotal >= (_lvlOneThreshold) && spawnCountTotal < (_lvlOneThreshold + _bStageOneThreshold))
		{
			hasBonus = true;
		}
		
		return hasBonus;
	}
	
	private void UpdateCollision()
	{
		edgeCollider2D.points = spawnedGroundSetLoc.ToArray();
	}
	
	public override void MUpdate()
	{
		// SPAWN NEXT GROUND SET
		base.MUpdate();
		
		// currentSpawnPosX is the left edge of the newest set, so the next set appears as the
		// player reaches it.
		if (gameManager.playerTrans.position.x >= currentSpawnPosX)
		{
			SpawnGroundSet();
			UpdateCollision();
		}
		
		// Inside the recorded bonus range the bonus stage and sky are switched on; anywhere else
		// both are switched off every frame.
		if (gameManager.playerTrans.position.x >= bonusStartPosX && gameManager.playerTrans.position.x <= bonusEndPosX)
		{
			if (!gameManager.isBonusStage)
			{
				gameManager.SetBonusStage(true);
			}
			
			gameManager.bgParallax.SwitchSky(true);
		}
		else
		{
			gameManager.SetBonusStage(false);
			gameManager.bgParallax.SwitchSky(false);
		}
	}
}
