/*
 * Builds the item list for the 2D shop window of one store chart. Once the level has loaded, it
 * asks the shared StoreManager for the store type and the ordered accessory def IDs. It matches
 * each ID against the den, den-accessory or avatar-accessory chart for that type and fills one
 * PurchasedItemInfo subclass per match, then drops items that are not available in store. The
 * component is registered on StoreManager from MAwake until MOnDestroy. BtnClicked_Open opens the
 * shop window, and the window's callback hands the built list to UI_Shop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ManagedBehaviourManager("StoreManager")]
public class StoreManager2D : ManagedBehaviour
{
	/// <summary>
	/// Overwritten with false at the start of SetupStore, so a value set in the inspector never
	/// reaches the accessory query or the availability filter.
	/// </summary>
	public bool forceShowAll;
	StoreManager.EStoreType _storeType;
	bool _storeSetup;
	List<string> _accessories = new List<string>();

	/// <summary>
	/// Filled only by SetAccessoryInfos and read by StoreOpened; it holds one info per matched def
	/// ID, in the order of _accessories.
	/// </summary>
	List<PurchasedItemInfo> _infos = new List<PurchasedItemInfo>();

	[RootSelector("Store Def", "StoreChart")]
	public string storeChartDefID = "Jamaa_Store_Interior";

	public StoreManager.EStoreType storeType
	{
		get { return _storeType; }
	}

	public List<string> accessories
	{
		get { return _accessories; }
	}

	public override void MAwake()
	{
		base.MAwake();
		SingletonManagerBase<StoreManager>.instance.storeManager2D = this;

		// Store data is built only in real server mode; otherwise _infos stays empty and opening
		// the shop never calls UI_Shop setup.
		if (NetworkManager.IsRealServerMode)
		{
			StartCoroutine(SetupStore());
		}
	}

	void ClearInfos()
	{
		_infos.Clear();
	}

	IEnumerator SetupStore()
	{
		_storeSetup = false;
		// Chart and store queries must wait until the level exists and reports loaded, so this
		// polls once per frame until then.
		while (LevelBase.instance == null || !LevelBase.instance.loaded)
		{
			yield return null;
		}

		forceShowAll = false;

		_storeType = SingletonManagerBase<StoreManager>.instance.GetStoreType(storeChartDefID);

		Dbg.Log("StoreType: " + _storeType);

		_accessories = SingletonManagerBase<StoreManager>.instance.GetAccessories(storeChartDefID, _storeType, forceShowAll);

		SetAccessoryInfos();
		_storeSetup = true;
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();
		SingletonManagerBase<StoreManager>.instance.storeManager2D = null;
	}

	public void BtnClicked_Open()
	{
		OpenStore();
	}

	void OpenStore()
	{
		WindowManager.OpenWindow("UI_Window_Shop", StoreOpened);
		return;
	}

	void StoreOpened(FENSANOR.NGUI.UIWindow inWindow)
	{
		if (_infos.Count > 0)
		{
			// Setup runs only when at least one item exists; with an empty list the window opens
			// without being set up from here.
			UI_Shop.instance.Setup(_infos, storeChartDefID);
			return;
		}
	}

	void SetAccessoryInfos()
	{
		ClearInfos();

		List<string> denDefIDs = ChartDataObject<DenDef, DenChartData>.GetDefIDs();
		List<string> denAccDefIDs = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefIDs();
		List<string> avatarAccDefIDs = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefIDs();

		// Each accessory ID is compared with every def ID of the chart for the store type; a store
		// type other than the three handled ones adds nothing.
		for (int id = 0; id < _accessories.Count; id++)
		{
			string defID = _accessories[id];

			// Entries equal to "-1" are skipped and produce no item.
			if (defID == "-1")
				continue;

			if (_storeType == StoreManager.EStoreType.DENACCESSORY)
			{
				for (int i2 = 0; i2 < denAccDefIDs.Count; i2++)
				{
					string d2 = denAccDefIDs[i2];

					if (d2 == defID)
					{
						DenAccessoryInfo info = new DenAccessoryInfo();
						DenAccessoryDef def = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(d2, true);

						var cdIDs = def.colorDefIDs;

						// Copies the first color set as is, so colorDefIDs[0] must hold at least
						// four entries or indexing throws.
						info.color1DefID = cdIDs[0][0];
						info.color2DefID = cdIDs[0][1];
						info.color3DefID = cdIDs[0][2];
						info.color4DefID = cdIDs[0][3];

						info.cost = def.storeCost;
						info.currency = def.storeCurrencyType;

						info.def = def;

						if (_infos.Contains(info))
						{
							Dbg.LogError("_infos already contains: " + info.def.defName);
							continue;
						}

						_infos.Add(info);
					}
				}
			}
			else if (_storeType == StoreManager.EStoreType.AVATARACCESSORY)
			{
				for (int i2 = 0; i2 < avatarAccDefIDs.Count; i2++)
				{
					string d2 = avatarAccDefIDs[i2];

					if (d2 == defID)
					{
						AvatarAccessoryInfo info = new AvatarAccessoryInfo();
						AvatarAccessoryDef def = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(d2, true);

						// Unlike den accessories, each missing color is logged and that color is
						// left unassigned on the info rather than copied.
						if (def.colorDefIDs[0][0] == null)
						{
							Dbg.LogError("Missing Color 0 on: " + def.defName);
						}
						else
						{
							info.color1DefID = def.colorDefIDs[0][0];
						}

						if (def.colorDefIDs[0][1] == null)
						{
							Dbg.LogError("Missing Color 1 on: " + def.defName);
						}
						else
						{
							info.color2DefID = def.colorDefIDs[0][1];
						}

						if (def.colorDefIDs[0][2] == null)
						{
							Dbg.LogError("Missing Color 2 on: " + def.defName);
						}
						else
						{
							info.color3DefID = def.colorDefIDs[0][2];
						}

						if (def.colorDefIDs[0][3] == null)
						{
							Dbg.LogError("Missing Color 3 on: " + def.defName);
						}
						else
						{
							info.color4DefID = def.colorDefIDs[0][3];
						}

						info.cost = def.storeCost;
						info.currency = def.storeCurrencyType;

						info.def = def;

						if (_infos.Contains(info))
						{
							Dbg.LogError("_infos already contains: " + info.def.defName);
							continue;
						}

						_infos.Add(info);
					}
				}
			}
			else if (_storeType == StoreManager.EStoreType.DEN)
			{
				for (int i2 = 0; i2 < denDefIDs.Count; i2++)
				{
					string d2 = denDefIDs[i2];

					if (d2 == defID)
					{
						DenRoomItemInfo info = new DenRoomItemInfo();
						DenDef def = ChartDataObject<DenDef, DenChartData>.GetDefWithDefID(d2, true);

						info.cost = def.storeCost;
						info.currency = def.storeCurrencyType;

						info.def = def;

						if (_infos.Contains(info))
						{
							Dbg.LogError("_infos already contains: " + info.def.defName);
							continue;
						}

						_infos.Add(info);
					}
				}
			}
		}

		if (!forceShowAll)
		{
			// Removing an item shifts later items down, so i2-- makes the loop test the same index
			// again: removing the item at 1 from five items moves the old item 2 into slot 1,
			// which is tested next.
			for (int i2 = 0; i2 < _infos.Count; i2++)
			{
				PurchasedItemInfo pif = _infos[i2];
				if (!StoreManager.AvailableInStore(pif.def as PurchasableDef))
				{
					Dbg.Log("Removed : " + pif.def.defName + " from store - NOT AVAILABLE");

					_infos.Remove(pif);
					i2--;
				}
			}
		}
	}
}
