/*
 * Drives the chain of windows and popups shown after the first world load, plus popups for gifts
 * pushed over the network. FirstInitFlow waits for the loading window to finish. It then queues
 * startup windows by id: the account upsell for guests, or for other users the journal, parental
 * permission and register reward. After that it adds gift popups, the What's Next popup and daily
 * gifts. QueueWindow and its helpers show queued windows one at a time, in order. The next window
 * opens 0.1 seconds after the previous one finishes closing.
 */
using UnityEngine;
using System;
using System.Collections;
using FENSANOR.NGUI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameUIManager : SingletonManagerBase<GameUIManager>
{
    private UI_Window_Upsell.ECreateAccountFocus CreateAccountfocus;

    private Queue<string> _queuedWindowIds = new Queue<string>();
    private UIWindow _currentWindow = null;

    /// <summary>
    /// True when the chart's journal version string equals the version last saved locally under
    /// NewsVersion.
    /// </summary>
    public bool SeenLatestJournal
    {
        get
        {
            string journalV = GlobalChartData.GetStringWithDefID("2919", string.Empty);
            string sceernV = LocalSaveManager.GetString("NewsVersion", true);
            return journalV == sceernV;
        }
    }

    public override IEnumerator Init()
    {
        MessageDispatcher.AddListener("FirstWorldInit", OnFirstWorldInit);
        MessageDispatcher.AddListener("Network.fd", OnDisciplined);
        MessageDispatcher.AddListener("Nework.gp", OnGiftPush);
        yield break;
    }

    private void OnFirstWorldInit(IMessage inMsg)
    {
        SYBEVAN.instance.StartCoroutine(FirstInitFlow());
        return;
    }

    private IEnumerator FirstInitFlow()
    {
        // Waits while the loading window is open or still closing, then waits another half second
        // before queuing anything.
        while (UI_Window_Loading.instance != null && (UI_Window_Loading.instance.IsOpen || UI_Window_Loading.instance.IsClosing))
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        if (UserInfo.Me.IsGuest)
        {
            CreateAccountfocus = UI_Window_Upsell.ECreateAccountFocus.JOURNAL;
            WindowManager.LoadBundledWindow("UI_Window_Upsell", new Action<UIWindow>(OnUpsellWindowDownloaded));
        }
        else
        {
            ShowJamaaJournalIfNewVersion();

            // Only the day of the month is stored and compared. A save of 14 with today being the
            // 15th queues the permission window, but the same day number in a later month does
            // not. A first run only records today.
            if (LocalSaveManager.HasKey("ExpirationPopupDate", true))
            {
                int prevDate = (int)LocalSaveManager.GetInt("ExpirationPopupDate", true);
                //if I have more than 0 days left, show the parental permission
                if (UserInfo.Me.AccountExpirationDaysLeft > 0)
                {
                    //it is the next day
                    if (prevDate != System.DateTime.Today.Day)
                    {
                        QueueWindow("UI_Window_ParentPermission");
                    }
                }
                LocalSaveManager.SetInt("ExpirationPopupDate", System.DateTime.Today.Day, true, true);
            }
            //no previous save found
            else
            {
                LocalSaveManager.SetInt("ExpirationPopupDate", System.DateTime.Today.Day, true, true);
            }

            //if I just registered an account and have not yet seen the Reward window
            bool justRegistered = (bool)LocalSaveManager.GetBool("JustRegistered", (ObscuredBool)false, true);
            if (justRegistered)
            {
                QueueWindow("UI_Window_Account_Register_Reward");
                // Deleting the key makes the reward window a one-time event.
                LocalSaveManager.DeleteKey("JustRegistered", true);
            }
        }

        // Gift popups open directly instead of through the window queue.
        foreach (var gift in UserInfo.Me.gifts.Values)
        {
            UI_Popup_Gift.Open(gift);
        }

        // What's Next runs before the daily gift check, and both read bit 6 of the same user var.
        ShowWhatNextWindowIfNeverSeen();
        ShowDailyGiftIfAvailable();
    }

    #region ToL (Time of Legends) LoreIntro

    private void ShowLoreIntroIfNeverSeen()
    {
        if (!NetworkManager.IsFakeServerMode && !UserInfo.Me.GetUserVarBit("20515", 3))
        {
            QueueWindow("UI_Popup_Lore_Introduction");
        }
    }

    #endregion

    #region IAP Notification Popup

    private void ShowIAPNotificationIfNeverSeen()
    {
        if (!NetworkManager.IsFakeServerMode && !UserInfo.Me.GetUserVarBit("20515", 5))
        {
            QueueWindow("UI_Popup_IAPNotification");
        }
    }

    #endregion

    #region Get If We Just Started a New Version of the App

    private void ShowJamaaJournalIfNewVersion()
    {
        // The editor flag clears the saved version so the journal counts as unseen.
        if (GlobalSettingsManager.instance.showNewsPageInEditor == true)
        {
            LocalSaveManager.SetString("NewsVersion", string.Empty, true, true);
        }

        if (!SeenLatestJournal)
        {
            // The current version is saved before queuing, so the journal appears once per
            // version.
            GlobalSettingsManager.instance.showNewsPageInEditor = false;
            string journalV = GlobalChartData.GetStringWithDefID("2919", string.Empty);
            LocalSaveManager.SetString("NewsVersion", journalV, true, true);
            ShowJamaaJournal();
        }
    }

    public void ShowJamaaJournal()
    {
        QueueWindow("UI_Window_WebView");
    }

    void OnUpsellWindowDownloaded(UIWindow inWindow)
    {
        UI_Window_Upsell tWindow = inWindow as UI_Window_Upsell;

        if (tWindow != null)
        {
            SYBEVAN.instance.StartCoroutine(tWindow.Setup(UI_Window_Upsell.ETYPE.CREATEACCOUNT, CreateAccountfocus));
        }
        // The upsell setup coroutine is started before the window is queued by its name.
        QueueWindow(tWindow.name);
    }

    #endregion

    #region DailyGifts Auto Popup

    private void ShowDailyGiftIfAvailable()
    {
        bool seenDailyGifts = UserInfo.Me.GetUserVarBit("20515", 6);

        if (seenDailyGifts)
        {
            CalendarDef tCalendar = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID("27684", true);
            ListDef tListDef = ChartDataObject<ListDef, ListChartData>.GetDefWithDefID("27651", true);

            DailyGiftDef tTodayGift = null;

            // If several gifts report IsToday, the last one in the list wins.
            for (int i = 0; i < tListDef.refs.Count; ++i)
            {
                DailyGiftDef tDailyGift = ChartDataObject<DailyGiftDef, DailyGiftChartData>.GetDefWithDefID(tListDef.refs[i], true);
                if (tDailyGift.IsToday)
                {
                    tTodayGift = tDailyGift;
                }
            }

            // The daily gifts window is queued only when the calendar is available and today's
            // gift has not been redeemed.
            if (tCalendar.isAvailable && tTodayGift != null)
            {
                if (!UserInfo.Me.HasRedeemedDailyGift(tTodayGift))
                {
                    QueueWindow("UI_Window_DailyGifts");
                }
            }
        }
    }

    #endregion

    #region What's Next Fireworks Auto Popup

    private void ShowWhatNextWindowIfNeverSeen()
    {
        if (!UserInfo.Me.GetUserVarBit("20515", 6))
        {
            //User just upgraded if not 0
            int upgürded = UserInfo.Me.GetUserVar("27872");
            // A nonzero value queues the popup and resets the var to 0, so the popup shows once
            // per upgrade.
            if (upgürded != 0)
            {
                QueueWindow("UI_Popup_WhatNext");
                UserVarHandler.SetUserVar("27872", 0, true);
            }
            else
            {
                UserInfo.Me.SetUserVar("20515", 6, true, false);
            }
        }
    }

    #endregion

    #region Get If We were Disciplined

    private void OnDisciplined(IMessage inMsg)
    {
    }

    #endregion

    #region Get If We were Gifted

    private void OnGiftPush(IMessage inMsg)
    {
        DataMessage dataMsg = (DataMessage)inMsg;
        GiftInfo gift = (GiftInfo)dataMsg.data;
        UI_Popup_Gift.Open(gift);
    }

    #endregion

    #region GameUIManager Queued Window Logic

    /// <summary>
    /// Opens at once only when no queued window is showing and this id is the only one waiting. Two
    /// calls in a row open only the first. The second waits for the close callback.
    /// </summary>
    public void QueueWindow(string id)
    {
        _queuedWindowIds.Enqueue(id);
        //If the queue was empty...open the popup.
        if (_currentWindow == null && _queuedWindowIds.Count <= 1)
        {
            OpenQueuedWindow();
        }
    }

    void OnQueuedWindowClosed(UIWindow window)
    {
        window.OnCloseCompleteEvent.RemoveListener(OnQueuedWindowClosed);
        // _currentWindow stays set during the 0.1-second wait, so QueueWindow cannot open a second
        // window at the same time.
        if (_queuedWindowIds.Count > 0)
        {
            SYBEVAN.instance.StartCoroutine(WaitToOpenQueuedWindow());
        }
        else
        {
            _currentWindow = null;
        }
    }

    IEnumerator WaitToOpenQueuedWindow()
    {
        yield return new WaitForSeconds(0.1f);
        OpenQueuedWindow();
    }

    void OpenQueuedWindow()
    {
        // The id is peeked and only dequeued once the window opens, so the queue still counts it
        // while it loads. The queue must be non-empty here.
        string id = _queuedWindowIds.Peek();
        WindowManager.OpenWindow(id, (window) =>
        {
            _queuedWindowIds.Dequeue();
            _currentWindow = window;
            window.OnCloseCompleteEvent.AddListener(OnQueuedWindowClosed);
        });
    }

    #endregion
}
