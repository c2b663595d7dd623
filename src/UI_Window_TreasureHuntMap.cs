/*
 * Shows the treasure hunt map window: opening it swaps the music, turns off the player camera, may
 * show the tutorial and zooms the map, and closing it restores the camera, level music and HUD.
 * MStart registers message listeners, takes today's hunts from the HUD and calls
 * PlaceCreateButtons. PlaceCreateButtons rebuilds one button per hunt, together with three lists
 * (totalSeconds, avatarInfos, animationSplines) kept in step, so index i means the same hunt in
 * every list and in treasureHuntsAvailableToday. SetTreasureHuntDefinition adds a map's hunts to
 * that list before rebuilding. A "Nework.js" message closes the window, and a "Network.jerr"
 * message queues an error popup.
 */
using System.Collections;
using System.Collections.Generic;

using System;
using UnityEngine;
#pragma warning disable 168
#pragma warning disable 219

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;




using System.Collections.Generic;



public class UI_Window_TreasureHuntMap : FENSANOR.NGUI.UIWindow
{
	private const string JS_ERROR_SERVER = "1";
	private const string JS_ERROR_NOT_AVAILABLE = "2";

	/// <summary>
	/// Set in OnOpen and cleared in OnClose, so it is non-null only while the window is open.
	/// </summary>
	public static UI_Window_TreasureHuntMap instance;
	public GameObject groupOnOff;
	public UILabel labelLandName;
	public UITexture textureLandBg;
	public UI_Window_TreasureHuntCreate treasureHuntCreateWindow;
	public UI_Window_TreasureHunt_Start treasureHuntStartWindow;
	public GameObject pivot;
	public GameObject groupSelectedTreasureHuntInfo;
	public GameObject groupNotSelected;
	public GameObject groupSelected;
	public GameObject createTreasureHuntButtonLocations;
	public GameObject splinesParent;
	public GameObject groupLoading;
	public GameObject groupScrimLoading;
	public GameObject PanelScrollBG;
	public GameObject PanelScrollTexture;
	public GameObject groupCameraFX;
	public UITexture avatarIcon;
	public UI_Window_TreasureHuntTutorial tutorialWindow;
	public TreasureHuntScheduleDef jScheduleDef;
	/// <summary>
	/// Has one entry per create button, added as null by CreateTreasureHuntCreateAndCurrentButtons.
	/// </summary>
	private List<GameObject> animationSplines;


	/// <summary>
	/// Position i holds the button for treasureHuntsAvailableToday[i], including hidden buttons for
	/// hunts completed today.
	/// </summary>
	public List<UI_Btn_TreasureHunt_Create> treasureHuntCreateButtons = new List<UI_Btn_TreasureHunt_Create>();
	private List<AvatarInfo> avatarInfos = new List<AvatarInfo>();
	private List<TreasureHuntDef> treasureHuntsAvailableToday = new List<TreasureHuntDef>();

	public UI_Btn_TreasureHunt_Create createTreasureHuntButtonPrefab;
	/// <summary>
	/// Keyed by index into treasureHuntsAvailableToday; PlaceCreateButtons adds only hunts not
	/// completed today whose def is not already stored under any key.
	/// </summary>
	private Dictionary<int, TreasureHuntDef> activeTreasureHunts = new Dictionary<int, TreasureHuntDef>();
	private TreasureHuntMapDef _jMapDef;

	// TIMES
	private List<double> totalSeconds;

	private RuntimeMusicObject avatarTreasureHuntMusicObject;

	/// <summary>
	/// Serializable so its UI references can be assigned in the inspector; stopNumber is written by
	/// UpdateToSelectedTreasureHunt and StartTreasureHunt.
	/// </summary>
	[Serializable]
	public struct SelectedTreasureHunt
	{
		public GameObject groupNextPrevTreasureHuntButtons;
		public UIButton buttonNextTreasureHunt;
		public UIButton buttonPrevTreasureHunt;
		public UIButton callbackButton;
		public UIButton collectButton;
		public UITexture textureAvatar;
		public UILabel labelAvatarName;
		public UILabel labelDestination;
		public UILabel labelTimeRemaining;
		public int stopNumber;
	}

