/*
 * Displays one owned item in the recycle list and lets the player recycle it. Setup reads the
 * item's definition to fill the name label and to mark items that can't be recycled. MUpdate then
 * watches the background widget's visibility: when it becomes visible, a 3D model or avatar is
 * built under an attachment object, and when it is hidden, that object is destroyed. A recycle
 * click on a recyclable item is handed to the recycle window together with this button.
 */
using UnityEngine;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_RecycleItem : ManagedBehaviour
{
    public UITexture m_icon;
    private PurchasedItemInfo _itemInfo;
    public GameObject loading;
    public UIButton button;
    private bool _isVisible;
    private GameObject _attachGameObject;
    public UIWidget background;
    public Transform avatarParent;
    
    public UILabel labelItemName;

    public GameObject groupIsInteractive;
    public GameObject groupIsSet;
    public GameObject groupIsSocial;

    public GameObject groupCantRecycle;
    /// <summary>
    /// Stays false unless Setup finds a PurchasableDef whose canRecycle is set.
    /// </summary>
    private bool _canRecycle;
    public PurchasedItemInfo itemInfo { get { return _itemInfo; } }

    public void Setup(PurchasedItemInfo inInfo)
    {
        _itemInfo = inInfo;

        // Items whose definition is not a PurchasableDef leave the label and the cant-recycle
        // marker untouched and stay non-recyclable.
        if (!(_itemInfo.def is PurchasableDef))
            return;

        PurchasableDef purchasable = _itemInfo.def as PurchasableDef;
        _canRecycle = purchasable.canRecycle;

        string _itemName = string.Empty;
        // Avatars show their own avName; every other item shows the localized name from its
        // definition.
        if (_itemInfo is AvatarInfo)
        {
            AvatarInfo info = _itemInfo as AvatarInfo;
            _itemName = info.avName;
        }
        else
        {
            _itemName = LocalizationChartData.GetString(purchasable.localizedNameID);
        }

        labelItemName.text = _itemName;

        SharedUtils.SetActiveUI(groupCantRecycle, !_canRecycle);
    }

    public override void MUpdate()
    {
        base.MUpdate();

        // Only a change in visibility acts: becoming visible starts Show and becoming hidden
        // destroys the model. _isVisible records the new state so neither action repeats every
        // frame.
        bool isVisible = background.isVisible;
        if (_isVisible != isVisible)
        {
            if (isVisible)
            {
                SYBEVAN.instance.StartCoroutine(Show());
            }
            else
            {
                Hide();
            }

            _isVisible = isVisible;
        }
    }

    private void SpawnAttachPoint(bool isAvatar = false)
    {
        if (_attachGameObject == null)
        {
            _attachGameObject = new GameObject("Attachment");
            // Avatars hang under avatarParent, and all other items hang under this button.
            _attachGameObject.transform.parent = isAvatar ? avatarParent : gameObject.transform;
            _attachGameObject.transform.localPosition = SharedUtils.Zero;
            _attachGameObject.transform.localRotation = SharedUtils.Identity;
            _attachGameObject.transform.localScale = SharedUtils.One;
            // The new object and its children take the layer of the parent they were placed under.
            SharedUtils.SetLayerRecursively(_attachGameObject, _attachGameObject.transform.parent.gameObject.layer);
        }
    }

    private IEnumerator Show()
    {
        // A model is built only when no attachment exists. After Hide destroys it, the next Show
        // builds it again; otherwise the existing one is just reactivated.
        if (_attachGameObject == null)
        {
            Loading(true);

            // The casts are tried in the order den room, avatar, den accessory, avatar accessory,
            // and the first that matches picks the loading path.
            DenRoomItemInfo denInfo = _itemInfo as DenRoomItemInfo;
            DenAccessoryInfo denAccInfo = _itemInfo as DenAccessoryInfo;
            AvatarAccessoryInfo avatarAccInfo = _itemInfo as AvatarAccessoryInfo;

            AvatarInfo avatarInfo = _itemInfo as AvatarInfo;
            AvatarBase avatarSpawned = null;
            SpawnAttachPoint(avatarInfo != null);

            if (denInfo != null)
            {
                yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(_attachGameObject, background, m_icon, denInfo.def, "-1", "-1", "-1", "-1", true, true, true));
            }
            else if (avatarInfo != null)
            {
                yield return SYBEVAN.instance.StartCoroutine(SharedUtils.SpawnAvatar(avatarInfo, _attachGameObject.transform, false, true, delegate(AvatarBase spawnedAvatar)
                {
                    avatarSpawned = spawnedAvatar;
                }));
                // Waits frame by frame until the spawn callback has delivered the avatar.
                while (avatarSpawned == null)
                    yield return null;
            }
            else if (denAccInfo != null)
            {
                yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(_attachGameObject, background, m_icon, denAccInfo.def, denAccInfo.color1DefID, denAccInfo.color2DefID, denAccInfo.color3DefID, denAccInfo.color4DefID, true, true, true));
            }
            else if (avatarAccInfo != null)
            {
                yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(_attachGameObject, background, m_icon, avatarAccInfo.def, avatarAccInfo.color1DefID, avatarAccInfo.color2DefID, avatarAccInfo.color3DefID, avatarAccInfo.color4DefID, true, true, true));
            }
            else
            {
                Dbg.LogError("UI_Btn_RecycleItem not setup");
            }
            Loading(false);

            // Each build is reported to the recycle window when one exists.
            if (UI_Window_RecycleItem.instance != null)
            {
                UI_Window_RecycleItem.instance.IncreaseRecycleItemsCycled();
            }
        }

        SharedUtils.SetActive(_attachGameObject, true);
    }
    private void Hide()
    {
        Destroy(_attachGameObject);
    }

    public void BtnClicked_Recycle()
    {
        // Non-recyclable items only log an error. Recyclable PurchasableDefs go to the recycle
        // window, and anything else gets a localized popup.
        if (!_canRecycle) { Dbg.LogError("Cannot recycle: " + _itemInfo.def.defName); return; }

        if (_itemInfo.def is PurchasableDef && (_itemInfo.def as PurchasableDef).canRecycle )
        {
            Dbg.Log("BtnClicked_Recycle");

            UI_Window_RecycleItem.instance.BtnClicked_RecycleAccessory(this, _itemInfo);
        }
        else
        {
            WindowManager.QueuePopupOK(LocalizationChartData.GetString("21821"), LocalizationChartData.GetString("18154"), null, null);
        }
    }

    private void Loading(bool inLoading)
    {
        SharedUtils.SetActiveUI(loading, inLoading);

        // The button can't be pressed while a model is loading.
        button.isEnabled = !inLoading;
    }

}
