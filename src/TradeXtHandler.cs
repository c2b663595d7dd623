/*
 * Builds and sends player-to-player trade requests and parses the server's trade replies. The
 * static methods flatten their arguments into string arrays and send them through
 * NetworkManager.MakeRequest under the "tl", "tb", "ti" and "ts" commands. Replies arrive through
 * HandleMessage, which routes "tl" and "ti" by their first field. A "tl" reply fills a UserInfo's
 * trade item list. A "ti" reply carries a TradeResponse code in field 2, which decides whether an
 * incoming offer window opens, the local inventory is updated after a completed trade, or a
 * localized error popup is queued, before "Network.tr" is broadcast with the decoded response.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

#region Enums

/// <summary>
/// Instances receive messages through the XtHandlerBase entry points, while every outgoing request
/// method is static and needs no instance.
/// </summary>
public class TradeXtHandler : XtHandlerBase
{
    /// <summary>
    /// The values match the integer code in field 2 of a "ti" reply, and HandleResponse casts that
    /// field straight to this enum, so renumbering or reordering members changes how replies are
    /// read.
    /// </summary>
    public enum TradeResponse
    {
        Request = 0,
        Success = 1,
        Rejected = 2,
        NotAvailable = 3,
        Busy = 4,
        InventoryFull = 5,
        Canceled = 6
    }

    /// <summary>
    /// Integer codes written as the first field of an outgoing "ti" request; the accept, reject and
    /// busy senders below write the literal "1", which equals TradeResponse here.
    /// </summary>
    public static class TradeType
    {
        public const int WithPlayer = 0;
        public const int TradeResponse = 1;
        public const int Cancel = 2;
    }

    #endregion

    #region Public Static Functions

    /// <summary>
    /// The server's answer comes back as a "tl" message, which is read by HandleList.
    /// </summary>
    public static void RequestTradeList(string inUserName)
    {
        NetworkManager.MakeRequest("tl", new[] { inUserName }, true, false);
    }

    public static void SetBusy(bool inBusy)
    {
        // The busy flag travels as "1" or "0".
        NetworkManager.MakeRequest("tb", new[] { (inBusy ? "1" : "0") }, true, false);
    }

    /// <summary>
    /// Field order is: the WithPlayer code, the target user name, "0" for a clothing item or "1"
    /// for a den item, the wanted index, three counts, then the offered indices. The den list is
    /// taken to include the audio items, so the den count sent is its size minus inNumAudioItems; 2
    /// clothing indices, 5 den indices and 2 audio items send counts 2, 3, 2 followed by all 7
    /// indices.
    /// </summary>
    public static void RequestTrade(string inUserName, int inWantItemIndex, bool inIsClothingItem,
        List<int> inClothingTradeItemIndices,
        List<int> inDenTradeItemIndices,
        int inNumAudioItems)
    {
        int numClothingItems = inClothingTradeItemIndices.Count;
        int numDenItems = inDenTradeItemIndices.Count - inNumAudioItems;
        List<string> dataArray = new List<string>();
        dataArray.Add(((int)TradeType.WithPlayer).ToString());
        dataArray.Add(inUserName);
        // The same "0"-means-clothing mapping is read back in HandleResponse's Request case.
        dataArray.Add(inIsClothingItem ? "0" : "1");
        dataArray.Add(inWantItemIndex.ToString());

        dataArray.Add(numClothingItems.ToString());
        dataArray.Add(numDenItems.ToString());
        dataArray.Add(inNumAudioItems.ToString());

        for (int i = 0; i < inClothingTradeItemIndices.Count; i++)
        {
            dataArray.Add(inClothingTradeItemIndices[i].ToString());
        }

        // Every den index is sent, audio ones included, after all clothing indices.
        for (int i = 0; i < inDenTradeItemIndices.Count; i++)
        {
            dataArray.Add(inDenTradeItemIndices[i].ToString());
        }

        NetworkManager.MakeRequest("ti", dataArray.ToArray(), true, false);
    }

    /// <summary>
    /// Sends a removal count, then a type code and inventory index pair for each removed item, and
    /// then the same layout for the added items. One removal and two additions give 1 + 2 + 1 + 4 =
    /// 8 fields, with removals always ahead of additions.
    /// </summary>
    public static void RequestSetTrade(List<TradeItem> inItemsToAdd, List<TradeItem> inItemsToRemove)
    {
        List<string> dataArray = new List<string>();

        dataArray.Add(inItemsToRemove.Count.ToString());
        for (int i = 0; i < inItemsToRemove.Count; i++)
        {
            dataArray.Add(((int)inItemsToRemove[i].type).ToString());
            dataArray.Add(inItemsToRemove[i].invIndex.ToString());
        }

        dataArray.Add(inItemsToAdd.Count.ToString());
        for (int i = 0; i < inItemsToAdd.Count; i++)
        {
            dataArray.Add(((int)inItemsToAdd[i].type).ToString());
            dataArray.Add(inItemsToAdd[i].invIndex.ToString());
        }

        NetworkManager.MakeRequest("ts", dataArray.ToArray(), true, false);
    }

    /// <summary>
    /// Field 0 "1" equals TradeType.TradeResponse and field 1 is the answer code; this method sends
    /// "2", while AcceptTrade and RejectTrade send "1" and "0".
    /// </summary>
    public static void SendBusyResponse()
    {
        NetworkManager.MakeRequest("ti", new[] { "1", "2" }, true, false);
    }

    public static void AcceptTrade()
    {
        NetworkManager.MakeRequest("ti", new[] { "1", "1" }, true, false);
    }

    public static void RejectTrade()
    {
        NetworkManager.MakeRequest("ti", new[] { "1", "0" }, true, false);
    }

    public static void CancelTradeRequest()
    {
        // Only the Cancel code is sent, with no user name or items.
        NetworkManager.MakeRequest("ti", new[] { ((int)TradeType.Cancel).ToString() }, true, false);
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Commands other than "tl" and "ti" are ignored; neither handler reads field 1, and both start
    /// reading the payload at field 2.
    /// </summary>
    public override void HandleMessage(string[] inData)
    {
        switch (inData[0])
        {
            case "tl":
                HandleList(inData);
                break;
            case "ti":
                HandleResponse(inData);
                break;
        }
    }

    /// <summary>
    /// The user name is at field 2 and the clothing and den counts follow; each item then takes six
    /// fields, clothing first, with the third parsed as an int. Counts of 1 and 2 need 5 + 18 = 23
    /// fields, and fewer throws when indexed.
    /// </summary>
    private void HandleList(string[] inData)
    {
        int readIndex = 2;
        string userName = inData[readIndex++];

        if (NetworkManager.instance.debugVerbose)
        {
            Dbg.Log("Handle Trade List: " + userName);
        }

        List<TradeItem> tradeItems = new List<TradeItem>();

        int numClothingItems = int.Parse(inData[readIndex++]);
        int numDenItems = int.Parse(inData[readIndex++]);

        if (NetworkManager.instance.debugVerbose)
        {
            Dbg.Log("Num Clothing Items: " + numClothingItems + "Num Den Items: " + numDenItems);
        }

        for (int i = 0; i < numClothingItems; i++)
        {
            tradeItems.Add(new TradeItem(TradeItemType.AvatarAccessory,
                    inData[readIndex++],
                    int.Parse(inData[readIndex++]),
                    inData[readIndex++],
                    inData[readIndex++],
                    inData[readIndex++],
                    inData[readIndex++]));
        }

        for (int i = 0; i < numDenItems; i++)
        {
            tradeItems.Add(new TradeItem(TradeItemType.DenAccessory,
                    inData[readIndex++],
                    int.Parse(inData[readIndex++]),
                    inData[readIndex++],
                    inData[readIndex++],
                    inData[readIndex++],
                    inData[readIndex++]));
        }

        // Parsing finishes before the lookup, so a malformed message throws before any user
        // changes; if no user has this name, the parsed list is discarded and nothing is sent.
        UserInfo user = UserInfo.GetByUserName(userName);

        if (user != null)
        {
            user.tradeItems = tradeItems;
            MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.tl", "userInfo", user));
        }
    }

    /// <summary>
    /// A code outside the enum matches no case, leaves errorMessage null, and only the final
    /// "Network.tr" broadcast runs.
    /// </summary>
    private void HandleResponse(string[] inData)
    {
        TradeResponse response = (TradeResponse)int.Parse(inData[2]);

        if (NetworkManager.instance.debugVerbose)
        {
            Dbg.Log("Handle Trade Response: " + response);
        }
        string errorMessage = null;

        switch (response)
        {
            case TradeResponse.Request:
                {
                    // The sender's name and UserNameStatus are at fields 3 and 4, then the wanted
                    // item's type flag ("0" clothing, anything else den) and its index, then the
                    // two counts. Each offered item takes five fields: a def id and four color def
                    // ids.
                    int readIndex = 3;
                    string userName = inData[readIndex++];
                    UserNameStatus userNameStatus = (UserNameStatus)int.Parse(inData[readIndex++]);


                    TradeItemType itemTypeWanted = (inData[readIndex++] == "0" ? TradeItemType.AvatarAccessory : TradeItemType.DenAccessory);
                    int itemIndexWanted = int.Parse(inData[readIndex++]);

                    // The wanted item is one of the local player's own items, so its def and
                    // colors come from the local inventory; if the index is not found, the item
                    // keeps only its type and index.
                    TradeItem itemWanted = new TradeItem();
                    itemWanted.type = itemTypeWanted;
                    itemWanted.invIndex = itemIndexWanted;

                    // Load item's info into trade item
                    if (itemWanted.type == TradeItemType.AvatarAccessory)
                    {
                        AvatarAccessoryInfo info = UserInfo.Me.User.GetAvatarAccessoryByInvIndex(itemWanted.invIndex);
                        if (info != null)
                        {
                            itemWanted.defId = info.def.defID;
                            itemWanted.color1DefID = info.color1DefID;
                            itemWanted.color2DefID = info.color2DefID;
                            itemWanted.color3DefID = info.color3DefID;
                            itemWanted.color4DefID = info.color4DefID;
                        }
                    }
                    else if (itemWanted.type == TradeItemType.DenAccessory)
                    {
                        DenAccessoryInfo info = UserInfo.Me.User.GetDenAccessoryByInvIndex(itemWanted.invIndex);
                        if (info != null)
                        {
                            itemWanted.defId = info.def.defID;
                            itemWanted.color1DefID = info.color1DefID;
                            itemWanted.color2DefID = info.color2DefID;
                            itemWanted.color3DefID = info.color3DefID;
                            itemWanted.color4DefID = info.color4DefID;
                        }
                    }

                    List<TradeItem> itemsOffered = new List<TradeItem>();

                    // Offered items get no inventory index, only their def and color ids.
                    int numClothingItems = int.Parse(inData[readIndex++]);
                    int numDenItems = int.Parse(inData[readIndex++]);

                    for (int i = 0; i < numClothingItems; i++)
                    {
                        TradeItem tradeItem = new TradeItem();

                        tradeItem.type = TradeItemType.AvatarAccessory;
                        tradeItem.defId = inData[readIndex++];
                        tradeItem.color1DefID = inData[readIndex++];
                        tradeItem.color2DefID = inData[readIndex++];
                        tradeItem.color3DefID = inData[readIndex++];
                        tradeItem.color4DefID = inData[readIndex++];

                        itemsOffered.Add(tradeItem);
                    }

                    for (int i = 0; i < numDenItems; i++)
                    {
                        TradeItem tradeItem = new TradeItem();

                        tradeItem.type = TradeItemType.DenAccessory;
                        tradeItem.defId = inData[readIndex++];
                        tradeItem.color1DefID = inData[readIndex++];
                        tradeItem.color2DefID = inData[readIndex++];
                        tradeItem.color3DefID = inData[readIndex++];
                        tradeItem.color4DefID = inData[readIndex++];

                        itemsOffered.Add(tradeItem);
                    }

                    UI_Window_Trade_Requested.Open(userName, userNameStatus, itemWanted, itemsOffered);
                }
                break;

            case TradeResponse.Success:
                {
                    // Received items take seven fields each (type code, index, def id, four
                    // colors) after their count, and removed items take two fields (type code,
                    // index) after a second count. Items are added to the inventory before the
                    // success window opens, and removals run after it.
                    int readIndex = 3;

                    int numItemsToAdd = int.Parse(inData[readIndex++]);
                    List<TradeItem> receivedItems = new List<TradeItem>();
                    for (int i = 0; i < numItemsToAdd; i++)
                    {
                        TradeItem tradeItem = new TradeItem();

                        tradeItem.type = (TradeItemType)int.Parse(inData[readIndex++]);
                        tradeItem.invIndex = int.Parse(inData[readIndex++]);
                        tradeItem.defId = inData[readIndex++];
                        tradeItem.color1DefID = inData[readIndex++];
                        tradeItem.color2DefID = inData[readIndex++];
                        tradeItem.color3DefID = inData[readIndex++];
                        tradeItem.color4DefID = inData[readIndex++];

                        // Type codes other than the two accessory types stay in receivedItems but
                        // are added to no inventory.
                        switch (tradeItem.type)
                        {
                            case TradeItemType.AvatarAccessory:
                                AvatarAccessoryInfo info = new AvatarAccessoryInfo();
                                info.def = AvatarAccessoryChartData.GetDefWithDefID(tradeItem.defId);
                                info.invIndex = tradeItem.invIndex;
                                info.color1DefID = tradeItem.color1DefID;
                                info.color2DefID = tradeItem.color2DefID;
                                info.color3DefID = tradeItem.color3DefID;
                                info.color4DefID = tradeItem.color4DefID;
                                UserInfo.Me.User.avatarAccessories.Add(info);
                                break;
                            case TradeItemType.DenAccessory:
                                DenAccessoryInfo info2 = new DenAccessoryInfo();
                                info2.def = DenAccessoryChartData.GetDefWithDefID(tradeItem.defId);
                                info2.invIndex = tradeItem.invIndex;
                                info2.color1DefID = tradeItem.color1DefID;
                                info2.color2DefID = tradeItem.color2DefID;
                                info2.color3DefID = tradeItem.color3DefID;
                                info2.color4DefID = tradeItem.color4DefID;
                                UserInfo.Me.User.denAccessories.Add(info2);
                                break;
                        }

                        receivedItems.Add(tradeItem);
                    }
                    UI_Window_Trade_Success.Open(receivedItems);

                    // remove the items we traded away
                    int numItemsToRemove = int.Parse(inData[readIndex++]);
                    Dbg.Log("NumItemsToRemove: " + numItemsToRemove);
                    for (int i = 0; i < numItemsToRemove; i++)
                    {

                        TradeItemType type = (TradeItemType)int.Parse(inData[readIndex++]);
                        int invIndex = int.Parse(inData[readIndex++]);

                        Dbg.Log(" - " + type + ": " + invIndex);

                        switch (type)
                        {
                            case TradeItemType.AvatarAccessory:
                                // Only clothing removals make the current avatar reload its
                                // accessories from the info list.
                                UserInfo.Me.User.RemoveAvatarAccessoryByIndex(invIndex);
                                UserInfo.Me.User.CurrentAvatar.UpdateAccessoriesFromInfo();
                                break;
                            case TradeItemType.DenAccessory:
                                UserInfo.Me.User.RemoveDenAccessoryByIndex(invIndex);
                                break;
                        }
                        // Every removed index is also passed to RemoveTradeItem, whatever its
                        // type.
                        UserInfo.Me.User.RemoveTradeItem(invIndex);
                    }

                }
                break;

            case TradeResponse.Rejected:
                // Each failure code only picks a localization key; the popup is built after the
                // switch.
                errorMessage = "3124";
                break;

            case TradeResponse.NotAvailable:
                errorMessage = "3125";
                break;

            case TradeResponse.Busy:
                errorMessage = "3122";
                break;

            case TradeResponse.InventoryFull:
                errorMessage = "3121";
                break;

            case TradeResponse.Canceled:
                errorMessage = "3123";
                break;
        }

        // Every failure reply is expected to carry the other user's name at field 3 and
        // UserNameStatus at field 4, and that display name is the single format argument for the
        // chosen string.
        if (errorMessage != null)
        {
            string userName = inData[3];
            UserNameStatus userNameStatus = (UserNameStatus)int.Parse(inData[4]);

            WindowManager.QueuePopupOK(
                    String.Format(LocalizationChartData.GetString(errorMessage), SharedUtils.GetDisplayUserName(userName, userNameStatus)),
                    LocalizationChartData.GetString("3126"));
        }

        // This is broadcast for every decoded response, Request and Success included, after any
        // window has opened or popup has been queued.
        MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.tr", "response", response));
    }

    #endregion
}
