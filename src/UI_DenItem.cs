/*
 * A single entry in the den-customization table, for one owned den accessory. InitialSetup fills
 * the label and decides whether the entry can be dragged out. MUpdate loads the preview model with
 * a loading spinner when the background becomes visible, and hides the model when the background
 * is not visible. It also highlights the entry while the item is placed in the den or is the
 * current flooring or wallpaper. Selecting or dragging spawns the item through UI_DenCustomize
 * into DenItemManager, and selecting a placed item removes or reverts it.
 */
using UnityEngine;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class UI_DenItem : ManagedBehaviour {
	public UITexture m_icon;
	public UILabel m_label;
	public UIWidget widgetLabelBG;
	public GameObject highlight;

	public UIWidget background;

	private bool _uiSpawned;
	private bool _spawned;
	private bool _loading;

	private Vector2 _pressPosition;
	private bool _canDragOut;

	public GameObject groupLoading;
	private bool _isVisible;
	private GameObject _attachGameObject;

	public UILabel labelDuplicate;
	public GameObject groupDuplicate;
	public GameObject groupIsInteractive;

	/// <summary>
	/// True only when the local avatar and its mover exist and the mover is in the in-world move
	/// state; press and drag-out do nothing otherwise.
	/// </summary>
	private bool _playerInProperState {
		get {
			bool didWork = false;
			if(Avatar_Local.instance != null && Avatar_Local.instance.Mover != null && Avatar_Local.instance.Mover.State == ActorMoverState.MoveInWorld) {
				didWork = true;
			}
			return didWork;
		}
	}

	public DenAccessoryInfo denAccessoryInfo { get; private set; }
	/// <summary>
	/// Above 1, the entry shows a badge, opens the duplicate drawer on select and is never
	/// highlighted.
	/// </summary>
	private int _duplicates = 0;

	public void InitialSetup(DenAccessoryInfo inInfo, int inDuplicates) {
		if( inInfo == null )
			Dbg.LogError( "inInfo is NULL for: " + gameObject.name );

		denAccessoryInfo = inInfo;
		_duplicates = inDuplicates;
		DenAccessoryDef def = denAccessoryInfo.def as DenAccessoryDef;
		string label = LocalizationChartData.GetString(def.localizedNameID);
		m_label.text = label;
		gameObject.name = label;
		// Names longer than 18 characters shrink to fit a fixed 225×60 box; e.g. a 20-character
		// name shrinks, while an 18-character one keeps the default layout.
		if(m_label.text.Length > 18) {
			m_label.overflowMethod = UILabel.Overflow.ShrinkContent;
			m_label.width = 225;
			m_label.height = 60;
		}
		// Fish, flooring and wallpaper can only be selected, not dragged into the den.
		_canDragOut = def.itemType != DenAccessoryDef.EItemType.FISH && def.itemType != DenAccessoryDef.EItemType.FLOORING && def.itemType != DenAccessoryDef.EItemType.WALLPAPER;
		SharedUtils.SetActiveUI(groupDuplicate, _duplicates > 1);
		labelDuplicate.text = SharedUtils.FormatNumber(_duplicates);
		SharedUtils.SetActiveUI(groupIsInteractive, false);
	}
	
    public void BtnClicked_OnPress() {
		if(_canDragOut == false || _playerInProperState == false)
			return;
		// Records the press point that BtnClicked_OnDragOut uses to tell a vertical drag from a
		// horizontal one.
		_pressPosition = Input.mousePosition;
    }
	
	//--------------------------------------------------------
    public void BtnClicked_OnDragOver() {
    }
	
	//--------------------------------------------------------
    public void BtnClicked_OnDragOut() {
		if(_canDragOut == false || _playerInProperState == false)
			return;
		float xDistance = Mathf.Abs(_pressPosition.x - Input.mousePosition.x);
		float yDistance = Mathf.Abs(_pressPosition.y - Input.mousePosition.y);
		
		// Mostly horizontal drags return here; e.g. a press at (100,100) and a pointer at
		// (160,130) give x 60 > y 30 and return, while (110,180) goes on to spawn.
		if(yDistance < xDistance) {
			return;
		}
		
		UI_DenCustomize.instance.DragOut();
		if(!_spawned) {
			SYBEVAN.instance.StartCoroutine(SpawnAccessory(true));
		}
    }
	
	//--------------------------------------------------------
	private void SpawnAttachPoint() {
		// Created once and reused, on this entry's layer.
		if(_attachGameObject == null) {
			_attachGameObject = new GameObject("Attachment");
			_attachGameObject.transform.parent = gameObject.transform;
			_attachGameObject.transform.localPosition = SharedUtils.Zero;
			_attachGameObject.transform.localRotation = SharedUtils.Identity;
			_attachGameObject.transform.localScale = SharedUtils.One;
			SharedUtils.SetLayerRecursively(_attachGameObject, gameObject.layer);
		}
	}
	
	//--------------------------------------------------------
	private IEnumerator Show() {
		SpawnAttachPoint();
		SharedUtils.SetActive(_attachGameObject ,true);
		// The model loads only on the first visible frame; later shows just reactivate the attach
		// point.
		if(_uiSpawned == false) {
			Loading(true);
			
			DenAccessoryDef denAccDef = denAccessoryInfo.def as DenAccessoryDef;
			// Only items other than flooring and wallpaper load their data asset; the interactive
			// marker shows when that asset lists any social info.
			if(denAccDef.itemType != DenAccessoryDef.EItemType.FLOORING && denAccDef.itemType != DenAccessoryDef.EItemType.WALLPAPER ) {
				DenAccessoryDataObject data = null;

				string dataPath = "DenAccessories/" + denAccDef.bundleID + "/Data";
				// Started on this entry rather than on SYBEVAN, so it stops if the entry is
				// disabled.
				yield return StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<DenAccessoryDataObject>(dataPath, 
					(DenAccessoryDataObject loadedAsset) => {
						data = loadedAsset;
					}, null, QualityLevel.Default, false, false, false));
				
				if(data != null) {
					SharedUtils.SetActiveUI(groupIsInteractive, data.socialInfo.Count > 0);
				}
			}
			
			yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(_attachGameObject, background, m_icon, denAccessoryInfo.def,
				denAccessoryInfo.color1DefID, denAccessoryInfo.color2DefID, denAccessoryInfo.color3DefID, denAccessoryInfo.color4DefID,
				true, true, true, (AvatarInfo)null));
			_uiSpawned = true;
			Loading(false);
		}
	}
	
	//--------------------------------------------------------
	private void Hide() {
		SharedUtils.SetActive(_attachGameObject, false);
	}

	private IEnumerator SpawnAccessory(bool inDrag) {
		Loading(true);
		// The spinner stays up until DenItemManager finishes spawning.
		yield return SYBEVAN.instance.StartCoroutine(UI_DenCustomize.instance.External_SpawnAccessory(denAccessoryInfo, inDrag));
		Loading(false);
	}

	public void BtnClicked_Select() {
		DenAccessoryDef def = denAccessoryInfo.def as DenAccessoryDef;
		// Duplicates open the drawer instead. Otherwise a placed item is toggled off: it is
		// removed from denItems by inventory index, or the flooring or wallpaper is reverted.
		if(_duplicates > 1) {
			UI_DenCustomize.instance.dupItemDrawerOpen = true;
			UI_DenCustomize.instance.ShowDuplicateItems(def);
		}
		else {
			UI_DenCustomize.instance.dupItemDrawerOpen = false;
			if(!_spawned) {
				SYBEVAN.instance.StartCoroutine(SpawnAccessory(false));
			}
			else {
				for(int i = 0; i < SingletonManagerBase<DenItemManager>.instance.denItems.Count; ++i) {
					DenItem denItem = SingletonManagerBase<DenItemManager>.instance.denItems[i];
					if(denItem.denAccessoryInfo.invIndex == denAccessoryInfo.invIndex) {
						SingletonManagerBase<DenItemManager>.instance.RemoveAccessory(denItem);
						break;
					}
				}

				if(SingletonManagerBase<DenItemManager>.instance.flooring != null && denAccessoryInfo.invIndex == SingletonManagerBase<DenItemManager>.instance.flooring.invIndex) {
					SingletonManagerBase<DenItemManager>.instance.RevertFlooring();
				}
				if(SingletonManagerBase<DenItemManager>.instance.wallPaper != null && denAccessoryInfo.invIndex == SingletonManagerBase<DenItemManager>.instance.wallPaper.invIndex) {
					SingletonManagerBase<DenItemManager>.instance.RevertWallpaper();
				}
			}
		}
	}
	
	//--------------------------------------------------------
	public override void MUpdate() {
		base.MUpdate();

		// Show starts when the background becomes visible and Hide when it stops; frames with an
		// unchanged state do nothing.
		bool isItemVisible = background.isVisible;

		if(_isVisible != isItemVisible) {
			if(isItemVisible) {
				StartCoroutine(Show());
			}
			else {
				Hide();
			}
			_isVisible = isItemVisible;
		}

		if(_duplicates > 1) {
			SharedUtils.SetActiveUI( highlight, false );
			return;
		}

		if(denAccessoryInfo == null) {
			SharedUtils.SetActiveUI(gameObject, false);
			return;
		}

		// Placed means a denItems entry with the same inventory index, or current flooring or
		// wallpaper with it; the result drives both the highlight and the select toggle.
		bool spawned = false;
		if(SingletonManagerBase<DenItemManager>.instance) {
			for(int i = 0; i < SingletonManagerBase<DenItemManager>.instance.denItems.Count; ++i) {
				DenItem denItem = SingletonManagerBase<DenItemManager>.instance.denItems[i];
				if(denItem.denAccessoryInfo.invIndex == denAccessoryInfo.invIndex) {
					spawned = true;
					break;
				}
			}
		}

		if(!spawned && SingletonManagerBase<DenItemManager>.instance) {
			if((SingletonManagerBase<DenItemManager>.instance.flooring != null && denAccessoryInfo.invIndex == SingletonManagerBase<DenItemManager>.instance.flooring.invIndex)
				|| (SingletonManagerBase<DenItemManager>.instance.wallPaper != null && denAccessoryInfo.invIndex == SingletonManagerBase<DenItemManager>.instance.wallPaper.invIndex)) {
				spawned = true;
			}
		}
		
		_spawned = spawned;
		SharedUtils.SetActiveUI( highlight, _spawned );
	}

	public void Loading(bool InBool) {
		// Toggles the spinner only when the state changes.
		if(_loading != InBool) {
			SharedUtils.SetActiveUI(groupLoading, InBool);
			_loading = InBool;
		}
	}
}
