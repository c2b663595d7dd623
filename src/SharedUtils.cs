/*
 * Static helpers the rest of the game calls directly, many as extension methods on GameObject or
 * Object. Several start coroutines on SYBEVAN.instance and load through BundleManager, handing
 * results to callbacks. These finish after the call returns and skip their work when the target
 * widget or parent is gone by then. The colour helpers turn ColorDef ids, where "-1", "0" and
 * empty mean none, into shader colours. The model helpers build a bundle path from the def's kind,
 * spawn the prefab under a parent, then pose, colour and layer it. CoreReset and
 * InternetConnectionTest restart the game through whichever core is up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The game's shared helpers: constants, object and UI helpers (several as GameObject extension
/// methods), numbers, dates, colours, files, the core reset and the item/avatar model helpers.
/// </summary>
public static class SharedUtils
{
	/// <summary>
	/// LoadImage maps LQ to QualityLevel.Low and HQ to QualityLevel.High.
	/// </summary>
	public enum EImageQuality { LQ, HQ }

	/// <summary>
	/// Selects the held/limit pair in GetInventoryCountString, where DEN_ACC is the default branch.
	/// </summary>
	public enum EInventoryType { AVATAR, AVATAR_ACC, DEN, DEN_ACC }

	/// <summary>
	/// Cached values the placement helpers below assign.
	/// </summary>
	public static readonly Vector3 Zero = Vector3.zero;
	public static readonly Vector3 One = Vector3.one;
	public static readonly Quaternion Identity = Quaternion.identity;

	public const int UserNameLengthMin = 3;
	public const int UserNameLengthMax = 20;
	public const int PasswordLengthMin = 6;
	public const int PasswordLengthMax = 20;
	public const int DenAccessoriesRoomMax = 100;

	private const string AppUpdateURL = "https://store.example/app-update";
	/// <summary>
	/// Actor def id that SpawnAvatar passes to AvatarManager.CreateAvatarAndWait.
	/// </summary>
	private const string UIAvatarActorDefID = "22087";
	/// <summary>
	/// Seconds between the checks of InternetConnectionTest.
	/// </summary>
	private const float InternetTestInterval = 10f;

	/// <summary>
	/// Base folder for Save, Load and Delete.
	/// </summary>
	public static string persistentDataPath { get { return Application.persistentDataPath; } }

	//=== Core ===============================================================

	/// <summary>Restarts at the splash scene, which then shows inError (if not NONE).</summary>
	public static void CoreReset(SplashError inError = SplashError.NONE)
	{
		Dbg.Log("CoreReset: " + inError);
		// Stored before the reset so SplashManager can read it after the restart. A running Core
		// takes priority over SplashCore; with neither up, only the error is stored.
		SplashManager.initError = inError;
		if (CoreBase<Core>.instance != null) CoreBase<Core>.instance.Reset();
		else if (CoreBase<SplashCore>.instance != null) CoreBase<SplashCore>.instance.Reset();
	}

	/// <summary>Popup callback too (the button is ignored): resets with the connection error.</summary>
	public static void PopupErrorAndResetCore(string inButton = null)
	{
		CoreReset(SplashError.TIMEOUT);
	}

	public static void QueuePopup(string inMessage, string inTitle, Action<string> inCallback)
	{
		WindowManager.QueuePopupOK(inMessage, inTitle, inCallback);
	}

	/// <summary>Frees unused assets (clearLightmap: the scene's lightmaps too; the stand-in renderer keeps none).</summary>
	public static void ClearAssets(bool clearLightmap = false)
	{
		Resources.UnloadUnusedAssets();
		GC();
	}

	public static void GC()
	{
		// Forces a blocking collection of all generations.
		System.GC.Collect();
	}

	/// <summary>Called before a level load: frees what the last level's animations left loaded.</summary>
	public static void DoManualAnimationsCleanup()
	{
		ClearAssets(false);
	}

	public static IEnumerator InternetConnected(Action<bool> inCallback)
	{
		GlobalSettingsManager settings = GlobalSettingsManager.instance;
		// Reports at once: online only when the device is reachable and the settings' airplane
		// mode is off. Missing settings count as not in airplane mode.
		inCallback(Application.internetReachability != NetworkReachability.NotReachable && (settings == null || !settings.airplaneMode));
		yield break;
	}

	/// <summary>Checks the connection while the core that is up now lives; a loss resets the game.</summary>
	public static IEnumerator InternetConnectionTest()
	{
		while (!CoreBase<Core>.loaded) yield return null;
		// The core is captured so the loop ends once a reset replaces it.
		Core core = CoreBase<Core>.instance;
		while (CoreBase<Core>.instance == core)
		{
			yield return new WaitForSeconds(InternetTestInterval);
			// Checked again after the wait, since a reset may have happened during those seconds.
			if (CoreBase<Core>.instance != core) yield break;
			bool connected = true;
			// InternetConnected calls back before it ends, so connected holds the result once this
			// yield returns.
			yield return SYBEVAN.instance.StartCoroutine(InternetConnected(c => connected = c));
			if (!connected)
			{
				Dbg.LogError("Internet connection lost");
				// The reset replaces the core, so the loop stops here rather than testing again.
				CoreReset(SplashError.NO_INTERNET);
				yield break;
			}
		}
	}

	public static void CheckForAndroidQuit()
	{
		// In Unity, Android's back key arrives as Escape.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
	}

	public static string GetAppUpdateURL()
	{
		return AppUpdateURL;
	}

	public static int GetRootResolution()
	{
		// Returns 640 on phones, and 768 otherwise or without a PlatformManager.
		return PlatformManager.instance != null && PlatformManager.instance.IsPhone() ? 640 : 768;
	}

	//=== Objects and UI =====================================================

	public static Object Instance(this Object inPrefab)
	{
		return Object.Instantiate(inPrefab);
	}

	public static Object Instance(Object inPrefab, Vector3 inPosition, Quaternion inRotation)
	{
		return Object.Instantiate(inPrefab, inPosition, inRotation);
	}

	public static T Instantiate<T>(T inPrefab) where T : Object
	{
		return Object.Instantiate(inPrefab) as T;
	}

	public static void SetActive(GameObject inObject, bool f)
	{
		// Null is ignored, and an object already in the wanted state gets no SetActive call.
		if (inObject != null && inObject.activeSelf != f) inObject.SetActive(f);
	}

	public static void SetActive(Transform inTrans, bool f)
	{
		if (inTrans != null) SetActive(inTrans.gameObject, f);
	}

	public static void SetActiveUI(this GameObject inObject, bool f)
	{
		SetActive(inObject, f);
	}

	public static void SetActiveUI(Transform inTrans, bool f)
	{
		if (inTrans != null) SetActive(inTrans.gameObject, f);
	}

	public static void SetActiveUIGroup(GameObject[] inObjects, bool inActive)
	{
		if (inObjects == null) return;
		// Null entries are skipped by SetActive.
		for (int i = 0; i < inObjects.Length; i++) SetActive(inObjects[i], inActive);
	}

	public static void SetLayer(GameObject inObject, int inLayer, bool inRecursive)
	{
		// A null inObject throws here.
		if (inRecursive) inObject.transform.SetLayer(inLayer);
		else inObject.layer = inLayer;
	}

	public static void SetLayerRecursively(this GameObject inObject, int inLayer)
	{
		if (inObject != null) inObject.transform.SetLayer(inLayer);
	}

	/// <summary>Parents a UI object and resets its local position, rotation and scale.</summary>
	public static void SetParentUI(Transform inChild, Transform inParent)
	{
		// The local values set next override where the parent change leaves it. A null parent puts
		// it at the world origin and keeps its layer.
		inChild.parent = inParent;
		inChild.localPosition = Zero;
		inChild.localRotation = Identity;
		inChild.localScale = One;
		if (inParent != null) inChild.SetLayer(inParent.gameObject.layer);
	}

	public static void DestroyChildren(Transform inParent)
	{
		if (inParent == null) return;
		// Destroy takes effect at the end of the frame, so the children and childCount stay
		// unchanged during the loop.
		for (int i = inParent.childCount - 1; i >= 0; i--) Object.Destroy(inParent.GetChild(i).gameObject);
	}

	public static List<Renderer> GetRenderers(Transform inRoot)
	{
		// Includes inactive renderers.
		return new List<Renderer>(inRoot.GetComponentsInChildren<Renderer>(true));
	}

	public static List<UIPanel> GetPanels(Transform inRoot, bool inIncludeInactive)
	{
		return new List<UIPanel>(inRoot.GetComponentsInChildren<UIPanel>(inIncludeInactive));
	}

	public static List<UILabel> GetLabels(Transform inRoot, bool inIncludeInactive)
	{
		return new List<UILabel>(inRoot.GetComponentsInChildren<UILabel>(inIncludeInactive));
	}

	public static void SetWidgetSize(UIWidget inWidget, int inSize)
	{
		if (inWidget == null) return;
		inWidget.width = inSize;
		inWidget.height = inSize;
	}

	public static void PlaySound(string inAudioDefID)
	{
		if (AudioManager.instance != null) AudioManager.instance.PlaySound(inAudioDefID);
	}

	public static bool PointOnScreen(Vector3 inPoint)
	{
		// Inclusive screen-pixel bounds with z ignored: (0, 0) and (Screen.width, Screen.height)
		// both count as on screen.
		return inPoint.x >= 0 && inPoint.y >= 0 && inPoint.x <= Screen.width && inPoint.y <= Screen.height;
	}

	public static Vector3 GetRandomPointInBoxCollider(BoxCollider inBox)
	{
		// Each axis is offset by -0.5 to 0.5 of the size around the centre: centre (0,1,0) and
		// size (2,2,2) give x from -1 to 1 and y from 0 to 2. TransformPoint then applies the
		// collider's position, rotation and scale.
		Vector3 local = inBox.center + Vector3.Scale(inBox.size, new Vector3(Randomize(-0.5f, 0.5f), Randomize(-0.5f, 0.5f), Randomize(-0.5f, 0.5f)));
		return inBox.transform.TransformPoint(local);
	}

	//=== Numbers and text ===================================================

	/// <summary>Whole numbers, both ends included.</summary>
	public static int Randomize(int inMin, int inMax)
	{
		// Unity's int Range excludes the maximum, hence the +1: Randomize(1, 6) yields 1 to 6.
		return UnityEngine.Random.Range(inMin, inMax + 1);
	}

	public static float Randomize(float inMin, float inMax)
	{
		// Unity's float Range includes both ends.
		return UnityEngine.Random.Range(inMin, inMax);
	}

	public static float Map(float inValue, float inFromMin, float inFromMax, float inToMin, float inToMax)
	{
		// No clamping: Map(5, 0, 10, 100, 200) gives 150, and Map(20, 0, 10, 100, 200) gives 300.
		// An empty source range divides by zero and gives infinity or NaN, not an exception.
		return inToMin + (inValue - inFromMin) * (inToMax - inToMin) / (inFromMax - inFromMin);
	}

	/// <summary>Where inValue lies between inMin and inMax, 0 to 1.</summary>
	public static float GetPercentage(float inValue, float inMin, float inMax)
	{
		// InverseLerp clamps: 15 between 10 and 20 gives 0.5, 25 gives 1. Equal bounds give 0.
		return Mathf.InverseLerp(inMin, inMax, inValue);
	}

	public static float GetValueFromPercentage(float inPercentage, float inMin, float inMax)
	{
		// Lerp clamps the percentage to 0..1 first.
		return Mathf.Lerp(inMin, inMax, inPercentage);
	}

	public static bool IsOdd(int inValue)
	{
		// Works for negatives too, since -3 & 1 is 1 in two's complement.
		return (inValue & 1) != 0;
	}

	public static void ShuffleArray<T>(T[] inArray)
	{
		for (int i = inArray.Length - 1; i > 0; i--)
		{
			// j can equal i, so an element may stay where it is; every order is equally likely. A
			// null array throws.
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = inArray[i];
			inArray[i] = inArray[j];
			inArray[j] = temp;
		}
	}

	/// <summary>Digits grouped by thousands, e.g. 12345 gives "12,345".</summary>
	public static string FormatNumber(long inValue)
	{
		// Invariant culture always uses commas: -12345 gives "-12,345".
		return inValue.ToString("N0", CultureInfo.InvariantCulture);
	}

	/// <summary>Up to two decimals, e.g. 1234.5 gives "1,234.5".</summary>
	public static string FormatNumber(double inValue)
	{
		// Rounds to two places: 1234.567 gives "1,234.57", and 0.004 gives "0".
		return inValue.ToString("#,0.##", CultureInfo.InvariantCulture);
	}

	/// <summary>1 gives "1st", 12 "12th", 23 "23rd".</summary>
	public static string Ordinal(int inNumber)
	{
		int tens = inNumber % 100;
		string suffix = "th";
		// 11 to 13 within each hundred take "th": 112 gives "112th", while 101 gives "101st".
		if (tens < 11 || tens > 13)
		{
			switch (inNumber % 10)
			{
				case 1: suffix = "st"; break;
				case 2: suffix = "nd"; break;
				case 3: suffix = "rd"; break;
			}
		}
		return inNumber + suffix;
	}

	public static bool CaseInsensitiveContains(string inText, string inValue)
	{
		// False when either string is null; an empty inValue is always contained.
		return inText != null && inValue != null && inText.IndexOf(inValue, StringComparison.OrdinalIgnoreCase) >= 0;
	}

	/// <summary>The largest whole unit of a duration in seconds, e.g. 7200 gives "2 hours".</summary>
	public static string LocalizeTimeSimple(int inSeconds)
	{
		// Integer division truncates: 7199 gives "1 hour", 90 gives "1 minute", and 0 gives "0
		// seconds".
		if (inSeconds >= 86400) return Plural(inSeconds / 86400, "day");
		if (inSeconds >= 3600) return Plural(inSeconds / 3600, "hour");
		if (inSeconds >= 60) return Plural(inSeconds / 60, "minute");
		return Plural(inSeconds, "second");
	}

	private static string Plural(int inCount, string inUnit)
	{
		// Only a count of exactly 1 is singular.
		return inCount + " " + inUnit + (inCount == 1 ? "" : "s");
	}

	/// <summary>Names not yet approved (NewJammer) show the localized placeholder instead.</summary>
	public static string GetDisplayUserName(string inUserName, UserNameStatus inStatus)
	{
		return inStatus == UserNameStatus.NewJammer ? LocalizationChartData.GetString("2525") : inUserName;
	}

	//=== Dates ==============================================================

	public static DateTime GetDate()
	{
		// UTC, so the date helpers below work in UTC rather than local time.
		return DateTime.UtcNow;
	}

	public static bool Date_IsInRange(DateTime inDate, DateTime inStart, DateTime inEnd)
	{
		// Half-open: inStart counts as in range, inEnd does not.
		return inDate >= inStart && inDate < inEnd;
	}

	public static bool Date_GetRange(DateTime inStart, DateTime inEnd)
	{
		return Date_IsInRange(GetDate(), inStart, inEnd);
	}

	/// <summary>True when today is the given weekday (EDate counts from MONDAY = 0).</summary>
	public static bool Date_GetDayOfWeek(CalendarDef.EDate inDay)
	{
		// DayOfWeek counts from Sunday = 0, so adding 6 mod 7 shifts it to Monday = 0: Wednesday
		// (3) gives 2. The day is the UTC day.
		return ((int)GetDate().DayOfWeek + 6) % 7 == (int)inDay;
	}

	public static bool CalendarDateIsAvailable(string inCalendarDefID)
	{
		CalendarDef def = CalendarChartData.GetDefWithDefID(inCalendarDefID, true);
		// An unknown id counts as unavailable.
		return def != null && def.isAvailable;
	}

	//=== Colours ============================================================

	/// <summary>A colour from 0-255 channels.</summary>
	public static Color SetColor(float inR, float inG, float inB, float inA = 255f)
	{
		// SetColor(255, 128, 0) gives (1, 0.502, 0, 1); alpha defaults to opaque.
		return new Color(inR / 255f, inG / 255f, inB / 255f, inA / 255f);
	}

	/// <summary>One tint colour (ColorDef) on every material under the object.</summary>
	public static void ChangeColor(this GameObject inObject, string inColorDefID)
	{
		ColorDef def = GetColorDef(inColorDefID);
		// Nothing changes for a null object or an id GetColorDef rejects.
		if (inObject != null && def != null) inObject.transform.SetAllChildColors("_Color", def.primaryColor, false);
	}

	/// <summary>The item shader's three channels from ColorDef ids ("-1", "0" as the currency models' callers pass, or unknown ids are skipped).</summary>
	public static void ChangeColor(this GameObject inObject, string inColor1DefID, string inColor2DefID, string inColor3DefID, string inColor4DefID)
	{
		if (inObject == null) return;
		string[] ids = { inColor1DefID, inColor2DefID, inColor3DefID };
		string[] channels = { "_RedColor", "_GreenColor", "_BlueColor" };
		// The id and channel arrays run in parallel, and each id is skipped on its own, so a set
		// like {"5", "-1", "7"} leaves the green channel as it was.
		for (int i = 0; i < ids.Length; i++)
		{
			ColorDef def = GetColorDef(ids[i]);
			if (def != null) inObject.transform.SetAllChildColors(channels[i], def.primaryColor, false);
		}
	}

	/// <summary>
	/// Applies one of the item's colour sets: the next one after inColorIndex (wrapping) when
	/// inNext, else inColorIndex itself (0 when out of range). outColorIndex is the set applied.
	/// </summary>
	public static void ChangeColor(GameObject inObject, PurchasableDef inDef, int inColorIndex, out int outColorIndex, bool inNext = true)
	{
		outColorIndex = inColorIndex;
		List<List<string>> sets = GetColorDefIDs(inDef);
		if (sets == null || sets.Count == 0) return;
		int index = inNext ? inColorIndex + 1 : inColorIndex;
		// With 3 sets, index 2 and inNext move to 3, which is out of range and wraps to 0. Without
		// inNext, 5 clamps to 2. An item without sets leaves outColorIndex at inColorIndex and
		// changes nothing.
		if (index < 0 || index >= sets.Count) index = inNext ? 0 : Mathf.Clamp(index, 0, sets.Count - 1);
		outColorIndex = index;
		List<string> set = sets[index];
		inObject.ChangeColor(ColorAt(set, 0), ColorAt(set, 1), ColorAt(set, 2), ColorAt(set, 3));
	}

	private static string ColorAt(List<string> inSet, int inIndex)
	{
		// Missing entries become "-1", which GetColorDef treats as no colour.
		return inSet != null && inIndex < inSet.Count ? inSet[inIndex] : "-1";
	}

	private static List<List<string>> GetColorDefIDs(BaseDef inDef)
	{
		// Only avatar and den accessories carry colour sets; any other def yields null.
		AvatarAccessoryDef avatarAcc = inDef as AvatarAccessoryDef;
		if (avatarAcc != null) return avatarAcc.colorDefIDs;
		DenAccessoryDef denAcc = inDef as DenAccessoryDef;
		return denAcc != null ? denAcc.colorDefIDs : null;
	}

	private static ColorDef GetColorDef(string inColorDefID)
	{
		// Null, empty, "-1" and "0" all mean no colour.
		if (string.IsNullOrEmpty(inColorDefID) || inColorDefID == "-1" || inColorDefID == "0") return null;
		return ChartDataObject<ColorDef, ColorChartData>.GetDefWithDefID(inColorDefID, true);
	}

	//=== Files ==============================================================

	public static void Save(string inName, byte[] inBytes)
	{
		// Creates or overwrites the file.
		File.WriteAllBytes(Path.Combine(persistentDataPath, inName), inBytes);
	}

	public static byte[] Load(string inName)
	{
		string path = Path.Combine(persistentDataPath, inName);
		// A missing file gives null rather than an exception.
		return File.Exists(path) ? File.ReadAllBytes(path) : null;
	}

	public static bool Delete(string inName)
	{
		string path = Path.Combine(persistentDataPath, inName);
		// True only when a file was actually removed.
		if (!File.Exists(path)) return false;
		File.Delete(path);
		return true;
	}

	public static void Unload(Object inAsset)
	{
		Resources.UnloadAsset(inAsset);
	}

	//=== Images =============================================================

	public static void SetIconUsingImageDefID(string inImageDefID, UITexture inTexture, EImageQuality inQuality = EImageQuality.HQ, Action inOnDone = null, bool inMakePixelPerfect = false)
	{
		// An unknown id gives a null def, which SetIconUsingImageDef logs and ignores.
		SetIconUsingImageDef(ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(inImageDefID), inTexture, inQuality, inOnDone, inMakePixelPerfect);
	}

	/// <summary>Loads the image's bundle into the texture widget, then calls inOnDone.</summary>
	public static void SetIconUsingImageDef(ImageDef inDef, UITexture inTexture, EImageQuality inQuality = EImageQuality.HQ, Action inOnDone = null, bool inMakePixelPerfect = false)
	{
		if (inDef == null || inTexture == null)
		{
			Dbg.LogError("SetIconUsingImageDef: missing image def or texture");
			return;
		}
		// Runs on SYBEVAN.instance, so the load does not depend on the calling object staying
		// active.
		SYBEVAN.instance.StartCoroutine(LoadImage(inDef, inTexture, inQuality, inOnDone, inMakePixelPerfect));
	}

	private static IEnumerator LoadImage(ImageDef inDef, UITexture inTexture, EImageQuality inQuality, Action inOnDone, bool inMakePixelPerfect)
	{
		Texture2D image = null;
		QualityLevel quality = inQuality == EImageQuality.LQ ? QualityLevel.Low : QualityLevel.High;
		yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture2D>(inDef.bundleID, t => image = t, null, quality));
		// If the widget was destroyed during the load, nothing is set and inOnDone is not called.
		if (inTexture == null) yield break;
		if (image == null) Dbg.LogError("Image not loaded: " + inDef.bundleID);
		// A failed load still assigns null, clearing the texture, and inOnDone still runs.
		inTexture.mainTexture = image;
		if (inMakePixelPerfect && image != null) inTexture.MakePixelPerfect();
		if (inOnDone != null) inOnDone();
	}

	public static IEnumerator LoadURLTexture(string inURL, UITexture inTexture)
	{
		WWW www = new WWW(inURL);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && inTexture != null) inTexture.mainTexture = www.texture;
		else Dbg.LogError("LoadURLTexture failed: " + inURL + " " + www.error);
	}

	public static void SetCurrencyIcon(CurrencyType inCurrency, UISprite inSprite)
	{
		if (inSprite == null) return;
		switch (inCurrency)
		{
			case CurrencyType.Sapphires: inSprite.spriteName = "icn_sapphire"; break;
			case CurrencyType.Tickets: inSprite.spriteName = "icn_ticket"; break;
			// Any currency other than sapphires and tickets shows the gem icon.
			default: inSprite.spriteName = "icn_gem"; break;
		}
	}

	public static void SetCurrencyIcon(PurchasedItemInfo inInfo, UISprite inSprite)
	{
		PurchasableDef def = inInfo.def as PurchasableDef;
		// The def's store currency takes priority; the info's own currency is used only when the
		// def is not purchasable.
		SetCurrencyIcon(def != null ? def.storeCurrencyType : inInfo.currency, inSprite);
	}

	/// <summary>Window callback (WindowManager.OpenWindow): sets the upsell up as account creation.</summary>
	public static void OnUpsellWindowDownloaded(ManagedBehaviour inWindow)
	{
		UI_Window_Upsell upsell = inWindow as UI_Window_Upsell;
		// Any other window is ignored.
		if (upsell != null) SYBEVAN.instance.StartCoroutine(upsell.Setup(UI_Window_Upsell.ETYPE.CREATEACCOUNT, UI_Window_Upsell.ECreateAccountFocus.GENERAL));
	}

	//=== Items, models and avatars ==========================================

	public static PurchasableDef GetPurchasableDefFromDefID(string inDefID)
	{
		// The first chart with a def wins, in the order avatar accessory, den accessory, avatar,
		// den. An id missing from all of them gives null.
		return (PurchasableDef)ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(inDefID, false)
			?? (PurchasableDef)ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(inDefID, false)
			?? (PurchasableDef)ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID(inDefID, false)
			?? ChartDataObject<DenDef, DenChartData>.GetDefWithDefID(inDefID, false);
	}

	/// <summary>Sends the purchase for the item's kind; the server's reply adds it to the inventory.</summary>
	public static void GiveItem(PurchasableDef inDef, string inStoreDefID, int inColorIndex)
	{
		// Only avatar accessories, den accessories and den rooms have a purchase call. Any other
		// def, including an AvatarDef, is logged and nothing is sent.
		if (inDef is AvatarAccessoryDef) ClothingXtHandler.BuyItem(inStoreDefID, inDef.defID, inColorIndex);
		else if (inDef is DenAccessoryDef) DenXtHandler.BuyDenAccessory(inStoreDefID, inDef.defID, inColorIndex);
		else if (inDef is DenDef) DenXtHandler.BuyDenRoom(inStoreDefID, inDef.defID);
		else Dbg.LogError("GiveItem: no purchase for " + (inDef != null ? inDef.GetType().Name : "null"));
	}

	/// <summary>The player's avatar items with the sort tag.</summary>
	public static List<AvatarAccessoryInfo> GetAvatarItems(string inSortTag)
	{
		List<AvatarAccessoryInfo> items = new List<AvatarAccessoryInfo>();
		foreach (AvatarAccessoryInfo info in UserInfo.Me.User.avatarAccessories)
		{
			AvatarAccessoryDef def = info.def as AvatarAccessoryDef;
			// Entries whose def is not an AvatarAccessoryDef are skipped.
			if (def != null && def.sortTags.Contains(inSortTag)) items.Add(info);
		}
		return items;
	}

	/// <summary>Best Dressed offers every avatar item of the chart (first colour set), not only owned ones.</summary>
	public static List<AvatarAccessoryInfo> GetAvatarItemsBestDressed(string inSortTag = null)
	{
		List<AvatarAccessoryInfo> items = new List<AvatarAccessoryInfo>();
		foreach (string defID in ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefIDs())
		{
			AvatarAccessoryDef def = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(defID);
			if (def == null || (inSortTag != null && !def.sortTags.Contains(inSortTag))) continue;
			// An item without colour sets gets "-1" in all four colours.
			List<string> colors = def.colorDefIDs.Count > 0 ? def.colorDefIDs[0] : null;
			items.Add(new AvatarAccessoryInfo { def = def, color1DefID = ColorAt(colors, 0), color2DefID = ColorAt(colors, 1), color3DefID = ColorAt(colors, 2), color4DefID = ColorAt(colors, 3) });
		}
		return items;
	}

	public static List<DenAccessoryInfo> GetDenItems(string inSortTag)
	{
		List<DenAccessoryInfo> items = new List<DenAccessoryInfo>();
		foreach (DenAccessoryInfo info in UserInfo.Me.User.denAccessories)
		{
			DenAccessoryDef def = info.def as DenAccessoryDef;
			if (def != null && def.sortTags.Contains(inSortTag)) items.Add(info);
		}
		return items;
	}

	/// <summary>"held/limit", e.g. "12/50".</summary>
	public static string GetInventoryCountString(EInventoryType inType)
	{
		UserInfo user = UserInfo.Me.User;
		switch (inType)
		{
			case EInventoryType.AVATAR: return user.Avatars.Count + "/" + UserInfo.Me.MaxAvatars;
			case EInventoryType.AVATAR_ACC: return user.avatarAccessories.Count + "/" + UserInfo.Me.MaxClothingItems;
			case EInventoryType.DEN: return user.denRooms.Count + "/" + UserInfo.Me.MaxDenRooms;
			// DEN_ACC, or any other value, reports den accessories.
			default: return user.denAccessories.Count + "/" + UserInfo.Me.MaxDenItems;
		}
	}

	public static bool IsBuddy(string inUserName)
	{
		// False without a BuddyManager or its buddy list.
		return BuddyManager.instance != null && BuddyManager.instance.Buddies != null && BuddyManager.instance.IsBuddy(inUserName);
	}

	public static bool IsBuddy(UserInfo inUserInfo)
	{
		return inUserInfo != null && IsBuddy(inUserInfo.GetUserName(false));
	}

	/// <summary>True when the buddy's avatar is in the player's room.</summary>
	public static bool IsPlayerNearby(BuddyInfo inBuddy)
	{
		return inBuddy != null && AvatarManager.GetByUserName(inBuddy.UserName) != null;
	}

	public static void LoadMiniGame(string inMiniGameDefID)
	{
		// An unknown id reaches the overload as null, which logs and stops.
		LoadMiniGame(MiniGameChartData.GetDefWithDefID(inMiniGameDefID, true));
	}

	public static void LoadMiniGame(MiniGameDef inDef)
	{
		if (inDef == null)
		{
			Dbg.LogError("LoadMiniGame: no mini game def");
			return;
		}
		// Recorded before either loading path starts.
		MiniGameBase.lastLoadMinigameID = inDef.defID;
		// Mini-game levels are joined through the server ("mj") outside the fake server (LevelManager.LoadLevel).
		if (NetworkManager.IsRealServerMode) MinigameXtHandler.Join(inDef);
		else SYBEVAN.instance.StartCoroutine(LevelManager.instance.LoadLevel(inDef.levelRef));
	}

	/// <summary>Spawns the environment (a BundleIDDef's path) under inParent.</summary>
	public static void LoadCustomizerEnvironment(string inBundleIDDefID, Transform inParent)
	{
		BundleIDDef def = ChartDataObject<BundleIDDef, BundleIDChartData>.GetDefWithDefID(inBundleIDDefID, true);
		// An unknown id spawns nothing.
		if (def != null) SYBEVAN.instance.StartCoroutine(SpawnAtPath(def.path, inParent));
	}

	private static IEnumerator SpawnAtPath(string inPath, Transform inParent)
	{
		GameObject prefab = null;
		yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<GameObject>(inPath, a => prefab = a));
		// A parent destroyed during the load gets nothing spawned.
		if (prefab == null || inParent == null) yield break;
		GameObject clone = Instance(prefab) as GameObject;
		SetParentUI(clone.transform, inParent);
	}

	public static IEnumerator GetAvatarAccessoryModelPath(string inDefID, Action<string> inCallback)
	{
		AvatarAccessoryDef def = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(inDefID);
		// Answers at once: the def's fullBundleID plus "/Model/", or empty for an unknown id.
		inCallback(def != null ? def.fullBundleID + "/Model/" : string.Empty);
		yield break;
	}

	/// <summary>Loads (does not spawn) the avatar item's model.</summary>
	public static IEnumerator GetAvatarAccessoryModel(string inDefID, Action<GameObject> inCallback)
	{
		string path = string.Empty;
		yield return SYBEVAN.instance.StartCoroutine(GetAvatarAccessoryModelPath(inDefID, p => path = p));
		// An empty path skips the load, and inCallback is never called.
		if (path.Length > 0) yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<GameObject>(path, inCallback));
	}

	/// <summary>Loads (does not spawn) the den item's model.</summary>
	public static IEnumerator GetDenAccessoryModel(string inDefID, Action<GameObject> inCallback)
	{
		DenAccessoryDef def = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(inDefID);
		// An unknown def skips the load, and inCallback is never called.
		if (def != null) yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<GameObject>(def.fullBundleID + "/Model/", inCallback));
	}

	public static IEnumerator GetModel(GameObject inParent, UIWidget inBackground, UITexture inIcon, PurchasedItemInfo inInfo, bool inSplitMaterials = false, bool inHideIcon = false, bool inRemoveColliders = false)
	{
		DenAccessoryInfo den = inInfo as DenAccessoryInfo;
		AvatarAccessoryInfo av = inInfo as AvatarAccessoryInfo;
		// Colours come from the den or avatar info; other infos use "-1". inInfo itself must not
		// be null.
		string c1 = den != null ? den.color1DefID : av != null ? av.color1DefID : "-1";
		string c2 = den != null ? den.color2DefID : av != null ? av.color2DefID : "-1";
		string c3 = den != null ? den.color3DefID : av != null ? av.color3DefID : "-1";
		string c4 = den != null ? den.color4DefID : av != null ? av.color4DefID : "-1";
		// This overload has no yield, so it returns the other overload's enumerator rather than
		// wrapping it.
		return GetModel(inParent, inBackground, inIcon, inInfo.def, c1, c2, c3, c4, inSplitMaterials, inHideIcon, inRemoveColliders);
	}

	/// <summary>Spawns the model at inModelPath under inParent, with the one at inAttachmentPath (if any) under it.</summary>
	public static IEnumerator GetModel(string inModelPath, string inAttachmentPath, Transform inParent, Action<GameObject> inCallback)
	{
		GameObject prefab = null;
		yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<GameObject>(inModelPath, a => prefab = a));
		if (prefab == null || inParent == null)
		{
			Dbg.LogError("GetModel: no model at " + inModelPath);
			yield break;
		}
		// The model gets the parent's layer and a zeroed local pose through SetParentUI.
		GameObject model = Instance(prefab) as GameObject;
		SetParentUI(model.transform, inParent);
		if (!string.IsNullOrEmpty(inAttachmentPath))
		{
			GameObject attachment = null;
			yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<GameObject>(inAttachmentPath, a => attachment = a));
			// The attachment is placed the same way under the model; a failed attachment load is
			// skipped.
			if (attachment != null) SetParentUI((Instance(attachment) as GameObject).transform, model.transform);
		}
		// Called only when the model spawned.
		if (inCallback != null) inCallback(model);
	}

	/// <summary>
	/// Spawns the item's display model under inParent, placed by the def's UI position, rotation and
	/// scale, coloured, on inParent's layer (inAvatarInfo given: that avatar instead). inBackground
	/// is the slot it is shown in.
	/// </summary>
	public static IEnumerator GetModel(GameObject inParent, UIWidget inBackground, UITexture inIcon, BaseDef inDef, string inColor1DefID = "-1", string inColor2DefID = "-1", string inColor3DefID = "-1", string inColor4DefID = "-1", bool inSplitMaterials = false, bool inHideIcon = false, bool inRemoveColliders = false, AvatarInfo inAvatarInfo = null)
	{
		if (inAvatarInfo != null && inParent != null)
		{
			// The avatar branch ignores inDef, the colours and the other flags.
			yield return SYBEVAN.instance.StartCoroutine(SpawnAvatar(inAvatarInfo, inParent.transform, true, true, null));
			yield break;
		}
		string path = null;
		Vector3 position = Zero, rotation = Zero;
		float scale = 1f;
		AvatarAccessoryDef avDef = inDef as AvatarAccessoryDef;
		DenAccessoryDef denAccDef = inDef as DenAccessoryDef;
		CurrencyDef currencyDef = inDef as CurrencyDef;
		// Each def kind has its own path and UI pose. A DenDef uses the DenMaquettes folder with
		// the default pose. BundledDef comes last, with the default pose, as the fallback for
		// other kinds.
		if (avDef != null)
		{
			yield return SYBEVAN.instance.StartCoroutine(GetAvatarAccessoryModelPath(avDef.defID, p => path = p));
			position = avDef.uiPosition; rotation = avDef.uiRotation; scale = avDef.uiScale;
		}
		else if (denAccDef != null)
		{
			path = denAccDef.fullBundleID + "/Model/";
			position = denAccDef.uiPosition; rotation = denAccDef.uiRotation; scale = denAccDef.uiScale;
		}
		else if (inDef is DenDef) path = "DenMaquettes/" + ((DenDef)inDef).bundleID + "/Model/";
		else if (currencyDef != null)
		{
			path = currencyDef.bundleID + "/Model/";
			position = currencyDef.uiPosition; rotation = currencyDef.uiRotation; scale = currencyDef.uiScale;
		}
		else if (inDef is BundledDef) path = ((BundledDef)inDef).fullBundleID + "/Model/";

		GameObject prefab = null;
		if (!string.IsNullOrEmpty(path)) yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<GameObject>(path, a => prefab = a));
		// An unmatched def, an empty path or a failed load is logged and spawns nothing.
		if (prefab == null || inParent == null)
		{
			Dbg.LogError("GetModel: no model for " + (inDef != null ? inDef.defID : "null") + " at " + path);
			yield break;
		}

		GameObject clone = Instance(prefab) as GameObject;
		clone.transform.parent = inParent.transform;
		clone.transform.localPosition = position;
		clone.transform.localEulerAngles = rotation;
		// The def's single scale factor is applied to all three axes.
		clone.transform.localScale = One * scale;
		if (inSplitMaterials) clone.transform.SplitAllMaterials();
		clone.ChangeColor(inColor1DefID, inColor2DefID, inColor3DefID, inColor4DefID);
		clone.transform.SetLayer(inParent.layer);
		if (inRemoveColliders)
		{
			// Destroy is deferred, so the colliders go away at the end of the frame.
			foreach (Collider c in clone.GetComponentsInChildren<Collider>(true)) Object.Destroy(c);
		}
		if (inHideIcon && inIcon != null) SetActiveUI(inIcon.gameObject, false);
		// Currency attachments are added last, after pose, colour and layer are set.
		if (currencyDef != null && currencyDef.hasAttachment) yield return SYBEVAN.instance.StartCoroutine(currencyDef.SpawnAttachment(clone));
	}

	/// <summary>Spawns a UI avatar (customized) under inParent; inResetTransform puts it on the parent's origin.</summary>
	public static IEnumerator SpawnAvatar(AvatarInfo inInfo, Transform inParent, bool inResetTransform, bool inSetLayer, Action<AvatarBase> inCallback)
	{
		AvatarBase spawned = null;
		// The avatar spawns at the world origin and only then moves under inParent.
		yield return SYBEVAN.instance.StartCoroutine(AvatarManager.CreateAvatarAndWait(UIAvatarActorDefID, inInfo, Zero, Identity, a => spawned = a));
		if (spawned != null && inParent != null)
		{
			spawned.transform.parent = inParent;
			if (inResetTransform)
			{
				spawned.transform.localPosition = Zero;
				spawned.transform.localRotation = Identity;
				spawned.transform.localScale = One;
			}
			if (inSetLayer) spawned.transform.SetLayer(inParent.gameObject.layer);
		}
		// Always called, with null when no avatar was created.
		if (inCallback != null) inCallback(spawned);
	}

	//=== Persistent emotes ==================================================

	private const int EmoteIndexBits = 6;
	/// <summary>
	/// Five slots of 6 bits use 30 bits, so the packed value always stays a non-negative int.
	/// </summary>
	private const int EmoteIndexSlots = 5;

	/// <summary>Packs up to five choice indices (0-63 each) into one int, 6 bits per index.</summary>
	public static int GetIntFromPersistentEmoteIndices(int[] inIndices)
	{
		int packed = 0;
		// [3, 10] packs as 3 | (10 << 6) = 643. Each index is masked to 0–63, so 64 becomes 0, and
		// entries past the fifth are dropped.
		for (int i = 0; i < inIndices.Length && i < EmoteIndexSlots; i++) packed |= (inIndices[i] & 63) << (i * EmoteIndexBits);
		return packed;
	}

	public static int[] GetPersistentEmoteIndicesFromInt(int inPacked)
	{
		int[] indices = new int[EmoteIndexSlots];
		// 643 unpacks to [3, 10, 0, 0, 0]; the result always has five entries.
		for (int i = 0; i < EmoteIndexSlots; i++) indices[i] = (inPacked >> (i * EmoteIndexBits)) & 63;
		return indices;
	}

	/// <summary>One list of BundleIDDef ids per piece of the emote (its PersistentLists).</summary>
	public static List<List<string>> GetPersistentEmoteBundleIDsWithEmoteDefID(string inEmoteDefID)
	{
		List<List<string>> lists = new List<List<string>>();
		AvatarEmoteDef def = ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetDefWithDefID(inEmoteDefID);
		if (def == null || def.persistentListsDefIDs == null) return lists;
		// A missing list adds an empty one, so the positions still line up with the emote's
		// pieces.
		foreach (string listID in def.persistentListsDefIDs) lists.Add(ListChartData.GetStringListWithDefID(listID) ?? new List<string>());
		return lists;
	}
}
