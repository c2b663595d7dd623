/*
 * Handles the server's moderation, currency, server-version and inventory-limit messages for the
 * local user, and sends player reports. Incoming messages are held while no level is loaded or the
 * login menu is shown, so their effects apply once another level is active. Discipline replies
 * change chat, trade and login state on UserInfo.Me and queue popups. A ban or suspension also
 * keeps its details in the static DisciplineInfo and disconnects, and the popup's button later
 * calls Kick to reset to a splash screen. Currency updates overwrite the stored balance and
 * dispatch the change.
 */
using System;

/// <summary>
/// This class holds all static methods to interact with xt's "Facilitator" subsystem.
/// </summary>
public class FacilitatorXtHandler : XtHandlerBase 
{
    /// <summary>
    /// True when the base class already queues, when no level def is set, or when the current level
    /// is the login menu. The null check comes first, so levelType is never read from a missing
    /// def.
    /// </summary>
    public override bool QueueIncomingMessages { get { return base.QueueIncomingMessages || SingletonManagerBase<LevelManager>.instance.currentLevelDef == null || SingletonManagerBase<LevelManager>.instance.currentLevelDef.levelType == ELevelType.MENU_LOGIN; } }

//-------------------
    public static DisciplineObject DisciplineInfo { get; private set; }

    /// <summary>
    /// Values are explicit integers, and HandleDisciplined assigns only Ban and Suspension.
    /// </summary>
    public enum DisciplineAction
    {
        Kick = 0,
        Suspension = 1,
        Ban = 2,
        Warning = 3,
    }

    /// <summary>
    /// Filled in by the "fb" case of HandleDisciplined, which sets only action and duration.
    /// </summary>
    public class DisciplineObject
    {
        public DisciplineAction action;
        public int duration;
        public string msgDefID;
    }

    /// <summary>
    /// Strings matched against the inventory type field in HandleInventorySizeIncrease.
    /// </summary>
    public static class InventoryType
    {
        public const string Avatar = "avatar";
        public const string Clothing = "clothing";
        public const string Den = "den";
        public const string DenItem = "den_item";
    }

    public static void ReportPlayer(string inUserName, ReportPlayerRule inRule)
    {
		// The rule is sent as its integer enum value after the user name.
		NetworkManager.MakeRequest("fr",  new string[] {inUserName, ((int)inRule).ToString() }, true, false, true);
    }

//run methods

    public override void HandleMessage(string[] inData)
    {
        // Unknown codes are ignored.
        switch (inData[0])
        {
            case "fd":
                HandleDisciplined(inData);
                break;

            case "cu":
                //currency update from server
                HandleCurrencyUpdate(inData);
                break;
			
			case "v":
				HandleVersion( inData );
				break;
				
			case "isi":
				HandleInventorySizeIncrease( inData );
				break;
        }
    }

    private void HandleDisciplined(string[] inData)
    {
        // The message is dispatched at the end for every discipline id. An unrecognised id gets a
        // message that carries only the disciplineId key.
        DictionaryMessage msg = DictionaryMessage.Create("Network.fd");

        string disciplineID = inData[2];
        msg["disciplineId"] = disciplineID;

        switch (disciplineID)
        {
			case "fc":
			{
				// Any value other than "0" turns the chat restriction on, while the "fb" case
				// below accepts only "1".
				bool  onState  = inData[3] != "0";
				int   duration =  int.Parse(inData[4]);
				int   reason   =  int.Parse(inData[5]);
				int   id       =  int.Parse(inData[6]);

				msg[ "isOn"     ] = onState;
				msg[ "duration" ] = duration;
				msg[ "reason"   ] = reason;
				msg[ "id"       ] = id;

				// Set/clear chat suspension
				if ( onState )
				{
					// While the restriction is on, chat is limited to Bubble. A duration of zero
					// or less shows a popup with no time, and a positive duration shows the time
					// formatted by LocalizeTimeSimple.
					UserInfo.Me.ChatSettingCurrent = AccountChatType.Bubble;

					if ( duration <= 0 )
						WindowManager.QueuePopupOK( LocalizationChartData.GetString("21255"), String.Empty, null, null );
					else
						WindowManager.QueuePopupOK( LocalizationChartData.Format("20011", SharedUtils.LocalizeTimeSimple( duration )), String.Empty, null, null );
				}
				else
				{
					// Lifting the restriction restores the user's base chat setting.
					UserInfo.Me.ChatSettingCurrent = UserInfo.Me.ChatSettingBase;
				}
			}
			break;

			case "fg":
			{
				bool  onState  = inData[3] != "0";
				int   duration = int.Parse( inData[4] );
				int   reason   = int.Parse( inData[5] );
				int   id       = int.Parse( inData[6] );

				msg[ "isOn"     ] = onState;
				msg[ "duration" ] = duration;
				msg[ "reason"   ] = reason;
				msg[ "id"       ] = id;

				// Set/clear trade + gift suspension
				UserInfo.Me.IsTradeAndGiftingSuspended = onState;

				// The suspension flag has already been set or cleared above, but a popup is shown
				// only when the suspension turns on.
				if ( onState )
				{
					if ( duration <= 0 )
						WindowManager.QueuePopupOK( LocalizationChartData.GetString("20349"), String.Empty, null, null );
					else
						WindowManager.QueuePopupOK( LocalizationChartData.Format("20012", SharedUtils.LocalizeTimeSimple( duration )), String.Empty, null, null );
				}
			}
            break;
			
			case "fb":
			{
				// Only "1" counts as on here.
				bool  onState  = inData[3] == "1";
				int   duration = int.Parse( inData[4] );
				int   reason   = int.Parse( inData[5] );
				int   id       = int.Parse( inData[6] );

				msg[ "isOn"     ] = onState;
				msg[ "duration" ] = duration;
				msg[ "reason"   ] = reason;
				msg[ "id"       ] = id;

				if ( onState )
				{
	                DisciplineInfo = new FacilitatorXtHandler.DisciplineObject();
	                DisciplineInfo.duration = duration;

	                // A duration of exactly -1 means a permanent ban, whose popup button calls
	                // Kick(true). Any other duration is treated as a timed suspension whose button
	                // calls Kick(false).
	                if (DisciplineInfo.duration == -1)
	                {
	                    DisciplineInfo.action = DisciplineAction.Ban;

	                    WindowManager.ClearPopupQueue();		// ensure removal of AFK popup (if displayed)

	                    WindowManager.QueuePopupOK( LocalizationChartData.GetString("18124"), String.Empty, delegate(string btn) { Kick(true); }, null);
	                }
	                else
	                {
	                    DisciplineInfo.action = DisciplineAction.Suspension;
	                    DisciplineInfo.duration = DisciplineInfo.duration;

	                    WindowManager.ClearPopupQueue();		// ensure removal of AFK popup (if displayed)

	                    WindowManager.QueuePopupOK( LocalizationChartData.Format("18125", SharedUtils.LocalizeTimeSimple(duration) ), String.Empty, delegate(string btn) { Kick(false); }, null);
	                }

					// The saved token is cleared and the connection dropped right away, before the
					// popup is answered. Kick clears the token again when the button is pressed.
					NetworkManager.ClearSavedToken();
					NetworkManager.Disconnect( DisconnectReason.Disciplined );
				}
			}
            break;
        }

        MessageDispatcher.SendMessage(msg);
    }

