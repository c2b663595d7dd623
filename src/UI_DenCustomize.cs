/*
 * Drives the den-customization window: it keeps a table of UI_DenItem entries, one per den item
 * listed under the menu tag, and each frame shows or hides its edit, move, lock, upgrade and
 * drawer controls from DenManager and DenItemManager state. SetupSelections builds the entries
 * once. Each open adds entries for items gained since. HideShowItems filters them whenever a sort
 * event fires or an item is recycled. Button handlers pass rotate, put-away, lock, upgrade and
 * recycle actions on to the managers, the window manager and DenXtHandler. Coroutines that span
 * frames are started on the global SYBEVAN runner.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;

public class UI_DenCustomize : UIWindow {
	
	#region Singleton
	/// <summary>
	/// Set on every enable and not cleared on disable, so it keeps pointing at the last enabled
	/// window.
	/// </summary>
	private static UI_DenCustomize _instance = null;
	public static UI_DenCustomize instance {
		get { return _instance; }
	}
	#endregion
	
	/// <summary>
	/// Becomes true only after PreSpawnSelection fills an empty table; until then OnOpen spawns no
	/// entries.
	/// </summary>
	private bool _initialized;
	/// <summary>
	/// Passed to SharedUtils.GetDenItems. PreSpawnSelection sets it to "2002", and SetupItems
	/// replaces it with the selected sort button's ID, which is empty if no button matches.
	/// </summary>
	private string _menuTag;
	public string MenuTag { get { return _menuTag; } }
	
	public UI_DenItem m_prefabDenItemUI;
	public GameObject m_groupItemEdit;
	public GameObject m_groupItemMove;
	public GameObject m_groupAll;
	public GameObject groupBottom;
	public GameObject groupTopMenu;
	
	public UILabel labelInventoryCount;
	
	public bool isVisible = true;

	public GameObject groupSwitchDenButton;

	public UIGrid gridTop;
	public UI_SortList sortList;
	
	public UIWidget m_itemUI;
	/// <summary>
	/// Kept between frames, so when neither the item nor its stub is active, the edit controls keep
	/// following the previous target.
	/// </summary>
	private DenItem targetDenItem;
	
	public GameObject[] m_tapAnimObjects;
	private float m_tapAnimTimeIncrement;
	
	private Vector3 denItemScale = SharedUtils.One;
	
	public GameObject groupOnOff;
	
	public Categories cat;
	
	public UIWindow sortWindow;
	
	public UITweener tweenMenuItems;
	
	public GameObject groupDenLocked;
	public GameObject groupDenUnlocked;
	/// <summary>
	/// Cached from UserInfo in each MUpdate; BtnClicked_DenLockToggle reads it to choose the lock
	/// or the unlock dialog.
	/// </summary>
	private bool _denLocked;

	public GameObject groupDenUpgradeButton;

	/// <summary>
	/// Set by UI_DenItem.BtnClicked_Select; each frame MUpdate uses it to swap the drawer with the
	/// right tabs and to drive the drawer tween.
	/// </summary>
	public bool dupItemDrawerOpen = false;
	public GameObject groupRTabs;
	public GameObject groupDupItemDrawer;
	public UITweener tweenDupItemDrawer;
	public UIGrid gridDupItemDrawer;
	public UIScrollView scrollViewDupItemDrawer;

	public GameObject groupNoDenAccessories;

	//========================================================
	// STRUCTS/CLASSES
	//========================================================
	[Serializable]
	public struct Categories {
		public GameObject unselectedButtonFurniture;
		public GameObject groupFurniture;
		public UITable tableFurniture;
		public UIScrollView scrollFurniture;
	}
	
	//========================================================
	// METHODS
	//========================================================

	public override void MOnEnable() {
        base.MOnEnable();
        _instance = this;
        // MOnDisable removes these same two handlers, so each enable/disable pair leaves one
        // subscription.
        UI_SortList.SortItems += On_SortItems;
		UI_Window_RecycleItem.RecycleDenAccessories += RecycleDenAccessories;
    }

    /// <summary>
    /// Yields for the deltaTime read when the coroutine starts, e.g. about 0.016 s at 60 fps;
    /// OpenRecycleWindow waits on it after sending den state.
    /// </summary>
    IEnumerator UpdateServer() {
        yield return new WaitForSeconds(Time.deltaTime);
    }

    public override void MOnDisable() {
        base.MOnDisable();
		
		// Started on the global SYBEVAN runner because coroutines on this object stop once it is
		// disabled.
		SYBEVAN.instance.StartCoroutine(UpdateServer());

		UI_SortList.SortItems -= On_SortItems;
        UI_Window_RecycleItem.RecycleDenAccessories -= RecycleDenAccessories;
    }

	protected override void OnOpen() {
		base.OnOpen();
		Dbg.Log("OnOpen");
		// Only after the first full setup: adds entries for items gained since.
		if(_initialized) {
			SpawnSelections(SharedUtils.GetDenItems("2002"));
		}
		// Refilters even on the first open, when the table may still be empty.
		On_SortItems();

		// Guests get no switch-den button; the grid is repositioned after the change so the layout
		// matches the new visibility.
		SharedUtils.SetActiveUI(groupSwitchDenButton, !UserInfo.Me.IsGuest);
		gridTop.Reposition();
	}
	
	//--------------------------------------------------------
	private void RecycleDenAccessories(int inInvIndex) {
		// Removes at most one entry, the first whose inventory index matches, then refilters
		// against the managers' current data.
		for(int i = 0; i < cat.tableFurniture.transform.childCount; ++i) {
			var denItem = cat.tableFurniture.transform.GetChild(i).GetComponent<UI_DenItem>();
			if(denItem != null && denItem.denAccessoryInfo.invIndex == inInvIndex) {
				GameObject.Destroy(denItem.gameObject);
				break;
			}
		}

		On_SortItems();
		Dbg.Log("RecycleDenAccessories");
	}
	
	//--------------------------------------------------------
	public void External_RemoveSelections() {
		RemoveSelections();
		Dbg.Log("External_RemoveSelections");
	}
	
	//--------------------------------------------------------
	private void RemoveSelections() {
		// Indexing while destroying works because Destroy is deferred, so childCount and the child
		// indices stay fixed during the loop.
		for(int i = 0; i < cat.tableFurniture.transform.childCount; ++i) {
			Transform child = cat.tableFurniture.transform.GetChild(i);
			GameObject.Destroy(child.gameObject);
		}
		
		Dbg.Log("RemoveSelections");
	}
	
	//--------------------------------------------------------
	public void SetupSelections() {
		// Because destruction is deferred, the old children are detached so PreSpawnSelection's
		// empty-table check sees an empty table in the same frame.
		RemoveSelections();
		cat.tableFurniture.transform.DetachChildren();
		PreSpawnSelection();
		Dbg.Log("SetupSelections");
	}
	
	//--------------------------------------------------------
	private void PreSpawnSelection() {
		sortList.Setup(UI_SortList.ESortType.DEN_ACCESSORIES, false);
		_menuTag = "2002";
		var infos = SharedUtils.GetDenItems(_menuTag);
		
		// Spawns only into an empty table, so a call made while entries are still attached adds
		// nothing.
		if(cat.tableFurniture.transform.childCount == 0) { 
			SpawnSelections(infos);
			_initialized = true;
		}
		
		Dbg.Log("PreSpawnSelection");
	}

	// An entry for each den item that has none yet: once filled, the table stays while this window lives, so den items
	// got since (e.g. bought in a den shop) are added on open.
	private void SpawnSelections(List<DenAccessoryInfo> infos) {
		// Includes inactive entries (the true argument) because spawned entries start hidden;
		// without it, each call would duplicate them.
		var entries = cat.tableFurniture.GetComponentsInChildren<UI_DenItem>(true);
		for(int i = 0; i < infos.Count; ++i) {
			// Matched by inventory index; e.g. infos with invIndex 3 and 5 and an existing entry
			// for 3 spawn only 5.
			if(Array.Exists(entries, e => e.denAccessoryInfo.invIndex == infos[i].invIndex)) {
				continue;
			}
			var denItem = SharedUtils.Instance(m_prefabDenItemUI) as UI_DenItem;
			denItem.transform.parent = cat.tableFurniture.transform;
			denItem.transform.localPosition = SharedUtils.Zero;
			denItem.transform.localRotation = SharedUtils.Identity;
			denItem.transform.localScale = denItemScale;
			// A count of 0 keeps the duplicate badge hidden, and selecting the entry spawns or
			// removes the item directly.
			denItem.InitialSetup(infos[i], 0);
			
			// Starts hidden; HideShowItems activates the entries whose index is in the current
			// tag's list.
			SharedUtils.SetActiveUI(denItem.gameObject, false);
		}
	}

    private void On_SortItems() {
		// Uses Unity's bool conversion on both manager instances: both must exist before the table
		// is refiltered.
		var manager = SingletonManagerBase<DenManager>.instance && SingletonManagerBase<DenItemManager>.instance;
		if(!manager) {
			return;
		}

        SetupItems();
    }

    public IEnumerator External_SpawnAccessory(DenAccessoryInfo inInfo, bool inDrag) {
        yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<DenItemManager>.instance.External_SpawnDenItem(inInfo, inDrag));
    }
	
	//--------------------------------------------------------
	private void SetupItems() {
		string selectedTag = string.Empty;
		string currentTag = string.Empty;

		// SortButtons and sortIDs are read as parallel lists, so the selected button's index i
		// picks sortIDs[i].
		for(int i = 0; i < sortList.SortButtons.Count; ++i) {
			if(sortList.SortButtons[i] == sortList.selectedButton) {
				currentTag = sortList.sortIDs[i];
				break;
			}
		}
		selectedTag = currentTag;

		if(_menuTag != selectedTag) {
			_menuTag = selectedTag;
		}

		// Runs on the global runner because the filter pass spans several frames.
		SYBEVAN.instance.StartCoroutine(HideShowItems(cat.tableFurniture.transform));
	}
	
	//--------------------------------------------------------
	private IEnumerator HideShowItems(Transform inParent) {
		// The scroll is reset before the pass so the view starts at the top, and reset again after
		// the table has been repositioned.
		cat.scrollFurniture.ResetPosition();
		yield return new WaitForEndOfFrame();
		// Fetched after the frame wait, so changes made earlier in this frame are included.
		var infos = SharedUtils.GetDenItems(_menuTag);
		
		for(int i = 0; i < inParent.childCount; ++i) {
			var t = inParent.GetChild(i);
			var denItem = t.gameObject.GetComponent<UI_DenItem>();
			var go = t.gameObject;
			
			bool show = false;
			
			// Linear search per child: an entry shows only if its invIndex is in the list; e.g.
			// children 3, 5 and 7 against infos 5 and 7 hide entry 3.
			for(int ii = 0; ii < infos.Count; ++ii) {
				var info = infos[ii];

				if(denItem.denAccessoryInfo.invIndex == info.invIndex) {
					show = true;
					break;
				}
			}

			SharedUtils.SetActiveUI(go, show);
		}
		
		// The empty-list notice follows the fetched list, not how many children are visible.
		bool showListEmpty = infos.Count <= 0;
		SharedUtils.SetActiveUI(groupNoDenAccessories, showListEmpty);

		// One frame passes after the activation changes before Reposition, and another before the
		// final scroll reset, so each step sees the previous layout.
		yield return new WaitForEndOfFrame();
		cat.tableFurniture.Reposition();
		yield return new WaitForEndOfFrame();
		cat.scrollFurniture.ResetPosition();
	}

	public void ShowDuplicateItems(DenAccessoryDef inDenAccessoryDef) {
		Dbg.LogError("======================================= ShowDuplicateItems");
	}

	private void ClearDupItems() {
		Dbg.LogError("======================================= ClearDupItems");
		if(gridDupItemDrawer == null) {
			return;
		}
		for(int i = 0; i < gridDupItemDrawer.transform.childCount; ++i) {
			var child = gridDupItemDrawer.transform.GetChild(i);
			if(child == null) {
				Dbg.LogError("NULL child!");
				continue;
			}
			GameObject.Destroy(child.gameObject);
		}
	}

	public override void MUpdate() {
		base.MUpdate();
		
		// The HUD, both managers and a loaded DenManager must all exist; otherwise the main group,
		// the on/off group and the HUD customize button are hidden and nothing below runs.
		bool show = UI_HUD.instance && SingletonManagerBase<DenManager>.instance && SingletonManagerBase<DenManager>.instance.loaded && SingletonManagerBase<DenItemManager>.instance && SingletonManagerBase<DenItemManager>.instance;

		// Updated every frame, even while the window content is hidden.
		labelInventoryCount.text = SharedUtils.GetInventoryCountString(SharedUtils.EInventoryType.DEN_ACC);
		SharedUtils.SetActiveUI(m_groupAll, show);
		SharedUtils.SetActiveUI(groupOnOff, show);
		if(UI_HUD.instance) {
			SharedUtils.SetActiveUI(UI_HUD.instance.denCustomizeButton, show);
		}
		if(!show) {
			return;
		}
		
		// The move and edit groups show only when a den item is selected and the manager is in the
		// matching mode.
		bool canDisable = SingletonManagerBase<DenItemManager>.instance.DenItem != null;
		SharedUtils.SetActiveUI(m_groupItemMove, canDisable && SingletonManagerBase<DenItemManager>.instance.IsMoving);
		SharedUtils.SetActiveUI(m_groupItemEdit, canDisable && SingletonManagerBase<DenItemManager>.instance.CanEdit);
		
		_denLocked = UserInfo.Me.IsMyDenPrivate;
		SharedUtils.SetActiveUI(groupDenLocked, _denLocked);
		SharedUtils.SetActiveUI(groupDenUnlocked, !_denLocked);
		
		// Once the managers are ready, this overrides the groupOnOff value set above, so isVisible
		// decides it.
		SharedUtils.SetActiveUI(groupOnOff, isVisible);
		
		// Prefers the item itself when it is active, otherwise its active stub.
		if(SingletonManagerBase<DenItemManager>.instance.DenItem != null) {
			if(SingletonManagerBase<DenItemManager>.instance.DenItem.gameObject.activeSelf) {
				targetDenItem = SingletonManagerBase<DenItemManager>.instance.DenItem;
			}
			else if(SingletonManagerBase<DenItemManager>.instance.DenItemStub != null && SingletonManagerBase<DenItemManager>.instance.DenItemStub.gameObject.activeSelf) {
				targetDenItem = SingletonManagerBase<DenItemManager>.instance.DenItemStub;
			}
			
			if(targetDenItem != null && targetDenItem.boxCollider != null) {
				// The collider centre is local, so it is rebuilt along the item's axes; e.g.
				// centre (0,1,0) on an unrotated item raises the point by 1 unit.
				var pos = targetDenItem.transform.position;
				pos += (targetDenItem.transform.right * targetDenItem.boxCollider.center.x);
				pos += (targetDenItem.transform.up * targetDenItem.boxCollider.center.y);
				pos += (targetDenItem.transform.forward * targetDenItem.boxCollider.center.z);

				UICamera ourCamera = UICamera.FindCameraForLayer(m_groupItemEdit.layer);
				Camera c = PlayerCamera.instance.GetComponent<Camera>();

				if(ourCamera != null) {
					// World point to player-camera viewport (0–1), then to the same viewport spot
					// in the UI camera's world, so the edit group sits over the item on screen; z
					// is zeroed for the UI plane. Without a UI camera, the raw world position is
					// used.
					pos = c.WorldToViewportPoint(pos);
					pos = ourCamera.cachedCamera.ViewportToWorldPoint(pos);
					pos.z = 0;
				}
				
				m_groupItemEdit.transform.position = pos;
			}
		}

		SharedUtils.SetActiveUI(groupDupItemDrawer, dupItemDrawerOpen);
		SharedUtils.SetActiveUI(groupRTabs, !dupItemDrawerOpen);
		// Play(true) runs forward and Play(false) backward, so the tween follows the flag every
		// frame.
		tweenDupItemDrawer.Play(dupItemDrawerOpen);
		
		SharedUtils.SetActiveUI(groupDenUpgradeButton, SingletonManagerBase<DenManager>.instance.upgradeable);
		tweenMenuItems.Play(SingletonManagerBase<DenItemManager>.instance.IsMoving);
	}
	
	//--------------------------------------------------------
	public void BtnClicked_Mode_Customize() {
		// BtnClicked_Mode_CustomizeClose reverses each of these steps and also closes this window.
		UI_HUD.instance.TweenOut();
		SharedUtils.SetActiveUI(UI_ChatHistory.instance.chatHistory.panelChatHistoryPanel.gameObject, false);
		SingletonManagerBase<DenManager>.instance.CustomizeDen(true);
	}
	
	//--------------------------------------------------------
	public void BtnClicked_Mode_CustomizeClose() {
		UI_HUD.instance.TweenIn();
		SharedUtils.SetActiveUI(UI_ChatHistory.instance.chatHistory.panelChatHistoryPanel.gameObject, true);
		SingletonManagerBase<DenManager>.instance.CustomizeDen(false);
		WindowManager.CloseWindow("UI_Window_DenCustomize", true);
	}
	
	//--------------------------------------------------------
	public void BtnClicked_DenItem() {
		// Ignored unless the local avatar exists and is in the in-world move state.
		if(Avatar_Local.instance == null || Avatar_Local.instance.Mover.State != ActorMoverState.MoveInWorld) {
			return;
		}
		SharedUtils.SetActiveUI(m_groupItemEdit, true);
		SharedUtils.SetActiveUI(m_groupItemMove, false);
	}
	
	//--------------------------------------------------------
	public void MoveMode() {
		SharedUtils.SetActiveUI(m_groupItemEdit, false);
		SharedUtils.SetActiveUI(m_groupItemMove, true);
	}

	//--------------------------------------------------------
	public void BtnClicked_RotateItem() {
		SingletonManagerBase<DenItemManager>.instance.RotateDenItem(true, false);
	}
	
	//--------------------------------------------------------
	public void BtnClicked_RotateItemR() {
		// The same call as the other rotate buttons, but with the second flag set.
		SingletonManagerBase<DenItemManager>.instance.RotateDenItem(true, true);
	}
	
	//--------------------------------------------------------
	public void BtnClicked_RotateItemL() {
		SingletonManagerBase<DenItemManager>.instance.RotateDenItem(true, false);
	}
	
	//--------------------------------------------------------
	public void BtnClicked_PutAway() {
		// Removes the manager's currently selected den item, then plays the put-away sound.
		SingletonManagerBase<DenItemManager>.instance.RemoveAccessory(SingletonManagerBase<DenItemManager>.instance.DenItem);
		SingletonManagerBase<AudioManager>.instance.PlaySound("17959", Vector3.zero, null, 0.0f, true, null, null, true);
	}

	//--------------------------------------------------------
	public void BtnClicked_DenLockToggle() {
		// Uses _denLocked as cached by the last MUpdate: an unlocked den opens the lock dialog, a
		// locked one the unlock dialog.
		if(!_denLocked) {
			WindowManager.OpenWindow("UI_Window_LockDen", null);
		}
		else {
			WindowManager.OpenWindow("UI_Window_UnlockDen", null);
		}
	}

	//--------------------------------------------------------
	public void LockDen(bool kickNonBuddies) {
		SingletonManagerBase<AudioManager>.instance.PlaySound("20972", Vector3.zero, null, 0.0f, true, null, null, true);
		// _denLocked changes only when UserInfo.Me.IsMyDenPrivate does, and MUpdate reads that
		// value each frame.
		DenXtHandler.RequestDenLockSet(true, kickNonBuddies);
	}

	//--------------------------------------------------------
	public void UnlockDen() {
		SingletonManagerBase<AudioManager>.instance.PlaySound("20971", Vector3.zero, null, 0.0f, true, null, null, true);
		DenXtHandler.RequestDenLockSet(false, false);
	}
	
	//--------------------------------------------------------
	public void BtnClicked_DenMusic() {
	}
	
	//--------------------------------------------------------
	public void DragOut() {
	}
	
	//--------------------------------------------------------
	public void BtnClicked_UpgradeDen() {
		SingletonManagerBase<DenManager>.instance.Upgrade();
	}
	
	//--------------------------------------------------------
	public void BtnClicked_RecycleDenItem() {
		SYBEVAN.instance.StartCoroutine(OpenRecycleWindow(UI_Window_RecycleItem.ERecycleType.DEN_ACC));
	}
	
	//--------------------------------------------------------
	private IEnumerator OpenRecycleWindow(UI_Window_RecycleItem.ERecycleType inType) {
        // Den state is sent and waited on before the recycle window opens, and the selected den
        // item is reset before Setup.
        SendDenStateChange();
        yield return SYBEVAN.instance.StartCoroutine(UpdateServer());

		WindowManager.OpenWindow("UI_Window_RecycleItem", null);

		// Polls frame by frame until the recycle window's instance is set, since Setup is called
		// on it.
		while(UI_Window_RecycleItem.instance == null) {
			yield return null;
		}
		
		if(SingletonManagerBase<DenItemManager>.instance != null)
		{
			SingletonManagerBase<DenItemManager>.instance.ResetDenItem();
		}
		
		UI_Window_RecycleItem.instance.Setup(inType);
	}
	
	//--------------------------------------------------------
	public void TweenOut() {
		UIUtils.PlayTweenGroup(gameObject, 100, true, true, -1.0f, false, -1.0f, -1.0f);
	}
	
	//--------------------------------------------------------
	public void TweenIn() {
		// The same tween group as TweenOut, with the third flag false.
		UIUtils.PlayTweenGroup(gameObject, 100, false, true, -1.0f, false, -1.0f, -1.0f);
	}
	
	//--------------------------------------------------------
	public void BtnClicked_ChangeDen() {
		// SendDenStateChange runs before the selection window opens.
		SendDenStateChange();
		WindowManager.OpenWindow("UI_Window_DenSelection", null);
	}
	
	public void BtnClicked_CloseDupItemDrawer() {
		if (dupItemDrawerOpen) {
			dupItemDrawerOpen = false;
		}
	}
	
	public void BtnClicked_GoShopping() {
		SYBEVAN.instance.StartCoroutine(GoShopping());
	}
	
	private IEnumerator GoShopping() {
        SendDenStateChange();
		// One frame passes between sending den state and teleporting; customize mode is left and
		// the window closed after the teleport call.
		yield return new WaitForEndOfFrame();
		SingletonManagerBase<LevelManager>.instance.TeleportToLevel("1455", true, true );
		BtnClicked_Mode_CustomizeClose();
    }

    /// <summary>
    /// Does nothing when DenItemManager is absent.
    /// </summary>
    private void SendDenStateChange() {
        if(SingletonManagerBase<DenItemManager>.instance != null) {
            SingletonManagerBase<DenItemManager>.instance.SendDenStateChange();
        }
    }
}
