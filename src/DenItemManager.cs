/*
 * Lets the player place, move, rotate and remove den accessories, and change the den's flooring
 * and wallpaper. Spawns go through InstanceDenItem. A drag hides the selected item and moves a
 * stub copy, and release puts the item at the last accepted pose. Each change is recorded in
 * _changedStates by inventory index until SendDenStateChange sends the batch. OnDenState applies
 * an incoming list of states. MStart subscribes to events and waits for the accessory chart before
 * loading the default textures and setting up the customize UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DenItemManager : SingletonManagerBase<DenItemManager> {
    #region Variables
    #region Public
    /// <summary>
    /// Placement box that MUpdate shows only while an item is selected; SetPlacementObject fits it
    /// to the selected item's or stub's box collider each frame.
    /// </summary>
    public GameObject PlacementObject;
    #endregion
    #region Private
    /// <summary>
    /// Cached on first use in SetPlacementObject, so PlacementObject must be assigned before an
    /// item is selected.
    /// </summary>
    private Renderer _placementObjectRenderer;
    private float _maxStackDistance = 0.055f;
    /// <summary>
    /// Colour currently pushed to the placement box; DragDenItem switches it between _colorValid
    /// and _colorInValid, and SetDenItemCollider resets it to valid on release.
    /// </summary>
    private Color _activeColor = SharedUtils.SetColor(0,160,255,75);
    private Color _colorValid = SharedUtils.SetColor(0, 160, 255, 75);
    private Color _colorInValid = SharedUtils.SetColor(255, 0, 0, 75);
    /// <summary>
    /// Default yaw for camera spawns, also used by DragDenItem when an item is moved from a wall
    /// back to the ground.
    /// </summary>
    private Vector3 _spawnEuler = new Vector3(0, 180, 0);
    /// <summary>
    /// Far-off position where new assets are instantiated, so they stay out of view until
    /// InstanceDenItem gives them their real pose.
    /// </summary>
    private Vector3 _spawnLocation = new Vector3(0, -10000, 0);
    /// <summary>
    /// Currently selected placed item; changed only through SetDenItem, which also plays the select
    /// or deselect sound.
    /// </summary>
    private DenItem _denItem;
    /// <summary>
    /// Temporary copy of _denItem that follows the touch during a drag; created and destroyed in
    /// SetDenItemCollider.
    /// </summary>
    private DenItem _denItemStub;
    private bool _canEdit;
    private bool _isMoving;
    private bool _isHolding;
    private RaycastHit _rayhit;
    /// <summary>
    /// Pending changes, at most one entry per inventory index, built by ModifyDenState and emptied
    /// by SendDenStateChange.
    /// </summary>
    private List<DenItemState> _changedStates = new List<DenItemState>();
    #endregion
    #endregion

    #region Properties
    #region Public
    public GameObject denItemRotate;
    public bool FlippedGroundToWall { get; private set; }
    public bool IsCustomizing { get; private set; }
    public DenItem DenItem { get { return _denItem; } }
    public DenItem DenItemStub { get { return _denItemStub; } }
    public bool CanEdit { get { return _canEdit; } }
    public bool IsMoving { get { return _isMoving; } }
    public bool IsHolding { get { return _isHolding; } }
    /// <summary>
    /// Non-null only while a non-default wallpaper is applied; RevertWallpaper sets it back to
    /// null, and RoomInDen counts it toward the room limit.
    /// </summary>
    public DenAccessoryInfo wallPaper { get; private set; }
    /// <summary>
    /// Same contract as wallPaper, for flooring.
    /// </summary>
    public DenAccessoryInfo flooring { get; private set; }
    public List<DenItem> denItems { get { return _denItems; } }
    #endregion
    #region Private
    /// <summary>
    /// Placed GameObject accessories only; wallpaper and flooring are held in their own properties.
    /// Destroyed items can remain here as null until OnDenState prunes them.
    /// </summary>
    private List<DenItem> _denItems = new List<DenItem>();
    #endregion
    #endregion

    public override void MStart() {
        base.MStart();
        SubscribeEvents();
        // Events are subscribed at once, but texture and UI setup wait for the chart data in
        // DelayedStart.
        StartCoroutine(DelayedStart());
    }

    private IEnumerator DelayedStart() {
        // Polls each frame until the accessory chart singleton exists, because both coroutines
        // below look up defs in it.
        while(ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.instance == null) {
            yield return null;
        }
        // The two coroutines run side by side; the default textures are null until their bundle
        // loads call back.
        StartCoroutine(SetupWallpaperFlooring());
        StartCoroutine(SetupSelections());
    }
    
    [RootSelectorAttribute("Default Flooring", "DenAccessoryChartData", false, false)]
    public string defaultFlooring = string.Empty;
    [RootSelectorAttribute("Default Wallpaper", "DenAccessoryChartData", false, false)]
    public string defaultWallpaper = string.Empty;
    private Texture defaultFlooringTexture;
    private Texture defaultWallpaperTexture;

    /// <summary>
    /// Loads the two default textures one after the other from each def's full bundle ID plus
    /// "/Model/"; the Revert methods later use them.
    /// </summary>
    private IEnumerator SetupWallpaperFlooring() {
        DenAccessoryDef flooringDef = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(defaultFlooring);
        string path = flooringDef.fullBundleID + "/Model/";
        yield return StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture>(path, delegate (Texture loadedAsset) {
            defaultFlooringTexture = loadedAsset;
        }));
        DenAccessoryDef wallpaperDef = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(defaultWallpaper);
        path = wallpaperDef.fullBundleID + "/Model/";
        yield return StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture>(path, delegate (Texture loadedAsset) {
            defaultWallpaperTexture = loadedAsset;
        }));
    }

    public void RevertFlooring() {
        // Records the outgoing custom flooring as no longer in use before the default replaces it.
        if(flooring != null)
            ModifyDenState(flooring, null, false);
        DenAccessoryInfo info = new DenAccessoryInfo();
        DenAccessoryDef def = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(defaultFlooring);
        info.def = def;
        // The default always takes the first colour of the def's first colour list.
        info.color1DefID = def.colorDefIDs[0][0];
        SingletonManagerBase<DenManager>.instance.ChangeFlooring(defaultFlooringTexture, info);
        // Clearing flooring frees a slot in RoomInDen and stops later state handling from matching
        // the old inventory index.
        flooring = null;
    }

    public void RevertWallpaper() {
        // Same order as RevertFlooring: mark the old wallpaper unused, apply the default with its
        // first colour, then clear the property.
        if(wallPaper != null)
            ModifyDenState(wallPaper, null, false);
        DenAccessoryInfo info = new DenAccessoryInfo();
        DenAccessoryDef def = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(defaultWallpaper);
        info.def = def;
        info.color1DefID = def.colorDefIDs[0][0];
        SingletonManagerBase<DenManager>.instance.ChangeWallpaper(defaultWallpaperTexture, info);
        wallPaper = null;
    }
    /// <summary>
    /// Handler for the recycle window's event. Any pending state for the item is dropped first.
    /// Reverting wallpaper or flooring then adds a fresh "not in use" entry through ModifyDenState.
    /// Placed items are destroyed without a state entry or list removal.
    /// </summary>
    private void RecycleDenAccessories(int inInvIndex) {
        if (_instance != null) {
            DenAccessoryInfo inInfo = UserInfo.Me.User.GetDenAccessoryByInvIndex(inInvIndex);
            RemoveFromStateChange(inInfo);
            // Wallpaper and flooring are checked before the placed items, and a match returns
            // right after the revert.
            if(wallPaper != null && wallPaper.invIndex == inInfo.invIndex) {
                RevertWallpaper();
                return;
            } else if(flooring != null && flooring.invIndex == inInfo.invIndex) {
                RevertFlooring();
                return;
            }
            // Only the first item with the matching inventory index is destroyed; its null slot in
            // _denItems is pruned later by OnDenState.
            for (int i = 0; i < _denItems.Count; i++) {
                DenItem denItem = _denItems[i];
                if (denItem.denAccessoryInfo.invIndex == inInfo.invIndex) {
                    Destroy(denItem.gameObject);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Upsert keyed by inventory index. An existing entry gets the new pose and use flag. Otherwise
    /// a new entry copies the def and four colour IDs from inInfo. Wallpaper and flooring pass no
    /// DenItem, so their pose is recorded as zero.
    /// </summary>
    private void ModifyDenState(DenAccessoryInfo inInfo, DenItem inDenItem, bool inUse) {
        DenItemState state = null;
        Vector3 position = SharedUtils.Zero;
        Vector3 euler = SharedUtils.Zero;
        if (inDenItem != null) {
            position = inDenItem.gameObject.transform.position;
            euler = inDenItem.gameObject.transform.eulerAngles;
        }
        for (int i = 0; i < _changedStates.Count; i++) {
            if (_changedStates[i].invID == inInfo.invIndex) {
                state = _changedStates[i];
                state.position = position;
                state.rotation = euler;
                state.inUse = inUse;
                break;
            }
        }
        if (state == null) {
            state = new DenItemState(inInfo.invIndex, inUse, inInfo.def.defID, inInfo.color1DefID, inInfo.color2DefID, inInfo.color3DefID, inInfo.color4DefID, position, euler);
            _changedStates.Add(state);
        }
        
        // Listeners hear about every change, even when only an existing entry was updated.
        MessageDispatcher.SendMessage("OnDenModified");
    }

    public void RemoveFromStateChange(DenAccessoryInfo inInfo) {
        for(int i = 0; i < _changedStates.Count; i++) {
            if(_changedStates[i].invID == inInfo.invIndex) {
                _changedStates.Remove(_changedStates[i]);
            }
        }
    }

    private void SubscribeEvents() {
        TouchManager.instance.OnTapNothing += On_TappedNothing;
        UI_Window_RecycleItem.RecycleDenAccessories += RecycleDenAccessories;
    }

    private void UnsubscribeEvents() {
        TouchManager.instance.OnTapNothing -= On_TappedNothing;
        UI_Window_RecycleItem.RecycleDenAccessories -= RecycleDenAccessories;
    }

    public void OnDenState_External(IMessage inMsg) {
        OnDenState(inMsg);
    }

    /// <summary>
    /// Sends nothing when no change is pending; after a send the list is emptied so the next batch
    /// starts clean.
    /// </summary>
    public void SendDenStateChange() {
        if (_changedStates.Count > 0) {
            DenXtHandler.RequestDenStateChanges(_changedStates);
            _changedStates.Clear();
        }
    }

    /// <summary>
    /// Applies a state list found under the "denStateList" key of a DictionaryMessage; the cast
    /// throws if the message is another type.
    /// </summary>
    private void OnDenState(IMessage inMsg) {
        DictionaryMessage msg = (DictionaryMessage)inMsg;
        List<DenItemState> denStateList = (List<DenItemState>)msg["denStateList"];
        // Runs backwards so RemoveAt does not shift the entries still to be checked; this clears
        // items destroyed earlier without list removal.
        for (int i = _denItems.Count - 1; i >= 0; i--) {
            if (_denItems[i] == null) {
                Dbg.LogWarning("Removing NULL den item: " + i.ToString());
                _denItems.RemoveAt(i);
            }
        }

        for (int i = 0; i < denStateList.Count; i++) {
            DenItemState myState = denStateList[i];
            Vector3 pos = myState.position;
            Vector3 euler = myState.rotation;
            DenItem difftDenItem = null;
            // Wallpaper and flooring are matched by inventory index and only react when turned
            // off, by reverting to the default.
            if(wallPaper != null && myState.invID == wallPaper.invIndex) {
                if (!myState.inUse)
                    RevertWallpaper();
            } else if (flooring != null && myState.invID == flooring.invIndex) {
                if (!myState.inUse)
                    RevertFlooring();
            } else {
                // For a placed item, the first match by inventory index is destroyed when the
                // state is unused, or else moved to the state's pose.
                for (int j = 0; j < _denItems.Count; j++) {
                    if (myState.invID == _denItems[j].denAccessoryInfo.invIndex) {
                        difftDenItem = _denItems[j];
                        if (!myState.inUse) {
                            Destroy(difftDenItem.gameObject);
                        } else {
                            difftDenItem.transform.position = pos;
                            difftDenItem.transform.eulerAngles = euler;
                        }
                        break;
                    }
                }
            }
            // An in-use state with no matching item spawns a new one at the saved pose, with no
            // camera placement and no highlight.
            if (difftDenItem == null && myState.inUse) {
                DenAccessoryDef denDef = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(myState.defID);
                DenAccessoryInfo info = new DenAccessoryInfo();
                info.invIndex = myState.invID;
                info.def = denDef;
                info.color1DefID = myState.color1DefID;
                info.color2DefID = myState.color2DefID;
                info.color3DefID = myState.color3DefID;
                info.color4DefID = myState.color4DefID;
                StartCoroutine(InstanceDenItem(info, pos, euler, false, false, false));
            }
        }
    }

    public void External_SetupSelections() { StartCoroutine(SetupSelections()); }

    /// <summary>
    /// Waits one end of frame, then each frame until the customize UI exists, before asking it to
    /// build its selections.
    /// </summary>
    private IEnumerator SetupSelections() {
        yield return new WaitForEndOfFrame();
        while(UI_DenCustomize.instance == null) {
            yield return null;
        }
        UI_DenCustomize.instance.SetupSelections();
    }

    /// <summary>
    /// Unsubscribes so the touch and recycle events stop calling into a disabled manager, and drops
    /// the item list and UI selections.
    /// </summary>
    private void OnDisable() {
        UnsubscribeEvents();
        if (_denItems != null)
            _denItems.Clear();
        if (UI_DenCustomize.instance != null)
            UI_DenCustomize.instance.External_RemoveSelections();
    }
        
    /// <summary>
    /// Wallpaper and flooring each count as one slot next to the placed items. For example, 8 items
    /// plus both surfaces make 10, so a limit of 10 already refuses a new spawn. On refusal the
    /// localized popup is shown, with the limit filled into its text.
    /// </summary>
    private bool RoomInDen() {
        int numDenItems = _denItems.Count;
        if(wallPaper != null) {
            numDenItems++;
        }
        if(flooring != null) {
            numDenItems++;
        }
        if (numDenItems >= SharedUtils.DenAccessoriesRoomMax) {
            string baseText = LocalizationChartData.GetString("17385");
            string text = string.Format(baseText, SharedUtils.DenAccessoriesRoomMax);
            string okText = LocalizationChartData.GetString("17386");
            WindowManager.QueuePopupOK(text, okText);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Spawn from the UI: the avatar's position is the fallback, but camera placement is on, so the
    /// ray hit usually decides where the item goes.
    /// </summary>
    public IEnumerator External_SpawnDenItem(DenAccessoryInfo inInfo, bool isDrag) {
        Vector3 pos = Avatar_Local.instance.transform.position;
        yield return StartCoroutine(InstanceDenItem(inInfo, pos, _spawnEuler, true, isDrag, true));
    }
    
    /// <summary>
    /// Validates the info, the room limit and the purchasable def, in that order. With camera spawn
    /// on it then picks a surface point. Flooring and wallpaper are swapped in place, and any other
    /// type is instantiated as a new DenItem. Any failed check ends the coroutine with nothing
    /// placed.
    /// </summary>
    private IEnumerator InstanceDenItem(DenAccessoryInfo inInfo, Vector3 inPosition, Vector3 inEuler, bool inUseCameraSpawn, bool isDrag, bool inHighlight) {
        if (inInfo == null) {
            Dbg.LogError("DenAccessoryInfo is NULL");
            yield break;
        }
        bool roomInDen = RoomInDen();
        if (!roomInDen)
            yield break;
        PurchasableDef purchaseDef = inInfo.def as PurchasableDef;
        if (purchaseDef == null) {
            if (inInfo.def != null) {
                Dbg.LogError("Unable to get PurchasableDef from: " + inInfo.def.defName);
            } else {
                Dbg.LogError("Unable to get PurchasableDef due to NULL def for invIndex: " + inInfo.invIndex);
            }
            yield break;
        }
        
        Vector3 newPosition = inPosition;
        Quaternion newRotation = Quaternion.Euler(inEuler);
        Vector3 hitNormal = SharedUtils.Zero;
        // A dragged spawn aims from the current touch; a tapped spawn aims from the screen centre.
        if (inUseCameraSpawn) {
            Vector2 rayStart = SharedUtils.Zero;
            if (isDrag) {
                rayStart = TouchManager.instance.CurrentTouchPos;
            } else {
                rayStart.x = Screen.width * 0.5f;
                rayStart.y = Screen.height * 0.5f;
            }

            RaycastHit hit;
            if (RayAll(out hit, rayStart)) {
                newPosition = hit.point;
                hitNormal = hit.normal;
            } else {
                // Fallback ray from the screen centre, 500 units long, against den, den-item,
                // default and touch layers.
                Vector2 screenPoint = SharedUtils.Zero;
                screenPoint.x = Screen.width * 0.5f;
                screenPoint.y = Screen.height * 0.5f;
                Ray ray = PlayerCamera.instance.cachedCamera.ScreenPointToRay(screenPoint);
                int layerMask = 0;
                // Each layer index is masked to 0–31 before shifting; for example, layer 9 sets
                // bit 512.
                layerMask |= (1 << (GetLayer.DenCollision(false) & 31));
                layerMask |= (1 << (GetLayer.DenItemCollision(false) & 31));
                layerMask |= (1 << (GetLayer.DefaultCollision(false) & 31));
                layerMask |= (1 << (GetLayer.TouchCollision(false) & 31));

                if (Physics.Raycast(ray, out hit, 500, layerMask)) {
                    newPosition = hit.point;
                    hitNormal = hit.normal;
                } else {
                    NavMeshHit navHit;
                    // Last resort is the nearest NavMesh point within 5 units; if that also fails,
                    // the spawn is abandoned.
                    if (NavMesh.SamplePosition(hit.point, out navHit, 5.0f, NavMesh.AllAreas)) {
                        newPosition = navHit.position;
                        hitNormal = navHit.normal;
                    } else {
                        Dbg.LogError("Invalid position for spawning: " + inInfo.def.defName + ". This should not happen!");
                        yield break;
                    }
                }
            }
        }
        string path = "DenAccessories/" + purchaseDef.bundleID + "/Model/";
        GameObject asset = null;
        Texture assetTex = null;
        DenAccessoryDef denDef = inInfo.def as DenAccessoryDef;
        switch (denDef.itemType) {
            case DenAccessoryDef.EItemType.FLOORING:
                // The outgoing flooring is marked unused before the new one is stored. The new one
                // is recorded and applied only if its texture loaded.
                if(flooring != null)
                    ModifyDenState(flooring, null, false);
                flooring = inInfo;
                yield return StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture>(path, delegate (Texture loadedAsset) {
                    assetTex = loadedAsset;
                }));
                if(assetTex != null) {
                    ModifyDenState(flooring, null, true);
                    SingletonManagerBase<DenManager>.instance.ChangeFlooring(assetTex, flooring);
                }
                break;
            case DenAccessoryDef.EItemType.WALLPAPER:
                if (wallPaper != null)
                    ModifyDenState(wallPaper, null, false);
                wallPaper = inInfo;
                yield return StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture>(path, delegate (Texture loadedAsset) {
                    assetTex = loadedAsset;
                }));
                if (assetTex != null) {
                    ModifyDenState(wallPaper, null, true);
                    SingletonManagerBase<DenManager>.instance.ChangeWallpaper(assetTex, wallPaper);
                }
                break;
            default:
                // Instantiated at _spawnLocation with identity rotation and moved into place only
                // after setup below.
                yield return StartCoroutine(SingletonManagerBase<BundleManager>.instance.InstantiateBundledAssetAtPath<GameObject>(path, delegate (GameObject loadedAsset) {
                    asset = loadedAsset;
                }, _spawnLocation, SharedUtils.Identity));

                if (asset == null) {
                    Dbg.LogError("Asset is NULL - Breaking");
                    yield break;
                }

                DenItem denItemComp = asset.AddComponent<DenItem>();
                denItemComp.SetInfo(inInfo, false);
                // Gives each renderer its own material instances, so the later colour change
                // affects this item only.
                asset.transform.SplitAllMaterials();

                DenAccessoryDef def = denItemComp.denAccessoryInfo.def as DenAccessoryDef;
                if (inUseCameraSpawn) {
                    // A normal with y below 0.5 means a surface tilted more than 60 degrees from
                    // horizontal, so it is treated as wall-like.
                    if (hitNormal.y < 0.5f) {
                        newRotation = AllAccessoryRotation(denItemComp, hitNormal);
                        newRotation.eulerAngles += denItemComp.transform.TransformDirection(Vector3.right) * 135;
                    } else {
                        // On an upward surface the item's up axis is aligned with the normal, then
                        // the requested yaw is added.
                        newRotation = AllAccessoryRotation(denItemComp, hitNormal);
                        newRotation.eulerAngles += denItemComp.transform.up * inEuler.y;
                    }
                } else {
                    // State-driven spawns keep the saved rotation exactly.
                    newRotation.eulerAngles = inEuler;
                }
                // Waits each frame until the DenItem has its touchable, because selection and
                // dragging below use it.
                while (denItemComp.touchable == null) { yield return null; }
                asset.name = purchaseDef.bundleID;
                asset.transform.position = newPosition;
                asset.transform.rotation = newRotation;
                _denItems.Add(denItemComp);
                if (inHighlight) {
                    SetDenItem(denItemComp);
                }
                // Camera spawns are selected and made touchable at once. A drag spawn also starts
                // the drag, which swaps in the stub through DragDenItemStart.
                if (inUseCameraSpawn) {
                    TouchDenItem(_denItem);
                    TouchManager.instance.SelectTouchable(_denItem.touchable);
                    if (isDrag) {
                        TouchManager.instance.SetupDenItemDragOut(denItemComp.touchable);
                        DragDenItemStart();
                        denItemComp.touchable.TouchDrag();
                    }
                }
                break;
        }
        // asset is still null for flooring and wallpaper, so only placed items get the collision
        // layer and the four colours.
        if ((asset != null)) {
            asset.transform.SetLayer(GetLayer.DenItemCollision(false));
            asset.ChangeColor(inInfo.color1DefID, inInfo.color2DefID, inInfo.color3DefID, inInfo.color4DefID);
        }
    }

    /// <summary>
    /// Turns the item so its current up axis matches the hit normal, keeping the rest of its
    /// orientation relative to that.
    /// </summary>
    private Quaternion AllAccessoryRotation(DenItem inDenItem, Vector3 inHitNormal) {
        Quaternion normalRotation = Quaternion.FromToRotation(inDenItem.transform.up, inHitNormal) * inDenItem.transform.rotation;
        return normalRotation;
    }

    /// <summary>
    /// Does nothing until DenManager exists. After that, each frame it refreshes the placement box,
    /// and with exactly two touches it rotates the stub or item by the touch angle.
    /// </summary>
    public override void MUpdate() {
        base.MUpdate();
        if(DenManager.instance == null) {
            return;
        }
        if (PlacementObject != null) {
            SharedUtils.SetActive(PlacementObject, _denItem != null);
        }
        SetPlacementObject();
        if (TouchManager.TouchCount == 2) {
            RotateDenItem(false, false);
        }
    }

    public static void SetMeshColliders(DenItem inDenItem, bool inActive) {
        if (inDenItem != null) {
            Dbg.Log("SetMeshColliders: " + inDenItem.gameObject.name);
            inDenItem.SetMeshColliders(inActive);
        }
    }

    public static void DestroyMeshColliders(DenItem inDenItem) {
        if (inDenItem) {
            Dbg.Log("DestroyMeshColliders: " + inDenItem.gameObject.name);
            inDenItem.DestroyMeshColliders();
        }
    }

    /// <summary>
    /// Looks only on the GameObject of the collider's attached Rigidbody, so a collider without a
    /// Rigidbody always yields null.
    /// </summary>
    public static DenItem FindDenItemFromCollider(Collider inCollider) {
        if (inCollider.attachedRigidbody != null) {
            Dbg.Log("FindDenItemFromCollider: " + inCollider.gameObject.name);
            DenItem denItem = inCollider.attachedRigidbody.gameObject.GetComponent<DenItem>();
            if (denItem != null) {
                return denItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Only ground items marked climbable qualify, and only while tilted under 60 degrees on x and
    /// z. Euler angles read as 0–360, so a tilt of -10 reads 350 and fails.
    /// </summary>
    public static bool CanClimbGroundItem(DenItem inDenItem) {
        if (inDenItem == null) {
            Dbg.Log("CanClimbGroundItem (Den Item NULL)");
            return false;
        }
        if(inDenItem.denAccessoryInfo == null) {
            Dbg.Log("CanClimbGroundItem (denAccessoryInfo NULL)");
            return false;
        }
        DenAccessoryDef def = inDenItem.denAccessoryInfo.def as DenAccessoryDef;
        if (def != null && def.canClimb && def.itemLocation == DenAccessoryDef.EItemLocation.GROUND) {
            Vector3 euler = inDenItem.transform.eulerAngles;
            bool canClimb = euler.x < 60 && euler.z < 60;
            return canClimb;
        } else {
            return false;
        }
    }

    public void ResetDenItem() {
        SetDenItem(null);
    }

    public void On_TappedNothing() {
        ResetDenItem();
    }

    /// <summary>
    /// Selecting through a touch also finishes any drag in progress: the real item is shown at the
    /// last good pose and the stub is removed.
    /// </summary>
    public void TouchDenItem(DenItem inDenItem) {
        SetDenItem(inDenItem);
        SetDenItemCollider(true);
        _canEdit = true;
    }

    /// <summary>
    /// Sounds play only on an actual change, with different IDs for selecting and clearing.
    /// </summary>
    private void SetDenItem(DenItem inDenItem) {
        if(_denItem != inDenItem) {
            _denItem = inDenItem;
            if (_denItem != null) {
                SingletonManagerBase<AudioManager>.instance.PlaySound("17960", default(Vector3));
            } else {
                SingletonManagerBase<AudioManager>.instance.PlaySound("17959", default(Vector3));
            }
        }
    }

    public void HoldDenItem() {
        _isHolding = true;
    }

    /// <summary>
    /// The stub is created before _isMoving is set, so DragDenItem has something to move on the
    /// next touch update.
    /// </summary>
    public void DragDenItemStart() {
        SetDenItemCollider(false);
        _canEdit = false;
        _isMoving = true;
        SingletonManagerBase<AudioManager>.instance.PlaySound("18114", default(Vector3));
    }

    /// <summary>
    /// Returns true for the first hit, in RaycastAll order, which is not sorted by distance, whose
    /// den item can take the stub stacked on it. Otherwise it returns the last hit that belongs to
    /// no den item. Failing both it does a plain raycast, 20 units against den and den-item layers,
    /// only to fill hit, and returns false.
    /// </summary>
    private bool RayAll(out RaycastHit hit, Vector2 inVector) {
        Ray ray;
        if (inVector != Vector2.zero) {
            Vector2 screenPoint = SharedUtils.Zero;
            screenPoint.x = Screen.width * 0.5f;
            screenPoint.y = Screen.height * 0.5f;
            ray = PlayerCamera.instance.cachedCamera.ScreenPointToRay(screenPoint);
        } else {
            ray = PlayerCamera.instance.cachedCamera.ScreenPointToRay(TouchManager.instance.CurrentTouchPos);
        }
        float rayDistance = 20;
        int layerMask = 0;
        layerMask |= (1 << (GetLayer.DenCollision(false) & 31));
        layerMask |= (1 << (GetLayer.DenItemCollision(false) & 31));
        int normalHitIndex = -1;
        int denHitIndex = -1;
        RaycastHit[] hitsAll = Physics.RaycastAll(ray, rayDistance, layerMask);
        for (int i = 0; i < hitsAll.Length; i++) {
            RaycastHit rayHit = hitsAll[i];
            
            DenItem difftDenItem = rayHit.collider.gameObject.GetComponent<DenItem>();
            // A collider on a child object counts for the DenItem on its direct parent.
            if (difftDenItem == null && rayHit.collider.gameObject.transform.parent != null) {
                difftDenItem = rayHit.collider.gameObject.transform.parent.GetComponent<DenItem>();
            }
            if (difftDenItem == null) {
                normalHitIndex = i;
                continue;
            } else {
                if (_denItemStub != null) {
                    DenAccessoryDef hitDef = difftDenItem.denAccessoryInfo.def as DenAccessoryDef;
                    DenAccessoryDef stubDef = _denItemStub.denAccessoryInfo.def as DenAccessoryDef;
                    if (hitDef.canStackOn && stubDef.canStack && !rayHit.collider.isTrigger) {
                        denHitIndex = i;
                        break;
                    }
                }
            }
        }
        
        if (denHitIndex != -1) {
            hit = hitsAll[denHitIndex];
            return true;
        }
        if (normalHitIndex != -1) {
            hit = hitsAll[normalHitIndex];
            return true;
        }


        Physics.Raycast(ray, out hit, rayDistance, layerMask);
        return false;
    }

    /// <summary>
    /// Acts only while a stub exists and exactly one touch is down. It moves the stub to the ray
    /// hit and turns it to the surface. It sets the placement colour and decides whether this pose
    /// becomes the one applied on release.
    /// </summary>
    public void DragDenItem() {
        if (_denItemStub == null) {
            return;
        }
        _denItemStub.gameObject.transform.SetLayer(0);
        int touchCount = TouchManager.TouchCount;
        if (touchCount != 1) {
            return;
        }
        RaycastHit hit;
        bool didHit = RayAll(out hit, Vector2.zero);
        if (didHit) {
            _activeColor = _colorValid;

            Vector3 hitPoint = hit.point;
            Vector3 hitNormal = hit.normal;
            
            Quaternion newRotation = _denItemStub.transform.rotation;

            DenAccessoryDef def = _denItemStub.denAccessoryInfo.def as DenAccessoryDef;
            DenAccessoryDef.EItemLocation location = def.itemLocation;

            BoxCollider collider = _denItemStub.boxCollider;
            bool isGround = (location == DenAccessoryDef.EItemLocation.GROUND);
            if (collider == null) {
                return;
            }
            Vector3 colCenter = _denItemStub.transform.position + collider.center;
            Vector3 diff = Vector3.zero;
            
            Vector3 colRight = _denItemStub.transform.right;
            Vector3 colForward = _denItemStub.transform.forward;
            Vector3 colUp = _denItemStub.transform.up;
            Vector3 colDown = -colUp;
            int stackCount = 0;
            bool madeLargeRotDiff = false;
            
            colCenter += Vector3.down * (collider.size.y * 0.5f);

            // The rotation change is measured per axis on raw euler values. For example, going
            // from (0,180,0) to (90,180,0) gives an x difference of 90, over the 50 limit, so the
            // rotation is forced.
            newRotation = AllAccessoryRotation(_denItemStub, hitNormal);
            Vector3 currentEulers = _denItemStub.transform.eulerAngles;
            Vector3 newEulers = newRotation.eulerAngles;
            Vector3 rotDiff = newEulers - currentEulers;
            rotDiff.x = Mathf.Abs(rotDiff.x);
            rotDiff.y = Mathf.Abs(rotDiff.y);
            rotDiff.z = Mathf.Abs(rotDiff.z);
            bool forceRotate = rotDiff.x > 50 || rotDiff.z > 50;
            if (forceRotate) {
                Vector3 tEuler = newRotation.eulerAngles;
                // Wall-like normals pitch the item to x=90; upward normals restore the default yaw
                // of 180.
                if(hitNormal.y < 0.5f) {
                    Dbg.Log("moving from ground to wall");
                    tEuler.x = 90;
                    if (hitNormal.x > hitNormal.z) {
                        Dbg.Log("x facing wall");
                    } else {
                        Dbg.Log("z facing wall");
                    }
                } else {
                    Dbg.Log("moving from wall to ground");
                    tEuler.y = _spawnEuler.y;
                }
                newRotation.eulerAngles = tEuler;
            }

            if (def.itemLocation == DenAccessoryDef.EItemLocation.WALL ||
                def.itemLocation == DenAccessoryDef.EItemLocation.ALL) {
                
                if (def.itemLocation == DenAccessoryDef.EItemLocation.WALL ||
                    def.itemLocation == DenAccessoryDef.EItemLocation.ALL) {
                    if (_denItemStub.storePivot == null) {
                        Dbg.LogError("Store Pivot is missing from: " + _denItemStub.gameObject.name);
                    } else {
                        // Wall and all-surface items are pushed out along their forward axis by
                        // the pivot's z depth; for example, a local z of -0.2 moves the point 0.2
                        // off the surface.
                        hitPoint += (_denItemStub.transform.forward * Mathf.Abs(_denItemStub.storePivot.localPosition.z));
                    }
                }
                
            }

            bool isFacingUp = hitNormal.y >= 0.5f;
            
            // The pose is accepted only when this global def exists. When its bool is false,
            // ground items are accepted only on normals with y at least 0.5. The stub still moves
            // to a rejected pose, but release returns the item to the last accepted one.
            GlobalDef enforceRestrictionsDef = ChartDataObject<GlobalDef, GlobalChartData>.GetDefWithDefID("28066");
            if (enforceRestrictionsDef != null) {
                if (enforceRestrictionsDef.boolValue == false) {
                    if (def.itemLocation == DenAccessoryDef.EItemLocation.GROUND) {
                        if (isFacingUp) {
                            _lastGoodGroundPosition = hitPoint;
                            _lastGoodGroundRotation = newRotation;
                        } else {
                            Dbg.LogWarning("Cant place " + def.defName + " on normalDir: " + hitNormal);
                            _activeColor = _colorInValid;
                        }
                    } else {
                        _lastGoodGroundPosition = hitPoint;
                        _lastGoodGroundRotation = newRotation;
                    }
                } else {
                    _lastGoodGroundPosition = hitPoint;
                    _lastGoodGroundRotation = newRotation;
                }
            }

            _denItemStub.transform.position = hitPoint;
            _denItemStub.transform.rotation = newRotation;
        } else {
            _activeColor = _colorInValid;
        }
    }

    /// <summary>
    /// The box sits at the item's pivot raised along its up axis by the collider centre's y. For
    /// example, a centre y of 0.5 on an upright item puts it 0.5 above the pivot. It takes the
    /// item's rotation and the collider's size. The stub is preferred over the selected item.
    /// </summary>
    private void SetPlacementObject() {
        if (_denItemStub == null && _denItem == null) {
            return;
        }
        Vector3 place = Vector3.zero;
        Quaternion rotate = Quaternion.identity;
        BoxCollider collider = null;
        if (_denItemStub != null && _denItemStub.boxCollider != null) {
            collider = _denItemStub.boxCollider;
            rotate = _denItemStub.transform.rotation;
            place = _denItemStub.transform.position;
            place += _denItemStub.transform.up * collider.center.y;
        } else if(_denItem != null && _denItem.boxCollider != null) {
            collider = _denItem.boxCollider;
            rotate = _denItem.transform.rotation;
            place = _denItem.transform.position;
            place += _denItem.transform.up * collider.center.y;
        }
        if (_placementObjectRenderer == null) {
            _placementObjectRenderer = PlacementObject.GetComponent<Renderer>();
        }
        if(_placementObjectRenderer != null) {
            // The material colour is rewritten only when it differs from _activeColor.
            Color c = _placementObjectRenderer.material.GetColor("_Color");
            if (c != _activeColor) {
                _placementObjectRenderer.material.SetColor("_Color", _activeColor);
            }
        }
        PlacementObject.transform.position = place;
        PlacementObject.transform.rotation = rotate;
        PlacementObject.transform.localScale = collider.size;
    }

    /// <summary>
    /// The release sound plays only if a drag was in progress; the flags reset and the stub is
    /// folded back into the real item.
    /// </summary>
    public void ReleaseDenItem() {
        if (_isMoving)
            SingletonManagerBase<AudioManager>.instance.PlaySound("18115", default(Vector3));
        _isHolding = false;
        _isMoving = false;
        _canEdit = true;
        SetDenItemCollider(true);
    }
    /// <summary>
    /// Last accepted pose from a drag, seeded from the item when the stub is created and applied to
    /// it on release.
    /// </summary>
    private Vector3 _lastGoodGroundPosition;
    private Quaternion _lastGoodGroundRotation;

    /// <summary>
    /// false starts a drag: the stub copy is made only when none exists, its mesh colliders are
    /// removed, and the real item is hidden. true ends it: the real item is shown again, and
    /// stackable items get their mesh colliders back. If a stub existed, the item moves to the last
    /// good pose and the stub is destroyed. Either way the pose is recorded.
    /// </summary>
    private void SetDenItemCollider(bool inEnabled) {
        if (!inEnabled) {
            if (_denItem != null && _denItemStub == null) {
                _denItemStub = _denItem.Instance() as DenItem;
                _denItemStub.allowInitialization = false;
                _denItemStub.SetInfo(_denItem.denAccessoryInfo, true);
                _denItemStub.gameObject.name = "DenItemStub";
                _denItemStub.transform.rotation = _denItem.transform.rotation;
                _denItemStub.transform.position = _denItem.transform.position;
                _lastGoodGroundPosition = _denItem.transform.position;
                _lastGoodGroundRotation = _denItem.transform.rotation;
                if (_denItemStub.denAccessoryInfo == null) {
                    Dbg.LogError("NULL _denItemStub.denAccessoryInfo for: " + gameObject.name);
                }
                DenItemManager.DestroyMeshColliders(_denItemStub);
                SharedUtils.SetActive(_denItem.gameObject, false);
            }
        } else {
            if (_denItem != null) {
                SharedUtils.SetActive(_denItem.gameObject, true);
                DenAccessoryDef def = _denItem.denAccessoryInfo.def as DenAccessoryDef;
                if (def.canStack) {
                    DenItemManager.SetMeshColliders(_denItem, true);
                }

                // Without a stub, for example on a plain tap, the item keeps its current pose and
                // only its state is recorded again.
                if (_denItemStub != null) {
                    _activeColor = _colorValid;
                    _denItem.transform.position = _lastGoodGroundPosition;
                    _denItem.transform.rotation = _lastGoodGroundRotation;
                }
                _denItem.ResetAnimation();
                ModifyDenState(_denItem.denAccessoryInfo, _denItem, true);
            }
            if(_denItemStub != null) {
                Destroy(_denItemStub.gameObject);
            }
        }
    }

    private void StackOntoObject() {
        DenAccessoryDef def = _denItem.denAccessoryInfo.def as DenAccessoryDef;
        if (!def.canStack)
            return;

        int layer = GetLayer.DenItemCollision(true);
        Vector3 pos = _denItem.transform.position;
        pos.y += 0.05f;
        RaycastHit[] hit = Physics.RaycastAll(pos, Vector3.down, 2, layer);
        DenItem denItem = null;
        for (int i = 0; i < hit.Length; i++) {
            denItem = hit[i].collider.gameObject.GetComponent<DenItem>();
            if (denItem == null && hit[i].collider.gameObject.transform.parent != null) {
                denItem = hit[i].collider.gameObject.transform.parent.GetComponent<DenItem>();
                if(denItem != null) {
                    break;
                }
            }
        }
        _denItem.SetParentDenItem(denItem);
    }

    /// <summary>
    /// Rotates around the box collider's centre, built from the local right, up and forward axes.
    /// Buttons turn in 45-degree steps; touch input turns by the touchable's current rotation.
    /// inClockwise picks the sign. The new pose is recorded as in use.
    /// </summary>
    public void RotateDenItem(bool inButton, bool inClockwise = false) {
        DenItem reference = null;
        if (_denItemStub != null) {
            reference = _denItemStub;
        } else if(_denItem != null) {
            reference = _denItem;
        }
        if(reference == null) {
            return;
        }
        Vector3 rotatePivot = reference.transform.position;
        rotatePivot += (reference.transform.right * reference.boxCollider.center.x);
        rotatePivot += (reference.transform.up * reference.boxCollider.center.y);
        rotatePivot += (reference.transform.forward * reference.boxCollider.center.z);
        DenAccessoryDef def = reference.denAccessoryInfo.def as DenAccessoryDef;
        float currentAngle = reference.touchable.currentRotation;
        if (inClockwise) {
            if (inButton) {
                reference.gameObject.transform.RotateAround(rotatePivot, reference.gameObject.transform.up, 45);
            } else {
                reference.gameObject.transform.RotateAround(rotatePivot, reference.gameObject.transform.up, currentAngle);
            }
        } else {
            if (inButton) {
                reference.gameObject.transform.RotateAround(rotatePivot, reference.gameObject.transform.up, -45);
            } else {
                reference.gameObject.transform.RotateAround(rotatePivot, reference.gameObject.transform.up, -currentAngle);
            }
        }
        ModifyDenState(reference.denAccessoryInfo, reference, true);
    }

    /// <summary>
    /// Clears touch selection first, then removes the item from the list and destroys it. Its last
    /// pose is recorded as not in use.
    /// </summary>
    public void RemoveAccessory(DenItem inDenItem) {
        TouchManager.instance.SelectTouchable(null);
        _denItems.Remove(inDenItem);
        Destroy(inDenItem.gameObject);
        ModifyDenState(inDenItem.denAccessoryInfo, inDenItem, false);
    }

}