    /// <summary>
    /// Clears the saved token and the popup queue, then resets to the permanent or the timed
    /// suspension splash depending on inPermanent.
    /// </summary>
    private void Kick(bool inPermanent)
    {
		NetworkManager.ClearSavedToken();
		WindowManager.ClearPopupQueue();

        // show suspended splash scene
		if (inPermanent)
        	SharedUtils.CoreReset(SplashError.SUSPENDED_PERMANENT);
		else
        	SharedUtils.CoreReset(SplashError.SUSPENDED);
    }

    private static void HandleCurrencyUpdate(string[] inData)
    {
        // The layout is the currency type number at index 2, the new balance at index 3, and an
        // optional gift type at index 4.
        CurrencyType currencyType = (CurrencyType)int.Parse(inData[2]);
        int newCurrencyValue = int.Parse(inData[3]);

        CurrencyGiftType giftType = CurrencyGiftType.None;
        if (inData.Length > 4)
        {
            // curency update contains a gift type
            giftType = (CurrencyGiftType)int.Parse(inData[4]);
        }

        int originalCurrencyValue = -1;
        int currencyDelta = 0;
        // Only Gems and Sapphires update a stored balance, and for other types the delta stays 0.
        // For example, Gems going from 120 to 150 gives a currencyChange of 30.
        switch (currencyType)
        {
            case CurrencyType.Gems:
                {
                    originalCurrencyValue = UserInfo.Me.Gems;
                    UserInfo.Me.Gems = newCurrencyValue;
                    currencyDelta = newCurrencyValue - originalCurrencyValue;
                    break;
                }
            case CurrencyType.Sapphires:
                {
                    originalCurrencyValue = UserInfo.Me.Sapphires;
                    UserInfo.Me.Sapphires = newCurrencyValue;
                    currencyDelta = newCurrencyValue - originalCurrencyValue;
                    break;
                }
        }

        MessageDispatcher.SendDictionaryMessage("Network.cu",
            "currencyType", currencyType, "currencyBalance", newCurrencyValue, "currencyChange", currencyDelta);

        // A gift message follows only when index 4 held a gift type other than None.
        if (giftType != CurrencyGiftType.None)
        {
            MessageDispatcher.SendDictionaryMessage("OnCurrencyGifted",
                "currencyType", currencyType, "currencyChange", currencyDelta, "currencyGiftType", giftType);
        }
    }

	
    /// <summary>
    /// should indicate to user that server is going offline
    /// </summary>
	private void HandleVersion(string[] inData)
	{
		// True only for "1", and listeners of "Network.v" receive the value as "draining".
		bool draining = inData[2] == "1";

		MessageDispatcher.SendDictionaryMessage("Network.v", "draining", draining);
	}
	
	private void HandleInventorySizeIncrease(string[] inData)
	{
		string invType = inData[2];
		// The value is added to the current maximum, not stored as the new maximum, so a limit of
		// 20 with a value of 5 becomes 25. Unknown inventory types change nothing.
		int newMax = int.Parse(inData[3]);
		
		switch(invType)
		{
			case InventoryType.Avatar:
				UserInfo.Me.MaxAvatars = UserInfo.Me.MaxAvatars + newMax;
				break;
			
			case InventoryType.Clothing:
				UserInfo.Me.MaxClothingItems = UserInfo.Me.MaxClothingItems + newMax;
				break;
				
			case InventoryType.Den:
				UserInfo.Me.MaxDenRooms = UserInfo.Me.MaxDenRooms + newMax;
				break;
				
			case InventoryType.DenItem:
				UserInfo.Me.MaxDenItems = UserInfo.Me.MaxDenItems + newMax;
				break;
		}
	}
}
