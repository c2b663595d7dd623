/*
 * Keeps a client-side registry of user records, each holding a name, name status, account type,
 * avatars and inventory lists. Records are indexed both by user name and by a numeric id, where -1
 * means "no id". Create hands back the existing record for a known name instead of making a
 * duplicate, and the sfsUserId setter and Rename keep the two static indexes in step with each
 * record. The nested static Me class holds the local player's session state. Its Load fills that
 * state from a JSON login payload and creates or updates the player's own record, after which the
 * inventory, currency and user-var helpers read and change that record.
 */
using System;
using System.Collections.Generic;



public class UserInfo
{
    //======================================================
    // MEMBERS
    //======================================================
    public List<TradeItem> tradeItems;
    public List<AvatarAccessoryInfo> avatarAccessories = new List<AvatarAccessoryInfo>();
    public List<DenAccessoryInfo> denAccessories = new List<DenAccessoryInfo>();
    public List<DenRoomItemInfo> denRooms = new List<DenRoomItemInfo>();

    private AvatarInfo _currentAvInfo;
    /// <summary>
    /// -1 means the record has no id and is absent from _listById; the sfsUserId setter relies on
    /// this to know whether there is an old key to remove.
    /// </summary>
    private int _sfsUserId = -1;
    private List<AvatarInfo> _avatars = new List<AvatarInfo>();
    /// <summary>
    /// Mirrors _avatars keyed by avatar id so AddAvatar and InsertAvatar can reject duplicate ids,
    /// but changes made straight through the Avatars list do not reach it.
    /// </summary>
    private SortedDictionary<int, AvatarInfo> _avatarById = new SortedDictionary<int, AvatarInfo>();

    //======================================================
    // CONSTRUCTORS
    //======================================================
    private UserInfo() { }

    //======================================================
    // STATIC METHODS
    //======================================================
    private static Dictionary<string, UserInfo> _listByName = new Dictionary<string, UserInfo>();
    /// <summary>
    /// Holds only records whose id is not -1, because Create skips -1 and the sfsUserId setter
    /// never stores it.
    /// </summary>
    private static Dictionary<int, UserInfo> _listById = new Dictionary<int, UserInfo>();

    /// <summary>
    /// Resets the local player's state before emptying both indexes, so the player's own record is
    /// dropped along with every other user.
    /// </summary>
    public static void Clear()
    {
        Me.Clear();
        _listById.Clear();
        _listByName.Clear();
    }

    public static Dictionary<string, UserInfo>.KeyCollection AllUserNames
    {
        get { return _listByName.Keys; }
    }

    /// <summary>
    /// TryGetValue leaves the out value null on a miss, so unknown names return null; names are
    /// matched with the dictionary's default, case-sensitive string comparison.
    /// </summary>
    public static UserInfo GetByUserName(string inUserName)
    {
        UserInfo userInfo;
        _listByName.TryGetValue(inUserName, out userInfo);
        return userInfo;
    }

    public static UserInfo GetByUserId(int inUserId)
    {
        UserInfo userInfo;
        _listById.TryGetValue(inUserId, out userInfo);
        return userInfo;
    }

    /// <summary>
    /// For a name already registered, the existing record comes back unchanged and inUserNameStatus
    /// and inUserId are ignored. A new record is always indexed by name, and by id only when the id
    /// is not -1; Dictionary.Add throws if that id is already taken by another record.
    /// </summary>
    public static UserInfo Create(string inUserName, UserNameStatus inUserNameStatus, int inUserId = -1)
    {
        var userInfo = GetByUserName(inUserName);
        if (userInfo == null)
        {
            userInfo = new UserInfo();
            userInfo.userName = inUserName;
            userInfo.userNameStatus = inUserNameStatus;
            userInfo._sfsUserId = inUserId;

            _listByName.Add(inUserName, userInfo);
            if (inUserId != -1)
            {
                _listById.Add(inUserId, userInfo);
            }
        }
        return userInfo;
    }

    //======================================================
    // PROPERTIES
    //======================================================
    private string userName { get; set; }
    /// <summary>
    /// Worked out on every read from the current name and status, so it follows later changes to
    /// either.
    /// </summary>
    private string displayUserName { get { return SharedUtils.GetDisplayUserName(userName, userNameStatus); } }
    public UserNameStatus userNameStatus { get; set; }
    public AccountType accountType { get; set; }
    public int nameBarData { get; set; }
    public bool isGuide { get; set; }

