/*
 * Sends gift, coupon-code and daily-gift requests, and keeps UserInfo.Me.gifts and the owner's
 * inventory in step with the server's gift replies. List and push replies build GiftInfo records
 * with a shared cursor and store them by id. For gifts that carry an inventory id, they call
 * Redeem, which adds a matching item to the local inventory unless one with that inventory index
 * is already there. Redeem replies redeem a stored gift and then remove it, while spin and
 * daily-gift replies are forwarded as "Network." messages.
 */
using System.Collections.Generic;

/// <summary>
/// This class holds all static methods to interact with xt's gift subsystem.
/// </summary>
public class GiftHandler : XtHandlerBase {
	public static void RedeemGift( int inGiftId, bool inAccept )
    {
	    // The accept choice is sent as "1" or "0" after the gift id.
	    NetworkManager.MakeRequest("gr",  new string[] {inGiftId.ToString(), inAccept ? "1" : "0" }, true, false, true);
    }

//-------------------

	/// <summary>
	/// run a coupon code on the server
	/// </summary>
	/// <param name="inCode">In actual code.</param>
	public static void RequestCodeRedemption(string inCode)
    {
		Dbg.LogError("Making request");
		NetworkManager.MakeRequest("gc", new string[] { inCode }, true, false, true);
    }

    public static void RedeemDailyGift()
    {
        // Sends an empty argument array, and HandleDailyGift parses the reply.
        NetworkManager.MakeRequest("gd", new string[0], true, false, true);
    }

    public override void HandleMessage(string[] inData)
	{
		// Unknown codes are ignored.
		switch(inData[0])
		{
			case "gl":
				HandleList(inData);
				break;

			case "gp":
				HandlePush(inData);
				break;

			case "gr":
				HandleRedeem( inData );
				break;
			
			case "gc":
				HandleCodeRedemption( inData );
				break;

            case "gs":
                HandleDailySpin( inData );
                break;

            case "gd":
                HandleDailyGift( inData );
                break;
		}
	}

    private static void HandleList(string[] inData)
    {
        // A list reply replaces all stored gifts, so the collection is cleared before it is
        // refilled.
        UserInfo.Me.gifts.Clear();
        int cur = 2;

        int numItems = int.Parse(inData[cur++]);
        for (int i = 0; i < numItems; ++i)
        {
            // GiftInfo.Create reads one gift and moves cur past it through the ref argument, so
            // gifts must be read in order.
            GiftInfo newItem = GiftInfo.Create(inData, ref cur);
            UserInfo.Me.gifts.Add(newItem.id, newItem);
            // A gift with a non-negative inventory id is put into the inventory right away, and
            // any other gift is only stored.
            if (newItem.itemInvId >= 0)
                Redeem(newItem, false);
        }

        MessageDispatcher.SendMessage("Nework.gl");
    }

	private static void HandlePush(string[] inData)
	{
		int cur = 2;
		
		int numItems = int.Parse(inData[cur++]);

        // Push messages are dispatched only while a level other than the login menu is loaded, but
        // the gifts are stored and redeemed either way.
        bool urgent = SingletonManagerBase<LevelManager>.instance.currentLevelDef != null && SingletonManagerBase<LevelManager>.instance.currentLevelDef.levelType != ELevelType.MENU_LOGIN;

		for (int i = 0; i < numItems; ++i)
        {
            GiftInfo newItem = GiftInfo.Create(inData, ref cur);
            // Unlike HandleList, a push adds to the existing gifts without clearing them.
            UserInfo.Me.gifts.Add(newItem.id, newItem);

			if(newItem.itemInvId >= 0)
				Redeem(newItem, true);

            if (urgent)
                MessageDispatcher.SendMessage("Nework.gp", newItem);
		}
	}
	
	private void HandleRedeem( string[] inData )
	{
		int cur = 2;
		int id  = int.Parse( inData[ cur++ ] );

        GiftInfo inGift = null;
		// An id that is not among the stored gifts is ignored.
		if (UserInfo.Me.gifts.TryGetValue(id, out inGift))
        {
            Redeem(inGift, false);
			UserInfo.Me.gifts.Remove(id);
        }
	}

