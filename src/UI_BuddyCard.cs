/*
 * A profile card for another user. It shows their avatar render, name, buddy and block state,
 * current room, den lock, language flag, trade list and PvP game list. Open or OpenBundled finds
 * or loads the window and then calls SetBuddyInfo. If the avatar data is missing, SetBuddyInfo
 * requests it and runs again when the reply arrives. Network replies (Network.br, Network.dpg,
 * Network.tl) fill the room, den and trade fields that the button handlers read. OnOpen registers
 * the message listeners and sets the static instance, OnClose removes them, and MUpdate re-polls
 * the buddy room every few seconds while the card is visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;

public class UI_BuddyCard : UIWindow {
	/// <summary>
	/// MUpdate polls only while this group is active, so ToggleVisibility also pauses the polling.
	/// </summary>
	public GameObject groupOnOff;
	
	[SerializeField] private UILabel _userName;
	[SerializeField] private UILabel _avatarName;
	[SerializeField] private UISprite _avatarNameBG;
	[SerializeField] private GameObject _addBuddyIcon;
	[SerializeField] private GameObject _deleteBuddyIcon;

	[SerializeField] private UITexture _flagIcon;

	public UI_SpinWithMouse spinScript;

	public UIButton buttonJoinRoom;
	public UIButton buttonVisitDen;
	public GameObject groupIsBlocked;
	public GameObject groupIsNotBlocked;
	public GameObject groupRenderTextOff;
	public GameObject groupVisitDenLocked;
	public UITexture renderTexture;
	public bool otherAvatarShown = false;
	public GameObject groupCantJag;
	public GameObject groupIsGuest;
	public GameObject groupAvatarLoading;
	
	/// <summary>
	/// The room name from the last Network.br reply, with any "#" suffix and "@" part removed;
	/// OnBuddyRoom turns it into the level name for the def lookup.
	/// </summary>
	private string _buddyRoomName = string.Empty;
	/// <summary>
	/// Everything before "@", plus "@" and the node when the reply carried one; this full form is
	/// what joining and auto-login use.
	/// </summary>
	private string _buddyRoomNameWithNodeAndShard = string.Empty;
	/// <summary>
	/// The text after "@" in the room name, or this client's own ServerIP when there is none;
	/// IsOnMyServer compares against it.
	/// </summary>
	private string _buddyNodeIP = string.Empty;
	private string _buddyDisplayName = string.Empty;
	/// <summary>
	/// Null when the room is unknown or has no name; UpdateTeleportToButton then applies no
	/// avatar-type restriction.
	/// </summary>
	private LevelDef _buddyRoomLevelDef;
	/// <summary>
	/// False when the server reports the room as "Unknown"; the same value sets IsOnline.
	/// </summary>
	private bool _isValidRoomName;
	/// <summary>
	/// The buddy's language from Network.br, reset to English in OnOpen; when it differs from the
	/// local account language, a flag is shown and joining goes through the language-switch popup.
	/// </summary>
	private LanguageId _language;
	public bool IsOnline;
	private bool lastFrameOtherAvatarShown;
	/// <summary>
	/// Seconds left until the next poll in MUpdate; each time it runs out it is set back to
	/// timerDuration.
	/// </summary>
	float timer = 5.0f;
	float timerDuration = 5.0f;
	
	/// <summary>
	/// Starts as true so Visit Den stays disabled until OnDenLockGet reports the real state.
	/// </summary>
	bool _denLocked = true;

	/// <summary>
	/// Set in OnOpen and cleared in OnClose; MUpdate polls only while it is set.
	/// </summary>
	public static UI_BuddyCard instance = null;
	public AvatarInfo AvatarInfo{ get; private set; }
	public UserInfo UserInfo{ get; private set; }
	public BuddyInfo BuddyInfo { get; private set; }
	/// <summary>
	/// True exactly when BuddyManager returned a BuddyInfo for this user, so each refresh of
	/// BuddyInfo also changes buddy status.
	/// </summary>
	public bool IsBuddy { get { return this.BuddyInfo!=null; } }
	public bool IsBlocked { get; private set; }
	public bool IsOnMyServer { get { return this._buddyNodeIP == NetworkManager.ServerIP; } }
	
	/// <summary>
	/// Counts the timer down by the frame time. When it drops below zero, it is set back to 5
	/// seconds, BuddyInfo is reloaded from BuddyManager, and a new buddy-room request goes out; the
	/// reply updates the location and buttons through OnBuddyRoom. At 60 frames a second this is
	/// about every 300 frames.
	/// </summary>
	public override void MUpdate() {
		base.MUpdate();
		if( instance != null && groupOnOff.activeSelf && timer >= 0.0f ) {
			timer -= Time.deltaTime;
			if( timer < 0.0f ) {
				timer = timerDuration;

				this.BuddyInfo = SingletonManagerBase<BuddyManager>.instance.GetBuddyByUserName( this.UserInfo.GetUserName( false ) );
				BuddyXtHandler.RequestBuddyRoom( this.UserInfo.GetUserName( false ) );
			}
		}
	}

	/// <summary>
	/// On phones the game grid uses larger cells, three per row.
	/// </summary>
	public override void MAwake() {
		base.MAwake();
		if( SingletonManagerBase<PlatformManager>.instance.IsPhone() ) {
				gameList.grid.cellWidth = 250.0f;
				gameList.grid.cellHeight = 280.0f;
				gameList.grid.maxPerLine = 3;
		}
	}
	
	/// <summary>
	/// Serialized so the trade-list widgets can be assigned in the inspector; tradeListOpen is the
	/// open/closed state that ToggleTradeList flips.
	/// </summary>
	[System.Serializable] 
	public class BuddyCardTradeList {
		public UIGrid grid;
		public UIScrollView scrollView;
		public UI_Trade_Item itemPrefab;
		public GameObject groupTradeListClose;
		public GameObject groupTradeListOpen;
		public bool tradeListOpen;
		public int tempNumberOfItems;
		public GameObject groupTradeLoading;
		public GameObject groupTradeList;
		public UIWidget[] tradeAnchoredObjects;
		public GameObject groupNoItems;
	}
	
	/// <summary>
	/// Same as the trade list, for the PvP game list; gameListOpen is flipped by ToggleGameList.
	/// </summary>
	[System.Serializable] 
	public class BuddyCardGameList {
		public UIGrid grid;
		public UIScrollView scrollView;
		public UI_GameItem itemPrefab;
		public GameObject groupGameListClose;
		public GameObject groupGameListOpen;
		public bool gameListOpen;
		public int tempNumberOfItems;
		public GameObject groupTradeLoading;
		public GameObject groupGameList;
		public GameObject groupNoItems;
	}
	
	public BuddyCardTradeList tradeList;
	public GameObject groupCantTrade;
	public BuddyCardGameList gameList;
	
	/// <summary>
	/// Stops a second trade-list request from going out for the same user; SetBuddyInfo, OnOpen and
	/// OnTradeResponse clear it.
	/// </summary>
	bool _requestedTradeList = false;
	/// <summary>
	/// Sends nothing until AvatarInfo is known. Otherwise it requests the list, waits for
	/// Network.tl (OnTradeList removes the listener again), and shows the loading group until the
	/// reply arrives.
	/// </summary>
	private void RequestTradeList() {
		if( !_requestedTradeList && this.AvatarInfo != null ) {
			TradeXtHandler.RequestTradeList( this.UserInfo.GetUserName( false ) );
			MessageDispatcher.AddListener("Network.tl", OnTradeList);
			_requestedTradeList = true;	
			LoadingTradeList( true );		
		}
	}

	[System.Serializable]
	public struct CurrentLocation {
		public GameObject groupCurrentLocation;
		public UILabel label;
		public GameObject groupLoading;
	}
	

	public GameObject groupHide;
	public GameObject groupIsOnline;
	public UISprite spriteBG;
	public CurrentLocation currentLoc;
	
	
	/// <summary>
	/// The display form (argument true) is also kept in _buddyDisplayName for the language-switch
	/// popup text.
	/// </summary>
	public void UpdateUserName() {
		_buddyDisplayName = this.UserInfo.GetUserName( true );
		_userName.text = _buddyDisplayName;
	}
	
	/// <summary>
	/// The add icon shows for non-buddies. The delete icon shows only for buddies who are not
	/// GuestJammer. The location group shows only for buddies. It also refreshes the Jag and visit
	/// groups.
	/// </summary>
	public void UpdateBuddyAddOrRemoveButton() {
		SharedUtils.SetActiveUI(_addBuddyIcon, !this.IsBuddy);
		SharedUtils.SetActiveUI(_deleteBuddyIcon, this.IsBuddy && (this.UserInfo.userNameStatus != UserNameStatus.GuestJammer));
		UpdateCanJag();
		SharedUtils.SetActiveUI(currentLoc.groupCurrentLocation, this.IsBuddy);
	}
	
	public void UpdateBlockButton() {
		SharedUtils.SetActiveUI(groupIsBlocked, this.IsBlocked);
		SharedUtils.SetActiveUI(groupIsNotBlocked, !this.IsBlocked);
	}
	
	/// <summary>
	/// Enabled only when all hold: the room is known, the user is a buddy, the buddy is online, and
	/// either there is no level def or the local player owns one of its allowed avatar types.
	/// OnBuddyRoom may disable it again afterwards for game rooms.
	/// </summary>
	public void UpdateTeleportToButton() {
		buttonJoinRoom.isEnabled = this._isValidRoomName && this.IsBuddy && this.BuddyInfo.IsOnline
			&& (this._buddyRoomLevelDef == null || global::UserInfo.Me.HasAvatarOfAnyType( _buddyRoomLevelDef.allowedAvatars ));
	}

	/// <summary>
	/// Looks up the UserInfo by name and passes it on.
	/// </summary>
	public void SetBuddyInfo(string inUserName) {
		SetBuddyInfo( global::UserInfo.GetByUserName( inUserName ) );
	}
	
	/// <summary>
	/// Fills the card for a user. If the avatar data is missing it requests it and returns here
	/// through OnAvatarGet; otherwise it shows the avatar and asks for the den lock. It then
	/// reloads block and buddy state before the Update* calls, because they read IsBuddy and
	/// IsBlocked. Last, it resets the trade list and den lock and requests the current room.
	/// </summary>
	public void SetBuddyInfo(UserInfo inUser) {
		// Set buddy info
		this.UserInfo = inUser;
		if( inUser != null ) {
			this.AvatarInfo = inUser.CurrentAvInfo;
		}

		// The avatar has not been fetched yet. Request it, and wait for either "Network.ag" (data
		// for this user) or "Network.v" (failure). Whichever comes first removes both listeners, so
		// only one of them ever acts.
		if( this.AvatarInfo == null || !this.AvatarInfo.HasData ) {
			// Request Avatar Data
			AvatarXtHandler.RequestAvatarGet( inUser.GetUserName( false ), false );
			// Clears the avatar name while loading and re-anchors its background to the empty
			// label.
			_avatarName.text = string.Empty;
			_avatarNameBG.ResetAndUpdateAnchors();
			// Both handlers are declared first so that each delegate can remove the other.
			MessageHandler initCallback = null;
			MessageHandler avatarGetHandler = null;
			avatarGetHandler = delegate(IMessage message) {
				AvatarInfo avInfo = (AvatarInfo)((DictionaryMessage)message)["avInfo"];
				// "Network.ag" may carry another user's avatar. Only a match re-enters SetBuddyInfo
				// and removes both listeners; others leave the card waiting.
				if( avInfo.userName == inUser.GetUserName(false) ) {
					// OnAvatarGet calls SetBuddyInfo again with the loaded user; this time it
					// takes the else branch.
					OnAvatarGet(avInfo);
					MessageDispatcher.RemoveListener("Network.ag", avatarGetHandler);
					MessageDispatcher.RemoveListener("Network.v", initCallback);
				}
			};
			initCallback = delegate(IMessage message) {
				// The message carries a bool. On an error the user is offered a reconnect; either
				// way the card closes.
				bool wasError = (bool)((DataMessage)message).data;
				MessageDispatcher.RemoveListener("Network.v", initCallback);
				MessageDispatcher.RemoveListener("Network.ag", avatarGetHandler);

				if( wasError ) {
					WindowManager.QueuePopupYesNo(LocalizationChartData.GetString("21125"), LocalizationChartData.GetString("21054"), 
					                           delegate(string button) {
						if( button == "btn_yes" ) {
							// Disconnect and go to login
							NetworkManager.Disconnect(DisconnectReason.Manual);
							// Makes the login window log in by itself once the login level has
							// loaded.
							UI_Window_Account_Login.AutoLoginOnNextOpen = true;
							SingletonManagerBase<LevelManager>.instance.TeleportToLevel( SingletonManagerBase<GlobalSettingsManager>.instance.loginLevelID );//load login level with login window open
						}
					}, LocalizationChartData.GetString("20491"), LocalizationChartData.GetString("17580"));
					Close();
				} else {
					WindowManager.QueuePopupOK( LocalizationChartData.GetString("21124") );
					Close();
				}
			};
			MessageDispatcher.AddListener("Network.ag", avatarGetHandler);
			MessageDispatcher.AddListener("Network.v", initCallback);
		}
		else {
			// The avatar is loaded: the viewer renders it for the buddy card, and the spin script
			// rotates the spawned model.
			UI_BuddyViewer.instance.Refresh(this.AvatarInfo, false, false, false, QualityLevel.Medium, QualityLevel.High, UI_BuddyViewer.SpawnedPlayerTransform.buddyCard);

			spinScript.target = UI_BuddyViewer.instance.spawnedBuddyCardAvatar.transform;
			_avatarName.text = this.AvatarInfo.avName;
			
			// Check if den is locked
			DenXtHandler.RequestDenLockGet( this.AvatarInfo.userName );

		}

		this.IsBlocked = SingletonManagerBase<BuddyManager>.instance.IsBlocked( inUser.GetUserName( false ) );
		
		// Update Text
		this.UpdateUserName();
		
		// A non-null result means this user is a buddy, which the button updates below depend on.
		this.BuddyInfo = SingletonManagerBase<BuddyManager>.instance.GetBuddyByUserName( inUser.GetUserName( false ) );
		
		// Update Buddy List
		if( this.BuddyInfo != null ) {
			// Keeps the buddy list row for this user in step if that window exists.
			UI_BuddyList window = WindowManager.GetWindow( "UI_Window_BuddyList" ) as UI_BuddyList;
			if( window ) {
				window.UpdateRow( inUser.GetUserName( false ) );
			}
		}
		
		this.UpdateTeleportToButton();
		this.UpdateBuddyAddOrRemoveButton();
		this.UpdateBlockButton();
		UpdateCanJag();

		// trade list
		if( _requestedTradeList == true )
			_requestedTradeList = false;
		// The request guard was cleared above, so an already open trade list asks again for the
		// new user's items.
		if( tradeList.tradeListOpen == true ) {
			RequestTradeList();
		}
		// Removes the previous user's trade items from the grid.
		foreach( Transform trans in tradeList.grid.transform ) {
			Destroy( trans.gameObject );
		}
		//Request Den Locked
		_denLocked = true;
		SharedUtils.SetActiveUI(groupVisitDenLocked, _denLocked);
		buttonVisitDen.enabled = !_denLocked;

		// The loading indicator stays on until OnBuddyRoom calls UpdateOnlineOffline.
		SharedUtils.SetActiveUI(currentLoc.groupLoading, true);
		BuddyXtHandler.RequestBuddyRoom( inUser.GetUserName( false ) );

	}

	private void OnAvatarGet( AvatarInfo avInfo ) {
		if( avInfo != null ) {
			// A null avatar leaves the card as it is.
			this.SetBuddyInfo( avInfo.userInfo );
		}
	}

	/// <summary>
	/// Clears the room strings left from the previous user and registers the listeners that OnClose
	/// removes. The render texture is taken from the viewer, and the den is marked locked until its
	/// reply. The avatar loading overlay is hidden after one second through Invoke, whether or not
	/// the avatar has loaded.
	/// </summary>
	protected override void OnOpen() {
		base.OnOpen();
		SharedUtils.SetActiveUI(groupAvatarLoading, true);
		instance = this;
		_buddyRoomNameWithNodeAndShard = string.Empty;
		_buddyRoomName = string.Empty;
		_buddyNodeIP = string.Empty;
		_buddyDisplayName = string.Empty;
		_language = LanguageId.English;

		// Register events
		MessageDispatcher.AddListener("OnBuddyAdded", OnBuddyAdded);
		MessageDispatcher.AddListener("OnBuddyRemoved", OnBuddyRemoved);
		MessageDispatcher.AddListener("OnBuddyRenamed", OnBuddyRenamed);
		MessageDispatcher.AddListener("OnUserBlocked", OnUserBlocked);
		MessageDispatcher.AddListener("OnUserUnblocked", OnUserUnblocked);
		MessageDispatcher.AddListener("OnBlockedUserRenamed", OnBlockedUserRenamed);
		MessageDispatcher.AddListener("AvatarCreated", OnAvatarCreated);
		MessageDispatcher.AddListener("AvatarDestroyed", OnAvatarDestroyed);

		MessageDispatcher.AddListener("Network.dpg", OnDenLockGet);
		MessageDispatcher.AddListener("Network.br", OnBuddyRoom);
		MessageDispatcher.AddListener("Network.tr", OnTradeResponse);
		MessageDispatcher.AddListener("Network.fd", OnDisciplined);
		MessageDispatcher.AddListener("Network.OnSfsConnectionLost", OnConnectionLost);
		UpdateCanTrade();

		// MOnDisable sets this back to null.
		renderTexture.mainTexture = UI_BuddyViewer.instance.renderTextureBuddyCard;
		_requestedTradeList = false;

		UpdateBlockButton();
		
		SetupAvatarViewer(true);
		
		// Analytics are sent only when an AnalyticsManager exists.
		if( SingletonManagerBase<AnalyticsManager>.instance != null ) {
			AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID( "17472", true );
			SingletonManagerBase<AnalyticsManager>.instance.AJEvent( analyticsDef );
		}

		//Request Den Locked
		_denLocked = true;
		SharedUtils.SetActiveUI(groupVisitDenLocked, _denLocked);
		buttonVisitDen.enabled = !_denLocked;
		Invoke ("DisableAvatarLoading", 1.0f);

	}

	void DisableAvatarLoading() {
		SharedUtils.SetActiveUI(groupAvatarLoading, false);
	}

	/// <summary>
	/// Destroys the trade-list items and detaches the render texture when the card is disabled.
	/// </summary>
	public override void MOnDisable() {
		base.MOnDisable();
		int numChild = tradeList.grid.transform.childCount;
		for (int ii = 0; ii < numChild; ii++) {
			Destroy (tradeList.grid.transform.GetChild (ii).gameObject);
		}
		renderTexture.mainTexture = null;
	}
	
	/// <summary>
	/// The den counts as locked only when the server says so and the user is not a buddy. For
	/// example, status true with IsBuddy true gives _denLocked false, so buddies can always visit.
	/// </summary>
	private void OnDenLockGet(IMessage inMsg) {
		DictionaryMessage dictMessage = (DictionaryMessage)inMsg;
		bool status = (bool)dictMessage["status"];
		_denLocked = status && !this.IsBuddy;
		SharedUtils.SetActiveUI(groupVisitDenLocked, _denLocked);
		buttonVisitDen.enabled = !_denLocked;
		Dbg.Log( "******** OnDenLockGet DenLocked: " + _denLocked );
	}

	/// <summary>
	/// Removes each listener that OnOpen added and clears instance, which stops the MUpdate
	/// polling. Open lists are closed through their toggles so their flags are false on the next
	/// open.
	/// </summary>
	protected override void OnClose() {
		base.OnClose();
		instance = null;
		// Unregister events
		MessageDispatcher.RemoveListener("OnBuddyAdded", OnBuddyAdded);
		MessageDispatcher.RemoveListener("OnBuddyRemoved", OnBuddyRemoved);
		MessageDispatcher.RemoveListener("OnBuddyRenamed", OnBuddyRenamed);
		MessageDispatcher.RemoveListener("OnUserBlocked", OnUserBlocked);
		MessageDispatcher.RemoveListener("OnUserUnblocked", OnUserUnblocked);
		MessageDispatcher.RemoveListener("OnBlockedUserRenamed", OnBlockedUserRenamed);
		MessageDispatcher.RemoveListener("AvatarCreated", OnAvatarCreated);
		MessageDispatcher.RemoveListener("AvatarDestroyed", OnAvatarDestroyed);
		MessageDispatcher.RemoveListener("Network.dpg", OnDenLockGet);
		MessageDispatcher.RemoveListener("Network.br", OnBuddyRoom);
		MessageDispatcher.RemoveListener("Network.tr", OnTradeResponse);
		MessageDispatcher.RemoveListener("Network.fd", OnDisciplined);
		MessageDispatcher.RemoveListener("Network.OnSfsConnectionLost", OnConnectionLost);
		
		// trade list
		if( tradeList.tradeListOpen == true )
			ToggleTradeList();

		// game list
		if( gameList.gameListOpen == true )
			ToggleGameList();
	}

	/// <summary>
	/// When the inbox is showing its yes/no buttons, the viewer and the spawned buddy avatar are
	/// left as they are.
	/// </summary>
	protected override void OnCloseComplete() {
		base.OnCloseComplete();
		if (UI_Inbox.instance != null && UI_Inbox.instance.groupYesNoButtons.activeSelf) {
			return;
		}
		UI_BuddyViewer.instance.isOn = false;
		UI_BuddyViewer.instance.DestroyBuddyCardPlayer();
	}
	
	/// <summary>
	/// The coroutine runs on SYBEVAN.instance because the card itself may not be loaded yet.
	/// </summary>
	public static void Open(string inToUserName) {
		SYBEVAN.instance.StartCoroutine( OpenBundled( global::UserInfo.GetByUserName( inToUserName ) ) );
	}
	
	public static void Open(UserInfo inUser) {
		SYBEVAN.instance.StartCoroutine( OpenBundled( inUser ) );
	}
	
	/// <summary>
	/// If the window is not loaded, waits for the bundle to load and takes the window from the
	/// callback; if it exists but is closed, opens it. Then it fills the card when a window was
	/// obtained.
	/// </summary>
	public static IEnumerator OpenBundled( UserInfo inUser ) {
		UI_BuddyCard window = WindowManager.GetWindow( "UI_Window_BuddyCard" ) as UI_BuddyCard;
		if( window == null ) {
			// Load the prefab
			yield return SYBEVAN.instance.StartCoroutine( WindowManager.OpenBundledWindow( "UI_Window_BuddyCard", delegate( UIWindow loadedWindow ) {
				window = loadedWindow as UI_BuddyCard;
			}));
		}
		else if( !window.IsOpen ) {
			window.Open();
		}

		// Set the user info
		if( window )
			window.SetBuddyInfo( inUser );
	}
	
	public void ToggleVisibility(bool inBool) {
		SharedUtils.SetActiveUI(this.groupOnOff, inBool);
	}
	
	private void SetupAvatarViewer(bool isBuddyCard) {
	}
	
	public void TurnOffRenderTexture() {
		SharedUtils.SetActiveUI(groupRenderTextOff, true);
		SharedUtils.SetActiveUI(renderTexture.gameObject, false);
	}
	
	public void TurnOnRenderTexture() {
		SharedUtils.SetActiveUI(groupRenderTextOff, false);
		SharedUtils.SetActiveUI(renderTexture.gameObject, true);
	}
	
	/// <summary>
	/// For a GuestJammer user, or when the local player's trading is suspended, only a popup is
	/// shown and the state stays the same. Otherwise the game list is closed first, so at most one
	/// list is open, and then the trade list flips; opening also requests the items and plays a
	/// sound.
	/// </summary>
	public void ToggleTradeList() {
		bool isGuest = this.UserInfo.userNameStatus == UserNameStatus.GuestJammer;
		if (isGuest) {
			WindowManager.QueuePopupOK(ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("21997"));
		} else if( global::UserInfo.Me.IsTradeAndGiftingSuspended ) {
			WindowManager.QueuePopupOK( ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("20349") );
		} else {
			// The two toggles call each other, but each checks the other's flag first. With the
			// game list open and the trade list closed, ToggleGameList sees the trade list closed
			// and does not call back, so the recursion stops after one level.
			if( gameList.gameListOpen == true )
				ToggleGameList();
	
			tradeList.tradeListOpen = !tradeList.tradeListOpen;
			SharedUtils.SetActiveUI(tradeList.groupTradeList, tradeList.tradeListOpen);
			SharedUtils.SetActiveUI(tradeList.groupTradeListClose, tradeList.tradeListOpen);
			SharedUtils.SetActiveUI(tradeList.groupTradeListOpen, !tradeList.tradeListOpen);
			if( tradeList.tradeListOpen == true ) {
					RequestTradeList();
					SingletonManagerBase<AudioManager>.instance.PlaySound( "20945", Vector3.zero, null, 0.0f, true );
					tradeList.tradeListOpen = true;
			}
		}
	}
	
	/// <summary>
	/// Closes the trade list first. Opening builds the game items; closing destroys them, so
	/// BuildGameList always starts from an empty grid.
	/// </summary>
	public void ToggleGameList() {

		if( tradeList.tradeListOpen == true )
			ToggleTradeList();

		gameList.gameListOpen = !gameList.gameListOpen;
		SharedUtils.SetActiveUI(gameList.groupGameList, gameList.gameListOpen);
		SharedUtils.SetActiveUI(gameList.groupGameListClose, gameList.gameListOpen);
		SharedUtils.SetActiveUI(gameList.groupGameListOpen, !gameList.gameListOpen);
		if( gameList.gameListOpen == true ) {
			BuildGameList();
			SingletonManagerBase<AudioManager>.instance.PlaySound( "20945", Vector3.zero, null, 0.0f, true );
		} else {
			int numChild = gameList.grid.transform.childCount;
			for( int ii = 0; ii < numChild; ii++ ) {
				Destroy( gameList.grid.transform.GetChild(ii).gameObject );
			}
		}
	}
	
	private void ResetTradeScoll() {
		tradeList.scrollView.ResetPosition();
	}
	
	private void ResetGameScroll() {
		gameList.scrollView.ResetPosition();
	}
	
	// trade
	public void BuildTradeList() {
		if( this.UserInfo.tradeItems != null ) {
			for( int ii = 0; ii < tradeList.grid.transform.childCount; ii++ ) {
				Destroy(tradeList.grid.transform.GetChild(ii).gameObject);
			}

			tradeList.scrollView.ResetPosition();
			
			foreach( TradeItem item in this.UserInfo.tradeItems ) {
				UI_Trade_Item inventoryItem = SharedUtils.Instance(tradeList.itemPrefab) as UI_Trade_Item;
				inventoryItem.transform.parent = tradeList.grid.transform;
				inventoryItem.transform.localPosition = SharedUtils.Zero;
				inventoryItem.transform.localScale = SharedUtils.One;
				inventoryItem.transform.localRotation = SharedUtils.Identity;
				inventoryItem.inventoryItemScale = 0.5f;
				inventoryItem.mode = UI_Trade_Item.Mode.Edit;
				UI_DragItem drag = inventoryItem.gameObject.GetComponent<UI_DragItem>();
				if(drag)
				{
					Destroy(drag);
				}
				SharedUtils.SetActiveUI(inventoryItem.spriteCloseIcon.gameObject, false);
				
				inventoryItem.SetListener( OnTradeItemClicked );
				inventoryItem.SetAssigned( item );
			}
			
			// The grid is repositioned before the scroll view is reset, so the new items are in
			// place.
			tradeList.grid.repositionNow = true;
			tradeList.scrollView.ResetPosition();
			
			SharedUtils.SetActiveUI(tradeList.groupNoItems, this.UserInfo.tradeItems.Count == 0 );
		}
	}

	/// <summary>
	/// For an assigned item, loads the trade window bundle, switches it to Request mode, and opens
	/// a request for this user and item. The trade list closes whether or not the item was
	/// assigned.
	/// </summary>
	void OnTradeItemClicked(UI_Trade_Item inItem) {
		if( inItem.assigned ) {
			System.Action<UIWindow> onLoad = delegate( UIWindow window ) {
				UI_Window_Trade tradeWindow = WindowManager.GetWindow( "UI_Window_Trade" ) as UI_Window_Trade;
				if( tradeWindow )
					tradeWindow.SetMode(UI_Window_Trade.Mode.Request);
				
				UI_Window_Trade_Request.Open( this.UserInfo, inItem.item );
			};
			SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow( "UI_Window_Trade", onLoad ));
		}
		if( tradeList.tradeListOpen == true )
			ToggleTradeList();
	}
	

	/// <summary>
	/// Adds one UI_GameItem per PvP mini-game in the chart data, each set up against this user; it
	/// does not clear the grid itself.
	/// </summary>
	public void BuildGameList() {
		gameList.scrollView.ResetPosition();

		for( int ii = 0; ii < ChartDataObject<MiniGameDef, MiniGameChartData>.instance.PVPList.Count; ii++ ) {
			UI_GameItem item = SharedUtils.Instance(gameList.itemPrefab) as UI_GameItem;
			item.transform.parent = gameList.grid.transform;
			item.transform.localPosition = SharedUtils.Zero;
			item.transform.localScale = SharedUtils.One;
			item.transform.localRotation = SharedUtils.Identity;
			item.Setup( ChartDataObject<MiniGameDef, MiniGameChartData>.instance.PVPList[ii], this.UserInfo );
		}
		gameList.grid.repositionNow = true;
		gameList.scrollView.ResetPosition();
	}	
	
	public void LoadingTradeList(bool inBool) {
		SharedUtils.SetActiveUI(tradeList.groupTradeLoading, inBool);
	}

	public void ViewBuddyAvatar() {
		SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow( "UI_Window_AvatarCustomize", OnAvatarCustomizeWindowDownloaded));
	}
	
	/// <summary>
	/// Switches the customizer into BUDDY mode once its bundle has loaded.
	/// </summary>
	private void OnAvatarCustomizeWindowDownloaded( UIWindow inWindow) {
		UI_AvatarCustomizer avatarWindow = inWindow as UI_AvatarCustomizer;
		if( avatarWindow != null ) {
			avatarWindow.mode.modeSelection = UI_AvatarCustomizer.Modes.EMODE.BUDDY;
			avatarWindow.UpdateModeSettings();
		}		
	}
	
	/// <summary>
	/// Acts only when the message's UserInfo is the same object as the card's; then it stores the
	/// BuddyInfo so IsBuddy becomes true and the icons update.
	/// </summary>
	private void OnBuddyAdded(IMessage inMsg) {
		DictionaryMessage dictMessage = (DictionaryMessage)inMsg;
		BuddyInfo buddyInfo = (BuddyInfo)dictMessage["buddyInfo"];
		
		// Make sure its us
		if( buddyInfo.UserInfo == this.UserInfo ) {
			if( SingletonManagerBase<AnalyticsManager>.instance != null ) {
				AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID( "17477", true );
				SingletonManagerBase<AnalyticsManager>.instance.AJEvent( analyticsDef );
			}
			this.BuddyInfo = buddyInfo;
			UpdateBuddyAddOrRemoveButton();
			UpdateCanJag();
		}
	}
	
	/// <summary>
	/// UpdateCanJag runs for any removal, while the buddy state changes only for this user.
	/// </summary>
	private void OnBuddyRemoved(IMessage inMsg) {
		DictionaryMessage dictMessage = (DictionaryMessage)inMsg;
		BuddyInfo buddyInfo = (BuddyInfo)dictMessage["buddyInfo"];
		// Make sure its us
		if( buddyInfo.UserInfo == this.UserInfo ) {
			this.BuddyInfo = null;
			UpdateBuddyAddOrRemoveButton();
		}
		UpdateCanJag();
	}
	
	private void OnBuddyRenamed(IMessage inMsg) {
		DictionaryMessage dictMessage = (DictionaryMessage)inMsg;
		BuddyInfo buddyInfo = (BuddyInfo)dictMessage["buddyInfo"];
		UpdateCanJag();
		// Make sure its us
		if( buddyInfo.UserInfo == this.UserInfo ) {
			this.UpdateUserName();
		}
	}
	
	private void OnUserBlocked(IMessage inMsg) {
		DictionaryMessage dictMessage = (DictionaryMessage)inMsg;
		string userName = (string)dictMessage["userName"];
		UpdateCanJag();
		// Make sure its us
		if( this.UserInfo.GetUserName( false ) == userName ) {
			this.IsBlocked = true;
			UpdateBlockButton();
		}
	}
	
	private void OnUserUnblocked(IMessage inMsg) {
		DictionaryMessage dictMessage = (DictionaryMessage)inMsg;
		string userName = (string)dictMessage["userName"];
		UpdateCanJag();
		// Make sure its us
		if( UserInfo.GetUserName( false ) == userName ) {
			this.IsBlocked = false;
			UpdateBlockButton();
		}
	}

	private void OnBlockedUserRenamed(IMessage inMsg) {
		DictionaryMessage dictMessage = (DictionaryMessage)inMsg;
		string newUserName = (string)dictMessage["newUserName"];
		UpdateCanJag();
		// Make sure its us
		if( UserInfo.GetUserName( false ) == newUserName ) {
			this.UpdateUserName();
		}
	}
	
	private void OnAvatarCreated(IMessage inMsg) {
		DictionaryMessage dictMessage = (DictionaryMessage)inMsg;
		AvatarBase avatar = (AvatarBase)dictMessage["avatar"];
		// Make sure its us
		if( this.UserInfo == avatar.userInfo ) {
			this.UpdateTeleportToButton();
		}
	}
	
	private void OnAvatarDestroyed(IMessage inMsg) {
		DictionaryMessage dictMessage = (DictionaryMessage)inMsg;
		AvatarBase avatar = (AvatarBase)dictMessage["avatar"];
		// Make sure its us
		if( this.UserInfo == avatar.userInfo ) {
			this.UpdateTeleportToButton();
		}
	}
	
	/// <summary>
	/// Parses the buddy's room. For example, "town#2@nodeA" splits on "@" into "town#2" and
	/// "nodeA". This gives a full name of "town#2@nodeA", a room name of "town" and a node of
	/// "nodeA". A room name of "a.b|x" becomes the level name "a/b". The handler then refreshes the
	/// online state, the teleport button, the location text and the flag.
	/// </summary>
	private void OnBuddyRoom(IMessage inMsg) {
		DictionaryMessage dictMessage = (DictionaryMessage)inMsg;
		string roomName = (string)dictMessage["roomName"];
		string roomDisplayName = (string)dictMessage["roomDisplayName"];
		string roomDisplayNameDefID = (string)dictMessage["roomDisplayNameDefID"];
		bool inGameRoom = (bool)dictMessage["roomGameID"];
		// "Unknown" means the buddy is offline; IsOnline and the join button follow this.
		_isValidRoomName = roomName != "Unknown";
		_language = (LanguageId)((int)dictMessage["language"]);
		IsOnline = _isValidRoomName;
		UpdateOnlineOffline();

		// Quick parse through left side of name and right side
		// Note this does not support roomNames with '@' sign in them
		// we use the '@' sign to do room subscriptions
		string[] chunks = roomName.Split( '@' );
		if(chunks[0].Contains("#"))
		{
			_buddyRoomNameWithNodeAndShard = chunks[0];
			_buddyRoomName = _buddyRoomNameWithNodeAndShard.Substring( 0, _buddyRoomNameWithNodeAndShard.IndexOf( "#" ) );
		} else {
			_buddyRoomNameWithNodeAndShard = chunks[0];
			_buddyRoomName = chunks[0];		
		}
		// Without an "@" part the buddy is taken to be on this client's server, so IsOnMyServer is
		// true.
		if( chunks.Length > 1 ) {
			_buddyRoomNameWithNodeAndShard = _buddyRoomNameWithNodeAndShard + "@" + chunks[1];
			_buddyNodeIP = chunks[1];
		}
		else {
			_buddyNodeIP = NetworkManager.ServerIP;
		}

		// Find a def - either a level or other room type!
		string levelName;
		if( _buddyRoomName.Contains( "|" ) ) {
			levelName = _buddyRoomName.Split('|')[0];
		}
		else
			levelName = _buddyRoomName;
		levelName = levelName.Replace( '.', '/' );
		if( string.IsNullOrEmpty( levelName ) || levelName == "Unknown" )
			_buddyRoomLevelDef = null;
		else
			_buddyRoomLevelDef = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefName( levelName );
		
		if( _avatarNameBG != null )
			_avatarNameBG.UpdateAnchors();
		
		if( SingletonManagerBase<WindowManager>.instance.debugVerbose )
			Dbg.Log("Buddy Card.OnBuddyRoom: roomName=" + roomName);
		
		this.UpdateTeleportToButton();

		// The localized name is used only when the def ID is set, is not "0" or "-1", and does not
		// resolve to "-1". A nearby buddy gets the nearby text instead. Otherwise the raw display
		// name from the server is shown.
		if( !string.IsNullOrEmpty( roomDisplayNameDefID ) 
			&& roomDisplayNameDefID != "0" && roomDisplayNameDefID != "-1"
			&& LocalizationChartData.GetString( roomDisplayNameDefID ) != "-1" ) {
			if( IsBuddy && SharedUtils.IsPlayerNearby( this.BuddyInfo ) ) {
				currentLoc.label.text = LocalizationChartData.GetString( "20447" );
			} else {
				currentLoc.label.text = LocalizationChartData.GetString( roomDisplayNameDefID );
			}
		}
		else {
			currentLoc.label.text = roomDisplayName;
		}
		// A game room disables joining even when UpdateTeleportToButton enabled it.
		if(inGameRoom) {
			buttonJoinRoom.isEnabled = false;
		}

		// load flag
		SYBEVAN.instance.StartCoroutine(UpdateFlagIcon());
	}

	/// <summary>
	/// Picks a flag only when the buddy is online and their language differs from the local account
	/// language; other languages leave it empty. With no ID, flagTexture stays null and the icon is
	/// cleared. Otherwise it waits for the texture to load from its bundle.
	/// </summary>
	IEnumerator UpdateFlagIcon() {
		string imageDefID = string.Empty;
		Texture2D flagTexture = null;
		if( _language != global::UserInfo.Me.AccountLanguageId && IsOnline ) {
			switch( _language ) {
				case LanguageId.English:
					imageDefID = "27720";
					break;
				case LanguageId.French:
					imageDefID = "27721";
					break;
				case LanguageId.German:
					imageDefID = "27722";
					break;
				case LanguageId.Portuguese:
					imageDefID = "27723";
					break;
				case LanguageId.Spanish:
					imageDefID = "27719";
					break;
				default:
					imageDefID = string.Empty;
					break;
			}
		}

		if( imageDefID != string.Empty ) {
			ImageDef imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID( imageDefID );
			yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>( imageDef.bundleID, delegate(Texture2D loadedTex) {
				flagTexture = loadedTex;
			}));
		}
		_flagIcon.mainTexture = flagTexture;
	}

	/// <summary>
	/// The listener is removed after any Network.tl reply, including one for a different user; only
	/// a reply for the current user hides the loading group and builds the list.
	/// </summary>
	private void OnTradeList(IMessage inMsg) {
		// response From trade XT handler
		DictionaryMessage dictMessage = (DictionaryMessage)inMsg;
		UserInfo userInfo = (UserInfo)dictMessage["userInfo"];
		if( userInfo == this.UserInfo ) {
			LoadingTradeList(false);
			BuildTradeList();
		}
		MessageDispatcher.RemoveListener("Network.tl", OnTradeList);
	}
	
	/// <summary>
	/// Clears the guard so that a new trade list is requested after a trade response;
	/// RequestTradeList still sends nothing while AvatarInfo is null.
	/// </summary>
	private void OnTradeResponse(IMessage inMsg) {
		_requestedTradeList = false;
		RequestTradeList();
	}
	
	/// <summary>
	/// Only the "fg" discipline ID has an effect: it re-checks the trade suspension.
	/// </summary>
	private void OnDisciplined(IMessage inMsg) {
		DictionaryMessage dictMessage = (DictionaryMessage)inMsg;
		string disciplineID = (string)dictMessage["disciplineId"];
			switch(disciplineID) {
			case "fg":
					UpdateCanTrade();
					break;
			}
	}

	/// <summary>
	/// Closes any open list when the connection is lost.
	/// </summary>
	private void OnConnectionLost(IMessage inMsg) {
		if( tradeList.tradeListOpen == true )
			ToggleTradeList();
		if( gameList.gameListOpen == true )
			ToggleGameList();
	}

	/// <summary>
	/// Shows the can't-trade group while trading is suspended, and closes the trade list if it is
	/// open.
	/// </summary>
	public void UpdateCanTrade() {
		SharedUtils.SetActiveUI(groupCantTrade, global::UserInfo.Me.IsTradeAndGiftingSuspended);
		// close trade list
		if(tradeList.tradeListOpen == true)
			ToggleTradeList ();
	}

	/// <summary>
	/// groupCantJag shows when the user is not a buddy and the local player is not a guest; visit
	/// state is refreshed with it.
	/// </summary>
	public void UpdateCanJag() {
		SharedUtils.SetActiveUI(groupCantJag, !IsBuddy && !global::UserInfo.Me.IsGuest);
		UpdateCanVisit ();
	}

	/// <summary>
	/// groupIsGuest shows when the viewed user is a GuestJammer and the local player is not a
	/// guest.
	/// </summary>
	public void UpdateCanVisit() {
		if (this.UserInfo != null) {
			SharedUtils.SetActiveUI(groupIsGuest, this.UserInfo.userNameStatus == UserNameStatus.GuestJammer && !global::UserInfo.Me.IsGuest);
		}
	}
	
	/// <summary>
	/// Also hides the location loading indicator, so every Network.br reply ends the loading state.
	/// </summary>
	public void UpdateOnlineOffline() {
		SharedUtils.SetActiveUI(groupIsOnline, IsOnline);
		SharedUtils.SetActiveUI(currentLoc.groupLoading, false);
	}

	/// <summary>
	/// A buddy gets a remove confirmation. Otherwise, adding is refused when the buddy count has
	/// reached the limit from the global chart, and refused for GuestJammer users. If the chart has
	/// no value, the limit is 0, Count &gt;= 0 holds, and the add is always refused.
	/// </summary>
	public void BtnClicked_AddOrRemoveBuddy() {
		if (this.IsBuddy) {
			WindowManager.QueuePopupYesNo(string.Format(ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("2529"), this.UserInfo.GetUserName(true)), string.Empty, 
				new System.Action<string>(OnConfirmRemoveBuddy), ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("19638"), ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("2561") );
		} else {
			if (SingletonManagerBase<BuddyManager>.instance.Buddies.Count >= GlobalChartData.GetIntWithDefID("17901", 0)) {
				WindowManager.QueuePopupOK(ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("17902"));
			} else if (this.UserInfo.userNameStatus == UserNameStatus.GuestJammer) {
				WindowManager.QueuePopupOK(ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("21026"));
			} else {
				if( SingletonManagerBase<AnalyticsManager>.instance != null ) {
					AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID( "17474", true );
					SingletonManagerBase<AnalyticsManager>.instance.AJEvent( analyticsDef );
				}
				// The card changes only when OnBuddyAdded arrives for this user.
				BuddyXtHandler.RequestBuddyAdd(this.UserInfo.GetUserName(false));
			}
		}
	}
	
	private void OnConfirmRemoveBuddy(string inButton) {
		if (inButton == "btn_yes") {
			if( SingletonManagerBase<AnalyticsManager>.instance != null ) {
				AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID( "17475", true );
				SingletonManagerBase<AnalyticsManager>.instance.AJEvent( analyticsDef );
			}
			// IsBuddy turns false only when OnBuddyRemoved arrives.
			BuddyXtHandler.RequestBuddyRemove(this.UserInfo.GetUserName(false));
		}
	}
	
	public void BtnClicked_SendJag() {
		if( this.IsBuddy ) {
			// Shut Buddy Card (so that Mail Compose open popup doesn't reopen it)
			WindowManager.CloseAll();
			UI_Window_Mail_Compose.Open(this.UserInfo.GetUserName(false));
		} else {
			// Non-buddies only get a popup.
			WindowManager.QueuePopupOK( ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("20445") );
		}
	}
	
	public void BtnClicked_Report() {
		UI_Window_Report.Open(this.UserInfo);
	}
	
	/// <summary>
	/// GuestJammer users only get a popup. If the den already loaded is this user's, the card just
	/// closes. While the den is locked nothing happens. If the languages differ, the
	/// language-switch flow runs with the den as target; otherwise the den loads and the card
	/// closes.
	/// </summary>
	public void BtnClicked_EnterDen() {
		bool isGuest = this.UserInfo.userNameStatus == UserNameStatus.GuestJammer;
		if (isGuest) {
			WindowManager.QueuePopupOK(ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("21978"));
		} else {
			if( SingletonManagerBase<LevelManager>.instance.DenUserName == this.UserInfo.GetUserName(false) ) {
				Close();
			} else if(!_denLocked) {
				if (_language != global::UserInfo.Me.AccountLanguageId) {
					JoinBuddyInDifferentLanguage(true);
				} else {
					SingletonManagerBase<LevelManager>.instance.LoadDenLevel( this.UserInfo.GetUserName(false), false );
					Close();
				}
			}
		}
	}

	/// <summary>
	/// A buddy nearby in the same room is walked to. A language difference starts the switch flow.
	/// Den rooms load the owner's den, and any other room fades to the load screen and then sends a
	/// join with the full room name.
	/// </summary>
	public void BtnClicked_JoinRoom() {

		if( SharedUtils.IsPlayerNearby( this.BuddyInfo ) ) {
			AvatarBase avatar = AvatarManager.GetByUserName( this.BuddyInfo.UserName );
			Avatar_Local.instance.NavigateToPos( avatar.actor.offsetBase.position );
		} else {
			if(_language != global::UserInfo.Me.AccountLanguageId) {
				JoinBuddyInDifferentLanguage();
			} else {
				if( _buddyRoomNameWithNodeAndShard.StartsWith( "den" ) ) {
					// Strips the "den" prefix and cuts at "#". For example, "denxyz#4@n" becomes
					// "xyz#4@n" and then "xyz". Without "#", an error is logged and the whole rest
					// is used as the den name.
					string denName = _buddyRoomNameWithNodeAndShard.Substring(3);
					int index = denName.IndexOf('#');
					if(index >= 0)
					{
						denName = denName.Remove(index);
					}
					else
					{
						Dbg.LogError("# is index: " + index + ". This is not valid in removing from string: " + denName);
					}
					SingletonManagerBase<LevelManager>.instance.LoadDenLevel( denName, false);
					Close();
				} else {
					LevelManager.FadeToLoadScreen( delegate {
									RoomXtHandler.RequestJoinBuddyRoom( _buddyRoomNameWithNodeAndShard );
								}
					);
				}
			}
		}
	}

	/// <summary>
	/// Chooses the level text for the buddy's language, with English as the fallback, fills in the
	/// display name and language name, and asks for confirmation. Yes stores the auto-login target
	/// ("den" plus the user name for a den, otherwise the full room name), switches the app and
	/// account language, and resets through SharedUtils.CoreReset.
	/// </summary>
	private void JoinBuddyInDifferentLanguage(bool isBuddyDen = false) {
		string nextLanguage = LocalizationChartData.GetLanguageString(_language);
		string buddyLevel = string.Empty;;
		switch( _language ) {
			case LanguageId.English:
			default:
			buddyLevel = LocalizationChartData.GetString("27431");
			break;
			case LanguageId.Spanish:
			buddyLevel = LocalizationChartData.GetString("27428");
			break;
			case LanguageId.Portuguese:
			buddyLevel = LocalizationChartData.GetString("27427");
			break;
			case LanguageId.French:
			buddyLevel = LocalizationChartData.GetString("27430");
			break;
			case LanguageId.German:
			buddyLevel = LocalizationChartData.GetString("27432");
			break;
		}
		buddyLevel = string.Format(buddyLevel, _buddyDisplayName, nextLanguage);
		string confirmChangeLanguage =  LocalizationChartData.Format("27429", new object[] {_buddyDisplayName, nextLanguage, buddyLevel} );
		WindowManager.QueuePopupYesNo(confirmChangeLanguage, string.Empty, delegate(string button) {
		                              	if(button == "btn_yes") {
											UI_Window_Account_Login.AutoLoginOnNextOpen = true;
											UI_Window_Account_Login.AutoLoginRoomName = isBuddyDen ? "den" + this.UserInfo.GetUserName(false) : _buddyRoomNameWithNodeAndShard;
											SingletonManagerBase<GlobalSettingsManager>.instance.language = LocalizationChartData.LanguageIdToSystemLanguage(_language);
											global::UserInfo.Me.AccountLanguageId = LocalizationChartData.SystemLanguageToLanguageId(SingletonManagerBase<GlobalSettingsManager>.instance.language);
											SharedUtils.CoreReset();
										}
									}, ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("2550"), ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("2551"));
	}

	/// <summary>
	/// The blocked state picks the unblock or the block confirmation, each showing the display
	/// name.
	/// </summary>
	public void BtnClicked_BlockUnblock() {
		if( this.IsBlocked ) {
			WindowManager.QueuePopupYesNo(
				string.Format(ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("2527"), this.UserInfo.GetUserName(true)),
				ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("2581"),
				new System.Action<string>(OnConfirmUnBlock), 
				ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("18977"), 
				ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("2561"));
		} else {
			WindowManager.QueuePopupYesNo(
				string.Format(ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("2528"), this.UserInfo.GetUserName(true)),
				ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("2582"),
				new System.Action<string>(OnConfirmBlock), 
				ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("18976"), 
				ChartDataObject<LocalizationDef, LocalizationChartData>.GetString("2561"));
		}
	}
	
	private void OnConfirmBlock(string inButton) {
		if (inButton == "btn_yes") {
			BuddyXtHandler.RequestBuddyBlock(this.UserInfo.GetUserName(false));
			// IsBlocked is not changed here, so the button keeps its old state until OnUserBlocked
			// arrives.
			UpdateBlockButton();
		}
	}
	
	private void OnConfirmUnBlock(string inButton) {
		if (inButton == "btn_yes") {
			BuddyXtHandler.RequestBuddyUnblock(this.UserInfo.GetUserName(false));
			// As with blocking, IsBlocked changes only when OnUserUnblocked arrives.
			UpdateBlockButton();
		}
	}
}
