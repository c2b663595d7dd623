/*
 * Shows gifts one at a time from a static queue shared by every instance. Open and GiveGems
 * enqueue a gift and queue the popup, and OnOpen dequeues one for Setup. Setup clears earlier
 * spawns, picks a theme, chooses the recycle or OK buttons and starts SpawnItem, which previews an
 * avatar, ebook, currency image or coloured model. Redeeming when inventory is full offers the
 * recycle window, and its close retries the redeem. A separate theme component recolours popup
 * parts from named inspector themes.
 */
using FENSANOR.NGUI;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;




public class UI_Popup_Gift : UIWindow
{
    public GameObject groupWindowVisible;
	public UILabel fromLabel;

	[Header("Theme Grouping")]
	public GameObject themeGroupNormal;
	public GameObject themeGroupMemberDailyReward;

	[Header("Item Info")]
	public Transform itemParent = null;
	public Transform itemParentAvatar = null;
	public Transform itemParentEBook = null;
	public UILabel labelItemName = null;
	public UITexture textureItem;
	public UI_SpinWithMouse spin = null;

	/// <summary>
	/// Static, so queued gifts outlive any single window. Each OnOpen removes exactly one entry.
	/// </summary>
	static Queue<GiftInfo> _giftQueue = new Queue<GiftInfo>();
	/// <summary>
	/// Captured once in MAwake so Setup can undo rotation left over from spinning the previous
	/// gift.
	/// </summary>
	private Quaternion _initialRotation;


	public GameObject groupYesNo;
	public GameObject groupOK;
	public GameObject groupLoading;
	private GiftInfo _gift;
	private PurchasableDef _giftDef;

	/// <summary>
	/// Consumed in OnClose, and only when no gifts remain queued.
	/// </summary>
	static public AvatarInfo avInfo { get; set; }

	static public bool IsGiftQueued { get { return _giftQueue.Count > 0; } }

	public override void MAwake()
	{
		base.MAwake();
		_initialRotation = itemParent.localRotation;
	}

	private void Setup(GiftInfo inGift)
	{
		// Clear previous items from spawn conteiners
		for (int i = 0; i < itemParent.childCount; ++i)
			Destroy(itemParent.GetChild(i).gameObject);
		// Unity's Destroy takes effect at the end of the frame, so childCount and child indices
		// stay stable while these loops run.
		for (int i = 0; i < itemParentAvatar.childCount; ++i)
			Destroy(itemParentAvatar.GetChild(i).gameObject);
		for (int i = 0; i < itemParentEBook.childCount; ++i)
			Destroy(itemParentEBook.GetChild(i).gameObject);
		textureItem.mainTexture = null;

		// setup client-specified theme from current gift
		SetThemeFromGift(inGift);

		// The currency branch of SpawnItem disables spin, so every new gift restores the rotation
		// and re-enables it.
		itemParent.localRotation = _initialRotation;
		spin.enabled = true;

		_gift = inGift;
		// This is null when the gift's itemDef is not a PurchasableDef, for example a currency
		// gift.
		_giftDef = inGift.itemDef as PurchasableDef;

		if (fromLabel)
		{
			fromLabel.text = LocalizationChartData.GetString("20361");
		}

		// The Yes/No group appears only for an unredeemed, recyclable purchasable gift; otherwise
		// OK is shown. A currency gift has a null def and gets OK.
		bool showRecycleBtn = !_gift.isRedeemed && _giftDef != null && _giftDef.canRecycle;
		SharedUtils.SetActiveUI(groupYesNo, showRecycleBtn);
		SharedUtils.SetActiveUI(groupOK, !showRecycleBtn);

		// A non-currency gift without a purchasable def has nothing to preview, so the popup
		// closes without spawning.
		if (_giftDef == null && _gift.itemInvType != InventoryType.Currency)
		{
			NextGiftOrClose();
			return;
		}

		StartCoroutine(SpawnItem());
	}

	private void SetThemeFromGift(GiftInfo inGift)
	{
		GameObject activeTheme = themeGroupNormal;
		// Only MemberDailyGems selects the daily-reward theme. Every other source keeps the normal
		// theme.
		switch (inGift.fromType)
		{
			case GiftFromType.MemberDailyGems:
				activeTheme = themeGroupMemberDailyReward;
				break;
		}

		// flip the active theme on and off
		SharedUtils.SetActiveUI(themeGroupNormal, activeTheme == themeGroupNormal);
		SharedUtils.SetActiveUI(themeGroupMemberDailyReward, activeTheme == themeGroupMemberDailyReward);
	}

