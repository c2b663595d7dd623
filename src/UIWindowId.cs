/*
 * Collects the name strings of UI windows and popups as named constants, grouped by feature. Most
 * names start with UI_Window_ or UI_Popup_, some start with Window_ or window_, and MenuLogin is
 * just UI_Login. Each is a public const string, so its value is fixed at compile time and must
 * match the window's name exactly, including case. A few constants share one value, which makes
 * them interchangeable.
 */
using UnityEngine;

public static class UIWindowId
{
    public const string OK = "UI_Popup_OK";
    public const string YesNo = "UI_Popup_YesNo";
    public const string SendAnim = "UI_Popup_SendAnim";

	public const string AcceptedBuddyRequest = "UI_Popup_BuddyRequestAccepted";
	public const string GameInvite = "UI_Popup_GameInvite";
    public const string NeedSapphires = "UI_Popup_NeedSapphires";
    public const string NeedGems = "UI_Popup_NeedGems";


    /// <summary>
    /// Fade's name ends in a lowercase _screen, unlike the other window names.
    /// </summary>
    public const string Fade = "UI_Window_Fade_screen";
    public const string Loading = "UI_Window_Loading";


    // Main Menu
    public const string MenuLogin = "UI_Login";
    public const string CreateUsername = "UI_Window_CreateUsername";
    /// <summary>
    /// This has the same text as ParentEmail in the den group, so both constants name one window.
    /// </summary>
    public const string ParentsEmail = "UI_Window_ParentEmail";
    public const string InputBlocker = "UI_Window_InputBlocker"; // System Window
    public const string WebView = "UI_Window_WebView";
    public const string OfflineMode = "UI_Window_OfflineMode";


    // Avatar
    public const string AvatarSwitch = "UI_Window_AvatarSwitch";
    public const string AvatarCustomize = "UI_Window_AvatarCustomize";
    /// <summary>
    /// This has the same text as CreateName in the avatar customization group, so either constant
    /// refers to the same window.
    /// </summary>
    public const string AvatarNameCreator = "UI_Window_CreateAName";
	public const string Recycle = "UI_Window_RecycleItem";


    // Social
    public const string BuddyConfirm = "UI_Popup_ConfirmBuddy";
    public const string BuddyCard = "UI_Window_BuddyCard";
    public const string BuddySearch = "UI_Window_Search_User";
    public const string BuddySelect = "UI_Window_BuddySelect";
    public const string BuddyList = "UI_Window_BuddyList";
    public const string BuddyReport = "UI_Window_Report";
    /// <summary>
    /// Unlike its neighbours, this name uses the lowercase window_ prefix with camelCase after it.
    /// </summary>
    public const string BuddyReportReason = "window_selectReportReason";

    // Jag
    public const string JagCompose = "UI_Window_Mail_Compose";
    /// <summary>
    /// JagInbox's UI_Window_Mail is the start of JagCompose's UI_Window_Mail_Compose, so only a
    /// whole-string comparison tells them apart.
    /// </summary>
    public const string JagInbox  = "UI_Window_Mail";

    public const string Chat  = "UI_Window_Chat";
    public const string BubbleChat  = "UI_Window_BubbleChat";

	// Name Badge System
	public const string NameBadgeSelect = "Window_NameBadge";

	// Emote / Icons
	public const string Emotes = "Window_Emotes";
	/// <summary>
	/// Emotes and Actions use Window_ with a capital W and no UI_ prefix.
	/// </summary>
	public const string Actions = "Window_Actions";


    // Store
    public const string Store = "UI_Window_Shop";
    public const string StoreItem = "UI_Popup_StoreItem";

    // Fitting.. I mean Dressing Room
    public const string FittingRoom = "UI_Window_FittingRoom";

    // Facts
    public const string Facts = "UI_Window_Facts";

    // Den
    public const string ProtectiveChat = "UI_Window_ProtectiveChat";
    /// <summary>
    /// This shares UI_Window_ParentEmail with ParentsEmail in the main menu group.
    /// </summary>
    public const string ParentEmail = "UI_Window_ParentEmail";
    public const string DenSelection = "UI_Window_DenSelection";

    // Settings
    public const string Settings = "UI_Window_Settings";
    public const string Downloader = "UI_Window_Downloader";

    // Login
    public const string Login = "UI_Window_Account_Login";
    /// <summary>
    /// AccountRegisterReward is this text with _Reward added, so a prefix match on this name would
    /// also match the reward window.
    /// </summary>
    public const string AccountRegister = "UI_Window_Account_Register";
    public const string AccountRegisterReward = "UI_Window_Account_Register_Reward";
    public const string AvatarCreate = "UI_Window_AvatarCreate";
    /// <summary>
    /// This is AvatarCreate's text with _FensaRio added, so the same prefix caveat applies.
    /// </summary>
    public const string AvatarCreateFensaRio = "UI_Window_AvatarCreate_FensaRio";

