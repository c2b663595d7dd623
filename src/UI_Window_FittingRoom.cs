using UnityEngine;
using System.Collections;

/// <summary>
/// Previews an inventory accessory on the Avatar Viewer and puts the prior accessory back on close.
/// </summary>
[ManagedBehaviourManager("WindowManager")]
public class UI_Window_FittingRoom : ManagedBehaviour
{
    /** The info object that we are trying to fit on the model. */
    PurchasedItemInfo _info;
    /** The original accessory that was attached to the model. */
    Actor_AttachedAccessory _priorAcc1 = null;
    /** The accessory being attached to the player. Used to preview the item.*/
    Actor_AttachedAccessory _attachedAcc1 = null;
    /** Handles rotating the Avatar Viewer's camera. */
    public UI_SpinWithMouse spinScript;

    //=========================================
    //singleton data
    //=========================================
    /** singleton instance of this UI_Window_FittingRoom */
    static UI_Window_FittingRoom _instance = null;

    /// <summary>
    /// Gets the instance.
    /// The singleton arrangement persists UI_Window_FittingRoom data only while the window is open.
    /// UI_Window_FittingRoom is never directly accessible after window close. It is best practice to
    /// return instance as a non-public property to avoid this.
    /// </summary>
    /// <value>The instance.</value>
    public static UI_Window_FittingRoom instance { get { return _instance; } }
    //=========================================

    /** Assign this instance to the Singleton instance reference. */
    public override void MAwake()
    {
        base.MAwake();
        // Set on every awake, so the most recently awakened window wins; nothing here clears it.
        _instance = this;
    }

    /** Disable the  Store Category window so it doesn't cover the InventoryWindow. */
    public override void MOnEnable()
    {
        base.MOnEnable();
        if (UI_Popup_StoreItem.instance != null)
        {
            UI_Popup_StoreItem.instance.isVisible = false;
        }
    }

    /** Remove the attached accessory. Re-attach the original accessory (if applicable). Enable the Store Category window. */
    public override void MOnDisable()
    {
        base.MOnDisable();

        if (UI_Popup_StoreItem.instance != null)
        {
            UI_Popup_StoreItem.instance.isVisible = true;
        }

        // The preview is removed before the prior accessory is reattached, so both never share the
        // attach point.
        if (_attachedAcc1 != null)
        {
            UI_AvatarViewer.instance.spawnedPlayer.RemoveAttachedAccessory(_attachedAcc1);
        }

        if (_priorAcc1 != null)
        {
            // The original accessory stored in _priorAcc1 is reattached.
            AvatarAccessoryInfo _info1 = _priorAcc1.info;
            // The callback runs after this method has already nulled _priorAcc1 below, so it
            // leaves the field alone.
            SYBEVAN.instance.StartCoroutine(UI_AvatarViewer.instance.spawnedPlayer.AttachAccessoryWithInfo(_info1, delegate(Actor_AttachedAccessory nAttachedAcc) { }, false));
        }
        _attachedAcc1 = null;
        _priorAcc1 = null;
    }

    /** Find the acc info to attach to the AvatarViewer.
     * Step 1: Assign to the info reference and get a list ready
     * Step 2: If there's already an accessory on the avatar for the attachment point, get a reference to it and remove it
     * Step 3: Create the passed-in accessory to be attached to the AvatarViewer
     * Step 4: Enable the attachment
     * 
     * @param inInfo The info item that was in the Inventory and selected by the user.
     */
    public void SetupFittingRoomInfo(PurchasedItemInfo inInfo)
    {
        _info = inInfo;

        SYBEVAN.instance.StartCoroutine(Attach());
    }

    /** Show the HUD. Re-enable the player camera. Turn off the Avatar Viewer. */
    public void OnWindowClosed()
    {
        UI_HUD.instance.SetVisibility(true);
        PlayerCamera.instance.cachedCamera.enabled = true;

        UI_AvatarViewer.instance.isOn = false;
    }

    /** Close the Buddy Card popup (if it's open). Hide the HUD. Turn off the player camera. */
    public void OnWindowOpen()
    {
        WindowManager.CloseWindow("UI_Window_BuddyCard");

        UI_HUD.instance.SetVisibility(false);
        PlayerCamera.instance.cachedCamera.enabled = false;
    }

    /// <summary>
    /// Replaces the accessory on the attach point with the one being fitted.
    /// Step 1: Setup the Avatar Viewer
    /// Step 2: Get the acc we just attached to AvatarViewer
    /// Step 3: If the _priorAcc1 is still empty, see if we already have a hat on
    /// Step 4: If there's already an accessory on the avatar for the attachment point, get a reference to it and remove it
    /// Step 5: Create the passed-in accessory to be attached to the AvatarViewer
    /// Step 6: Enable the attachment
    /// Step 7: Update the attachments
    /// </summary>
    IEnumerator Attach()
    {
        SetupAvatarViewer();

        AvatarAccessoryDef _def = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(_info.def.defID);
        // The prior accessory is only captured once per opening; repeated fits keep the first one
        // found so closing can restore it.
        // Read from and removed from the viewer's spawned copy, which the refresh rebuilds each fit.
        Actor_AttachedAccessory _currentAcc1 = UI_AvatarViewer.instance.spawnedPlayer.GetAttachedAccessoryOnAttachPoint(_def.attachPoint);
        if (_priorAcc1 == null)
        {
            _priorAcc1 = _currentAcc1;
        }
        if (_currentAcc1 != null)
        {
            UI_AvatarViewer.instance.spawnedPlayer.RemoveAttachedAccessory(_currentAcc1);
        }


        // Null if the item is not an accessory info; the attach call then receives null.
        AvatarAccessoryInfo _info1 = _info as AvatarAccessoryInfo;

        yield return SYBEVAN.instance.StartCoroutine(UI_AvatarViewer.instance.spawnedPlayer.AttachAccessoryWithInfo(_info1, delegate(Actor_AttachedAccessory nAttachedAcc) { _attachedAcc1 = nAttachedAcc; }, false));



        // Runs only after the attach coroutine has finished, so the new accessory is included.
        UI_AvatarViewer.instance.spawnedPlayer.UpdateAttachedAccessoriesForCurrentMesh();
    }

    /// <summary>
    /// Sets up the avatar viewer.
    /// Set the theme to Dressing Room
    /// Set the spin script's target to the player parent
    /// Reinitialize the Avatar Viewer to our current avatar
    /// </summary>
    void SetupAvatarViewer()
    {
        UI_AvatarViewer.instance.theme = UI_AvatarViewer.ThemeSelection.dressingRoom;
        spinScript.target = UI_AvatarViewer.instance.playerParent;
        // Refreshing rebuilds the viewer avatar from the user's saved look before the preview is
        // added.
        UI_AvatarViewer.instance.Refresh(UserInfo.Me.User.CurrentAvInfo);
    }
}
