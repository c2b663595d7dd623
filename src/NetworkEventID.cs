/*
 * Holds the string names of network and connection events, grouped by feature. Every value is a
 * public const string, and no two values in the class are the same, so each event has its own
 * name. The text must match exactly wherever an event is raised or handled. Most values are a
 * short code after a dotted prefix, while many connection, buddy and room events carry a longer
 * name after it.
 */
using UnityEngine;

/// <summary>
/// The class is static and holds only constants, so it has no instances and every value is fixed at
/// compile time.
/// </summary>
public static class NetworkEventID {

    // Account Login
    public const string OnUserNameAvailable = "Network.uua";
    public const string OnRegisterAccount = "Network.uar";
    public const string OnCreateGuestAccount = "Network.lcg";

    // Avatar Commands
    public const string OnAvatarCreate = "Network.ac";
    public const string OnAvatarRemove = "Network.ar";
    public const string OnAvatarList = "Network.al";
    public const string OnAvatarData = "Network.ad";
    public const string OnAvatarSwitch = "Network.as";
    public const string OnAvatarBuy = "Network.aa";
    /// <summary>
    /// Network.arn begins with OnAvatarRemove's Network.ar, so the two can only be told apart by
    /// comparing the whole string.
    /// </summary>
    public const string OnAvatarRename = "Network.arn";
    public const string OnAvatarGet = "Network.ag";
    public const string OnAvatarPaint = "Network.ap";
    public const string OnAvatarFastPass = "Network.afp";
    public const string OnAvatarKill = "Network.ak";

    // BuddyList
    public const string OnBuddyList = "Network.OnBuddyList";
    /// <summary>
    /// Most buddy values repeat the constant's name after the prefix, but this one is spelled
    /// OnBlocklist with a lowercase l, and OnBuddyRoom uses the short code br.
    /// </summary>
    public const string OnBlockList = "Network.OnBlocklist";
    public const string OnBuddyAdd = "Network.OnBuddyAdd";
    public const string OnBuddyAddRequest = "Network.OnBuddyAddRequest";
    public const string OnBuddyAddConfirm = "Network.OnBuddyAddConfirm";
    public const string OnBuddyStatus = "Network.OnBuddyStatus";
    public const string OnBuddyRename = "Network.OnBuddyRename";
    public const string OnBuddyRemove = "Network.OnBuddyRemove";
    public const string OnBuddyRoom = "Network.br";
    // Buddy/User Block
    public const string OnUserBlock = "Network.OnUserBlock";
    public const string OnUserUnblock = "Network.OnUserUnblock";

    // Connection Events
    public const string OnSfsConnected = "Network.OnSfsConnected";
    public const string OnSfsConnectionLost = "Network.OnSfsConnectionLost";
    public const string OnSfsLogin = "Network.OnSfsLogin";
    public const string OnApiLogin = "Network.OnApiLogin";
    // All Users
    public const string OnSwitchServer = "Network.OnSwitchServer";
    // Developer
    public const string OnDeveloperLogin = "Network.OnDeveloperLogin";

    // Room Events - IRoomEvents
    public const string OnRoomList = "Network.OnRoomList";
    public const string OnRoomCreated = "Network.OnRoomCreated";
    public const string OnRoomDeleted = "Network.OnRoomDeleted";
    /// <summary>
    /// OnJoinRoomError and OnJoinRoomRequest are built from this value, so changing it changes all
    /// three.
    /// </summary>
    public const string OnJoinRoom = "Network.rj";
    /// <summary>
    /// The const strings are joined at compile time: Network.rj plus .error gives Network.rj.error.
    /// </summary>
    public const string OnJoinRoomError = OnJoinRoom + ".error";
    /// <summary>
    /// This likewise gives Network.rj.requested, and because both derived values begin with
    /// OnJoinRoom's text, only an exact comparison tells them apart.
    /// </summary>
    public const string OnJoinRoomRequest = OnJoinRoom + ".requested";
    public const string OnLeftRoom = "Network.OnLeftRoom";
    public const string OnUserEnterRoom = "Network.OnUserEnterRoom";
    public const string OnUserLeaveRoom = "Network.OnUserLeaveRoom";
    public const string OnRoomPopulationChange = "Network.OnRoomPopulationChange";
    public const string OnRoomProperties = "Network.OnRoomProperties";

