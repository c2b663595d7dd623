/*
 * A dialog that locks or unlocks a den through UI_DenCustomize, letting the user choose whether
 * non-buddies are removed on lock, with two objects showing that choice.
 */
using UnityEngine;
using FENSANOR.NGUI;

public class UI_Window_LockDen : UIWindow
{
    public GameObject removeBuddiesOn;
    public GameObject removeBuddiesOff;
    public bool lockWindow = true;

    /// <summary>
    /// Passed to LockDen; the toggle buttons keep it in step with which indicator is shown.
    /// </summary>
    bool kickNonBuddies = true;

    //  Window ------------------------
    protected override void OnOpen()
    {
        base.OnOpen();

        if (lockWindow)
        {
            // The lock variant always opens with removal on, whatever was chosen last time.
            BtnClickedToggleRemoveNonBuddiesOn();
        }
    }

    //  Button -------------------------
    public void BtnClickedLockDen()
    {
        if (UI_DenCustomize.instance != null)
        {
            UI_DenCustomize.instance.LockDen(kickNonBuddies);
            Close();
        }
    }

    public void BtnClickedUnlockDen()
    {
        if (UI_DenCustomize.instance != null)
        {
            UI_DenCustomize.instance.UnlockDen();
            Close();
        }
    }

    public void BtnClickedToggleRemoveNonBuddiesOn()
    {
        kickNonBuddies = true;
        removeBuddiesOn.SetActive(true);
        removeBuddiesOff.SetActive(false);
    }

    public void BtnClickedToggleRemoveNonBuddiesOff()
    {
        kickNonBuddies = false;
        removeBuddiesOn.SetActive(false);
        removeBuddiesOff.SetActive(true);
    }


}
