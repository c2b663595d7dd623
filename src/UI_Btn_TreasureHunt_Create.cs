/*
 * Builds one treasure hunt pin on the map and opens the hunt's start window when clicked. Setup
 * stores the definition, loads the pin art at double size and fits a click box to it. It also
 * marks rare and owned pins with looping tweens, shows either the single required avatar's icon or
 * the all-avatars group, and plays a staggered pop-in with a sound. OpenStore swaps the map for
 * the avatar purchase window filtered to the hunt's allowed avatars, and returns to the map once
 * the AvatarSelectionClose message arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_TreasureHunt_Create : ManagedBehaviour
{
    public bool isLocked = false;
    public GameObject groupLocked;
    public GameObject groupUnlocked;
    public int stopNumber = 0;
    public UI_Window_TreasureHuntMap mainWindow;
    public TreasureHuntDef _thDef;
    public GameObject allAvatarsGroup;
    public GameObject selectAvatarsGroup;
    public UITexture createTexture;
    public UISprite createSprite;
    public UIButton button;

    public bool freeAvatar;
    public GameObject groupCantGo;
    public UITexture textureRequiredAvatar;

    public GameObject groupIsRare;
    public GameObject groupIsOwned;


    UI_Window_TreasureHuntMap thm;
    public void Setup(int InStopNumber, bool IsLocked, UI_Window_TreasureHuntMap InWindow, TreasureHuntDef jDef)
    {
        _thDef = jDef;
        stopNumber = InStopNumber;
        isLocked = IsLocked;
        mainWindow = InWindow;

        // With exactly one allowed avatar, the pin shows that avatar's icon; with zero or several,
        // the all-avatars group is shown instead.
        if (_thDef.allowedAvatars.Count == 1)
        {
            SYBEVAN.instance.StartCoroutine(SetAvatarIcon(textureRequiredAvatar, _thDef.allowedAvatars[0]));
        }

        // Only the first animation path entry chooses the pin art. It also marks the pin rare when
        // it equals the rare map path.
        if (!string.IsNullOrEmpty(jDef.animationPathBundleIDs[0]))
        {
            SYBEVAN.instance.StartCoroutine(DownloadTreasureHuntPinIcon(jDef.animationPathBundleIDs[0]));

            bool isRare = jDef.animationPathBundleIDs[0] == "Journeys/Map/Rare";
           
            SharedUtils.SetActiveUI(groupIsRare, isRare);

            if (isRare)
            {
                UIUtils.PlayTweenGroup(gameObject, 33, true, true, -1, false, 0.35f, 0.7f);
            }

        }
        // The pin counts as owned when the HUD's list of hunts available today contains this
        // definition.
        bool isOwned = UI_HUD.instance.GetTreasureHuntsAvailableToday(true).Contains(jDef);

        SharedUtils.SetActiveUI(groupIsOwned, isOwned);

        if (isOwned)
        {
            UIUtils.PlayTweenGroup(gameObject, 23, true, true, -1, false, 0.35f, 0.7f);
        }

        SharedUtils.SetActiveUI(groupLocked, isLocked);
        SharedUtils.SetActiveUI(groupUnlocked, !IsLocked);

        if (_thDef.allowedAvatars.Count == 1)
        {
            SharedUtils.SetActive(selectAvatarsGroup, true);
            SharedUtils.SetActive(allAvatarsGroup, false);
        }
        else
        {
            SharedUtils.SetActive(selectAvatarsGroup, false);
            SharedUtils.SetActive(allAvatarsGroup, true);
        }

        // The pop-in tween and the pin sound share one random delay of 0.1 to 0.4 seconds, so pins
        // start at different moments and each sound plays with its pin.
        float delay = UnityEngine.Random.Range(0.1f,0.4f);
        UIUtils.PlayTweenGroup(gameObject, 1, true, true, delay, false, -1, -1);
        SYBEVAN.instance.StartCoroutine(PlayPinSound(delay));
    }

    private IEnumerator PlayPinSound(float inDelay)
    {
        yield return new WaitForSeconds(inDelay);
        SingletonManagerBase<AudioManager>.instance.PlaySound("20980");
    }

    private IEnumerator DownloadTreasureHuntPinIcon(string path)
    {
        // With no texture widget there is nothing to size, so no collider is added either.
        if (createTexture == null)
            yield break;
        Texture texture = null;
        float textureScale = 1.0f;
        textureScale = 2.0f;

        yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture>(path, (Texture asset) =>
        {
            texture = asset;
        }));

        // The loaded art is shown at twice its pixel size: a 64 by 32 texture becomes 128 wide and
        // 64 high.
        if (texture != null)
        {
            SharedUtils.SetActive(createSprite.gameObject, false);
            SharedUtils.SetActive(createTexture.gameObject, true);

            createTexture.mainTexture = texture;
            createTexture.MakePixelPerfect();
            int height = Mathf.RoundToInt(texture.height * textureScale);
            int width  = Mathf.RoundToInt(texture.width  * textureScale);
            createTexture.height = height;
            createTexture.width  = width;
        }

        // The collider matches the texture widget, and its center is raised by half the height, so
        // a 64-high widget gives a box from y 0 to 64 in the button's local space. When loading
        // failed, the box takes the widget's existing size.
        BoxCollider collider = button.gameObject.AddComponent<BoxCollider>();
        Vector3 size   = new Vector3(createTexture.width, createTexture.height,1);
        Vector3 center = new Vector3(0,createTexture.height * 0.5f,0);

        collider.size = size;
        collider.center = center;
        
    }

    /// <summary>
    /// Opening runs in a coroutine because the start window may only become available on a later
    /// frame.
    /// </summary>
    public void BtnClicked()
    {
        SYBEVAN.instance.StartCoroutine(WaitForTreasureHuntWindow());
        return;
    }

    private IEnumerator WaitForTreasureHuntWindow()
    {
        UI_Window_TreasureHunt_Start window_TreasureHunt_Start = WindowManager.OpenWindow("UI_Window_TreasureHunt_Start") as UI_Window_TreasureHunt_Start;
        // OpenWindow may return null, so this loop asks for the window again each frame.
        while (window_TreasureHunt_Start == null)
        {
            yield return null;
            // After the first try, the window is looked up with GetWindow rather than opened
            // again.
            window_TreasureHunt_Start = WindowManager.GetWindow("UI_Window_TreasureHunt_Start") as UI_Window_TreasureHunt_Start;
        }

        if (window_TreasureHunt_Start != null)
        {
            window_TreasureHunt_Start.Setup(_thDef);
        }
    }

    /// <summary>
    /// Removes its own AvatarSelectionOpen listener, so it runs once per registration, then closes
    /// the map.
    /// </summary>
    private void CloseTreasureHuntMap(IMessage inMsg)
    {
        MessageDispatcher.RemoveListener("AvatarSelectionOpen", CloseTreasureHuntMap);
        WindowManager.CloseWindow("UI_Window_TreasureHuntMap");
    }

    IEnumerator OpenStore(string message)
    {
        // The scrim is polled each frame until GetWindow returns it, and it stays open until the
        // avatar window has been prepared.
        UI_Window_HUDScrim hudScrim = WindowManager.OpenWindow("UI_Window_HUDScrim") as UI_Window_HUDScrim;
        while (hudScrim == null)
        {
            yield return null;
            hudScrim = WindowManager.GetWindow("UI_Window_HUDScrim") as UI_Window_HUDScrim;
        }

        WindowManager.CloseWindow("UI_Window_TreasureHuntMap");
        WindowManager.OpenWindow("UI_Window_AvatarCreate");

        while (UI_Window_AvatarCreate.instance == null)
        {
            yield return null;
        }
        //Cleanup the previously selected button and hide some buttons
        List<UI_Btn_AvatarSelect> avatarButtonsToHide = new List<UI_Btn_AvatarSelect>();
        UI_Btn_AvatarSelect treasureHuntAvatarButton = null;
        foreach (UI_Btn_AvatarSelect button in UI_Window_AvatarCreate.instance._buttons)
        {
            // When a treasure hunt create window holds a definition with allowed avatars, buttons
            // for other avatars are hidden and deselected. Every button that is kept overwrites
            // treasureHuntAvatarButton, so the last one kept becomes the selected one. Without
            // such a window or list, no button is hidden.
            if (UI_Window_TreasureHuntCreate.instance != null
                && UI_Window_TreasureHuntCreate.instance.GetTreasureHuntDef() != null
                && UI_Window_TreasureHuntCreate.instance.GetTreasureHuntDef().allowedAvatars.Count > 0
                && !UI_Window_TreasureHuntCreate.instance.GetTreasureHuntDef().allowedAvatars.Contains(button.avatarInfo.defID))
            {
                avatarButtonsToHide.Add(button);
            }else{
                treasureHuntAvatarButton = button;
            }
        }

        SharedUtils.SetActive(UI_Window_AvatarCreate.instance.buttonBuy.gameObject, false);

        for (int i = 0; i < avatarButtonsToHide.Count; i++)
        {
            SharedUtils.SetActive(avatarButtonsToHide[i].gameObject, false);
            avatarButtonsToHide[i].isSelected = false;
        }
        avatarButtonsToHide.Clear();

        //find the treasure hunt avatar button and mark it as selected - then, scroll to it!
        if (treasureHuntAvatarButton != null)
        {
            // Selection and centering wait until the avatar window reports that it is open.
            while (UI_Window_AvatarCreate.instance == null || ! UI_Window_AvatarCreate.instance.IsOpen)
            {
                yield return null;
            }
            treasureHuntAvatarButton.isSelected = true;
            treasureHuntAvatarButton.gameObject.GetComponent<UICenterOnClick>().OnClick();
        }
         
        // The 2D group is toggled off and on, and the button grid stays hidden through four
        // end-of-frame waits before being shown again.
        SharedUtils.SetActive(UI_Window_AvatarCreate.instance.group2DUI, false);
        SharedUtils.SetActive(UI_Window_AvatarCreate.instance.group2DUI, true);
        SharedUtils.SetActive(UI_Window_AvatarCreate.instance.buttonGrid.gameObject, false);
        for (int i = 0; i < 4; i++)
        {
            yield return new WaitForEndOfFrame();
        }

        SharedUtils.SetActive(UI_Window_AvatarCreate.instance.buttonGrid.gameObject, true);
        if (hudScrim != null)
        {
            hudScrim.Close();
        }

        EventDelegate.Callback cancel = null;
        EventDelegate.Callback buy = null;
        EventDelegate evenDelBuy = null;
        EventDelegate evenDelCanel = null;

        // Each callback removes both handlers, so whichever of buy or close is clicked first
        // detaches the other as well, then listens for AvatarSelectionClose to return to the map.
        // All four variables are assigned before either handler can run, so the closures see the
        // finished EventDelegates.
        buy = delegate()
        {
            UI_Window_AvatarCreate.instance.buttonBuy.onClick.Remove(evenDelCanel);
            UI_Window_AvatarCreate.instance.purchaseCloseButton.onClick.Remove(evenDelBuy);

            MessageDispatcher.AddListener("AvatarSelectionClose", OnAvatarSelectionClose);
        };

        cancel = delegate()
        {
            UI_Window_AvatarCreate.instance.buttonBuy.onClick.Remove(evenDelCanel);
            UI_Window_AvatarCreate.instance.purchaseCloseButton.onClick.Remove(evenDelBuy);
            MessageDispatcher.AddListener("AvatarSelectionClose", OnAvatarSelectionClose);
        };

        evenDelBuy = new EventDelegate(cancel);
        evenDelCanel = new EventDelegate(buy);

        UI_Window_AvatarCreate.instance._cameFromTreasureHunts = true;
        
        UI_Window_AvatarCreate.instance.buttonBuy.onClick.Add(evenDelCanel);
        UI_Window_AvatarCreate.instance.purchaseCloseButton.onClick.Add(evenDelBuy);

        // The buddy card camera renders into its render texture, and the window's 3D group moves
        // to the UI3D layer, before Purchase mode is applied.
        UI_BuddyViewer.instance.buddyCardCamera.targetTexture = UI_BuddyViewer.instance.renderTextureBuddyCard;
        SharedUtils.SetLayerRecursively(UI_Window_AvatarCreate.instance.group3DUI, LayerMask.NameToLayer("UI3D"));
        UI_Window_AvatarCreate.instance.selectionMode.mode = UI_Window_AvatarCreate.SelectionMode.Mode.Purchase;
        UI_Window_AvatarCreate.instance.ApplyModeBasedSettings();
        // The buy button, hidden while the list was prepared, is shown again last.
        SharedUtils.SetActive(UI_Window_AvatarCreate.instance.buttonBuy.gameObject, true);
    }

    private void OnAvatarSelectionClose(IMessage inMsg)
    {
        // The listener is removed first, so one registration leads to at most one return to the
        // map.
        MessageDispatcher.RemoveListener("AvatarSelectionClose", OnAvatarSelectionClose);
        SYBEVAN.instance.StartCoroutine(WaitForTreasureHuntMap());
    }

    private IEnumerator WaitForTreasureHuntMap()
    {
        UI_Window_HUDScrim hudScrim = WindowManager.OpenWindow("UI_Window_HUDScrim") as UI_Window_HUDScrim;
        while (hudScrim == null)
        {
            yield return null;
            hudScrim = WindowManager.GetWindow("UI_Window_HUDScrim") as UI_Window_HUDScrim;
        }
        // The map is opened under the scrim, which closes once the map's instance exists.
        hudScrim.Setup(true);

        WindowManager.OpenWindow("UI_Window_TreasureHuntMap");
        while (UI_Window_TreasureHuntMap.instance == null)
        {
            yield return null;
        }
        hudScrim.Close();
    }

    private IEnumerator SetAvatarIcon(UITexture texture, string defID)
    {
        // Resolves the avatar definition, then its icon image, then loads that image's bundle. A
        // failed load leaves the texture as it was.
        AvatarDef avatarDef = ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID(defID);
        ImageDef imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(avatarDef.iconDefID);
        Texture2D asset = null;
        string path = imageDef.bundleID;
        yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture2D>(path, (Texture2D loadedAsset) =>
        {
            asset = loadedAsset;
        }));

        if (asset != null)
        {
            texture.mainTexture = asset;
            texture.MakePixelPerfect();
        }
    }

}
