/*
 * Holds the string keys for parameters in event and network data, so the code that writes a value
 * and the code that reads it can name the same key through one constant. Every member is a public
 * const string, so its value is copied into the code that uses it at compile time, and a change
 * takes effect only where that code is rebuilt. A key has to match its counterpart exactly,
 * character for character and including case.
 */
using SmartFoxClientAPI;

public static class EventParams {

    public const string Success = "success";
    public const string Status = "status";
    public const string Error = "error";
    public const string SfsUser = "sfsUser";
    public const string SfsUserID = "sfsUserId";
    public const string SfsRoomId = "sfsRoomId";

    // Account Login Parameters
    public const string UserName = "userName";                 // what user used to login     
    public const string NewUserName = "newUserName";        // result of user name change (probably dupe)
    public const string IsUserNameAvailable = "isUserNameAvailable";
    public const string UserNameSuggestions = "userNameSuggestions";
    /// <summary>
    /// The constant is named LanguageId, but its key text is language, so search for that text when
    /// tracing the key.
    /// </summary>
    public const string LanguageId = "language";
    public const string Token = "token";

    // Account/Avatar Parameters
    public const string AccountType = "accountType";
    public const string UserInfo = "userInfo";
    public const string AvInfo = "avInfo";
    public const string Avatar = "avatar";
    public const string Position = "pos";
    public const string Rotation = "rot";
    public const string ActionDefID = "actionDefId";

    // Buddy/Block Parameters
    public const string BuddyListOnline = "online";
    public const string BuddyListOffline = "offline";
    public const string BuddyRequestFlag = "buddyRequestFlag";
    public const string BuddyRequestSender = "buddyRequestSender";
    public const string BuddyStatusFlag = "buddyStatusFlag";
    public const string BuddyInfo = "buddyInfo";
    public const string BlockList = "blockList";

    public const string UserNameStatus = "userNameStatus";
    /// <summary>
    /// This key begins with a capital letter, unlike the other keys in this class, so it has to be
    /// written exactly this way.
    /// </summary>
    public const string IsOnline = "IsOnline";

    // Login Parameters
    public const string LoginObject = "loginObj";
    public const string Message = "message";
    public const string ChatSeverity = "chatSeverity";
    public const string ChatTag = "chatTag";
    public const string ChatBanHours = "chatBanHours";
    public const string ChatType = "chatType";

    // Currency param names
    public const string CurrencyType = "currencyType";
    public const string CurrencyBalance = "currencyBalance";
    public const string CurrencyChange = "currencyChange";
    public const string CurrencyGiftType = "currencyGiftType";

    // Shared across all inventory types
    public const string DefName = "defName";
    public const string DefID = "defID"; // item anchor
    public const string SecondaryDefID = "secondaryDefID"; // pattern
    
    // Den accessory params
    public const string DenStateList = "denStateList";

    // Room Parameters
    public const string RoomInfo = "room";
    /// <summary>
    /// The key text is enviroType, which is shorter than the constant's name.
    /// </summary>
    public const string EnvironmentType = "enviroType";
    public const string RoomType = "roomType";
    public const string RoomName = "roomName";
    public const string RoomDefID = "roomDefID";
    public const string RoomDisplayName = "roomDisplayName";
    public const string RoomDisplayNameDefID = "roomDisplayNameDefID";
    /// <summary>
    /// The key text is roomGameID even though the constant is named RoomIsMinigame, so go by the
    /// key text when reading data.
    /// </summary>
    public const string RoomIsMinigame = "roomGameID";

    // Achievement Parameters
    public const string Value = "value";

    /// <summary>
    /// ID uses the bare key id, while InventoryId below uses invId.
    /// </summary>
    public const string ID = "id";
    public const string InventoryId = "invId";
    /// <summary>
    /// The key text here is disciplineId.
    /// </summary>
    public const string DisciplineType = "disciplineId";

    public const string Duration = "duration";
    public const string Reason = "reason";

    public const string IsOn = "isOn";  // announce 
    public const string LoginIsFastPass = "loginIsFastPass";  // login parameter
    public const string IsRegistered = "isRegistered";
    public const string IsDraining = "draining"; // login parameter
    public const string SpinResult = "spinResult"; // daily spin response
    public const string ProductID = "productID"; // IAP verification

    public const string Jags = "jags"; // multiple jags for simple send mail request

}
