/*
 * Sends buddy requests to the server and turns the server's buddy replies into dispatcher
 * messages. Each static Request method passes a short command code and string arguments to
 * NetworkManager.MakeRequest. Replies arrive through HandleMessage as a string array whose first
 * element is a command code, and a switch hands the array to a private parser. Each parser reads
 * fields by position from index 2, converts them to typed values and publishes one named
 * DictionaryMessage for listeners elsewhere. The parsers keep no state between calls, so each
 * message is handled on its own.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System;
using System.Collections.Generic;

public class BuddyXtHandler : XtHandlerBase
{
    private static Dictionary<string, int> requestNameToId;

    public static void RequestBuddyList()
    {
        // No arguments are sent; the server's "bl" reply is parsed by HandleBuddyList.
        NetworkManager.MakeRequest("bl", null, true, false, true);
    }

    public static void RequestBuddyAdd(string inUserName)
    {
        // A request to add yourself is dropped on the client: when the name equals the signed-in
        // user's name, no request is sent. The comparison is ordinal and case-sensitive.
        if (inUserName == UserInfo.Me.UserName)
            return;

        NetworkManager.MakeRequest("ba", new string[] { inUserName }, true, false, true);
    }

    public static void RequestBuddyAddConfirm(string inUserName, bool inAccepted)
    {
        // The decision is sent as "1" for accepted and "0" for declined, the same encoding the
        // reply parsers use for boolean fields.
        NetworkManager.MakeRequest("bac", new string[] { inUserName, (inAccepted) ? "1" : "0" }, true, false, true);
    }

    public static void RequestBuddyRemove(string inUserName)
    {
        NetworkManager.MakeRequest("bd", new string[] { inUserName }, true, false, true);
    }

    /// <summary>
    /// Asks which room the named user is in; the answer is parsed by HandleBuddyRoom.
    /// </summary>
    public static void RequestBuddyRoom(string inUserName)
    {
        NetworkManager.MakeRequest("br", new string[] { inUserName }, true, false, true);
    }

    public static void RequestBuddyBlock(string inUserName)
    {
        NetworkManager.MakeRequest("bb", new string[] { inUserName }, true, false, true);
    }

    public static void RequestBuddyUnblock(string inUserName)
    {
        NetworkManager.MakeRequest("bu", new string[] { inUserName }, true, false, true);
    }

    public static void RequestBuddyBlockInfo(string inUserName)
    {
        NetworkManager.MakeRequest("bi", new string[] { inUserName }, true, false, true);
    }

    public override void HandleMessage(string[] inData)
    {
        // Routes by the command code in element 0. Codes not listed fall through and are ignored,
        // and an empty array throws on this indexer.
        switch(inData[0])
        {
            case "bl":
                HandleBuddyList(inData);
                break;
            case "ba":
                HandleBuddyAdd(inData);
                break;
            case "bar":
                HandleBuddyAddRequest(inData);
                break;
            case "bac":
                HandleBuddyAddConfirm(inData);
                break;
            case "bs":
                HandleBuddyStatus(inData);
                break;
            case "bd":
                HandleBuddyRemove(inData);
                break;
            case "br":
                HandleBuddyRoom(inData);
                break;
            case "bb":
                HandleBuddyBlock(inData);
                break;
            case "bu":
                HandleBuddyUnblock(inData);
                break;
        }
    }

    private static void HandleBuddyList(string[] inData)
    {
        // Element 1 is skipped. The payload starts at index 2 with a list-type flag, and currIndex
        // moves past each field it consumes, so every record begins where the previous one ended.
        int currIndex = 2;

        String listType = inData[currIndex++];
        // Type "0" holds two counted sections. Each online record has five fields: name, name
        // status, avatar name, avatar database id and account type. Each offline record has four:
        // name, name status, days since last login and account type. For example,
        // "0","1","Ann","2","Fox","99","0","0" yields one online buddy with avatar id 99, then
        // reads an offline count of 0. A list type other than "0" or "1" sends nothing.
        if(listType == "0")
        {
            // Deserialize buddies
            BuddyInfo[] onlineBuddies = new BuddyInfo[Int32.Parse(inData[currIndex++])];
            for (int i = 0; i < onlineBuddies.Length; ++i)
            {
                String userName = inData[currIndex++];
                UserNameStatus userNameStatus = (UserNameStatus)(Int32.Parse(inData[currIndex++]));
                // The -1 third argument is passed as is. The name status is then also assigned
                // directly on the returned object.
                UserInfo userInfo = UserInfo.Create(userName, userNameStatus, -1);
                userInfo.userNameStatus = userNameStatus;
                onlineBuddies[i] = new BuddyInfo(userInfo, OnlineStatus.ONLINE);
                onlineBuddies[i].currentAvatarName = inData[currIndex++];
                onlineBuddies[i].currentAvatarDbId = Int64.Parse(inData[currIndex++]);
                // Account type is read last, after the avatar fields, so the field order must
                // match the server exactly. A short array throws IndexOutOfRangeException, and a
                // non-numeric field throws FormatException.
                userInfo.accountType = (AccountType)Int32.Parse(inData[currIndex++]);
            }

            BuddyInfo[] offlineBuddies = new BuddyInfo[Int32.Parse(inData[currIndex++])];
            for (int i = 0; i < offlineBuddies.Length; ++i)
            {
                String userName = inData[currIndex++];
                UserNameStatus userNameStatus = (UserNameStatus)(Int32.Parse(inData[currIndex++]));
                UserInfo userInfo = UserInfo.Create(userName, userNameStatus, -1);
                userInfo.userNameStatus = userNameStatus;
                // Every offline buddy is created as OFFLINE_ACTIVE here; no other offline status
                // is taken from the data.
                offlineBuddies[i] = new BuddyInfo(userInfo, OnlineStatus.OFFLINE_ACTIVE);
                offlineBuddies[i].numDaysSinceLastLogin = Int32.Parse(inData[currIndex++]);
                userInfo.accountType = (AccountType)Int32.Parse(inData[currIndex++]);
            }

            // Let the world know of the buddy list.
            MessageDispatcher.SendMessage(DictionaryMessage.Create(
                "Network.OnBuddyList", new object[]
                {
                    "online", onlineBuddies,
                    "offline", offlineBuddies
                }));
        }
        else if(listType == "1")
        {
            // Deserialize buddies
            String[] blockedBuddies = new String[Int32.Parse(inData[currIndex++])];
            // Type "1" is a counted list of blocked user names, one field each, and is published
            // as plain strings rather than BuddyInfo.
            for (int i = 0; i < blockedBuddies.Length; ++i)
            {
                blockedBuddies[i] = inData[currIndex++];
            }

            // Let the world know of the buddy list.
            MessageDispatcher.SendMessage(DictionaryMessage.Create(
                "Network.OnBlocklist", new object[]
                {
                    "blockList", blockedBuddies,
                }));
        }
    }

    private static void HandleBuddyAdd(string[] inData)
    {
        // The payload is a flag, a user name and an optional name status. When the array ends
        // after the name, the status defaults to NewJammer.
        BuddyAddFlag buddyRequestFlag = (BuddyAddFlag)(Int32.Parse(inData[2]));
        String userName = inData[3];
        UserNameStatus userNameStatus = UserNameStatus.NewJammer;
        if (inData.Length > 4)
        {
            userNameStatus = (UserNameStatus)(Int32.Parse(inData[4]));
        }

        // Let the world know of any buddy add changes.
        MessageDispatcher.SendMessage(DictionaryMessage.Create(
            "Network.OnBuddyAdd", new object[]
            {
				"userName", userName,
				"buddyRequestFlag", buddyRequestFlag,
                "userNameStatus", userNameStatus
            }));
    }

    /// <summary>
    /// Follows the same optional-status rule as HandleBuddyAdd, one index earlier because there is
    /// no flag field: index 3 is read only when present.
    /// </summary>
    private static void HandleBuddyAddRequest(string[] inData)
    {
        String userName = inData[2];
        UserNameStatus userNameStatus = UserNameStatus.NewJammer;
        if (inData.Length > 3)
        {
            userNameStatus = (UserNameStatus)(Int32.Parse(inData[3]));
        }

        // Let the world know of any buddy requests.
        MessageDispatcher.SendMessage(DictionaryMessage.Create(
            "Network.OnBuddyAddRequest", new object[]
            {
				"userName", userName,
                "userNameStatus", userNameStatus
            }));
    }

    private static void HandleBuddyAddConfirm(string[] inData)
    {
        String userName = inData[2];
        // Only the exact string "1" counts as accepted, and the result is published under the
        // "IsOnline" key, so listeners read acceptance from there. Unlike the add handlers, this
        // one requires the name status at index 4.
        bool buddyAccepted = inData[3] == "1";
        UserNameStatus userNameStatus = (UserNameStatus)(Int32.Parse(inData[4]));

        // Let the world know of any buddy add confirms.
        MessageDispatcher.SendMessage(DictionaryMessage.Create(
            "Network.OnBuddyAddConfirm", new object[]
            {
				"userName", userName,
				"IsOnline", buddyAccepted,
                "userNameStatus", userNameStatus
            }));
    }

    private static void HandleBuddyStatus(string[] inData)
    {
        // All fields through index 6 are parsed before the flag is checked, so even a login update
        // must carry a new-name field.
        String userName = inData[2];
        UserNameStatus userNameStatus = (UserNameStatus)(Int32.Parse(inData[3]));
        bool isOnline = inData[4] == "1";
        BuddyStatusFlag statusFlag = (BuddyStatusFlag)(Int32.Parse(inData[5]));
        String newUserName = inData[6];

        // Let the world know of the buddy status change.
        if (statusFlag == BuddyStatusFlag.LOGIN)
        {
            // A LOGIN flag publishes presence through isOnline, which can be true or false.
            MessageDispatcher.SendMessage(DictionaryMessage.Create(
                "Network.OnBuddyStatus", new object[]
                {
					"userName", userName,
                    "IsOnline", isOnline,
                    "userNameStatus", userNameStatus
                }));
        }
        else if (statusFlag == BuddyStatusFlag.USERNAME_CHANGE)
        {
            // A rename publishes both the old and the new name. Flags other than LOGIN and
            // USERNAME_CHANGE are parsed and then dropped without a message.
            MessageDispatcher.SendMessage(DictionaryMessage.Create(
                "Network.OnBuddyRename", new object[]
                {
					"userName", userName,
                    "newUserName", newUserName,
                    "userNameStatus", userNameStatus
                }));
        }
    }

    /// <summary>
    /// Only the user name at index 2 is read.
    /// </summary>
    private static void HandleBuddyRemove(string[] inData)
    {
        // Let the world know of the buddy removal.
        MessageDispatcher.SendMessage(DictionaryMessage.Create(
            "Network.OnBuddyRemove", new object[]
            {
				"userName", inData[2]
            }));
    }

    private static void HandleBuddyRoom(string[] inData)
    {
        String roomName = inData[2];
        String roomDisplayName = inData[3];
        String roomDisplayNameDefID = inData[4];
        // Any value other than "0" marks the room as a game, and this bool is published under the
        // "roomGameID" key.
        bool roomIsGame = inData[5] != "0";
        // Language is optional: when index 6 is absent, it falls back to default(LanguageId), the
        // enum's zero value.
        LanguageId language = (inData.Length > 6) ? (LanguageId)Int32.Parse(inData[6]) : default(LanguageId);

        // Let the world know the user room.
        MessageDispatcher.SendDictionaryMessage(
            "Network.br", new object[]
            {
				"roomName", roomName,
				"roomDisplayName", roomDisplayName,
                "roomDisplayNameDefID", roomDisplayNameDefID,
				"roomGameID", roomIsGame,
                "language", language,
            });
    }

    private static void HandleBuddyBlock(string[] inData)
    {
        // Block and unblock replies share one layout: the user name at index 2 and a success flag
        // that is true only for "1".
        MessageDispatcher.SendMessage(DictionaryMessage.Create(
            "Network.OnUserBlock", new object[]
            {
				"userName", inData[2],
                "success", inData[3] == "1"
            }));
    }

    private static void HandleBuddyUnblock(string[] inData)
    {
        MessageDispatcher.SendMessage(DictionaryMessage.Create(
            "Network.OnUserUnblock", new object[]
            {
				"userName", inData[2],
                "success", inData[3] == "1"
            }));
    }
}
