using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// 3D world button that is a 3D avatar model.
/// this script runs for every avatar we create in the world
/// </summary>
[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_AvatarSelect : ManagedBehaviour {
    public bool isIAP { get; private set; }
    public AvatarInfo avatarInfo { get; set; }
    private AvatarBase _spawnedAvatar;
    public AvatarBase spawnedAvatar { get { return _spawnedAvatar; } }
    public Transform avatarParent;
    private bool _avatarIsSpawned = false;
    public bool avatarLoaded = false;
    public UI_Window_AvatarCreate mainWindow;
    private UI_Window_AvatarSwitch mainSwitchWindow;
    private UIPanel _clippedPanel;
    public bool isSelected = false;
    public bool isEnabled = true;
    public UISprite spriteBackground;
    private bool _isVisible;
    private GameObject _attachGameObject;

    [Header("StoreStatus")]
    public UI_Btn_Master.ObjectStoreStatus status;
    public GameObject groupIsIAP;
    private float posX;

    public GameObject groupIsLocked;
    public GameObject groupNameLabel;
    public GameObject groupIsCurrent;
    public GameObject groupIsOnTreasureHunt;
    public GameObject groupNotAvailable;
    public UITweener tweenSelected;
    public Transform tweenTransform;
    public GameObject groupSelected;
    public GameObject groupLoading;
    public UIButton button;
    public bool isOnTreasureHunt = false;
    public bool isOwned = false;
    public bool isUnlocked = false;
    public GameObject groupisUnowned;
    public UILabel label;
    public UIWidget widgetLabelBG;
    public PriceTag priceTag;

    [Serializable]
    public class PriceTag { // the avatar price when purchasing
        public GameObject groupPriceTag;
        public UISprite spriteBG;
        public UISprite spriteCurrencyIcon;
        public UILabel labelprice;
    }

    public override void MStart() {
        base.MStart();
        // start random pick me animation
        StartCoroutine(RandomPickMeAnim());
    }

    public override void MUpdate() {
        base.MUpdate();

        // spawn avatar if needed
        bool checkVisible = spriteBackground.isVisible;
        // Only a change in visibility does work, so the avatar is spawned or hidden once per
        // transition and not every frame.
        if (_isVisible != checkVisible) { // if this button has become visible
            if (checkVisible) {
                // spawn the avatar
                SYBEVAN.instance.StartCoroutine(Show());
            } else {
                // unspawn the avatar, to save performance off screen
                Hide();
            }
            // Stored after starting Show, so the coroutine is started only once per becoming
            // visible even though it runs over several frames.
            _isVisible = checkVisible;
        }

        // when clipped remove the price from view
        if (_clippedPanel) {
            if (mainWindow != null) {
                // The price tag is hidden during account creation and shown in every other
                // selection mode.
                SharedUtils.SetActiveUI(priceTag.groupPriceTag, !(mainWindow.selectionMode.mode == UI_Window_AvatarCreate.SelectionMode.Mode.AccountCreation));
            }
            // set the select on this avatar if we selected it
            SharedUtils.SetActiveUI(groupSelected, isSelected);

            // set the treasure hunt avatar tags on this object
            SharedUtils.SetActiveUI(groupIsOnTreasureHunt, isOnTreasureHunt);
        }
    }

    /// <summary>
    /// used on avatar creation business detail windows.
    /// </summary>
    /// <param name="inInfo">avatar info of this object</param>
    /// <param name="inAvDef">avatar business def</param>
    /// <param name="inWindow">avatar creation window reference for this object.</param>
    /// <param name="inIsOwned">is this avatar owned by you</param>
    public void Setup(AvatarInfo inInfo, AvatarDef inAvDef, UI_Window_AvatarCreate inWindow, bool inIsOwned) {
        SharedUtils.SetActiveUI(groupSelected, false);
        SharedUtils.SetActiveUI(priceTag.groupPriceTag, true);
        avatarInfo = inInfo;
        isIAP = inAvDef.isIAP;
        SetOwned(inIsOwned);
        mainWindow = inWindow;
        _clippedPanel = inWindow.scrollView.transform.GetComponent<UIPanel>();

        // set the store status 
        StoreManager.SetStoreStatus(inAvDef, status);

        // set the label text
        label.text = LocalizationChartData.GetString(inAvDef.localizedNameID);

        isUnlocked = inAvDef.isUnlocked;

        SetPriceTag();
        SharedUtils.SetActiveUI(groupIsIAP, isIAP);
        widgetLabelBG.ResetAndUpdateAnchors();

        // make sure the object has a name if the localized chart is empty - for debugging
        if (label.text == "-1") { // this is the default label if the chart isn't loaded
            label.text = inAvDef.defName;
        }

        // we are assuming we have the screen names
        string inName = label.text;
        if (inIsOwned) {
            inName = inName + " (" + inInfo.avName + ")";
        }

        if (isUnlocked) {
            gameObject.name = inName;
        } else {
            // The "Z" prefix makes locked avatars sort after unlocked ones when children are
            // ordered by name.
            gameObject.name = "Z" + inName;
        }

        if (mainWindow && mainWindow.selectionMode.mode == UI_Window_AvatarCreate.SelectionMode.Mode.Purchase) {
            
        } else { // for create flow
            SharedUtils.SetActiveUI(groupNotAvailable, false);
        }
    }

    /// <summary>
    /// used on avatar switcher
    /// </summary>
    /// <param name="inInfo">the info to setup this button.</param>
    /// <param name="inWindow">the window reference required to scrolling performance</param>
    /// <param name="inIsOwned">if this avatar is owned</param>
    public void Setup(AvatarInfo inInfo, UI_Window_AvatarSwitch inWindow, bool inIsOwned) {
        avatarInfo = inInfo;
        // isOnTreasureHunt is only ever set true here, so a reused button keeps the tag from an
        // earlier setup.
        if (avatarInfo.IsOnTreasureHunt) {
            isOnTreasureHunt = true;
        }

        SharedUtils.SetActiveUI(groupSelected, false);
        SharedUtils.SetActiveUI(priceTag.groupPriceTag, false);
        SharedUtils.SetActiveUI(groupIsOnTreasureHunt, false);
        SetOwned(inIsOwned);
        mainSwitchWindow = inWindow;
        _clippedPanel = inWindow.scroll.transform.GetComponent<UIPanel>();
        label.text = inInfo.avName;
        widgetLabelBG.ResetAndUpdateAnchors();


        // we are assuming we have the screen names
        string inName = label.text;
        if (inIsOwned) {
            inName = inName + " (" + inInfo.avName + ")";
        }

        if (avatarInfo == UserInfo.Me.User.CurrentAvInfo) {
            SharedUtils.SetActiveUI(groupIsCurrent, true);
            // set the name so this panel is at the top of the list
            gameObject.name = "0A" + inName; // make this first in the list
        } else {
            gameObject.name = inName;
        }
    }

    /// <param name="inInfo">the info to setup this button.</param>
    /// <param name="inWindow">the window reference required to scrolling performance</param>
    /// <param name="inIsOwned">if this avatar is owned</param>
    public void Setup(AvatarInfo inInfo, UI_Window_TreasureHuntCreate inWindow, bool inIsOwned) {
        SharedUtils.SetActiveUI(groupSelected, false);
        SharedUtils.SetActiveUI(priceTag.groupPriceTag, false);
        SharedUtils.SetActiveUI(groupIsOnTreasureHunt, false);
        avatarInfo = inInfo;
        if (avatarInfo.IsOnTreasureHunt) {
            isOnTreasureHunt = true;
        }
        SetOwned(inIsOwned);
        _clippedPanel = inWindow.scroll.transform.GetComponent<UIPanel>();
        label.text = inInfo.avName;
        widgetLabelBG.ResetAndUpdateAnchors();

        // we are assuming we have the screen names
        string inName = label.text;
        if (inIsOwned) {
            inName = inName + " (" + inInfo.avName + ")";
        }

        if (avatarInfo == UserInfo.Me.User.CurrentAvInfo) {
            SharedUtils.SetActiveUI(groupIsCurrent, true);
            // set the name so this panel is at the top of the list
            gameObject.name = "0A" + inName; // make this first in the list
        } else {
            gameObject.name = inName;
        }
    }

    public void UpdateAvatar() {
        Dbg.Log("UpdateAvatar");
        StartCoroutine(UpdateAvatarRoutine());
    }

    /// <summary>
    /// this is called when we need to update the avatar base.
    /// since we don't want a preview avatar, we are recreating it within these buttons to
    /// support updating assets or type of avatar.
    /// </summary>
    private IEnumerator UpdateAvatarRoutine() {
        // UpdateAvatarInfo is applied only after the actor finishes building; this expects Show to
        // have already spawned _spawnedAvatar.
        while (_spawnedAvatar.actor.finishedBuilding == false) {
            yield return null;
        }

        _spawnedAvatar.UpdateAvatarInfo(avatarInfo, QualityLevel.Low, QualityLevel.Low, null);
        
        if (AvatarManager.instance.debugVerbose) {
            Dbg.Log("OnAvatarUpdated: " + avatarInfo.avName);
        }
        Loading(false);

        // mainWindow is set only by the creation window's Setup, so a selected button from the
        // switcher would have no window here.
        if (isSelected) {
            mainWindow.UpdateSelectedAvatar(this);
        }
    }

    /// <summary>
    /// creates container of attachment on this object, it makes the avatar flip in the UIInterface layer, without clipping
    /// </summary>
    private void SpawnAttachPoint() {
        // The attach point is made once and reused across every show and hide cycle of this
        // button.
        if (_attachGameObject == null) {
            _attachGameObject = new GameObject("Attachment");
            _attachGameObject.transform.parent = avatarParent;
            _attachGameObject.transform.localPosition = SharedUtils.Zero;
            _attachGameObject.transform.localRotation = SharedUtils.Identity;
            _attachGameObject.transform.localScale = SharedUtils.One;

            // Matching the parent's layer keeps the avatar drawn by the same camera as the UI it
            // sits in.
            SharedUtils.SetLayerRecursively(_attachGameObject, avatarParent.gameObject.layer);
        }
    }

    private IEnumerator Show() {
        SpawnAttachPoint();
        // The avatar is built only on first show; later shows just reactivate it, and Hide never
        // destroys it.
        if (_avatarIsSpawned == false) {
            // load the avatar
            Loading(true);
            if (_spawnedAvatar == null) {
                _spawnedAvatar = AvatarManager.CreateAvatarNow("26494", avatarInfo, Vector3.zero, Quaternion.identity, null);
            }
            // Reparenting waits for the build to finish so the finished model takes the local
            // transform and layer.
            while(_spawnedAvatar.actor.finishedBuilding == false) {
                yield return null;
            }
            // Effects are switched off so the preview shows only the model.
            _spawnedAvatar.transform.SetActiveFXRecursively(false);
            _spawnedAvatar.transform.parent = _attachGameObject.transform;
            _spawnedAvatar.transform.localPosition = SharedUtils.Zero;
            _spawnedAvatar.transform.localRotation = SharedUtils.Identity;
            _spawnedAvatar.transform.localScale = SharedUtils.One;
            _spawnedAvatar.transform.SetLayer(_attachGameObject.layer);
            _avatarIsSpawned = true;
            // The button stays disabled from Loading(true) until the avatar is ready.
            Loading(false);
        }

        // show the avatar
        SharedUtils.SetActive(_spawnedAvatar.gameObject, true);
    }

    private void Hide() {
        if(spawnedAvatar != null) {
            SharedUtils.SetActive(_spawnedAvatar.gameObject, false);
        }
    }

    private void SwitchAvatarType() {
    }

    public void ToggleSelected (bool inBool) {
        isSelected = inBool;
    }

    /// <summary>
    /// Disabling the button while loading stops clicks on a tile whose avatar is still being built.
    /// </summary>
    public void Loading(bool inBool) {
        SharedUtils.SetActiveUI(groupLoading, inBool);
        if (button != null) {
            button.isEnabled = !inBool;
        }
    }

    public void SetOwned(bool inBool) {
        isOwned = inBool;
        if (inBool) {
            SharedUtils.SetActiveUI(groupisUnowned, false);
        } else {
            SharedUtils.SetActiveUI(groupisUnowned, true);
        }
    }

    public bool isLoading { get { return groupLoading.activeSelf; } }

    public IEnumerator RandomPickMeAnim() {
        // Waits for Core to load before any animation plays.
        while (!Core.loaded) {
            yield return null;
        }

        while (true) {
            // With no avatar spawned, the loop yields once per frame until one appears.
            if (_spawnedAvatar != null) {
                // Plays "PickMe" after a random wait; the int overload of Random.Range excludes
                // the maximum, so the delay is 2 to 14 whole seconds.
                yield return new WaitForSeconds(UnityEngine.Random.Range(2, 15));
                _spawnedAvatar.actor.PlayAnim("PickMe", true, false);
            }
            yield return null;
        }
    }


    /// <summary>
    /// Onclick function for this avatar button
    /// </summary>
    public void BtnClicked_AvatarButton() {
        // The switcher only switches when isEnabled; the creation window is told of the selection
        // whatever isEnabled is.
        if (mainSwitchWindow && isEnabled) {
            mainSwitchWindow.Switch(avatarInfo);
        }

        if (mainWindow) {
            mainWindow.UpdateSelectedAvatar(this);
        }
    }

    #region price information. taken from UI_Btn_Shop

    private void SetPriceTag() {
        // set the pricetag
        PurchasableDef pDef = avatarInfo.def as PurchasableDef;
        bool afford = UserInfo.Me.CanAfford(pDef);

        // Affordable prices get a green tint, unaffordable ones a plain grey look.
        if (afford) {
            priceTag.spriteBG.color = SharedUtils.SetColor(0x9f, 0xff, 0x67);
            priceTag.labelprice.color = SharedUtils.SetColor(0x23, 0x74, 0x2e);
        } else {
            priceTag.spriteBG.color = SharedUtils.SetColor(0xff, 0xff, 0xff);
            priceTag.labelprice.color = SharedUtils.SetColor(0x5c, 0x5c, 0x5c);
        }
        // These currencies show whole formatted numbers; any other currency shows two decimals, so
        // 4.5 becomes "4.50".
        switch (pDef.storeCurrencyType) {
            case CurrencyType.Tickets:
            case CurrencyType.Gems:
            case CurrencyType.Sapphires:
                // whole numbers
                priceTag.labelprice.text = SharedUtils.FormatNumber(pDef.storeCost);
                break;
            default:
                priceTag.labelprice.text = pDef.storeCost.ToString("f2");
                break;
        }
        SharedUtils.SetCurrencyIcon(pDef.storeCurrencyType, priceTag.spriteCurrencyIcon);

    }

    /// <summary>
    /// called from UI_Btn_BuyAvatar
    /// </summary>
    public void BtnClicked_BuyAvatar() {
        // calls create screen
        if (mainWindow) {
            mainWindow.BtnClicked_CreateAvatar();
        }
    }

    #endregion

}
