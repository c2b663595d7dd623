/*
 * Lists the player's owned avatars, avatar accessories, den rooms or den accessories as recycle
 * buttons, and runs one recycle at a time through a confirm panel. Setup picks the item kind,
 * subscribes OnRecycle to that kind's network message and fills the grid. A button click calls
 * BtnClicked_RecycleAccessory, which stores the button and shows the confirm panel with a 3D
 * preview and price text. Confirming resolves the inventory index and sends the server request.
 * The reply comes back through OnRecycle, which on success removes the item locally, notifies the
 * static callbacks and rebuilds the grid. The static instance is only set while the window is
 * enabled.
 */
using System;
using UnityEngine;
using System.Collections;
using FENSANOR.NGUI;

public class UI_Window_RecycleItem : UIWindow
{
    public enum ERecycleType { NONE, DEN, DEN_ACC, AVATAR, AVATAR_ACC };
    /// <summary>
    /// These four callbacks are raised by DoRecycle after a successful recycle, each with the
    /// recycled item's inventory index. Each stays null until something subscribes, and DoRecycle
    /// checks for that before calling.
    /// </summary>
    public static Action<int> RecycleAvatar;
    public static Action<int> RecycleDen;
    public static Action<int> RecycleDenAccessories;
    public static Action<int> RecycleAvatarAccessories;

    /// <summary>
    /// Counts calls to IncreaseRecycleItemsCycled and goes back to 0 once it passes 25.
    /// </summary>
    private int _recycleItemsCycled = 0;

    private static UI_Window_RecycleItem _instance;
    public static UI_Window_RecycleItem instance { get { return _instance; } }

    public UIGrid grid;
    public UIScrollView scrollView;
    /// <summary>
    /// Horizontal scroll bar position, captured before the grid is rebuilt and restored 0.2 seconds
    /// later, so rebuilding after a recycle keeps the list where it was.
    /// </summary>
    private float _savedScrollViewValue;
    public UI_Btn_RecycleItem recycleItemPrefab;
    public GameObject recycleConfirm;
    public GameObject groupProcessing;
    public UITexture spriteIconConfirm;
    /// <summary>
    /// Button whose item is shown in the confirm panel. It is set on click and read again by
    /// SetInvIndex, BtnClicked_Confirm_Yes and DoRecycle, so a second click before confirming
    /// replaces it.
    /// </summary>
    private UI_Btn_RecycleItem _recycleButton;
    /// <summary>
    /// Loaded on enable and filled by FormatText with the item name, the formatted recycle value
    /// and a second localized string.
    /// </summary>
    private string _recycleStringFormat;
    public UITexture texureConfirm;
    public UILabel labelConfirm;
    public Transform confirmObjectParent;
    public Transform confirmObjectParentAvatar;
    public GameObject groupConfirmLoading;
    /// <summary>
    /// Every UIButton under the confirm panel, including inactive ones, cached once in Awake and
    /// toggled by ConfirmLoading while a preview loads.
    /// </summary>
    private UIButton[] _confirmButtons;

    /// <summary>
    /// Item kind chosen in Setup. It decides which network message OnRecycle listens to, which
    /// inventory list SpawnItems reads and which inventory count is shown.
    /// </summary>
    private ERecycleType _recycleType;
    /// <summary>
    /// Inventory index of the item being recycled, found by SetInvIndex and used both for the
    /// request and for the local removal.
    /// </summary>
    private int _invIndex;
    /// <summary>
    /// Avatar id of the avatar being recycled, taken from the matching entry's id rather than its
    /// invIndex; only the avatar recycle request uses it.
    /// </summary>
    private int _avIndex;

    public UI_SpinWithMouse spinScript;

    /// <summary>
    /// Stays true until the first delayed LoadSavedScrollValue runs. While it is true, the scroll
    /// position is neither saved nor restored, and nothing in this class sets it back to true.
    /// </summary>
    private bool _windowOpening = true;