	public SelectedTreasureHunt selectedTreasureHunt;

	protected override void OnOpen()
	{
		base.OnOpen();

		instance = this;

		Dbg.Log("time=" + SingletonManagerBase<NetworkManager>.instance.GetCurrentJamaaTime());

		// Clears assets before this window loads its own background and icons; OnClose clears them
		// again on the way out.
		SharedUtils.ClearAssets(true);

		// Handle Music and Sounds
		SingletonManagerBase<AudioManager>.instance.KillAllActiveMusicObjects(true);
		SingletonManagerBase<AudioManager>.instance.PlayMusic("19726", 0.5f);

		// disable HUD
		PlayerCamera.instance.cachedCamera.enabled = false;

		// Open the tutorialWindow if never seen
		if (!UserInfo.Me.GetUserVarBit("20515", 1))
		{
			// Shown while bit 1 of user var "20515" is unset; the tutorial's OK button sets that
			// var to 1, so later opens skip it.
			tutorialWindow.Open(false);
		}

		// Zoom cubes its argument: 1.5 becomes 3.375, so a pivot at scale 1 ends at the clamp
		// limit of 3.
		Zoom(1.5f);

		// Turn off LoadingThrobber which is on when clicking from Jamma
		UI_HUD.instance.Loading(false);
	}

	public override void MStart()
	{
		base.MStart();

		MessageDispatcher.AddListener("Nework.js", StartTreasureHunthandler);
		MessageDispatcher.AddListener("Network.jerr", OnError);

		totalSeconds = new List<double>();

		// Passes false here, while PlaceCreateButtons passes true for the count it sends back to
		// the HUD.
		treasureHuntsAvailableToday = UI_HUD.instance.GetTreasureHuntsAvailableToday(false);

		PlaceCreateButtons();
	}


	/// <summary>
	/// Releases the background and avatar textures loaded from bundles and clears the references so
	/// the widgets do not point at unloaded assets.
	/// </summary>
	public override void MOnDisable()
	{
		base.MOnDisable();

		if (textureLandBg != null)
		{
			Resources.UnloadAsset(textureLandBg.mainTexture);
			textureLandBg.mainTexture = null;
		}

		if (avatarIcon != null)
		{
			Resources.UnloadAsset(avatarIcon.mainTexture);
			avatarIcon.mainTexture = null;
		}
	}

	private void Loading(bool inLoading)
	{
		SharedUtils.SetActiveUI(groupLoading, inLoading);
	}

	/// <summary>
	/// Shows the loading group during the load of the "/LQ" variant of the background image's
	/// bundle. A failed load assigns null to the texture.
	/// </summary>
	IEnumerator DownloadBackground()
	{
		Loading(true);

		Texture2D treasureHuntButtonTexture = null;

		ImageDef bgImageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID("20560", true);


		yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>(bgImageDef.bundleID + "/LQ", delegate(Texture2D loadedAsset) { treasureHuntButtonTexture = loadedAsset; }));
		textureLandBg.mainTexture = treasureHuntButtonTexture;

		Loading(false);

