/*
 * Sends den requests to the server and turns the server's den replies into local state and
 * dispatched messages. Each static request method builds a string array of arguments and passes it
 * to NetworkManager.MakeRequest under a short command code. Replies come in through HandleMessage,
 * which picks a handler by the command in inData[0]. Each handler reads its fields from index 2
 * onward with a moving cursor, so the field order must match what the server sends. Item and room
 * lists replace the lists on UserInfo.Me.User, while buy, recycle, state and lock replies are
 * forwarded as "Network." messages, and currency changes are also sent as "Network.cu".
 */
using System;
using System.Collections.Generic;

/// <summary>
/// This class holds all static methods to interact with xt's den calls.
/// </summary>
public class DenXtHandler : XtHandlerBase
{
    //server calls
    //--------------------------------
    public static void BuyDenAccessory(string inShopDefID, string inDefID, int inColorIndex)
    {
        // The color index is sent as decimal text after the shop and item def IDs, and
        // HandleDenItemBuy parses the "dib" reply.
        NetworkManager.MakeRequest("dib", new string[] { inShopDefID, inDefID, inColorIndex.ToString() }, true, false, true);
    }

    public static void RecycleDenAccessory(int invIndex)
    {
        // The inventory index picks which owned accessory to recycle, and HandleDenItemRecycle
        // reads the reply.
        NetworkManager.MakeRequest("dir", new string[] { invIndex.ToString() }, true, false, true);
    }

    public static void BuyDenRoom(string inShopDefID, string inDefID)
    {
        NetworkManager.MakeRequest("drb", new string[] { inShopDefID, inDefID }, true, false, true);
    }

    public static void RecycleDenRoom(int invIndex)
    {
        NetworkManager.MakeRequest("drr", new string[] { invIndex.ToString() }, true, false, true);
    }

    public static void RequestDenRoomList()
    {
        // Sends no arguments. HandleDenRoomList parses the reply and replaces
        // UserInfo.Me.User.denRooms with it.
        NetworkManager.MakeRequest("drl", null, true, false, true);
    }

    public static void RequestDenItemList()
    {
        // HandleDenItemList parses the reply and replaces UserInfo.Me.User.denAccessories with a
        // list sorted by inventory index.
        NetworkManager.MakeRequest("dil", null, true, false, true);
    }

    public static void RequestDenStateChanges(List<DenItemState> stateChanges)
    {
        // An empty list is logged and dropped, so a "ds" request is not sent with a zero count.
        if (stateChanges.Count <= 0)
        {
            Dbg.LogError("*** Ignoring attempt to send denState message to server with no changes!");
            return;
        }
        Dbg.Log("*** request den state changes -- numChanges=" + stateChanges.Count + "!");
        List<string> data = new List<string>();
        // The change count goes first so the server knows how many entries follow, and each
        // DenItemState then appends its own fields in list order.
        data.Add(stateChanges.Count.ToString());
        for (int i = 0; i < stateChanges.Count; ++i)
            stateChanges[i].AddToServerResponse(ref data);
        NetworkManager.MakeRequest("ds", data.ToArray(), true, false, true);
    }

    public static void RequestJoinDenByUserName(string inUserName, int inPortalInvId = -1, bool inForceInvisible = false, bool inConfirmLanguage = false)
    {
        // The room name is the user name with "den" in front, so a user "Foo" gives the room
        // "denFoo".
        RequestJoinDen("den" + inUserName, inPortalInvId, inForceInvisible, inConfirmLanguage);
    }

    public static void RequestJoinDen(string inRoomName, int inPortalInvId = -1, bool inForceInvisible = false, bool inConfirmLanguageChange = false)
    {
        // The wire order differs from the parameter order: room name, then the language-confirm
        // flag, then the invisible flag, then the portal inventory id. Flags are sent as "1" or
        // "0", and the default portal id is sent as "-1".
        NetworkManager.MakeRequest("dj", new string[] { inRoomName, inConfirmLanguageChange ? "1" : "0", inForceInvisible ? "1" : "0", inPortalInvId.ToString() }, true, false, true);

        // A local "Network.dj" message goes out right after the request, before any reply, and
        // carries the same room name, invisibility flag and portal id.
        MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.dj", 
            "denName", inRoomName ,
            "isInvisible", inForceInvisible,
            "portalInvId", inPortalInvId));
    }

    public static void RequestChangeDen(int inInvId, MessageHandler inCallback = null)
    {
        NetworkManager.MakeRequest("dc", new string[] { inInvId.ToString() }, true, false, true);
        // The callback is registered for "Network.OnDenChanged", which HandleDenChange sends when
        // the "dc" reply arrives.
        if (inCallback != null)
            MessageDispatcher.AddListener("Network.OnDenChanged", inCallback);
    }

    public static void RequestDenLockGet(string userName)
    {
        NetworkManager.MakeRequest("dpg", new string[] { userName }, true, false, true);
    }

    public static void RequestDenLockSet(bool lockDen, bool kickNonBuddies)
    {
        NetworkManager.MakeRequest("dps", new string[] { lockDen ? "1" : "0", kickNonBuddies ? "1" : "0" }, true, false, true);
        // The local privacy flag is updated as soon as the request is sent, without waiting for a
        // reply.
        UserInfo.Me.IsMyDenPrivate = lockDen;
    }

