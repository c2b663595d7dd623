/*
 * Runs follow-ups after a PvP match. SetPostPVPResult stores a pending result, and a "LevelLoaded"
 * message starts a coroutine that waits for the loading window to finish, pauses 0.5 s, runs the
 * result's actions and clears it. Depending on the outcome, the actions show or remove a victory
 * emote and may offer to add the opponent as a buddy. That offer is cancelled if the opponent
 * sends a buddy request first, and a "yes" click goes through guest, buddy-limit and analytics
 * checks before sending the request.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
public class PostPVPManager : SingletonManagerBase<PostPVPManager>
{
    /// <summary>
    /// opponentInfo is looked up by name once, at construction.
    /// </summary>
    public class PostPVPResult
    {
        public enum PVPResult
        {
            won = 0,
            lost = 1,
            tied = 2,
            wonByQuit = 3,
            quit = 4,
        };

        public UserInfo opponentInfo;
        public string miniGameID;
        public string opponentName;
        public PVPResult result;

        /// <summary>
        /// Set when the opponent's own buddy request arrives; it stops the popup from being queued
        /// once the window bundle finishes loading.
        /// </summary>
        bool _buddyRequestReceived;

        public PostPVPResult(string miniGameID, string opponentName, PVPResult result)
        {
            this.miniGameID = miniGameID;
            this.opponentName = opponentName;
            this.result = result;
            opponentInfo = UserInfo.GetByUserName(opponentName);
            _buddyRequestReceived = false;
        }

        /// <summary>
        /// The buddy popup is queued before waiting on any emote coroutine. wonByQuit and quit skip
        /// the popup entirely.
        /// </summary>
        public System.Collections.IEnumerator DoPostPVPActions()
        {
            //Play emote and show buddy request here.
            switch (result)
            {
                case PVPResult.won:
                    ShowBuddyInvitePopup();
                    yield return SYBEVAN.instance.StartCoroutine(showVictoryEmote());
                    break;
                case PVPResult.lost:
                    ShowBuddyInvitePopup();
                    yield return SYBEVAN.instance.StartCoroutine(removeVectoryEmote());
                    break;
                case PVPResult.tied:
                    ShowBuddyInvitePopup();
                    break;
                case PVPResult.wonByQuit:
                    yield return SYBEVAN.instance.StartCoroutine(showVictoryEmote());
                    break;
                case PVPResult.quit:
                    yield return SYBEVAN.instance.StartCoroutine(removeVectoryEmote());
                    break;
            }
        }

        /// <summary>
        /// Only offered when the opponent is not a guest and not already a buddy. The listener is
        /// registered before any popup, so a request arriving during the bundle load is still seen.
        /// If the yes/no window is loaded the popup is queued now; otherwise it is queued after the
        /// download.
        /// </summary>
        void ShowBuddyInvitePopup()
        {
            bool showPopup;
            bool isGuestOpponent = opponentInfo.userNameStatus == UserNameStatus.GuestJammer;

            BuddyInfo buddyy = SingletonManagerBase<BuddyManager>.instance.GetBuddyByUserName(opponentName);
            showPopup = (buddyy == null);
            if (!isGuestOpponent && showPopup)
            {
                FENSANOR.NGUI.UIWindow confirmBuddyWindow = WindowManager.GetWindow("UI_Popup_ConfirmBuddy");
                if (confirmBuddyWindow == null || !confirmBuddyWindow.CanClose)
                {
                    MessageDispatcher.AddListener("Network.OnBuddyAddRequest", OnBuddyAddRequest);
                    if (WindowManager.GetWindow("UI_Popup_YesNo"))
                    {
                        WindowManager.QueuePopupYesNo(LocalizationChartData.Format("2532", opponentInfo.GetUserName()), string.Empty,
                            delegate (string inButton)
                            {
                                SingletonManagerBase<PostPVPManager>.instance.OnBtnClicked_BuddyRequest(inButton, opponentInfo);
                            },
                            LocalizationChartData.GetString("2550"), LocalizationChartData.GetString("2551"));
                    }
                    else
                    {
                        SYBEVAN.instance.StartCoroutine(WindowManager.LoadBundledWindow("UI_Popup_YesNo", (FENSANOR.NGUI.UIWindow downloadedWindow) =>
                        {
                            if (downloadedWindow && !_buddyRequestReceived)
                            {
                                WindowManager.QueuePopupYesNo(LocalizationChartData.Format("2532", opponentInfo.GetUserName()), string.Empty,
                              delegate (string inButton)
                              {
                                  SingletonManagerBase<PostPVPManager>.instance.OnBtnClicked_BuddyRequest(inButton, opponentInfo);
                              },
                              LocalizationChartData.GetString("2550"), LocalizationChartData.GetString("2551"));
                            }
                            else if (_buddyRequestReceived)
                            {
                                Dbg.Log("POST PVP: Buddy Invite Popup canceled because of invite received");
                            }
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Requests from other users are ignored and leave the listener in place. A match
        /// unsubscribes, sets the flag and closes any open yes/no popup at once.
        /// </summary>
        public void OnBuddyAddRequest(IMessage inMsg)
        {
            //If we receive a buddy request for the opponent, we should close the ask buddy popup. 
            DictionaryMessage msg = (DictionaryMessage)inMsg;
            string userName = (string)msg["userName"];
            if (userName == opponentName)
            {
                MessageDispatcher.RemoveListener("Network.OnBuddyAddRequest", OnBuddyAddRequest);
                _buddyRequestReceived = true;
                FENSANOR.NGUI.UIPopup yesNoWindow = WindowManager.GetWindow("UI_Popup_YesNo") as FENSANOR.NGUI.UIPopup;
                if (yesNoWindow != null)
                {
                    yesNoWindow.Close(invokeOnCloseImmediately: true);
                }
            }
        }

        /// <summary>
        /// Polls each frame until the local avatar exists and has finished building. The stored
        /// persistent emote is cleared before emoting.
        /// </summary>
        IEnumerator showVictoryEmote()
        {
            while (Avatar_Local.instance == null || !Avatar_Local.instance.actor.finishedBuilding)
            {
                yield return null;
            }
            //Clear previous persistant emote from userinfo to prevent emote from showing up after gameover.
            UserInfo.Me.User.CurrentAvInfo.persistentEmote = null;
            UserInfo.Me.User.CurrentAvInfo.persistentEmoteData = 0;

            AvatarEmoteDef emoteDef = AvatarEmoteChartData.GetDefWithDefID("27865");
            if (emoteDef != null)
            {
                Avatar_Local.instance.Emote(emoteDef);
            }
        }

        /// <summary>
        /// Hides the persistent emote only when it is the same def the victory emote uses, so an
        /// unrelated emote stays up.
        /// </summary>
        IEnumerator removeVectoryEmote()
        {
            while (Avatar_Local.instance == null || !Avatar_Local.instance.actor.finishedBuilding)
            {
                yield return null;
            }
            if (Avatar_Local.instance.info.persistentEmote == AvatarEmoteChartData.GetDefWithDefID("27865")) // do not remove an emote that we did not put up!
            {
                Avatar_Local.instance.HidePersistentEmote();
                Avatar_Local.instance.info.persistentEmote = null;
            }
        }
    }

    /// <summary>
    /// Null means nothing pending; it is set by SetPostPVPResult and cleared when the flow ends.
    /// </summary>
    private PostPVPResult _postPVPResult;
    /// <summary>
    /// Stored before opening the upsell window and read back in OnUpsellWindowDownloaded.
    /// </summary>
    private UI_Window_Upsell.ECreateAccountFocus _createAccountfocus;

    public PostPVPManager() { }

    public override System.Collections.IEnumerator Init()
    {
        MessageDispatcher.AddListener("LevelLoaded", DoPostPVPActions);
        yield break;
    }

    /// <summary>
    /// Replaces any result still pending.
    /// </summary>
    public void SetPostPVPResult(string miniGameID, string opponentName, PostPVPResult.PVPResult result)
    {
        _postPVPResult = new PostPVPResult(miniGameID, opponentName, result);
    }

    void DoPostPVPActions(IMessage inMsg)
    {
        if (_postPVPResult != null)
        {
            SYBEVAN.instance.StartCoroutine(DoPostPVPActionsFlow());
        }
    }

    /// <summary>
    /// Waits while the loading window is open or closing, then 0.5 s more, before running the
    /// actions.
    /// </summary>
    IEnumerator DoPostPVPActionsFlow()
    {
        while (UI_Window_Loading.instance != null && (UI_Window_Loading.instance.IsOpen || UI_Window_Loading.instance.IsClosing))
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);

        yield return SYBEVAN.instance.StartCoroutine(_postPVPResult.DoPostPVPActions());
        _postPVPResult = null;
    }

    /// <summary>
    /// Only "btn_yes" acts. A guest player gets the create-account upsell. Otherwise a full buddy
    /// list or a guest opponent shows an OK popup and stops. If not stopped, an analytics event is
    /// sent when the manager exists, and then the add request is sent.
    /// </summary>
    void OnBtnClicked_BuddyRequest(string inButton, UserInfo opponentInfo)
    {
        if (inButton == "btn_yes")
        {
            if (UserInfo.Me.IsGuest)
            {
                _createAccountfocus = UI_Window_Upsell.ECreateAccountFocus.BUDDIES_TREASUREHUNTS;
                SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Upsell", OnUpsellWindowDownloaded));
            }
            else
            {
                if (SingletonManagerBase<BuddyManager>.instance.Buddies.Count >= GlobalChartData.GetIntWithDefID("17901"))
                {
                    WindowManager.QueuePopupOK(LocalizationChartData.GetString("17902"), string.Empty, null, null);
                    return;
                }

                if (opponentInfo.userNameStatus == UserNameStatus.GuestJammer)
                {
                    WindowManager.QueuePopupOK(LocalizationChartData.GetString("21026"), string.Empty, null, null);
                    return;
                }

                if (SingletonManagerBase<AnalyticsManager>.instance) 
                {
                    AnalyticsDef addBuddyDef = AnalyticsChartData.GetDefWithDefID("17474");

                    SingletonManagerBase<AnalyticsManager>.instance.AJEvent(addBuddyDef);
                }

                BuddyXtHandler.RequestBuddyAdd(opponentInfo.GetUserName(false));
            }
        }
    }

    /// <summary>
    /// Setup runs as its own coroutine while the window is queued by name straight away.
    /// </summary>
    void OnUpsellWindowDownloaded(FENSANOR.NGUI.UIWindow inWindow)
    {
        UI_Window_Upsell upsell = inWindow as UI_Window_Upsell;
        if (upsell != null)
        {
            SYBEVAN.instance.StartCoroutine(upsell.Setup(UI_Window_Upsell.ETYPE.CREATEACCOUNT, _createAccountfocus));
        }

        WindowManager.QueuePopup(upsell.name);
    }
}
