using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// One instance is expected at a time; the static instance is overwritten on each MAwake and
/// cleared on MOnDestroy.
/// </summary>
[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_Popup_StoreItem : ManagedBehaviour {
	public FENSANOR.NGUI.UIWindow storeItemPopup;
	public UILabel labelItemName;
	public UILabel labelItemPrice;
	public UITexture iconItem;
	public UIWidget clipBackground;

	// [serializable] define the transform to and the duration of a tweenTransform, so the purchased item can slide into the direction of the currency window
	[System.Serializable]
	public struct PurchaseObjects
	{
		public TweenTransform tweenPurchaseTransform;
		public float tweenPurchaseDuration;
		public Transform transformBottomLeft;
		public Transform transformBottonRight;
		public Transform transformCenter;
		public Transform bgScale;
		public UISprite spriteScrim;
		public GameObject groupTrailFX;
	}

	private UI_SpinWithMouse _spinScript;
	public GameObject groupPriceTag;
	public UISprite spritePriceTag;
	public UILabel labelPriceTag;
	public UI_Btn_Master.ObjectStoreStatus status;
	public GameObject groupTryOnButton;
	public GameObject groupChangeColor;
	public GameObject groupProcessing;
	public GameObject groupPurchased;
	public UIButton buttonBuy;
	public UIButton buttonTryOn;
	public UIButton buttonSwapColor;
	public GameObject inputBlocker;
	private int _colorIndex;
	private string _storeDefID; //bc/ not always containered within _info (aka PurchasableDefMetaInfo)
	public PurchasedItemInfo _info; //holds _info.def, _info.invId, _inf.dim (which contains the color def indexies)

	private GameObject _spawnedItem; //can be a Char, Accessory or Den
	public GameObject spawnedItemParent;

	private Vector3 _rotationPoint;

	// Open and Close tween group
	public UITweener tweenOpenClose;

	//Mouse Controls
	private Vector2 _mouseCurrent;
	private Vector2 _mousePrior;

	//off on state
	public bool isVisible = true;
	public GameObject groupOnOff;
	public GameObject groupGemSkin;
	public GameObject groupSapphireSkin;
	public UISprite iconCurrency;
	public GameObject groupIsInteractive;
	public GameObject groupIsSet;
	public UITexture textureSet;

	public PurchaseObjects purchase; //contains private vars

	private bool _allowChangeColor;


	/// <summary>
	/// Set in MAwake and nulled in MOnDestroy, so callers of instance must handle null while no
	/// popup exists.
	/// </summary>
	private static UI_Popup_StoreItem _instance = null;
	private bool _currencyWindowOpened;

	public static UI_Popup_StoreItem instance {
		get { 
			return _instance;
		}
	}

	public BoxCollider[] disableCollidersAfterPurchase;
	
	public override void MAwake ()
	{
		base.MAwake();
		_instance = this;
		_spinScript = base.gameObject.GetComponentInChildren<UI_SpinWithMouse>();
	}

	public override void MOnDestroy ()
	{
		base.MOnDestroy();
		_instance = null;
	}

	/// <summary>
	/// Every enable starts from a clean purchase state: no processing spinner, tweens rewound, HUD
	/// tweened out and buttons locked until the item finishes spawning.
	/// </summary>
	public override void MOnEnable() {
		base.MOnEnable ();
		Processing(false);
		ResetPurchaseTweens();

		UI_HUD.instance.TweenOut();

		UI_HUD.instance.Loading(false);
		// All three purchase replies route to OnBuy; these must be removed in MOnDisable, or a
		// closed popup would still react to purchases.
		MessageDispatcher.AddListener("Network.drb", OnBuy);
		MessageDispatcher.AddListener("Network.ib", OnBuy);
		MessageDispatcher.AddListener("Network.dib", OnBuy);

		SharedUtils.SetActiveUI(groupTryOnButton, false);

		// Buttons stay disabled until SpawnAccessory calls Loading(false), so nothing can be
		// bought before the item and its data are loaded.
		Loading (true);
	}

	public override void MOnDisable ()
	{
		base.MOnDisable ();
		UI_HUD.instance.TweenIn();
		SharedUtils.SetActiveUI (groupPurchased, false);

		DestroySpawnedItem();
		labelItemPrice.text = string.Empty;
		labelItemName.text = string.Empty;

		MessageDispatcher.RemoveListener("Network.drb", OnBuy);
		MessageDispatcher.RemoveListener("Network.ib", OnBuy);
		MessageDispatcher.RemoveListener("Network.dib", OnBuy);

		// The flag is reset so the next MUpdate after re-enabling opens the currency window again.
		WindowManager.CloseWindow ("UI_Popup_Currency");
		_currencyWindowOpened = false;
	}

	public override void MUpdate() {
		base.MUpdate();

		// The currency window is opened lazily from MUpdate, once per enable, instead of in
		// MOnEnable.
		if (!_currencyWindowOpened) {
			WindowManager.OpenWindow("UI_Popup_Currency");
			_currencyWindowOpened = true;
		}

		// keep group on/off consistent with isVisible
		SharedUtils.SetActiveUI(groupOnOff, isVisible);


		// Applied every frame, so _allowChangeColor can change later (for example after the den
		// accessory data loads) and the colour group follows.
		SharedUtils.SetActiveUI(groupChangeColor, _allowChangeColor);
	}

	//set what item the StoreItemButton represents
	public void SetStoreItemInfo(string inStoreID, PurchasedItemInfo inInfo)
	{
		_storeDefID = inStoreID;
		_info = inInfo;

		// Assumes _info.def is a PurchasableDef; if it is not, purchasableDef.defName below throws
		// when analytics is active.
		var purchasableDef = _info.def as PurchasableDef;


		SharedUtils.SetCurrencyIcon(_info, iconCurrency);

		// update the button
		SYBEVAN.instance.StartCoroutine(SetData ());

		//sets whether on not to allow color change;
		var denAccDef = _info.def as DenAccessoryDef;
		var avaAccDef = _info.def as AvatarAccessoryDef;
		var denDef = _info.def as DenDef;
		if (denAccDef != null)
			_allowChangeColor = denAccDef.colorDefIDs.Count > 1;
		else if (avaAccDef != null)
			_allowChangeColor = avaAccDef.colorDefIDs.Count > 1;
		else if (denDef != null)
			_allowChangeColor = false;

		// inform from player interest when a player clicks any purchasable item
		if (AnalyticsManager.instance != null) 
		{
			AnalyticsDef analyticsDef = AnalyticsChartData.GetDefWithDefID ("17467");
			string placementLevel = LevelManager.instance.currentLevelDef.defName;
			AnalyticsManager.instance.AJEvent(analyticsDef, purchasableDef.defName, placementLevel);
		}
	}

	/// <summary>
	/// One-shot handler: it reopens this popup with the stored item and then unsubscribes itself,
	/// so it fires only once per recycle window close.
	/// </summary>
	public void RecycleHandler(FENSANOR.NGUI.UIWindow w) {

		WindowManager.OpenWindow("UI_Popup_StoreItem");
		SetStoreItemInfo(_storeDefID, _info);
		SpawnUIItem();

		UI_Window_RecycleItem.instance.OnCloseEvent.RemoveListener(RecycleHandler);
	}

	//callback of OnClick event in UIButton Buy
	public void BtnClicked_Buy()
	{
		//determine what currency
		PurchasableDef purchasableDef = (_info.def as PurchasableDef);

		//force voyager upsell if voyager item and not a voyager
		DenDef denDef = purchasableDef as DenDef;
		AvatarDef avatarDef = purchasableDef as AvatarDef;
		// IAP avatars and den rooms the player has not unlocked go to the IAP window and never
		// reach StoreManager.PurchaseItem.
		if (avatarDef != null && avatarDef.isIAP && !UserInfo.Me.UnlockedAvatarDefIds.Contains(purchasableDef.defID))
		{
			UI_Window_IAP.Open(purchasableDef.iapRefArray);
		}
		else if (denDef != null && denDef.isIAP && !UserInfo.Me.UnlockedDenRoomDefIds.Contains(purchasableDef.defID))
		{
			UI_Window_IAP.Open(purchasableDef.iapRefArray);
		}

		else if (purchasableDef.storeCurrencyType == CurrencyType.Sapphires && UserInfo.Me.IsGuest) {
			if(_info.def is DenDef ) {
				SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow ("UI_Window_Upsell", OnWindowDownloaded));
			} else {
				SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow ("UI_Window_Upsell", OnWindowDownloadedGemsFocus));
			}
		} else
			{
				//make a placeholder processing symbol if user can afford it
				bool canAfford = UserInfo.Me.CanAfford(purchasableDef);
				// The spinner shows only when the player can afford the item, but PurchaseItem is
				// still called in both cases; OnPurchasedHandled hides the spinner again.
				if (canAfford)
				{
					Processing(true);
				} 
				//buy item
				StoreManager.PurchaseItem(purchasableDef, _storeDefID, _colorIndex, OnPurchasedHandled); //this is only called if we download all windows (i.e. not voyager)
			}

	}

	private void OnWindowDownloaded(FENSANOR.NGUI.UIWindow inWindow)
	{
		UI_Window_Upsell window = inWindow as UI_Window_Upsell;
		if (window != null) 
		{
			SYBEVAN.instance.StartCoroutine (window.Setup(UI_Window_Upsell.ETYPE.CREATEACCOUNT, UI_Window_Upsell.ECreateAccountFocus.GENERAL));
		}
		
	}

	private void OnWindowDownloadedGemsFocus(FENSANOR.NGUI.UIWindow inWindow)
	{
		UI_Window_Upsell window = inWindow as UI_Window_Upsell;
		if (window != null) 
		{
			SYBEVAN.instance.StartCoroutine (window.Setup(UI_Window_Upsell.ETYPE.CREATEACCOUNT, UI_Window_Upsell.ECreateAccountFocus.GEMBONUS));
		}
	}

	private void OnPurchasedHandled() {
		Processing(false);
	}

	// callback of OnClick event in UIButton TryOn
	public void BtnClicked_TryOn()
	{
		SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow ("UI_Window_FittingRoom", OnFittingRoomDownloaded));

		
	}

	private void OnFittingRoomDownloaded(FENSANOR.NGUI.UIWindow inWindow)
	{
		UI_Window_FittingRoom.instance.SetupFittingRoomInfo (_info);
		UI_AvatarViewer.instance.theme = UI_AvatarViewer.ThemeSelection.dressingRoom;
		UI_AvatarViewer.instance.Refresh ();
		UI_AvatarViewer.instance.SetOn ();
	}


	// callback of On Click in Swap Color button
	public void BtnClicked_SwapColor()
	{
		Dbg.Log ("Swap Color!");

		// change the color
		var purchasableDef = (_info.def as PurchasableDef);
		SharedUtils.ChangeColor (_spawnedItem, purchasableDef, _colorIndex, out _colorIndex, true);

	}


	/// <summary>
	/// The loop destroys every child of spawnedItemParent. Destroy is deferred to the end of the
	/// frame, so childCount does not shrink during the loop.
	/// </summary>
	private void DestroySpawnedItem() 
	{
		if (spawnedItemParent.transform.childCount > 0) 
		{
			for (int i=0; i<spawnedItemParent.transform.childCount; i++) 
			{
				Transform existing = spawnedItemParent.transform.GetChild (i);
				Destroy(existing.gameObject);
			}
		}
		
		if (_spawnedItem != null) {
			Destroy (_spawnedItem.gameObject);
		}
		
		_spawnedItem = null;
		iconItem.mainTexture = null;
	}

	
	public void BtnClicked_NextItem() {
	}
	
	public void BtnClicked_PrevItem() {
	}

	private void PlayPurchaseFX()
	{
		//check to see where we are getting the transform to from
		//if we have NO shop and the purchasable item is an accessory, we are coming from the customize, othewise we come from an accessory
		if (UI_Shop.instance == null)
		{
			if (_info.def is AvatarAccessoryDef)
			{
				purchase.tweenPurchaseTransform.to = purchase.transformBottomLeft;
			}
			else if (_info.def is DenAccessoryDef)
			{
				purchase.tweenPurchaseTransform.to = purchase.transformBottonRight;
			}
			else if (_info.def is DenDef)
			{
				purchase.tweenPurchaseTransform.to = purchase.transformBottonRight;
			}
			purchase.tweenPurchaseTransform.duration = purchase.tweenPurchaseDuration;
		}
		else 
		{
			purchase.tweenPurchaseTransform.to = purchase.transformCenter;
			purchase.tweenPurchaseTransform.duration = 0.3f;
		}

		SharedUtils.SetActiveUI(inputBlocker, false);


		// Tween group 22 plays the purchase animation on this popup.
		UIUtils.PlayTweenGroup(base.gameObject, 22, true, true);

		//turn on OWNED graphic
		SharedUtils.SetActiveUI (groupPurchased, false);
		SharedUtils.SetActiveUI (groupPurchased, true);

		//Shutoff currency window
		WindowManager.CloseWindow("UI_Popup_Currency");

		//disable buy
		DisableButtons();

	}

	//update window after purchase (reference: UI_Screen_Shop.OpenAccessoryItem)
	public void UpdateWindowPropertiesFromShop(string inStoreDefID, PurchasedItemInfo inInfo, string inColor1DefID, string inColor2DefID, string inColor3DefID, string inColor4DefID)
	{
		_info = inInfo;
		_storeDefID = inStoreDefID;

		SharedUtils.SetCurrencyIcon(inInfo, iconCurrency);

		//spawn the char or the accessory
		SYBEVAN.instance.StartCoroutine(SpawnAccessory());

		// update the name and price labels
		SYBEVAN.instance.StartCoroutine(SetData ());

		SharedUtils.SetActiveUI(groupGemSkin, true);
	}

	//spawn accessory (reference: UI_Screen_Shop.OpenAccessoryItem)
	public void SpawnUIItem()
	{
		StartCoroutine(SpawnAccessory());
	}

	/// <summary>
	/// Coroutine order matters: destroy the old model, wait one frame, load the data, spawn the
	/// model, then remove colliders and refresh the labels. Buttons are unlocked only at the very
	/// end.
	/// </summary>
	private IEnumerator SpawnAccessory()
	{
		Loading (true);
		DestroySpawnedItem();

		//wait so old accessory is destroyed. Otherwise it will be overwritten by the next one.
		yield return new WaitForEndOfFrame ();

		//check if hte item is an intereactive den item
		bool interactive = false;
		var denAccDef = _info.def as DenAccessoryDef;
		var avatarAccDef = _info.def as AvatarAccessoryDef;
		var denDef = _info.def as DenDef;
		if (denAccDef != null)
		{
			DenAccessoryDataObject data = null;
			string dataPath = denAccDef.fullBundleID + "/Data";

			// For den accessories, the item counts as interactive only when its bundled Data asset
			// loads and has at least one socialInfo entry.
			yield return StartCoroutine (SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<DenAccessoryDataObject>(dataPath, (DenAccessoryDataObject loadedAsset) => { data = loadedAsset; }));


			if (data != null && data.socialInfo.Count > 0) {
				interactive = true;
			}

			_allowChangeColor = denAccDef.colorDefIDs.Count > 1;
		}
		else if (avatarAccDef != null)
			_allowChangeColor = avatarAccDef.colorDefIDs.Count > 1;
		else if (denDef != null)
		{
			// Den rooms are not spun with the mouse; the spin script stays disabled for later
			// items shown in this popup.
			if (_spinScript)
				_spinScript.enabled = false;
			_allowChangeColor = false;
		}

		//set color
		_colorIndex = 0;

		// reset the rotation each time to identity matrix
		spawnedItemParent.transform.localRotation = SharedUtils.Identity;

		//spawn the accessory as a child of spawnedItemParent and icon texture
		yield return StartCoroutine(SharedUtils.GetModel(spawnedItemParent, clipBackground, iconItem, _info));

		// set _SpawnedItem
		if (spawnedItemParent.transform.childCount > 0) {
			// Only the first child becomes _spawnedItem; colour changes and Processing act on that
			// child alone.
			Transform spawnedChild = spawnedItemParent.transform.GetChild(0);
			_spawnedItem = spawnedChild.gameObject;
		}

		//remove all mesh colliders from child (so attackers cant target us)
		List<MeshCollider> colliders = spawnedItemParent.transform.GetAllChildMeshColliders();
		for (int i = 0; i < colliders.Count; i++)
		{
			if (colliders[i] != null)
			{
				Dbg.Log ("Destroy MeshCollider on " + colliders[i].gameObject.name);
				Destroy(colliders[i]);
			}
		}
		
		//update labels
		yield return StartCoroutine(SetData());

		SharedUtils.SetActiveUI(groupIsInteractive, interactive);
		Loading(false);
	}

	// set the data in the prefab, including highlighting if we can afford it
	private IEnumerator SetData()	
	{
		var def = _info.def as PurchasableDef;
		labelItemName.text = LocalizationChartData.GetString (def.localizedNameID);
		labelItemPrice.text = SharedUtils.FormatNumber(def.storeCost);

		bool isIAP = def.isIAP;
		// An IAP den room or avatar that is already unlocked shows its price tag like a normal
		// item; other IAP items hide it.
		if (isIAP) 
		{
			//turn off price tag graphic and label if the player owns the item and its a den room/avatar
			if (def is DenDef)
			{
				var theDef = def as DenDef;
				if (UserInfo.Me.UnlockedDenRoomDefIds.Contains(theDef.defID))
					isIAP = false;
			}
			else if (def is AvatarDef)
			{
				var theDef = def as AvatarDef;
				if (UserInfo.Me.UnlockedAvatarDefIds.Contains(theDef.defID))
					isIAP = false;
			}
		}
		SharedUtils.SetActiveUI(groupPriceTag, !isIAP);

		//update the graphics for the name and price
		StoreManager.UpdatePriceTagColor (def, spritePriceTag, labelItemPrice, base.gameObject);

		//update the set graphic if this is a set item
		var avatarAccDef = _info.def as AvatarAccessoryDef;
		if (avatarAccDef != null && avatarAccDef.BelongsToSetDef != null)
		{
			ImageDef setImageDef = ImageChartData.GetDefWithDefID (avatarAccDef.BelongsToSetDef.iconDefID);
			Texture2D myTex = null;
			yield return SYBEVAN.instance.StartCoroutine (SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>(setImageDef.bundleID, (Texture2D loadedTex) => { myTex = loadedTex; }));
			
			textureSet.mainTexture = myTex;
			textureSet.MakePixelPerfect();
			SharedUtils.SetActiveUI(groupIsSet, true);
		}
		else
			SharedUtils.SetActiveUI(groupIsSet, false);
		
		//update the status object
		StoreManager.SetStoreStatus(def, status);
	}

	//called on a successfull purchase; handle store fx
	public void PurchaseSuccess()
	{
		//play purchase sound
		SharedUtils.PlaySound("1865");

		PlayPurchaseFX();

		var purchasableDef = (_info.def as PurchasableDef);

		Dbg.LogWarning("Purchased: " + purchasableDef.defName);


		if (AnalyticsManager.instance != null) {
			AnalyticsDef analyticsDef = AnalyticsChartData.GetDefWithDefID ("17466");
			string placementLevel = LevelManager.instance.currentLevelDef.defName;
			AnalyticsManager.instance.AJEvent(analyticsDef, purchasableDef.defName, placementLevel);
		}

	}
	//loading the spinner on or off
	private void Loading(bool inLoading) {
		buttonBuy.isEnabled = !inLoading;
		buttonSwapColor.isEnabled = !inLoading;
		buttonTryOn.isEnabled = !inLoading;
	}

	public void BtnClicked_isSocial()
	{
		WindowManager.QueuePopupOK(LocalizationChartData.GetString("17635"), LocalizationChartData.GetString("17636"));
	}
	
	// callback of On Click in Swap Color button
	public void BtnClicked_NextColor()
	{
		var purchasableDef = (_info.def as PurchasableDef);
		SharedUtils.ChangeColor (_spawnedItem, purchasableDef, _colorIndex, out _colorIndex, true);
	}
	

	public void BtnClicked_PrevColor()
	{
		var purchasableDef = (_info.def as PurchasableDef);
		SharedUtils.ChangeColor (_spawnedItem, purchasableDef, _colorIndex, out _colorIndex, false);
	}

	// The message handler
	void OnBuy(IMessage inMsg) {
		DictionaryMessage msg = (DictionaryMessage)inMsg;
		bool success = (bool)msg["success"];
		if (success) {
			PurchasableDef purchasableDef = (_info.def as PurchasableDef);
			int invId = (int)msg["invId"];
			ItemInfo tempInfo = UserInfo.Me.AddItemToInventory(purchasableDef, _colorIndex, invId);

			// A bought avatar accessory is worn at once: the new inventory item is added, and
			// whatever is on the same attach point is removed. An empty remove list means nothing
			// was attached there.
			if (purchasableDef is AvatarAccessoryDef && Avatar_Local.instance)
			{
				//USE AN ITEM
				//get both lists (the one to add and the one to remove)
				List<int> addItemDefList = new List<int>();
				List<int> removeItemDefList = new List<int>();
				//make the list to ADD
				var accessoryInfo = tempInfo as AvatarAccessoryInfo;
				var avaAccDef = accessoryInfo.def as AvatarAccessoryDef;
				addItemDefList.Add(accessoryInfo.invIndex);
				
				//make the list to REMOVE (if any)
				int removeItemDef = -1;
				var removeAccAttached = Avatar_Local.instance.actor.GetAttachedAccessoryOnAttachPoint(avaAccDef.attachPoint);
				if (removeAccAttached != null) {
					removeItemDef = removeAccAttached.info.invIndex;
				}
				
				//fire command
				if (removeItemDef != -1) {
					removeItemDefList.Add(removeItemDef);
					ClothingXtHandler.RequestUseItems(addItemDefList, removeItemDefList);
				} else {
					ClothingXtHandler.RequestUseItems(addItemDefList, removeItemDefList);
				}
			}


			PurchaseSuccess();

		} else {

			string title = LocalizationChartData.GetString("17396");
			string body = LocalizationChartData.GetString("2572");
			WindowManager.QueuePopupOK(title, body);

		}
	}

	//loading the spinner on or off
	private void Processing(bool inProcessing) {
		// While processing, the model is hidden and the spinner is shown; the two are always
		// opposite.
		SharedUtils.SetActive(_spawnedItem, !inProcessing);
		SharedUtils.SetActiveUI(groupProcessing, inProcessing);
	}

	private void DisableButtons() {
		buttonBuy.isEnabled = false;
		ToggleBoxColliders (false);
	}
	private void EnableButtons() {
		buttonBuy.isEnabled = true;
		ToggleBoxColliders (true);
	}

	// called before TweenInHUDAfterPurchaseSpin, otherwise the buy button is enabled, allowing multiple purchases when spamming the button
	public void EnableBuyButtonAndClose(){
		//so the correct FX plays in the HUD (clothes/den items)
		if (UI_Shop.instance == null) {
			if(_info.def is AvatarAccessoryDef)
			{
				UI_HUD.instance.PlayInventoryAddedClothing();
			} 
			else if(_info.def is DenAccessoryDef || _info.def is DenDef)
			{
				UI_HUD.instance.PlayInventoryAddedDenItem();
			}
		}
		EnableButtons();

		Invoke("Close", 0.6f);
	}

	private void Close() {
		SharedUtils.SetActiveUI(purchase.groupTrailFX, false);
		WindowManager.CloseWindow ("UI_Popup_StoreItem");
		textureSet.mainTexture = null;
	}


	private void ToggleBoxColliders(bool inValue) {
		if (disableCollidersAfterPurchase != null) {
			for(int i = 0; i < disableCollidersAfterPurchase.Length; i++) {
				if (disableCollidersAfterPurchase[i] != null) {
					disableCollidersAfterPurchase[i].enabled = inValue;
				}
			}
		}
	}

	private void ResetPurchaseTweens() {
		purchase.tweenPurchaseDuration = 0.3f;
		purchase.bgScale.localScale = SharedUtils.One;
		purchase.tweenPurchaseTransform.transform.localPosition = SharedUtils.Zero;
		purchase.tweenPurchaseTransform.transform.localScale = SharedUtils.One;
		// Sets the scrim back to black before each purchase.
		purchase.spriteScrim.color = SharedUtils.SetColor(0f, 0f, 0f, 136f);
		purchase.tweenPurchaseTransform.ResetToBeginning();
		purchase.tweenPurchaseTransform.enabled = false;
		SharedUtils.SetActiveUI(inputBlocker, true);

	}

	// called at the end of the spin, restores HUD (in case we came from shop), then destroys the item window
	public void TweenInHUDAfterPurchaseSpin() {
		if (UI_Shop.instance != null) {
			EnableButtons();
			Invoke("Close", 0.6f);
		} else {
			UI_HUD.instance.TweenIn();
			SharedUtils.SetActiveUI(purchase.groupTrailFX, true);
			EnableButtons();
			Invoke("EnableBuyButtonAndClose", 0.5f);
		}
	}

	// OK when clicking on set mark icon (green pop ups)
	public void BtnClicked_IsSet() {
		if (_info != null) {
			// Assumes the item is an AvatarAccessoryDef with a set, which the set icon shown by
			// SetData guarantees.
			var setDef = (_info.def as AvatarAccessoryDef);
			string setName = LocalizationChartData.GetString (setDef.BelongsToSetDef.localizedNameID);

			string body =  LocalizationChartData.Format("22023", setName);
			WindowManager.QueuePopupOK(body, LocalizationChartData.GetString("22026"));
		}
	}

	// OK when clicking on isInteractive icon (green pop ups)
	public void BtnClicked_IsInteractiveDenItem() {
		WindowManager.QueuePopupOK(LocalizationChartData.GetString("22024"), LocalizationChartData.GetString("22027"));
	}
}
