/*
 * Hosts the prize wheel popup: the spin handler starts the wheel, and while enabled the popup
 * listens for a lost network connection. When that message arrives, it closes, unsubscribes and
 * deactivates its GameObject.
 */
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_SpinWheel : FENSANOR.NGUI.UIPopup
{
    public Transform wheelParent;
    public InteractivePrizeWheel prizeWheel;

    public UIButton spinButton;
    public UIButton closeButton;
    public GameObject groupCloseButton;

    public override void MOnEnable()
    {
        base.MOnEnable();
        MessageDispatcher.AddListener("Network.OnSfsConnectionLost", LogoutHandler);
    }

    public void BtnClicked_SpinPrizeWheel()
    {
        prizeWheel.SetSpinning(true);       
    }

    private void LogoutHandler(IMessage msg)
    {
        Close();
        MessageDispatcher.RemoveListener("Network.OnSfsConnectionLost", LogoutHandler);
        SharedUtils.SetActive(gameObject, false);       
    }
}
