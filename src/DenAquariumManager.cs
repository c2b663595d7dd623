/*
 * Holds the den aquarium's fish path points in three tiers, each point tagged with a fish size,
 * plus a list of spawned fish objects.
 */
using UnityEngine;

using System.Collections.Generic;


[ManagedBehaviourManager("DenManager")]
public class DenAquariumManager : ManagedBehaviour
{

	private static DenAquariumManager _instance = null;
	public static DenAquariumManager instance
	{
		get{ return _instance;}
	}

	[System.Serializable]
	public class FishPathPoint
	{
		public GameObject point;
		public DenAquariumManager.EFishSize fishSize;
	}

	public FishPathPoint[] fishPathPointsTier1;
	public FishPathPoint[] fishPathPointsTier2;
	public FishPathPoint[] fishPathPointsTier3;

	List<GameObject> _spawnedFish = new List<GameObject>();
	public List<GameObject> spawnedFish{ get{ return _spawnedFish;} }


	
	public enum EFishSize
	{
		SMALL,
		MEDIUM,
		LARGE,
		MAX_COUNT
	}
	
	public override void MAwake()
	{
		base.MAwake();
		// instance stays null until MAwake runs, and each later MAwake replaces it.
		_instance = this;	
	}




}
