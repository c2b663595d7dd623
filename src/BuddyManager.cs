/*
 * Keeps the client's buddy list and block list in step with server network messages, and
 * rebroadcasts each change as a local message for other listeners. MStart subscribes every handler
 * and creates the buddy dictionary, so any lookup before MStart runs hits a null dictionary.
 * Buddies are keyed by lowercased user name, so buddy lookups ignore case. The block list stores
 * names as received and matches them exactly. Full-list messages replace the stored state, while
 * add, status, rename, remove, block and unblock messages edit it in place; request outcomes and
 * incoming requests only queue popups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuddyManager : SingletonManagerBase<BuddyManager>
{
    /// <summary>
    /// Keyed by the user name passed through ToLower, so "Bob" and "bob" share one entry. Every
    /// add, remove and lookup here lowercases its key the same way.
    /// </summary>
    Dictionary<string,BuddyInfo> buddies;
    public Dictionary<string, BuddyInfo> Buddies
    {
        get { return buddies;}
        private set { buddies = value; }
    }

    /// <summary>
    /// Blocked user names exactly as sent. List.Add accepts duplicates, and List.Remove drops only
    /// the first match.
    /// </summary>
    List<string> _blocked = new List<string>();

    public override void MStart()
    {
        MessageDispatcher.AddListener("Network.OnBuddyList", OnBuddyList);
        MessageDispatcher.AddListener("Network.OnBlocklist", OnBlockList);
        MessageDispatcher.AddListener("Network.OnBuddyAdd", OnBuddyAdd);
        MessageDispatcher.AddListener("Network.OnBuddyAddRequest", OnBuddyAddRequest);
        MessageDispatcher.AddListener("Network.OnBuddyAddConfirm", OnBuddyAddConfirm);
        MessageDispatcher.AddListener("Network.OnBuddyStatus", OnBuddyStatus);
        MessageDispatcher.AddListener("Network.OnBuddyRename", OnBuddyRename);
        MessageDispatcher.AddListener("Network.OnBuddyRemove", OnBuddyRemove);
        MessageDispatcher.AddListener("Network.OnUserBlock", OnUserBlock);
        MessageDispatcher.AddListener("Network.OnUserUnblock", OnUserUnblock);

        Buddies = new Dictionary<string, BuddyInfo>();
    }

    /// <summary>
    /// Returns null when no entry matches, since TryGetValue leaves the out value at its default. A
    /// null name throws on ToLower.
    /// </summary>
    public BuddyInfo GetBuddyByUserName(string inUserName)
    {
        BuddyInfo b;
        Buddies.TryGetValue(inUserName.ToLower(), out b);
        return b;
    }

    public bool IsBuddy(string inUserName)
    {
        return Buddies.ContainsKey(inUserName.ToLower());
    }

    /// <summary>
    /// Compares with the exact case given, unlike IsBuddy and GetBuddyByUserName.
    /// </summary>
    public bool IsBlocked(string userName)
    {
        return _blocked.Contains(userName);
    }

    /// <summary>
    /// Rebuilds the dictionary from the online array, then the offline one. A name that appears
    /// twice, ignoring case, makes Dictionary.Add throw, which leaves the dictionary partly filled
    /// and OnBuddyListReceived unsent.
    /// </summary>
    private void OnBuddyList(IMessage inMsg)
    {
        DictionaryMessage msg = (DictionaryMessage)inMsg;
        BuddyInfo[] online = (BuddyInfo[])msg["online"];
        BuddyInfo[] offline = (BuddyInfo[])msg["offline"];

        Buddies.Clear();
        for(int i = 0; i < online.Length; i++)
        {
            Buddies.Add(online[i].UserName.ToLower(), online[i]);
        }
        for(int i = 0; i < offline.Length; i++)
        {
            Buddies.Add(offline[i].UserName.ToLower(), offline[i]);
        }

        MessageDispatcher.SendMessage(
            DictionaryMessage.Create("OnBuddyListReceived"));
    }

    /// <summary>
    /// Replaces the whole block list with the received array, then announces it by passing the
    /// stored list itself.
    /// </summary>
    private void OnBlockList(IMessage inMsg)
    {
        DictionaryMessage msg = (DictionaryMessage)inMsg;
        string[] blockList = (string[])msg["blockList"];

        _blocked.Clear();
        _blocked.AddRange(blockList);

        MessageDispatcher.SendMessage(
            DictionaryMessage.Create("OnBlockListReceived",
                                     "blockList", _blocked));
    }

    /// <summary>
    /// Reports the outcome of sending a buddy request and leaves the buddy list unchanged. Both
    /// FULL flags share one message, and a flag not listed shows no popup. The name shown is the
    /// one SharedUtils.GetDisplayUserName derives from the name status.
    /// </summary>
    private void OnBuddyAdd(IMessage inMsg)
    {
        DictionaryMessage msg = (DictionaryMessage)inMsg;
        string userName = (string)msg["userName"];
        BuddyAddFlag flag = (BuddyAddFlag)(int)msg["buddyRequestFlag"];
        UserNameStatus userNameStatus = (UserNameStatus)(int)msg["userNameStatus"];
        string moderatedUserName = SharedUtils.GetDisplayUserName(userName, userNameStatus);

        switch (flag)
        {
        case BuddyAddFlag.SEND_FAILED:
            WindowManager.QueuePopupOK(LocalizationChartData.GetString("2672"));
            break;
        case BuddyAddFlag.SEND_SUCCESS:
            WindowManager.QueuePopupSendAnim(string.Format(LocalizationChartData.GetString("2531"), moderatedUserName), type: "buddyRequest");
            break;
        case BuddyAddFlag.FAILED_FULL:
        case BuddyAddFlag.FAILED_FULL_ON_CONFIRM:
            WindowManager.QueuePopupOK(string.Format(LocalizationChartData.GetString("2533"), moderatedUserName));
            break;
        case BuddyAddFlag.FAILED_DISABLED:
            WindowManager.QueuePopupOK(string.Format(LocalizationChartData.GetString("2530"), moderatedUserName));
            break;
        }
    }

    private void OnBuddyAddRequest(IMessage inMsg)
    {
        DictionaryMessage msg = (DictionaryMessage)inMsg;
        string userName = (string)msg["userName"];
        UserNameStatus userNameStatus = (UserNameStatus)(int)msg["userNameStatus"];

        // Runs on SYBEVAN.instance's coroutine scheduler so the popup can wait across frames.
        SYBEVAN.instance.StartCoroutine(DisplayConfirmPopup(userName, userNameStatus));
    }

    /// <summary>
    /// Checks once per frame until LevelManager.IsLoading is false, so the confirm popup is queued
    /// only after loading ends.
    /// </summary>
    private IEnumerator DisplayConfirmPopup(string userName, UserNameStatus userNameStatus)
    {   while (LevelManager.IsLoading)
        {   yield return null;
        }
        // when the user gets a buddy requeset, we need to show them a popup
        // so they can confirm the request
        UI_ConfirmBuddy.QueueConfirmBuddyRequest(userName, userNameStatus);
    }

    private void OnBuddyAddConfirm(IMessage inMsg)
    {
        DictionaryMessage msg = (DictionaryMessage)inMsg;
        string userName = (string)msg["userName"];
        bool IsOnline = (bool)msg["IsOnline"];
        UserNameStatus userNameStatus = (UserNameStatus)(int)msg["userNameStatus"];

        // The buddy is built from the message alone. If this name, ignoring case, is already a
        // buddy, Dictionary.Add throws, and neither the popup nor OnBuddyAdded follows.
        UserInfo userInfo = UserInfo.Create(userName, userNameStatus, -1);
        BuddyInfo buddyInfo = new BuddyInfo(userInfo, (OnlineStatus)(IsOnline?1:0));
        Buddies.Add(buddyInfo.UserName.ToLower(), buddyInfo);

        // a user that you requested to be your buddy has accepted your request!
        string buddyAccepted = LocalizationChartData.GetString("2547");
        WindowManager.QueuePopupAcceptedBuddyRequest(string.Format(buddyAccepted, buddyInfo.moderatedUserName));

        MessageDispatcher.SendMessage(
            DictionaryMessage.Create("OnBuddyAdded",
                                     "buddyInfo", buddyInfo));
    }

    private void OnBuddyStatus(IMessage inMsg)
    {
        DictionaryMessage msg = (DictionaryMessage)inMsg;
        string userName = (string)msg["userName"];
        bool IsOnline = (bool)msg["IsOnline"];
        UserNameStatus userNameStatus = (UserNameStatus)(int)msg["userNameStatus"];

        BuddyInfo buddyInfo = GetBuddyByUserName(userName);
        if (buddyInfo != null)
        {
            // SetOnlineStatus is called only on a real change, and going offline also resets
            // numDaysSinceLastLogin to 0. If the state is unchanged, only the name status is
            // updated, but OnBuddyStatusChanged is still sent.
            if (buddyInfo.IsOnline && !IsOnline)
            {
                buddyInfo.numDaysSinceLastLogin = 0;
                buddyInfo.SetOnlineStatus(false);
            }
            else if (!buddyInfo.IsOnline && IsOnline)
            {
                buddyInfo.SetOnlineStatus(true);
            }
            buddyInfo.UserInfo.userNameStatus = userNameStatus;

            MessageDispatcher.SendMessage(
                DictionaryMessage.Create("OnBuddyStatusChanged",
                                         "buddyInfo", buddyInfo));
        }
        else
        {
            //This should not happen, just to be safe...
            UserInfo userInfo = UserInfo.Create(userName, userNameStatus, -1);
            // A status for an unknown name adds that user as a buddy but sends no
            // OnBuddyStatusChanged.
            buddyInfo = new BuddyInfo(userInfo, (OnlineStatus)((IsOnline) ? 1 : 0));
            Buddies.Add(buddyInfo.UserName.ToLower(), buddyInfo);
        }
    }

    private void OnBuddyRename(IMessage inMsg)
    {
        DictionaryMessage msg = (DictionaryMessage)inMsg;
        string userName = (string)msg["userName"];
        string newUserName = (string)msg["newUserName"];
        UserNameStatus userNameStatus = (UserNameStatus)(int)msg["userNameStatus"];

        // The shared UserInfo is renamed whenever one exists, whether or not the user is a buddy
        // or blocked.
        UserInfo userInfo = UserInfo.GetByUserName(userName);
        BuddyInfo buddyInfo = GetBuddyByUserName(userName);
        if (userInfo != null)
        {
            userInfo.Rename(newUserName);
            userInfo.userNameStatus = userNameStatus;
        }
        // Blocked status takes precedence. A user who is both blocked and a buddy gets the block
        // entry renamed, but the buddy entry keeps its old key.
        if (IsBlocked(userName))
        {
            _blocked.Remove(userName);
            _blocked.Add(newUserName);
            MessageDispatcher.SendMessage(
                DictionaryMessage.Create("OnBlockedUserRenamed",
                                         "userName", userName,
                                         "newUserName", newUserName));
        }
        else if (IsBuddy(userName))
        {
            // The entry must be re-keyed because its key is the lowercased old name. For example,
            // renaming "Bob" to "Rex" moves the entry from "bob" to "rex", and Add throws if "rex"
            // is already a key.
            buddyInfo.UserInfo.SetUserName(newUserName);
            Buddies.Remove(userName.ToLower());
            Buddies.Add(newUserName.ToLower(), buddyInfo);

            MessageDispatcher.SendMessage(
                DictionaryMessage.Create("OnBuddyRenamed",
                                         "userName",    userName,
                                         "newUserName", newUserName,
                                         "buddyInfo",   buddyInfo));
        }

    }

    /// <summary>
    /// A name that is not a buddy is ignored and no message is sent.
    /// </summary>
    private void OnBuddyRemove(IMessage inMsg)
    {
        DictionaryMessage msg = (DictionaryMessage)inMsg;
        string userName = (string)msg["userName"];
        BuddyInfo buddyInfo = GetBuddyByUserName(userName);
        if (buddyInfo != null)
        {
            Buddies.Remove(buddyInfo.UserName.ToLower());
            MessageDispatcher.SendMessage(
                DictionaryMessage.Create("OnBuddyRemoved",
                                         "buddyInfo", buddyInfo));
        }
    }

    /// <summary>
    /// Only a successful block changes the list and sends OnUserBlocked. Blocking the same name
    /// again adds a second entry.
    /// </summary>
    private void OnUserBlock(IMessage inMsg)
    {
        DictionaryMessage msg = (DictionaryMessage)inMsg;
        string userName = (string)msg["userName"];
        bool success = (bool)msg["success"];
        if (success)
        {
            _blocked.Add(userName);
            MessageDispatcher.SendMessage(
                DictionaryMessage.Create("OnUserBlocked",
                                         "userName", userName));
        }
    }

    /// <summary>
    /// On success, Remove drops one matching entry, or nothing if the name is absent, and
    /// OnUserUnblocked is sent in both cases.
    /// </summary>
    private void OnUserUnblock(IMessage inMsg)
    {
        DictionaryMessage msg = (DictionaryMessage)inMsg;
        string userName = (string)msg["userName"];
        bool success = (bool)msg["success"];
        if (success)
        {
            _blocked.Remove(userName);
            MessageDispatcher.SendMessage(
                DictionaryMessage.Create("OnUserUnblocked",
                                         "userName", userName));
        }
    }
}