	protected override void OnClose()
	{
		base.OnClose();

		// Because this waits for an empty queue, the avatar switch happens after the last queued
		// gift. Clearing avInfo makes it happen once.
		if (avInfo != null && _giftQueue.Count == 0)
		{
			// switch avatar
			AvatarXtHandler.RequestSwitchAvatar(avInfo.id);
			avInfo = null;
		}
	}

	public override void MUpdate()
	{
		base.MUpdate();
	}

	/// <summary>
	/// This only closes the window. Another gift is shown only when OnOpen runs again and dequeues
	/// it.
	/// </summary>
	private void NextGiftOrClose()
	{
		Close();
	}

	private void ToggleVisible(bool inIsVisible)
	{
		SharedUtils.SetActiveUI(groupWindowVisible, inIsVisible);
	}

	public void OnRedeemButton()
	{
		// A gift that fits is redeemed with true. Otherwise a Yes/No prompt offers recycling, and
		// its answer goes to OnRecyclePromptClosed.
		if (UserInfo.Me.CanFitInInventory(_giftDef))
		{
			GiftHandler.RedeemGift(_gift.id, true);
			NextGiftOrClose();
		}
		else
		{
			// prompt about being full
			string itemName = LocalizationChartData.GetString(_giftDef.localizedNameID);
			string title = LocalizationChartData.GetString("18774");
			string message = LocalizationChartData.GetString("18773");
			// The localized message receives the item name as {0}.
			message = string.Format(message, itemName);

			string yesText = LocalizationChartData.GetString("17539");
			string noText = LocalizationChartData.GetString("2561");

			WindowManager.ShowPopupNowYesNo(message, title, OnRecyclePromptClosed, yesText, noText);
		}
	}

	public void OnCancelButton()
	{
		// This passes false, the opposite of OnRedeemButton and BtnClicked_OK.
		GiftHandler.RedeemGift(_gift.id, false);
		NextGiftOrClose();
	}

	private void OnRecyclePromptClosed(string button)
	{
		Dbg.LogWarning("UI_Popup_Gift.OnRecyclePromptClosed: " + button);
		// Only "btn_yes" opens recycling. Any other answer declines the gift through
		// OnCancelButton.
		if (button == "btn_yes")
		{
			// open the recycling window
			SYBEVAN.instance.StartCoroutine(OpenRecycleWindow());
		}
		else
		{
			// otherwise, get the next gift
			OnCancelButton();
		}
	}

	private void OnRecycleWindowClosed(UIWindow window)
	{
		ToggleVisible(true);
		// The handler removes itself because the recycle window is reused and gets a new listener
		// each time. The redeem retry then either succeeds or prompts again.
		window.OnCloseEvent.RemoveListener(OnRecycleWindowClosed);
		OnRedeemButton();
	}

	protected override void OnOpen()
	{
		base.OnOpen();

		// The loading group stays on until SpawnItem reaches its end. The early-close paths in
		// Setup never turn it off.
		SharedUtils.SetActiveUI(groupLoading, true);
		if (_giftQueue.Count > 0)
		{
			Setup(_giftQueue.Dequeue());
		}
		else
		{
			// An open with an empty queue closes at once.
			Close();
		}
	}

	static public void Open(int inGiftId)
	{
		GiftInfo giftInfo;
		// A gift id missing from the user's gifts does nothing.
		if (UserInfo.Me.gifts.TryGetValue(inGiftId, out giftInfo))
		{
			Open(giftInfo);
		}
	}

	static public void Open(GiftInfo inGift)
	{
		_giftQueue.Enqueue(inGift);
		WindowManager.QueuePopup("UI_Popup_Gift");
	}

	static public void GiveGems(int inAmount, GiftFromType inFrom = GiftFromType.Minigame)
	{
		// A locally created currency gift goes through the same queue and popup as server gifts.
		CurrencyGiftInfo giftInfo = CurrencyGiftInfo.CreateLocal(inAmount, inFrom);

		_giftQueue.Enqueue(giftInfo);
		WindowManager.QueuePopup("UI_Popup_Gift");
	}

