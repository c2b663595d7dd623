/*
 * A tile for one purchasable item in inventory, shop, trade or gift lists. Create instantiates the
 * window manager's prefab, parents it and calls Setup. Setup stores the def and four colour IDs,
 * names the tile, applies the mode and the can't-trade and can't-recycle markers, and starts
 * background checks for den interactivity and accessory sets. The 3D model loads lazily: MUpdate
 * watches whether the background sprite is visible, and the first time it is, Show loads the model
 * under an attach point; after that visibility changes only show or hide it. While the tile is
 * enabled, currency updates recolour the price tag.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_InventoryItem:ManagedBehaviour 
{
	[Header("Common")]
	public UITexture iconItem;
	public UILabel labelItemName;
	public UIWidget background;
	public Transform modelParent;
	public GameObject groupLoading;
	public Transform scaleTransform;
	public GameObject groupIsCurrent;
	public UISprite spriteBG;
	public GameObject groupCantTrade;
	public GameObject groupCantRecycle;

	[Header("Shop")]
	public UILabel labelItemPrice;
	public UISprite spritePriceTagBG;
	public GameObject groupPriceTag;
	public UISprite spriteCurrency;
	public UI_Btn_Master.ObjectStoreStatus status;

	[Header("Den Items Only")]
	public GameObject groupIsInteractive;

	[Header("Accessories Only")]
	public GameObject groupIsPartOfSet;
	public UITexture textureIsPartOfset;


	[System.Serializable]
	public enum Mode
	{
		Inventory,
		Shop,
		Trade,
		Gift
	}

	/// <summary>
	/// True from the moment Show starts a model load until that load finishes; a second Show during
	/// that window returns early.
	/// </summary>
	private bool _loading;
	public bool loading 
	{
		get 
		{
			return _loading;
		}
	}

	private Mode _mode;
	public Mode mode
	{
		get
		{
			return _mode;
		}
		// Every set runs all three mode handlers with a flag, so leaving Shop clears the price tag
		// through SetShopMode's else branch; Gift matches none, so only SetShopMode(false) acts.
		// Shop reads def, so def must be assigned first.
		set
		{
			_mode = value;
			SetInventoryMode(value == Mode.Inventory);
			SetShopMode(value == Mode.Shop);
			SetTradeMode(value == Mode.Trade);
		}
	}

	public PurchasableDef def { get; private set; }
	/// <summary>
	/// Reads def, so it is only valid after Setup.
	/// </summary>
	private bool isIAP { get { return def.isIAP; } }
	public string color1DefID { get; private set;}
	public string color2DefID { get; private set;}
	public string color3DefID { get; private set;}
	public string color4DefID { get; private set;}

	/// <summary>
	/// The currency listener exists only while enabled, so a disabled tile's price colour is
	/// recomputed only by a later update or mode set.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();

		MessageDispatcher.AddListener("OnCurrencyUpdate", OnCurrencyUpdate);
	}

	public override void OnDisable()
	{
		base.OnDisable();

		MessageDispatcher.RemoveListener("OnCurrencyUpdate", OnCurrencyUpdate);
	}

	/// <summary>
	/// The Instance result is cast to GameObject, so inventoryItemPrefab must be a GameObject
	/// carrying this component. Parenting comes before Setup because Setup renames
	/// transform.parent.
	/// </summary>
	public static UI_InventoryItem Create(PurchasableDef inDef, Mode inMode, string inColor1DefID, string inColor2DefID, string inColor3DefID, string inColor4DefID, Transform inParent, float inScale, bool isCurrent=false)
	{
		var _newInventoryItem = (GameObject)SharedUtils.Instance(SingletonManagerBase<WindowManager>.instance.inventoryItemPrefab);
		var _uiInventoryItem = _newInventoryItem.GetComponent<UI_InventoryItem>();
		SharedUtils.SetParentUI(_uiInventoryItem.transform, inParent);
		_uiInventoryItem.Setup(inDef, inMode, inColor1DefID, inColor2DefID, inColor3DefID, inColor4DefID, inScale, isCurrent);
		return _uiInventoryItem;
	}

	/// <summary>
	/// def and the colour IDs are stored before mode is set, because the Shop handler and later
	/// Show read them.
	/// </summary>
	private void Setup(PurchasableDef inDef, Mode inMode, string inColor1DefID, string inColor2DefID, string inColor3DefID, string inColor4DefID, float inScale, bool isCurrent=false)
	{
		def = inDef;
		color1DefID = inColor1DefID;
		color2DefID = inColor2DefID;
		color3DefID = inColor3DefID;
		color4DefID = inColor4DefID;

		var name = LocalizationChartData.GetString(def.localizedNameID);
		labelItemName.text = name;
		transform.parent.name = name;
		gameObject.name = name;

		// Check if it's an Interactive Den Item
		var _inDef_isDenAccessory = inDef as DenAccessoryDef;
		if (_inDef_isDenAccessory != null)
		{
			// Runs on the SYBEVAN runner, so the check continues even if this tile is deactivated.
			SYBEVAN.instance.StartCoroutine(CheckIfInteractive(_inDef_isDenAccessory));
		}

		mode = inMode;
		scaleTransform.localScale = new Vector3(inScale, inScale, inScale);
		SharedUtils.SetActiveUI(groupIsCurrent, isCurrent);

		UI_Window_Trade _uiTrade = WindowManager.GetWindow("UI_Window_Trade") as UI_Window_Trade;
		UI_Window_RecycleItem _uiRecycle = WindowManager.GetWindow("UI_Window_RecycleItem") as UI_Window_RecycleItem;

		// The can't-trade marker shows only when a trade window is returned and the item is
		// untradeable or an in-app purchase; the recycle marker likewise needs the recycle window.
		SharedUtils.SetActiveUI(groupCantTrade, (!inDef.canTrade || inDef.isIAP) && _uiTrade != null);
		SharedUtils.SetActiveUI(groupCantRecycle, !inDef.canRecycle && _uiRecycle != null);

		var _inDef_isAvatarAccessory = inDef as AvatarAccessoryDef;
		if (_inDef_isAvatarAccessory != null)
		{
			SYBEVAN.instance.StartCoroutine(CheckIfSet(_inDef_isAvatarAccessory));
		}
	}

	private IEnumerator CheckIfInteractive(DenAccessoryDef inDef)
	{
		DenAccessoryDataObject data = null;
		// Example: bundleID "lamp" gives "DenAccessories/lamp/Data".
		string dataPath = "DenAccessories/" + inDef.bundleID + "/Data";
		
		// Use default quality - we just want text data which isn't quality based
		yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<DenAccessoryDataObject>(dataPath,
			delegate(DenAccessoryDataObject loadedAsset)
		{
			data = loadedAsset;
		}, null, QualityLevel.Default));

		// If the asset fails to load, data stays null and the interactive marker keeps its prefab
		// state.
		if (data != null)
		{
			// Set Interactive Value, by if there's an entry in the socialInfo list for poses/emotes
			bool interactive = data.socialInfo.Count > 0;

			SharedUtils.SetActiveUI(groupIsInteractive, interactive);
		}
	}

	private IEnumerator CheckIfSet(AvatarAccessoryDef inDef)
	{
		// Items without a set hide the set marker; items with one show it even when the image def
		// or texture is missing, leaving the texture null.
		if (inDef.BelongsToSetDef != null)
		{
			// Load the Set icon
			ImageDef setImageDef = ImageChartData.GetDefWithDefID(inDef.BelongsToSetDef.iconDefID);
			Texture2D myTex = null;

			if(setImageDef != null)
			{
				yield return StartCoroutine(
					BundleManager.instance.LoadBundledAssetAtPath<Texture2D>(setImageDef.bundleID,
					delegate(Texture2D loadedTex)
					{
						myTex = loadedTex;
					})
				);
			}

			textureIsPartOfset.mainTexture = myTex;
			textureIsPartOfset.MakePixelPerfect();
			SharedUtils.SetActiveUI(groupIsPartOfSet, true);
		}
		else
		{
			SharedUtils.SetActiveUI(groupIsPartOfSet, false);
		}
	}

    /// <summary>
    /// Child of modelParent that holds the spawned model; created once by SpawnAttachPoint and then
    /// toggled by Show and Hide.
    /// </summary>
    private GameObject _attachGameObject;

	private void SpawnAttachPoint()
	{
		if (_attachGameObject == null)
		{
			_attachGameObject = new GameObject( "Attachment" );
			_attachGameObject.transform.parent = modelParent;
			_attachGameObject.transform.localPosition = SharedUtils.Zero;
			_attachGameObject.transform.localRotation = SharedUtils.Identity;
			_attachGameObject.transform.localScale = SharedUtils.One;
			// match layer
			SharedUtils.SetLayerRecursively(_attachGameObject, modelParent.gameObject.layer);
		}
	}
	
	/// <summary>
	/// Set once a model load completes; from then on Show only toggles visibility.
	/// </summary>
	bool _3dObjectSpawned = false;

	/// <summary>
	/// Causes the model view to be shown
	/// </summary>
	private IEnumerator Show()
	{
		SpawnAttachPoint();

		if( _3dObjectSpawned == false )
		{
			// A load already in progress sets the final visibility when it completes.
			if (_loading)
			{
				yield break;
			}

			// Cause the loading ring to display
			Loading(true);

			// Waits until both this tile and modelParent are active in the hierarchy, keeping the
			// loading ring up meanwhile.
			while (!gameObject.activeInHierarchy || !modelParent.gameObject.activeInHierarchy)
			{
				yield return null;
			}

			// The model load runs on SYBEVAN while this coroutine waits for it to finish.
			yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(_attachGameObject, background, iconItem, def, color1DefID, color2DefID, color3DefID, color4DefID));

			if (modelParent != null)
			{
				List<MeshCollider> colliders = modelParent.GetAllChildMeshColliders(); // TransExtensions 

				// Destroy unwanted mesh colliders
				for (int ii = 0; ii < colliders.Count; ++ii)
				{
					if (colliders[ii]!=null)
					{
						Dbg.Log("Destroy MeshCollider on " + colliders[ii].gameObject.name);
						Destroy(colliders[ii]);
					}
				}
			}

			_3dObjectSpawned = true;
			Loading(false);
		}
		
		// Uses _isVisible rather than true, so a tile that scrolled out of view during the load
		// ends hidden: visible, load starts, hidden, load ends, SetActive(false).
		SharedUtils.SetActive(_attachGameObject, _isVisible);
    }

	/// <summary>
	/// Causes the 3D model to be hidden
	/// </summary>
	private void Hide()
	{
        // The model stays loaded and is reused on the next Show.
        SharedUtils.SetActive(_attachGameObject, false);
	}


	/// <summary>
	/// Last observed visibility of spriteBG; it starts false, so the first visible frame triggers
	/// Show.
	/// </summary>
	bool _isVisible = false;

	public override void MUpdate()
	{
        base.MUpdate();

		// since we are a scroll child, we need to spawn/unspawn our 3d Model according
		// to visibility
		
		bool _spriteBGVisible = spriteBG.isVisible;
        // Acts only on a change, so Show or Hide runs once per transition rather than every frame.
        if( _isVisible != _spriteBGVisible )
        {
			_isVisible = _spriteBGVisible;

			if (_spriteBGVisible)
			{
				StartCoroutine(Show());
			}
			else
			{
				Hide();
			}
        }
	}

	private void Loading( bool inLoading )
	{
		_loading = inLoading;
		SharedUtils.SetActiveUI( groupLoading, inLoading );
	}

	private void SetInventoryMode( bool inInvMode )
	{
		if( inInvMode )
		{
			// Inventory and Trade use the same background colour as SetShopMode's non-shop branch.
			spriteBG.color = SharedUtils.SetColor(255,237,204);
		}
	}

	private void SetShopMode( bool inShopMode )
	{
		if( inShopMode  )
		{
			StoreManager.SetStoreStatus( def, status );
			// The price tag is hidden for in-app purchases, but the price label is still filled
			// from storeCost.
			SharedUtils.SetActiveUI( groupPriceTag, !isIAP );
			SharedUtils.SetCurrencyIcon(def.storeCurrencyType, spriteCurrency);

			// set price tag
			labelItemPrice.text = SharedUtils.FormatNumber( def.storeCost );
			StoreManager.UpdatePriceTagColor(def, spritePriceTagBG, labelItemPrice, gameObject);
			spriteBG.color = SharedUtils.SetColor(225,255,191);


		}
		else
		{
			SharedUtils.SetActiveUI( groupPriceTag, false );
			labelItemPrice.text = string.Empty;     
			spriteBG.color = SharedUtils.SetColor(255,237,204);
		}
	}

	private void SetTradeMode( bool inTradeMode )
	{
		if( inTradeMode )
		{
			spriteBG.color = SharedUtils.SetColor(255,237,204);
		}
	}

	/// <summary>
	/// Refreshes the price tag colour on every currency update, whatever the current mode.
	/// </summary>
	private void OnCurrencyUpdate(IMessage inMsg)
	{   
		StoreManager.UpdatePriceTagColor(def, spritePriceTagBG, labelItemPrice, gameObject);
	}
}
