/*
 * Drives one day's button in the daily gift window. Setup classifies the day as today, future or
 * past from the gift def and the current date, reads whether the user has redeemed it, toggles the
 * matching groups and starts SpawnGifts. Uncollected days get a tinted wrapped-box model under
 * giftParent. Collected days load the actual reward (gem bag, avatar accessory or den accessory)
 * under modelParent and record _giftType for GiftName. Clicking today's unopened gift runs Open,
 * which redeems through GiftHandler and waits for the gift popup so that closing it closes the
 * window; clicking a collected gift opens the item viewer on the loaded model.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_DailyGift : ManagedBehaviour
{
	/// <summary>
	/// Setup toggles these groups from the day classification; groupOpen is switched on only during
	/// Open.
	/// </summary>
	public GameObject groupIsToday;
	public GameObject groupIsMissed;
	public GameObject groupIsPast;
	public GameObject groupIsCollected;
	public GameObject groupOpen;
	
	/// <summary>
	/// giftParent holds the wrapped-box model for uncollected days and is the root whose renderers
	/// SetGiftColor tints; modelParent holds the loaded reward for collected days.
	/// </summary>
	public Transform giftParent;
	public Transform modelParent;
	
	[System.Serializable]
	public class GiftInfo
	{
		public DailyGiftDef dailyGiftDef;
		/// <summary>
		/// modelIndex picks the prefab from the window's giftModels. dayNumber is compared with
		/// today's day of month and with launchDay, and it also indexes the window's bowColors and
		/// wrappingColors.
		/// </summary>
		public int modelIndex;
		public int dayNumber;
		public int launchDay;
	}
	
	private GiftInfo _giftInfo;
	private UI_Window_DailyGifts _dailyGiftWindow;
	private UI_SpinWithMouse _spinScript;
	
	public TweenTransform tweenFocusOnGift;
	
	public enum State
	{
		NONE,
		UNCOLLECTED,
		COLLECTED
	}
	/// <summary>
	/// Stays NONE for days before launchDay, because Setup returns before assigning it and before
	/// starting SpawnGifts.
	/// </summary>
	public State state = State.NONE;
	
	public enum GiftType
	{
		NONE,
		GEMS,
		AVATAR_ACCESSORY,
		DEN_ACCESSORY		
	}
	/// <summary>
	/// Set only while a collected gift's rewards are spawned, and it ends as the last reward type
	/// found. It stays NONE for uncollected gifts, so GiftName is null for them.
	/// </summary>
	private GiftType _giftType = GiftType.NONE;
	
	private bool _isToday = false;
	private bool _isFuture = false;
	private bool _isMissed = false;
	private bool _isPast = false;
	
	/// <summary>
	/// Set by BtnCLicked once Open starts, so further clicks cannot start Open again and Scale
	/// stops playing its tween.
	/// </summary>
	bool _isOpened = false;
	
	public GameObject groupLoading;
	
	/// <summary>
	/// Builds the name handed to the item viewer. For gems it is the count, a space and a localized
	/// string; for 50 gems that is "50 " followed by that string. For accessories it is the
	/// localized name of the def looked up by its ID.
	/// </summary>
	private string GiftName
	{
		get
		{
			switch (_giftType)
			{
			case GiftType.GEMS:
				return _giftInfo.dailyGiftDef.gems.ToString() + " " + LocalizationChartData.GetString("20462");
			case GiftType.AVATAR_ACCESSORY:
				AvatarAccessoryDef avatarDef = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(_giftInfo.dailyGiftDef.avatarAccessoryDefId);
				return LocalizationChartData.GetString(avatarDef.localizedNameID);
			case GiftType.DEN_ACCESSORY:
				DenAccessoryDef denDef = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(_giftInfo.dailyGiftDef.denAccessoryDefId);
				return LocalizationChartData.GetString(denDef.localizedNameID);
			}
			// Reached when _giftType is NONE.
			return null;
		}
	}
	
	/// <summary>
	/// Call once per button; it names the GameObject, sets state and starts spawning on the shared
	/// SYBEVAN runner, so the spawn keeps going even if this object is disabled.
	/// </summary>
	public void Setup(GiftInfo inGiftInfo, UI_Window_DailyGifts inDailyGiftWindow)
	{
		_giftInfo = inGiftInfo;
		_dailyGiftWindow = inDailyGiftWindow;
		// This name survives only for days before launchDay, which return early; the branches
		// below rename the object for every other day.
		name = _giftInfo.dayNumber.ToString();
		
		_spinScript = gameObject.GetComponent<UI_SpinWithMouse>();
		
		_isToday = inGiftInfo.dailyGiftDef.IsToday;
		// Future means a dayNumber beyond today's day of month, for example dayNumber 12 on the
		// 10th. Past is whatever is neither today nor future, so a dayNumber equal to the current
		// day whose def does not report IsToday counts as past.
		_isFuture = (_giftInfo.dayNumber > SharedUtils.GetDate().Day);
		_isPast = (!_isToday && !_isFuture);
		
		// True when the day comes before launchDay, for example dayNumber 3 with launchDay 5. Such
		// buttons keep state NONE, leave their groups untouched and spawn nothing.
		bool isAfterCurrentEvent = _giftInfo.dayNumber < _giftInfo.launchDay;
		
		// Before Launch, Do Nothing
		if (isAfterCurrentEvent)
		{
			return;
		}
				
		bool isRedeemed = UserInfo.Me.HasRedeemedDailyGift(_giftInfo.dailyGiftDef);
		
		if (isRedeemed)
		{
			state = State.COLLECTED;
		}
		else
		{
			state = State.UNCOLLECTED;
		}
		// Missed means a past day that was never redeemed; a redeemed past day counts as
		// collected, not missed.
		_isMissed = (state == State.UNCOLLECTED && _isPast);
		
		SharedUtils.SetActiveUI(groupIsMissed, _isMissed);
		SharedUtils.SetActiveUI(groupIsToday, _isToday);
		SharedUtils.SetActiveUI(groupIsPast, _isPast);
		SharedUtils.SetActiveUI(groupIsCollected, state == State.COLLECTED);
		
		// If Today, enable state
		if (_isToday)
		{
			name = "Today!";
			// Scale passes whether this target's x scale is exactly 1 to PlayTweenGroup, so this
			// enlargement changes that argument for today's button.
			_spinScript.target.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			UIUtils.PlayTweenGroup(gameObject, 66);
		}
		else if (_isFuture)
		{
			name = "Future";
		}
		else
		{
			name = SharedUtils.FormatNumber(_giftInfo.dayNumber);
		}
		
		if (_isMissed)
		{
			TweenRotation rotation = groupIsMissed.GetComponentInChildren<TweenRotation>();
			if (rotation)
			{
				// Random delay of up to half a second, so the rotations of several missed buttons
				// do not start in step.
				rotation.delay = Random.Range(0f, 0.5f);
				rotation.Play();
			}
						
			name = "MISSED";
			if (_spinScript)
			{
				_spinScript.enabled = false;
			}
		}
		
		SYBEVAN.instance.StartCoroutine(SpawnGifts());
	}
	
	IEnumerator SpawnGifts()
	{
		// An uncollected day instantiates the wrapped-box prefab and tints it. Otherwise the day
		// is treated as collected and each reward the def names is loaded in turn, each load
		// finishing before the next starts.
		if (state == State.UNCOLLECTED)
		{
			GameObject giftObject = (GameObject)Instantiate(_dailyGiftWindow.giftModels[_giftInfo.modelIndex]);
			
			if (_isToday)
			{
				// Moves the button itself, not the gift, by -400 on local z.
				Vector3 todayPositionOffset = new Vector3(0, 0, -400);
				gameObject.transform.localPosition = gameObject.transform.localPosition + todayPositionOffset;
			}
			
			giftObject.transform.parent = giftParent;
			giftObject.transform.localPosition = SharedUtils.Zero;
			giftObject.transform.localRotation = SharedUtils.Identity;
			giftObject.transform.localScale = SharedUtils.One;
			UILabel label = giftObject.GetComponentInChildren<UILabel>();
			if (label)
			{
				// The label shows the day number and is greyed out for a missed day.
				label.text = SharedUtils.FormatNumber(_giftInfo.dayNumber);
				if (_isMissed)
				{
					label.color = Color.gray;
				}
			}
			
			// Called only after the gift is parented, because it collects the renderers found
			// under giftParent.
			SetGiftColor();
		}
		else //COLLECTED
		{
			int gems = 0;
			
			// A def can name gems and accessories together; each present reward loads into
			// modelParent one after another.
			if (_giftInfo.dailyGiftDef.gems > 0)
			{
				_giftType = GiftType.GEMS;
				gems = _giftInfo.dailyGiftDef.gems;
				CurrencyDef gembag = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19607");
				yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(modelParent.gameObject, null, null, gembag));
				modelParent.localEulerAngles = SharedUtils.Zero;
				// Fixed placement for the gem bag model; spinning is turned off for it.
				modelParent.localPosition = new Vector3(0, -7.98f, 0);
				modelParent.localScale = new Vector3(0.8f, 0.8f, 0.8f);
								
				_spinScript.enabled = false;
			}
			
			// Both null and "-1" mean the def has no accessory of this kind.
			if (_giftInfo.dailyGiftDef.avatarAccessoryDefId != null && _giftInfo.dailyGiftDef.avatarAccessoryDefId != "-1")
			{
				_giftType = GiftType.AVATAR_ACCESSORY;
				yield return SYBEVAN.instance.StartCoroutine(SpawnAvatarAccessory(_giftInfo.dailyGiftDef.avatarAccessoryDefId));
			}
			
			if (_giftInfo.dailyGiftDef.denAccessoryDefId != null && _giftInfo.dailyGiftDef.denAccessoryDefId != "-1")
			{
				_giftType = GiftType.DEN_ACCESSORY;
				yield return SYBEVAN.instance.StartCoroutine(SpawnDenAccessory(_giftInfo.dailyGiftDef.denAccessoryDefId));
			}
		}
	}
	
	private IEnumerator SpawnAvatarAccessory(string inDefID)
	{
		GameObject giftSpawned = null;
		// The loader hands back the asset through the callback; the loop then yields one frame at
		// a time until the callback has stored a non-null asset.
		yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetAvatarAccessoryModel(inDefID, delegate(GameObject loadedAsset){ giftSpawned = loadedAsset; }));
		while (giftSpawned == null)
		{
			yield return null;
		}
		AvatarAccessoryDef avAccDef = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(inDefID);
		// Without a def there are no placement or colour values, so the loaded asset is not
		// instanced.
		if (avAccDef == null)
		{
			yield break;
		}
		
		giftSpawned = SharedUtils.Instance(giftSpawned) as GameObject;
		SetupGift(giftSpawned, avAccDef.uiScale, avAccDef.uiPosition, avAccDef.uiRotation);
		
		// Apply color from chart
		TransExtensions.SplitAllMaterials(giftSpawned.transform);
		// Applies only the first colour set in colorDefIDs, passing its first four entries.
		SharedUtils.ChangeColor(giftSpawned, avAccDef.colorDefIDs[0][0], avAccDef.colorDefIDs[0][1], avAccDef.colorDefIDs[0][2], avAccDef.colorDefIDs[0][3]);
	}

	/// <summary>
	/// Follows the same steps as SpawnAvatarAccessory, using the den accessory chart.
	/// </summary>
	private IEnumerator SpawnDenAccessory(string inDefID)
	{
		GameObject giftSpawned = null;
		yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetDenAccessoryModel(inDefID, delegate(GameObject loadedAsset){ giftSpawned = loadedAsset; }));
		while (giftSpawned == null)
		{
			yield return null;
		}
		DenAccessoryDef denAccDef = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(inDefID);
		giftSpawned = SharedUtils.Instance(giftSpawned) as GameObject;
		SetupGift(giftSpawned, denAccDef.uiScale, denAccDef.uiPosition, denAccDef.uiRotation);
		
		// Apply color from chart
		TransExtensions.SplitAllMaterials(giftSpawned.transform);
		SharedUtils.ChangeColor(giftSpawned, denAccDef.colorDefIDs[0][0], denAccDef.colorDefIDs[0][1], denAccDef.colorDefIDs[0][2], denAccDef.colorDefIDs[0][3]);
	}
	
	/// <summary>
	/// Parents a loaded reward under modelParent with the def's UI position and rotation and a
	/// uniform scale; for example, inScale 0.5 gives (0.5, 0.5, 0.5). The layer is applied to the
	/// whole hierarchy so it matches modelParent's.
	/// </summary>
	private void SetupGift(GameObject inGameObject, float inScale, Vector3 inPosition, Vector3 inRotation)
	{
		inGameObject.transform.parent = modelParent;
		inGameObject.transform.localPosition = inPosition;
		inGameObject.transform.localEulerAngles = inRotation;
		inGameObject.transform.localScale = SharedUtils.One*inScale;
		
		SharedUtils.SetLayerRecursively(inGameObject, modelParent.gameObject.layer);
	}
	
	/// <summary>
	/// Plays tween group 25 only for gifts that are neither missed nor opened. The third argument
	/// is whether the spin target's x scale is exactly 1.
	/// </summary>
	public void Scale()
	{
		if (!_isMissed && !_isOpened)
		{
			UIUtils.PlayTweenGroup(gameObject, 25, _spinScript.target.localScale.x == 1);
		}
	}
	
	/// <summary>
	/// The click sound plays except on missed days. Today's unopened, uncollected gift starts Open,
	/// and _isOpened makes that branch run once. A collected gift shows the loading group and opens
	/// the item viewer. Future, missed, pre-launch and already opened buttons do nothing more.
	/// </summary>
	public void BtnCLicked()
	{
		if (!_isMissed)
		{
			AudioManager.instance.PlaySound("1979");
		}
		
		if (_isToday && !_isOpened && state == State.UNCOLLECTED)
		{				
			SYBEVAN.instance.StartCoroutine(Open());
			
			_isOpened = true;
		}
		else if (state == State.COLLECTED)
		{
			Loading(true);
		
			WindowManager.OpenWindow("UI_Popup_ItemViewer", OnItemViewerDownloaded);
		}
	}
	
	/// <summary>
	/// OpenWindow callback: hides the loading group and gives the viewer the spin target's object,
	/// GiftName and whether the gift is something other than gems.
	/// </summary>
	void OnItemViewerDownloaded(FENSANOR.NGUI.UIWindow inWindow)
	{
		Loading(false);
		UI_Popup_ItemViewer window = inWindow as UI_Popup_ItemViewer;
		if (window != null)
		{
			window.Setup(_spinScript.target.gameObject, GiftName, _giftType != GiftType.GEMS);
		}
	}
	
	/// <summary>
	/// Plays a sound, stops tween group 66, freezes spinning and moves the gift to the centre.
	/// After one second it shows groupOpen and plays tween group 80. After another second it
	/// redeems the gift and starts watching for the gift popup.
	/// </summary>
	private IEnumerator Open()
	{
		AudioManager.instance.PlaySound("28102");
		UIUtils.StopTweenGroup(gameObject, 66);
		
		if (_spinScript)
		{
			_spinScript.enabled = false;
		}
				
		ScaleAndCenter();
		
		yield return new WaitForSeconds(1.0f);
				
		SharedUtils.SetActiveUI(groupOpen, true);
		UIUtils.PlayTweenGroup(gameObject, 80);
		
		yield return new WaitForSeconds(1.0f);
		
		// Redemption happens only after both waits; the daily gift window is closed later by
		// OnGiftPopupClosed, not here.
		GiftHandler.RedeemDailyGift();
		SYBEVAN.instance.StartCoroutine(WaitForGiftPopup());		
	}
	
	/// <summary>
	/// Polls WindowManager once per frame for up to ten seconds. If no gift popup appears in that
	/// time, it stops without adding the close listener.
	/// </summary>
	private IEnumerator WaitForGiftPopup()
	{
		UI_Popup_Gift giftPopup = null;
		float startTime = Time.time;
		do
		{
			if (Time.time - startTime > 10f)
			{
				yield break;
			}
			yield return null;
			giftPopup = WindowManager.GetWindow("UI_Popup_Gift") as UI_Popup_Gift;
		} while (giftPopup == null);
		
		giftPopup.OnCloseEvent.AddListener(OnGiftPopupClosed);
	}
	
	void OnGiftPopupClosed(FENSANOR.NGUI.UIWindow inWindow)
	{
		// Removes itself first so it runs once per popup, then closes the daily gift window.
		inWindow.OnCloseEvent.RemoveListener(OnGiftPopupClosed);
		_dailyGiftWindow.Close(true, false);
	}
	
	void ViewItem()
	{
		WindowManager.OpenWindow("UI_Popup_StoreItem", null);
		StartCoroutine(OpenShopItem());
	}
	
	private IEnumerator OpenShopItem()
	{
		while (UI_Popup_StoreItem.instance == null)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Sets three shader colours on the material of every renderer under giftParent. A normal day
	/// gets the window's bow and wrapping colours indexed by dayNumber plus a fixed (244,244,210)
	/// colour; a missed day gets two window greys and white. Renderer.material returns a
	/// per-renderer instance, so the tint does not touch the shared material.
	/// </summary>
	private void SetGiftColor()
	{
		Renderer[] renderers = giftParent.GetComponentsInChildren<Renderer>();
		
		for (int i = 0; i < renderers.Length; ++i)
		{
			Material mat = renderers[i].material;
			Color colorR = new Color();
			Color colorG = new Color();
			Color colorB = new Color();
			
			if (!_isMissed)
			{
				colorR = _dailyGiftWindow.bowColors[_giftInfo.dayNumber];
				colorG = _dailyGiftWindow.wrappingColors[_giftInfo.dayNumber];
				colorB = SharedUtils.SetColor(244,244,210);
			}
			else
			{
				colorR = _dailyGiftWindow.grey1;
				colorG = _dailyGiftWindow.grey2;
				colorB = Color.white;
			}
			
			if (mat)
			{
				mat.SetColor("_RedColor", colorR);
				mat.SetColor("_GreenColor", colorG);
				mat.SetColor("_BlueColor", colorB);	
			}
			else
			{
				Dbg.LogError("No Materal Found on Gift Object");
			}
		}
	}
	
	/// <summary>
	/// Tweens the button from its own transform to the window's centre transform and plays tween
	/// group 81 on the window.
	/// </summary>
	public void ScaleAndCenter()
	{
		// Turn off 'Today!' label so the TweenPosition doesn't mess it up.
		SharedUtils.SetActiveUI(groupIsToday, false);
		
		tweenFocusOnGift.from = gameObject.transform;
		tweenFocusOnGift.to = _dailyGiftWindow.transformCenter;
		tweenFocusOnGift.Play(true);
		
		UIUtils.PlayTweenGroup(_dailyGiftWindow.gameObject, 81);
	}
	
	private void Loading(bool inValue)
	{
		SharedUtils.SetActiveUI(groupLoading, inValue);
	}
}