    // Den Events - IDenEvents
    public const string OnDenRoomList = "Network.dl";
    public const string OnDenJoinRequest = "Network.dj";
    public const string OnDenChanged = "Network.OnDenChanged";

    /// <summary>
    /// The buy and recycle codes differ by one letter (dib and dir, drb and drr), so a change of
    /// one character swaps one event for the other.
    /// </summary>
    public const string OnDenAccessoryBuy = "Network.dib";
    public const string OnDenAccessoryRecycle = "Network.dir";
    public const string OnDenRoomBuy = "Network.drb";
    public const string OnDenRoomRecycle = "Network.drr";
    public const string OnDenState = "Network.ds";

    public const string OnDenLockGet = "Network.dpg";
    public const string OnDenLockKick = "Network.dpk";
    

    // Chat Events
    public const string OnChatResponse = "Network.uc";
    /// <summary>
    /// OnChatResponse's Network.uc is the start of this value and of OnHostPVP's, so only a
    /// whole-string comparison tells the three apart.
    /// </summary>
    public const string OnChatFilteredResponse = "Network.ucf";
    public const string OnHostPVP = "Network.ucpvp"; // Chat message sent to host in PVP


    // IInventoryResponseEvents
    public const string OnClothingInventory = "Network.ii";
    public const string OnClothingInUseList = "Network.ilu";
    public const string OnClothingChangedList = "Network.ilc";
    /// <summary>
    /// The ib, ir and iu codes differ only in their last letter, so keep each one exactly as it is.
    /// </summary>
    public const string OnClothingBuy = "Network.ib";
    public const string OnClothingRecycle = "Network.ir";
    public const string OnClothingUse = "Network.iu";


    // Trade Events
    public const string OnTradeList = "Network.tl";
    public const string OnTradeResponse = "Network.tr";

    // Database Charts Events
    public const string OnDownloadAndReloadCharts = "Network.OnDownloadAndReloadCharts";

    // MiniGame Events
    public const string OnMinigameJoin = "Network.mj";
    public const string OnMinigameMessage = "Network.mm";
    public const string OnMinigameGems = "Network.mg";
    public const string OnMinigameStart = "Network.ms";
    public const string OnMinigameLeave = "Network.ml";

    // Currency Events
    public const string OnCurrencyUpdate = "Network.cu";

    // UserVars Events
    public const string OnUserVarGet = "Network.zg";
    public const string OnUserVarSet = "Network.zs";

    public const string OnDisciplined = "Network.fd";

    // Datcom Events
    public const string OnPartyList = "Network.sl";
    public const string OnPartyJoin = "Network.sj";

    // Treasure Hunt Events
    public const string OnTreasureHuntList = "Nework.jl";
    public const string OnTreasureHuntStart = "Nework.js";
    public const string OnTreasureHuntCancel = "Nework.jc";
    public const string OnTreasureHuntFinish = "Nework.jf";
    public const string OnTreasureHuntError = "Network.jerr";


    // Datcom PVP Events
    public const string OnPvpInviteCancel = "Nework.mpic";

    public const string OnGiftList = "Nework.gl";
    public const string OnGiftPush = "Nework.gp";
    public const string OnGiftRedeem = "Nework.gr";

    public const string OnVersionMessage = "Network.v";

    public const string OnDailySpin = "Network.gs";

    public const string OnDailyGift = "Network.gd";

    public const string OnIAPVerified = "Network.yiv";

    // Jag events
    public const string OnJagList = "Network.el";
    /// <summary>
    /// These codes, along with OnJagList's, all start with e and differ only in their second
    /// letter.
    /// </summary>
    public const string OnJagRead = "Network.er";
    public const string OnJagDelete = "Network.ed";
    public const string OnJagSend = "Network.es";
    public const string OnJagPush = "Network.ep";
    public const string OnJagUpdate = "Network.eu";
}
