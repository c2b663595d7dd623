/*
 * Runs the in-game store. A coroutine reads the server date every ten seconds. When the calendar
 * day changes while a 2D or 3D store is registered, it queues a popup whose OK button reloads the
 * current level. GetAccessories builds the item list from chart data: it picks one accessory list
 * per store by its calendar and filters items through AvailableInStore, which compares currentTime
 * against a calendar range or the item's own add/remove dates. SpawnAccessory loads an item's
 * bundled model into a scene StoreAccessory slot, sizes the slot's collider, offsets the slot by
 * the item's table data and model pivot, then starts attachment spawning. The static helpers for
 * badges, day labels, price tags and purchases all read the shared currentTime, which keeps
 * DateTime's default value until a poll runs with a NetworkManager present.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreManager : SingletonManagerBase<StoreManager>
{
	/// <summary>
	/// True while either store manager reference is set; the refresh coroutine prompts for a reload
	/// only in that case.
	/// </summary>
	public bool isStore
	{
		get
		{
			if (storeManager2D != null || storeManager3D != null)
				return true;
			return false;
		}
	}

	/// <summary>
	/// Assigned from outside this class; setting either one to a non-null value makes isStore true.
	/// </summary>
	public StoreManager2D storeManager2D { get; set; }
	public StoreManager3D storeManager3D { get; set; }

	//----------
	//this is the current time server
	//----------
	public System.DateTime currentTime { get; private set; }
	/// <summary>
	/// Date seen on the previous poll; only its Day is compared with currentTime to detect a new
	/// day.
	/// </summary>
	private System.DateTime _priorTime;
    
	public enum EStatus
	{
		NONE = 0,
		NOTAVAILABLE,
		NEW,
		DAYSREMAINING,
		LASTDAY
	};

    /// <summary>
    /// GetStoreType produces these values from chart text, and GetAccessories uses them to choose
    /// which item chart to search.
    /// </summary>
    public enum EStoreType
    {
		NONE = 0,
        DENACCESSORY,
        AVATARACCESSORY,
        DEN
    }

	/// <summary>
	/// Pairs a scene slot with the item shown in it; info is hidden from the inspector, and
	/// SpawnAccessory casts it to an avatar accessory, den accessory or den room item.
	/// </summary>
	[System.Serializable]
	public class StoreAccessoryInfo
	{
		public StoreAccessory accessory;
		[HideInInspector]
		public PurchasedItemInfo info;
	}

	//-------------------------------------------------------------
	public override void MStart()
	{
		base.MStart();
		// The refresh loop never exits on its own, so it runs for as long as this behaviour runs
		// coroutines.
		this.StartCoroutine(CheckStoreRefresh());
	}

	//-------------------------------------------------------------
	//If day changes during store session, reload store.
	//-------------------------------------------------------------
	IEnumerator CheckStoreRefresh()
	{
		while(true)
		{
			// The date is read only while a NetworkManager instance exists; otherwise currentTime
			// keeps its last value and no day change can be detected.
			if (NetworkManager.instance != null)
			{
				System.DateTime curTime = SharedUtils.GetDate();
				if (currentTime != curTime)
					currentTime = curTime;
	
				if (_priorTime != currentTime)
				{
					// Only the day of month is compared, so a poll at 23:59:55 followed by one at
					// 00:00:05 triggers the prompt, while hour changes within a day do not.
					if (_priorTime.Day != currentTime.Day)
					{
						if (StoreManager.instance != null && StoreManager.instance.isStore == true)
						{
							string locTitle = LocalizationChartData.GetString("21549");
							string locBody = LocalizationChartData.GetString("21550");
							// ReloadLevel is passed as the popup's callback, so the reload waits
							// for the player to confirm.
							WindowManager.QueuePopupOK(locBody, locTitle, ReloadLevel);
						}
					}
					// Updated whether or not a popup was queued, so each day change prompts at
					// most once.
					_priorTime = currentTime;
				}
			}
			yield return new WaitForSeconds(10.0f);
		}
	}
	//-------------------------------------------------------------
	//Called from .QueuePopupOK() when accessories refresh during store session
	//-------------------------------------------------------------
	void ReloadLevel(string inButton)
	{
		// Reloading the same level def rebuilds the store, which lets GetAccessories and
		// AvailableInStore run again against the new date.
		LevelManager.instance.External_ActuallyLoadLevel(LevelManager.instance.currentLevelDef);
	}
	//-------------------------------------------------------------
    public EStoreType GetStoreType( string inStoreDefID )
	{
		StoreDef storeDef = ChartDataObject<StoreDef, StoreChartData>.GetDefWithDefID(inStoreDefID);
        StoreAccessoriesDef storeAccessoriesDef = ChartDataObject<StoreAccessoriesDef, StoreAccessoriesChartData>.GetDefWithDefID(storeDef.storeAccessoryRef[0]);
		string type = storeAccessoriesDef.accessories[0].ToLower();

		if (type == "avataraccessory")
		{
			return EStoreType.AVATARACCESSORY;
		}
		else if (type == "denaccessory")
		{
			return EStoreType.DENACCESSORY;
		}
		else if (type == "den")
		{
			return EStoreType.DEN;
		}
		return EStoreType.NONE;
	}
	//-------------------------------------------------------------
	public	List<string> GetAccessories(string inStoreDefID, EStoreType inStoreType, bool inForceShow = false )
    {
		// Returns null, not an empty list, when the store ID is unknown, so callers must check for
		// null.
		StoreDef storeDef = ChartDataObject<StoreDef, StoreChartData>.GetDefWithDefID(inStoreDefID);
		PurchasableDef purchaseableDef = null;
		if (storeDef == null)
		{
			Dbg.LogError ("************** Unable to find store in StoreChart with ID: " + inStoreDefID + " **************");
			return null;
		}

		List<string> availableAccessories = new List<string> ();
		
		bool calendarFound = false;
		// First pass: take the first accessory list whose calendar is available and of RANGE type.
		// With inForceShow the first list is taken whatever its calendar.
		for (int i = 0; i < storeDef.storeAccessoryRef.Count; i++)
		{
			string defID = storeDef.storeAccessoryRef[i];
			StoreAccessoriesDef storeAccessoriesDef = ChartDataObject<StoreAccessoriesDef, StoreAccessoriesChartData>.GetDefWithDefID(defID);
			CalendarDef calendarDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(storeAccessoriesDef.calendarRef);
			if (inForceShow || (calendarDef != null && calendarDef.isAvailable == true && calendarDef.date == CalendarDef.EDate.RANGE))
			{
				for (int j = 0; j < storeAccessoriesDef.accessories.Count; j++)
				{
					// Index 0 holds the store type text read by GetStoreType, so only entries from
					// index 1 are item IDs.
					if (j > 0)
					{
						string accDefID = storeAccessoriesDef.accessories[j];
						// The chart searched depends on the store type; for NONE no case matches
						// and purchaseableDef is not reassigned.
						switch (inStoreType)
						{
							case EStoreType.AVATARACCESSORY:
								purchaseableDef = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(accDefID);
								break;
							case EStoreType.DEN:
								purchaseableDef = ChartDataObject<DenDef, DenChartData>.GetDefWithDefID(accDefID);
								break;
							case EStoreType.DENACCESSORY:
								purchaseableDef = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(accDefID);
								break;
						}
						
						// Items outside their date window are dropped unless forced; a null def is
						// rejected by AvailableInStore.
						if (inForceShow || AvailableInStore(purchaseableDef))
						{
							availableAccessories.Add (accDefID);
						}
					}
				}
				calendarFound = true;
				// Only one list ever contributes items; later matching lists are ignored.
				break;
			}
		}

		//Just grab first one if no constraints for now.
		if (calendarFound == false)
		{
			//We need to find the first one that includes no calendar
			for (int i = 0; i < storeDef.storeAccessoryRef.Count; i++)
			{
				// Fallback pass when no RANGE list matched: take the first list whose calendar is
				// available and not RANGE, filtering its items the same way.
				string defID = storeDef.storeAccessoryRef[i];
				StoreAccessoriesDef storeAccessoriesDef = ChartDataObject<StoreAccessoriesDef, StoreAccessoriesChartData>.GetDefWithDefID(defID);
				CalendarDef calendarDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(storeAccessoriesDef.calendarRef);
				if (inForceShow || (calendarDef != null && calendarDef.isAvailable == true && calendarDef.date != CalendarDef.EDate.RANGE))
				{
					for (int j = 0; j < storeAccessoriesDef.accessories.Count; j++)
					{
						if (j > 0)
						{
							string accDefID = storeAccessoriesDef.accessories[j];
							switch (inStoreType)
							{
								case EStoreType.AVATARACCESSORY:
									purchaseableDef = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(accDefID);
									break;
								case EStoreType.DEN:
									purchaseableDef = ChartDataObject<DenDef, DenChartData>.GetDefWithDefID(accDefID);
									break;
								case EStoreType.DENACCESSORY:
									purchaseableDef = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(accDefID);
									break;
							}
							
							if (inForceShow || AvailableInStore(purchaseableDef))
							{
								availableAccessories.Add (accDefID);
							}
						}
					}
					// Stops at the first matching fallback list. If no list matches in either
					// pass, or the store has no lists, the result is an empty list.
					break;
				}
			}
		}
		return availableAccessories;
	}

	//-------------------------------------------------------------
	public IEnumerator External_SpawnAccessory(string inStoreID, StoreAccessoryInfo inInfo)
	{
		// Public wrapper that lets callers yield until spawning, including any bundle loads and
		// frame waits, has finished.
		yield return StartCoroutine(SpawnAccessory(inStoreID, inInfo));
	}

	private IEnumerator SpawnAccessory(string inStoreID, StoreAccessoryInfo inInfo)
    {
		// Each failed precondition below logs and ends the coroutine without spawning anything.
		if (inInfo == null)
		{
			Dbg.LogError("Info is NULL!");
			yield break;
		}

		if (inInfo.accessory == null)
		{
			Dbg.LogError("---------------- Store Accessory is NULL for store! Skipping!");
			yield break;
		}

		if (inInfo.accessory.isActiveAndEnabled == false)
		{
			Dbg.LogError("---------------- Disabled accessory: " + inInfo.accessory.gameObject.name + "");
			yield break;
		}

        // Stays empty when no branch sets it or the avatar path lookup returns nothing, which the
        // length check below rejects.
        string path = string.Empty;

        // The runtime type of info chooses the branch, both here and in the spawn branches below.
        AvatarAccessoryInfo avatarAccInfo = inInfo.info as AvatarAccessoryInfo;
        DenAccessoryInfo denAccInfo = inInfo.info as DenAccessoryInfo;
        DenRoomItemInfo denInfo = inInfo.info as DenRoomItemInfo;

        if (avatarAccInfo != null)
        {
			PurchasableDef def = avatarAccInfo.def as PurchasableDef;
            // The avatar model path is resolved asynchronously and delivered through the callback;
            // the yield waits for it.
            yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetAvatarAccessoryModelPath(def.defID, (actionPath) =>
            {
                path = actionPath;
            }));
        }
        else if (denAccInfo != null)
        {
            PurchasableDef def = denAccInfo.def as PurchasableDef;
            // For example, a fullBundleID of "A/B" gives "A/B/Model/".
            path = def.fullBundleID + "/Model/";
            
        }
        else if (denInfo != null)
        {
            PurchasableDef def = denInfo.def as PurchasableDef;
            // Den room items are looked up under DenMaquettes by bundleID; "Cave" gives
            // "DenMaquettes/Cave/Model/".
            path = "DenMaquettes/" + def.bundleID + "/Model/";
        }

        if (avatarAccInfo == null && denAccInfo == null && denInfo == null)
        {
            Dbg.LogError("*************** spawnAccessory Defs are NULL");
            yield break;
        }

        if (path.Length == 0)
        {
			Dbg.LogError("*************** Path is NOT VALID");
            yield break;
        }

		GameObject storeModel = null;

		// Waits for the bundle load; storeModel is set only through the callback.
		yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath(path,
			                                                                                   (GameObject loadedAsset) =>
			                                                                                   {
			                                     									             storeModel = loadedAsset;
			                                                                                   }));
		GameObject clone = null;

        Vector3 euler = Vector3.zero;
        
        bool isWallItem = false;

        Transform storePivot = null;
        Vector3 storePivotPosition = Vector3.zero;

        // The slot is given the store ID and item info before any model is parented under it.
        StoreAccessory     parentAccessory = inInfo.accessory.gameObject.GetComponent<StoreAccessory>();
        parentAccessory.External_SetupAccessory(inStoreID, inInfo.info);

        // Clones appear far below the scene and are moved to the slot later, when their local
        // position is zeroed after reparenting.
        Vector3 spawnPos = new Vector3(0, -1000, 0);
        Quaternion spawnRot = SharedUtils.Identity;

        // Defaults mean no offset and unit scale; den room items keep these values because their
        // branch never reads table data.
        Vector3 tablePosOffset = Vector3.zero;
        Vector3 tableRotOffset = Vector3.zero;
        float tableScale = 1f;

        if (denAccInfo != null)
        {
            DenAccessoryDef def = denAccInfo.def as DenAccessoryDef;
            if (def == null)
                Dbg.LogError("???????????????????? Def is NULL for DenAccessoryDef");

            tablePosOffset = def.tablePosition;
            tableRotOffset = def.tableRotation;
            tableScale = def.tableScale;

			// Wall items get an extra 90 degrees about x, which is added to the slot's rotation
			// further down.
			isWallItem = (def.itemLocation == DenAccessoryDef.EItemLocation.WALL);

            clone = SharedUtils.Instance(storeModel, spawnPos, spawnRot) as GameObject;
            // The model must contain a child named storepivot; its local position is later
            // subtracted from the table offset so the pivot lands on the table spot.
            storePivot = clone.transform.FindChildByName("storepivot");
            if (storePivot == null)
            {
                Dbg.LogError("Missing storePivot: " + storeModel.name);
                yield break;
            }

            storePivotPosition = storePivot.transform.localPosition;

            DenItem denItem = null;
            // DenItem is added only to build colliders. The loop below polls once per frame until
            // it has created its box collider and touchable.
            denItem = clone.AddComponent<DenItem>();
            denItem.SetInfo(inInfo.info as DenAccessoryInfo, false, true);

			while(denItem.boxCollider == null || denItem.touchable == null)
				yield return null;

			Vector3 bc_size = Vector3.zero;
			Vector3 bc_center = Vector3.zero;

            BoxCollider bc = denItem.boxCollider;
            
            if (isWallItem == true)
            {
                euler.x += 90;
            }            

			// Adding to a zero vector is plain assignment; the slot's box collider takes the
			// DenItem collider's bounds so the slot is hit-tested at the model's size.
			bc_center += bc.center;
			bc_size = bc.size;

			inInfo.accessory.boxCollider.center = bc_center;
			inInfo.accessory.boxCollider.size = bc_size;

			// Removes DenItem's interaction pieces so the clone acts as a display model in the
			// store.
			GameObject.Destroy(denItem.boxCollider);
			GameObject.Destroy(denItem.sphereCollider);
			GameObject.Destroy(denItem.touchable);
			for (int i = 0; i < denItem._interactiveObjects.Count; ++i)
			{
				GameObject.Destroy(denItem._interactiveObjects[i]);
			}

			for (int i = 0; i < denItem._attachedObjects.Count; ++i)
			{
				GameObject.Destroy(denItem._attachedObjects[i]);
			}

			// Climbable items keep DenItem, its mesh collider and its rigidbody; all other items
			// lose them.
			if (def.canClimb == false)
			{
				GameObject.Destroy(denItem.meshCollider);
				GameObject.Destroy(denItem.GetComponent<Rigidbody>());
				GameObject.Destroy(denItem);
			}

			clone.transform.SetLayer(GetLayer.DenItemCollision());
        }
        else if (denInfo != null)
        {
            DenDef def = denInfo.def as DenDef;
            if (def == null)
                Dbg.LogError("???????????????????? Def is NULL for DenRoomItemInfo");

            clone = SharedUtils.Instance(storeModel, spawnPos, spawnRot) as GameObject;
            storePivot = clone.transform.FindChildByName("storepivot");
            if (storePivot == null)
            {
                Dbg.LogError("Missing storePivot: " + storeModel.name);
                yield break;
            }
            
            storePivotPosition = storePivot.transform.localPosition;

			// Renderers are gathered now, and colliders are added only after the end-of-frame wait
			// below.
			List<Renderer> rends = SharedUtils.GetRenderers(clone.transform);

			yield return new WaitForEndOfFrame();

			// Each temporary BoxCollider is sized by Unity to its renderer's mesh, copied to the
			// slot, then destroyed. Each pass overwrites the previous one, so with three renderers
			// the slot keeps the third one's size and center.
			for (int i = 0; i < rends.Count; ++i)
			{
				BoxCollider bc = rends[i].gameObject.AddComponent<BoxCollider>();
				Vector3 bc_size = Vector3.zero;
				Vector3 bc_center = Vector3.zero;
				
				bc_size = bc.size;
				bc_center += bc.center;
				
				inInfo.accessory.boxCollider.size = bc_size;
				inInfo.accessory.boxCollider.center = bc_center;
				GameObject.Destroy(bc);
			}
		}
        else if (avatarAccInfo != null)
        {
			AvatarAccessoryDef def = avatarAccInfo.def as AvatarAccessoryDef;
			if (def == null)
				Dbg.LogError ("???????????????????? Def is NULL for AvatarAccessoryDef");

			tablePosOffset = def.tablePosition;
			tableRotOffset = def.tableRotation;
			tableScale = def.tableScale;

			clone = SharedUtils.Instance(storeModel, spawnPos, spawnRot) as GameObject;
			storePivot = clone.transform.FindChildByName("storepivot");
			if (storePivot == null)
			{
				Dbg.LogError("Missing storePivot: " + storeModel.name);
				yield break;
			}
			
			storePivotPosition = storePivot.transform.localPosition;

			List<Renderer> rends = SharedUtils.GetRenderers(clone.transform);

			yield return new WaitForEndOfFrame();

			for (int i = 0; i < rends.Count; ++i)
			{
				// Same per-renderer sizing as for den room items: the last renderer's box collider
				// values remain on the slot.
				BoxCollider bc = rends[i].gameObject.AddComponent<BoxCollider>();
				Vector3 bc_size = Vector3.zero;
				Vector3 bc_center = Vector3.zero;
				
				bc_size = bc.size;
				bc_center += bc.center;
				
				inInfo.accessory.boxCollider.size = bc_size;
				inInfo.accessory.boxCollider.center = bc_center;
				GameObject.Destroy(bc);
			}
		}

		// A zero scale from chart data is read as 1, so the item never collapses to nothing.
		if (tableScale == 0)
			tableScale = 1;

        // The clone and the slot both take the model's name.
        clone.name = storeModel.name;
        inInfo.accessory.transform.gameObject.name = storeModel.name;

        // This def drives both the attachment spawn and the recolouring below; attachments run as
        // a separate coroutine and are not awaited.
        PurchasableDef purchaseableDef = inInfo.info.def as PurchasableDef;

        //Spawns attachments, if any
        SYBEVAN.instance.StartCoroutine(SpawnAttachments(clone, purchaseableDef));

        //Set new item to new Offset / Scale / Rotation
        inInfo.accessory.transform.localEulerAngles += tableRotOffset + euler;
        // Uniform scale; for example, a tableScale of 1.5 gives (1.5, 1.5, 1.5).
        inInfo.accessory.transform.localScale = tableScale*Vector3.one;

        //Move to storePivot
        Vector3 newPos = inInfo.accessory.transform.localPosition;

        // Moves the slot along its own axes by table offset minus pivot. For example, a
        // tablePosition y of 0.5 and a pivot y of 0.2 move it 0.3 along up.
        newPos += (inInfo.accessory.transform.right * (tablePosOffset.x - storePivotPosition.x));
        newPos += (inInfo.accessory.transform.up * (tablePosOffset.y - storePivotPosition.y));
        newPos += (inInfo.accessory.transform.forward * (tablePosOffset.z - storePivotPosition.z));
        
        inInfo.accessory.transform.localPosition = newPos;


        //Set parent
        clone.transform.parent = inInfo.accessory.transform;
		// After reparenting, the clone's local transform is reset so it takes the slot's adjusted
		// position, rotation and scale.
		clone.transform.localEulerAngles = Vector3.zero;
		clone.transform.localScale = Vector3.one;
		clone.transform.localPosition = Vector3.zero;

		// Materials are split before ChangeColor runs below.
		TransExtensions.SplitAllMaterials (clone.transform);

        //Setup rigidbody
        clone.transform.parent.gameObject.AddComponent<Rigidbody>();
        // A kinematic rigidbody without gravity on the slot keeps it in place.
        clone.transform.parent.GetComponent<Rigidbody>().isKinematic = true;
        clone.transform.parent.GetComponent<Rigidbody>().useGravity = false;

        //Change color, if denInfo then it still has special scripts under it
		if (denInfo == null)
		{
			int igorecolor;
			// Colour index -1 is passed and the out value is discarded; den room items skip
			// recolouring because they keep their own scripts.
			SharedUtils.ChangeColor(clone, purchaseableDef, -1, out igorecolor);
		}

        if (denAccInfo != null)
        {
			// Den accessories put the whole slot hierarchy on the den item collision layer.
			SharedUtils.SetLayerRecursively(clone.transform.parent.gameObject, GetLayer.DenItemCollision());    
        }
    }

    /// <summary>
    /// Avatar accessories get at most one attachment from the model bundle; den accessories get
    /// every entry in their data asset, each under its named node. Spawned objects start far above
    /// the scene and are then zeroed under their parent. Any other def type spawns nothing.
    /// </summary>
    private IEnumerator SpawnAttachments(GameObject inGameObject, PurchasableDef inDef)
    {
        AvatarAccessoryDef avatarAccDef     = inDef as AvatarAccessoryDef;
        DenAccessoryDef    denAccDef        = inDef as DenAccessoryDef;

        string path = string.Empty;
        Vector3 spawnLocation = new Vector3(0, 10000, 0);

        if (avatarAccDef != null)
        {
			// Without an attachment the bundle is not loaded at all.
			if (avatarAccDef.hasAttachment == false)
				yield break;

            path = inDef.fullBundleID + "/Model1/Attachment/";

			GameObject asset = null;
			
			yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath(path,
				                                                                                   (GameObject loadedAsset) =>
				                                                                                   {
				                                     												 asset = loadedAsset;
				                                                                                   }));
			if (asset == null)
				yield break;

            GameObject spawned = SharedUtils.Instance(asset, spawnLocation, SharedUtils.Identity) as GameObject;

            spawned.transform.parent         = inGameObject.transform;
            spawned.transform.localPosition  = Vector3.zero;
            spawned.transform.localRotation  = SharedUtils.Identity;
        }
        else if (denAccDef != null)
        {
            DenAccessoryDataObject data = null;

            // For example, a bundleID of "Rock" gives "DenAccessories/Rock/Data".
            string dataPath = "DenAccessories/" + denAccDef.bundleID + "/Data";
			yield return StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath(dataPath,
				                                       (DenAccessoryDataObject loadedAsset) =>
                                                       {
				                                       data = loadedAsset;
                                                       }));
            if (data == null)
            {
                Dbg.LogError("attachmentInfo NOT FOUND for " + denAccDef.defName);
                yield break;
            }

            if (data.attachmentInfo.Count == 0)
            {
                Dbg.Log("No attachmentInfo for " + denAccDef.defName);
                yield break;
            }

            for (int i = 0; i < data.attachmentInfo.Count; i++)
            {
                // When the named node is missing, the attachment is parented to the model root.
                Transform attachmentParent = inGameObject.transform.FindChildByName(data.attachmentInfo[i].attachNodeName);
                if (attachmentParent == null)
                    attachmentParent = inGameObject.transform;

                GameObject asset = (GameObject) SharedUtils.Instance(data.attachmentInfo[i].objectReference, spawnLocation, SharedUtils.Identity);

                // A failed instance ends the coroutine, so the remaining attachments are skipped.
                if (asset == null)
                {
                    yield break;
                }

                asset.transform.parent         = attachmentParent;
                asset.transform.localPosition  = Vector3.zero;
                asset.transform.localRotation  = SharedUtils.Identity;
            }

            Dbg.Log("Attachments spawned on " + denAccDef.defName);
            yield break;
        }
    }

    //-------------------------------------------------------------
    public static void SetStoreStatus(PurchasableDef inPurchasableDef, UI_Btn_Master.ObjectStoreStatus inStatusObjects)
    {
		// Exactly one badge matches storeStatus; statusNone starts hidden and is shown only for
		// dated items that have not ended.
		SharedUtils.SetActiveUI(inStatusObjects.statusClearance, inPurchasableDef.storeStatus == PurchasableDefStatus.Clearance);
		SharedUtils.SetActiveUI(inStatusObjects.statusDev, inPurchasableDef.storeStatus == PurchasableDefStatus.Dev);
		SharedUtils.SetActiveUI(inStatusObjects.statusEndangered, inPurchasableDef.storeStatus == PurchasableDefStatus.Endangered);
		SharedUtils.SetActiveUI(inStatusObjects.statusNew, inPurchasableDef.storeStatus == PurchasableDefStatus.New);
		SharedUtils.SetActiveUI(inStatusObjects.statusOnSale, inPurchasableDef.storeStatus == PurchasableDefStatus.OnSale);
		SharedUtils.SetActiveUI(inStatusObjects.statusNone, false);

		// The days until start feed only the log line below.
		double daysRemainingTillStart = GetStoreDaysRemainingTillStart(inPurchasableDef);
		double daysRemainingTillEnd = GetStoreDaysRemainingTillEnd(inPurchasableDef);

		// The end date must still be ahead: 2.5 days left shows the day badge, while -0.1 leaves
		// it hidden.
		if (CanUseStoreDate(inPurchasableDef) && daysRemainingTillEnd > 0)
		{
			SharedUtils.SetActiveUI(inStatusObjects.statusNone, true);

			UILabel uiLabel = inStatusObjects.statusNone.GetComponentInChildren<UILabel>();
			UISprite uiSprite = inStatusObjects.statusNone.GetComponentInChildren<UISprite>();

			//----------
			//Day calculations
			//----------
			if (daysRemainingTillEnd > 0)
			{
				if (uiLabel == null)
				{
					Dbg.LogWarning("Label not found!");
				}

				Dbg.LogWarning(inPurchasableDef.defName + " daysRemainingTillStart: " + daysRemainingTillStart + " daysRemainingTillEnd: " + daysRemainingTillEnd);
				// Fills the day label and tints its sprite; a null label is handled inside.
				SetStoreDaysRemaining(inPurchasableDef, uiLabel, uiSprite);
			}
		}

        // Tints the badge for the status chosen above.
        SetStoreStatusColor (inPurchasableDef, inPurchasableDef.storeStatus, inStatusObjects);
	}

    //-------------------------------------------------------------
    public static void SetStoreStatusColor(PurchasableDef inPurchasableDef, PurchasableDefStatus inStatus, UI_Btn_Master.ObjectStoreStatus inStatusObjects)
    {
        // Unlisted statuses, including the default, change no colour.
        switch (inStatus)
        {
            default:
                break;
            case PurchasableDefStatus.Clearance:
                UISprite uiSpriteClearance = inStatusObjects.statusClearance.GetComponentInChildren<UISprite>();
                if (uiSpriteClearance)
				{
					uiSpriteClearance.color = SharedUtils.SetColor (126, 255, 239);
				}

				UILabel uiLabelClearance = inStatusObjects.statusClearance.GetComponentInChildren<UILabel> ();
				// Only the Clearance badge also recolours its label.
				uiLabelClearance.color = SharedUtils.SetColor (25, 24, 34);
                break;
            case PurchasableDefStatus.Dev:
                UISprite uiSpriteDev = inStatusObjects.statusDev.GetComponentInChildren<UISprite>();
                if (uiSpriteDev)
				{
					uiSpriteDev.color = SharedUtils.SetColor (167, 0, 255);
				}
                break;
            case PurchasableDefStatus.Endangered:
                UISprite uiSpriteEndangered = inStatusObjects.statusEndangered.GetComponentInChildren<UISprite>();
                if (uiSpriteEndangered)
				{
					uiSpriteEndangered.color = SharedUtils.SetColor (9, 255, 0);
				}
                break;
            case PurchasableDefStatus.New:
                UISprite uiSpriteNew = inStatusObjects.statusNew.GetComponentInChildren<UISprite>();
                if (uiSpriteNew)
				{
					uiSpriteNew.color = SharedUtils.SetColor (197, 55, 248);
				}
                break;
            case PurchasableDefStatus.OnSale:
                UISprite uiSpriteOnSale = inStatusObjects.statusOnSale.GetComponentInChildren<UISprite>();
                if (uiSpriteOnSale)
				{
					uiSpriteOnSale.color = SharedUtils.SetColor (255, 11, 11);
				}
                break;
        }
    }

    //-------------------------------------------------------------
    public static bool CanUseStoreDate(PurchasableDef inPurchasableDef)
    {
        if (inPurchasableDef == null)
			return false;

		// calendarRef counts as unset when it is null, empty, "-1" or "Missing"; the other methods
		// below use the same test.
		bool calendarUsed = ((inPurchasableDef.calendarRef != null) && (inPurchasableDef.calendarRef.Length > 0) && (inPurchasableDef.calendarRef != "-1") && (inPurchasableDef.calendarRef != "Missing"));
		if (calendarUsed || inPurchasableDef.useDateAddRemove)
			return true;
        return false;
    }

    //-------------------------------------------------------------
    private static double GetStoreDaysRemainingTillStart(CalendarDef inCalendarDef)
    {
        System.DateTime localTime = StoreManager.instance.currentTime;
        System.DateTime releaseDate = inCalendarDef.rangeStart;
        
        // Fractional days, positive while rangeStart is still ahead; 36 hours ahead gives 1.5.
        double daysRemaining = (releaseDate - localTime).TotalDays; 
        return daysRemaining;
    }
	//-------------------------------------------------------------
	private static double GetStoreDaysRemainingTillEnd(CalendarDef inCalendarDef)
	{
		System.DateTime localTime = StoreManager.instance.currentTime;
		System.DateTime releaseDate = inCalendarDef.rangeEnd;
		
		// Positive while rangeEnd is ahead, negative once it has passed.
		double daysRemaining = (releaseDate - localTime).TotalDays; 
		return daysRemaining;
	}

    //-------------------------------------------------------------
    public static double GetStoreDaysRemainingTillStart(PurchasableDef inPurchasableDef)
    {
		System.DateTime localTime = StoreManager.instance.currentTime;

		// A usable calendar reference takes priority over the item's own dateAdd.
		if (inPurchasableDef.calendarRef != null && inPurchasableDef.calendarRef.Length != 0 && inPurchasableDef.calendarRef != "-1" && inPurchasableDef.calendarRef != "Missing")
        {
			CalendarDef calDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(inPurchasableDef.calendarRef);
            return GetStoreDaysRemainingTillStart(calDef);
        }

		System.DateTime releaseDate = inPurchasableDef.dateAdd;
        double daysRemaining = (releaseDate - localTime).TotalDays; 
        return daysRemaining;
    }

    //-------------------------------------------------------------
    //Return number of days till store item is removed
    //-------------------------------------------------------------
	public static double GetStoreDaysRemainingTillEnd(PurchasableDef inPurchasableDef)
	{
        System.DateTime localTime = StoreManager.instance.currentTime;

		// A usable calendar reference takes priority over the item's own dateRemove.
		if (inPurchasableDef.calendarRef != null && inPurchasableDef.calendarRef.Length != 0 && inPurchasableDef.calendarRef != "-1" && inPurchasableDef.calendarRef != "Missing")
		{
			CalendarDef calDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(inPurchasableDef.calendarRef);
			return GetStoreDaysRemainingTillEnd(calDef);
		}
		
		System.DateTime releaseDate = inPurchasableDef.dateRemove;
        double daysRemaining = (releaseDate - localTime).TotalDays;
        return daysRemaining;
    }

    //-------------------------------------------------------------
    public static void SetStoreDaysRemaining(PurchasableDef inPurchasableDef, UILabel inLabel, UISprite inSprite)
    {
        double daysRemainingTillEnd = 0;
        CalendarDef packCalDef = null;
        // The calendar is looked up only to check whether its date is RANGE; the day count itself
        // comes from GetStoreDaysRemainingTillEnd.
        if (!string.IsNullOrEmpty(inPurchasableDef.calendarRef) && inPurchasableDef.calendarRef != "-1" && inPurchasableDef.calendarRef != "Missing")
        {
			packCalDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(inPurchasableDef.calendarRef);
        }

        daysRemainingTillEnd = StoreManager.GetStoreDaysRemainingTillEnd(inPurchasableDef);

		string statusText = string.Empty;

        // Convert.ToInt32 rounds to the nearest integer, with halves going to even: 6.5 becomes 6,
        // 7.5 becomes 8 and 0.4 becomes 0.
        int iDaysRemainingTillEnd = System.Convert.ToInt32(daysRemainingTillEnd);
		// Day logic applies only to a RANGE calendar or, when no calendar was found, to items that
		// use their own add/remove dates.
		bool canApplyDayLogic = ((packCalDef != null && packCalDef.date == CalendarDef.EDate.RANGE) || (packCalDef == null && inPurchasableDef.useDateAddRemove == true));
		// More than 7 days shows New, 2 to 7 shows the day count, and 0 or 1 shows Last Day. Last
		// Day is checked before the day count because both flags hold for 0 and 1; for example,
		// 1.4 rounds to 1 and gives Last Day.
		bool showNewStatus = canApplyDayLogic && (iDaysRemainingTillEnd > 7);
		bool showDaysRemaining = canApplyDayLogic && (iDaysRemainingTillEnd >= 0) && !((iDaysRemainingTillEnd > 7));
		bool showLastDay = canApplyDayLogic && (iDaysRemainingTillEnd >= 0) && !((iDaysRemainingTillEnd > 1));
        
		if (showNewStatus)
		{
            Dbg.Log(inPurchasableDef.defName + " NEW! ----------------- " + iDaysRemainingTillEnd + " days remaining");

            string locNew = "17599";
            statusText = LocalizationChartData.GetString(locNew);

			if (inSprite != null)
			{
				inSprite.color = SharedUtils.SetColor(150, 9, 255);
			}
		}
		else if (showLastDay)
		{
			Dbg.Log(inPurchasableDef.defName + " LAST DAY! ----------------- " + iDaysRemainingTillEnd + " days remaining");

			string locLastDay = "25836";
			statusText = LocalizationChartData.GetString(locLastDay);
			
			if (inSprite != null)
			{
				inSprite.color = SharedUtils.SetColor(0, 86, 255);
			}
		}
		else if (showDaysRemaining)
		{
            Dbg.Log(inPurchasableDef.defName + " DAYS REMAINING! ----------------- " + iDaysRemainingTillEnd + " days remaining");

            string locDaysRemaining = "25835";
            string locDaysRemainingTxt = LocalizationChartData.GetString(locDaysRemaining);
			// The rounded day count is the first format argument, so 5.6 days displays as 6.
			statusText = string.Format(locDaysRemainingTxt, iDaysRemainingTillEnd);

			if (inSprite != null)
			{
				inSprite.color = SharedUtils.SetColor(255, 132, 0);
			}
        }


		if (inLabel != null)
		{
			// An empty text means no case applied, for example a negative count or no day logic;
			// the label and sprite are then hidden.
			if (statusText.Length > 0)
			{
				inLabel.text = statusText;
			}
			else
			{
				Dbg.LogError(inPurchasableDef.defName + " is showing as available in store but didn't catch case. Disabling sprite and label");
				SharedUtils.SetActiveUI(inLabel.gameObject, false);
				if (inSprite != null)
				{
					SharedUtils.SetActiveUI(inSprite.gameObject, false);
				}
			}
		}
    }

    //-------------------------------------------------------------
    public static bool AvailableInStore(PurchasableDef inPurchasableDef)
    {
		// A null def is never available, which also covers failed chart lookups in GetAccessories.
		if (inPurchasableDef == null)
		{
			return false;
		}

        System.DateTime localTime = StoreManager.instance.currentTime;

		System.DateTime releaseDate;
		System.DateTime removeDate;

		double daysRemainingTillStart = 0;
		double daysRemainingTillEnd = 0;

		if (inPurchasableDef.calendarRef != null && inPurchasableDef.calendarRef.Length != 0 && inPurchasableDef.calendarRef != "-1" && inPurchasableDef.calendarRef != "Missing")
		{
			CalendarDef calDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(inPurchasableDef.calendarRef);
			releaseDate = calDef.rangeStart;
			removeDate = calDef.rangeEnd;
		}
		else
		{
			// An item with no calendar and no add/remove dates is always available.
			if (inPurchasableDef.useDateAddRemove == false)
			{
				return true;
			}
				
			releaseDate = inPurchasableDef.dateAdd;
			removeDate = inPurchasableDef.dateRemove;
		}

		daysRemainingTillStart = (releaseDate - localTime).TotalDays;
		daysRemainingTillEnd = (removeDate - localTime).TotalDays;

		// Both bounds are inclusive: exactly at the start or end the item is still available,
		// while 0.2 days before the start it is not.
		if (daysRemainingTillStart > 0)
		{
			Dbg.LogWarning(inPurchasableDef.defName + " NOT AVAILABLE YET! ----------------- " + daysRemainingTillStart + " days until Available");
			return false;
		}

		if (daysRemainingTillEnd < 0)
		{
			Dbg.LogWarning(inPurchasableDef.defName + " NO LONGER AVAILABLE! ----------------- " + daysRemainingTillEnd + " days have past since available");
			return false;
		}

		return true;
    }

    //-------------------------------------------------------------
    public static void UpdatePriceTagColor(PurchasableDef info, UISprite spritePriceTag, UILabel labelPriceTag, GameObject gameObjectTween)
    {
        // Chooses one of two colour pairs for the tag and label from affordability, then plays the
        // tween group on the given object.
        bool canAfford = UserInfo.Me.CanAfford( info );
        if (canAfford)
        {
            spritePriceTag.color = SharedUtils.SetColor(159, 255, 103);
            labelPriceTag.color = SharedUtils.SetColor(35, 116, 46);
        }
        else
        {
            spritePriceTag.color = SharedUtils.SetColor(221, 96, 71);
            labelPriceTag.color = SharedUtils.SetColor(116, 44, 29);
        }

        UIUtils.PlayTweenGroup(gameObjectTween, 8, true);
    }

    //-------------------------------------------------------------
    public static void PurchaseItem(PurchasableDef inDef)
    {
        // Uses an empty store ID, colour index -1 and no callback.
        PurchaseItem(inDef, string.Empty);
    }

    //-------------------------------------------------------------
    public static void PurchaseItem(PurchasableDef inDef, string inStoreDefID)
    {
        PurchaseItem(inDef, inStoreDefID, -1, null);
    }

    //-------------------------------------------------------------
    public static void PurchaseItem(PurchasableDef inDef, string inStoreDefID, int inColorIndex, System.Action inOnComplete = null)
    {
        bool _canAfford;

        _canAfford = UserInfo.Me.CanAfford(inDef);

        bool unlockBadges = false;

        if ((_canAfford) || (unlockBadges))
        {
            // On success the item is granted through GiveItem with the given store ID and colour
            // index.
            SharedUtils.GiveItem(inDef, inStoreDefID, inColorIndex);
        }
        else if (!_canAfford)
        {
            // You don't have enough Sapphires. Would you like to purchase more?
            string locBody = LocalizationChartData.GetString("17393");
            string locTitle = LocalizationChartData.GetString("17397");

            // Placeholder shortfall for currencies that neither case handles.
            int numNeeded = 9999999;
            CurrencyType type = inDef.storeCurrencyType;
            string typeLoc = string.Empty;
            switch (type)
            {
                case CurrencyType.Gems:
                    // Shortfall is cost minus balance; for example, a cost of 50 with 30 gems
                    // gives 20. Above 1 one localized currency name is used, otherwise the other.
                    numNeeded = inDef.storeCost - UserInfo.Me.Gems;
                    if (numNeeded > 1)
                    {
                        typeLoc = LocalizationChartData.GetString("20462");
                    }
                    else
                    {
                        typeLoc = LocalizationChartData.GetString("20464");
                    }
                    // Guests short of gems get the upsell window and return early, so inOnComplete
                    // is not called on this path.
                    if (UserInfo.Me.IsGuest == true)
                    {
                        WindowManager.OpenWindow("UI_Window_Upsell", SharedUtils.OnUpsellWindowDownloaded);
                        return;
                    }
                    break;
                case CurrencyType.Sapphires:
                    numNeeded = inDef.storeCost - UserInfo.Me.Sapphires;
                    if (numNeeded > 1)
                    {
                        typeLoc = LocalizationChartData.GetString("20461");
                    }
                    else
                    {
                        typeLoc = LocalizationChartData.GetString("20463");
                    }
                    break;
               default:
                    Dbg.LogError("Currency " + type.ToString() + " not setup for purchasing");
                    break;
            }
            
            string defName = LocalizationChartData.GetString(inDef.localizedNameID);
            string DLCMsgbody = string.Format(locBody, defName, SharedUtils.FormatNumber(numNeeded), typeLoc);
            // Every currency other than Sapphires, including unhandled ones, uses the need-gems
            // popup.
            if (inDef.storeCurrencyType != CurrencyType.Sapphires)
            {
                WindowManager.QueuePopupNeedGems(DLCMsgbody,locTitle);
            }
            else
            {
                WindowManager.QueuePopupNeedSapphires(DLCMsgbody,LocalizationChartData.GetString("26500"),null,null,null);
            }
        }
        else
        {
            //Error, shouldn't happen
            string locTitle = LocalizationChartData.GetString("17397");
            string locBody = LocalizationChartData.GetString("17637");
            WindowManager.QueuePopupOK(locBody, locTitle, null, null);
        }

        // The callback runs after a grant or after a shortfall popup is queued, but not after the
        // guest upsell return.
        if (inOnComplete != null)
        {
            inOnComplete();
        }
    }
}