	private IEnumerator OpenRecycleWindow()
	{
		// An existing recycle window is reopened if it is closed. Otherwise the bundled window is
		// loaded and the callback assigns it.
		var window = WindowManager.GetWindow("UI_Window_RecycleItem") as UI_Window_RecycleItem;
		if (window == null)
		{
			yield return SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_RecycleItem", (loadedWindow) =>
			{
				window = loadedWindow as UI_Window_RecycleItem;
			}));
		}
		else if (!window.IsOpen)
		{
			window.Open();
		}

		// Unity's bool check is false when the window failed to load or was destroyed. In that
		// case this popup stays visible.
		if (window)
		{
			ToggleVisible(false);

			// set recycling option based on gift InventoryType
			UI_Window_RecycleItem.ERecycleType recycleType = UI_Window_RecycleItem.ERecycleType.NONE;
			if(_gift.itemInvType == InventoryType.AvatarAccessory)
			{
				recycleType = UI_Window_RecycleItem.ERecycleType.AVATAR_ACC;
			}
			else if(_gift.itemInvType == InventoryType.DenAccessory)
			{
				recycleType = UI_Window_RecycleItem.ERecycleType.DEN_ACC;
			}
			else if(_gift.itemInvType == InventoryType.DenRoom)
			{
				recycleType = UI_Window_RecycleItem.ERecycleType.DEN;
			}
			else if(_gift.itemInvType == InventoryType.Avatar)
			{
				recycleType = UI_Window_RecycleItem.ERecycleType.AVATAR;
			}
			window.Setup(recycleType);

			// This pairs with the RemoveListener in OnRecycleWindowClosed, so each recycle trip
			// has one listener.
			window.OnCloseEvent.AddListener(OnRecycleWindowClosed);
		}

		yield break;
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();
		textureItem.mainTexture = null;
	}


	private IEnumerator SpawnItem()
	{
		Dbg.Log("popup item won type: " + _gift.itemInvType);
		if (_giftDef != null)
		{
			Dbg.Log(" - item: " + _giftDef.defName);

			labelItemName.text = LocalizationChartData.GetString(_giftDef.localizedNameID);
		}

		if (_gift.itemInvType == InventoryType.Avatar)
		{
			// This local avInfo only describes the preview and is separate from the static avInfo
			// property.
			AvatarInfo avInfo = AvatarInfo.CreateDefault(_gift.itemDefId);
			AvatarBase spawnedAvatar = null;
			yield return SYBEVAN.instance.StartCoroutine(SharedUtils.SpawnAvatar(avInfo, itemParentAvatar, true, true, (avatarBase) => { spawnedAvatar = avatarBase; }));
			if (spin != null)
			{
				spin.target = spawnedAvatar.transform;
			}
		}
		else if (_gift.itemInvType == InventoryType.EBook)
		{
			// load bundled EBook asset
			string path = _giftDef.bundleID;
			GameObject asset = null;
			yield return StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<GameObject>(path, (loadedAsset) =>
			{
				asset = loadedAsset;
			}));

			// spawn asset
			GameObject ebookClone = SharedUtils.Instance(asset) as GameObject;
			ebookClone.transform.parent = itemParentEBook;
			ebookClone.transform.localPosition = SharedUtils.Zero;
			ebookClone.transform.localRotation = SharedUtils.Identity;
			ebookClone.transform.localScale = SharedUtils.One;
			SharedUtils.SetLayerRecursively(ebookClone, this.gameObject.layer);
		}
		else if (_gift.itemInvType == InventoryType.Currency)
		{
			CurrencyGiftInfo currencyGift = _gift as CurrencyGiftInfo;

			// display appropriate message in main name label
			labelItemName.text = SharedUtils.FormatNumber(currencyGift.amount) + " " +
				(currencyGift.amount == 1 ? LocalizationChartData.GetString("20464") : LocalizationChartData.GetString("20462"));
			
			// select currency from bank prefab based on whether we get a small amount, medium amount, large amount, or burst shower
			CurrencyDef currencyDef = null;
			// Tiers are (0, "19009"], then up to "19011", then up to "19010", and everything else,
			// including amount <= 0. With globals of 10, 50 and 100, an amount of 30 picks
			// "19605". Globals missing at 0 send every amount to "19607".
			if (currencyGift.amount > 0 && currencyGift.amount <= GlobalChartData.GetIntWithDefID("19009", 0))
			{
				currencyDef = CurrencyChartData.GetDefWithDefID("19608", true);
			}
			else if (currencyGift.amount > GlobalChartData.GetIntWithDefID("19009", 0) && currencyGift.amount <= GlobalChartData.GetIntWithDefID("19011", 0))
			{
				currencyDef = CurrencyChartData.GetDefWithDefID("19605", true);
			}
			else if (currencyGift.amount > GlobalChartData.GetIntWithDefID("19011", 0) && currencyGift.amount <= GlobalChartData.GetIntWithDefID("19010", 0))
			{
				currencyDef = CurrencyChartData.GetDefWithDefID("19609", true);
			}
			else
			{
				currencyDef = CurrencyChartData.GetDefWithDefID("19607", true);
			}
			
			// set currency image in UI and hold on for now
			spin.enabled = false;
			yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(itemParent.gameObject, textureItem.GetComponent<UIWidget>(), textureItem, currencyDef, "-1", "-1", "-1", "-1", true, true, false, null));
		}
		else if (_giftDef != null)
		{
			// "-1" is passed for all four colours unless an accessory def provides them.
			string color4DefID = "-1";
			string color3DefID = "-1";
			string color2DefID = "-1";
			string color1DefID = "-1";
			if (_gift.itemInvType == InventoryType.AvatarAccessory)
			{
				var avAccDef = _giftDef as AvatarAccessoryDef;
				if (avAccDef != null)
				{
					// Takes the four entries of the first colour set, so colorDefIDs[0] must hold
					// at least four.
					color1DefID = avAccDef.colorDefIDs[0][0];
					color2DefID = avAccDef.colorDefIDs[0][1];
					color3DefID = avAccDef.colorDefIDs[0][2];
					color4DefID = avAccDef.colorDefIDs[0][3];
				}
			}
			else if (_gift.itemInvType == InventoryType.DenAccessory)
			{
				var denAccDef = _giftDef as DenAccessoryDef;
				if (denAccDef != null)
				{
					color1DefID = denAccDef.colorDefIDs[0][0];
					color2DefID = denAccDef.colorDefIDs[0][1];
					color3DefID = denAccDef.colorDefIDs[0][2];
					color4DefID = denAccDef.colorDefIDs[0][3];
				}
			}

			// spawn the prefab
			yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(itemParent.gameObject, textureItem.GetComponent<UIWidget>(), textureItem, _giftDef, color1DefID,
				color2DefID, color3DefID, color4DefID, true, false, true, null));

			// change colors
			GameObject go = null;
			// With more than one child under itemParent, the first child becomes the spin target
			// and is recoloured. Otherwise itemParent itself is used.
			if (itemParent.childCount > 1) go = itemParent.GetChild(0).gameObject;
			else go = itemParent.gameObject;

			if (go)
			{
				go.layer = itemParent.transform.gameObject.layer;
				if (spin != null)
				{
					spin.target = go.transform;
				}
				int matSlot;

				// The material slot written to matSlot is not used afterwards.
				SharedUtils.ChangeColor(go, _giftDef, 1, out matSlot, false);
			}
			else
			{
				Dbg.LogError("prefab IS NULL, COULD NOT SPAWN");
			}
		}

		// Reached by every branch, including gifts matching none of them, so loading always ends
		// here.
		SharedUtils.SetActiveUI(groupLoading, false);

		yield break;
	}


	public void BtnClicked_OK()
	{
		// A null gift is logged but the popup still closes.
		if (_gift == null)
		{
			Dbg.LogError("_gift is NULL!");
		}
		else if (_gift.id >= 0)
		{
			GiftHandler.RedeemGift(_gift.id, true);
		}
		NextGiftOrClose();
	}

	//recycle gift
	public void BtnClicked_Recycle()
	{
		int recycleValue = _giftDef.storeRecycleValue;
		string itemName = LocalizationChartData.GetString(_giftDef.localizedNameID);

		string sayCurr = SharedUtils.FormatNumber(recycleValue);
		// The singular key is chosen for values up to 1 and the plural above, so 1 gives "20464"
		// and 5 gives "20462".
		string keyCurr = (recycleValue > 1) ? "20462" : "20464";
		string strCurr = LocalizationChartData.GetString(keyCurr);

		// The item name, formatted value and currency word fill the "2695" format in that order.
		string message = LocalizationChartData.Format("2695", itemName, sayCurr, strCurr);
		WindowManager.ShowPopupNowYesNo(message, LocalizationChartData.GetString("17539"), (button) =>
		{
			// Confirming calls OnCancelButton, which calls RedeemGift with false and then closes.
			if (button == "btn_yes")
				OnCancelButton();
		});
	}
}

