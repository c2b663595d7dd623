/*
 * Drives the in-game HUD: a singleton NGUI window that reflects player, level and account state
 * and routes button presses to other windows. MAwake claims the static instance, subscribes to
 * dispatcher messages (login, currency, buddies, mail push and read, user vars, discipline, level
 * load) and to touch-hold, and MOnDestroy removes the same handlers. Once the core reports loaded,
 * MUpdate polls the level ID, den ownership, guest status and the local avatar each frame,
 * toggling groups and colliders and re-tweening the HUD when the level changes. Button handlers
 * mostly show the loading group and then open or close named windows through WindowManager.
 * Animations are played by numeric tween group through UIUtils.PlayTweenGroup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;

public class UI_HUD : UIWindow {
    /// <summary>
    /// Null until the first MAwake runs; MUpdate also re-claims it for whichever HUD is updating,
    /// so statics like hudCamera depend on at least one HUD having woken.
    /// </summary>
    public static UI_HUD instance {
        get {
            return _instance;
        }
    }
    private static UI_HUD _instance = null;

    /// <summary>
    /// Lazily searches the singleton's parent chain for a Camera on first access and caches it; a
    /// destroyed camera compares equal to null in Unity, which triggers a fresh search.
    /// </summary>
    public static Camera hudCamera {
        get {
            if (_hudCamera == null) {
                _hudCamera = NGUITools.FindInParents<Camera>(instance.transform);
            }
            return _hudCamera;
        }
    }
    private static Camera _hudCamera;

    /// <summary>
    /// Holds the value last passed to SetVisibility; changes made to groupOnOff by other means are
    /// not reflected here.
    /// </summary>
    public bool isVisible = true;
    /// <summary>
    /// Level ID that MUpdate last handled; the per-level block runs on the first frame whose
    /// current level ID differs from it, then this is updated so the block does not repeat.
    /// </summary>
    string _lastLevel = string.Empty;
    public bool chatOnEnter = true;
    /// <summary>
    /// Written by HoldTween as the inverse of the hold flag: false while the HUD is held faded,
    /// true after release.
    /// </summary>
    public bool fadeIfInactive = true;
    public RenderTexture renderTextureBuddyConfirm;
    public RenderTexture renderTextureBuddyCard;
    public RenderTexture renderTextureAvatarViewer;
    GameObject m_mainCamera;

    // Spawnables
    public GameObject groupOnOff;
    public GameObject m_denButton;
    public GameObject denCustomizeButton;
    public GameObject groupSwitchDenButton;
    public UI_MiniGameSplash miniGameSplash;
    public UI_MiniGame prefabMiniGame;
    public UI_EBook prefabEBook;
    public UI_MoviePlayer prefabMoviePlayer;
    /// <summary>
    /// groupBundleLoadInfo, labelBundleName and sliderBundleLoadInfo are used as parallel arrays;
    /// SetBundleInfo indexes the slider array with the label index, so it must be at least as long.
    /// </summary>
    public GameObject[]	groupBundleLoadInfo;
    public UILabel[] labelBundleName;
    public UISlider[] sliderBundleLoadInfo;
    public GameObject unreadJagsIcon;
    public UILabel unreadJagsNumber;
    public GameObject groupStoreButton;
    public UIButton chatButton;
    public GameObject groupChatCloseButton;
    public UIButton bubbleChatButton;
    public GameObject groupBubbleChatCloseButton;
    public GameObject groupBubbleChatOff;
    public GameObject groupTypeChatOffTutorial;
    public UILabel labelUsername;
    public UILabel labelCurrentLevel;
    public UILabel labelTutorial;
    public GameObject groupAvatarSwitching;
    /// <summary>
    /// Last icon texture copied from Avatar_Local; when the avatar's icon changes, MUpdate unloads
    /// this one before replacing it.
    /// </summary>
    Texture2D _avatarIcon;
    public UITexture textureAvatarCustomize;
    public UITexture textureAvatarAction;
    public UIButton avatarButton;
    public UIButton emoteButton;
    public UIButton currencyButton;
    /// <summary>
    /// Captured once by FindColliders during MAwake; colliders created or activated afterwards are
    /// not touched by ToggleBoxColliders.
    /// </summary>
    BoxCollider[] allColliders;
    public GameObject groupBlockInput;
    public GameObject groupInventoryAddedClothing;
    public GameObject groupInventoryAddedDenItem;
    /// <summary>
    /// True while HoldTween has the HUD in its faded state.
    /// </summary>
    public bool fadedHUD;
    public bool hudTimerStarted = false;

    public GameObject groupCurrentTreasureHunts;
    public UILabel labelCurrentTreasureHunts;

    public GameObject groupCurrentTreasureHunts2;

    public GameObject groupBuddyListAlert;
    public UILabel labelBuddyListAlert;

    public Transform tranformRightCenter;
    public GameObject groupLoading;
    public AvatarAccessorySetDef _currentAccessorySet;
    public GameObject groupDebugHUDOn;
    /// <summary>
    /// Set when the den tutorial is opened so MUpdate opens it at most once per HUD instance.
    /// </summary>
    public bool denTutorialOpened;
    public UILabel labelSmokeMode;
    public GameObject groupIsGuest;
    public GameObject sharedLoading;

    public UIButton buttonMap;
    public BoxCollider buttonNamebadge;
    /// <summary>
    /// Cached from buttonMap in MAwake; MUpdate switches it on only while the local avatar is
    /// moving in the world outside level "18713".
    /// </summary>
    BoxCollider _colliderButtonMap;

    /// <summary>
    /// Order matters: base wake first, then the instance is claimed so later helpers that go
    /// through instance work. The currency flag is forced off before CheckCurrencyStatusAndDisable
    /// so the currency panel starts hidden.
    /// </summary>
    public override void MAwake()
    {
        base.MAwake();
        _instance = this;

        UpdateUsernameLabel();
        currency.currencyIsOn = false;
        UpdateCurrencyCount();

        // buttonMap must be assigned in the inspector; GetComponent is called on it without a
        // check.
        _colliderButtonMap = buttonMap.GetComponent<BoxCollider>();

        // Each listener added here has a matching RemoveListener in MOnDestroy; adding a new one
        // means adding its removal there too.
        MessageDispatcher.AddListener("OnLogin", OnLoginEvent);
        MessageDispatcher.AddListener("OnCurrencyUpdate", OnCurrencyUpdate);
        MessageDispatcher.AddListener("OnCurrencyGifted", OnCurrencyGifted);
        MessageDispatcher.AddListener("OnHUDButtonPress", OnHudButtonPress);
        MessageDispatcher.AddListener("OnBuddyAdded", UpdateBuddyListAlert);
        MessageDispatcher.AddListener("Network.ep", OnJagPush);
    	MessageDispatcher.AddListener("Network.er", OnJagRead);
        MessageDispatcher.AddListener("Network.zg", OnUserVarGet);
        MessageDispatcher.AddListener("Network.fd", OnDisciplined);
        MessageDispatcher.AddListener("LevelLoaded", OnLevelLoaded);
        // Touch holds feed straight into HoldTween, fading the HUD and disabling its colliders
        // while a hold lasts.
        SingletonManagerBase<TouchManager>.instance.OnTouchHold += OnTouchHold;
        // Must run before anything calls ToggleBoxColliders, which iterates allColliders without a
        // null check.
        FindColliders();
        CheckCurrencyStatusAndDisable();
        // Calendar skinning is evaluated once at wake; a date becoming available later does not
        // re-skin this HUD.
        SetupCalendarSkin();
    }

    /// <summary>
    /// Mirrors MAwake by removing the same ten dispatcher handlers and the touch-hold subscription,
    /// so no message is delivered to a destroyed HUD.
    /// </summary>
    public override void MOnDestroy() {
        base.MOnDestroy();

        MessageDispatcher.RemoveListener("OnBuddyAdded", UpdateBuddyListAlert);
        MessageDispatcher.RemoveListener("Network.zg", OnUserVarGet);
        MessageDispatcher.RemoveListener("LevelLoaded", OnLevelLoaded);
        MessageDispatcher.RemoveListener("OnLogin", OnLoginEvent);
        MessageDispatcher.RemoveListener("OnCurrencyUpdate", OnCurrencyUpdate);
        MessageDispatcher.RemoveListener("OnCurrencyGifted", OnCurrencyGifted);
        MessageDispatcher.RemoveListener("OnHUDButtonPress", OnHudButtonPress);
        MessageDispatcher.RemoveListener("Network.ep", OnJagPush);
        MessageDispatcher.RemoveListener("Network.er", OnJagRead);
        MessageDispatcher.RemoveListener("Network.fd", OnDisciplined);
        SingletonManagerBase<TouchManager>.instance.OnTouchHold -= OnTouchHold;
    }

    /// <summary>
    /// The treasure hunt badge is recomputed every time the HUD is enabled, not only at wake.
    /// </summary>
    public override void MOnEnable() {
        base.MOnEnable();
        UpdateTreasureHuntCount();
    }

    /// <summary>
    /// Inspector entry tying a calendar def ID to a set of sprites to tint and objects to hide
    /// while that calendar date is available.
    /// </summary>
    [Serializable]
    public class CustomDateInfo
    {
        [RootSelector("CalendarRef", "CalendarChartData", false, true)]
        public string calendarDefID;
        public GameObject[] objectsOffIfAvailable;
        public ColorSprites spriteColorGroups;

        [Serializable]
        public class ColorSprites
        {
            public UISprite[] sprites;
            public Color spriteColor;
        }
    }
    public CustomDateInfo[] customDateInfo;

    /// <summary>
    /// For each entry whose calendar date is available, sets every listed sprite to spriteColor and
    /// deactivates every listed object. Unavailable entries leave the authored look untouched, and
    /// nothing is restored. If two available entries share a sprite, the later entry's color wins.
    /// </summary>
    void SetupCalendarSkin()
    {
        for (int i = 0; i < customDateInfo.Length; i++)
        {
            var cDate = customDateInfo[i];
            var isAvailable = SharedUtils.CalendarDateIsAvailable(cDate.calendarDefID);
            if (isAvailable)
            {
                for (int s = 0; s < customDateInfo[i].spriteColorGroups.sprites.Length; s++)
                {
                    customDateInfo[i].spriteColorGroups.sprites[s].color = customDateInfo[i].spriteColorGroups.spriteColor;
                }
                for (int x = 0; x < customDateInfo[i].objectsOffIfAvailable.Length; x++)
                {
                    SharedUtils.SetActiveUI(customDateInfo[i].objectsOffIfAvailable[x], false);
                }
            }
        }
    }

    /// <summary>
    /// The same flag drives both fading and collider disabling: a hold start fades the HUD and
    /// blocks its input, and releasing reverses both.
    /// </summary>
    void OnTouchHold(bool inHold)
    {
        HoldTween(inHold, inHold);
    }

    /// <summary>
    /// The group is hidden for zero or negative counts. The "n0" format adds culture-specific
    /// grouping with no decimals, e.g. 1234 shows as "1,234" under en-US.
    /// </summary>
    public void SetTreasureHuntCount(int inTreasureHuntCount)
    {
        SharedUtils.SetActiveUI(groupCurrentTreasureHunts, inTreasureHuntCount > 0);

        if (labelCurrentTreasureHunts != null)
        {
            labelCurrentTreasureHunts.text = inTreasureHuntCount.ToString("n0");
        }
    }

    /// <summary>
    /// Walks every treasure hunt schedule whose calendar entry is available and sorts its hunts
    /// into three buckets by date kind: RANGE, EVERYDAY, or any other kind. A hunt qualifies if it
    /// lists an allowed avatar, was not completed today, and the user owns one of those avatars, or
    /// includeOnlyPlayable is false. Only one bucket is returned, by priority: range, then other,
    /// then daily. Example: two daily hunts plus one range hunt yields a list holding just the
    /// range hunt.
    /// </summary>
    public List<TreasureHuntDef> GetTreasureHuntsAvailableToday(bool includeOnlyPlayable = true)
    {
        // Returns an empty list when the treasure hunt chart has no instance yet.
        if (ChartDataObject<TreasureHuntDef, TreasureHuntChartData>.instance == null) return new List<TreasureHuntDef>();

        var treasureHunts = new List<TreasureHuntDef>();
        var treasureHunts_dateRange = new List<TreasureHuntDef>();
        var treasureHunts_daily = new List<TreasureHuntDef>();

        for (int i = 0; i < ChartDataObject<TreasureHuntScheduleDef, TreasureHuntScheduleChartData>.instance.defList.Count; i++)
        {
            var treasureHuntScheduleDef = ChartDataObject<TreasureHuntScheduleDef, TreasureHuntScheduleChartData>.instance.defList[i];
            var calendarDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(treasureHuntScheduleDef.dateRef, true);

            // Schedules whose calendar entry is not currently available contribute nothing to any
            // bucket.
            if (!calendarDef.isAvailable)
            {
                continue;
            }

            if (calendarDef.date == CalendarDef.EDate.RANGE)
            {
                for (int j = 0; j < treasureHuntScheduleDef.treasureHuntRefArray.Count; j++)
                {
                    var treasureHuntDef = ChartDataObject<TreasureHuntDef, TreasureHuntChartData>.GetDefWithDefID(treasureHuntScheduleDef.treasureHuntRefArray[j], true);
                    // canPlay becomes true if the user owns at least one avatar of any allowed def
                    // ID; the loop runs through every entry, but the result is the same as
                    // stopping at the first match.
                    bool canPlay = false;
                    for (int k = 0; k < treasureHuntDef.allowedAvatars.Count; k++)
                    {
                        if (UserInfo.Me.GetNumAvatarsWithDefID(treasureHuntDef.allowedAvatars[k]) > 0)
                        {
                            canPlay = true;
                        }
                    }
                    if (treasureHuntDef != null &&
                        treasureHuntDef.allowedAvatars.Count > 0 &&
                        !UserInfo.Me.treasureHuntDefIdsCompletedToday.Contains(treasureHuntDef.defID) &&
                        (canPlay || !includeOnlyPlayable))
                    {
                        treasureHunts_dateRange.Add(treasureHuntDef);
                    }
                }
            }
            else if (calendarDef.date == CalendarDef.EDate.EVERYDAY)
            {
                for (int j = 0; j < treasureHuntScheduleDef.treasureHuntRefArray.Count; j++)
                {
                    var treasureHuntDef = ChartDataObject<TreasureHuntDef, TreasureHuntChartData>.GetDefWithDefID(treasureHuntScheduleDef.treasureHuntRefArray[j], true);
                    bool canPlay = false;
                    for (int k = 0; k < treasureHuntDef.allowedAvatars.Count; k++)
                    {
                        if (UserInfo.Me.GetNumAvatarsWithDefID(treasureHuntDef.allowedAvatars[k]) > 0)
                        {
                            canPlay = true;
                        }
                    }
                    if (treasureHuntDef != null &&
                        treasureHuntDef.allowedAvatars.Count > 0 &&
                        !UserInfo.Me.treasureHuntDefIdsCompletedToday.Contains(treasureHuntDef.defID) &&
                        (canPlay || !includeOnlyPlayable))
                    {
                        treasureHunts_daily.Add(treasureHuntDef);
                    }
                }
            }
            else
            {
                for (int j = 0; j < treasureHuntScheduleDef.treasureHuntRefArray.Count; j++)
                {
                    var treasureHuntDef = ChartDataObject<TreasureHuntDef, TreasureHuntChartData>.GetDefWithDefID(treasureHuntScheduleDef.treasureHuntRefArray[j], true);
                    bool canPlay = false;
                    for (int k = 0; k < treasureHuntDef.allowedAvatars.Count; k++)
                    {
                        if (UserInfo.Me.GetNumAvatarsWithDefID(treasureHuntDef.allowedAvatars[k]) > 0)
                        {
                            canPlay = true;
                        }
                    }
                    if (treasureHuntDef != null &&
                        treasureHuntDef.allowedAvatars.Count > 0 &&
                        !UserInfo.Me.treasureHuntDefIdsCompletedToday.Contains(treasureHuntDef.defID) &&
                        (canPlay || !includeOnlyPlayable))
                    {
                        treasureHunts.Add(treasureHuntDef);
                    }
                }
            }
        }

        // Buckets are never merged. Range hunts hide everything else, and daily hunts appear only
        // when no range or other-kind hunt qualifies.
        if (treasureHunts_dateRange.Count > 0)
        {
            return treasureHunts_dateRange;
        }
        else if (treasureHunts.Count > 0)
        {
            return treasureHunts;
        }
        else if (treasureHunts_daily.Count > 0)
        {
            return treasureHunts_daily;
        }
        else
        {
            return new List<TreasureHuntDef>();
        }
    }

    /// <summary>
    /// Uses the default includeOnlyPlayable = true, so the badge counts only hunts the user can
    /// start with avatars they own.
    /// </summary>
    public void UpdateTreasureHuntCount()
    {
        SetTreasureHuntCount(GetTreasureHuntsAvailableToday().Count);
    }

    /// <summary>
    /// Always returns null, so a caller gets no regions and must accept a null list.
    /// </summary>
    public List<Rect> GetIgnoredTouchRegions()
    {
        return null;
    }

    /// <summary>
    /// Runs every frame but does nothing until CoreBase&lt;Core&gt;.loaded is true. Most work here
    /// is idempotent polling; only the level-change block and the den tutorial check are one-shot.
    /// </summary>
    public override void MUpdate()
    {
        base.MUpdate();

        if (CoreBase<Core>.loaded == false) {
            return;
        }

        // Re-claims the singleton each frame, so whichever HUD is updating ends up as the
        // instance.
        if (_instance != this)
        {
            _instance = this;
        }

        // While the current level ID is "18713", treasure hunt group 2, the type-chat-off group
        // and the level label are hidden, the tutorial label is shown, and the namebadge collider
        // is disabled; every other level reverses all five.
        SharedUtils.SetActiveUI(this.groupCurrentTreasureHunts2, SingletonManagerBase<LevelManager>.instance.currentLevelID != "18713");
        SharedUtils.SetActiveUI(this.groupTypeChatOffTutorial, SingletonManagerBase<LevelManager>.instance.currentLevelID != "18713");
        SharedUtils.SetActiveUI(this.labelTutorial.gameObject, SingletonManagerBase<LevelManager>.instance.currentLevelID == "18713");
        SharedUtils.SetActiveUI(this.labelCurrentLevel.gameObject, SingletonManagerBase<LevelManager>.instance.currentLevelID != "18713");
        this.buttonNamebadge.enabled = SingletonManagerBase<LevelManager>.instance.currentLevelID != "18713";
        // The map button's disabled color uses SetColor(0,0,0,110) in level "18713" and
        // SetColor(0,0,0,0) elsewhere. Each branch compares first, so the property is written only
        // when the wanted color differs.
        if (SingletonManagerBase<LevelManager>.instance.currentLevelID == "18713" && this.buttonMap.disabledColor != SharedUtils.SetColor(0, 0, 0, 110)) {
            this.buttonMap.disabledColor = SharedUtils.SetColor(0, 0, 0, 110);
        } else if (SingletonManagerBase<LevelManager>.instance.currentLevelID != "18713" && this.buttonMap.disabledColor != SharedUtils.SetColor(0, 0, 0, 0)) {
            this.buttonMap.disabledColor = SharedUtils.SetColor(0, 0, 0, 0);
        }
        // When there is no local avatar or mover, this is skipped entirely and the map collider
        // keeps whatever state it had last.
        if (Avatar_Local.instance != null && Avatar_Local.instance.Mover != null && _colliderButtonMap != null) {
            this._colliderButtonMap.enabled = Avatar_Local.instance.Mover.State == ActorMoverState.MoveInWorld && SingletonManagerBase<LevelManager>.instance.currentLevelID != "18713";
        }

        // Exactly one of the customize and den buttons is active: customize in the user's own den,
        // the den button everywhere else. Guests never see the den-switch group.
        SharedUtils.SetActiveUI(this.denCustomizeButton, DenManager.MyDen);
        SharedUtils.SetActiveUI(this.m_denButton, !DenManager.MyDen);
        SharedUtils.SetActiveUI(groupSwitchDenButton, !UserInfo.Me.IsGuest);

        // The den tutorial opens when the user is in their own den, bit 0 of user var "20515" is
        // clear, this HUD has not opened it yet, the loading window is inactive, the user is
        // logged in and the server is not in fake mode. This method only reads the bit;
        // denTutorialOpened is what stops repeats for this instance.
        if(DenManager.MyDen && !UserInfo.Me.GetUserVarBit("20515", 0) && !denTutorialOpened && !UI_Window_Loading.instance.gameObject.activeSelf && NetworkManager.IsLoggedIn && !NetworkManager.IsFakeServerMode)
        {
        	denTutorialOpened = true;
        	WindowManager.OpenWindow("UI_Window_DenTutorial");
        }
        SharedUtils.SetActiveUI(groupIsGuest, UserInfo.Me.IsGuest);
        // Runs once per level ID change. The store button group is shown only for the three listed
        // store interior level IDs, and the HUD tweens in only for WORLD or DEN level types.
        if (_lastLevel != SingletonManagerBase<LevelManager>.instance.currentLevelID) {
            SharedUtils.SetActiveUI(groupStoreButton, SingletonManagerBase<LevelManager>.instance.currentLevelID == "Jamaa/Interior_Jam_Mart" || SingletonManagerBase<LevelManager>.instance.currentLevelID == "Sarepia_Forest/Interior_Flag_Store" || SingletonManagerBase<LevelManager>.instance.currentLevelID == "Jamaa/Interior_Store");
            _lastLevel = SingletonManagerBase<LevelManager>.instance.currentLevelID;

            if (SingletonManagerBase<LevelManager>.instance.currentLevelDef.levelType == ELevelType.WORLD || SingletonManagerBase<LevelManager>.instance.currentLevelDef.levelType == ELevelType.DEN)
            {
            	this.TweenIn();
            }
        }
        
        // The two currency toggles mirror currencyIsOn every frame: the off button is shown while
        // the panel is on, and the on button while it is off.
        SharedUtils.SetActiveUI(this.currency.groupCurrencyOffButton, currency.currencyIsOn);
        SharedUtils.SetActiveUI(this.currency.groupCurrencyOnButton, !currency.currencyIsOn);
        // When the avatar's icon reference changes, the old texture is released with
        // Resources.UnloadAsset before the new one is stored and pushed to both UI textures
        // through UpdateAvatarIcon.
        if (Avatar_Local.instance != null && Avatar_Local.instance.avatarIcon != null && _avatarIcon != Avatar_Local.instance.avatarIcon)
        {
        	if (_avatarIcon != null)
        	{
            	Resources.UnloadAsset(_avatarIcon);
            }
            _avatarIcon = Avatar_Local.instance.avatarIcon;
            instance.UpdateAvatarIcon();
        }
    }

    /// <summary>
    /// Shows the first bundle's path with the total count appended, e.g. path "x" with 3 bundles
    /// becomes "x (3)", and uses that bundle's WWW progress (0 to 1) for every slider. The list
    /// must be non-empty because index 0 is read unconditionally.
    /// </summary>
    public void SetBundleInfo(List<RuntimeBundle> inBundles) {
        string inFilename = inBundles[0].path + " (" + inBundles.Count + ")";
        var inProgress = inBundles[0].www.progress;

        for (int i = 0; i < labelBundleName.Length; i++)
        {
            // Slots with no label are skipped, and so is their slider.
            if (labelBundleName[i] != null) {
                labelBundleName[i].text = inFilename;
                sliderBundleLoadInfo[i].value = inProgress;
            }
        }
    }

    /// <summary>
    /// Only groupOnOff is toggled, so elements outside that group stay visible when the HUD is
    /// hidden.
    /// </summary>
    public void SetVisibility(bool inValue)
    {
        this.isVisible = inValue;
        SharedUtils.SetActiveUI(this.groupOnOff, inValue);
    }
    /// <summary>
    /// Attaches at most one mini-game UI per ID to a splash. If a child already carries the
    /// splash's miniGameID as its name, nothing happens. Otherwise the prefab is instantiated,
    /// given that name so later calls detect it, parented to the splash at local zero with identity
    /// rotation, scaled to 0.005 on every axis, and then set up.
    /// </summary>
    public void ExternalMiniGames(MiniGameSplash inMiniGameSplash, float inActivationDistance)
    {
        if (inMiniGameSplash == null)
        {
            Dbg.LogError("======================================= inMiniGameSplash is NULL!");
            return;
        }

        for (int i = 0; i < inMiniGameSplash.transform.childCount; i++)
        {
            Transform child = inMiniGameSplash.transform.GetChild(i);
            if (child.gameObject.name == inMiniGameSplash.miniGameID)
            {
                return;
            }
        }

        UI_MiniGame external = SharedUtils.Instance(this.prefabMiniGame, inMiniGameSplash.transform.position, SharedUtils.Identity) as UI_MiniGame;
        // The duplicate check above matches on this name, so the name has to be set before any
        // later call can find the child.
        external.gameObject.name = inMiniGameSplash.miniGameID;
        external.transform.parent = inMiniGameSplash.transform;
        external.transform.localPosition = SharedUtils.Zero;
        external.transform.localRotation = SharedUtils.Identity;
        external.transform.localScale = SharedUtils.One * 0.005f;
        external.activationDistance = inActivationDistance;
        external.Setup(inMiniGameSplash);
    }

    /// <summary>
    /// Same attach pattern as ExternalMiniGames, but every e-book child gets the fixed name
    /// "ebookSelection", so each splash holds at most one regardless of content.
    /// </summary>
    public void ExternalEBook(EBookSplash inEBookSplash)
    {
        string defaultEbookDefID = "ebookSelection";

        if (inEBookSplash == null)
        {
            Dbg.LogError("======================================= inEbookSplash is NULL!");
            return;
        }

        for (int i = 0; i < inEBookSplash.transform.childCount; i++)
        {
            Transform child = inEBookSplash.transform.GetChild(i);
            if (child.gameObject.name == defaultEbookDefID)
            {
                return;
            }
        }

        UI_EBook external = SharedUtils.Instance(this.prefabEBook, inEBookSplash.transform.position, SharedUtils.Identity) as UI_EBook;
        external.gameObject.name = defaultEbookDefID;
        external.transform.parent = inEBookSplash.transform;
        external.transform.localPosition = SharedUtils.Zero;
        external.transform.localRotation = SharedUtils.Identity;
        external.transform.localScale = SharedUtils.One * 0.005f;
        external.Setup(inEBookSplash);
    }

    /// <summary>
    /// Unlike the other two attach methods, the guard here is any existing child at all, not a name
    /// match, so a MoviePlayer that already has a child of any kind gets no UI.
    /// </summary>
    public void ExternalMoviePlayer(MoviePlayer inMoviePlayer)
    {
        if (inMoviePlayer == null || inMoviePlayer.transform.childCount > 0)
        {
            return;
        }

        UI_MoviePlayer external = SharedUtils.Instance(this.prefabMoviePlayer, inMoviePlayer.transform.position, SharedUtils.Identity) as UI_MoviePlayer;
        external.transform.parent = inMoviePlayer.transform;
        external.transform.localPosition = SharedUtils.Zero;
        external.transform.localRotation = SharedUtils.Identity;
        external.transform.localScale = SharedUtils.One * 0.005f;
        external.Setup(inMoviePlayer);
    }

    /// <summary>
    /// Loads the den named after the user's own UserName, passing false as the second argument.
    /// </summary>
    public void BtnClicked_Den()
    {
        SingletonManagerBase<LevelManager>.instance.LoadDenLevel(UserInfo.Me.UserName, false);
    }

    /// <summary>
    /// TweenOut and TweenIn play tween group 100 in opposite directions with different final flags.
    /// </summary>
    public void TweenOut()
    {
        UIUtils.PlayTweenGroup(this.gameObject, 100, false, true);
    }

    public void TweenIn()
    {
        Dbg.Log("Tweenign Hud In");
        UIUtils.PlayTweenGroup(this.gameObject, 100, true, false);
    }

    /// <summary>
    /// Plays tween group 200 in the direction of InBool, enables the collected colliders only when
    /// disableColliders is false, and stores the fade state. fadeIfInactive always ends up as the
    /// inverse of InBool.
    /// </summary>
    public void HoldTween(bool InBool, bool disableColliders)
    {
        UIUtils.PlayTweenGroup(this.gameObject, 200, InBool, true);
        ToggleBoxColliders(!disableColliders);
        fadedHUD = InBool;
        if (InBool == false) {
            fadeIfInactive = true;
        } else {
            fadeIfInactive = false;
        }
    }

    /// <summary>
    /// Uses tween group 300, the same group as TweenBottomCornersOut, but with a final argument of
    /// false instead of true.
    /// </summary>
    public void MoveTRButtons(bool InDirection)
    {
        UIUtils.PlayTweenGroup(this.gameObject, 300, InDirection, false);
    }

    /// <summary>
    /// A usable def ID (not null, not empty, not "-1", not "0") always wins and is localized.
    /// Otherwise guests see the localized key "21145" and other users see the raw name. Example:
    /// ("MyRoom", "0") for a guest shows key 21145's text, not "MyRoom".
    /// </summary>
    public void SetRoomName(string inDisplayName, string inDisplayNameDefID)
    {
        if (!String.IsNullOrEmpty(inDisplayNameDefID) && inDisplayNameDefID != "-1" && inDisplayNameDefID != "0")
        {
            this.labelCurrentLevel.text = LocalizationChartData.GetString(inDisplayNameDefID);
        }
        else
        {
            if (UserInfo.Me.IsGuest)
            {
                this.labelCurrentLevel.text = LocalizationChartData.GetString("21145");
            }
            else
            {
                this.labelCurrentLevel.text = inDisplayName;
            }
        }
    }

    public void ToggleBundleLoadInfo(bool inBool)
    {
        for (int i = 0; i < groupBundleLoadInfo.Length; i++)
        {
            SharedUtils.SetActiveUI(groupBundleLoadInfo[i], inBool);
        }
    }

    /// <summary>
    /// The status is stored boxed and unboxed as int before the enum cast, so it has to arrive as
    /// an int. Only a successful login refreshes the unread count and the chat permission.
    /// </summary>
    void OnLoginEvent(IMessage inMsg)
    {
        var response = inMsg as DictionaryMessage;
        LoginStatus inLoginStatus = (LoginStatus)(int)response["status"];
        if (inLoginStatus == LoginStatus.Success)
        {
            UpdateUnreadJags();
            UpdateCanChat();
        }
    }
	/// <summary>
	/// Only disciplineId "fc" causes a refresh of chat permission; every other ID is ignored.
	/// </summary>
	void OnDisciplined(IMessage inMsg)
    {
    	DictionaryMessage response = (DictionaryMessage)inMsg;
        string disciplineId = (String)response["disciplineId"];
        switch(disciplineId)
    	{
    		case "fc" :
			    UpdateCanChat();
    		break;
    	}
    }
    /// <summary>
    /// Opens the treasure hunt map automatically after leaving level "20976", but only if at least
    /// one playable hunt is available today.
    /// </summary>
    void OnLevelLoaded(IMessage inMessage)
    {
        if (SingletonManagerBase<LevelManager>.instance.previousLevelID == "20976" && GetTreasureHuntsAvailableToday().Count > 0)
        {
            BtnClicked_TreasureHunts();
        }
    }

    /// <summary>
    /// Shows the bubble-chat-off overlay when the user is not allowed to bubble chat.
    /// </summary>
    public void UpdateCanChat()
    {
        SharedUtils.SetActiveUI(this.groupBubbleChatOff, !UserInfo.Me.CanBubbleChat);
    }

    /// <summary>
    /// The "#" custom format renders 0 as an empty string, so at zero the label goes blank and the
    /// icon hides; 5 renders as "5".
    /// </summary>
    public void UpdateUnreadJags()
    {
        int numJags = UserInfo.Me.NumUnreadJags;
        this.unreadJagsNumber.text = numJags.ToString("#");
        SharedUtils.SetActiveUI(this.unreadJagsIcon, numJags > 0);
    }

    public void BtnClicked_Store2D()
    {
        Dbg.LogWarning("Disabled full 2D shop to make wallpaper and flooring work properly.");
    }

    /// <summary>
    /// Shows the loading group and hides the HUD before the bundled window coroutine starts on
    /// SYBEVAN. The completion callback takes no action, so this method does not undo either
    /// change.
    /// </summary>
    public void BtnClicked_SwitchAvatar()
    {
        Loading(true);
        SetVisibility(false);
        SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_AvatarSwitch", OnAvatarSwitchWindowDownloaded));
    }

    void OnAvatarSwitchWindowDownloaded(UIWindow inWindow)
    {
    }

    /// <summary>
    /// When no User is set yet, for example at wake before login, the label keeps its previous
    /// text.
    /// </summary>
    public void UpdateUsernameLabel()
    {
        if (UserInfo.Me.User != null)
        {
            this.labelUsername.text = UserInfo.Me.User.GetUserName(true);
        }
    }

    /// <summary>
    /// Click tweens 88 to 92 are separate groups, one per button, and each is played forward.
    /// </summary>
    public void PlayClickTween_Actions()
    {
        UIUtils.PlayTweenGroup(this.gameObject, 88, true, true);
    }

    public void PlayClickTween_Emotes()
    {
        UIUtils.PlayTweenGroup(this.gameObject, 89, true, true);
    }

    public void PlayClickTween_BubbleChat()
    {
        UIUtils.PlayTweenGroup(this.gameObject, 90, true, true);
    }

    public void PlayClickTween_Chat()
    {
        UIUtils.PlayTweenGroup(this.gameObject, 91, true, true);
    }

	public void PlayClickTween_JamCam()
    {
        UIUtils.PlayTweenGroup(this.gameObject, 92, true, true);
    }

    public void CloseEmoteWindow()
    {
        WindowManager.CloseWindow("Window_Emotes");
    }

    public void CloseActionsWindow()
    {
        WindowManager.CloseWindow("Window_Actions");
    }

    public void CloseChatWindow()
    {
        WindowManager.CloseWindow("UI_Window_Chat");
    }

    public void CloseBubbleChatWindow()
    {
        WindowManager.CloseWindow("UI_Window_BubbleChat");
    }

    public void ToggleDenCustomizeButton(bool inBool)
    {
        SharedUtils.SetActiveUI(this.denCustomizeButton, inBool);
    }

    /// <summary>
    /// Toggling an active button off and straight back on re-runs its enable-time behaviour;
    /// inactive buttons are left as they are.
    /// </summary>
    public void RefreshDenButtons()
    {
        if (this.denCustomizeButton.activeSelf)
        {
            SharedUtils.SetActiveUI(this.denCustomizeButton, false);
            SharedUtils.SetActiveUI(this.denCustomizeButton, true);
        }
        if (this.m_denButton.activeSelf)
        {
            SharedUtils.SetActiveUI(this.m_denButton, false);
            SharedUtils.SetActiveUI(this.m_denButton, true);
        }
    }

    public void TweenBottomOut(bool inBool)
    {
        UIUtils.PlayTweenGroup(this.gameObject, 101, inBool, true);
    }

    public void ToggleChatCloseButton(bool inBool)
    {
        SharedUtils.SetActiveUI(this.groupChatCloseButton, inBool);
    }

    public void TweenChatHistoryOut(bool inBool)
    {
        UIUtils.PlayTweenGroup(this.gameObject, 128, inBool, true);
    }

    /// <summary>
    /// The bubble chat close button and the bubble chat button are mutually exclusive.
    /// </summary>
    public void ToggleBubbleChatCloseButton(bool inBool)
    {
        SharedUtils.SetActiveUI(this.groupBubbleChatCloseButton, inBool);
        SharedUtils.SetActiveUI(this.bubbleChatButton.gameObject, !inBool);
    }

    public void TweenBottomCornersOut(bool inBool)
    {
        UIUtils.PlayTweenGroup(this.gameObject, 300, inBool, true);
    }

    /****buttons for transition into denCustomize****/
    public void BtnClicked_Mode_Customize()
    {
        // Nothing happens unless a local avatar exists and its mover is in MoveInWorld. Otherwise
        // the HUD tweens out, den customize mode is entered, the chat history panel is hidden and
        // the customize window opens.
        if (Avatar_Local.instance == null || Avatar_Local.instance.Mover.State != ActorMoverState.MoveInWorld)
        {
            return;
        }
        UI_HUD.instance.TweenOut();

        SingletonManagerBase<DenManager>.instance.CustomizeDen(true);
        SharedUtils.SetActiveUI(UI_ChatHistory.instance.chatHistory.panelChatHistoryPanel.gameObject, false);
        WindowManager.OpenWindow("UI_Window_DenCustomize");
    }

    /// <summary>
    /// Same sequence as BtnClicked_SwitchAvatar: loading shown, HUD hidden, bundled window opened
    /// on SYBEVAN with a callback that takes no action.
    /// </summary>
    public void BtnClicked_CustomizeAvatar()
    {
        Loading(true);
        instance.SetVisibility(false);
        SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_AvatarCustomize", OnCustomizerDownloaded));
    }

    void OnCustomizerDownloaded(UIWindow inWindow)
    {
    }

    /// <summary>
    /// Adds 1 to the achievement with ID "26179".
    /// </summary>
    public void BtnClicked_TestAchievements()
    {
        SingletonManagerBase<AchievementManager>.instance.UpdateAchievement("26179", 1);
    }

    /// <summary>
    /// These window buttons show the loading group and open the window by name; none of them clears
    /// the loading group.
    /// </summary>
    public void BtnClicked_OpenBuddyList()
    {
        Loading(true);
        WindowManager.OpenWindow("UI_Window_BuddyList");
    }

    public void BtnClicked_Settings()
    {
        Loading(true);
        WindowManager.OpenWindow("UI_Window_Settings");
    }

    public void BtnClicked_JagInbox()
    {
        Loading(true);
        WindowManager.OpenWindow("UI_Window_Mail");
    }

    public void BtnClicked_TreasureHunts()
    {
        Loading(true);
        WindowManager.OpenWindow("UI_Window_TreasureHuntMap");
    }

    /// <summary>
    /// Prefers the custom keyboard when it is available and only opens it if it is not already
    /// open. Otherwise it falls back to the chat window.
    /// </summary>
    public void OpenChat()
    {
        if (KeyboardManager.CustomKeyboardAvailable)
        {
            if (!SingletonManagerBase<KeyboardManager>.instance.IsOpen)
            {
                SingletonManagerBase<KeyboardManager>.instance.Open(KeyboardType.Chat);
            }
        }
        else
        {
            WindowManager.OpenWindow("UI_Window_Chat");
        }
    }
    public void BtnClicked_Chat()
    {
        OpenChat();
    }

    public void TweenTopLeftOut(bool inBool)
    {
        UIUtils.PlayTweenGroup(this.gameObject, 106, inBool, true);
    }

    public void TweenTopRightOut(bool inBool)
    {
        UIUtils.PlayTweenGroup(this.gameObject, 107, inBool, true);
    }

    /// <summary>
    /// Flips the panel state and plays both sounds whichever direction the toggle went.
    /// </summary>
    public void BtnClicked_ToggleCurrency()
    {
        if (currency.currencyIsOn == true)
        {
            HideCurrency();
        }
        else
        {
            ShowCurrency();
        }
        SingletonManagerBase<AudioManager>.instance.PlaySound("17678", Vector3.zero);
        SingletonManagerBase<AudioManager>.instance.PlaySound("1979", Vector3.zero);
    }

    /// <summary>
    /// The flag is set before CheckCurrencyStatusAndDisable so that call activates the currency
    /// group. The parties window is closed, since BtnClicked_Parties hides currency in turn. The
    /// sapphire row appears only when the balance is above zero, then tween 44 plays forward and
    /// the counts are refreshed.
    /// </summary>
    public void ShowCurrency()
    {
        currency.currencyIsOn = true;
        WindowManager.CloseWindow("UI_Window_Parties");
        CheckCurrencyStatusAndDisable();
        if (UserInfo.Me.Sapphires > 0)
        {
            SharedUtils.SetActive(this.currency.groupSapphires, true);
        }
        else
        {
            SharedUtils.SetActive(this.currency.groupSapphires, false);
        }
        UIUtils.PlayTweenGroup(this.gameObject, 44, true, true);
        UpdateCurrencyCount();
    }

    /// <summary>
    /// Only the tween is reversed; groupCurrency stays active until CheckCurrencyStatusAndDisable
    /// next runs.
    /// </summary>
    public void HideCurrency()
    {
        currency.currencyIsOn = false;
        UIUtils.PlayTweenGroup(this.gameObject, 44, false, true);
    }

    public void CheckCurrencyStatusAndDisable()
    {
        SharedUtils.SetActiveUI(this.currency.groupCurrency, currency.currencyIsOn);
    }

    public void UpdateCurrencyCount()
    {
        currency.labelGemCount.text = SharedUtils.FormatNumber(UserInfo.Me.Gems);
        currency.labelSapphireCount.text = SharedUtils.FormatNumber(UserInfo.Me.Sapphires);
    }

    /// <summary>
    /// Hides the HUD and shows loading while the map bundle downloads. OnMapDownloaded clears
    /// loading but leaves the HUD hidden.
    /// </summary>
    public void BtnClicked_OpenMap()
    {
        Loading(true);
        SetVisibility(false);
        SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Map3D", OnMapDownloaded));
    }

    /// <summary>
    /// Relies on UI_Window_Map3D.instance already being set when the download callback fires.
    /// </summary>
    void OnMapDownloaded(UIWindow inWindow)
    {
        Loading(false);
        Dbg.Log("MapDownloaded");
        UI_Window_Map3D.instance.Setup();
    }

    private void OnCurrencyUpdate(IMessage inMsg)
    {
        UpdateCurrencyCount();
    }

    private void OnUserVarGet(IMessage inMsg)
    {
        UpdateBuddyListAlert();
    }

    /// <summary>
    /// Dispatcher-shaped overload for "OnBuddyAdded" that forwards to the parameterless refresh.
    /// </summary>
    private void UpdateBuddyListAlert(IMessage inMsg)
    {
        UpdateBuddyListAlert();
    }

	/// <summary>
	/// A pushed message refreshes the unread count, plays the notification sound, and plays tween
	/// group 666 on the singleton's object.
	/// </summary>
	private void OnJagPush(IMessage inMsg)
	{
	    UpdateUnreadJags();
        SingletonManagerBase<AudioManager>.instance.PlaySound("19739", Vector3.zero);
		UIUtils.PlayTweenGroup(instance.gameObject, 666, true, true);
	}

	private void OnJagRead(IMessage inMsg) {
		UpdateUnreadJags();
    }

    public void UpdateBuddyListAlert(){
        
        UpdateBuddyAlert();
        
    }

    /// <summary>
    /// The label always shows the buddy count. The alert group is shown only when bit 2 of user var
    /// "20515" is clear, there is at least one buddy, and the level is not "18713".
    /// </summary>
    private void UpdateBuddyAlert(){

        labelBuddyListAlert.text = SingletonManagerBase<BuddyManager>.instance.Buddies.Count.ToString();
        bool showBuddyAlert = UserInfo.Me.GetUserVarBit("20515", 2);
        SharedUtils.SetActiveUI(groupBuddyListAlert, (!showBuddyAlert) && SingletonManagerBase<BuddyManager>.instance.Buddies.Count > 0 && SingletonManagerBase<LevelManager>.instance.currentLevelID != "18713");
    }

    /// <summary>
    /// The three fields are read as boxed ints and must be ints. The local named currency shadows
    /// the currency field inside this method. Amount 1 selects the singular key, and any other
    /// amount the plural, e.g. 250 Gems gives "17202" formatted with FormatNumber(250).
    /// </summary>
    void OnCurrencyGifted(IMessage inMsg)
    {
        DictionaryMessage response = (DictionaryMessage)inMsg;
        CurrencyType currency = (CurrencyType)(int)response["currencyType"];
        CurrencyGiftType giftType = (CurrencyGiftType)(int)response["currencyGiftType"];
        int amount = (int)response["currencyChange"];
        if (SingletonManagerBase<WindowManager>.instance.debugVerbose)
        {
            Dbg.Log("OnCurrencyGifted: currency=" + currency + ", giftType=" + giftType + ", amount=" + amount);
        }

        string inLocKey = null;
        switch (currency)
        {
            case CurrencyType.Gems:
                if (amount == 1) {
                    inLocKey = "17200";
                } else {
                    inLocKey = "17202";
                }
                break;
            case CurrencyType.Sapphires:
                if (amount == 1) {
                    inLocKey = "17203";
                } else {
                    inLocKey = "17201";
                }
                break;
        }

        // Currency types other than Gems and Sapphires leave the key null, so no popup appears. A
        // popup is queued only for InGameMod and WebAdminPanel gifts; other gift types pass
        // silently.
        if (inLocKey != null) {
            switch (giftType) {
                case CurrencyGiftType.InGameMod:
                case CurrencyGiftType.WebAdminPanel:
                    WindowManager.QueuePopupOK(LocalizationChartData.Format(inLocKey, new object[] { SharedUtils.FormatNumber(amount) }), "", null);
                    break;
            }
        }
    }

    /// <summary>
    /// Each UI texture's current texture is unloaded only if it differs from the new icon, so the
    /// icon is never unloaded from under itself. NGUI's MakePixelPerfect then sizes each widget to
    /// the texture.
    /// </summary>
    public void UpdateAvatarIcon()
    {
        if (textureAvatarCustomize.mainTexture != _avatarIcon)
        {
            Resources.UnloadAsset(textureAvatarCustomize.mainTexture);
        }
        if (textureAvatarAction.mainTexture != _avatarIcon)
        {
            Resources.UnloadAsset(textureAvatarAction.mainTexture);
        }
        textureAvatarCustomize.mainTexture = _avatarIcon;
        textureAvatarCustomize.MakePixelPerfect();
        textureAvatarAction.mainTexture = _avatarIcon;
        textureAvatarAction.MakePixelPerfect();
    }

    /// <summary>
    /// The JamCam menu closes first in both branches. Without permission an OK popup with key
    /// "2803" is queued, and its callback closes the chat window; otherwise the bubble chat window
    /// opens with its click tween.
    /// </summary>
    public void BtnClicked_BubbleChat()
    {
        WindowManager.CloseWindow("window_JamCam_Menu");
        if (!UserInfo.Me.CanBubbleChat)
        {
            WindowManager.QueuePopupOK(LocalizationChartData.GetString("2803"), null, (string lambda) =>
            {
                WindowManager.CloseWindow("UI_Window_Chat");
            });
        }
        else
        {
            WindowManager.OpenWindow("UI_Window_BubbleChat");
            PlayClickTween_BubbleChat();
        }
    }

    /// <summary>
    /// Actions, emotes, bubble chat and the JamCam menu are kept exclusive: opening one of the
    /// first two closes the other three.
    /// </summary>
    public void BtnClicked_Actions()
    {
        WindowManager.CloseWindow("Window_Emotes");
        WindowManager.CloseWindow("UI_Window_BubbleChat");
        WindowManager.CloseWindow("window_JamCam_Menu");
        WindowManager.OpenWindow("Window_Actions");
    }

    public void BtnClicked_Emotes()
    {
        WindowManager.CloseWindow("Window_Actions");
        WindowManager.CloseWindow("UI_Window_BubbleChat");
        WindowManager.CloseWindow("window_JamCam_Menu");
        WindowManager.OpenWindow("Window_Emotes");
    }

    /// <summary>
    /// groupDebugHUDOn is shown as the way back; DebugShowUI reverses all three changes.
    /// </summary>
    public void DebugHideUI()
    {
        SharedUtils.SetActiveUI(UI_Debug.instance.groupOnOff, false);
        SharedUtils.SetActiveUI(this.groupDebugHUDOn, true);
        SetVisibility(false);
    }

    public void DebugShowUI()
    {
        SharedUtils.SetActiveUI(UI_Debug.instance.groupOnOff, true);
        instance.SetVisibility(true);
        SharedUtils.SetActiveUI(this.groupDebugHUDOn, false);
    }

    /// <summary>
    /// Asks for confirmation with localized yes/no labels; nothing happens until OnConfirmLogOut
    /// receives the answer.
    /// </summary>
    public void BtnClicked_LogOut()
    {
        WindowManager.QueuePopupYesNo(LocalizationChartData.GetString("17697"), String.Empty, OnConfirmLogOut, LocalizationChartData.GetString("17520"), LocalizationChartData.GetString("2561"));
    }
    void OnConfirmLogOut(string inButton)
    {
        // Only "btn_yes" acts: the core is reset with SplashError.NONE and then the settings
        // window is closed.
        if (inButton == "btn_yes")
        {
	        SharedUtils.CoreReset(SplashError.NONE);
            WindowManager.CloseWindow("UI_Window_Settings");
        }
    }

    /// <summary>
    /// Unity's GetComponentsInChildren without an includeInactive argument skips inactive objects,
    /// so colliders on children inactive at wake are never captured.
    /// </summary>
    void FindColliders()
    {
        allColliders = this.GetComponentsInChildren<BoxCollider>();
    }

    /// <summary>
    /// After switching every captured collider, the new state is broadcast as
    /// "OnHUDToggleColliders" so other listeners can follow.
    /// </summary>
    public void ToggleBoxColliders(bool inValue)
    {
        for (int i = 0; i < allColliders.Length; i++)
        {
            allColliders[i].enabled = inValue;
        }
        MessageDispatcher.SendMessage("OnHUDToggleColliders", inValue);
    }

    public void ToggleInputBlocker(bool InValue)
    {
        SharedUtils.SetActiveUI(this.groupBlockInput, InValue);
    }

    /// <summary>
    /// Deactivating before reactivating restarts the indicator's enable-driven effects. A coroutine
    /// on SYBEVAN hides it again after 1 second, so it runs even if this HUD is disabled.
    /// </summary>
    public void PlayInventoryAddedClothing()
    {
        UIUtils.PlayTweenGroup(this.gameObject, 110, true, true);
        SharedUtils.SetActiveUI(this.groupInventoryAddedClothing, false);
        SharedUtils.SetActiveUI(this.groupInventoryAddedClothing, true);
        SYBEVAN.instance.StartCoroutine(ToggleObject(this.groupInventoryAddedClothing, 1.0f, false));
    }

    /// <summary>
    /// Same restart-and-hide sequence as the clothing indicator, using tween group 111 and the den
    /// item group.
    /// </summary>
    public void PlayInventoryAddedDenItem()
    {
        UIUtils.PlayTweenGroup(this.gameObject, 111, true, true);
        SharedUtils.SetActiveUI(this.groupInventoryAddedDenItem, false);
        SharedUtils.SetActiveUI(this.groupInventoryAddedDenItem, true);
        SYBEVAN.instance.StartCoroutine(ToggleObject(this.groupInventoryAddedDenItem, 1.0f, false));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a zero or reduced timescale lengthens the delay before
    /// the object is set.
    /// </summary>
    IEnumerator ToggleObject(GameObject inObject, float InDelay, bool InValue)
    {
        yield return new WaitForSeconds(InDelay);
        SharedUtils.SetActiveUI(inObject, InValue);
    }

    /// <summary>
    /// Registered for "OnHUDButtonPress" but takes no action.
    /// </summary>
    void OnHudButtonPress(IMessage inMsg)
    {
    }

    /// <summary>
    /// Shows loading, closes every window, then opens parties, and hides the currency panel if it
    /// was showing, since the two panels are not shown together.
    /// </summary>
    public void BtnClicked_Parties()
    {
        Loading(true);

        WindowManager.CloseAll();
        WindowManager.OpenWindow("UI_Window_Parties");

        if (currency.currencyIsOn)
        {
            HideCurrency();
        }
    }

    public void BtnClicked_Games()
    {
        Loading(true);
        WindowManager.OpenWindow("UI_Window_Games");
    }

    public void BtnClicked_DailyGifts()
    {
        Loading(true);
        WindowManager.OpenWindow("UI_Window_DailyGifts");
    }

    /// <summary>
    /// Users with more than one avatar go straight to the map. Everyone else gets a yes/no offer.
    /// On yes, compared case-insensitively, the parties window is closed, the HUD tweens out, and
    /// the avatar create window is opened and configured for Purchase mode both in its open
    /// callback and on the returned window, whichever yields it.
    /// </summary>
    public void BtnClicked_TreasureHuntMap()
    {
        if (UserInfo.Me.User.Avatars.Count > 1)
        {
            WindowManager.CloseAll();
            WindowManager.OpenWindow("UI_Window_TreasureHuntMap");
        }
        else
        {
            WindowManager.QueuePopupYesNo(LocalizationChartData.GetString("19904"), LocalizationChartData.GetString("18154"), (s) =>
            {
                if (s.ToLowerInvariant() == "btn_yes")
                {
                    if (WindowManager.GetWindow("UI_Window_Parties"))
                    {
                        WindowManager.GetWindow("UI_Window_Parties").Close();
                    }
                    UI_HUD.instance.TweenOut();
                    var window = WindowManager.OpenWindow("UI_Window_AvatarCreate", (wind) =>
                    {
                        var avatarScreen = wind as UI_Window_AvatarCreate;
                        if (avatarScreen != null)
                        {
                            avatarScreen.selectionMode.mode = UI_Window_AvatarCreate.SelectionMode.Mode.Purchase;
                            avatarScreen.ApplyModeBasedSettings();
                            avatarScreen.BuildButtons(null);
                        }
                    }) as UI_Window_AvatarCreate;
                    if (window != null)
                    {
                        window.selectionMode.mode = UI_Window_AvatarCreate.SelectionMode.Mode.Purchase;
                        window.ApplyModeBasedSettings();
                        window.BuildButtons(null);
                    }

                }
            }, LocalizationChartData.GetString("19905"), LocalizationChartData.GetString("2561"));
        }
    }

    /// <summary>
    /// Opens the purchase window with an empty list of IDs after showing loading.
    /// </summary>
    public void BtnClicked_IAP()
    {
        Loading(true);
        UI_Window_IAP.Open(new List<string>());
    }

    /// <summary>
    /// Each lock check runs as a coroutine on SYBEVAN, so results arrive after this method returns.
    /// </summary>
    public void UpdateGuestLockedButtons()
    {
        // Only active ULButtonLock children are found, because inactive objects are skipped by
        // default.
        var childButtons = this.gameObject.transform.GetComponentsInChildren<UI_ButtonLock>();
        for (int i = 0; i < childButtons.Length; i++)
        {
            SYBEVAN.instance.StartCoroutine(childButtons[i].CheckLock(true));
        }
    }

    /// <summary>
    /// Only guests get a response: the upsell bundle is downloaded and, in its callback, set up for
    /// account creation focused on the journal. Non-guest presses do nothing.
    /// </summary>
    public void BtnClicked_NameBadge()
    {
        if (UserInfo.Me.IsGuest)
        {
            Loading(true);
            SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Upsell", OnUpsellWindowDownloaded));
        }
    }

    void OnUpsellWindowDownloaded(UIWindow inWindow)
    {
        Loading(false);
        UI_Window_Upsell window = inWindow as UI_Window_Upsell;
        if (window != null)
        {
            SYBEVAN.instance.StartCoroutine(window.Setup(UI_Window_Upsell.ETYPE.CREATEACCOUNT, UI_Window_Upsell.ECreateAccountFocus.JOURNAL));
        }
    }

    /// <summary>
    /// The single switch for the loading group; many button handlers turn it on and some download
    /// callbacks turn it off.
    /// </summary>
    public void Loading(bool inBool)
    {
        SharedUtils.SetActiveUI(this.groupLoading, inBool);
    }

    public void BtnClicked_ChangeDen()
    {
        WindowManager.OpenWindow("UI_Window_DenSelection");
    }

    /// <summary>
    /// Serializable pair of a top bar group and its label, exposed through keyboardTopBar.
    /// </summary>
    [Serializable]
    public class UIKeyboardTopBar
    {
        public GameObject groupKeyboardTopBar;
        public UILabel labelKeyboardTopBar;
    }
    public UIKeyboardTopBar keyboardTopBar;

    /// <summary>
    /// Inspector bundle for the currency panel. currencyIsOn is its single state flag, read by
    /// MUpdate every frame to choose which toggle button shows.
    /// </summary>
    [Serializable]
    public class UICurrency
    {
        public GameObject groupCurrency;
        public GameObject groupCurrencyOnButton;
        public GameObject groupCurrencyOffButton;

        public UILabel labelGemCount;
        public UILabel labelSapphireCount;

        public bool currencyIsOn;

        public UITweener tween;

        public GameObject groupSapphires;
    }
    public UICurrency currency;
}