    public override void Awake()
    {
        base.Awake();

        _confirmButtons = recycleConfirm.GetComponentsInChildren<UIButton>(true);
    }

    public void IncreaseRecycleItemsCycled()
    {
        // Example: starting from 0, the 26th call raises the count to 26, which is over 25, so the
        // count returns to 0 and SharedUtils.ClearAssets runs; the same happens on every 26th call
        // after that.
        _recycleItemsCycled++;
        if (_recycleItemsCycled > 25)
        {
            _recycleItemsCycled = 0;
            SharedUtils.ClearAssets();
        }
    }

    public override void MOnEnable()
    {
        base.MOnEnable();
        // Set on enable and cleared at the end of MOnDisable, so instance is null whenever the
        // window is disabled.
        _instance = this;

        _savedScrollViewValue = 0f;
        _recycleStringFormat = LocalizationChartData.GetString("2695");
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        // The store item popup is closed, and the avatar switch window's groupHide is hidden while
        // this window is open; OnClose shows that group again and refreshes that window.
        WindowManager.CloseWindow("UI_Popup_StoreItem");
        if (UI_Window_AvatarSwitch.instance != null && UI_Window_AvatarSwitch.instance.IsOpen)
        {
            SharedUtils.SetActiveUI(UI_Window_AvatarSwitch.instance.groupHide, false);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();

        if (UI_Window_AvatarSwitch.instance != null && UI_Window_AvatarSwitch.instance.IsOpen)
        {
            SharedUtils.SetActiveUI(UI_Window_AvatarSwitch.instance.groupHide, true);
            UI_Window_AvatarSwitch.instance.RefreshNGUI();
        }
    }

    protected override void OnOpenComplete()
    {
        base.OnOpenComplete();

        if (UI_HUD.instance != null)
        {
            UI_HUD.instance.Loading(false);
        }
    }

    public override void MOnDisable()
    {
        base.MOnDisable();

        // Removes only the listener chosen by the current _recycleType, matching the single
        // AddListener made in Setup. With NONE, nothing was added and nothing is removed.
        if (_recycleType == ERecycleType.AVATAR_ACC)
        {
            MessageDispatcher.RemoveListener("Network.ir", OnRecycle);
        }
        else if (_recycleType == ERecycleType.DEN_ACC)
        {
            MessageDispatcher.RemoveListener("Network.dir", OnRecycle);
        }
        else if (_recycleType == ERecycleType.DEN)
        {
            MessageDispatcher.RemoveListener("Network.drr", OnRecycle);
        }
        else if (_recycleType == ERecycleType.AVATAR)
        {
            MessageDispatcher.RemoveListener("Network.ak", OnRecycle);
        }

        _instance = null;
    }

    public override void MUpdate()
    {
        base.MUpdate();

        if (recycleConfirm.activeSelf == true)
        {
            // While the confirm panel is up, its buttons stay disabled and the loading group stays
            // visible. This lasts until a preview exists under either parent or the icon texture
            // is set, and it is checked every frame because the preview is built by a coroutine.
            ConfirmLoading(confirmObjectParent.childCount == 0 && confirmObjectParentAvatar.childCount == 0 && spriteIconConfirm.mainTexture == null);
        }
    }

    void OnRecycle(IMessage inMsg)
    {
        Dbg.Log("UI_Window_RecycleItem OnRecycle");
        // The reply must carry a bool under "success", or the cast throws. The processing overlay
        // is hidden and the count refreshed whether or not the recycle succeeded, but only success
        // removes the item and rebuilds the grid.
        DictionaryMessage msg = (DictionaryMessage)inMsg;
        bool success = (bool)msg["success"];

        if (success == true)
        {
            DoRecycle();
        }
        else
        {
            Dbg.LogError("======================== Failure OnRecycle");
        }
        
        Processing(false);
        UpdateInventoryCount();
    }

    public void Setup(ERecycleType inRecycleType)
    {
        Dbg.LogError("Recycle Setup");
        _recycleType = inRecycleType;

        // Each kind has its own network message. The listener stays until MOnDisable removes it
        // for the same kind.
        if (_recycleType == ERecycleType.AVATAR_ACC)
        {
            MessageDispatcher.AddListener("Network.ir", OnRecycle);
        }
        else if (_recycleType == ERecycleType.DEN_ACC)
        {
            MessageDispatcher.AddListener("Network.dir", OnRecycle);
        }
        else if (_recycleType == ERecycleType.DEN)
        {
            MessageDispatcher.AddListener("Network.drr", OnRecycle);
        }
        else if (_recycleType == ERecycleType.AVATAR)
        {
            MessageDispatcher.AddListener("Network.ak", OnRecycle);
        }

        SpawnItems();
        UpdateInventoryCount();

        if (SingletonManagerBase<PlatformManager>.instance.IsPhone())
        {
            // On phones the grid cells are 500 units tall.
            grid.cellHeight = 500;
        }
    }

    void ClearAccessories()
    {
        // Unity's Destroy takes effect at the end of the frame, so childCount and GetChild stay
        // valid while this loop runs. The old children are still present when SpawnItems adds the
        // new ones in the same frame.
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Transform child = grid.transform.GetChild(i);
            Destroy(child.gameObject);
        }
    }