/// <summary>
/// Recolours popup parts from a theme chosen by name out of the inspector array.
/// </summary>
public class UI_Popup_Gift_ThemeChanger : MonoBehaviour
{
	[Serializable]
	public class PopupGiftTheme
	{
		public string name;
		public Color mainBackgroundColor;
		public Color itemBackgroundColor;
		public Color itemBurstBackgroundColor;
		public Color mainTextBgColor;
		public Color itemTextBgColor;
		public Color buttonInlayColor;
		public Color mainTextColor;
		public bool mainTextUsesGradient;
		public Color itemTextColor;
		public bool itemTextUsesGradient;
	}

	[Space(10)]
	public UISprite mainBackground;
	public UITexture itemBackground;
	public UITexture itemBurstBackground;
	public UISprite mainTextBackground;
	public UISprite itemTextBackground;
	public UILabel mainTextLabel;
	public UILabel itemTextLabel;
	public UISprite[] buttonInlays;

	public PopupGiftTheme[] themes;
	/// <summary>
	/// Captured lazily from the widgets' current colours on the first SetTheme(string) call.
	/// </summary>
	private PopupGiftTheme _defaultTheme;

	private void SetupDefaultTheme()
	{
		_defaultTheme = new PopupGiftTheme();
		_defaultTheme.name = "Default";
		if (mainBackground)
			_defaultTheme.mainBackgroundColor = mainBackground.color;
		if (itemBackground)
			_defaultTheme.itemBackgroundColor = itemBackground.color;
		if (itemBurstBackground)
			_defaultTheme.itemBurstBackgroundColor = itemBurstBackground.color;
		if (mainTextBackground)
			_defaultTheme.mainTextBgColor = mainTextBackground.color;
		if (itemTextBackground)
			_defaultTheme.itemTextBgColor = itemTextBackground.color;
		// The default inlay colour comes from the first inlay only, and it is applied to all of
		// them.
		if (buttonInlays != null && buttonInlays.Length > 0)
			_defaultTheme.buttonInlayColor = buttonInlays[0].color;
		if (mainTextLabel)
		{
			_defaultTheme.mainTextColor = mainTextLabel.color;
			_defaultTheme.mainTextUsesGradient = mainTextLabel.applyGradient;
		}
		if (itemTextLabel)
		{
			_defaultTheme.itemTextColor = itemTextLabel.color;
			_defaultTheme.itemTextUsesGradient = itemTextLabel.applyGradient;
		}
	}