		// A tenth of a second after the texture is set, the scroll background is switched off and
		// back on.
		yield return new WaitForSeconds(0.1f);
		SharedUtils.SetActive(PanelScrollBG.gameObject, false);
		SharedUtils.SetActive(PanelScrollBG.gameObject, true);
	}

	/// <summary>
	/// Each call starts a fresh background download and resets the per-button lists.
	/// Buttons from an earlier call are destroyed and removed from treasureHuntCreateButtons.
	/// </summary>
	private void PlaceCreateButtons()
	{
		// Runs on SYBEVAN's instance, so in Unity the coroutine's lifetime follows that object and
		// not this window.
		SYBEVAN.instance.StartCoroutine(DownloadBackground());

		// The lists are recreated so each index can line up again with a freshly made button.
		totalSeconds = new List<double>();
		avatarInfos = new List<AvatarInfo>();
		animationSplines = new List<GameObject>();

		foreach (UI_Btn_TreasureHunt_Create oldButton in treasureHuntCreateButtons)
		{
			// Unity's overloaded null check also skips buttons already destroyed elsewhere.
			if (oldButton != null)
			{
				UnityEngine.Object.Destroy(oldButton.gameObject);
			}
		}
		treasureHuntCreateButtons.Clear();

		SharedUtils.SetActiveUI(groupSelectedTreasureHuntInfo, false);
		DateTime currentDate = SingletonManagerBase<NetworkManager>.instance.GetCurrentJamaaTime();

		// This is used to set the individual callbackTime and use that to figure out what to display
		// Once the timer has completed do we show/hide the timer and buttons
		int activeCreationButtonCount = 0;

		for (int i = 0; i < treasureHuntsAvailableToday.Count; i++)
		{
			TreasureHuntDef _jDef = treasureHuntsAvailableToday[i];

			// A button is made for every hunt, even completed ones, so index i in the button list
			// always matches index i in treasureHuntsAvailableToday.
			CreateTreasureHuntCreateAndCurrentButtons(i);

			// if stop already exists. Adjust the shown buttons
			if (UserInfo.Me.treasureHuntDefIdsCompletedToday.Contains(_jDef.defID))
			{
				SharedUtils.SetActive(treasureHuntCreateButtons[i].gameObject, false);
				continue;
			}

			// Example: a def already stored under key 0 is not stored again under key 3 if it also
			// appears at index 3.
			if (!activeTreasureHunts.ContainsValue(treasureHuntsAvailableToday[i]))
			{
				activeTreasureHunts[i] = treasureHuntsAvailableToday[i];
			}

			SharedUtils.SetActive(treasureHuntCreateButtons[i].gameObject, true);

			activeCreationButtonCount++;
		}

		// When no hunt is eligible, a popup is queued, and the count (possibly 0) still goes to
		// the HUD.
		int numberOfTreasureHuntElegibleToday = UI_HUD.instance.GetTreasureHuntsAvailableToday(true).Count;

		if (numberOfTreasureHuntElegibleToday == 0)
		{
			WindowManager.QueuePopupOK(LocalizationChartData.GetString("21251"));
		}

		UI_HUD.instance.SetTreasureHuntCount(numberOfTreasureHuntElegibleToday);
	}

	/// <summary>
	/// Must be called with indices in ascending order from empty lists, because every list is
	/// appended to. The copied layer keeps the button on the camera that renders the locations
	/// parent, and scale and rotation are reset after reparenting.
	/// </summary>
	private UI_Btn_TreasureHunt_Create CreateTreasureHuntCreateAndCurrentButtons(int inAvailableIndex)
	{
		TreasureHuntDef jdef = treasureHuntsAvailableToday[inAvailableIndex];
		UI_Btn_TreasureHunt_Create createTreasureHuntCreateButton = SharedUtils.Instance(createTreasureHuntButtonPrefab) as UI_Btn_TreasureHunt_Create;
		createTreasureHuntCreateButton.transform.parent = createTreasureHuntButtonLocations.transform;
		createTreasureHuntCreateButton.transform.localPosition = jdef.mapPosition;
		createTreasureHuntCreateButton.transform.localScale = SharedUtils.One;
		createTreasureHuntCreateButton.transform.localRotation = SharedUtils.Identity;
		createTreasureHuntCreateButton.gameObject.layer = createTreasureHuntButtonLocations.gameObject.layer;
		createTreasureHuntCreateButton.gameObject.name += " " + jdef.defName;

		createTreasureHuntCreateButton.Setup(inAvailableIndex, false, this, jdef);
		treasureHuntCreateButtons.Add(createTreasureHuntCreateButton);
		totalSeconds.Add(0);
		avatarInfos.Add(null);

		animationSplines.Add(null);

		return createTreasureHuntCreateButton;
	}

	/// <summary>
	/// _jMapDef has to be set first because UpdateSelectedTreasureHuntMap reads it. The rebuild
	/// then includes the map's hunts.
	/// </summary>
	public void SetTreasureHuntDefinition(TreasureHuntMapDef jdef)
	{
		_jMapDef = jdef;
		UpdateSelectedTreasureHuntMap();

		PlaceCreateButtons();
	}

	/// <summary>
	/// Goes from the avatar def to its icon's image def and on to the bundle. The texture changes
	/// only if the load returns an asset, and MakePixelPerfect then sizes the widget to it.
	/// </summary>
	IEnumerator SetAvatarIcon(UITexture texture, string defID)
	{
		AvatarDef avatarDef = ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID(defID, true);
		ImageDef imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(avatarDef.iconDefID, true);

		Texture2D asset = null;
		string path = imageDef.bundleID;
		yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>(path, delegate(Texture2D loadedAsset) { asset = loadedAsset; }));

		if (asset != null)
		{
			texture.mainTexture = asset;
			texture.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Adds to treasureHuntsAvailableToday after whatever MStart already loaded into it.
	/// </summary>
	public void UpdateSelectedTreasureHuntMap()
	{
		labelLandName.text = LocalizationChartData.GetString(_jMapDef.localizedNameID);

		foreach (string defId in _jMapDef.treasureHuntRefs)
		{
			TreasureHuntDef thd = ChartDataObject<TreasureHuntDef, TreasureHuntChartData>.GetDefWithDefID(defId, true);
			treasureHuntsAvailableToday.Add(thd);
		}
	}

	/// <summary>
	/// Undoes what OnOpen did: re-enables the player camera, stops any avatar music, plays the
	/// current level's track and tweens the HUD back in.
	/// </summary>
	protected override void OnClose()
	{
		base.OnClose();

		instance = null;

		SharedUtils.ClearAssets(true);

		MessageDispatcher.RemoveListener("Nework.js", StartTreasureHunthandler);

		// enable HUD
		PlayerCamera.instance.cachedCamera.enabled = true;

		if (avatarTreasureHuntMusicObject != null)
		{
			avatarTreasureHuntMusicObject.Stop(true);
		}

		SingletonManagerBase<AudioManager>.instance.PlayMusic(CoreBase<Core>.instance.levelManager.currentLevelDef.musicTrackID);

		UI_HUD.instance.TweenIn();

		// Reset these
		UI_BuddyViewer.instance.buddyCardCamera.targetTexture = UI_BuddyViewer.instance.renderTextureBuddyCard;


		SharedUtils.ClearAssets(true);
	}

	/// <summary>
	/// Keeps the stop number on this window before opening the start window by name; the open
	/// callback only logs.
	/// </summary>
	public void UpdateToSelectedTreasureHunt(int stopNumber)
	{
		Dbg.LogError("Update " + stopNumber);

		selectedTreasureHunt.stopNumber = stopNumber;
		WindowManager.OpenWindow("UI_Window_TreasureHunt_Start", delegate(FENSANOR.NGUI.UIWindow window)
		{
			Dbg.LogError("Window");

		});
	}

	/// <summary>
	/// Any message on this channel closes the map.
	/// </summary>
	private void StartTreasureHunthandler(IMessage inMsg)
	{
		Close();
	}

	/// <summary>
	/// Only records the stop number; nothing else happens here.
	/// </summary>
	public void StartTreasureHunt(int stopNumber, AvatarInfo avatarInfo)
	{
		selectedTreasureHunt.stopNumber = stopNumber;
	}

	public void Zoom(float zoomAmount)
	{
		// Cubing makes factors above 1 zoom in and factors below 1 zoom out. Example: 0.5 gives
		// 0.125, so a pivot at scale 3 drops to 0.375 and is clamped up to 1.
		zoomAmount = Mathf.Pow(zoomAmount, 3);
		pivot.transform.localScale = new Vector2(Mathf.Clamp(pivot.transform.localScale.x * zoomAmount, 1, 3), Mathf.Clamp(pivot.transform.localScale.y * zoomAmount, 1, 3));
	}

	/// <summary>
	/// Every message on "Network.jerr" queues the same localized popup.
	/// </summary>
	private void OnError(IMessage inMsg)
	{
		WindowManager.QueuePopupOK(LocalizationChartData.GetString("21548"));
	}
}
