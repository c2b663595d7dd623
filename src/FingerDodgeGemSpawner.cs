/*
 * On start, gives each spawner a chance to create one gem, picked at random from gemList, at its
 * own position and as its child.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GemSpawnType
{

	public GameObject gemObj;
	
}

public class FingerDodgeGemSpawner : MiniGameObject
{

	public List<GemSpawnType> gemList;

	public override void MStart()
	{
		base.MStart();
		// Integer Range excludes 100, so rolls run from 0 to 99; a chance of 30 passes on rolls 0
		// to 30, which is 31 in 100.
		int RandomNumber = Random.Range(0,100);
		FingerDodgeGameManager gameManager = (FingerDodgeGameManager)FingerDodgeGameManager.instance;
		if (RandomNumber <= gameManager.ObjectSpawner.percentChanceOfGemSpawning)
		{
			GameObject newGem = Instantiate(gemList[Random.Range(0, gemList.Count)].gemObj,
			transform.position, Quaternion.identity) as GameObject;
			newGem.transform.parent = transform;
		}
	}

}