//--------
    private static Comparison<DenAccessoryInfo> mCompareDenAccessories = (DenAccessoryInfo l, DenAccessoryInfo r) => { return l.invIndex.CompareTo(r.invIndex); };

    /// <summary>
    /// Dispatches on the command code in inData[0], and codes with no matching case are ignored.
    /// </summary>
    public override void HandleMessage(string[] inData)
    {
        switch(inData[0])
        {
            case "dil":
                HandleDenItemList(inData);
                break;

            case "dib":
                HandleDenItemBuy(inData);
                break;

            case "dir":
                HandleDenItemRecycle(inData);
                break;

            case "drl":
                HandleDenRoomList(inData); 
                break;   

            case "drb":
                HandleDenRoomBuy(inData);
                break;

            case "drr":
                HandleDenRoomRecycle(inData);
                break;

            case "ds":
                HandleDenState(inData);
                break;

            case "dpg":
                HandleDenLockGet(inData);
                break;

            case "dpk":
                HandleDenPrivacyKick(inData);
                break;

            case "drc":
                // den room count
                HandleDenRoomCount(inData);
                break;

            case "dc":
                HandleDenChange(inData);
                break;
        }
    }

    private void HandleDenItemList(string[] inData)
    {
        int cur = 2;

        // As in the other handlers that use cur, fields start at index 2, and the first field is
        // the item count.
        int numItems = int.Parse(inData[cur++]);

        // The parsed list replaces the owner's accessory list outright instead of merging into it.
        UserInfo.Me.User.denAccessories = CreateItemsFromData(inData, numItems, cur, true);
    }

    /// <summary>
    /// Reads inNumItems records of seven fields each, starting at inOffset. Records whose def ID is
    /// not found in DenAccessoryChartData are dropped, so the result can be shorter than
    /// inNumItems.
    /// </summary>
    private List<DenAccessoryInfo> CreateItemsFromData(string[] inData, int inNumItems, int inOffset, bool inIsMine)
    {
        List<DenAccessoryInfo> items = new List<DenAccessoryInfo>();

        for (int i = 0; i < inNumItems; ++i)
        {
            int invIndex = int.Parse(inData[inOffset++]);
            // The field after the def ID is stepped over without being read, which is why each
            // record is seven fields long and not six.
            string defID = inData[inOffset++];               inOffset++;
            string color1DefID = inData[inOffset++];
            string color2DefID = inData[inOffset++];
            string color3DefID = inData[inOffset++];
            string color4DefID = inData[inOffset++];

            DenAccessoryDef def = DenAccessoryChartData.GetDefWithDefID(defID, true);
            // A record with an unknown def is skipped, but its fields have already been consumed,
            // so later records stay aligned.
            if (def != null)
            {
                DenAccessoryInfo newItem = new DenAccessoryInfo();
                newItem.def = def;
                newItem.invIndex = invIndex;
                newItem.color1DefID = color1DefID;
                newItem.color2DefID = color2DefID;
                newItem.color3DefID = color3DefID;
                newItem.color4DefID = color4DefID;

                items.Add(newItem);
            }
        }

        // Only the owner's list is sorted, ascending by invIndex through mCompareDenAccessories,
        // so indices 7, 2, 5 become 2, 5, 7.
        if (inIsMine)
            items.Sort(mCompareDenAccessories);

        return items;
    }

    private void HandleDenItemBuy(string[] inData)
    {
        int cur = 2;

        // The success flag is true only for the exact string "1".
        bool success = inData[cur++] == "1";

        // A successful reply carries the new balance, the currency type number and the new
        // inventory id in that order, and "Network.dib" is sent before "Network.cu".
        if (success)
        {
            int newBalance = int.Parse(inData[cur++]);
            int currencyTypeInt = int.Parse(inData[cur++]);
            int invID = int.Parse(inData[cur++]);

            MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.dib",
                "success", success,
                "invId", invID));
            MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.cu",
                "currencyBalance", newBalance,
                "currencyType", currencyTypeInt));
        }
        else
        {
            // A failed buy reads no further fields and sends only the success flag, with no invId
            // key.
            MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.dib",
                "success", success));
        }
    }

    private void HandleDenItemRecycle(string[] inData)
    {
        int cur = 2;

        bool success = inData[cur++] == "1";

        // The outcome is dispatched before the balance, and a failed recycle sends no
        // "Network.cu".
        MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.dir",
            "success", success));

        if (success)
        {
            int newBalance = int.Parse(inData[cur++]);
            // The recycle reply carries no currency type, so the new balance is reported as Gems.
            MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.cu",
                "currencyBalance", newBalance,
                "currencyType", CurrencyType.Gems));
        }
    }

    /// <summary>
    /// Parses the full den layout into DenItemState objects in server order and dispatches them as
    /// "denStateList" on "Network.ds". Nothing is stored on the user here.
    /// </summary>
    private void HandleDenState(string[] inData)
    {
        int cur = 2;
        int numItems = int.Parse(inData[cur++]);

        List<DenItemState> newDenState = new List<DenItemState>(numItems);
        for (int i = 0; i < numItems; ++i)
        {
            int invId = int.Parse(inData[cur++]);
            bool isActive = inData[cur++] == "1";
            // An active entry is twelve fields long: inventory id, flag, def ID, three grid
            // shorts, packed rotation, four colors and one unread field. An inactive entry is only
            // the id and the flag.
            if (isActive)
            {
                string defID = inData[cur++];
                // Grid coordinates and layer are parsed as short, so a value outside -32768 to
                // 32767 makes short.Parse throw.
                short gridX = short.Parse(inData[cur++]), gridY = short.Parse(inData[cur++]), layer = short.Parse(inData[cur++]);
                int packedRotation = int.Parse(inData[cur++]);
                string color1DefID = inData[cur++], color2DefID = inData[cur++], color3DefID = inData[cur++], color4DefID = inData[cur++];
                // Steps past a trailing field that is not read, so the cursor lands on the next
                // entry's inventory id.
                ++cur;

                // Rotation arrives as one integer, and DenItemState.UnpackRotation expands it.
                newDenState.Add(new DenItemState(invId, isActive, defID, color1DefID, color2DefID, color3DefID, color4DefID, gridX, gridY, layer, DenItemState.UnpackRotation(packedRotation)));
            }
            else
            {
                // An inactive entry keeps only its inventory id.
                newDenState.Add(new DenItemState(invId));
            }
        }

        MessageDispatcher.SendDictionaryMessage("Network.ds",
            "denStateList", newDenState);
    }

    private void HandleDenRoomList(string[] inData)
    {
        int cur = 2;
        int numItems = int.Parse(inData[cur++]);

        List<DenRoomItemInfo> items = new List<DenRoomItemInfo>();

        for (int i = 0; i < numItems; ++i)
        {
            int invIndex = int.Parse(inData[cur++]);
            string defID = inData[cur++];
            DenRoomItemInfo newItem = new DenRoomItemInfo();
            newItem.invIndex = invIndex;
            // A room with an unknown def is logged and left out, so it is not stored with a null
            // def.
            newItem.def = DenChartData.GetDefWithDefID(defID, true);
            if(newItem.def != null)
            {
                items.Add(newItem);
            }
            else
            {
                Dbg.LogError("Invalid Den Def in DenRoomList --  invID=" + invIndex + "  defID=" + defID);
            }
        }

        // Replaces the owner's room list as a whole.
        UserInfo.Me.User.denRooms = items;
    }

    private void HandleDenRoomBuy(string[] inData)
    {
        int cur = 2;

        bool success = inData[cur++] == "1";

        if (success)
        {
            // Same layout and message order as HandleDenItemBuy: balance, then currency type, then
            // inventory id, with "Network.drb" sent before "Network.cu".
            int newBalance = int.Parse(inData[cur++]);
            int currencyTypeInt = int.Parse(inData[cur++]);
            int invID = int.Parse(inData[cur++]);

            MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.drb",
                "success", success,
                "invId", invID));
            MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.cu",
                "currencyBalance", newBalance,
                "currencyType", currencyTypeInt));
        }
        else
        {
            MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.drb",
                "success", success));
        }
    }

    private void HandleDenRoomRecycle(string[] inData)
    {
        int cur = 2;

        bool success = inData[cur++] == "1";

        // Works like HandleDenItemRecycle: the outcome goes out first, then a Gems balance only on
        // success.
        MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.drr",
            "success", success));

        if (success)
        {
            int newBalance = int.Parse(inData[cur++]);
            MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.cu",
                "currencyBalance", newBalance,
                "currencyType", CurrencyType.Gems));
        }
    }

    private void HandleDenChange(string[] inData)
    {
        // inData[2] is the new den def ID and inData[3] is the room's inventory id. The def
        // supplies both the IDs that are dispatched and the level to load.
        DenDef def = DenChartData.GetDefWithDefID(inData[2], true);
        // Listeners added by RequestChangeDen run here, before the active room id is updated and
        // the level is switched.
        MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.OnDenChanged",
            "success", true,
            "defID", def.defID,
            "roomDefID", def.levelRef));

        // The active room id is recorded only when the den being shown belongs to the local user.
        if (SingletonManagerBase<LevelManager>.instance.DenUserName == UserInfo.Me.User.GetUserName(false))
            UserInfo.Me.ActiveDenRoomInvId = int.Parse(inData[3]);

        // Switching to the def's level reference is the last step, after the message and the id
        // update.
        SingletonManagerBase<LevelManager>.instance.SetCurrentLevel(def.levelRef);
    }

    private void HandleDenLockGet(string[] inData)
    {
        string userName = inData[2];
        // The lock status is true only for "1".
        bool status = inData[3] == "1";

        MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.dpg", "userName", userName, "status", status));
    }
	
	private void HandleDenPrivacyKick(string[] inData)
	{
        // Sends "Network.dpg" without a user name or status field.
        MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.dpg"));
	}

    private void HandleDenRoomCount(string[] inData)
	{
	}
}