    void UpdateInventoryCount()
    {
        // With NONE, no case matches and the label keeps its previous text.
        switch (_recycleType)
        {
            case ERecycleType.AVATAR:
                labelCurrentInventory.text = SharedUtils.GetInventoryCountString(SharedUtils.EInventoryType.AVATAR);
                break;
            case ERecycleType.AVATAR_ACC:
                labelCurrentInventory.text = SharedUtils.GetInventoryCountString(SharedUtils.EInventoryType.AVATAR_ACC);
                break;
            case ERecycleType.DEN:
                labelCurrentInventory.text = SharedUtils.GetInventoryCountString(SharedUtils.EInventoryType.DEN);
                break;
            case ERecycleType.DEN_ACC:
                labelCurrentInventory.text = SharedUtils.GetInventoryCountString(SharedUtils.EInventoryType.DEN_ACC);
                break;
        }
    }

    UI_Btn_RecycleItem SpawnRecycle()
    {
        // Instantiates the prefab under the grid with local position, rotation and scale reset, so
        // UIGrid lays it out from a clean origin.
        UI_Btn_RecycleItem result = SharedUtils.Instance(recycleItemPrefab) as UI_Btn_RecycleItem;
        result.transform.parent = grid.transform;
        result.transform.localPosition = SharedUtils.Zero;
        result.transform.localRotation = SharedUtils.Identity;
        result.transform.localScale = SharedUtils.One;
        return result;
    }

    void SpawnItems()
    {
        // The scroll bar value is only captured after the first open. On the first build,
        // _savedScrollViewValue keeps the 0 set in MOnEnable.
        if(!_windowOpening)
        {
            _savedScrollViewValue = scrollView.horizontalScrollBar.value;
        }

        Dbg.LogError("Saved Clipping offset to " + _savedScrollViewValue);

        ClearAccessories();

        if (_recycleType == ERecycleType.AVATAR_ACC)
        {
            for (int i = 0; i < UserInfo.Me.User.avatarAccessories.Count; i++)
            {
                AvatarAccessoryInfo info = UserInfo.Me.User.avatarAccessories[i];                

                UI_Btn_RecycleItem recycle = SpawnRecycle();
                recycle.Setup(info);
            }
        }
        else if (_recycleType == ERecycleType.AVATAR)
        {
            for (int i = 0; i < UserInfo.Me.User.Avatars.Count; i++)
            {
                AvatarInfo info = UserInfo.Me.User.Avatars[i];

                if (UserInfo.Me.User.CurrentAvInfo == UserInfo.Me.User.Avatars[i])//Prevent the player from recycling their current avatar.
                {
                    continue;
                }

                UI_Btn_RecycleItem recycle = SpawnRecycle();
                recycle.Setup(info);
            }
        }
        else if (_recycleType == ERecycleType.DEN_ACC)
        {
            for (int i = 0; i < UserInfo.Me.User.denAccessories.Count; i++)
            {
                DenAccessoryInfo info = UserInfo.Me.User.denAccessories[i];

                UI_Btn_RecycleItem recycle = SpawnRecycle();
                recycle.Setup(info);
            }
        }
        else if (_recycleType == ERecycleType.DEN)
        {
            for (int i = 0; i < UserInfo.Me.User.denRooms.Count; i++)
            {
                DenRoomItemInfo info = UserInfo.Me.User.denRooms[i];

                if (info.invIndex == UserInfo.Me.ActiveDenRoomInvId)//Prevent the player from recycling their current den.
                {
                    continue;
                }

                UI_Btn_RecycleItem recycle = SpawnRecycle();
                recycle.Setup(info);
            }
        }

        // Tells UIGrid to lay out the new children on its next update.
        grid.repositionNow = true;

        RepositionScroll();
    }

