/*
 * Drives a window where the player reviews one treasure hunt definition and confirms which avatar
 * will start it. SetTreasureHuntDef stores the definition and calls UpdateTreasureHuntDef, which
 * fills the name, cost and difficulty labels, starts coroutines for the required-avatar icons and
 * the pin icon, and shows the callback or collect group from the going and completed flags. It
 * then calls SetPossibleItems to spawn a reward currency model. Confirming the start closes the
 * windows and either starts the hunt at once or first switches avatar and starts it when the
 * "Network.as" reply arrives. OnClose stops the tracked model coroutines, gives the buddy card
 * camera back its own render texture and destroys spawned models.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using FENSANOR.NGUI;

public class UI_Window_TreasureHuntCreate : UIWindow
{
    /// <summary>
    /// Only Start changes which object groups SetMode shows. OnClose resets the window to Other,
    /// and in Other MUpdate keeps labelDurationCopy in step with labelDifficulty.
    /// </summary>
    public enum Mode
    {
        Start,
        Other,
    }

    /// <summary>
    /// Serializable so Unity shows and saves it in the inspector as the avSelect field.
    /// </summary>
    [System.Serializable]
    public struct AvatarSelection
    {
        public UITexture renderTexture;
    }

    /// <summary>
    /// Set in OnOpen and set back to null in OnClose, so it is non-null only while a window of this
    /// type is open.
    /// </summary>
    public static UI_Window_TreasureHuntCreate instance;
    public Mode mode;

    public UITexture bestItemStartTexture;
    public UIWidget bestItemStartWidget;

    public UITexture bestItemOtherTexture;
    public UIWidget bestItemOtherWidget;

    public GameObject[] groupStartModeObjects;
    public GameObject[] groupOtherModeObjects;

    public Transform transformPossibleRewardStart;

    public UILabel labelStartTreasureHuntName;
    public UILabel labelOtherTreasureHuntName;
    public UILabel labelDifficulty;
    public UILabel labelDurationCopy; // duration in this case is now the treasure hunt difficulty
    public UILabel labelDescription;

    public UILabel possibleStartRewardLabel;
    public UILabel possibleOtherRewardLabel;

    public UIWidget possibleRewardWidget;

    public GameObject groupCallback;
    public GameObject groupCollect;
    public GameObject groupBuy;

    public UISprite gemSpriteCurrency;
    public UILabel labelStartCost;
    public UILabel labelOtherCost;

    /// <summary>
    /// While the window is open, the buddy card camera renders into renderTexture. OnClose hands
    /// the camera back buddyCardRenderTexture.
    /// </summary>
    public RenderTexture renderTexture;
    public RenderTexture buddyCardRenderTexture;

    public UITexture textureLocation;
    public UITexture textureLocation2;

    public AvatarSelection avSelect;

    public UIGrid gridAnimals;
    public GameObject groupAnimalsRequired;

    public UISprite spriteBG;

    public Transform rewardParent;
    public UI_SpinWithMouse spin;
    
    private GameObject item;
    private TreasureHuntDef _def;

    /// <summary>
    /// SpawnItem sets this to whichever accessory def matched last. That def is then passed to
    /// model loading and recoloring.
    /// </summary>
    private PurchasableDef itemWon;
    
    private UI_Btn_TreasureHunt_Create _treasureHuntCreateBtn;

    /// <summary>
    /// Only SetStopNumber and GetStopNumber touch this value, so it is plain storage for callers.
    /// </summary>
    private int _stopNumber;

    // avatar handling
    private List<AvatarInfo> avatarInfos = new List<AvatarInfo> ();
    private int avatarInfoIndex = 0;

    /// <summary>
    /// Read only by UpdateTreasureHuntDef and reset to false by OnClose. Set it before the def so
    /// it can affect which groups are shown.
    /// </summary>
    private bool treasureHuntGoing = false;
    public bool treasureHuntCompleted = false;

    private AvatarInfo selectedAvatar;

    public UIGrid grid;
    public UIScrollView scroll;
    public UI_Btn_AvatarSelect buttonPrefab;
    public UI_Btn_AddAvatar addAvatarButton;
    public GameObject _avatarLoadingIcon;
    public GameObject _startRewardLoadingIcon;
    public GameObject _otherRewardLoadingIcon;

    /// <summary>
    /// Holds the reward model coroutines started in SetPossibleItems. They are stopped through
    /// SYBEVAN.instance because Unity stops a coroutine only on the MonoBehaviour that started it.
    /// </summary>
    private List<Coroutine> coroutinesToKill = new List<Coroutine>();

    protected override void OnOpen ()
    {
        base.OnOpen ();

        instance = this;

        // Hides the map window's camera effects and loading scrim when the map is open, so they
        // are not left visible behind this window.
        if(UI_Window_TreasureHuntMap.instance != null)
        {
            SharedUtils.SetActiveUI (UI_Window_TreasureHuntMap.instance.groupCameraFX, false);
            SharedUtils.SetActive (UI_Window_TreasureHuntMap.instance.groupScrimLoading, false);
        }
        
        // A one-shot listener, because AvatarListHandler removes itself on the first "Network.al"
        // message.
        MessageDispatcher.AddListener ("Network.al", AvatarListHandler);
        
        UI_AvatarViewer.instance.DestroyPlayer ();

        UI_BuddyViewer.instance.buddyCardCamera.targetTexture = renderTexture;

        // Defaults the selection to the last avatar in the user's list. For example, three avatars
        // give index 2.
        avatarInfos = UserInfo.Me.User.Avatars;
        avatarInfoIndex = avatarInfos.Count - 1;
        selectedAvatar = avatarInfos [avatarInfoIndex];
    }

    public override void MUpdate()
    {
        base.MUpdate ();

        // The text is copied only when it differs, so the label is not reassigned on every frame.
        if(mode == Mode.Other && labelDurationCopy.text != labelDifficulty.text)
        {
            labelDurationCopy.text = labelDifficulty.text;
        }
    }

    public void SetMode (Mode inMode)
    {
        // Clears both reward icons on any mode change, before the new mode is applied.
        bestItemStartTexture.mainTexture = bestItemOtherTexture.mainTexture = null;

        mode = inMode;

        // Only Start shows or hides groups and moves the reward holder. Any other mode only
        // records the value.
        if(inMode == Mode.Start)
        {
            for(int i = 0; i < groupStartModeObjects.Length; ++i)
            {
                SharedUtils.SetActiveUI (groupStartModeObjects [i], true);
            }

            for(int i = 0; i < groupOtherModeObjects.Length; ++i)
            {
                SharedUtils.SetActiveUI (groupOtherModeObjects [i], false);
            }

            // Re-parents the reward holder under the Start layout, then resets its local position
            // and scale so the model sits at that transform's origin at unit size.
            rewardParent.parent = transformPossibleRewardStart;
            rewardParent.localPosition = SharedUtils.Zero;
            rewardParent.localScale = SharedUtils.One;
        }
    }

    /// <summary>
    /// Clears the previous reward models and stops any pending loads. It then sets both loot labels
    /// to the same localized text and picks a currency def and difficulty text from
    /// _def.treasureHuntDifficultyRef. Each branch loads the currency model into rewardParent with
    /// the same settings: bestItemStartTexture as icon, all color ids "0", UI rotation and position
    /// on, icon shader off.
    /// </summary>
    private void SetPossibleItems()
    {
        for(int i = 0; i < rewardParent.transform.childCount; i++)
        {
            // Unity defers Destroy to the end of the frame, so childCount does not shrink while
            // this loop runs and every child gets visited.
            Destroy (rewardParent.transform.GetChild (i).gameObject);
        }

        // Loads started by an earlier call are stopped before the list is cleared, so their
        // handles are not lost.
        for(int i = 0; i < coroutinesToKill.Count; i++)
        {
            SYBEVAN.instance.StopCoroutine (coroutinesToKill [i]);
        }

        coroutinesToKill.Clear ();

        string lootString = LocalizationChartData.GetString ("18672");
        possibleStartRewardLabel.text = lootString;
        possibleOtherRewardLabel.text = possibleStartRewardLabel.text;

        // Only three refs are matched explicitly. Any other value, including an empty one, falls
        // through to the last branch.
        if (_def.treasureHuntDifficultyRef == "21006")
        {
            CurrencyDef currencyDef = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID ("20518");
            labelDifficulty.text = LocalizationChartData.GetString ("21012");
            Coroutine cr = SYBEVAN.instance.StartCoroutine (GetModel (rewardParent.gameObject, null, bestItemStartTexture, currencyDef, "0", "0", "0", "0", true, true, false));
            coroutinesToKill.Add (cr);
        }
        else if (_def.treasureHuntDifficultyRef == "21005")
        {
            CurrencyDef currencyDef = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID ("20516");
            labelDifficulty.text = LocalizationChartData.GetString ("17642");
            Coroutine cr = SYBEVAN.instance.StartCoroutine (GetModel (rewardParent.gameObject, null, bestItemStartTexture, currencyDef, "0", "0", "0", "0", true, true, false));
            coroutinesToKill.Add (cr);
        }
        else if (_def.treasureHuntDifficultyRef == "21004")
        {
            CurrencyDef currencyDef = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID ("20517");
            labelDifficulty.text = LocalizationChartData.GetString ("17641");
            Coroutine cr = SYBEVAN.instance.StartCoroutine (GetModel (rewardParent.gameObject, null, bestItemStartTexture, currencyDef, "0", "0", "0", "0", true, true, false));
            coroutinesToKill.Add (cr);
        }
        else
        {
            // This fallback uses the same difficulty string that UpdateTreasureHuntDef writes as
            // its default.
            CurrencyDef currencyDef = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID ("20519");
            labelDifficulty.text = LocalizationChartData.GetString ("17643");
            Coroutine cr = SYBEVAN.instance.StartCoroutine (GetModel (rewardParent.gameObject, null, bestItemStartTexture, currencyDef, "0", "0", "0", "0", true, true, false));
            coroutinesToKill.Add (cr);
        }
    }

    /// <summary>
    /// Wraps SharedUtils.GetModel so that both reward loading icons stay visible until the nested
    /// load finishes, then hides them again.
    /// </summary>
    private IEnumerator GetModel(GameObject inGameObject, UIWidget inClipBackground, UITexture inIcon, BaseDef inBaseDef, string color1DefID, string color2DefID, string color3DefID, string color4DefID, bool inUseUIRotation, bool inUseUIPosition, bool inUseIconShader)
    {
        SharedUtils.SetActive (_startRewardLoadingIcon, true);
        SharedUtils.SetActive (_otherRewardLoadingIcon, true);

        yield return SharedUtils.GetModel (inGameObject, inClipBackground, inIcon, inBaseDef, color1DefID, color2DefID, color3DefID, color4DefID, inUseUIRotation, inUseUIPosition, inUseIconShader);

        SharedUtils.SetActive (_startRewardLoadingIcon, false);
        SharedUtils.SetActive (_otherRewardLoadingIcon, false);
    }

    #region AVATAR HANDLING

    /// <summary>
    /// Records the avatar that BtnClicked_StartTreasureHunt and AvatarSwitchHandler will use, then
    /// calls the parameterless overload.
    /// </summary>
    public void UpdateSelectedAvatar (AvatarInfo _selectedAv)
    {
        selectedAvatar = _selectedAv;
        UpdateSelectedAvatar ();
    }

    public void UpdateSelectedAvatar ()
    {

    }

    /// <summary>
    /// Removing the listener inside the handler means only the first avatar list message after
    /// OnOpen reaches it.
    /// </summary>
    private void AvatarListHandler (IMessage inMsg)
    {
        MessageDispatcher.RemoveListener ("Network.al", AvatarListHandler);
    }
    #endregion

    /// <summary>
    /// Builds the confirmation text from the selected avatar's name and the def's name, then queues
    /// a yes/no popup. Only the "btn_yes" answer acts. It closes this window and the map window,
    /// hides the create button if one was set, and starts the hunt, switching avatar first when the
    /// selected one is not current.
    /// </summary>
    public void BtnClicked_StartTreasureHunt()
    {
        string msg = string.Format (LocalizationChartData.GetString ("20570"), selectedAvatar.avName, _def.defName);
        // message info and the confirmation
        WindowManager.QueuePopupYesNo (msg, LocalizationChartData.GetString ("19903"), s =>
        {
            if (s == "btn_yes")
            {
                WindowManager.CloseWindow ("UI_Window_TreasureHuntCreate");
                WindowManager.CloseWindow ("UI_Window_TreasureHuntMap");
                
                if (_treasureHuntCreateBtn != null)
                {
                    SharedUtils.SetActiveUI (_treasureHuntCreateBtn.gameObject, false);
                }

                Close();
                Dbg.LogError("Starting TreasureHunt" + selectedAvatar.id + " " + selectedAvatar.avName);
                // Ids are compared rather than objects, so a different AvatarInfo instance for the
                // current avatar still takes the direct start path.
                if(selectedAvatar.id != UserInfo.Me.User.CurrentAvInfo.id)
                {

                    // The listener is added before the switch request so the reply cannot arrive
                    // before anything is listening for it.
                    MessageDispatcher.AddListener ("Network.as", AvatarSwitchHandler);
                    SingletonManagerBase<AvatarManager>.instance.AvatarSwitch(selectedAvatar);
                }
		        else
		        {
                    TreasureHuntHandler.StartTreasureHunt (_def.defID, UserInfo.Me.User.CurrentAvInfo.id);
		        }
            }
        }, LocalizationChartData.GetString ("2588"), LocalizationChartData.GetString ("2561"));
    }

    /// <summary>
    /// A one-shot handler for the avatar switch reply. If the current avatar still differs from the
    /// selection, it logs the mismatch. It then starts the hunt with whichever avatar is current.
    /// </summary>
    private void AvatarSwitchHandler(IMessage msg)
    {
        MessageDispatcher.RemoveListener ("Network.as", AvatarSwitchHandler);

        if(UserInfo.Me.User.CurrentAvInfo.id != selectedAvatar.id)
        {
            Dbg.LogError("Something went wrong, possible wrong avatar in the TreasureHunts minigame - current avatar: " + UserInfo.Me.User.CurrentAvInfo.avName + "\tSelected Avatar: " + selectedAvatar.avName);
        }

        TreasureHuntHandler.StartTreasureHunt (_def.defID, UserInfo.Me.User.CurrentAvInfo.id);
    }

    /// <summary>
    /// Undoes what the window set up, in this order: it clears the instance and flags and blanks
    /// the pin textures, runs the mode-specific cleanup, and stops the reward coroutines. It then
    /// restores the buddy card camera texture, destroys the viewer players and the spawned reward
    /// models, and resets the mode.
    /// </summary>
    protected override void OnClose ()
    {
        base.OnClose ();
        instance = null;

        treasureHuntGoing = false;
        treasureHuntCompleted = false;

        textureLocation.mainTexture = null;
        textureLocation2.mainTexture = null;

        // The mode is still the one in use here, because it is reset to Other only further down.
        if(mode == Mode.Other)
        {
            UI_BuddyViewer.instance.SetTreasureHunt (false);
        }

        if (mode == Mode.Start)
        {
            WindowManager.CloseWindow ("UI_Popup_Currency", true);
        }


        for(int i = 0; i < coroutinesToKill.Count; i++)
        {
            SYBEVAN.instance.StopCoroutine (coroutinesToKill [i]);
        }

        coroutinesToKill.Clear ();

        UI_BuddyViewer.instance.buddyCardCamera.targetTexture = buddyCardRenderTexture;
        UI_BuddyViewer.instance.DestroyBuddyCardPlayer ();
        UI_BuddyViewer.instance.DestroyBuddyConfirmPlayer ();
        UI_AvatarViewer.instance.DestroyPlayer ();

        // The next opening starts in Other until SetMode(Mode.Start) is called.
        mode = Mode.Other;

        for(int i = 0; i < rewardParent.transform.childCount; i++)
        {
            Destroy (rewardParent.transform.GetChild (i).gameObject);
        }
    }

    /// <summary>
    /// Leaves only the buy group visible, hiding both the collect and callback groups.
    /// </summary>
    public void SetupBuy ()
    {
        SharedUtils.SetActive (groupCollect, false);
        SharedUtils.SetActive (groupCallback, false);
        SharedUtils.SetActive (groupBuy, true);
    }

    /// <summary>
    /// Closes the map window first, then downloads and opens the avatar creation window.
    /// OnAvatarSelectWindowDownloaded runs once that window is available.
    /// </summary>
    public void BtnClicked_AddAvatar ()
    {
        WindowManager.GetWindow ("UI_Window_TreasureHuntMap").Close();
        SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_AvatarCreate", OnAvatarSelectWindowDownloaded));
        
    }

    private void OnAvatarSelectWindowDownloaded(UIWindow inWindow)
    {
        // The as-cast yields null for any other window type, and in that case the settings are
        // skipped.
        UI_Window_AvatarCreate window = inWindow as UI_Window_AvatarCreate;
        if(window != null)
        {
            window.selectionMode.mode = UI_Window_AvatarCreate.SelectionMode.Mode.Purchase;
            window.ApplyModeBasedSettings();
        }
    }

    public TreasureHuntDef GetTreasureHuntDef ()
    {
        return _def;
    }

    /// <summary>
    /// Stores the def, sets the description and cost, then refreshes everything else through
    /// UpdateTreasureHuntDef. Set the going and completed flags before calling this.
    /// </summary>
    public void SetTreasureHuntDef (TreasureHuntDef def)
    {
        _def = def;
        // Name is being handled in the UpdateTreasureHuntDef() function.

        labelDescription.text = LocalizationChartData.GetString (_def.localizedDescription);
        labelStartCost.text = _def.cost.ToString ();

        UpdateTreasureHuntDef ();
    }

    /// <summary>
    /// Has no visible effect until UpdateTreasureHuntDef runs again.
    /// </summary>
    public void SetTreasureHuntDefGoing (bool going)
    {
        treasureHuntGoing = going;
    }

    /// <summary>
    /// Public field as well as setter. Only UpdateTreasureHuntDef reads it, and only when the hunt
    /// is not going.
    /// </summary>
    public void SetTreasureHuntCompleted (bool completed)
    {
        treasureHuntCompleted = completed;
    }

    public void SetAvatarInfo (AvatarInfo avInfo)
    {
        selectedAvatar = avInfo;
    }

    /// <summary>
    /// Looks up the id in the den accessory chart and then in the avatar accessory chart. When both
    /// match, the avatar accessory's scale, rotation, colors and def overwrite the den values. It
    /// loads the model under rewardParent, clipped by bestItemStartWidget, then applies the scale,
    /// zero position, rotation, UI layer and color.
    /// </summary>
    IEnumerator SpawnItem(string _itemID)
    {
        string color4DefID = string.Empty;
        string color3DefID = string.Empty;
        string color2DefID = string.Empty;
        string color1DefID = string.Empty;
        string path = string.Empty;

        Vector3 scale = Vector3.one;
        Vector3 position = Vector3.zero;
        Vector3 rotation = Vector3.zero; 

        Dbg.LogWarning ("popup item won id: " + _itemID);

        DenAccessoryDef denAccDef = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID (_itemID) as DenAccessoryDef;

        if (denAccDef != null)
        {
            path = path + "DenAccessories/" + denAccDef.bundleID + "/Model";
            scale = new Vector3 (denAccDef.uiScale, denAccDef.uiScale, denAccDef.uiScale);
            rotation = denAccDef.uiRotation;
            itemWon = denAccDef;

            // Takes the first color set only and reads four entries from it, so colorDefIDs[0]
            // needs at least four ids.
            color1DefID = denAccDef.colorDefIDs [0] [0];
            color2DefID = denAccDef.colorDefIDs [0] [1];
            color3DefID = denAccDef.colorDefIDs [0] [2];
            color4DefID = denAccDef.colorDefIDs [0] [3];
        }

        AvatarAccessoryDef avAccDef = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID (_itemID) as AvatarAccessoryDef;

        if (avAccDef != null)
        {
            path = path + "AvatarAccessories" + avAccDef.bundleID + "/Model1/Model_HQ";
            scale = new Vector3 (avAccDef.uiScale, avAccDef.uiScale, avAccDef.uiScale);
            rotation = avAccDef.uiRotation;
            itemWon = avAccDef;

            color1DefID = avAccDef.colorDefIDs [0] [0];
            color2DefID = avAccDef.colorDefIDs [0] [1];
            color3DefID = avAccDef.colorDefIDs [0] [2];
            color4DefID = avAccDef.colorDefIDs [0] [3];
        }

        GameObject prefab = null;
        yield return SYBEVAN.instance.StartCoroutine (SharedUtils.GetModel (rewardParent.gameObject, bestItemStartWidget, null, itemWon, color1DefID, color2DefID, color3DefID, color4DefID, false, false, true));

        // The first child of rewardParent is treated as the model that was just loaded.
        prefab = rewardParent.transform.GetChild (0).gameObject;

        if (prefab)
        {
            prefab.transform.parent = rewardParent.transform;
            prefab.transform.localScale = scale;
            prefab.transform.localPosition = position;
            prefab.transform.localEulerAngles = rotation;
            SetLayer (prefab, LayerMask.NameToLayer ("UI"));

            int temp;
			
            // Recolors with index 1 of the won item's colors. The out value is not used here.
            SharedUtils.ChangeColor (prefab, itemWon, 1, out temp, false);
            
    	}
        else
        {
            Dbg.LogError ("prefab IS NULL, COULD NOT SPAWN");
        }
    }

    /// <summary>
    /// Sets the layer depth-first on the object and every descendant. For example, a root with two
    /// children that each have one child updates five objects.
    /// </summary>
    private void SetLayer(GameObject obj, int layerNumber)
    {
        obj.layer = layerNumber;

        for(int i = 0; i < obj.transform.childCount; ++i)
        {
            SetLayer(obj.transform.GetChild(i).gameObject, layerNumber);
        }
    }

    /// <summary>
    /// Rebuilds the visible state from _def. It sets names, costs and a default difficulty, starts
    /// the required-avatar and pin icon coroutines, and picks the status group. SetPossibleItems
    /// runs last, so its difficulty text replaces the default written here.
    /// </summary>
    public void UpdateTreasureHuntDef ()
    {
        BuildButtons();

        labelStartTreasureHuntName.text = LocalizationChartData.GetString (_def.localizedNameID);
        labelOtherTreasureHuntName.text = LocalizationChartData.GetString (_def.localizedNameID);

        labelStartCost.text = _def.cost.ToString ();
        labelOtherCost.text = labelStartCost.text;

        labelDifficulty.text = LocalizationChartData.GetString ("17643");

        SYBEVAN.instance.StartCoroutine (SetupRequiredAvatars ());

        // A going hunt shows the callback group whatever treasureHuntCompleted says. The completed
        // flag matters only when the hunt is not going.
        if(treasureHuntGoing)
        {
            SharedUtils.SetActive (groupCallback, true);
            SharedUtils.SetActive (groupCollect, false);
        }
        else
        {
            if(treasureHuntCompleted)
            {
                SharedUtils.SetActive (groupCallback, false);
                SharedUtils.SetActive (groupCollect, true);
                labelDifficulty.text = LocalizationChartData.GetString("TODO");

            }
            else
            {
				SharedUtils.SetActive (groupCollect, false);
				SharedUtils.SetActive (groupCallback, false);
            }
        }
        
        // Uses the first entry of animationPathBundleIDs as the bundle path of the pin icon.
        SYBEVAN.instance.StartCoroutine (DownloadTreasureHuntPinIcon (_def.animationPathBundleIDs[0]));
        Dbg.LogError("set best");

        SetPossibleItems ();
    }

    /// <summary>
    /// Loads the pin texture and puts it on both location textures. Each is made pixel perfect and
    /// then scaled by 1.5, so a 64x40 texture ends up 96x60. If the load yields null, both textures
    /// keep their previous content.
    /// </summary>
    private IEnumerator DownloadTreasureHuntPinIcon (string path)
    {
        Texture texture = null;

        float textureScale = 1.5f;

        yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture>(path, delegate (Texture asset) {
            texture = asset;
        }));
        
        if(texture != null)
        {
            textureLocation.mainTexture = texture;
            textureLocation.MakePixelPerfect ();

            textureLocation2.mainTexture = texture;
            textureLocation2.MakePixelPerfect ();

            // Values are rounded to whole pixels. For example, 45 times 1.5 is 67.5, which
            // Mathf.RoundToInt rounds to 68.
            int height = Mathf.RoundToInt (texture.height * textureScale);
            int width = Mathf.RoundToInt (texture.width * textureScale);

            textureLocation.height = height;
            textureLocation.width = width;

            textureLocation2.height = height;
            textureLocation2.width = width;
        }
    }

    public void SetTreasureHuntCreateBtn(UI_Btn_TreasureHunt_Create btn)
    {
        _treasureHuntCreateBtn = btn;
    }

    public void SetStopNumber(int stopNumber)
    {
        _stopNumber = stopNumber;
    }

    public int GetStopNumber()
    {
        return _stopNumber;
    }

    // easy way to duplicate things to multiple labels at once
    private void DuplicateStuff()
    {
        FindAndSetDuplicateLabel (labelStartTreasureHuntName);
        FindAndSetDuplicateLabel (labelStartCost);
        FindAndSetDuplicateLabel (labelDescription);
        FindAndSetDuplicateSprite (gemSpriteCurrency);
    }

    /// <summary>
    /// Finds the duplicate label and sets its names.
    /// </summary>
    /// <param name="inLabel">The label to try and duplicate it to.</param>
    private void FindAndSetDuplicateLabel(UILabel inLabel)
    {
        // GetComponents looks only at UILabel components on this window's own GameObject, not its
        // children. It copies the text onto every label whose name matches.
        UILabel[] labels = gameObject.GetComponents<UILabel> ();

        for(int i = 0; i < labels.Length; ++i)
        {
            if (labels [i].name == inLabel.name)
            {
                labels [i].text = inLabel.text;
            }
        }
    }

    /// <summary>
    /// Finds the duplicate sprite and set sit to the same name.
    /// </summary>
    /// <param name="inSprite">The sprite to try and duplicate it to.</param>
    private void FindAndSetDuplicateSprite(UISprite inSprite)
    {
        // As with the labels, only UISprite components on this GameObject are searched. Each
        // matching sprite gets the source's sprite name.
        UISprite[] sprites = gameObject.GetComponents<UISprite> ();

        for(int i = 0; i < sprites.Length; ++i)
        {
            if (sprites [i].name == inSprite.name)
            {
                sprites [i].spriteName = inSprite.spriteName;
            }
        }
    }

    /// <summary>
    /// Uses the grid's first child as a template and clears the grid. It clones one icon per avatar
    /// in list "18724" that the def allows, or for every listed avatar when the def has no
    /// restrictions. After a short wait it repositions the grid.
    /// </summary>
    private IEnumerator SetupRequiredAvatars()
    {
        SharedUtils.SetActiveUI (groupAnimalsRequired, false);

        // The template is read before the loop schedules every child, itself included, for
        // destruction. Clones can still be made from it because Unity destroys objects only at the
        // end of the frame.
        GameObject go = gridAnimals.transform.GetChild (0).gameObject;

        for(int i = 0; i < gridAnimals.transform.childCount; ++i)
        {
            GameObject child = gridAnimals.transform.GetChild (i).gameObject;

            Destroy (child);
        }

        ListDef ld = ListChartData.GetDefWithDefID ("18724");

        for(int i = 0; i < ld.refs.Count; ++i)
        {
            string av = ld.refs [i];

            // An empty allowedAvatars list means no restriction, so every listed avatar gets an
            // icon.
            if(_def.allowedAvatars.Contains (av) || _def.allowedAvatars.Count == 0)
            {
                GameObject clone = SharedUtils.Instance (go) as GameObject;
                clone.transform.parent = gridAnimals.transform;
                clone.transform.localScale = Vector3.one;

                AvatarDef avatarDef = ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID (av);
                ImageDef imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID (avatarDef.iconDefID);


                UITexture texture = clone.GetComponent<UITexture> ();
                SYBEVAN.instance.StartCoroutine (DownloadIcon (texture, imageDef.bundleID));

                SharedUtils.SetActive (clone, true);
            }
        }

        Destroy (go);

        // Waits past the end of the frame so the destroyed children are gone before the grid
        // repositions.
        yield return new WaitForSeconds (0.1f);

        gridAnimals.repositionNow = true;

        // The required-avatars group is shown only when the def actually restricts avatars.
        SharedUtils.SetActiveUI (groupAnimalsRequired, _def.allowedAvatars.Count > 0);
    }

    /// <summary>
    /// The UITexture is assigned and enabled only when the bundle load returns a texture. On
    /// failure it stays as it was.
    /// </summary>
    private IEnumerator DownloadIcon (UITexture texture, string path)
    {
        Texture tex = null;

        yield return SYBEVAN.instance.StartCoroutine (SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture> (path, asset => tex = asset));

        if (tex != null)
        {
            texture.mainTexture = tex;
            texture.enabled = true;
        }
    }

    /// <summary>
    /// Instantiates an avatar button under the grid with zero position, identity rotation and the
    /// prefab's scale. It strips UICenterOnClick and matches the grid's layer. With prepend set, it
    /// also moves the button to the front, repositions the grid and resets the scroll view.
    /// </summary>
    private void CreateButton(AvatarInfo inAvInfo, bool inIsOwned, bool prepend = false)
    {
        UI_Btn_AvatarSelect button = SharedUtils.Instance (buttonPrefab) as UI_Btn_AvatarSelect;

        button.transform.parent = grid.transform;
        button.transform.localPosition = SharedUtils.Zero;
        button.transform.localRotation = SharedUtils.Identity;
        button.transform.localScale = buttonPrefab.transform.localScale;

        UICenterOnClick center = button.gameObject.GetComponent<UICenterOnClick> ();

        if(center != null)
        {
            Destroy (center);
        }

        button.transform.SetLayer (grid.gameObject.layer);
        
        // the actual stuff for each button
        button.Setup (inAvInfo, this, inIsOwned);
        // Avatars already on a treasure hunt get a "Y" prefix on their button name. For example,
        // "Btn" becomes "YBtn".
        if(inAvInfo.IsOnTreasureHunt)
        {
            button.name = "Y" + button.name;
        }

        if (prepend)
        {
            button.transform.SetAsFirstSibling ();
            grid.repositionNow = true;
            scroll.ResetPosition ();
        }
        else
        {
            // Do nothing
        }
    }

    /// <summary>
    /// Creates one add-avatar button under the grid, named "ZZZ00". It is set up with the def's
    /// first allowed avatar, or with the first avatar of list "18724" when the def allows every
    /// avatar.
    /// </summary>
    public void CreateAddButtons()
    {
        List<string> animals = ListChartData.GetListWithDefID ("18724");

        UI_Btn_AddAvatar button = SharedUtils.Instance (addAvatarButton) as UI_Btn_AddAvatar;

        button.transform.parent = grid.transform;

        button.transform.localPosition = SharedUtils.Zero;
        button.transform.localRotation = SharedUtils.Identity;
        // The scale is taken from buttonPrefab, not addAvatarButton, so this button matches the
        // size of the avatar select buttons.
        button.transform.localScale = buttonPrefab.transform.localScale;


        button.name = "ZZZ00";
        button.transform.SetLayer (grid.gameObject.layer);

        if(_def.allowedAvatars.Count > 0)
        {
            button.Setup (_def.allowedAvatars [0], true);
        }
        else
        {
            button.Setup (animals [0], true);
        }
    }
        

    public void BuildButtons()
    {
    }

    private void ResetScrollView ()
    {
        scroll.ResetPosition ();
    }
}