    public string GetUserName(bool isForDisplay = false)
    {
        if (isForDisplay)
        {
            return displayUserName;
        }
        return userName;
    }
    /// <summary>
    /// Changes only the stored name, unlike Rename, so the record stays indexed under its old name
    /// in _listByName.
    /// </summary>
    public void SetUserName(string newName)
    {
        userName = newName;
    }

    /// <summary>
    /// Moving from id 5 to id 9 removes key 5 and maps 9 to this record; setting -1 only removes
    /// the old key. The indexer overwrites any other record already at the new id, and that other
    /// record keeps its own _sfsUserId.
    /// </summary>
    public int sfsUserId
    {
        get { return _sfsUserId; }
        set
        {
            // Assigning the current value does nothing, which keeps the index untouched when Load
            // sets the same id again.
            if (value != _sfsUserId)
            {
                if (_sfsUserId != -1)
                    _listById.Remove(_sfsUserId);

                if (value != -1)
                    _listById[value] = this;

                _sfsUserId = value;
            }
        }
    }

    /// <summary>
    /// Returns the live list, so removals through it must be matched in _avatarById, as
    /// RemoveAvatarFromInventory does.
    /// </summary>
    public List<AvatarInfo> Avatars { get { return _avatars; } }

    //======================================================
    // METHODS
    //======================================================
    public void Rename(string inNewUserName)
    {
        _listByName.Remove(userName);
        userName = inNewUserName;
        _listByName.Add(userName, this);
    }


    public AvatarInfo CurrentAvInfo
    {
        get { return _currentAvInfo; }
        set { _currentAvInfo = value; }
    }

    public AvatarBase CurrentAvatar { get; set; }

    /// <summary>
    /// Returns null when no avatar with that id has been added.
    /// </summary>
    public AvatarInfo GetAvatarById(int inAvatarId)
    {
        AvatarInfo avatarInfo;
        _avatarById.TryGetValue(inAvatarId, out avatarInfo);
        return avatarInfo;
    }

    /// <summary>
    /// An avatar whose id is already known is ignored entirely, including the HUD refresh;
    /// otherwise it goes to the end of the list and into the id lookup.
    /// </summary>
    public void AddAvatar(AvatarInfo inAvatarInfo)
    {
        if (_avatarById.ContainsKey(inAvatarInfo.id) == false)
        {
            _avatars.Add(inAvatarInfo);
            _avatarById.Add(inAvatarInfo.id, inAvatarInfo);
            // The HUD count is refreshed only when a HUD instance exists, so avatars can be added
            // before the HUD is up.
            if (UI_HUD.instance)
            {
                UI_HUD.instance.UpdateTreasureHuntCount();
            }
        }
    }

    /// <summary>
    /// Only reorders the list and does not check the id lookup; an avatar not already in the list
    /// is still inserted at the front without being indexed by id.
    /// </summary>
    public void MoveAvatarToFront(AvatarInfo inAvatarInfo)
    {
        _avatars.Remove(inAvatarInfo);
        _avatars.Insert(0, inAvatarInfo);
    }

    /// <summary>
    /// Same duplicate rule as AddAvatar, but placed at index, which must lie between 0 and the list
    /// count or List.Insert throws.
    /// </summary>
    public void InsertAvatar(AvatarInfo inAvatarInfo, int index)
    {
        if (_avatarById.ContainsKey(inAvatarInfo.id) == false)
        {
            _avatars.Insert(index, inAvatarInfo);
            _avatarById.Add(inAvatarInfo.id, inAvatarInfo);
            if (UI_HUD.instance)
            {
                UI_HUD.instance.UpdateTreasureHuntCount();
            }

        }
    }

