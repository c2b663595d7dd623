/*
 * Requests inventory actions (equipping, buying, recycling) and parses the server's clothing
 * replies into accessory lists and equipped states. HandleMessage routes each reply by its code.
 * HandleInventory and HandleItemsInUseList build accessory lists through CreateItemsFromData,
 * while the in-use and changed-list handlers turn equipped flags on or off for accessories an
 * avatar's user already holds. An in-use list that names an avatar not yet known is parked in
 * _ilQueue under that avatar id and replayed when a "Network.ac" message delivers the avatar, so
 * Awake must register that listener before such messages arrive. After equip changes to the local
 * user's avatars, the current avatar is also serialized to local storage.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System;
using System.Collections.Generic;

public class ClothingXtHandler : XtHandlerBase
{
    private static Dictionary<string, int> requestNameToId;

    /// <summary>
    /// Orders accessories by ascending inventory index; CreateItemsFromData uses it to sort only
    /// the local user's own list.
    /// </summary>
    private static Comparison<AvatarAccessoryInfo> SortAvatarAccessories = (AvatarAccessoryInfo l, AvatarAccessoryInfo r) =>
    {
        return l.invIndex.CompareTo(r.invIndex);
    };

    /// <summary>
    /// Keyed by avatar id, this holds the whole raw in-use message for an avatar that could not be
    /// found. A later message for the same id replaces the earlier one.
    /// </summary>
    private Dictionary<int, String[]> _ilQueue = new Dictionary<int, String[]>();
    private void Awake()
    {
        // Registers the replay hook for queued in-use lists; messages parked before an avatar
        // exists are only processed once this listener is in place.
        MessageDispatcher.AddListener("Network.ac", OnAvatarCreate);
    }

    void OnAvatarCreate(IMessage inMsg)
    {
        var msg = inMsg as DictionaryMessage;
        var info = msg["avInfo"] as AvatarInfo;

        string[] itemsInUseListData;
        // The replay reparses the entire stored message, so every avatar in it is processed again,
        // not only the newly created one. An avatar that is still missing is parked again.
        if (info != null && _ilQueue.TryGetValue(info.id, out itemsInUseListData))
        {
            HandleItemsInUseList(itemsInUseListData);
        }
    }

    public static void RequestUseItems(List<int> inItemInvIndexesOn, List<int> inItemInvIndexesOff)
    {
        // Both counts go first, then the indexes to turn on, then the indexes to turn off. For on
        // {4, 7} and off {2}, the payload is "2","1","4","7","2".
        var strings = new System.Collections.Generic.List<String>();
        strings.Add(inItemInvIndexesOn.Count.ToString());
        strings.Add(inItemInvIndexesOff.Count.ToString());
        for(var i = 0; i<inItemInvIndexesOn.Count; ++i)
        {
            strings.Add(inItemInvIndexesOn[i].ToString());
        }
        for (var i = 0; i < inItemInvIndexesOff.Count; ++i)
        {
            strings.Add(inItemInvIndexesOff[i].ToString());
        }
        NetworkManager.MakeRequest("iu", strings.ToArray(), true, false, true);
    }

    public static void BuyItem(string inShopDefID, string inDefID, int inColorIndex)
    {
        // The color index is sent as a decimal string after the shop and item def ids; the reply
        // is parsed by HandleClothingBuy.
        NetworkManager.MakeRequest("ib", new string[] { inShopDefID, inDefID, inColorIndex.ToString() }, true, false, true);
    }

    public static void RecycleItem(int invIndex)
    {
        NetworkManager.MakeRequest("ir", new string[] { invIndex.ToString() }, true, false, true);
    }

    public override void HandleMessage(string[] inData)
    {
        // Codes not in the switch are ignored.
        switch (inData[0])
        {
            case "ii":
                HandleInventory(inData);
                break;
            case "ib":
                HandleClothingBuy(inData);
                break;
            case "ir":
                HandleClothingRecycle(inData);
                break;
            case "iu":
                HandleClothingUse(inData);
                break;
            case "ilu":
                HandleItemsInUseList(inData);
                break;
            case "ilc":
                HandleItemsChangedList(inData);
                break;
        }
    }

    private void HandleInventory(string[] inData)
    {
        // The item count sits at index 2 and items start at index 3. Passing true makes each
        // record eight fields long, including two equipped-flag fields, and sorts the result by
        // inventory index.
        int currIndex = 2;
        int numItems = int.Parse(inData[currIndex++]);
        // Replaces the local user's whole accessory list rather than merging into it.
        UserInfo.Me.User.avatarAccessories = CreateItemsFromData(inData, numItems, currIndex, true);
        MessageDispatcher.SendMessage("Network.ii");
    }

    private void HandleItemsInUseList(string[] inData)
    {
        if (NetworkManager.instance.debugVerbose)
            Dbg.Log("Handle Items In Use List");

        // The layout from index 2 is an avatar count, then for each avatar its id, its avatar
        // name, an item count and six fields per item.
        int currIndex = 2;

        int avCount = Int32.Parse(inData[currIndex++]);

        for (int k = 0; k < avCount; k++)
        {
            int avId = Int32.Parse(inData[currIndex++]);
            string avatarName = inData[currIndex++];
            
            if (NetworkManager.instance.debugVerbose)
                Dbg.Log(" - avatar: " + avatarName + "." + avId);

            int numItems = Int32.Parse(inData[currIndex++]);
            
            if (NetworkManager.instance.debugVerbose)
                Dbg.Log("    - numItems: " + numItems);

            var avInfo = AvatarInfo.GetByUserNameAndId(avatarName, avId);
            if (avInfo != null)
            {
                // For the local user, only equipped state changes: existing accessories are looked
                // up by inventory index and marked on, and no accessory objects are created. Other
                // users get a fresh accessory list built from the six-field records.
                if (avInfo.userInfo != null && avInfo.userInfo == UserInfo.Me.User)
                {
                    // i walks the second field of each six-field record, which holds the inventory
                    // index; with 3 items it reads currIndex+1, +7 and +13. Items not found in the
                    // inventory are skipped silently.
                    for (int i = 1; i < numItems * 6; i += 6)
                    {
                        var invIndex = Int32.Parse(inData[currIndex + i]);
                        var theClothing = avInfo.userInfo.GetAvatarAccessoryByInvIndex(invIndex);
                        if (theClothing != null)
                            theClothing.SetEquipped(avInfo.invIndex, avInfo.currEnviroType, true);
                    }
                    // After the flags change, the current avatar is serialized to Base64 and
                    // stored under "last-avatar".
                    LocalSaveManager.SetString("last-avatar", UserInfo.Me.User.CurrentAvInfo.ToBase64String(), false, true);
                }
                else
                    avInfo.userInfo.avatarAccessories = CreateItemsFromData(inData, numItems, currIndex, false);
                MessageDispatcher.SendDictionaryMessage("Network.ilu", new object[] { "avInfo", avInfo });
            }
            else
            {
                // The whole message is queued, and OnAvatarCreate replays it once the avatar
                // exists.
                _ilQueue[avId] = inData;
            }
            // The cursor moves past this avatar's items whether they were applied, rebuilt or
            // queued, which keeps the next avatar aligned. This relies on each item being exactly
            // six fields.
            currIndex += numItems * 6;
        }
    }

    private void HandleItemsChangedList(string[] inData)
    {
        int currIndex = 2;

        // The id read here is passed as the avatar id to the lookup.
        int userId = Int32.Parse(inData[currIndex++]);
        string avatarName = inData[currIndex++];

        var avInfo = AvatarInfo.GetByUserNameAndId(avatarName, userId);
        // When the avatar is unknown, the message is dropped without queueing, and the on/off
        // counts are never read.
        if (avInfo != null)
        {
            int numOn = Int32.Parse(inData[currIndex++]);
            int numOff = Int32.Parse(inData[currIndex++]);
            var itemsOn = new List<int>();
            var itemsOff = new List<int>();

            for (int i = 0; i < numOn; i++)
            {
                itemsOn.Add(Int32.Parse(inData[currIndex++]));
            }
            for (int i = 0; i < numOff; i++)
            {
                itemsOff.Add(Int32.Parse(inData[currIndex++]));
            }
            // All ids are parsed before any flag changes, so a malformed field throws before any
            // state is touched. Ids that cannot be found are logged as errors and skipped, and the
            // rest still apply.
            for (var i = 0; i < itemsOn.Count; i++)
            {
                var item = avInfo.userInfo.GetAvatarAccessoryByInvIndex(itemsOn[i]);
                if (item != null)
                {
                    item.SetEquipped(avInfo.invIndex, avInfo.currEnviroType, true);
                }
                else
                {
                    Dbg.LogError("*** item turning on CANT FIND invId=" + itemsOn[i]);
                }
            }
            for (var i = 0; i < itemsOff.Count; i++)
            {
                var item = avInfo.userInfo.GetAvatarAccessoryByInvIndex(itemsOff[i]);
                if (item != null)
                {
                    item.SetEquipped(avInfo.invIndex, avInfo.currEnviroType, false);
                }
                else
                {
                    Dbg.LogError("*** item turning off CANT FIND invId=" + itemsOff[i]);
                }
            }
            // The local save happens only when the changed avatar is the local user's current one,
            // compared by reference.
            if (avInfo == UserInfo.Me.User.CurrentAvInfo)
            {
                LocalSaveManager.SetString("last-avatar", UserInfo.Me.User.CurrentAvInfo.ToBase64String(), false, true);
            }
            MessageDispatcher.SendDictionaryMessage("Network.ilc", new object[] { "avInfo", avInfo });
        }
    }

    private void HandleClothingBuy(string[] inData)
    {
        // Buy success or not
        bool buySuccess = inData[2] == "1";

        // On success, index 3 is the new currency balance, index 4 its type and index 5 the new
        // item's inventory id. The purchase result is dispatched before the currency update. On
        // failure, only success=false is sent and the other fields are not read.
        if (buySuccess)
        {
            MessageDispatcher.SendMessage(DictionaryMessage.Create(
                "Network.ib", new object[]
                {
					"success", buySuccess,
                    "invId", Int32.Parse(inData[5])
                }));

            MessageDispatcher.SendMessage(DictionaryMessage.Create(
                "Network.cu", new object[]
                {
					"currencyBalance", Int32.Parse(inData[3]),
                    "currencyType", Int32.Parse(inData[4])
                }));
        }
        else
        {
            MessageDispatcher.SendMessage(DictionaryMessage.Create(
                "Network.ib", new object[]
                {
					"success", buySuccess
                }));
        }
    }

    private void HandleClothingRecycle(string[] inData)
    {
        // The recycle result goes out first. On success, index 3 is read as the new gem balance
        // and posted as a Gems currency update.
        bool recycleSuccess = inData[2] == "1";

        MessageDispatcher.SendMessage(DictionaryMessage.Create(
            "Network.ir", new object[]
            {
				"success", recycleSuccess
            }));

        if (recycleSuccess)
        {
            int newGemCount = Int32.Parse(inData[3]);

            MessageDispatcher.SendMessage(DictionaryMessage.Create(
                "Network.cu", new object[]
                {
					"currencyBalance", newGemCount,
					"currencyType", CurrencyType.Gems
                }));

            MessageDispatcher.SendMessage(DictionaryMessage.Create(
                "Network.cu", new object[]
                {
					"currencyBalance", newGemCount,
                    "currencyType", CurrencyType.Gems
                }));
        }
    }

    private void HandleClothingUse(string[] inData)
    {
        MessageDispatcher.SendMessage(DictionaryMessage.Create(
            "Network.iu", new object[]
            {
				"success", (inData[2] == "1")
            }));
    }

    /// <summary>
    /// Reads inNumItems consecutive records starting at inOffset. Each record is an item def id, an
    /// inventory index and four color def ids, followed by two equipped-flag fields only when
    /// inIsMine is true. Records are therefore eight fields for the local user and six otherwise,
    /// and other users' flags stay at uint.MaxValue.
    /// </summary>
    private List<AvatarAccessoryInfo> CreateItemsFromData(string[] inData, int inNumItems, int inOffset, bool inIsMine)
    {
        if (NetworkManager.instance.debugVerbose)
            Dbg.Log("CreateItemsFromData =======================================================");

        int currIndex = inOffset;
        var retVal = new List<AvatarAccessoryInfo>();
        for (int i = 0; i < inNumItems; i++)
        {
            string itemDefId = inData[currIndex++];
            int itemInvIndex = int.Parse(inData[currIndex++]);
            string itemColor1DefID = inData[currIndex++];
            string itemColor2DefID = inData[currIndex++];
            string itemColor3DefID = inData[currIndex++];
            string itemColor4DefID = inData[currIndex++];
            uint itemEquippedFlag1 = uint.MaxValue;
            uint itemEquippedFlag2 = uint.MaxValue;
            if (inIsMine)
            {
                // The flags are parsed as signed ints and then cast, so "-1" becomes 4294967295
                // (uint.MaxValue). Values above Int32.MaxValue fail to parse.
                itemEquippedFlag1 = (UInt32)Int32.Parse(inData[currIndex++]);
                itemEquippedFlag2 = (UInt32)Int32.Parse(inData[currIndex++]);
            }

            // A def id with no chart entry drops that item, but its fields were already consumed,
            // so later records stay aligned.
            var def = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(itemDefId, true);
            if(def != null)
            {
                if (NetworkManager.instance.debugVerbose)
                    Dbg.Log(" - Accessory: " + def.defName + ", invId=" + itemInvIndex);
                var info = new AvatarAccessoryInfo();
                info.def = def;
                info.invIndex = itemInvIndex;
                info.color1DefID = itemColor1DefID;
                info.color2DefID = itemColor2DefID;
                info.color3DefID = itemColor3DefID;
                info.color4DefID = itemColor4DefID;
                info.SetEquippedFlags(itemEquippedFlag1, itemEquippedFlag2);
                retVal.Add(info);
            }
        }
        // we have to sort the avatar accessories to guarantee the order of layers is consistent between clients
        // they come from the server sorted, but since the inventory can also grow from recycling & buying it needs
        // to be sorted if inventory is returned from the server.
        if (inIsMine)
            retVal.Sort(SortAvatarAccessories);
        if (NetworkManager.instance.debugVerbose)
            Dbg.Log("===========================================================================");
        return retVal;
    }
}
