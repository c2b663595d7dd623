/// <summary>
/// String names for events passed to MessageDispatcher; TutorialUIManager, for example, listens on
/// OnHUDToggleColliders. Senders and listeners use the string value, which for several constants
/// differs from the constant's name: OnBuddyList is "OnBuddyListReceived", OnBlockList is
/// "OnBlockListReceived", OnCurrencyUpdated is "OnCurrencyUpdate", OnHudButtonPress is
/// "OnHUDButtonPress" and IAPPurchaseResponse is "OnIAP". Every value is currently distinct, and a
/// new constant needs a value not already used.
/// </summary>
public static class EventID
{
	public const string CoreLoaded = "CoreLoaded";
	public const string CoreReset = "CoreReset";
	public const string LevelLoaded = "LevelLoaded";
	public const string FirstWorldInit = "FirstWorldInit";
	public const string OnLogin = "OnLogin";
	public const string AvatarCreated = "AvatarCreated";
	public const string AvatarDestroyed = "AvatarDestroyed";
	public const string MyAvatarChanged = "MyAvatarChanged";
	public const string OnBuddyRenamed = "OnBuddyRenamed";
	public const string OnBlockedUserRenamed = "OnBlockedUserRenamed";
	public const string OnBuddyList = "OnBuddyListReceived";
	public const string OnBlockList = "OnBlockListReceived";
	public const string OnBuddyAdded = "OnBuddyAdded";
	public const string OnBuddyRemoved = "OnBuddyRemoved";
	public const string OnBuddyStatusChanged = "OnBuddyStatusChanged";
	public const string OnUserBlocked = "OnUserBlocked";
	public const string OnUserUnblocked = "OnUserUnblocked";
	public const string OnCurrencyUpdated = "OnCurrencyUpdate";
	public const string OnCurrencyGifted = "OnCurrencyGifted";
	public const string OnBadgeSettingChange = "OnBadgeSettingChange";
	public const string OnHUDToggleColliders = "OnHUDToggleColliders";
	public const string OnHudButtonPress = "OnHUDButtonPress";
	public const string OnAvatarCustomizer = "OnAvatarCustomizer";
	public const string OnAvatarCustomizerClose = "OnAvatarCustomizerClose";
	public const string OnDenModified = "OnDenModified";
	public const string RuntimeAudioDestroy = "RuntimeAudioDestroy";
	public const string AvatarSelectionClose = "AvatarSelectionClose";
	public const string AvatarSelectionOpen = "AvatarSelectionOpen";
	public const string IAPPurchaseResponse = "OnIAP";
	public const string OnJagList = "OnJagList";
}
