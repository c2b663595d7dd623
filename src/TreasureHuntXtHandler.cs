/*
 * Sends treasure hunt requests under the "j" commands and turns the server's replies into changes
 * on UserInfo.Me and dispatched messages. HandleMessage routes by field 0: "jl" rebuilds the set
 * of hunt def ids, "js" announces a start and sends a follow-up "mj" request, "jc" and "jf" clear
 * the hunt from that set and from each avatar carrying it, and "jerr" forwards field 2.
 * TreasureHuntInfo only pairs an avatar def id with a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TreasureHuntInfo
{
    public string avatarDefId;
    public DateTime dateTime;

    // -----------------------------

    public TreasureHuntInfo() { }

    public TreasureHuntInfo(string inAvDefId, DateTime inDateTime)
    {
        avatarDefId = inAvDefId;
        dateTime = inDateTime;
    }
}

public class TreasureHuntHandler : XtHandlerBase
{
    // ------------------------------------------
    // Requests

    public static void StartTreasureHunt(string inTreasureHuntDefId, int inAvatarId)
    {
        // The avatar id is sent first, then the hunt def id.
        NetworkManager.MakeRequest("js", new[] { inAvatarId.ToString(), inTreasureHuntDefId }, true, false);
    }

    public static void CancelTreasureHunt(string inTreasureHuntDefId)
    {
        NetworkManager.MakeRequest("jc", new[] { inTreasureHuntDefId }, true, false);
    }

    public static void PrizePickedForTreasureHunt(string inTreasureHuntDefId)
    {
        NetworkManager.MakeRequest("jp", new[] { inTreasureHuntDefId }, true, false);
    }

    public static void FinishTreasureHunt(string inTreasureHuntDefId)
    {
        NetworkManager.MakeRequest("jf", new[] { inTreasureHuntDefId }, true, false);
    }

    public static void ResetTreasureHunts()
    {
        // The reset request has an empty payload.
        NetworkManager.MakeRequest("jr", new string[] { }, true, false);
    }

    // ------------------------------------------
    // Message Handling

    public override void HandleMessage(string[] inData)
    {
        switch (inData[0])
        {
            case "jl":
                HandleList(inData);
                break;

            case "js":
                HandleStart(inData);
                break;

            case "jc":
                HandleCancel(inData);
                break;

            case "jf":
                HandleFinish(inData);
                break;

            case "jerr":
                HandleError(inData);
                break;
        }
    }

    /// <summary>
    /// Rebuilds the set from scratch: every field from index 2 to the end is a hunt def id, and ids
    /// unknown to TreasureHuntChartData are logged and skipped. An empty payload leaves the set
    /// empty.
    /// </summary>
    static void HandleList(string[] inData)
    {
        UserInfo.Me.treasureHuntDefIdsCompletedToday.Clear();

        int readIndex = 2;

        while (readIndex < inData.Length)
        {
            string huntDefID = inData[readIndex++];
            if (TreasureHuntChartData.GetDefWithDefID(huntDefID, true) == null)
            {
                Dbg.LogError("Received invalid treasureHuntDefID in Treasure Hunt list from server! huntDefID=" + huntDefID);
                continue;
            }
            UserInfo.Me.treasureHuntDefIdsCompletedToday.Add(huntDefID);
        }

        MessageDispatcher.SendMessage("Nework.jl");
    }

    static void HandleStart(string[] inData)
    {
        Dbg.LogWarning("Start Treasure Hunt: " + UserInfo.Me.User.CurrentAvatar.name);
        MessageDispatcher.SendMessage("Nework.js");

        // After the start is announced, a further "mj" request with fixed arguments is sent.
        NetworkManager.MakeRequest("mj", new[] { "20979","0","0" }, true, false);		
    }
    static void HandleCancel(string[] inData)
    {
        // Field 2 is a success flag, where "0" means failure, and field 3 is the hunt def id; on
        // failure nothing changes and nothing is dispatched.
        if (inData[2] != "0")
        {
            if (UserInfo.Me.treasureHuntDefIdsCompletedToday.Contains(inData[3]))
            {
                UserInfo.Me.treasureHuntDefIdsCompletedToday.Remove(inData[3]);
            }

            string thHuntDefID = inData[3];
            foreach (AvatarInfo avatar in UserInfo.Me.User.Avatars)
            {
                if (avatar.TreasureHuntID == thHuntDefID)
                {
                    avatar.TreasureHuntID = string.Empty;
                }
            }

            MessageDispatcher.SendDictionaryMessage("Nework.jc",
                                    "success", inData[2] != "0",
                                    "defID", inData[3]);

            // The def id is parsed as an int for the analytics event, so a non-numeric id throws
            // here, after the state changes and message above.
            if (AnalyticsManager.instance != null)
            {
                AnalyticsDef eventDef = AnalyticsChartData.GetDefWithDefID("20545");
                AnalyticsManager.instance.AJEvent(eventDef, String.Empty, String.Empty, int.Parse(thHuntDefID));
            }
        }
    }

    static void HandleFinish(string[] inData)
    {
        // Fields 2 to 4 hold the success flag, the hunt def id and the prize def id; three chest
        // fields follow only when the prize id is not "0". On failure only the flag is dispatched,
        // and the hunt stays on the avatars.
        int readIndex = 2;

        bool success = (inData[readIndex++] != "0");
        string huntDefID = inData[readIndex++];
        string prizeDefId = inData[readIndex++];

        // The parsed prize is passed on with the success message, along with the flag and the
        // hunt id.
        PrizeInfo prize = null;
        if (success)
        {

            if (UserInfo.Me.treasureHuntDefIdsCompletedToday.Contains(huntDefID))
            {
                UserInfo.Me.treasureHuntDefIdsCompletedToday.Remove(huntDefID);
            }

            foreach (AvatarInfo avatar in UserInfo.Me.User.Avatars)
            {
                if (avatar.TreasureHuntID == huntDefID)
                {
                    avatar.TreasureHuntID = string.Empty;
                }
            }

            // A prize def id of "0" means no prize, and the message then carries a null prize.
            if (prizeDefId != "0")
            {
                prize = new PrizeInfo();
                prize.prizeDefId = prizeDefId;
                prize.chestIndex = int.Parse(inData[readIndex++]);
                prize.chestType = int.Parse(inData[readIndex++]);
                prize.chestContents = inData[readIndex++];
            }

            MessageDispatcher.SendDictionaryMessage("Nework.jf",
                                    "success", success,
                                    "defID", huntDefID,
                                    "prize", prize);
        }
        else
        {
            MessageDispatcher.SendDictionaryMessage("Nework.jf", "success", success);
        }
    }


    public static void HandleError(string[] inData)
    {
        // Field 2 is forwarded as the message payload.
        MessageDispatcher.SendMessage("Network.jerr", inData[2]);
    }
}
