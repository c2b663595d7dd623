/*
 * Runs an inbox window: a scrolling grid of message rows built from a template, and a detail pane
 * for the row that is selected. On open it asks for the message list and listens for list, delete,
 * push and update messages; it stops listening on close. FillInbox rebuilds every row from
 * JagManager's list, OnJagPush adds one row, OnJagDelete removes rows and picks a new selection,
 * and OnJagUpdate swaps text in place. The selected row lives in a static field that rows also
 * write, and rows call back into UpdateMessage and UpdateMessageStamp when clicked. Buddy-type
 * messages show a 3D avatar through UI_BuddyViewer and yes/no buttons instead of a picture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_Inbox : FENSANOR.NGUI.UIWindow
{
    public UIGrid inboxGrid;
    public UI_Inbox_Item inboxItemTemplate;
    public UIScrollView inboxScroll;
    public UILabel userNameLabel;
    public UILabel messageTextLabel;
    public GameObject groupYesNoButtons;
    public GameObject groupNotYesNo;
    public UITexture renderTexture;
    public UILabel labelBuddyRequestFrom;
    public UITexture backgroundTexture;
    public UITexture stampTexture;
    public GameObject loadingInboxGroup;
    public GameObject loadingMessageGroup;
    public GameObject messageWindow;
    public GameObject groupTrashButton_Inbox;
    public UIButton buttonReport;
    public UI_SpinWithMouse spinScript;
    public UILabel labelBuddyRequest;
    public GameObject groupInboxEmpty;

    /// <summary>
    /// Written here and by UI_Inbox_Item.MarkSelected. The texture callbacks compare against it, so
    /// a late load only redraws the pane if its row is still the selected one.
    /// </summary>
    [HideInInspector]
    public static UI_Inbox_Item selectedInboxItem;

    /// <summary>
    /// Taken from JagManager again on each FillInbox, so it is only as fresh as the manager's list
    /// at that moment.
    /// </summary>
    private ICollection<JagInfo> _jagList;
    private UserInfo userInfo;
    /// <summary>
    /// Rows in display order once sorted. Its count drives the trash and empty-inbox groups every
    /// MUpdate.
    /// </summary>
    private List<UI_Inbox_Item> _inboxItemList = new List<UI_Inbox_Item>();
    private string _currMessageSenderUserName = string.Empty;
    /// <summary>
    /// Id of the message shown in the pane, or -1 when the pane is cleared. The yes/no buttons do
    /// nothing while it is -1.
    /// </summary>
    private int _currMessageID = -1;

    /// <summary>
    /// Set in OnOpen before the first FillInbox and cleared in OnClose.
    /// </summary>
    public static UI_Inbox instance = null;

    private delegate void OnBGImageLoaded(UI_Inbox_Item inInboxItem, Texture2D inTexture);
    private delegate void OnStampImageLoaded(UI_Inbox_Item inIboxItem, Texture2D inTexture);

    /// <summary>
    /// Runs every frame, so the trash button and empty notice follow the row count without each add
    /// or delete path setting them.
    /// </summary>
    public override void MUpdate()
    {
        base.MUpdate();
        SharedUtils.SetActiveUI(groupTrashButton_Inbox, _inboxItemList.Count > 0);
        SharedUtils.SetActiveUI(groupInboxEmpty, _inboxItemList.Count == 0);
    }

    /// <summary>
    /// Restyles every row by its read state, which drops any selection highlight. It does not
    /// change selectedInboxItem; the clicked row sets that itself afterwards.
    /// </summary>
    public void ResetSelected()
    {
        for (int i = 0; i < _inboxItemList.Count; i++)
        {
            if (_inboxItemList[i].jagInfo.IsRead)
            {
                _inboxItemList[i].MarkRead();
            }
            else
            {
                _inboxItemList[i].MarkUnread();
            }
        }
    }

    /// <summary>
    /// Called after sorting, so index 0 is the newest message. MarkSelected also sends a read
    /// request if that message is unread.
    /// </summary>
    private void MarkFirstSelected()
    {
        if (_inboxItemList.Count > 0)
        {
            selectedInboxItem = _inboxItemList[0];
            selectedInboxItem.MarkSelected();
            UpdateMessage(selectedInboxItem);
            UpdateMessageStamp(selectedInboxItem);
            inboxGrid.repositionNow = true;
        }
        else
        {
            ClearMessageWindow();
        }
    }

    /// <summary>
    /// FillInbox runs at once from whatever list JagManager already holds, and runs again in
    /// OnJagList when the requested list arrives. Listeners are added before the rows are built, so
    /// a push or delete that arrives in between is not lost.
    /// </summary>
    protected override void OnOpen()
    {
        base.OnOpen();
        LoadingInbox(true);
        JagXtHandler.RequestJagList();
        MessageDispatcher.AddListener("OnJagList", OnJagList);
        MessageDispatcher.AddListener("Network.ed", OnJagDelete);
        MessageDispatcher.AddListener("Network.ep", OnJagPush);
        MessageDispatcher.AddListener("Network.eu", OnJagUpdate);
        instance = this;
        FillInbox();
        // Hides the HUD and, if present, the den customize window; OnClose tweens both back in.
        UI_HUD.instance.TweenOut();
        if (UI_DenCustomize.instance != null)
        {
            UI_DenCustomize.instance.TweenOut();
        }
        UI_HUD.instance.Loading(false);
    }

    /// <summary>
    /// Undoes OnOpen in mirror order. If a buddy request was on show, the buddy viewer is turned
    /// off and its card player destroyed so the avatar does not outlive the window.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        MessageDispatcher.RemoveListener("OnJagList", OnJagList);
        MessageDispatcher.RemoveListener("Network.ed", OnJagDelete);
        MessageDispatcher.RemoveListener("Network.ep", OnJagPush);
        MessageDispatcher.RemoveListener("Network.eu", OnJagUpdate);
        instance = null;
        UI_HUD.instance.TweenIn();
        if (UI_DenCustomize.instance != null)
        {
            UI_DenCustomize.instance.TweenIn();
        }
        if (UI_BuddyViewer.instance.isOn)
        {
            UI_BuddyViewer.instance.isOn = false;
            UI_BuddyViewer.instance.DestroyBuddyCardPlayer();
        }
        ClearMessageWindow();
    }

    /// <summary>
    /// Builds one row and adds it to _inboxItemList without sorting; every caller sorts afterwards
    /// so the new row lands in place.
    /// </summary>
    private UI_Inbox_Item CreateRow(Transform parent, JagInfo jagInfo)
    {
        UI_Inbox_Item item = Instantiate<UI_Inbox_Item>(inboxItemTemplate);
        item.transform.SetParent(parent);
        // Copies the grid's layer so the row is drawn by the same camera as the rest of the
        // window.
        item.gameObject.layer = parent.gameObject.layer;
        item.transform.localPosition = SharedUtils.Zero;
        item.transform.localScale = SharedUtils.One;
        item.transform.localRotation = SharedUtils.Identity;
        item.SetMessageWindow(this);
        // Left and right edges are pinned to the scroll view with zero offset, so each row
        // stretches to the scroll view's width.
        item.btnWidget.leftAnchor.target = inboxScroll.transform;
        item.btnWidget.leftAnchor.absolute = 0;
        item.btnWidget.rightAnchor.target = inboxScroll.transform;
        item.btnWidget.rightAnchor.absolute = 0;
        SharedUtils.SetActiveUI(item.newMailIcon, jagInfo.IsRead);

        // Uses the cached user's display name if one is known, else builds one from the stored
        // name and its status.
        UserInfo senderInfo = UserInfo.GetByUserName(jagInfo.SenderUserName);
        string senderName;
        if (senderInfo != null)
        {
            senderName = senderInfo.GetUserName(true);
        }
        else
        {
            senderName = SharedUtils.GetDisplayUserName(jagInfo.SenderUserName, jagInfo.UserNameStatus);
        }
        item.labelMessageFrom.text = senderName;
        item.labelMessageDate.text = "MM/DD/YYYY";
        item.labelMessagePreview.text = jagInfo.MessageText;

        // Higher IDs give lower keys, so sorting names ascending puts newest first; keys are padded
        // to a fixed width so text order matches number order.
        int sortKey = int.MaxValue - jagInfo.MessageID;
        // For example, ID 5 gives "2147483642-5" and ID 12 gives "2147483635-12", so ID 12 sorts
        // first.
        item.name = sortKey.ToString("D10") + "-" + jagInfo.MessageID.ToString();

        if (jagInfo.IsRead)
        {
            item.MarkRead();
        }
        else
        {
            item.MarkUnread();
        }
        // Added before SetJagInfo, which replaces the preview text for buddy-type messages.
        _inboxItemList.Add(item);
        item.SetJagInfo(jagInfo);
        // Run on SYBEVAN so the loads are not tied to this window's own coroutines.
        SYBEVAN.instance.StartCoroutine(GetJagImage(item, BGCallback));
        // The two loads run independently and may finish in either order; each callback stores its
        // own texture on the row.
        SYBEVAN.instance.StartCoroutine(GetJagStamp(item, StampCallback));
        return item;
    }

    /// <summary>
    /// Builds the bundle path from the image def: bundle ID, then the current language abbreviation
    /// if the def is localized, then HQ or LQ. A localized def at High quality ends in
    /// "/&lt;language&gt;/HQ". The callback only runs when the def is found.
    /// </summary>
    private IEnumerator GetJagImage(UI_Inbox_Item inInboxItem, OnBGImageLoaded callback)
    {
        LoadingMessage(true);
        Texture2D messageTexture = null;
        ImageDef imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(inInboxItem.jagInfo.CardImageDefId, true);
        if (imageDef != null)
        {
            string path = imageDef.bundleID;
            if (imageDef.localize)
            {
                path = path + "/" + LocalizationChartData.GetCurrentLanguageAbbreviation();
            }
            switch (SingletonManagerBase<GlobalSettingsManager>.instance.quality)
            {
                case QualityLevel.Default:
                case QualityLevel.High:
                    path += "/HQ";
                    break;
                default:
                    path += "/LQ";
                    break;
            }
            // Waits for the bundle load; the texture stays null if the loader never hands one
            // back.
            yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>(path, loadedAsset =>
            {
                messageTexture = loadedAsset;
            }, null, QualityLevel.Default, false, false, false));
            if (callback != null)
            {
                callback(inInboxItem, messageTexture);
            }
        }
    }

    /// <summary>
    /// Stores the texture on whichever row it was loaded for, but redraws the pane only if that row
    /// is still selected, then hides the message loading indicator.
    /// </summary>
    private void BGCallback(UI_Inbox_Item inInboxItem, Texture2D inTexture)
    {
        inInboxItem.messageTexture = inTexture;
        if (selectedInboxItem == inInboxItem)
        {
            UpdateMessage(inInboxItem);
        }
        LoadingMessage(false);
    }

    /// <summary>
    /// Unlike the background, the stamp path has no language or quality suffix, and the callback
    /// runs even when the def is missing, passing a null texture.
    /// </summary>
    private IEnumerator GetJagStamp(UI_Inbox_Item inInboxItem, OnStampImageLoaded callback)
    {
        Texture2D stampTex = null;
        ImageDef imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(inInboxItem.jagInfo.StampImageDefId, true);
        if (imageDef != null)
        {
            yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>(imageDef.bundleID, loadedAsset =>
            {
                stampTex = loadedAsset;
            }, null, QualityLevel.Default, false, false, false));
        }
        if (callback != null)
        {
            callback(inInboxItem, stampTex);
        }
    }

    /// <summary>
    /// A null texture clears the row's stored stamp; the pane keeps whatever it already shows,
    /// since UpdateMessageStamp ignores null.
    /// </summary>
    private void StampCallback(UI_Inbox_Item inInboxItem, Texture2D inTexture)
    {
        inInboxItem.stampTexture = inTexture;
        if (selectedInboxItem == inInboxItem)
        {
            UpdateMessageStamp(inInboxItem);
        }
    }

    /// <summary>
    /// Here "jags" holds a single JagInfo. Re-sorting places the new row by ID, and repositionNow
    /// makes the grid lay rows out again.
    /// </summary>
    private void OnJagPush(IMessage inMsg)
    {
        DictionaryMessage message = (DictionaryMessage)inMsg;
        CreateRow(inboxGrid.transform, (JagInfo)message["jags"]);
        _inboxItemList.Sort((l, r) => l.name.CompareTo(r.name));
        inboxGrid.repositionNow = true;
    }

    /// <summary>
    /// Here "jags" holds an array of message IDs; IDs with no matching row are skipped. The old
    /// selection's index is taken before removal, so the new selection stays near it.
    /// </summary>
    private void OnJagDelete(IMessage inMsg)
    {
        DictionaryMessage message = (DictionaryMessage)inMsg;
        int[] messageIds = (int[])message["jags"];
        int selectedIndex = _inboxItemList.IndexOf(selectedInboxItem);
        for (int i = 0; i < messageIds.Length; i++)
        {
            int messageId = messageIds[i];
            UI_Inbox_Item item = _inboxItemList.Find(x => x.jagInfo.MessageID == messageId);
            if (item == null)
            {
                continue;
            }
            _inboxItemList.Remove(item);
            Destroy(item.gameObject);
        }

        if (_inboxItemList.Count == 0)
        {
            selectedInboxItem = null;
        }
        else
        {
            // If the third of four rows was selected and is deleted, three remain and Clamp(2, 0,
            // 2) picks the row that slid into its place. If nothing was selected, IndexOf gives -1
            // and Clamp picks the first row.
            selectedInboxItem = _inboxItemList[Mathf.Clamp(selectedIndex, 0, _inboxItemList.Count - 1)];
        }

        if (selectedInboxItem != null)
        {
            // MarkSelected sends a read request if the newly selected message is unread.
            selectedInboxItem.MarkSelected();
            UpdateMessage(selectedInboxItem);
            UpdateMessageStamp(selectedInboxItem);
        }
        else
        {
            ClearMessageWindow();
        }
        inboxGrid.repositionNow = true;
    }

    /// <summary>
    /// Changes only the preview and, if this message is in the pane, its text. Rows for unknown IDs
    /// are ignored.
    /// </summary>
    private void OnJagUpdate(IMessage inMsg)
    {
        DictionaryMessage message = (DictionaryMessage)inMsg;
        int messageId = (int)message["id"];
        string messageText = BubbleChat.GetJagStringFromString((string)message["message"]);
        UI_Inbox_Item item = _inboxItemList.Find(x => x.jagInfo.MessageID == messageId);
        if (item != null)
        {
            item.labelMessagePreview.text = messageText;
            if (_currMessageID == messageId)
            {
                messageTextLabel.text = messageText;
            }
        }
    }

    private void OnJagList(IMessage inMsg)
    {
        FillInbox();
    }

    /// <summary>
    /// Destroys and rebuilds every row, so any selection is lost and MarkFirstSelected picks the
    /// newest. Destroy is deferred by Unity, but the list is cleared at once, so nothing below
    /// touches the old rows.
    /// </summary>
    private void FillInbox()
    {
        _jagList = SingletonManagerBase<JagManager>.instance.JagList;
        foreach (UI_Inbox_Item item in _inboxItemList)
        {
            Destroy(item.gameObject);
        }
        _inboxItemList.Clear();
        foreach (JagInfo jag in _jagList)
        {
            CreateRow(inboxGrid.transform, jag);
        }
        if (_jagList.Count > 0)
        {
            SingletonManagerBase<AudioManager>.instance.PlaySound("19737", default(Vector3), null, 0f, true, null, null, true);
        }
        // Sorting by the padded name gives newest first; see CreateRow.
        _inboxItemList.Sort((l, r) => l.name.CompareTo(r.name));
        MarkFirstSelected();
        LoadingInbox(false);
    }

    /// <summary>
    /// Clears both textures first so the previous message's images never show under the new text.
    /// The stamp is not set here; callers follow with UpdateMessageStamp. For buddy requests the
    /// loading indicator is hidden at once; otherwise OnTextureDownloaded hides it when the
    /// background arrives.
    /// </summary>
    public void UpdateMessage(UI_Inbox_Item inJag)
    {
        bool isBuddyRequest = inJag.jagInfo.Type == JagInfo.JagType.BUDDY;
        LoadingMessage(true);
        SharedUtils.SetActiveUI(messageWindow, true);
        backgroundTexture.mainTexture = null;
        stampTexture.mainTexture = null;
        // Kept in a field because Reply, Report and the buddy avatar path all read it later; it is
        // null when the sender is not cached.
        userInfo = UserInfo.GetByUserName(inJag.jagInfo.SenderUserName);
        userNameLabel.text = userInfo != null ? userInfo.GetUserName(true) : SharedUtils.GetDisplayUserName(inJag.jagInfo.SenderUserName, inJag.jagInfo.UserNameStatus);
        messageTextLabel.text = BubbleChat.GetJagStringFromString(inJag.jagInfo.MessageText);
        // The report button shows only when the raw message text contains no comma.
        bool canReport = !inJag.jagInfo.MessageText.Contains(",");
        SharedUtils.SetActiveUI(buttonReport.gameObject, canReport);
        _currMessageSenderUserName = inJag.jagInfo.SenderUserName;
        _currMessageID = inJag.jagInfo.MessageID;
        SharedUtils.SetActiveUI(groupYesNoButtons, isBuddyRequest);
        SharedUtils.SetActiveUI(groupNotYesNo, !isBuddyRequest);
        // OnClose reads this flag to decide whether to destroy the buddy card player.
        UI_BuddyViewer.instance.isOn = isBuddyRequest;
        if (isBuddyRequest)
        {
            OnBuddyRequestJagSelected();
            LoadingMessage(false);
            labelBuddyRequest.text = LocalizationChartData.GetString("22090");
            labelBuddyRequestFrom.text = userNameLabel.text;
        }
        else
        {
            SharedUtils.SetIconUsingImageDefID(inJag.jagInfo.CardImageDefId, backgroundTexture, SharedUtils.EImageQuality.HQ, OnTextureDownloaded, false);
        }
    }

    private void OnTextureDownloaded()
    {
        LoadingMessage(false);
    }

    /// <summary>
    /// Shows the buddy viewer's render texture and points the spinner at the card parent until an
    /// avatar spawns. If the sender's avatar data is missing, it asks for it and waits for a
    /// matching "Network.ag" reply; otherwise it refreshes the viewer at once.
    /// </summary>
    private void OnBuddyRequestJagSelected()
    {
        renderTexture.mainTexture = UI_BuddyViewer.instance.renderTextureBuddyCard;
        spinScript.target = UI_BuddyViewer.instance.buddyCardParent;
        UI_BuddyViewer.instance.DestroyBuddyCardPlayer();
        if (userInfo == null)
        {
            userInfo = UserInfo.GetByUserName(_currMessageSenderUserName);
        }
        AvatarInfo avInfo = null;
        if (userInfo != null)
        {
            avInfo = userInfo.CurrentAvInfo;
        }
        if (avInfo == null || !avInfo.HasData)
        {
            AvatarXtHandler.RequestAvatarGet(_currMessageSenderUserName, false);
            // Declared as null first so the lambda can name itself when removing its own listener.
            MessageHandler callback = null;
            callback = (IMessage message) =>
            {
                DictionaryMessage dictMessage = (DictionaryMessage)message;
                AvatarInfo receivedInfo = (AvatarInfo)dictMessage["avInfo"];
                // Replies for other users are ignored and the listener stays registered. On a
                // match it writes the user's name into the pane, the selected row's data and its
                // label, then refreshes the avatar and removes itself.
                if (receivedInfo.userName == _currMessageSenderUserName)
                {
                    avInfo = receivedInfo;
                    _currMessageSenderUserName = userInfo.GetUserName(false);
                    userNameLabel.text = userInfo.GetUserName(true);
                    selectedInboxItem.jagInfo.SenderUserName = userInfo.GetUserName(false);
                    selectedInboxItem.jagInfo.UserNameStatus = userInfo.userNameStatus;
                    selectedInboxItem.labelMessageFrom.text = userInfo.GetUserName(true);
                    UI_BuddyViewer.instance.Refresh(avInfo, true, false, false, QualityLevel.Medium, QualityLevel.High, UI_BuddyViewer.SpawnedPlayerTransform.buddyCard, () =>
                    {
                        spinScript.target = UI_BuddyViewer.instance.spawnedBuddyCardAvatar.transform;
                    });
                    MessageDispatcher.RemoveListener("Network.ag", callback);
                }
            };
            MessageDispatcher.AddListener("Network.ag", callback);
        }
        else
        {
            UI_BuddyViewer.instance.Refresh(avInfo, true, false, false, QualityLevel.Medium, QualityLevel.High, UI_BuddyViewer.SpawnedPlayerTransform.buddyCard, () =>
            {
                spinScript.target = UI_BuddyViewer.instance.spawnedBuddyCardAvatar.transform;
            });
        }
    }

    /// <summary>
    /// Does nothing until the stamp has loaded; StampCallback calls this again for the selected row
    /// when it arrives.
    /// </summary>
    public void UpdateMessageStamp(UI_Inbox_Item inJag)
    {
        if (inJag.stampTexture != null)
        {
            stampTexture.mainTexture = inJag.stampTexture;
            stampTexture.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Resets the pane to its empty state; the ID of -1 turns the yes/no buttons into no-ops.
    /// </summary>
    public void ClearMessageWindow()
    {
        SharedUtils.SetActiveUI(messageWindow, false);
        LoadingMessage(false);
        backgroundTexture.mainTexture = null;
        stampTexture.mainTexture = null;
        userNameLabel.text = string.Empty;
        messageTextLabel.text = string.Empty;
        _currMessageSenderUserName = string.Empty;
        _currMessageID = -1;
    }

    /// <summary>
    /// Only buddies can be replied to; others get a popup. The compose window gets the sender's
    /// name only when the pane has one.
    /// </summary>
    public void BtnClicked_Reply()
    {
        if (SharedUtils.IsBuddy(userInfo))
        {
            SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Mail_Compose", (FENSANOR.NGUI.UIWindow window) =>
            {
                UI_Window_Mail_Compose composeWindow = window as UI_Window_Mail_Compose;
                if (composeWindow != null && _currMessageSenderUserName != string.Empty)
                {
                    composeWindow.SetMailComposeInfo(_currMessageSenderUserName);
                }
            }));
        }
        else
        {
            WindowManager.QueuePopupOK(LocalizationChartData.GetString("20445"), string.Empty, null, null);
        }
    }

    /// <summary>
    /// Only sends the request; the row is removed when the delete message comes back to
    /// OnJagDelete.
    /// </summary>
    public void BtnClicked_DeleteMessage()
    {
        if (selectedInboxItem != null && selectedInboxItem.jagInfo != null)
        {
            JagXtHandler.RequestDeleteJag(selectedInboxItem.jagInfo.MessageID);
        }
    }

    /// <summary>
    /// An empty name label means no message is shown, so the card is not opened.
    /// </summary>
    public void BtnClicked_OpenBuddyCard()
    {
        UI_BuddyCard buddyCard = WindowManager.GetWindow("UI_Window_BuddyCard") as UI_BuddyCard;
        if (buddyCard != null && userNameLabel.text != string.Empty)
        {
            buddyCard.Open(false);
            buddyCard.SetBuddyInfo(_currMessageSenderUserName);
        }
    }

    public void BtnClicked_Report()
    {
        UI_Window_Report.Open(userInfo);
    }

    /// <summary>
    /// After sending the answer, dispatches a local "Network.ed" for this ID so OnJagDelete removes
    /// the row and picks a new selection at once.
    /// </summary>
    public void BtnClicked_Yes()
    {
        if (_currMessageID >= 0)
        {
            JagXtHandler.RequestBuddyJag(_currMessageID, true);
            MessageDispatcher.SendDictionaryMessage("Network.ed", new object[] { "success", true, "jags", new int[] { _currMessageID } });
        }
    }

    /// <summary>
    /// Same path as BtnClicked_Yes, sending false as the answer.
    /// </summary>
    public void BtnClicked_No()
    {
        if (_currMessageID >= 0)
        {
            JagXtHandler.RequestBuddyJag(_currMessageID, false);
            MessageDispatcher.SendDictionaryMessage("Network.ed", new object[] { "success", true, "jags", new int[] { _currMessageID } });
        }
    }

    public void LoadingInbox(bool inBool)
    {
        SharedUtils.SetActiveUI(loadingInboxGroup, inBool);
    }

    public void LoadingMessage(bool inBool)
    {
        SharedUtils.SetActiveUI(loadingMessageGroup, inBool);
    }
}
