/*
 * Shows one avatar accessory as a list item. Setup fills the name and starts loads for the
 * attach-point icon and the set badge. MUpdate watches whether the background sprite is visible.
 * On becoming visible it starts Show, which spawns the accessory model under the "Attachment"
 * child once. Clicking toggles the accessory on the avatar viewer's spawned player, then asks the
 * clothing window to refresh. WaitForAccessories waits until the viewer has finished spawning and
 * then recolors the background according to whether this accessory is attached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ManagedBehaviourManager("WindowManager")]
public class UI_AvatarAccessoryItem : ManagedBehaviour {
	Actor_AttachedAccessory _attachedAcc;
	public UITexture labelAttachPoint;
	public UILabel labelName;

	GameObject _clone;
	bool _spawnedClone;

	/// <summary>
	/// Whether the accessory is currently being loaded
	/// </summary>
	public bool isLoading
	{
		get;
		private set;
	}

	bool _isVisible;
	public UIWidget background;
	public UISprite spriteBackground;
	Color _selectedColor = SharedUtils.SetColor(0f, 181f, 255f, 255f);

	public GameObject groupIsPartOfSet;
	public UITexture textureIsPartOfset;
	public GameObject groupIsSocial;

	/// <summary>
	/// Attached state is derived only from _attachedAcc, so Attach, Detach and WaitForAccessories
	/// control it by setting that field.
	/// </summary>
	bool _accessoryIsAttached
	{
		get { return _attachedAcc != null; }
	}
	/// <summary>
	/// Holds the frame of the last accepted click, so OnClick acts at most once per frame.
	/// </summary>
	int _frameCount;

	AvatarAccessoryInfo _accessoryInfo;
	public AvatarAccessoryInfo AccessoryInfo
	{
		get { return _accessoryInfo; }
	}
	public UITexture icon;


	public UI_Window_Trade TradeWindow
	{
		get;
		private set;
	}

	private UI_Window_AvatarClothing _clothingWindow;
	public GameObject groupLoading;

	GameObject _attachGameObject;
	public override void MAwake()
	{
		base.MAwake();
		_clothingWindow = (UI_Window_AvatarClothing)WindowManager.GetWindow("window_avatar_accessories");
		
		// The null check keeps a second MAwake from adding another Attachment child. The child
		// takes the item's layer so that the spawned model renders with the item.
		if (_attachGameObject == null)
		{
			_attachGameObject = new GameObject("Attachment");
			_attachGameObject.transform.parent = gameObject.transform;
			_attachGameObject.transform.localPosition = SharedUtils.Zero;
			_attachGameObject.transform.localRotation = SharedUtils.Identity;
			_attachGameObject.transform.localScale = SharedUtils.One;

			SharedUtils.SetLayerRecursively(_attachGameObject, gameObject.layer);
		}

	}

	public override void MOnDisable()
	{
		base.MOnDisable();
		// Show runs on this object's own coroutine and can stop mid-load, so Loading(false) may
		// never run. The loading state is cleared here so it does not stay set, and Show runs again
		// on the next visible frame.
		Loading(false);
		_isVisible = false;
	}

	public void Setup(AvatarAccessoryInfo inInfo)
	{
		_accessoryInfo = inInfo;
		// The def must be an AvatarAccessoryDef. Otherwise the as-cast yields null and the next
		// line throws.
		AvatarAccessoryDef def = _accessoryInfo.def as AvatarAccessoryDef;
		labelName.text = LocalizationChartData.GetString(def.localizedNameID);

		Actor_Accessory_AttachPoint attachPoint = def.attachPoint;

		// These loads run on SYBEVAN, so they continue even if this item is disabled.
		SYBEVAN.instance.StartCoroutine(SetIcon(attachPoint));

		SYBEVAN.instance.StartCoroutine(CheckIfSet(def));

		// Names longer than 23 characters switch to shrink-to-fit inside a fixed 225 by 60 box.
		if (labelName.text.Length > 23)
		{
			labelName.overflowMethod = UILabel.Overflow.ShrinkContent;
			labelName.width = 225;
			labelName.height = 60;
		}

		name = labelName.text;

		// On level "21886" the background gets another tint. WaitForAccessories later overwrites
		// the background color when it runs.
		switch (LevelManager.instance.currentLevelID)
		{
			case "21886":
				Color lockedColor = SharedUtils.SetColor(235f, 204f, 255f, 255f);
				spriteBackground.color = lockedColor;
				break;
		}

	}

	IEnumerator CheckIfSet(AvatarAccessoryDef inDef)
	{
		// The badge shows only for defs that belong to a set. It is enabled even if the load never
		// delivers a texture, because myTex then stays null.
		if (inDef != null && inDef.BelongsToSetDef != null)
		{
			ImageDef setImageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(inDef.BelongsToSetDef.iconDefID);
			Texture2D myTex = null;
			yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture2D>(setImageDef.bundleID,
				delegate(Texture2D loadedTex)
				{
					myTex = loadedTex;
				},
				null));

			if (textureIsPartOfset != null)
			{
				textureIsPartOfset.mainTexture = myTex;
				textureIsPartOfset.MakePixelPerfect();
			}

			SharedUtils.SetActiveUI(groupIsPartOfSet, true);
		}
		else
		{
			SharedUtils.SetActiveUI(groupIsPartOfSet, false);
		}
	}

	IEnumerator SetIcon(Actor_Accessory_AttachPoint inAttachpoint)
	{
		// The icon is looked up through the attach point's sort def, then its image def, and is
		// applied only if the load delivered a texture and the field is assigned.
		AvatarAccessorySortDef sortDef = AvatarAccessorySortChartData.GetDefWithAttachPoint(inAttachpoint);
		ImageDef imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(sortDef.imageRef);
		Texture asset = null;

		string path = imageDef.bundleID;

		yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture>(path,
			delegate(Texture loadedAsset)
			{
				asset = loadedAsset;
			},
			null));

		if (asset != null && labelAttachPoint != null)
		{
			labelAttachPoint.mainTexture = asset;
			labelAttachPoint.MakePixelPerfect();
		}
	}

	public override void MUpdate()
	{
		base.MUpdate();

		// Show or Hide runs only on a change in visibility. For example, if the sprite goes from
		// hidden to visible, Show starts once; while it stays visible, nothing more runs.
		bool curVisible = spriteBackground.isVisible;

		if (_isVisible != curVisible)
		{
			if (curVisible)
			{
				StartCoroutine(Show());
			}
			else
			{
				Hide();
			}
			_isVisible = curVisible;
		}
	}

	IEnumerator Show()
	{
		SharedUtils.SetActive(_attachGameObject, true);
		if (!_spawnedClone)
		{
			Loading(true);
			// The flag is set before the yield, so a later Show does not spawn a second model even
			// while the first is still loading.
			_spawnedClone = true;
			yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(_attachGameObject, background, null, _accessoryInfo.def,
				_accessoryInfo.color1DefID, _accessoryInfo.color2DefID, _accessoryInfo.color3DefID, _accessoryInfo.color4DefID, 
				true, true, true));
			Loading(false);
		}
	}

	void Hide()
	{
		SharedUtils.SetActive(_attachGameObject, false);
	}

	public void Setup(UI_Window_Trade inTradeWindow, AvatarAccessoryInfo inItemInfo)
	{
		TradeWindow = inTradeWindow;
		_accessoryInfo = inItemInfo;
		// Only trade items get a vertically restricted drag component.
		if(TradeWindow)
		{
			UI_DragItem dragItem = gameObject.AddComponent<UI_DragItem>();
			dragItem.restriction = UIDragDropItem.Restriction.Vertical;
		}

		// Delegates to the single-argument Setup, which sets _accessoryInfo again and does the
		// display work.
		Setup(inItemInfo);
	}

	public void External_UpdateSelectedVisuals()
	{
		UpdateSelectedVisuals();
	}

	private void UpdateSelectedVisuals()
	{
		SYBEVAN.instance.StartCoroutine(WaitForAccessories());
	}

	private IEnumerator WaitForAccessories()
	{
		// Polls once per frame until the viewer reports spawning finished, so the lookup below
		// sees the player's accessories.
		while(!UI_AvatarViewer.instance.finishedSpawning)
		{
			yield return null;
		}

		Actor_AttachedAccessory attachedAccInfo = null;
		// Level "21886" matches by inventory index. Other levels match by the accessory info
		// itself.
		if (LevelManager.instance.currentLevelID == "21886")
		{
			attachedAccInfo = UI_AvatarViewer.instance.spawnedPlayer.GetAttachedAccessoryWithInvIndex(_accessoryInfo.invIndex);
		}
		else
		{
			attachedAccInfo = UI_AvatarViewer.instance.spawnedPlayer.GetAttachedAccessoryWithInfo(_accessoryInfo);
		}

		_attachedAcc = attachedAccInfo;

		if (_accessoryIsAttached)
		{
			spriteBackground.color = _selectedColor;
		}
		else
		{
			spriteBackground.color = SharedUtils.SetColor(255, 237, 204);
		}

	}

	public void OnClick()
	{
		// If several click events arrive in the same frame, only the first starts a coroutine. For
		// example, two calls in frame 120 find _frameCount already 120 on the second call.
		if (_frameCount != Time.frameCount)
		{
			SYBEVAN.instance.StartCoroutine(OnClickCoroutine());
			_frameCount = Time.frameCount;
		}
	}

	private IEnumerator OnClickCoroutine()
	{
		// While trading, clicks change nothing, but the clothing window is still refreshed below.
		if (TradeWindow)
		{
			//Do nothing while trading
		}
		else if (_accessoryIsAttached)
		{
			Detach();
		}
		else
		{
			yield return SYBEVAN.instance.StartCoroutine(Attach());
		}
		if (_clothingWindow != null)
		{
			_clothingWindow.UpdateAccessoryItemVisuals();
		}
	}

	private IEnumerator Attach()
	{
		Dbg.Log("Attached Accessory");
		Loading(true);
		yield return SYBEVAN.instance.StartCoroutine(UI_AvatarViewer.instance.spawnedPlayer.AttachAccessoryWithInfo(_accessoryInfo, 
			nAttachedAcc =>
			{
				_attachedAcc = nAttachedAcc;
			}
		, true));
		Loading(false);
		AudioManager.instance.PlaySound("17960");
	}

	private void Detach()
	{
		
		UI_AvatarViewer.instance.spawnedPlayer.RemoveAttachedAccessory(_attachedAcc);
		// The accessory is removed first, then the attached accessories are updated for the
		// current mesh. Clearing _attachedAcc afterwards makes the next click attach.
		UI_AvatarViewer.instance.spawnedPlayer.UpdateAttachedAccessoriesForCurrentMesh();


		AudioManager.instance.PlaySound("17959");
		_attachedAcc = null;
	}

	private void Loading(bool InBool)
	{
		if (icon != null)
		{
			// The icon and the loading group are always set to opposite states.
			SharedUtils.SetActiveUI(icon.gameObject, !InBool);
		}
		isLoading = InBool;
		SharedUtils.SetActiveUI(groupLoading, InBool);
	}
}