    // Photo
    public const string CamFlash = "Window_Flash";

    // AvatarCustomization
    public const string CreateName = "UI_Window_CreateAName";
	/// <summary>
	/// These three customization names, and JamCamMenu, use the lowercase window_ prefix.
	/// </summary>
	public const string AvatarCustomize_Customize = "window_avatar_customize";
	public const string AvatarCustomize_Accessories = "window_avatar_accessories";
	public const string WindowSortMenu = "window_sort_clothing";
	public const string PhotoAlbum = "UI_Window_PhotoAlbum";

    // Jam Cam
    public const string JamCam = "UI_Window_JamCam";
	public const string JamCamMenu = "window_JamCam_Menu";


    // Trade
    public const string Trade = "UI_Window_Trade";
    /// <summary>
    /// Trade's UI_Window_Trade is the start of this name and of the trade names that follow, so
    /// they need a whole-string comparison; TradeRequest and TradeRequested differ only by the
    /// trailing ed.
    /// </summary>
    public const string TradeAdd = "UI_Window_Trade_Add";
    public const string TradeRequest = "UI_Window_Trade_Request";
    public const string TradeRequested = "UI_Window_Trade_Requested";
	public const string AvatarCustomizeTradeList = "UI_Window_Trade_List";
    /// <summary>
    /// TradeSuccess uses the UI_Popup_ prefix even though it is grouped with the trade windows.
    /// </summary>
    public const string TradeSuccess = "UI_Popup_Trade_Success";

    //Video
    public const string Video = "UI_Window_Videos";

    // Den Customization
    public const string DenCustomize = "UI_Window_DenCustomize";

    // Lock den
    public const string LockDen = "UI_Window_LockDen";
    public const string UnlockDen = "UI_Window_UnlockDen";

    // Treasure Hunt
    public const string TreasureHuntList = "UI_Window_TreasureHuntList";
    public const string TreasureHuntMap = "UI_Window_TreasureHuntMap";
    public const string TreasureHuntCreate = "UI_Window_TreasureHuntCreate";
    public const string TreasureHuntRequiredAvatar = "UI_Window_TreasureHuntRequiredAvatar";
    public const string TreasureHuntStart = "UI_Window_TreasureHunt_Start";

	// Map
	public const string Map3D = "UI_Window_Map3D";
	/// <summary>
	/// Map is UI_Window_Map, which is a prefix of Map3D's UI_Window_Map3D. Map3D is the window
	/// LevelGate opens for OpenMap gates, and it passes that string directly rather than through
	/// this class.
	/// </summary>
	public const string Map = "UI_Window_Map";

	// Feedback
	public const string Feedback = "UI_Window_Feedback";
    public const string Help = "UI_Window_Help";

	// Currency
	public const string Currency = "UI_Popup_Currency";

    // ItemEditor
    public const string ItemEditor = "UI_Window_ItemEditor";

	// Fabrika
	public const string Fabrika = "UI_Window_FabrikaLogin";

    // Tutorial
    public const string WaitingForPlayer = "UI_Window_WaitingForPlayer";

    public const string ActivitiesMenu = "UI_Window_ActivitiesMenu";
	public const string Parties = "UI_Window_Parties";

    public const string ForgotPassword = "UI_Window_ForgotPassword";
    
    public const string PopupTutorial = "UI_Popup_Tutorial";

	// Gift
	public const string Gift = "UI_Popup_Gift";

    public const string MaintenanceMode = "UI_Popup_MaintenanceMode";

    public const string DenTutorial = "UI_Window_DenTutorial";

    public const string ParentChallenge = "UI_Window_ParentChallenge";
    public const string ParentRequired = "UI_Window_ParentRequired";
    public const string ParentPermission = "UI_Window_ParentPermission";

    public const string Upsell = "UI_Window_Upsell";

    // Min Game Windows
    public const string MiniGameSplash = "UI_Window_MiniGameSplash";
    
	// Games
	public const string Games = "UI_Window_Games";
	public const string PVPGames = "UI_Window_PVPGames";

	public const string SpinWheel = "UI_Window_SpinWheel";
	public const string LoreIntro = "UI_Popup_Lore_Introduction";

    // In app purchasing
    public const string IAP = "UI_Window_IAP";

    public const string DailySpin = "UI_Window_DailySpin";

	public const string EBooks = "UI_Window_EBook";

	// Startup
	public const string Startup = "UI_Window_Startup";

	public const string AchievementNotication = "UI_Popup_Achievement_Notification";

	public const string RequiredAvatarPopup = "UI_Popup_RequiredAvatar";
	public const string EpicDens = "UI_Popup_EpicDens";
    public const string DailyGifts = "UI_Window_DailyGifts";
	public const string ItemViewer = "UI_Popup_ItemViewer";

    // Notifcation popups
    public const string IAPNotification = "UI_Popup_IAPNotification";
    public const string WhatNext = "UI_Popup_WhatNext";
}
