/*
 * Fills the pre-placed 3D display slots of a store from a store chart. After the level loads, it
 * fetches the store type and accessory def IDs from the shared StoreManager, registers itself
 * there, then walks the slot list and the ID list with separate cursors. Each spawn attempt
 * consumes one ID. A slot advances only when its ID is available and spawned, so a skipped ID
 * leaves the same slot for the next ID. Spawning is delegated to a StoreManager coroutine, with at
 * most one attempt per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ManagedBehaviourManager("StoreManager")]
public class StoreManager3D : ManagedBehaviour
{
	/// <summary>
	/// Cursor into _accessories, advanced by exactly one on every SpawnStoreAccessory call, whether
	/// or not anything spawned.
	/// </summary>
	int _accessoryIndex;

	StoreManager.EStoreType _storeType;

	List<string> _accessories = new List<string>();

	[RootSelector("Store Def", "StoreChart")]
	public string storeChartDefID = "Jamaa_Store_Interior";

	public List<StoreManager.StoreAccessoryInfo> storeAccessoryInfo = new List<StoreManager.StoreAccessoryInfo>();

	public StoreManager.EStoreType storeType
	{
		get { return _storeType; }
	}

	public List<string> accessories
	{
		get { return _accessories; }
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();
		SingletonManagerBase<StoreManager>.instance.storeManager3D = null;
	}

	IEnumerator SetupStore()
	{
		while (LevelBase.instance == null || !LevelBase.instance.loaded)
		{
			yield return null;
		}

		_storeType = SingletonManagerBase<StoreManager>.instance.GetStoreType(storeChartDefID);

		_accessories = SingletonManagerBase<StoreManager>.instance.GetAccessories(storeChartDefID, _storeType, false);

		SingletonManagerBase<StoreManager>.instance.storeManager3D = this;

		int storeAccCount = 0;

		// Example with IDs [a, -1, b] and two slots: slot 0 takes a; slot 1 rejects -1 and stays;
		// slot 1 then takes b, both cursors reach their ends and the coroutine stops.
		while (storeAccCount < storeAccessoryInfo.Count)
		{
			StoreManager.StoreAccessoryInfo storeInfo = storeAccessoryInfo[storeAccCount];

			// Empty slots are logged and skipped without consuming an ID or waiting a frame.
			if(storeInfo == null || storeInfo.accessory == null)
			{
				Dbg.LogError("Store Accessory " + storeAccCount + " is missing! Link it up in " + gameObject.name);
				storeAccCount++;
			}
			else
			{
				if(SpawnStoreAccessory(storeInfo))
				{
					storeAccCount++;
				}

				// Stops as soon as either list runs out; with no IDs, the first attempt fails and
				// ends the loop.
				if (_accessoryIndex >= _accessories.Count || storeAccCount >= storeAccessoryInfo.Count)
				{
					Dbg.Log("StoreCount: " + storeAccCount + "/" + storeAccessoryInfo.Count);
					Dbg.Log("AccCount: " + _accessoryIndex + "/" + _accessories.Count);
					yield break;
				}

				yield return new WaitForEndOfFrame();
			}
		}
	}

	bool SpawnStoreAccessory(StoreManager.StoreAccessoryInfo inStoreInfo)
	{
		// This local holds the single slot being filled, not the field list of the same name; it
		// stays null unless the def is available, which makes the method return false.
		StoreManager.StoreAccessoryInfo storeAccessoryInfo = null;

		string defID = "-1";

		if (_accessoryIndex < _accessories.Count)
		{
			defID = _accessories[_accessoryIndex];
		}
		else
		{
			Dbg.LogError("_accessoryIndex (" + _accessoryIndex + ") is greater than _accessories.Count (" + _accessories.Count + ") ------ DON'T SPAWN!");
		}

		if(defID == "-1")
		{
			Dbg.LogError(" defID is -1 for index: " + _accessoryIndex);
		}
		else
		{
			if (_storeType == StoreManager.EStoreType.DENACCESSORY)
			{
				DenAccessoryDef def = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(defID, true);

				if (!StoreManager.AvailableInStore(def))
				{
					Dbg.Log("Removed : " + def.defName + " from store - NOTAVAILABLE");
				}
				else
				{
					// The caller's slot object itself receives the info, so the inspector list
					// entry is updated in place.
					storeAccessoryInfo = inStoreInfo;
					storeAccessoryInfo.info = GetInfo(def);
				}
			}
			else if (_storeType == StoreManager.EStoreType.AVATARACCESSORY)
			{
				AvatarAccessoryDef def = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(defID, true);

				if (!StoreManager.AvailableInStore(def))
				{
					Dbg.Log("Removed : " + def.defName + " from store - NOTAVAILABLE");
				}
				else
				{
					storeAccessoryInfo = inStoreInfo;
					storeAccessoryInfo.info = GetInfo(def);
				}
			}
			else if (_storeType == StoreManager.EStoreType.DEN)
			{
				DenDef def = ChartDataObject<DenDef, DenChartData>.GetDefWithDefID(defID, true);

				if (!StoreManager.AvailableInStore(def))
				{
					Dbg.Log("Removed : " + def.defName + " from store - NOTAVAILABLE");
				}
				else
				{
					storeAccessoryInfo = inStoreInfo;
					storeAccessoryInfo.info = GetInfo(def);
				}
			}

			if (storeAccessoryInfo != null)
			{
				// Runs on this behaviour, so the spawn coroutine stops if this component is
				// destroyed.
				StartCoroutine(SingletonManagerBase<StoreManager>.instance.External_SpawnAccessory(storeChartDefID, storeAccessoryInfo));
			}
		}

		_accessoryIndex++;
		return storeAccessoryInfo != null;
	}

	AvatarAccessoryInfo GetInfo(AvatarAccessoryDef inDef)
	{
		return new AvatarAccessoryInfo
		{
			def = inDef,
			color1DefID = inDef.colorDefIDs[0][0],
			color2DefID = inDef.colorDefIDs[0][1],
			color3DefID = inDef.colorDefIDs[0][2],
			color4DefID = inDef.colorDefIDs[0][3],
			currency = inDef.storeCurrencyType,
			cost = inDef.storeCost
		};
	}

	DenAccessoryInfo GetInfo(DenAccessoryDef inDef)
	{
		return new DenAccessoryInfo
		{
			def = inDef,
			color1DefID = inDef.colorDefIDs[0][0],
			color2DefID = inDef.colorDefIDs[0][1],
			color3DefID = inDef.colorDefIDs[0][2],
			color4DefID = inDef.colorDefIDs[0][3],
			currency = inDef.storeCurrencyType,
			cost = inDef.storeCost
		};
	}

	/// <summary>
	/// Den rooms carry only def, currency and cost; unlike the accessory overloads, no colors are
	/// read.
	/// </summary>
	DenRoomItemInfo GetInfo(DenDef inDef)
	{
		return new DenRoomItemInfo
		{
			def = inDef,
			currency = inDef.storeCurrencyType,
			cost = inDef.storeCost
		};
	}

	public override void MStart()
	{
		base.MStart();
		StartCoroutine(SetupStore());
	}
}
