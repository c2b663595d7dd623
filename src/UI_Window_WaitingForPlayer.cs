/*
 * Shown while waiting for another player's answer to a minigame PvP invite. Setup subscribes to
 * two network messages and shows the other user's name. A start message closes the window, a
 * cancel message queues an OK popup that closes it, and the cancel button sends an invite cancel
 * before closing. Every one of these exits goes through HandleClose, which removes both listeners.
 */
using UnityEngine;
using FENSANOR;

public class UI_Window_WaitingForPlayer : FENSANOR.NGUI.UIWindow 
{
    public UILabel labelWaitingFor;
    MiniGameDef def;

    /// <summary>
    /// Each Setup call adds both listeners, and HandleClose removes them once, so each Setup should
    /// be matched by one HandleClose.
    /// </summary>
    public void Setup(MiniGameDef inDef, UserInfo inUser)
    {
        MessageDispatcher.AddListener("Nework.mpic", OnPvpCancel);
        MessageDispatcher.AddListener("Network.ms", OnPvpStart);

        def = inDef;
        string format = LocalizationChartData.GetString("19022");
        string message = string.Format(format, inUser.GetUserName());
        labelWaitingFor.text = message;
    }

    public void HandleClose()
    {
        MessageDispatcher.RemoveListener("Network.ms", OnPvpStart);
        MessageDispatcher.RemoveListener("Nework.mpic", OnPvpCancel);
        Close();
    }

    public void BtnClicked_Cancel()
    {
        // Uses the def stored by Setup, so Setup must run before the cancel button is clicked.
        MinigameXtHandler.sendMinigamePvpInviteCancel(def.defID);
        HandleClose();
    }

    void OnPvpStart(IMessage inMessage)
    {
        HandleClose();
    }

    void OnPvpCancel(IMessage inMessage)
    {
        // The window stays open until the popup's button is clicked.
        WindowManager.QueuePopupOK(LocalizationChartData.GetString("19731"), string.Empty,(string buttonClicked) => 
        {
            HandleClose();
        }, null);
    }
}