	/// <summary>
	/// Before any SetTheme(string) call this passes null, which the private overload ignores.
	/// </summary>
	public void SetDefaultTheme()
	{
		SetTheme(_defaultTheme);
	}

	public void SetTheme(string themeName)
	{
		if (_defaultTheme == null)
		{
			SetupDefaultTheme();
		}

		PopupGiftTheme themeToUse = null;
		// The first theme whose name matches wins; string.Compare is case-sensitive here.
		for (int i = 0; i < themes.Length; ++i)
		{
			if (string.Compare(themes[i].name, themeName) == 0)
			{
				themeToUse = themes[i];
				break;
			}
		}

		// An unknown name logs an error and falls back to the captured default colours.
		if (themeToUse == null)
		{
			Dbg.LogError("Could not find theme: " + themeName + ".  Using default theme");
			themeToUse = _defaultTheme;
		}
		SetTheme(themeToUse);
	}

	private void SetTheme(PopupGiftTheme theme)
	{
		// Each widget is updated only if assigned, so themes work on partial layouts.
		if (theme != null)
		{
			if (mainBackground)
				mainBackground.color = theme.mainBackgroundColor;
			if (itemBackground)
				itemBackground.color = theme.itemBackgroundColor;
			if (itemBurstBackground)
				itemBurstBackground.color = theme.itemBurstBackgroundColor;
			if (mainTextBackground)
				mainTextBackground.color = theme.mainTextBgColor;
			if (itemTextBackground)
				itemTextBackground.color = theme.itemTextBgColor;
			if (buttonInlays != null)
			{
				for (int i = 0; i < buttonInlays.Length; ++i)
				{
					if (buttonInlays[i])
						buttonInlays[i].color = theme.buttonInlayColor;
				}
			}

			if (mainTextLabel)
			{
				mainTextLabel.color = theme.mainTextColor;
				mainTextLabel.applyGradient = theme.mainTextUsesGradient;
			}
			if (itemTextLabel)
			{
				itemTextLabel.color = theme.itemTextColor;
				itemTextLabel.applyGradient = theme.itemTextUsesGradient;
			}
		}
	}
}
