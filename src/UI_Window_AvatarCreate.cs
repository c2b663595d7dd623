/*
 * Drives the avatar-picking screen for two modes: choosing a first avatar while creating an
 * account, and buying another avatar. BuildButtons makes one button per avatar def, and selecting
 * a button waits for its preview to finish building. The preview is then shown in front of a 3D
 * camera, with a price tag when buying. Creating opens a name window, whose callback either
 * requests an avatar add (Purchase) or runs guest-account creation, fast pass or login. Network
 * replies arrive through MessageDispatcher listeners that each handler removes itself. A shared
 * 10-second timeout on SYBEVAN guards the login steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Window_AvatarCreate : FENSANOR.NGUI.UIWindow {

    /// <summary>
    /// Static handle to the live window. It is set in MOnEnable and OnOpen, and cleared in
    /// MOnDisable and OnClose, so it is null whenever the window is not active.
    /// </summary>
    public static UI_Window_AvatarCreate instance = null;

    /// <summary>
    /// Holds the current mode and the two object groups that ApplyModeBasedSettings switches on or
    /// off to match that mode.
    /// </summary>
    [Serializable]
    public class SelectionMode {

        public enum Mode {
            AccountCreation,
            Purchase
        }

        public Mode mode = Mode.AccountCreation;

        public GameObject[] accountCreationOnObjects;

        public GameObject[] purchaseOnObjects;
    }

    /// <summary>
    /// Changed by several flows. OnClose resets it to Purchase, and InitFlow, SetCreateAccountMode
    /// and the login button set it back to AccountCreation.
    /// </summary>
    public SelectionMode selectionMode;

    /// <summary>
    /// Created only in BtnClicked_CreateAccount_Next. It collects the avatar def and the three name
    /// ids, which are later sent for guest-account creation or fast pass.
    /// </summary>
    public CreateAccountInfo CreateAccountInfo {
        get;
        private set;
    }


    /// <summary>
    /// Serialized camera anchor set. It is not read anywhere in this class.
    /// </summary>
    [Serializable]
    public struct CameraMove {
        public Transform transLeft;
        public Transform transCenter;
        public Transform transOut;
        public TweenTransform tween;
        public Camera camera;
    }

    public UIScrollView scrollView;
    public UILabel labelUserName;
    public GameObject groupUserInfo;

    public Camera camera3D;
    [Header("Create/Play")]
    public bool isOwned;
    public GameObject groupPriceTag;
    public UILabel bundleItemPrice;
    public UISprite spritePriceTagBG;
    public UISprite bundleItemCurrency;

    /// <summary>
    /// The def of the avatar last chosen for buying or creating. UpdateBundleInfo sets it, and
    /// BtnClicked_CreateAvatar and OnCurrencyUpdate read it.
    /// </summary>
    AvatarDef _thisAvatarDef;

    public GameObject group2DUI;
    public GameObject group3DUI;

    public Transform avatarParent;

    public bool cameFromSwitchWindow = false;

    public bool oldCreateAccount;

    public CameraMove cam;
    public UI_Btn_AvatarSelect buttonPrefab;
    public UIGrid buttonGrid;

    /// <summary>
    /// Buttons in display order. Index 0 is the entry BuildButtons selects, and prepended buttons
    /// are inserted there.
    /// </summary>
    public List<UI_Btn_AvatarSelect> _buttons = new List<UI_Btn_AvatarSelect>();
    /// <summary>
    /// Sounds started for the current preview, kept so SpawnAvatar can stop any still playing when
    /// the selection changes.
    /// </summary>
    List<RuntimeAudioObject> _audio = new List<RuntimeAudioObject>();

    public UITexture selectedSprite;

    public AnimationCurve scaleCurve;

    public GameObject groupLoading;
    public GameObject groupNameBadge;
    public UILabel labelAvatarName;

    public UIButton playButton;
    public UIButton buttonLoginExisting;
    public UIButton buttonBuy;
    public GameObject groupAvatarAvailable;
    public GameObject gorupAvatarNotAvailable;

    /// <summary>
    /// Id of the avatar returned by a successful add. int.MinValue means there is none pending.
    /// Play and OnAvatarData compare against it, and Play resets it once the default look is
    /// applied.
    /// </summary>
    int _createdAvatarId = int.MinValue;

    RuntimeAudioObject _currentSelectSound;

    /// <summary>
    /// True when the selected avatar is sold by in-app purchase and its def is not yet unlocked.
    /// BtnClicked_CreateAvatar then opens the IAP window instead of the name window, and MUpdate
    /// hides the price tag.
    /// </summary>
    bool _selectedIsIAP;

    public GameObject groupPurchaseCreationUI;
    public bool loggingIn = false;

    [Header("FromTreasureHunt")]
    public List<AvatarInfo> treasureHuntRequiredAvatarList = new List<AvatarInfo>();
    public bool _cameFromTreasureHunts = false;

    public UIButton purchaseCloseButton;

    public GameObject groupLogIn;

    Camera mainCamera;

    AvatarBase _spawnedAvatar;

    string avatarID;

    /// <summary>
    /// Registers the currency listener and hides the loading group, which also shows the name badge
    /// (see Loading).
    /// </summary>
    public override void MOnEnable() {
        base.MOnEnable();
        instance = this;
        MessageDispatcher.AddListener("OnCurrencyUpdate", OnCurrencyUpdate);

        instance.Loading(false);
    }

    /// <summary>
    /// Each child of avatarParent that carries an Actor is destroyed here. Unity defers Destroy to
    /// the end of the frame, so childCount stays stable while the loop runs. This removes the
    /// previews that DestroyAvatar only deactivates.
    /// </summary>
    public override void MOnDisable() {
        base.MOnDisable();

        instance = null;
        MessageDispatcher.RemoveListener("OnCurrencyUpdate", OnCurrencyUpdate);
        for (int i = 0; i < avatarParent.childCount; i++) {
            Actor thisActor = avatarParent.GetChild(i).GetComponent<Actor>();
            if (thisActor != null) {
                Destroy(thisActor.gameObject);
            }
        }

    }

    public override void MStart() {
        base.MStart();

        SharedUtils.SetActiveUI(groupNameBadge, false);
    }

    /// <summary>
    /// The login window is opened from a coroutine on SYBEVAN, because this window closes right
    /// away and coroutines on its own GameObject would stop.
    /// </summary>
    public void OpenLoginWindow() {
        SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Account_Login", OnLoginWindowOpened));
        Close();
    }

    /// <summary>
    /// Puts the freshly opened login window into its logged-out layout. The cast is null-safe, so
    /// any other window type is ignored.
    /// </summary>
    void OnLoginWindowOpened(FENSANOR.NGUI.UIWindow inWindow) {

        UI_Window_Account_Login loginWindow = inWindow as UI_Window_Account_Login;

        if (loginWindow != null) {

            SharedUtils.SetActiveUI(loginWindow.groupLoggedIn, false);
            SharedUtils.SetActiveUI(loginWindow.groupFirstPlay, false);
            SharedUtils.SetActiveUI(loginWindow.groupLoggedOut, true);
        }
    }

    /// <summary>
    /// Asks the name window, if it exists, to pick a fresh random name the next time it is enabled.
    /// </summary>
    public override void OnDisable() {
        base.OnDisable();

        UI_Window_CreateAName nameWindow = UI_Window_CreateAName.instance;

        if (nameWindow != null) {
            nameWindow.randomizeOnEnable = true;
        }
    }

    /// <summary>
    /// Runs every frame. The login group is shown whenever the network is not logged in.
    /// </summary>
    public override void MUpdate() {
        base.MUpdate();


        if (_buttons.Count > 0) {
            SharedUtils.SetActiveUI(playButton.gameObject, true);
        }

        SharedUtils.SetActiveUI(groupLogIn, !NetworkManager.IsLoggedIn);

        if (_spawnedAvatar != null) {
            // The buy, play and login buttons are enabled only while the preview's loading spiral
            // is hidden and the window is neither opening nor closing. The price tag also needs a
            // non-IAP selection. With no spawned avatar, the buttons keep their last state.
            bool enabled = !_spawnedAvatar.actorUILoadingSpiral.groupLoadingSpiral.activeSelf && !IsClosing && !IsOpening;
            buttonBuy.isEnabled = enabled;
            playButton.isEnabled = enabled;
            buttonLoginExisting.isEnabled = enabled;
            SharedUtils.SetActiveUI(groupPriceTag, !_selectedIsIAP && enabled);
        }
    }

    /// <summary>
    /// Clears the list first and then destroys every grid child. Unlike ClearButtons, this does not
    /// spare children whose name contains "00AA_Add".
    /// </summary>
    public void DestroyButtons() {
        if (_buttons.Count > 0) {
            _buttons.Clear();
        }
        for (int i = 0; i < buttonGrid.transform.childCount; i++) {
            Transform tr = buttonGrid.transform.GetChild(i);
            Destroy(tr.gameObject);
        }
    }

    public void SetUserName() {
        // The label is changed only when a user name comes back, so a null name keeps the old
        // text. The HUD label is refreshed either way.
        if (UserInfo.Me.User.GetUserName(true) != null) {
            labelUserName.text = UserInfo.Me.User.GetUserName(true);
        }
        UI_HUD.instance.UpdateUsernameLabel();
    }

    /// <summary>
    /// Loading group and name badge are always opposite: true shows the spinner and hides the
    /// badge, and false does the reverse.
    /// </summary>
    public void Loading(bool inBool) {
        SharedUtils.SetActiveUI(groupLoading, inBool);
        SharedUtils.SetActiveUI(groupNameBadge, !inBool);
    }

    /// <summary>
    /// Order matters: the name label is set before BuildButtons, which selects the first button and
    /// starts spawning its preview.
    /// </summary>
    public void SetLoggedIn() {

        if (WindowManager.instance.debugVerbose) {
            Dbg.Log("SetLoggedIn");
        }
        SetUserName();
        BuildButtons();
        TweenLogInOut(true);
        SharedUtils.SetActiveUI(groupNameBadge, true);
    }

    /// <summary>
    /// The preview is deactivated before the buttons are destroyed, so nothing still points at a
    /// button's avatar.
    /// </summary>
    public void SetLoggedOut() {
        DestroyAvatar();
        DestroyButtons();
        TweenLogInOut(false);
        SharedUtils.SetActiveUI(groupNameBadge, false);
    }

    public void TweenLogInOut(bool InBool) {
    }

    /// <summary>
    /// Loads a texture from a bundle by the image def's bundle id and waits for the load coroutine.
    /// It assigns the texture and resizes the widget only if a texture came back, so a failed load
    /// leaves the old texture.
    /// </summary>
    IEnumerator SetAvatarBundleIcon(ImageDef inImageDef, UITexture inTexture) {
        Texture asset = null;
        string path = inImageDef.bundleID;
        yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture>(path, delegate(Texture loadedAsset) {
            asset = loadedAsset;
        }, null, QualityLevel.Default));
        if (asset != null) {
            inTexture.mainTexture = asset;
            inTexture.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Works the same way as SetAvatarBundleIcon: the texture is assigned and made pixel-perfect
    /// only when the bundle load returns a non-null asset.
    /// </summary>
    IEnumerator SetBookBundleIcon(ImageDef inImageDef, UITexture inTexture) {
        Texture asset = null;
        string path = inImageDef.bundleID;
        yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture>(path, delegate(Texture loadedAsset) { asset = loadedAsset; }, null, QualityLevel.Default));
        if (asset != null) {
            inTexture.mainTexture = asset;
            inTexture.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Waits until the end of the frame, then fills in the price tag for the button's def. Gems,
    /// Sapphires and Tickets prices grow with ownership: storeCost 100 with 2 avatars of that def
    /// already owned gives 100 * (1 + 2) = 300. Any other currency type shows storeCost with two
    /// decimals.
    /// </summary>
    IEnumerator UpdateBundleInfo(UI_Btn_AvatarSelect inBtn) {
        yield return new WaitForEndOfFrame();

        AvatarDef avatarDef = AvatarChartData.GetDefWithDefID(inBtn.avatarInfo.defID, true);
        _thisAvatarDef = avatarDef;
        if (avatarDef == null) {
            Dbg.LogError("Unable to find avatarDef: " + inBtn.avatarInfo.defID);
        }
        if (avatarDef != null) {
            // IAP is only in effect while the def is not yet in the user's unlocked list.
            _selectedIsIAP = inBtn.isIAP && !UserInfo.Me.UnlockedAvatarDefIds.Contains(_thisAvatarDef.defID);
            switch (avatarDef.storeCurrencyType) {
                case CurrencyType.Gems:
                case CurrencyType.Sapphires:
                case CurrencyType.Tickets:
                    int price = avatarDef.storeCost * (1 + UserInfo.Me.GetNumAvatarsWithDefID(_spawnedAvatar.actor.avatarDefID));
                    bundleItemPrice.text = SharedUtils.FormatNumber(price);
                    break;
                default:
                    bundleItemPrice.text = avatarDef.storeCost.ToString("f2");
                    break;
            }
            SharedUtils.SetCurrencyIcon(avatarDef.storeCurrencyType, bundleItemCurrency);

            if(_thisAvatarDef != null) {
                StoreManager.UpdatePriceTagColor(_thisAvatarDef, spritePriceTagBG, bundleItemPrice, gameObject);
            }

        }
    }

    /// <summary>
    /// Shows exactly one of the two mode object groups. Purchase mode also forces the 2D UI on and
    /// opens the currency popup.
    /// </summary>
    public void ApplyModeBasedSettings() {

        SharedUtils.SetActiveUIGroup(selectionMode.accountCreationOnObjects, (selectionMode.mode == SelectionMode.Mode.AccountCreation));
        SharedUtils.SetActiveUIGroup(selectionMode.purchaseOnObjects, (selectionMode.mode == SelectionMode.Mode.Purchase));

        if (selectionMode.mode == SelectionMode.Mode.Purchase) {
            SharedUtils.SetActive(group2DUI, true);
            WindowManager.OpenWindow("UI_Popup_Currency");
        }

    }

    public void HideUI(bool inBool) {

        SharedUtils.SetActiveUI(group2DUI, !inBool);

    }

    /// <summary>
    /// All buttons are deselected at once. The new preview comes from a coroutine, because the
    /// button's avatar may still be building.
    /// </summary>
    public void UpdateSelectedAvatar(UI_Btn_AvatarSelect inButton) {
        DeselectAll();
        StartCoroutine(UpdateSelectedAvatarRoutine(inButton));
    }

    /// <summary>
    /// Marks the button selected and shows the spinner if the button is still loading. It then
    /// polls each frame until the button has a spawned avatar whose actor has finished building,
    /// and only then swaps the preview. Price info is fetched only for unowned avatars outside
    /// account creation.
    /// </summary>
    IEnumerator UpdateSelectedAvatarRoutine(UI_Btn_AvatarSelect inButton) {

        if (inButton != null) {

            inButton.ToggleSelected(true);

            if (inButton.isLoading) {
                Loading(true);
            }

            while (inButton.spawnedAvatar == null || !inButton.spawnedAvatar.actor.finishedBuilding) {
                yield return null;
            }

            OnAvatarSelected(inButton.spawnedAvatar, inButton);

            if (!inButton.isOwned && selectionMode.mode != SelectionMode.Mode.AccountCreation) {
                StartCoroutine(UpdateBundleInfo(inButton));
            }
        }
    }

    void DeselectAll() {
        for (int i = 0; i < _buttons.Count; i++) {
            _buttons[i].ToggleSelected(false);
        }
    }

    /// <summary>
    /// Waits for the actor to finish building. The loop also ends if the actor is destroyed, and
    /// the method then returns. Otherwise it plays the looping "Chosen" animation and the def's
    /// selection sound, and keeps that sound so the next selection can stop it.
    /// </summary>
    IEnumerator PlayChosen(Actor inActor) {

        while (inActor != null && !inActor.finishedBuilding) {
            yield return null;
        }

        if (inActor == null) {
            yield break;
        }

        inActor.PlayAnim("Chosen", true);

        RuntimeAudioObject avDefSelection = AudioManager.instance.PlaySound(ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID(_spawnedAvatar.info.defID, true).UISelectionSound);

        _currentSelectSound = avDefSelection;

        _audio.Add(avDefSelection);
    }

    /// <summary>
    /// Plays with the info of the currently spawned preview. This needs SpawnAvatar to have run.
    /// </summary>
    public void BtnClicked_Play() {
        Play(_spawnedAvatar.info);
    }

    /// <summary>
    /// Asks for confirmation. OnConfirmLogOut receives the pressed button's name.
    /// </summary>
    public void BtnClicked_Switch() {
        string prompt = LocalizationChartData.GetString("17697");
        string cancel = LocalizationChartData.GetString("17520");
        string action = LocalizationChartData.GetString("2561");
        WindowManager.QueuePopupYesNo(prompt, string.Empty, OnConfirmLogOut, cancel, action);
    }

    /// <summary>
    /// Checks run in a fixed order, and each one can stop the flow: IAP items open the IAP window;
    /// in Purchase mode a full inventory shows the max-avatar message; a non-guest who cannot
    /// afford the avatar gets a shortfall popup; a guest is sent to the upsell window. Only when
    /// all of these pass does the name window open and this window's switch counterpart close.
    /// </summary>
    public void BtnClicked_CreateAvatar() {

        if (_selectedIsIAP) {
            UI_Window_IAP.Open(_thisAvatarDef.iapRefArray);
            cameFromSwitchWindow = false;
            return;
        }

        // The message is formatted with the account's avatar limit.
        if (selectionMode.mode == SelectionMode.Mode.Purchase && !UserInfo.Me.CanFitInInventory(_thisAvatarDef)) {
            string inventoryFullMessage = LocalizationChartData.GetString("20927");
            string inventoryFullTitle = LocalizationChartData.GetString("17386");

            string messageText = string.Format(inventoryFullMessage, UserInfo.Me.MaxAvatars);

            WindowManager.QueuePopupOK(messageText, inventoryFullTitle);
            return;
        }

        // These checks are skipped when the def or the user's avatar list is missing, and the flow
        // then falls straight through to the name window.
        if (_thisAvatarDef != null && UserInfo.Me.User != null && UserInfo.Me.User.Avatars != null) {
            if (!UserInfo.Me.IsGuest) {
                bool canAfford = UserInfo.Me.CanAfford(_thisAvatarDef);

                string notEnoughCurrencyTitle = LocalizationChartData.GetString("17393");
                string noGemsMessage = LocalizationChartData.GetString("17397");

                if (!canAfford) {

                    int deficit = 0;

                    switch (_thisAvatarDef.storeCurrencyType) {
                        case CurrencyType.Gems:
                            int numAvatarsInAccount = UserInfo.Me.GetNumAvatarsWithDefID(_thisAvatarDef.defID);
                            // Gems cost scales with how many avatars of this def are owned. With
                            // storeCost 100, 1 owned and 150 gems, the shortfall is (1 + 1) * 100
                            // - 150 = 50. Sapphires and Tickets use the flat storeCost.
                            deficit = (1 + numAvatarsInAccount) * _thisAvatarDef.storeCost - UserInfo.Me.Gems;
                            break;
                        case CurrencyType.Sapphires:
                            deficit = _thisAvatarDef.storeCost - UserInfo.Me.Sapphires;
                            break;
                        case CurrencyType.Tickets:
                            deficit = _thisAvatarDef.storeCost - UserInfo.Me.Tickets;
                            break;
                    }

                    string notEnoughCurrency = string.Format(notEnoughCurrencyTitle, LocalizationChartData.GetString(_thisAvatarDef.localizedNameID), SharedUtils.FormatNumber(deficit), _thisAvatarDef.storeCurrencyType.ToString());

                    // Any currency other than Sapphires goes to the need-gems popup. A Sapphire
                    // shortfall after arriving from treasure hunts shows a plain OK popup instead
                    // of the buy-sapphires one.
                    if (_thisAvatarDef.storeCurrencyType != CurrencyType.Sapphires) {
                        WindowManager.QueuePopupNeedGems(notEnoughCurrency, noGemsMessage);
                    }
                    else {
                        if (!_cameFromTreasureHunts) {
                            WindowManager.QueuePopupNeedSapphires(notEnoughCurrency, noGemsMessage);
                        }
                        else {
                            WindowManager.QueuePopupOK(notEnoughCurrency, noGemsMessage);
                        }
                    }

                    return;
                }
            }
            else{
                SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Upsell", OnUpsellWindowDownloaded));
                return;
            }
        }

        UI_Window_CreateAName nameWindow = WindowManager.OpenWindow("UI_Window_CreateAName") as UI_Window_CreateAName;
        if (nameWindow) {
            // The name window's callback drives the rest of the creation.
            // OnAvatarNameCreatedRoutine unsubscribes it again.
            nameWindow.OnNameSelected += OnAvatarNameCreated;
        }

        WindowManager.CloseWindow("UI_Window_AvatarSwitch", true);
        cameFromSwitchWindow = false;
        TweenLogInOut(false);

    }

    /// <summary>
    /// Once the upsell window is loaded, it is set up for the account-creation upsell. The setup
    /// runs on SYBEVAN, so it is not tied to this window's lifetime.
    /// </summary>
    void OnUpsellWindowDownloaded(FENSANOR.NGUI.UIWindow inWindow) {

        UI_Window_Upsell upsellWindow = inWindow as UI_Window_Upsell;

        if (upsellWindow != null) {
            SYBEVAN.instance.StartCoroutine(upsellWindow.Setup(UI_Window_Upsell.ETYPE.CREATEACCOUNT, UI_Window_Upsell.ECreateAccountFocus.GENERAL));
        }

    }

    /// <summary>
    /// Starts a fresh CreateAccountInfo from the previewed avatar's def and ends the
    /// avatar-selection analytics timer. It then continues through the same checks as the create
    /// button.
    /// </summary>
    public void BtnClicked_CreateAccount_Next() {

        CreateAccountInfo = new CreateAccountInfo();
        CreateAccountInfo.avDefID = _spawnedAvatar.actor.avatarDef.defID;

        if (AnalyticsManager.instance != null) {
            AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17465", true);
            AnalyticsManager.instance.AJEventTimedEnd(analyticsDef, "avatar selection");
        }

        BtnClicked_CreateAvatar();
    }

    public void BtnClicked_CreateAccount_CreateAccount() {
        TweenLogInOut(true);
    }

    /// <summary>
    /// The login window is opened before the mode is reset and the network is disconnected on
    /// purpose.
    /// </summary>
    public void BtnClicked_CreateAccount_LogIntoExistingAccount() {
        OpenLoginWindow();
        selectionMode.mode = SelectionMode.Mode.AccountCreation;
        ApplyModeBasedSettings();
        NetworkManager.Disconnect(DisconnectReason.Manual);
    }

    /// <summary>
    /// Local user data is wiped only when no connection is up. After that the screen is rebuilt for
    /// account creation.
    /// </summary>
    public void SetCreateAccountMode() {
        if (!NetworkManager.IsConnected) {
            UserInfo.Clear();
        }
        selectionMode.mode = SelectionMode.Mode.AccountCreation;
        ApplyModeBasedSettings();
        BuildButtons();

        TweenLogInOut(true);
    }

    #region Create Account
    #endregion

    public void OnSelectedAvatarUpdated(UI_Btn_AvatarSelect inButton) {
        // Refreshes the spawned preview at high quality with its own info. The button argument is
        // not used.
        _spawnedAvatar.UpdateAvatarInfo(_spawnedAvatar.info, QualityLevel.High, QualityLevel.High);
    }

    void SwitchAvatar(AvatarInfo avInfo) {
        AvatarXtHandler.RequestSwitchAvatar(avInfo.id);
    }

    /// <summary>
    /// Shows the avatar for a selection. An inactive child of avatarParent with the same def id is
    /// reactivated and reused; otherwise a new avatar is created and parented with a zeroed local
    /// transform. In both cases earlier sounds are stopped and the list is cleared before the
    /// "Chosen" routine and the select sound start.
    /// </summary>
    void SpawnAvatar(AvatarBase inAvatar) {

        // The parent is turned to a fixed yaw, so every preview faces the camera at the same
        // angle.
        Quaternion parentRotation = Quaternion.identity;
        parentRotation.eulerAngles = new Vector3(0f, 150f, 0f);
        avatarParent.transform.rotation = parentRotation;

        bool needsSpawn = true;
        for (int i = 0; i < avatarParent.childCount; i++) {
            Actor thisActor = avatarParent.GetChild(i).GetComponent<Actor>();
            if (thisActor != null && thisActor.avatarDef.defID == inAvatar.info.defID) {
                _spawnedAvatar = thisActor.gameObject.GetComponent<AvatarBase>();
                if (_spawnedAvatar != null && _spawnedAvatar.gameObject != null) {
                    SharedUtils.SetActive(_spawnedAvatar.gameObject, true);
                    StartCoroutine(PlayChosen(_spawnedAvatar.actor));
                    needsSpawn = false;
                }
                break;
            }
        }

        // This stops any still-playing sound from the previous selection before the list is
        // cleared further down.
        for (int i = 0; i < _audio.Count; i++) {
            RuntimeAudioObject audioObject = _audio[i];
            if (audioObject != null && audioObject.isPlaying) {
                audioObject.Stop(false);
            }
        }

        if (needsSpawn) {
            // The creation callback hides the spinner once the avatar reports it has loaded. The
            // layer is copied so the 3D camera renders the new preview.
            _spawnedAvatar = AvatarManager.CreateAvatarNow("22119", inAvatar.info, Vector3.zero, Quaternion.identity, delegate(AvatarInfo avatarBase) {
                Loading(false);
            });
            _spawnedAvatar.transform.SetLayer(avatarParent.gameObject.layer);
            _spawnedAvatar.transform.parent = avatarParent;
            _spawnedAvatar.transform.localPosition = SharedUtils.Zero;
            _spawnedAvatar.transform.localRotation = SharedUtils.Identity;
            _spawnedAvatar.transform.localScale = SharedUtils.One;
        }

        SharedUtils.SetActiveUI(groupNameBadge, true);
        labelAvatarName.text = _spawnedAvatar.info.avName;

        if (_currentSelectSound != null) {
            _currentSelectSound.Stop(false);
            _currentSelectSound = null;
        }
        _audio.Clear();

        StartCoroutine(PlayChosen(_spawnedAvatar.actor));

        RuntimeAudioObject selectSound = AudioManager.instance.PlaySound("17193");
        _audio.Add(selectSound);

        Loading(false);
    }

    /// <summary>
    /// Only deactivates the preview and drops the reference. The GameObject stays under
    /// avatarParent, so SpawnAvatar can reuse it, and MOnDisable destroys it later.
    /// </summary>
    public void DestroyAvatar() {
        if (_spawnedAvatar != null) {
            SharedUtils.SetActive(_spawnedAvatar.gameObject, false);
            _spawnedAvatar = null;
        }
    }

    /// <summary>
    /// Chooses the avatar source list by mode. Outside the two known modes it returns null.
    /// </summary>
    List<AvatarDef> CurrentAvatarList {
        get {
            List<AvatarDef> list = null;
            switch (selectionMode.mode) {
                case SelectionMode.Mode.AccountCreation:
                    list = AvatarChartData.instance.AvatarAccountCreationList;
                    break;
                case SelectionMode.Mode.Purchase:
                    list = AvatarChartData.instance.AvatarAccountShopList;
                    break;
                default:
                    list = null;
                    break;
            }
            return list;
        }
    }

    /// <summary>
    /// Rebuilds the grid from inAvatars, or from CurrentAvatarList when inAvatars is null. It then
    /// selects the first button and picks the layout: up to 4 buttons are centred, and more are
    /// left-aligned so the row can scroll. For example, 3 buttons are centred and 6 are
    /// left-aligned.
    /// </summary>
    public void BuildButtons(List<AvatarDef> inAvatars = null) {

        Dbg.Log("BuildButtons");
        ClearButtons();
        labelAvatarName.text = string.Empty;

        scrollView.ResetPosition();
        if (NetworkManager.IsLoggedIn) {
        }

        if (inAvatars == null) {
            // CurrentAvatarList is read again on every pass of the loop, so the mode must not
            // change while the buttons are being built.
            for (int i = 0; i < CurrentAvatarList.Count; ++i) {
                AvatarDef avatarDef = CurrentAvatarList[i];
                AvatarInfo inAvatar = AvatarInfo.CreateDefault(avatarDef);
                inAvatar.avName = LocalizationChartData.GetString(avatarDef.localizedNameID);

                // A localized name of "-1" is treated as no translation, and the def's own name is
                // used instead.
                if (inAvatar.avName == "-1") {
                    inAvatar.avName = avatarDef.defName;
                }

                inAvatar.defID = avatarDef.defID;
                CreateButton(inAvatar, avatarDef, false);
            }
        }
        else {

            for (int i = 0; i < inAvatars.Count; i++) {
                AvatarDef avatarDef = inAvatars[i];
                AvatarInfo inAvatar = AvatarInfo.CreateDefault(avatarDef);
                inAvatar.avName = LocalizationChartData.GetString(avatarDef.localizedNameID);

                if (inAvatar.avName == "-1") {
                    inAvatar.avName = avatarDef.defName;
                }

                inAvatar.defID = avatarDef.defID;
                CreateButton(inAvatar, avatarDef, false);
            }
        }

        UpdateSelectedAvatar(_buttons[0]);

        if (_buttons.Count <= 4) {
            buttonGrid.pivot = UIWidget.Pivot.Center;
            scrollView.contentPivot = UIWidget.Pivot.Center;
        }
        else {
            // To allow horizontal scrolling
            buttonGrid.pivot = UIWidget.Pivot.Left;
            scrollView.contentPivot = UIWidget.Pivot.Left;
        }
        buttonGrid.repositionNow = true;
        scrollView.ResetPosition();
    }

    void ResetScollView() {
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Creates no button when the def names a calendar that exists and is not available; a missing
    /// calendar def does not block it. A prepended button goes first in both the list and the grid
    /// and becomes the selection at once. An appended button is only added.
    /// </summary>
    void CreateButton(AvatarInfo inAvInfo, AvatarDef inAvDef, bool inIsOwned, bool prepend = false) {

        if (!string.IsNullOrEmpty(inAvDef.calendarRef)) {
            CalendarDef avatarCal = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(inAvDef.calendarRef, true);
            if (avatarCal != null) {
                if (!avatarCal.isAvailable) {
                    return;
                }
            }
        }

        UI_Btn_AvatarSelect avBtn = SharedUtils.Instance(buttonPrefab) as UI_Btn_AvatarSelect;
        avBtn.transform.parent = buttonGrid.transform;
        avBtn.transform.localPosition = SharedUtils.Zero;
        avBtn.transform.localRotation = SharedUtils.Identity;
        avBtn.transform.localScale = buttonPrefab.transform.localScale;
        avBtn.transform.SetLayer(buttonGrid.gameObject.layer);
        avBtn.Setup(inAvInfo, inAvDef, this, inIsOwned);

        if (prepend) {
            _buttons.Insert(0, avBtn);
            avBtn.transform.SetAsFirstSibling();
            buttonGrid.repositionNow = true;
            UpdateSelectedAvatar(_buttons[0]);
        }
        else {
            _buttons.Add(avBtn);
        }
    }

    /// <summary>
    /// Empties the list and destroys grid children, but keeps any child whose name contains
    /// "00AA_Add". The scroll view is reset to fit what is left.
    /// </summary>
    void ClearButtons() {
        _buttons.Clear();
        for (int i = 0; i < buttonGrid.transform.childCount; i++) {
            Transform tr = buttonGrid.transform.GetChild(i);
            if (!tr.gameObject.name.Contains("00AA_Add")) {
                Destroy(tr.gameObject);
            }
        }
        scrollView.ResetPosition();
    }


    /// <summary>
    /// Changes only the highlight. Unlike UpdateSelectedAvatar, it spawns no preview.
    /// </summary>
    public void SelectAvatar(UI_Btn_AvatarSelect inButton) {
        DeselectAll();
        inButton.ToggleSelected(true);
    }



    /// <summary>
    /// Swaps the preview, then recomputes the IAP flag from the spawned actor's def. If there is no
    /// unlocked-def list, the avatar counts as not unlocked. Both modes show the available group.
    /// </summary>
    void OnAvatarSelected(AvatarBase inAvatar, UI_Btn_AvatarSelect inButton) {

        DestroyAvatar();
        SpawnAvatar(inAvatar);

        if (selectionMode.mode == SelectionMode.Mode.Purchase) {
            SharedUtils.SetActiveUI(groupAvatarAvailable, true);
            SharedUtils.SetActiveUI(gorupAvatarNotAvailable, false);
        }
        else {
            SharedUtils.SetActiveUI(groupAvatarAvailable, true);
            SharedUtils.SetActiveUI(gorupAvatarNotAvailable, false);
        }

        bool alreadyUnlocked = false;
        if (UserInfo.Me.UnlockedAvatarDefIds != null) {
            alreadyUnlocked = UserInfo.Me.UnlockedAvatarDefIds.Contains(inAvatar.actor.avatarDef.defID);
        }

        _selectedIsIAP = inButton.isIAP && !alreadyUnlocked;
    }

    /// <summary>
    /// If the game is outside the login menu level and this is already the current avatar, the
    /// window just closes. In the login menu level the window closes and either waits for user vars
    /// (debug override) or fades to the load screen, which joins the level. A freshly added avatar
    /// also gets its default look painted, and the pending id is cleared.
    /// </summary>
    void Play(AvatarInfo avInfo) {

        if (LevelManager.instance.currentLevelDef.levelType != ELevelType.MENU_LOGIN && avInfo == UserInfo.Me.User.CurrentAvInfo) {
            Close();
            return;
        }

        UI_AvatarViewer.instance.DestroyPlayer();

        if(LevelManager.instance.currentLevelDef.levelType == ELevelType.MENU_LOGIN) {

            Close();

            bool devOverride = DebugChartData.GetBoolWithDefID ("19567",true);

            if (devOverride) {
                MessageDispatcher.AddListener("Network.zg", WaitForUserVars);
                UserVarHandler.RequestUserVars();
            }
            else {
                LevelManager.FadeToLoadScreen(OnLoadScreen);
            }
        }

        if (avInfo.id == _createdAvatarId) {
            AvatarDef avDef = AvatarChartData.GetDefWithDefID(avInfo.defID, true);
            if (avDef != null) {
                avInfo.DefaultLook(avDef);
                AvatarXtHandler.RequestPaint();
            }
            _createdAvatarId = int.MinValue;
        }

        UI_HUD.instance.UpdateUsernameLabel();
    }

    /// <summary>
    /// Handles a single reply only and removes itself first. A user var of 0 starts the fade
    /// (without a callback) unless loading is already showing, then requests the room directly. Any
    /// other value fades with OnLoadScreen, or calls it right away if loading is already opening or
    /// open. When no loading window exists, the non-zero path does nothing.
    /// </summary>
    void WaitForUserVars(IMessage inMsg) {
        MessageDispatcher.RemoveListener("Network.zg", WaitForUserVars);

        int state = UserInfo.Me.GetUserVar("19813");

        if (state == 0) {
            if (UI_Window_Loading.instance != null) {
                if (!UI_Window_Loading.instance.IsOpening && !UI_Window_Loading.instance.IsOpen) { 
                    LevelManager.FadeToLoadScreen(null);
                }
            }

            RoomXtHandler.RequestRoomFFM();
        }
        else {
            if (UI_Window_Loading.instance != null) {
                if (!UI_Window_Loading.instance.IsOpening && !UI_Window_Loading.instance.IsOpen) {
                    LevelManager.FadeToLoadScreen(OnLoadScreen);
                }
                else {
                    OnLoadScreen();
                }
            }
        }
    }

    void OnLoadScreenFirstTime() {
    }

    /// <summary>
    /// Joins the level taken from the level chart by a fixed def id.
    /// </summary>
    void OnLoadScreen() {
        LevelDef levelDef = LevelChartData.GetDefWithDefID("1446", true);
        RoomXtHandler.RequestJoinRoom(levelDef);
    }

    /// <summary>
    /// Only the "btn_yes" answer logs out. In the login menu level it goes back to the login
    /// window; anywhere else it closes and teleports to a level taken from the chart.
    /// </summary>
    void OnConfirmLogOut(string inButton) {
        if (inButton == "btn_yes") {
            NetworkManager.Logout();
            if (LevelManager.instance.currentLevelDef.levelType == ELevelType.MENU_LOGIN) {
                OpenLoginWindow();
            }
            else {
                Close();
                LevelManager.instance.TeleportToLevel(LevelChartData.GetDefWithDefID("1470", true).defName);
            }
        }
    }

    /// <summary>
    /// One-shot reply for a Purchase-mode avatar add. It closes the window and switches to the
    /// avatar carried in the message.
    /// </summary>
    void CloseWindow(IMessage imsg) {
        MessageDispatcher.RemoveListener("Network.aa", CloseWindow);
        DictionaryMessage message = (DictionaryMessage)imsg;
        Close();

        AvatarInfo avInfo = (AvatarInfo)message["avInfo"];

        AvatarManager.instance.AvatarSwitch(avInfo);
    }

    #region Avatar Name
    /// <summary>
    /// The work is moved to a coroutine, because the preview may not exist yet when the name is
    /// picked.
    /// </summary>
    void OnAvatarNameCreated(string inGeneratedName, string inNameDefID1, string inNameDefID2, string inNameDefID3) {
        StartCoroutine(OnAvatarNameCreatedRoutine(inGeneratedName, inNameDefID1, inNameDefID2, inNameDefID3));
    }

    /// <summary>
    /// Waits until a preview exists and unsubscribes from the name window. In Purchase mode it
    /// requests the avatar add and listens for the reply. In AccountCreation mode it stores the
    /// three name ids and opens the loading window, then chooses the old register window, fast
    /// pass, direct guest creation, or a login first when not logged in. This mode expects
    /// CreateAccountInfo to have been set by BtnClicked_CreateAccount_Next.
    /// </summary>
    IEnumerator OnAvatarNameCreatedRoutine(string inGeneratedName, string inNameDefID1, string inNameDefID2, string inNameDefID3) {
        while (_spawnedAvatar == null) {
            yield return null;
        }

        UI_Window_CreateAName window = WindowManager.GetWindow("UI_Window_CreateAName") as UI_Window_CreateAName;

        if (window) {
            window.OnNameSelected -= OnAvatarNameCreated;
        }

        if (AnalyticsManager.instance != null) {
            AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17465", true);
            AnalyticsManager.instance.AJEventTimedEnd(analyticsDef, "avatar name created");
        }

        switch (selectionMode.mode) {

            case (SelectionMode.Mode.Purchase):
                MessageDispatcher.AddListener("Network.aa", CloseWindow);
                AvatarXtHandler.RequestAvatarAdd(_spawnedAvatar.actor.avatarDef.defID, inNameDefID1, inNameDefID2, inNameDefID3);
                break;

            case (SelectionMode.Mode.AccountCreation):

                CreateAccountInfo.avNameDefID1 = inNameDefID1;
                CreateAccountInfo.avNameDefID2 = inNameDefID2;
                CreateAccountInfo.avNameDefID3 = inNameDefID3;

                WindowManager.OpenWindow("UI_Window_Loading");

                if (oldCreateAccount) {
                    WindowManager.OpenWindow("UI_Window_Account_Register");
                }
                else {
                    if (NetworkManager.IsLoggedIn) {

                        if (UserInfo.Me.NeedsFastPass) {
                            DoFastPass();
                        }
                        else {
                            CreateAccount();
                        }
                    }
                    else {
                        // No second login starts while one is already in progress. Both listeners
                        // and the timeout are armed before the login request goes out.
                        if (!NetworkManager.IsLoggingIn) {
                            MessageDispatcher.AddListener("Network.OnSfsLogin", OnLoginToCreateAccount);
                            MessageDispatcher.AddListener("OnLogin", OnLogin);
                            // We are not logged in, need to login to enable us to store data
                            NetworkManager.LoginToCreateAccount();
                            _timeout = SYBEVAN.instance.StartCoroutine(Timeout());

                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Refuses to start while too little time has passed since the last maintenance notice. For
    /// example, with a limit of 60, a notice 30 seconds ago gives 30 &lt;= 60, so the popup shows.
    /// Otherwise it marks creation in progress, so duplicate login replies are ignored, and
    /// requests a guest account.
    /// </summary>
    void CreateAccount() {

        if ((int)(DateTime.Now - NetworkManager.instance.LastMaintenanceMode).TotalSeconds <= GlobalChartData.GetIntWithDefID("20352", 0)) {
            WindowManager.QueuePopupOK(LocalizationChartData.GetString("2663"), string.Empty);
        }
        else {
            Loading(true);
            _isCreatingAccount = true;
            loggingIn = true;
            MessageDispatcher.AddListener("Network.lcg", OnGuestAccountCreated);
            CreateAccountXtHandler.RequestCreateGuestAccount(CreateAccountInfo);
        }
    }

    /// <summary>
    /// Used when a logged-in user needs fast pass. The reply comes back to OnAvatarFastPass.
    /// </summary>
    void DoFastPass() {

        Loading(true);
        _isCreatingAccount = true;
        loggingIn = true;
        MessageDispatcher.AddListener("Network.afp", OnAvatarFastPass);
        AvatarXtHandler.RequestAvatarFastPass(CreateAccountInfo.avDefID, CreateAccountInfo.avNameDefID1, CreateAccountInfo.avNameDefID2, CreateAccountInfo.avNameDefID3);
    }

    /// <summary>
    /// Shared failure path: it closes the loading window, hides the spinner, shows the 2D UI again
    /// and shows the localized error.
    /// </summary>
    void ErrorLoading(string inErrorLocDefId) {
        WindowManager.CloseWindow("UI_Window_Loading", true);
        Loading(false);
        HideUI(false);
        WindowManager.QueuePopupOK(LocalizationChartData.GetString(inErrorLocDefId), string.Empty);
    }

    /// <summary>
    /// While an account is already being created this reply is ignored, and the listener stays
    /// registered. Otherwise it removes itself, replaces the timeout with a fresh one, and either
    /// creates the account or shows a login error.
    /// </summary>
    void OnLoginToCreateAccount(IMessage inMsg) {
        if (_isCreatingAccount) {
            return;
        }
        DictionaryMessage message = (DictionaryMessage)inMsg;

        bool response = (bool)message["success"];

        MessageDispatcher.RemoveListener("Network.OnSfsLogin", OnLoginToCreateAccount);
        CancelTimeout();

        if (response) {
            _timeout = SYBEVAN.instance.StartCoroutine(Timeout());
            CreateAccount();
        }
        else {
            ErrorLoading("2666");
        }
    }

    /// <summary>
    /// Handles a single login result. Success needs no action here, because OnLoginToCreateAccount
    /// continues the flow. Each known failure status maps to its own message id, and unknown ones
    /// fall back to the default.
    /// </summary>
    void OnLogin(IMessage inMsg) {
        DictionaryMessage message = (DictionaryMessage)inMsg;
        LoginStatus status = (LoginStatus)((int)message["status"]);

        MessageDispatcher.RemoveListener("OnLogin", OnLogin);
        CancelTimeout();

        if (status != LoginStatus.Success) {
            string locDefId = null;
            switch (status) {
                case LoginStatus.Error_Invalid:
                    locDefId = "2667";
                    break;
                case LoginStatus.Error_InUse:
                    locDefId = "2661";
                    break;
                case LoginStatus.Error_AccountMaintenance:
                    locDefId = "2662";
                    break;
                case LoginStatus.Error_Suspended:
                    locDefId = "2665";
                    break;
                case LoginStatus.Error_Connection:
                    locDefId = "2670";
                    break;
                case LoginStatus.Error_ServerMaintenance:
                    locDefId = "2663";
                    break;
                default:
                    locDefId = "2666";
                    break;
            }
            ErrorLoading(locDefId);

        }
    }

    /// <summary>
    /// After 10 seconds without a cancel, it closes the loading window, drops both login listeners
    /// and shows the connection error. Each step of the flow calls CancelTimeout when its reply
    /// arrives.
    /// </summary>
    IEnumerator Timeout() {
        yield return new WaitForSeconds(10.0f);
        WindowManager.CloseWindow("UI_Window_Loading", true);
        MessageDispatcher.RemoveListener("OnLogin", OnLogin);
        MessageDispatcher.RemoveListener("Network.OnSfsLogin", OnLoginToCreateAccount);
        ErrorLoading("2670");
    }

    Coroutine _timeout;

    /// <summary>
    /// Stops the timer on SYBEVAN, because the timer was started there rather than on this window.
    /// </summary>
    public void CancelTimeout() {
        if (_timeout != null) {
            SYBEVAN.instance.StopCoroutine(_timeout);
            _timeout = null;
        }
    }

    /// <summary>
    /// True from a guest-account or fast-pass request until the guest-account reply arrives. It
    /// stops OnLoginToCreateAccount from starting a second creation.
    /// </summary>
    bool _isCreatingAccount = false;

    /// <summary>
    /// Status values below 1 count as failure and map to error messages. On success the returned
    /// user name and token are saved, and a fresh login with them runs from SYBEVAN.
    /// </summary>
    void OnGuestAccountCreated(IMessage inMsg) {
        DictionaryMessage message = (DictionaryMessage)inMsg;

        CreateGuestAccountStatus response = (CreateGuestAccountStatus)((int)message["status"]);

        CancelTimeout();

        Dbg.Log(" - response: " + response);
        MessageDispatcher.RemoveListener("Network.lcg", OnGuestAccountCreated);
        Loading(false);
        _isCreatingAccount = false;
        if ((int)response < 1) {

            string locDefId = null;

            switch (response) {
                case CreateGuestAccountStatus.LoginZoneFull:
                    locDefId = "17094";
                    break;
                case CreateGuestAccountStatus.ServerError:
                    locDefId = "3579";
                    break;
                case CreateGuestAccountStatus.ClientMismatch:
                    locDefId = "21017";
                    break;
                default:
                    locDefId = "3579";
                    break;
            }
            ErrorLoading(locDefId);
            return;
        }

        string inUserName = (string)message["userName"];
        string inToken = (string)message["token"];

        Dbg.Log(" - userName: " + inUserName);

        AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17465", true);
        AnalyticsManager.instance.AJEventTimedEnd(analyticsDef, "account creation server response");

        NetworkManager.SetAndSaveLoginInfo(inUserName, inToken);

        SYBEVAN.instance.StartCoroutine(AutoLogin(inUserName, inToken));
    }

    /// <summary>
    /// On success it rewrites the current avatar info from CreateAccountInfo. The name becomes the
    /// three name ids joined by "|", for example "a|b|c", and then the default look is applied and
    /// the game plays.
    /// </summary>
    void OnAvatarFastPass(IMessage inMsg) {
        CancelTimeout();

        DictionaryMessage message = (DictionaryMessage)inMsg;
        bool response = (bool)message["success"];

        if (response == true) {
            AvatarInfo avInfo = UserInfo.Me.User.CurrentAvInfo;
            avInfo.defID = CreateAccountInfo.avDefID;
            avInfo.avName = CreateAccountInfo.avNameDefID1 + "|" + CreateAccountInfo.avNameDefID2 + "|" + CreateAccountInfo.avNameDefID3;
            avInfo.DefaultLook(AvatarChartData.GetDefWithDefID(avInfo.defID, true));
            Play(avInfo);
        }
        else {
            ErrorLoading("2672");
        }
    }

    /// <summary>
    /// Drops the current connection and waits one second before logging in again with the new
    /// token. The timeout and the OnLogin listener are armed before the request.
    /// </summary>
    IEnumerator AutoLogin(string inUserName, string inToken) {
        NetworkManager.Disconnect(DisconnectReason.Manual);
        Loading(true);
        yield return new WaitForSeconds(1.0f);
        _timeout = SYBEVAN.instance.StartCoroutine(Timeout());
        MessageDispatcher.AddListener("OnLogin", OnWorldLogin);
        NetworkManager.LoginWithGameAuthToken(inUserName, inToken, ServerMode.RealServer);
    }

    /// <summary>
    /// On success it saves the login and waits for the avatar data that OnAvatarData will play. On
    /// failure it only hides the loading group. Either way it stops listening.
    /// </summary>
    void OnWorldLogin(IMessage inMsg) {
        CancelTimeout();
        DictionaryMessage message = (DictionaryMessage)inMsg;
        LoginStatus status = (LoginStatus)((int)message["status"]);
        if (status == LoginStatus.Success) {
            NetworkManager.SaveLoginInfo();
            MessageDispatcher.AddListener("Network.ad", OnAvatarData);
        }
        else {

            SharedUtils.SetActiveUI(groupLoading, false);
        }
        MessageDispatcher.RemoveListener("OnLogin", OnWorldLogin);
    }

    /// <summary>
    /// Reopens the name window and subscribes to its result again. Each call logs an error that
    /// points at this object.
    /// </summary>
    public void RecreateAvatarName() {
        UI_Window_CreateAName nameWindow = WindowManager.OpenWindow("UI_Window_CreateAName") as UI_Window_CreateAName;
        nameWindow.OnNameSelected += OnAvatarNameCreated;
        Dbg.LogError("Why is this being called here! RecreateAvatarName", gameObject);
    }
    #endregion
    #region AvatarAPI
    /// <summary>
    /// Registered for the window's whole open life. A successful add records the new avatar's id,
    /// so that Play and OnAvatarData can spot it. A failure shows a popup whose close handler shuts
    /// the name window.
    /// </summary>
    void OnAvatarAdded(IMessage inMsg) {
        DictionaryMessage message = (DictionaryMessage)inMsg;

        bool response = (bool)message["success"];

        Dbg.Log("OnAvatarAdded: " + message["success"]);

        if (response) {
            AvatarInfo inAvatarInfo = (AvatarInfo)message["avInfo"];
            _createdAvatarId = inAvatarInfo.id;
        }
        else {
            WindowManager.QueuePopupOK(LocalizationChartData.GetString("17638"), LocalizationChartData.GetString("17637"), OnErrorPopupClosed);
        }
    }

    void OnErrorPopupClosed(string button) {

        UI_Window_CreateAName nameWindow = WindowManager.GetWindow("UI_Window_CreateAName") as UI_Window_CreateAName;

        if (nameWindow) {
            nameWindow.Close();
            TweenLogInOut(true);
        }
    }
    #endregion

    /// <summary>
    /// Switches rendering from the player camera to this window's 3D camera. It then either builds
    /// the logged-in view or runs InitFlow, and registers the avatar-list and avatar-added
    /// listeners that OnClose removes.
    /// </summary>
    protected override void OnOpen() {
        base.OnOpen();

        instance = this;

        camera3D.enabled = true;
        PlayerCamera.instance.cachedCamera.enabled = false;
        loggingIn = false;
        Loading(false);

        if (NetworkManager.IsLoggedIn) {
            SetLoggedIn();
        }
        else {
            StartCoroutine(InitFlow());
        }

        if(UI_Window_AvatarSwitch.instance != null) {
            SharedUtils.SetActiveUI(UI_Window_AvatarSwitch.instance.groupHide, false);
        }

        HideUI(false);
        MessageDispatcher.AddListener("Network.al", OnAvatarList);
        MessageDispatcher.AddListener("Network.aa", OnAvatarAdded);
    }

    /// <summary>
    /// Whether or not a saved user name exists or offline-only is set, the mode is set to
    /// AccountCreation. No buttons are built here.
    /// </summary>
    IEnumerator InitFlow() {

        string prevUserName = NetworkManager.GetSavedUserName();
        
        if (!string.IsNullOrEmpty(prevUserName) || GlobalSettingsManager.instance.offlineOnly) {
            selectionMode.mode = SelectionMode.Mode.AccountCreation;
            ApplyModeBasedSettings();
        }
        else {
            selectionMode.mode = SelectionMode.Mode.AccountCreation;
            ApplyModeBasedSettings();
        }

        yield break;
    }

    /// <summary>
    /// Closes the name window and tears down listeners and the currency popup. It also sets the
    /// mode to Purchase, so the next open starts in Purchase unless a flow sets it again. Other
    /// screens can react through the "AvatarSelectionClose" message.
    /// </summary>
    protected override void OnClose() {
        base.OnClose();

        UI_Window_CreateAName nameWindow = WindowManager.OpenWindow("UI_Window_CreateAName") as UI_Window_CreateAName;
        nameWindow.Close(true, false);

        instance = null;
        camera3D.enabled = false;
        MessageDispatcher.RemoveListener("Network.aa", OnAvatarAdded);

        MessageDispatcher.RemoveListener("Network.ii", OnInventory);
        MessageDispatcher.RemoveListener("Network.ilu", OnItemList);

        MessageDispatcher.RemoveListener("Network.al", OnAvatarList);
        if (UI_Window_Currency.instance != null) {
            UI_Window_Currency.instance.Close();
        }

        UI_HUD.instance.SetVisibility(true);

        _cameFromTreasureHunts = false;

        selectionMode.mode = SelectionMode.Mode.Purchase;
        MessageDispatcher.SendMessage("AvatarSelectionClose");
    }

    /// <summary>
    /// Clears the HUD spinner once the switch window has been downloaded.
    /// </summary>
    void OnSwitchWindowDownloaded(FENSANOR.NGUI.UIWindow inWindow) {
        UI_HUD.instance.Loading(false);
    }

    /// <summary>
    /// Runs after the close animation. Buttons and the preview are removed, the player camera is
    /// restored, and the action buttons are disabled until MUpdate enables them again.
    /// </summary>
    protected override void OnCloseComplete() {
        base.OnCloseComplete();
        DestroyButtons();
        DestroyAvatar();
        PlayerCamera.instance.cachedCamera.enabled = true;
        buttonBuy.isEnabled = false;
        playButton.isEnabled = false;
        buttonLoginExisting.isEnabled = false;
    }

    /// <summary>
    /// Only the fake server or multi-avatar setups react to the avatar list. They switch to
    /// Purchase mode and build the logged-in view.
    /// </summary>
    void OnAvatarList(IMessage inMsg) {
        if (WindowManager.instance.debugVerbose) {
            Dbg.Log("AvatarSelection.HandleAvatarList");
        }

        if (NetworkManager.IsFakeServerMode || GlobalSettingsManager.instance.multipleAvatars) {
            selectionMode.mode = SelectionMode.Mode.Purchase;
            ApplyModeBasedSettings();
            SetLoggedIn();

        }
    }

    /// <summary>
    /// Refreshes every button when the inventory change belongs to the current user.
    /// </summary>
    void OnInventory(IMessage inMsg) {
        DictionaryMessage message = (DictionaryMessage)inMsg;
        AvatarInfo avInfo = (AvatarInfo)message["avInfo"];

        if (avInfo.userInfo == UserInfo.Me.User) {
            for (int i = 0; i < _buttons.Count; i++) {
                _buttons[i].UpdateAvatar();
            }
        }
    }

    void OnItemList(IMessage inMsg) {

    }

    /// <summary>
    /// Re-applies the price tag styling for the selected def whenever currency changes. Nothing
    /// happens before a def has been chosen.
    /// </summary>
    void OnCurrencyUpdate(IMessage inMsg) {
        if (_thisAvatarDef != null) {
            PurchasableDef def = _thisAvatarDef;
            StoreManager.UpdatePriceTagColor(def, spritePriceTagBG, bundleItemPrice, gameObject);
        }
    }

    /// <summary>
    /// Handles one avatar-data message and then stops listening. For the current user in
    /// multi-avatar or fake-server mode it rebuilds the buttons, then plays the avatar if it is the
    /// one just added; otherwise it refreshes the buttons holding that same info object. In
    /// single-avatar mode it plays right away.
    /// </summary>
    void OnAvatarData(IMessage inMsg) {
        DictionaryMessage message = (DictionaryMessage)inMsg;
        AvatarInfo avInfo = (AvatarInfo)message["avInfo"];

        if (NetworkManager.instance.debugVerbose) {
            Dbg.Log("OnAvatarData: " + avInfo.avName);
        }

        MessageDispatcher.RemoveListener("Network.ad", OnAvatarData);
        if (avInfo.userInfo == UserInfo.Me.User) {
            if (NetworkManager.IsFakeServerMode || GlobalSettingsManager.instance.multipleAvatars) {
                BuildButtons();
                if (NetworkManager.instance.debugVerbose) {
                    Dbg.Log(" - Mine");
                }
                if (avInfo.id == _createdAvatarId) {
                    Play(avInfo);
                }
                else {
					for (int i = 0; i < _buttons.Count; i++) {
                        if (_buttons[i].avatarInfo == avInfo) {
                            if (NetworkManager.instance.debugVerbose) {
                                Dbg.Log("   - UpdateAvatar");
                            }
                            _buttons[i].UpdateAvatar();
                        }
                    }
                }
            }
            else {
                Play(avInfo);
            }
        }
    }
}