    void RepositionScroll()
    {
        // The scroll view is reset and then toggled off and on for the new content. The saved
        // value is applied 0.2 seconds later, once the grid has had time to reposition.
        scrollView.ResetPosition();
        SharedUtils.SetActiveUI(scrollView.gameObject, false);
        SharedUtils.SetActiveUI(scrollView.gameObject, true);
        Invoke("LoadSavedScrollValue", .2f); 
    }

    void LoadSavedScrollValue()
    {
        // The first call only clears _windowOpening, so a freshly opened list stays at the reset
        // position. Later calls restore the value saved in SpawnItems.
        if(!_windowOpening)
        {
            scrollView.horizontalScrollBar.value = _savedScrollViewValue;
        }
        _windowOpening = false;
    }

    public void BtnClicked_RecycleAccessory(UI_Btn_RecycleItem inBtn, PurchasedItemInfo inInfo)
    {
        _recycleButton = inBtn;
        SetupReycle(inInfo);
    }

    void SetupReycle(PurchasedItemInfo inInfo)
    {
        SharedUtils.SetActiveUI(recycleConfirm, true);
        WindowManager.OpenWindow("UI_Popup_Currency");

        UIWidget widget = confirmObjectParent.GetComponent<UIWidget>();

        SingletonManagerBase<AudioManager>.instance.PlaySound("17957");

        DenRoomItemInfo room = inInfo as DenRoomItemInfo;
        DenAccessoryInfo den = inInfo as DenAccessoryInfo;
        AvatarAccessoryInfo av = inInfo as AvatarAccessoryInfo;
        AvatarInfo avatar = inInfo as AvatarInfo;

        // The checks run in this order: den accessory, avatar, avatar accessory, den room. Avatars
        // are spawned under confirmObjectParentAvatar; the others go under confirmObjectParent
        // with spriteIconConfirm as the icon target. The coroutine runs on SYBEVAN.instance, and
        // MUpdate keeps the buttons disabled until a preview shows up.
        if (den != null)
        {
            SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(confirmObjectParent.gameObject, widget, spriteIconConfirm, den, true, true, true));
        }
        else if (avatar != null)
        {
            SYBEVAN.instance.StartCoroutine(SharedUtils.SpawnAvatar(avatar, confirmObjectParentAvatar, true, true, null));
        }
        else if (av != null)
        {
            SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(confirmObjectParent.gameObject, widget, spriteIconConfirm, av, true, true, true));
        }
        else if (room != null)
        {
            SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(confirmObjectParent.gameObject, widget, spriteIconConfirm, room, true, true, true));
        }

        // The confirm text is filled by its own coroutine, at the end of the frame.
        SYBEVAN.instance.StartCoroutine(FormatText(inInfo));
    }

    void ClearSpawnedConfirmObjects()
    {
        // Empties both preview parents, so the next confirm starts blank and MUpdate's loading
        // check sees no leftover preview.
        SharedUtils.DestroyChildren(confirmObjectParentAvatar);
        SharedUtils.DestroyChildren(confirmObjectParent);
    }

    void ConfirmLoading(bool inValue)
    {
        // A true inValue disables every cached button that still exists and shows the loading
        // group; false enables the buttons and hides the group.
        for(int i = 0; i < _confirmButtons.Length; i++)
        {
            if(_confirmButtons[i] != null)
                _confirmButtons[i].isEnabled = !inValue;
        }
        SharedUtils.SetActiveUI(groupConfirmLoading, inValue);
    }

    IEnumerator FormatText(PurchasedItemInfo inInfo)
    {
        yield return new WaitForEndOfFrame();

        PurchasableDef def = inInfo.def as PurchasableDef;

        string loc = string.Empty;
        // Avatars use their own name. Every other item uses its def's localized name, so for those
        // the def must be a PurchasableDef.
        if (inInfo is AvatarInfo)
        {
            AvatarInfo av = inInfo as AvatarInfo;
            loc = av.avName;
        }
        else
        {
            loc = LocalizationChartData.GetString(def.localizedNameID);
        }

        // Example: a storeRecycleValue of 1500 goes through SharedUtils.FormatNumber, and the
        // result becomes argument {1} of the format. The item name is {0}, and the localized
        // string with id "17657" is {2}.
        int recycleCost = def.storeRecycleValue;
        string formatCost = SharedUtils.FormatNumber(recycleCost);
        string confirmText = string.Format(_recycleStringFormat, loc, formatCost, LocalizationChartData.GetString("17657"));
        labelConfirm.text = confirmText;
    }

    void SetInvIndex()
    {
        // The kind comes from the button's def, not from _recycleType. Each branch scans the
        // matching inventory list for the entry whose invIndex equals the button's. If none
        // matches, _invIndex and _avIndex keep the values they already had.
        AvatarDef av = _recycleButton.itemInfo.def as AvatarDef;
        AvatarAccessoryDef avAcc = _recycleButton.itemInfo.def as AvatarAccessoryDef;
        DenAccessoryDef denAcc = _recycleButton.itemInfo.def as DenAccessoryDef;
        DenDef den = _recycleButton.itemInfo.def as DenDef;

        if (avAcc != null)
        {
            for (int i = 0; i < UserInfo.Me.User.avatarAccessories.Count; i++)
            {
                AvatarAccessoryInfo info = UserInfo.Me.User.avatarAccessories[i];
                if (info.invIndex == _recycleButton.itemInfo.invIndex)
                {
                    _invIndex = info.invIndex;
                    break;
                }
            }
        }
        else if (av != null)
        {
            for (int i = 0; i < UserInfo.Me.User.Avatars.Count; i++)
            {
                AvatarInfo info = UserInfo.Me.User.Avatars[i];
                if (info.invIndex == _recycleButton.itemInfo.invIndex)
                {
                    _invIndex = info.invIndex;
                    _avIndex = info.id;
                    break;
                }
            }
        }
        else if (denAcc != null)
        {
            for (int i = 0; i < UserInfo.Me.User.denAccessories.Count; i++)
            {
                DenAccessoryInfo info = UserInfo.Me.User.denAccessories[i];
                if (info.invIndex == _recycleButton.itemInfo.invIndex)
                {
                    _invIndex = info.invIndex;
                    break;
                }
            }
        }
        else if (den != null)
        {
            for (int i = 0; i < UserInfo.Me.User.denRooms.Count; i++)
            {
                DenRoomItemInfo info = UserInfo.Me.User.denRooms[i];
                if (info.invIndex == _recycleButton.itemInfo.invIndex)
                {
                    _invIndex = info.invIndex;
                    break;
                }
            }
        }
    }

    public void BtnClicked_Confirm_Yes()
    {
        // The processing overlay stays up until OnRecycle handles the server reply. The request
        // kind again follows the def type, and the preview is cleared straight away rather than on
        // reply.
        Processing(true);
        SetInvIndex();

        if (_recycleButton.itemInfo.def is AvatarAccessoryDef)
        {
            ClothingXtHandler.RecycleItem(_invIndex);
        }
        else if (_recycleButton.itemInfo.def is DenAccessoryDef)
        {
            DenXtHandler.RecycleDenAccessory(_invIndex);
        }
        else if (_recycleButton.itemInfo.def is DenDef)
        {
            DenXtHandler.RecycleDenRoom(_invIndex);
        }
        else if (_recycleButton.itemInfo.def is AvatarDef)
        {
            AvatarXtHandler.RequestAvatarRecycle(_avIndex);
        }
        else
        {
            Dbg.LogError("What?! Can't recycle item... defName=" + _recycleButton.itemInfo.def.defName + " defId=" + _recycleButton.itemInfo.def.defID);
        }

        ClearSpawnedConfirmObjects();
    }

    void DoRecycle()
    {
        ClearSpawnedConfirmObjects();
        // Called only from OnRecycle on success. Unity defers the destruction to the end of the
        // frame, so the button's itemInfo can still be read below.
        Destroy(_recycleButton.gameObject);

        AvatarAccessoryDef acc = _recycleButton.itemInfo.def as AvatarAccessoryDef;
        DenAccessoryDef denAcc = _recycleButton.itemInfo.def as DenAccessoryDef;
        DenDef den = _recycleButton.itemInfo.def as DenDef;
        AvatarDef av = _recycleButton.itemInfo.def as AvatarDef;

        // Avatar accessories leave the inventory before their callback runs; the other kinds call
        // back first and remove afterwards. Each callback also needs another object to exist: the
        // clothing window for avatar accessories, DenItemManager for the rest. Every callback
        // receives _invIndex.
        if (acc != null)
        {
            UserInfo.Me.RemoveAvatarAccessoryFromInventory(_invIndex);

            if (UI_Window_AvatarClothing.instance != null && RecycleAvatarAccessories != null)
            {
                RecycleAvatarAccessories(_invIndex);
            }

        }
        else if (denAcc != null)
        {
            if (SingletonManagerBase<DenItemManager>.instance != null && RecycleDenAccessories != null)
            {
                RecycleDenAccessories(_invIndex);
            }

            UserInfo.Me.RemoveDenAccessoryFromInventory(_invIndex);
        }
        else if (den != null)
        {
            if (SingletonManagerBase<DenItemManager>.instance != null && RecycleDen != null)
            {
                RecycleDen(_invIndex);
            }
            UserInfo.Me.RemoveDenRoomFromInventory(_invIndex);

        }
        else if (av != null)
        {
            if (SingletonManagerBase<DenItemManager>.instance != null && RecycleAvatar != null)
            {
                RecycleAvatar(_invIndex);
            }

            UserInfo.Me.RemoveAvatarFromInventory(_invIndex);
        }

        // Rebuilds the grid from the updated inventory, which drops the recycled item. Because
        // _windowOpening is false by now, the scroll position is saved and restored.
        SpawnItems();
        SharedUtils.SetActiveUI(recycleConfirm, false);

        SingletonManagerBase<AudioManager>.instance.PlaySound("17953");

        WindowManager.CloseWindow("UI_Popup_Currency");

        Processing(false);
    }

    public void BtnClicked_Confirm_No()
    {
        // Cancel path: discards the preview and hides the confirm panel without sending a request,
        // the same cleanup DoRecycle does after a success.
        ClearSpawnedConfirmObjects();
        SharedUtils.SetActiveUI(recycleConfirm, false);
        SingletonManagerBase<AudioManager>.instance.PlaySound("17953");

        Processing(false);

        WindowManager.CloseWindow("UI_Popup_Currency");
    }

    void Processing(bool inProcessing)
    {
        SharedUtils.SetActiveUI(groupProcessing, inProcessing);
    }

    public GameObject groupLoading;
    public UILabel labelCurrentInventory;
    void Loading(bool InValue)
    {
        SharedUtils.SetActiveUI(groupLoading, InValue);
    }
}