    /// <summary>
    /// Linear search returning the first accessory with that inventory index, or null when the list
    /// is null or has no match.
    /// </summary>
    public DenAccessoryInfo GetDenAccessoryByInvIndex(int inInvIndex)
    {
        if (denAccessories != null)
        {
            for (int i = 0; i < denAccessories.Count; i++)
            {
                DenAccessoryInfo accInfo = denAccessories[i];
                if (accInfo.invIndex == inInvIndex)
                {
                    return accInfo;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Removes only the first accessory with a matching inventory index and stops, so nothing
    /// happens when none match.
    /// </summary>
    public void RemoveDenAccessoryByIndex(int inIndex)
    {
        if (denAccessories != null)
        {
            for (int i = 0; i < denAccessories.Count; i++)
            {
                if (denAccessories[i].invIndex == inIndex)
                {
                    denAccessories.RemoveAt(i);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Linear search over avatarAccessories returning the first match by inventory index, or null.
    /// </summary>
    public AvatarAccessoryInfo GetAvatarAccessoryByInvIndex(int inInvIndex)
    {
        if (avatarAccessories != null)
        {
            for (int i = 0; i < avatarAccessories.Count; i++)
            {
                AvatarAccessoryInfo accInfo = avatarAccessories[i];
                if (accInfo.invIndex == inInvIndex)
                {
                    return accInfo;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Removes only the first matching avatar accessory and returns.
    /// </summary>
    public void RemoveAvatarAccessoryByIndex(int inIndex)
    {
        if (avatarAccessories != null)
        {
            for (int i = 0; i < avatarAccessories.Count; i++)
            {
                if (avatarAccessories[i].invIndex == inIndex)
                {
                    avatarAccessories.RemoveAt(i);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Unlike the other lists, tradeItems has no initial value and is not null-checked here, so it
    /// must be assigned before this runs. RemoveAvatarAccessoryFromInventory calls it every time.
    /// Only the first matching entry is removed.
    /// </summary>
    public void RemoveTradeItem(int inInvIndex)
    {
        for (int i = 0; i < tradeItems.Count; i++)
        {
            if (tradeItems[i].invIndex == inInvIndex)
            {
                tradeItems.RemoveAt(i);
                break;
            }
        }
    }

    //======================================================
    // NESTED CLASSES
    //======================================================
    public static class Me
    {
        //======================================================
        // MEMBERS
        //======================================================
        private static int _pendingFlags = 0;
        /// <summary>
        /// Filled by SetTreasureHunt and emptied only by Clear, so availability holds until the
        /// session state is reset.
        /// </summary>
        private static HashSet<string> _treasureHuntDefIdsCompletedToday = new HashSet<string>();
        private static SortedDictionary<int, GiftInfo> _gifts = new SortedDictionary<int, GiftInfo>();
        private static UserInfo _user = null;
        /// <summary>
        /// User-var values keyed by def id. Only SetUserVar with inFromServer writes here; local
        /// changes are handed to UserVarHandler instead.
        /// </summary>
        private static Dictionary<string, int> _userVars = new Dictionary<string, int>();

        //======================================================
        // PROPERTIES
        //======================================================
        public static int UserId { get; private set; }
        public static int Shard { get; set; }
        public static int AvatarId { get; set; }
        public static int ActiveDenRoomInvId { get; set; }
        public static bool IsGuide { get; private set; }
        public static bool IsModerator { get; private set; }
        public static bool IsMyDenPrivate { get; set; }
        public static bool IsSilenced { get; private set; }
        public static int NumLogins { get; private set; }

        public static AccountChatType ChatSettingCurrent { get; set; }
        public static AccountChatType ChatSettingBase { get; set; }
        /// <summary>
        /// True whenever the current chat setting differs from the account's base setting, in
        /// either direction.
        /// </summary>
        public static bool IsChatDegraded { get { return ChatSettingBase != ChatSettingCurrent; } }
        public static bool CanBubbleChat { get { return ChatSettingCurrent != AccountChatType.NoChat; } }
        /// <summary>
        /// Only the Restricted setting allows typed chat; every other value, NoChat included, gives
        /// false.
        /// </summary>
        public static bool CanTypeChat { get { return ChatSettingCurrent == AccountChatType.Restricted; } }
        public static bool CanTypeInJamAGrams { get { return CanTypeChat; } }

        //Jam-A-Gram INBOX
        public static int NumUnreadJags { get; set; }

        public static int Gems { get; set; }
        public static int Sapphires { get; set; }
        public static int Tickets { get; set; }
        public static LanguageId AccountLanguageId { get; set; }

        public static int MaxAvatars { get; set; }
        public static int MaxClothingItems { get; set; }
        public static int MaxDenItems { get; set; }
        public static int MaxDenRooms { get; set; }
        public static int MaxGifts { get; set; }
        public static int MaxTradeItems { get; set; }

        public static HashSet<string> PurchasedIAPDefIds { get; set; }
        public static HashSet<string> UnlockedAvatarDefIds { get; set; }
        public static HashSet<string> UnlockedDenRoomDefIds { get; set; }

        private static HashSet<string> _ebooks { get; set; }
        public static string ParentEmail { get; set; }
        public static int AccountExpirationDaysLeft { get; set; }
        public static string PendingPersistentEmoteDefId { get; set; }
        public static int PendingPersistentEmoteData { get; set; }
        public static bool IsTradeAndGiftingSuspended { get; set; }
        public static uint AvatarSlotsAvailableFlags { get; set; }


        /// <summary>
        /// Empty rather than null before a user record exists.
        /// </summary>
        public static string UserName
        {
            get
            {
                if (User != null)
                {
                    return User.GetUserName(false);
                }
                return string.Empty;
            }
        }

        public static bool ShouldReportAnalytics
        {
            get
            {
                // Stays false until the global chart data is loaded, so analytics are not reported
                // early in startup.
                if (ChartDataObject<GlobalDef, GlobalChartData>.instance == null)
                { return false; }

                // Samples users by id: with a chart value of 10, UserId 30 reports and UserId 31
                // does not.
                return UserId % GlobalChartData.GetIntWithDefID("19991", 0) == 0;
            }
        }

        public static float PersistentEmoteTimer { get; set; }


        /// <summary>
        /// Stored inverted: a clear bit 1 means guest. pendingFlags 0 reads as a guest and 2 does
        /// not; setting true clears the bit.
        /// </summary>
        public static bool IsGuest
        {
            get { return ((_pendingFlags & (1 << 1)) == 0); }
            set
            {
                Dbg.Log("IsGuest changed to " + value);
                if (value) { _pendingFlags &= ~(1 << 1); } else { _pendingFlags |= (1 << 1); }
            }
        }

        public static bool NeedsFastPass
        {
            // Unlike IsGuest, this flag is stored as is: a set bit 4 means fast pass is needed.
            get { return ((_pendingFlags & (1 << 4)) != 0); }
            set
            {
                Dbg.Log("NeedsFastPass changed to " + value);
                if (value) { _pendingFlags |= (1 << 4); } else { _pendingFlags &= ~(1 << 4); }
            }
        }

        public static HashSet<string> treasureHuntDefIdsCompletedToday { get { return _treasureHuntDefIdsCompletedToday; } }
        public static SortedDictionary<int, GiftInfo> gifts { get { return _gifts; } }
        public static UserInfo User { get { return _user; } set { _user = value; } }

        /// <summary>
        /// Reads bit 3 of the user var. The setter writes only on a real change, passing the bit
        /// index as inValue and the wanted state as inBitState.
        /// </summary>
        public static bool BadgeIsUserName { get { return GetUserVarBit("19938", 3); } set { if (BadgeIsUserName != value) { SetUserVar("19938", 3, value); } } }
        public static bool UserNameChatBubble { get { return GetUserVarBit("19938", 2); } set { if (UserNameChatBubble != value) { SetUserVar("19938", 2, value); } } }
        /// <summary>
        /// Stored inverted: a set bit 0 means buddy requests are blocked, so the setter passes
        /// !value. An unset user var reads as allowed.
        /// </summary>
        public static bool AllowBuddyRequests { get { return !GetUserVarBit("19938", 0); } set { if (AllowBuddyRequests != value) { SetUserVar("19938", 0, !value); } } }
        /// <summary>
        /// Same inverted scheme as AllowBuddyRequests, on bit 1.
        /// </summary>
        public static bool AllowGameInvites { get { return !GetUserVarBit("19938", 1); } set { if (AllowGameInvites != value) { SetUserVar("19938", 1, !value); } } }

        /// <summary>
        /// Inverted on bit 4, so it reads true until that bit is set.
        /// </summary>
        public static bool FirstOpenWorld { get { return !GetUserVarBit("19938", 4); } set { if (FirstOpenWorld != value) { SetUserVar("19938", 4, !value); } } }

        // Daily Gifts
        public static bool HasRedeemedDailyGift(DailyGiftDef inDef)
        {
            // The def names both the user var and the bit; a user var that has never been received
            // reads as 0, so not redeemed.
            return GetUserVarBit(inDef.userVarDefId, inDef.userVarBit);
        }

        //Treasure Hunts
        public static void SetTreasureHunt(string inHuntDefId, DateTime inDateTime)
        {
            // Marking a hunt makes IsTreasureHuntAvailable false for that id until Clear empties
            // the set.
            _treasureHuntDefIdsCompletedToday.Add(inHuntDefId);
        }

        public static bool IsTreasureHuntAvailable(string inHuntDefId)
        {
            return !_treasureHuntDefIdsCompletedToday.Contains(inHuntDefId);
        }

        //======================================================
        // METHODS
        //======================================================
        public static void Load(LitJson.JsonData data)
        {
            // Most keys are read with direct casts. Only isSilenced, numUnreadJags and ebooks are
            // checked for presence first.
            UserId = (int)data["dbUserId"];
            AvatarId = (int)data["avId"];
            ActiveDenRoomInvId = (int)data["activeDenRoomId"];
            IsGuide = (bool)data["isGuide"];
            IsModerator = (bool)data["isModerator"];
            IsMyDenPrivate = (bool)data["isMyDenPrivate"];
            // Only the key's presence matters; its value is never read.
            IsSilenced = data.ContainsKey("isSilenced") ? true : false;
            NumLogins = (int)data["numLogins"];
            // Raw flags word behind IsGuest (inverted bit 1) and NeedsFastPass (bit 4).
            _pendingFlags = (int)data["pendingFlags"];

            ChatSettingCurrent = (AccountChatType)(int)data["chatType"];
            ChatSettingBase = (AccountChatType)(int)data["chatTypeNonDegraded"];

            if (data.ContainsKey("numUnreadJags"))
            {
                NumUnreadJags = (int)data["numUnreadJags"];
            }
            else
            {
                NumUnreadJags = 0;
            }

            Gems = (int)data["gemCount"];
            Sapphires = (int)data["diamondCount"];

            //Usernames
            if (_user == null)
            {
                // The first Load builds the record through Create, which returns any record
                // already registered under that name. It then makes an AvatarInfo for AvatarId and
                // sets it as the current avatar.
                _user = UserInfo.Create((string)data["userName"], (UserNameStatus)(int)data["userNameStatus"], (int)data["userId"]);
                var avatarInfo = AvatarInfo.Create(User, AvatarId);
                avatarInfo.avName = (string)data["avName"];
                User.CurrentAvInfo = avatarInfo;
            }
            else
            {
                // Later Loads keep the existing name and current avatar and refresh only status
                // and id. The sfsUserId setter moves the record's id index entry.
                _user.userNameStatus = (UserNameStatus)(int)data["userNameStatus"];
                _user.sfsUserId = (int)data["userId"];
            }

            _user.accountType = (AccountType)(int)data["accountType"];
            _user.isGuide = IsGuide;

            //Limits
            MaxAvatars = (int)data["maxAvatars"];
            MaxClothingItems = (int)data["maxClothingItems"];
            MaxDenItems = (int)data["maxDenItems"];
            MaxDenRooms = (int)data["maxDenRooms"];
            MaxGifts = (int)data["maxGifts"];
            MaxTradeItems = (int)data["maxTradeItems"];

            //Purchases
            PurchasedIAPDefIds = new HashSet<string>();
            // Each of these sets is rebuilt on every Load, so entries from an earlier session do
            // not carry over.
            var iapDefIds = ((string)data["iapDefIds"]).Split('|');
            foreach (string defId in iapDefIds)
            {
                PurchasedIAPDefIds.Add(defId);
            }

            UnlockedAvatarDefIds = new HashSet<string>();
            var unlockedAvatarsIds = ((string)data["unlockedAvatars"]).Split('|');
            foreach (string defId in unlockedAvatarsIds)
            {
                UnlockedAvatarDefIds.Add(defId);
            }

            UnlockedDenRoomDefIds = new HashSet<string>();
            var unlockedDenRoomIds = ((string)data["unlockedDenRooms"]).Split('|');
            foreach (string defId in unlockedDenRoomIds)
            {
                UnlockedDenRoomDefIds.Add(defId);
            }

            //E-Books
            _ebooks = new HashSet<string>();
            // Optional; each array element is stored as its ToString text, and without the key the
            // player owns no ebooks.
            if (data.ContainsKey("ebooks"))
            {
                var ebooksJSONData = data["ebooks"];
                int ebookCount = ebooksJSONData.Count;

                for (int i = 0; i < ebookCount; i++)
                {
                    _ebooks.Add(ebooksJSONData[i].ToString());
                }
            }

            // Reset on every Load, so the shard is unknown until set again.
            Shard = -1;

            NetworkManager.SessionID = (int)data["sessionId"];
        }

        /// <summary>
        /// Drops the user record, user vars, hunts and gifts. Currency, limits and flags are left
        /// as they are until the next Load overwrites them.
        /// </summary>
        public static void Clear()
        {
            _user = null;
            _userVars.Clear();
            _treasureHuntDefIdsCompletedToday.Clear();
            _gifts.Clear();
            Shard = -1;
            ParentEmail = null;
            AccountExpirationDaysLeft = 0;
            PersistentEmoteTimer = 0f;
            IsTradeAndGiftingSuspended = false;
            AvatarSlotsAvailableFlags = 0;
        }

        /// <summary>
        /// Returns 0 for a user var never stored.
        /// </summary>
        public static int GetUserVar(string inDefID)
        {
            int userVarValue = 0;
            _userVars.TryGetValue(inDefID, out userVarValue);
            return userVarValue;
        }

        public static bool GetUserVarBit(string inDefID, int inBit)
        {
            int userVarValue = 0;
            _userVars.TryGetValue(inDefID, out userVarValue);
            // Isolates one bit. For value 10 (binary 1010), bit 1 gives (10 & 2) >> 1 = 1, so
            // true; bit 2 gives 0, so false.
            return (((userVarValue & (1 << inBit)) >> inBit) == 0) ? false : true;
        }

        /// <summary>
        /// The def must exist in the user-var chart or only a warning is logged. From the server,
        /// inValue is stored as the whole value and inBitState is ignored. Otherwise the change
        /// goes to UserVarHandler and _userVars is not touched here; the bit properties pass a bit
        /// index as inValue.
        /// </summary>
        public static void SetUserVar(string inDefID, int inValue, bool inBitState = true, bool inFromServer = false)
        {
            var varDef = ChartDataObject<UserVarDef, UserVarsChartData>.GetDefWithDefID(inDefID, true);
            if (varDef != null)
            {
                if (inFromServer == true)
                {
                    _userVars[inDefID] = inValue;
                }
                else
                {
                    UserVarHandler.SetUserVar(inDefID, inValue, inBitState);
                }
            }
            else
            {
                Dbg.LogWarning("Could not set UserVar " + inDefID + " because it doesn't exist");
            }
        }

        public static void AddEBook(string inDefId)
        {
            _ebooks.Add(inDefId);
        }

        public static bool HasEBook(string inDefId)
        {
            return _ebooks.Contains(inDefId);
        }

        /// <summary>
        /// Dispatches on the runtime def type, trying avatar accessory, then den accessory, then
        /// den room. Any other type adds nothing and returns null. inColorIndex picks a row of
        /// colorDefIDs, and that row needs at least four entries. Room is not checked here.
        /// </summary>
        public static ItemInfo AddItemToInventory(PurchasableDef inDef, int inColorIndex, int inInvIndex)
        {
            var avatarAccDef = inDef as AvatarAccessoryDef;
            if (avatarAccDef != null)
            {
                var accInfo = new AvatarAccessoryInfo();
                accInfo.def = avatarAccDef;
                accInfo.invIndex = inInvIndex;
                accInfo.color1DefID = avatarAccDef.colorDefIDs[inColorIndex][0];
                accInfo.color2DefID = avatarAccDef.colorDefIDs[inColorIndex][1];
                accInfo.color3DefID = avatarAccDef.colorDefIDs[inColorIndex][2];
                accInfo.color4DefID = avatarAccDef.colorDefIDs[inColorIndex][3];

                // now that the acc is a sharable resource per avatar, equip new accs on the user's last equipped avatar
                accInfo.SetEquipped(UserInfo.Me.User.CurrentAvInfo.invIndex, EnvironmentType.Land, true);
                accInfo.SetEquipped(UserInfo.Me.User.CurrentAvInfo.invIndex, EnvironmentType.Ocean, false);

                User.avatarAccessories.Add(accInfo);

                return accInfo;
            }

            var denAccDef = inDef as DenAccessoryDef;
            if (denAccDef != null)
            {
                var accInfo = new DenAccessoryInfo();
                accInfo.def = denAccDef;
                accInfo.invIndex = inInvIndex;
                accInfo.color1DefID = denAccDef.colorDefIDs[inColorIndex][0];
                accInfo.color2DefID = denAccDef.colorDefIDs[inColorIndex][1];
                accInfo.color3DefID = denAccDef.colorDefIDs[inColorIndex][2];
                accInfo.color4DefID = denAccDef.colorDefIDs[inColorIndex][3];

                User.denAccessories.Add(accInfo);

                return accInfo;
            }

            var denDef = inDef as DenDef;
            if (denDef != null)
            {
                var denInfo = new DenRoomItemInfo();
                denInfo.def = denDef;
                denInfo.invIndex = inInvIndex;
                User.denRooms.Add(denInfo);

                return denInfo;
            }

            return null;
        }

        /// <summary>
        /// Same search as the instance method of that name, on the local player's record, which
        /// must be set.
        /// </summary>
        public static DenAccessoryInfo GetDenAccessoryByInvIndex(int inInvIndex)
        {
            if (User.denAccessories != null)
            {
                for (int i = 0; i < User.denAccessories.Count; i++)
                {
                    DenAccessoryInfo accInfo = User.denAccessories[i];
                    if (accInfo.invIndex == inInvIndex)
                    {
                        return accInfo;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Matches den rooms by inventory index on the local player's record, which must be set
        /// before this is called.
        /// </summary>
        public static void RemoveDenRoomFromInventory(int inInvIndex)
        {
            for (int i = 0; i < User.denRooms.Count; i++)
            {
                if (User.denRooms[i].invIndex == inInvIndex)
                {
                    User.denRooms.RemoveAt(i);
                }
            }
        }

        public static void RemoveDenAccessoryFromInventory(int inInvIndex)
        {
            for (int i = 0; i < User.denAccessories.Count; i++)
            {
                if (User.denAccessories[i].invIndex == inInvIndex)
                {
                    User.denAccessories.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Clears the avatar from the list first, then from the id lookup, found by inventory index
        /// since the lookup is keyed by avatar id.
        /// </summary>
        public static void RemoveAvatarFromInventory(int inInvIndex)
        {
            for (int i = 0; i < User.Avatars.Count; i++)
            {
                if (User.Avatars[i].invIndex == inInvIndex)
                {
                    User.Avatars.RemoveAt(i);
                }
            }
            // The id lookup is searched on its own, as the "ak" reply has already taken the avatar
            // off the list; once out of it, GetAvatarById and AddAvatar no longer see the avatar.
            foreach (AvatarInfo avInfo in User._avatarById.Values)
            {
                if (avInfo.invIndex == inInvIndex)
                {
                    // Removing during a foreach over the dictionary would make the next step of
                    // the loop throw, so the loop stops right after the removal.
                    User._avatarById.Remove(avInfo.id);
                    break;
                }
            }
        }

        /// <summary>
        /// Removes the accessory data, then its attached models on the local avatar and the viewer
        /// preview, then any trade item with the same inventory index.
        /// </summary>
        public static void RemoveAvatarAccessoryFromInventory(int inInvIndex)
        {
            AvatarAccessoryInfo removedAccInfo = null;
            for (int i = 0; i < User.avatarAccessories.Count; i++)
            {
                if (User.avatarAccessories[i].invIndex == inInvIndex)
                {
                    removedAccInfo = User.avatarAccessories[i];
                    User.avatarAccessories.RemoveAt(i);
                    break;
                }
            }

            // Scene objects are touched only when an accessory was actually removed and a local
            // avatar exists; the viewer preview check sits inside, so it is skipped too without a
            // local avatar.
            if (removedAccInfo != null && Avatar_Local.instance != null)
            {
                Actor_AttachedAccessory attachedAcc = Avatar_Local.instance.actor.GetAttachedAccessoryWithInfo(removedAccInfo);
                if (attachedAcc != null)
                {
                    Avatar_Local.instance.actor.RemoveAttachedAccessory(attachedAcc);
                    // Refreshing right after the removal keeps the shown mesh from still using the
                    // detached accessory, and Destroy comes last once nothing refers to it.
                    Avatar_Local.instance.actor.UpdateAttachedAccessoriesForCurrentMesh();

                    attachedAcc.Destroy();
                }
                if (UI_AvatarViewer.instance != null && UI_AvatarViewer.instance.spawnedPlayer != null)
                {
                    attachedAcc = UI_AvatarViewer.instance.spawnedPlayer.GetAttachedAccessoryWithInfo(removedAccInfo);
                    if (attachedAcc != null)
                    {
                        UI_AvatarViewer.instance.spawnedPlayer.RemoveAttachedAccessory(attachedAcc);
                        UI_AvatarViewer.instance.spawnedPlayer.UpdateAttachedAccessoriesForCurrentMesh();

                        attachedAcc.Destroy();
                    }
                }
            }

            // Runs even when no accessory matched, so tradeItems must be set.
            User.RemoveTradeItem(inInvIndex);
        }

        /// <summary>
        /// Only gems and sapphires are updated; any other currency type, tickets included, is
        /// ignored.
        /// </summary>
        public static void UpdateCurrency(int inNewBalance, CurrencyType inCurrencyType)
        {
            if (inCurrencyType == CurrencyType.Gems)
            {
                Gems = inNewBalance;
            }
            else if (inCurrencyType == CurrencyType.Sapphires)
            {
                Sapphires = inNewBalance;
            }
        }

        /// <summary>
        /// Funds are checked before room, and both must pass.
        /// </summary>
        public static bool CanPurchase(PurchasableDef inDef)
        {
            bool hasFunds = CanAfford(inDef);

            if (hasFunds == false)
            {
                return false;
            }

            return CanFitInInventory(inDef);

        }

        public static bool CanAfford(PurchasableDef inDef)
        {
            // will return false if not enough currency
            return (GetBalanceIfPurchase(inDef) >= 0);
        }

        /// <summary>
        /// Gem-priced avatars cost more per copy already owned: with 1000 gems, cost 200 and 2
        /// owned, 1000 - 3 * 200 = 400. A null def gives -1, so CanAfford fails. Any type other
        /// than gems or sapphires is charged against Tickets.
        /// </summary>
        public static int GetBalanceIfPurchase(PurchasableDef inDef)
        {
            if (inDef != null)
            {
                CurrencyType theType = inDef.storeCurrencyType;

                if (theType == CurrencyType.Gems)
                {
                    if (inDef is AvatarDef && User != null)
                    {
                        // pay 1X for first slot, then 2X, 3X, 4X, 5X, etc.
                        return Gems - ((1 + GetNumAvatarsWithDefID(inDef.defID)) * inDef.storeCost);
                    }
                    else
                    {
                        return Gems - inDef.storeCost;
                    }
                }
                else if (theType == CurrencyType.Sapphires)
                {
                    return Sapphires - inDef.storeCost;
                }
                else
                {
                    return Tickets - inDef.storeCost;
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Checks for room for one more: 49 items against a limit of 50 fits, 50 does not. Reads
        /// _user directly, so the record must exist. Any other def type gives false.
        /// </summary>
        public static bool CanFitInInventory(PurchasableDef inDef)
        {
            if (inDef is AvatarAccessoryDef)
            {
                return (_user.avatarAccessories.Count + 1) <= MaxClothingItems;
            }
            else if (inDef is DenAccessoryDef)
            {
                return (_user.denAccessories.Count + 1) <= MaxDenItems;
            }
            else if (inDef is AvatarDef)
            {
                return (_user.Avatars.Count + 1) <= MaxAvatars;
            }
            else if (inDef is DenDef)
            {
                return (_user.denRooms.Count + 1) <= MaxDenRooms;
            }

            return false;
        }

        /// <summary>
        /// Counts the local player's avatars with that def id, or 0 when there is no user record.
        /// </summary>
        public static int GetNumAvatarsWithDefID(string inDefID)
        {
            int count = 0;

            if (User != null && User.Avatars != null)
            {
                for (int i = 0; i < User.Avatars.Count; i++)
                {
                    if (User.Avatars[i].defID == inDefID)
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        public static bool HasAvatarOfAnyType(List<string> inAvatarDefIds)
        {
            if (inAvatarDefIds.Count == 0)
            {
                // no valid avatars, no exclusivity, just always return true.
                return true;
            }

            for (int i = 0; i < inAvatarDefIds.Count; i++)
            {
                for (int j = 0; j < UserInfo.Me.User.Avatars.Count; j++)
                {
                    if (UserInfo.Me.User.Avatars[j].defID == inAvatarDefIds[i])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the string overload, an empty list gives false here, because the inner loop never
        /// runs.
        /// </summary>
        public static bool HasAvatarOfAnyType(List<AvatarDef> inAvatarDefs)
        {
            for (int i = 0; i < UserInfo.Me.User.Avatars.Count; i++)
            {
                for (int j = 0; j < inAvatarDefs.Count; j++)
                {
                    if (inAvatarDefs[j].defID == UserInfo.Me.User.Avatars[i].defID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