    /// <summary>
    /// Builds a local inventory entry for the gift's type only when none with the same inventory
    /// index exists. This keeps a gift that arrives in both a list and a redeem reply from being
    /// added twice.
    /// </summary>
    private static void Redeem(GiftInfo inGift, bool inIsPush)
    {
        InventoryItemInfo item = null;
        switch (inGift.itemInvType)
        {
            case InventoryType.AvatarAccessory:
                {
                    if (UserInfo.Me.User.GetAvatarAccessoryByInvIndex(inGift.itemInvId) == null)
                    {
                        ClothingGiftInfo cInfo = inGift as ClothingGiftInfo;
                        // A gifted accessory costs 0 and takes its four colors from the
                        // ClothingGiftInfo.
                        item = new AvatarAccessoryInfo()
                        {
                            cost = 0,
                            color1DefID = cInfo.color1DefId,
                            color2DefID = cInfo.color2DefId,
                            color3DefID = cInfo.color3DefId,
                            color4DefID = cInfo.color4DefId
                        };
                        UserInfo.Me.User.avatarAccessories.Add((AvatarAccessoryInfo)item);
                    }
                }
                break;
            case InventoryType.DenAccessory:
                {
                    if (UserInfo.Me.User.GetDenAccessoryByInvIndex(inGift.itemInvId) == null)
                    {
                        DenItemGiftInfo dInfo = inGift as DenItemGiftInfo;
                        item = new DenAccessoryInfo()
                        {
                            cost = 0,
                            color1DefID = dInfo.color1DefId,
                            color2DefID = dInfo.color2DefId,
                            color3DefID = dInfo.color3DefId,
                            color4DefID = dInfo.color4DefId
                        };
                        UserInfo.Me.User.denAccessories.Add((DenAccessoryInfo)item);
                    }
                }
                break;
            case InventoryType.DenRoom:
                {
                    if (UserInfo.Me.User.denRooms.Find((DenRoomItemInfo dr) => { return dr.invIndex == inGift.itemInvId; }) == null)
                    {
                        item = new DenRoomItemInfo();
                        // The room's def id is also added to the unlocked den rooms.
                        UserInfo.Me.UnlockedDenRoomDefIds.Add(inGift.itemDefId);
                        UserInfo.Me.User.denRooms.Add((DenRoomItemInfo)item);
                    }
                }
                break;
            case InventoryType.Avatar:
                {
                    if (UserInfo.Me.User.Avatars.Find((AvatarInfo a) => { return a.invIndex == inGift.itemInvId; }) == null)
                    {
                        AvatarDef def = inGift.itemDef as AvatarDef;
                        // The avatar takes its default look from the def and its name from
                        // redemptionNameDefId, and on a push it is also handed to UI_Popup_Gift.
                        AvatarInfo ai = AvatarInfo.Create(UserInfo.Me.User, inGift.itemInvId, inGift.itemInvId - 1);
                        ai.DefaultLook(def);
                        ai.avName = def.redemptionNameDefId;
                        item = ai;
                        UserInfo.Me.UnlockedAvatarDefIds.Add(def.defID);
                        
                        if (inIsPush)
                            UI_Popup_Gift.avInfo = ai;
                    }
                }
                break;
            case InventoryType.EBook:
                {
                    // An EBook is added by def id only and creates no item, so the block below
                    // skips it.
                    if (!UserInfo.Me.HasEBook(inGift.itemDefId))
						UserInfo.Me.AddEBook( inGift.itemDefId );
                }
                break;
        }

        // invIndex and def are set after the switch for whichever item was created. The item has
        // already been added to its list, and because the list holds the same object, the list
        // entry gets these values too.
        if (item != null)
        {
            item.invIndex = inGift.itemInvId;
            item.def = inGift.itemDef;
        }
    }
	
	private void HandleCodeRedemption( string[] inData )
	{
		int cur = 2;
		// The reply is only logged, and nothing is dispatched or stored.
		bool success = inData[ cur++ ] == "1";

		if ( success )
        {
			Dbg.Log("Redemption success! Items should arrive shortly");
        }
		else
        {
			Dbg.Log("Failed to redeem with given code");
        }
	}

    private void HandleDailySpin( string[] inData )
    {
        int cur = 2;

        bool success = inData[cur++] == "1";

        // Stays null when the spin fails, so listeners get success false with a null spinResult.
        SpinResult result = null;

        if (success)
        {
            result = new SpinResult();
            result.prizeChestDefId = inData[cur++];
            result.chestType = (EChestType) int.Parse(inData[cur++]);

            // An accessory chest carries a count followed by that many gift ids, so 2, 15, 16
            // gives giftIds [15, 16]. Any other chest type carries a gem amount instead.
            if (result.chestType == EChestType.AVATAR_ACCESSORY ||
                result.chestType == EChestType.DEN_ACCESSORY)
            {
                int numGifts = int.Parse(inData[cur++]);
                result.giftIds = new int[numGifts];
                for (int i = 0; i < numGifts; ++i)
                {
                    result.giftIds[i] = int.Parse(inData[cur++]);
                }
            }
            else
            {
                result.gems = int.Parse(inData[cur++]);
            }
        }

        MessageDispatcher.SendDictionaryMessage("Network.gs", 
            "success", success,
            "spinResult", result);
    }

    private void HandleDailyGift(string[] inData)
    {
        int cur = 2;

        bool success = inData[cur++] == "1";
        if (success)
        {
            // A successful reply carries the gift id, dispatched as "id", while a failed one sends
            // only the flag.
            int giftID = int.Parse(inData[cur++]);
            MessageDispatcher.SendDictionaryMessage("Network.gd",
                "success", true,
                "id", giftID);
        }
        else
        {
            MessageDispatcher.SendDictionaryMessage("Network.gd",
                "success", false);
        }
    }
}
