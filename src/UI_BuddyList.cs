/*
 * Shows the local player's buddies in three tabbed NGUI grids (all buddies, online buddies, and
 * players whose avatars are nearby) and keeps them current as buddy and avatar events arrive.
 * OnOpen subscribes to MessageDispatcher events, selects the All tab and fills every grid from
 * BuddyManager and AvatarManager. OnClose destroys every row and unsubscribes. Each grid's rows
 * are also kept in a matching list, which the event handlers search by user name to update, add or
 * destroy a row. After a change the affected grid is repositioned by a coroutine started on
 * SYBEVAN.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;

public class UI_BuddyList : FENSANOR.NGUI.UIWindow {

	public GameObject allBuddiesUnselected;
	public GameObject onlineBuddiesUnselected;
	public GameObject nearbyBuddiesUnselected;
	public GameObject groupAllBuddies;
	public GameObject groupOnlineBuddies;
	public GameObject groupNearbyBuddies;
	public UIGrid gridAllBuddies;
	public UIGrid gridOnlineBuddies;
	public UIGrid gridNearbyBuddies;
	public UIScrollView scrollAllBuddies;
	public UIScrollView scrollOnlineBuddies;
	public UIScrollView scrollNearbyBuddies;
	public GameObject groupLoading;
	public UI_BuddyRow buddyTemplate;
	
	/// <summary>
	/// Each list mirrors the rows parented under the matching grid, and handlers find rows here by
	/// user name. A row destroyed without being removed from its list would leave a dead entry for
	/// later Find calls.
	/// </summary>
	protected List<UI_BuddyRow> _onlineBuddiesRowList = new List<UI_BuddyRow>();
	protected List<UI_BuddyRow> _allBuddiesRowList = new List<UI_BuddyRow>();
	protected List<UI_BuddyRow> _nearbyBuddiesRowList = new List<UI_BuddyRow>();
	/// <summary>
	/// Static, so the selection is shared by every instance of this window; OnOpen resets it to All
	/// each time.
	/// </summary>
	protected static BuddyList_Tabs _selectedTab;
	public enum BuddyList_Tabs {
		Online,
		All,
		Nearby
	}
	
	/// <summary>
	/// Runs after every change to _selectedTab. It shows the unselected tab art for the two tabs
	/// not chosen and activates only the chosen tab's content group. It then repositions only the
	/// grid that is now visible.
	/// </summary>
	void UpdateTabs() {
		SharedUtils.SetActiveUI(allBuddiesUnselected, _selectedTab != BuddyList_Tabs.All);
		SharedUtils.SetActiveUI(onlineBuddiesUnselected, _selectedTab != BuddyList_Tabs.Online);
		SharedUtils.SetActiveUI(nearbyBuddiesUnselected, _selectedTab != BuddyList_Tabs.Nearby);

		SharedUtils.SetActiveUI(groupAllBuddies, _selectedTab == BuddyList_Tabs.All);
		SharedUtils.SetActiveUI(groupOnlineBuddies, _selectedTab == BuddyList_Tabs.Online);
		SharedUtils.SetActiveUI(groupNearbyBuddies, _selectedTab == BuddyList_Tabs.Nearby);

		if(_selectedTab == BuddyList_Tabs.All)
			SYBEVAN.instance.StartCoroutine(Reposition(gridAllBuddies, scrollAllBuddies));
		else if(_selectedTab == BuddyList_Tabs.Online)
			SYBEVAN.instance.StartCoroutine(Reposition(gridOnlineBuddies, scrollOnlineBuddies));
		else if(_selectedTab == BuddyList_Tabs.Nearby)
			SYBEVAN.instance.StartCoroutine(Reposition(gridNearbyBuddies, scrollNearbyBuddies));

	}
	
	protected override void OnOpen() {
		base.OnOpen();

		// Runs only while bit 2 of user variable "20515" reads false and the player has at least
		// one buddy. It sets the bit and hides the HUD buddy alert, so once the bit reads true
		// this block is skipped.
		if(SingletonManagerBase<BuddyManager>.instance.Buddies.Count > 0 && UserInfo.Me.GetUserVarBit("20515", 2) == false){
			UserInfo.Me.SetUserVar("20515", 2, true, false);
			SharedUtils.SetActiveUI(UI_HUD.instance.groupBuddyListAlert, false);	
		}

		// Each listener added here is removed in OnClose with the same handler, so a new
		// subscription needs a matching RemoveListener there.
		MessageDispatcher.AddListener("OnBuddyListReceived", OnBuddyList);
		MessageDispatcher.AddListener("OnBlockListReceived", OnBlockList);
		MessageDispatcher.AddListener("OnBuddyStatusChanged", OnBuddyStatusChanged);	
		MessageDispatcher.AddListener("OnBuddyRenamed", OnBuddyRenamed);
		MessageDispatcher.AddListener("OnUserBlocked", OnUserBlocked);	
		MessageDispatcher.AddListener("OnUserUnblocked", OnUserUnblocked);	
		MessageDispatcher.AddListener("OnBuddyAdded", OnBuddyAdded);	
		MessageDispatcher.AddListener("OnBuddyRemoved", OnBuddyRemoved);	
		MessageDispatcher.AddListener("AvatarCreated", OnAvatarCreated);
		MessageDispatcher.AddListener("AvatarDestroyed", OnAvatarDestroyed);
		
		_selectedTab = BuddyList_Tabs.All;
				
		UpdateTabs();
		GetAndFill();

		UI_HUD.instance.Loading(false);

		if(AnalyticsManager.instance != null)
		{
			AnalyticsDef analyticsDef = AnalyticsChartData.GetDefWithDefID("17473", true);
			AnalyticsManager.instance.AJEvent(analyticsDef);
		}
	}
	
	protected override void OnClose ()
	{
		base.OnClose ();

		// GetAndFill adds rows without clearing anything, so rows are destroyed and the lists
		// emptied here to let the next OnOpen start from empty lists.
		for(int i = 0; i < _onlineBuddiesRowList.Count; i++) {
			Destroy(_onlineBuddiesRowList[i].gameObject);
		}
		_onlineBuddiesRowList.Clear();

		for(int i = 0; i < _allBuddiesRowList.Count; i++) {
			Destroy(_allBuddiesRowList[i].gameObject);
		}
		_allBuddiesRowList.Clear();

		for(int i = 0; i < _nearbyBuddiesRowList.Count; i++) {
			Destroy(_nearbyBuddiesRowList[i].gameObject);
		}
		_nearbyBuddiesRowList.Clear();

		MessageDispatcher.RemoveListener("OnBuddyListReceived", OnBuddyList);
		MessageDispatcher.RemoveListener("OnBlockListReceived", OnBlockList);
		MessageDispatcher.RemoveListener("OnBuddyStatusChanged", OnBuddyStatusChanged);	
		MessageDispatcher.RemoveListener("OnBuddyRenamed", OnBuddyRenamed);
		MessageDispatcher.RemoveListener("OnUserBlocked", OnUserBlocked);	
		MessageDispatcher.RemoveListener("OnUserUnblocked", OnUserUnblocked);	
		MessageDispatcher.RemoveListener("OnBuddyAdded", OnBuddyAdded);	
		MessageDispatcher.RemoveListener("OnBuddyRemoved", OnBuddyRemoved);	
		MessageDispatcher.RemoveListener("AvatarCreated", OnAvatarCreated);
		MessageDispatcher.RemoveListener("AvatarDestroyed", OnAvatarDestroyed);
	}

	/// <summary>
	/// Copies the template and parents it with worldPositionStays false, which keeps the template's
	/// local transform under the grid. It also copies the grid's layer so the camera that draws the
	/// grid also draws the row. Only rows made for the Nearby tab get isNearby true.
	/// </summary>
	protected virtual UI_BuddyRow CreateRow(Transform parent, BuddyInfo buddyInfo, BuddyList_Tabs tab) {
		UI_BuddyRow newRow = ((UI_BuddyRow)GameObject.Instantiate(buddyTemplate));
		Transform trans = newRow.transform;
		trans.SetParent(parent.transform, false);
		newRow.gameObject.layer = parent.gameObject.layer;
		newRow.Mode = UI_BuddyRow.RowSelectAction.BUDDYCARD;
		newRow.SetBuddyInfo(buddyInfo, tab == BuddyList_Tabs.Nearby);

		return newRow;
	}

	/// <summary>
	/// Builds a row for a nearby player who is not a buddy; the row carries a UserInfo and a null
	/// BuddyInfo.
	/// </summary>
	protected virtual UI_BuddyRow CreateRow(Transform parent, UserInfo userInfo) {
		UI_BuddyRow newRow = ((UI_BuddyRow)GameObject.Instantiate(buddyTemplate));
		Transform trans = newRow.transform;
		trans.SetParent(parent.transform, false);
		newRow.gameObject.layer = parent.gameObject.layer;
		newRow.Mode = UI_BuddyRow.RowSelectAction.BUDDYCARD;
		newRow.SetUserInfo(userInfo);

		return newRow;
	}

	/// <summary>
	/// Refreshes an existing buddy's rows in place and does nothing when the name is not a current
	/// buddy. The Online list is searched only while the buddy is online, but the All row is
	/// refreshed either way.
	/// </summary>
	public void UpdateRow(string inUserName){
		BuddyInfo buddy = SingletonManagerBase<BuddyManager>.instance.GetBuddyByUserName(inUserName);
		
		if(buddy != null){
			if(buddy.IsOnline){
				UI_BuddyRow buddyRow = _onlineBuddiesRowList.Find(delegate(UI_BuddyRow row){
					return (row.BuddyInfo.UserName == buddy.UserName);
				});
				if(buddyRow){
					buddyRow.SetBuddyInfo(buddy, false);
					SYBEVAN.instance.StartCoroutine(Reposition(gridOnlineBuddies, scrollOnlineBuddies));
				}
				// The nearby grid is repositioned, but its rows are not refreshed here.
				SYBEVAN.instance.StartCoroutine(Reposition(gridNearbyBuddies, scrollNearbyBuddies));
			}

			UI_BuddyRow buddyRow2 = _allBuddiesRowList.Find(delegate(UI_BuddyRow row){
				return (row.BuddyInfo.UserName == buddy.UserName);
			});
			if(buddyRow2){
				buddyRow2.SetBuddyInfo(buddy, false);
				SYBEVAN.instance.StartCoroutine(Reposition(gridAllBuddies, scrollAllBuddies));
			}
		}
	}
	
	protected void GetAndFill()
	{
		FillBuddyList();
		FillNearbyList();
	}

	/// <summary>
	/// Adds one nearby row for each avatar except the local player's. An avatar whose user is a
	/// buddy gets a buddy row, so blocked and online state can show; anyone else gets a plain user
	/// row.
	/// </summary>
	protected void FillNearbyList(){
		BuddyManager buddies = BuddyManager.instance;
		if(buddies) {

			foreach(AvatarBase avatar in AvatarManager.instance.Avatars) {
			    if(avatar.userInfo.GetUserName(false) != UserInfo.Me.UserName){
					BuddyInfo buddyInfo = buddies.GetBuddyByUserName(avatar.userInfo.GetUserName(false));
					UI_BuddyRow newRow = buddyInfo !=null ? CreateRow(gridNearbyBuddies.transform, buddyInfo, BuddyList_Tabs.Nearby) : CreateRow(gridNearbyBuddies.transform, avatar.userInfo);
					_nearbyBuddiesRowList.Add(newRow);
				}
			}	
		}
	}

	/// <summary>
	/// Every buddy gets an All row, and online buddies also get an Online row. For example, three
	/// buddies with one online gives three All rows and one Online row. Rows are appended in the
	/// order of the Buddies dictionary's values.
	/// </summary>
	protected void FillBuddyList() {
		BuddyManager buddies = BuddyManager.instance;
		if(buddies) {
			foreach(BuddyInfo i in BuddyManager.instance.Buddies.Values) {
				if(i.IsOnline) {
					UI_BuddyRow newRowOnline = CreateRow(gridOnlineBuddies.transform, i, BuddyList_Tabs.Online);
					_onlineBuddiesRowList.Add(newRowOnline);				
				}
				UI_BuddyRow newRowAll = CreateRow(gridAllBuddies.transform, i, BuddyList_Tabs.All);
				_allBuddiesRowList.Add(newRowAll);
			}			

			SYBEVAN.instance.StartCoroutine(Reposition(gridOnlineBuddies, scrollOnlineBuddies));
			SYBEVAN.instance.StartCoroutine(Reposition(gridAllBuddies, scrollAllBuddies));
			Loading(false);
		}
	}

	/// <summary>
	/// Same split as FillBuddyList for one buddy; only the grids that gained a row are
	/// repositioned.
	/// </summary>
	private void AddBuddy(BuddyInfo inBuddy) {

		if(inBuddy.IsOnline){
			UI_BuddyRow newRowOnline = CreateRow(gridOnlineBuddies.transform, inBuddy, BuddyList_Tabs.Online);
			_onlineBuddiesRowList.Add(newRowOnline);		
			SYBEVAN.instance.StartCoroutine(Reposition(gridOnlineBuddies, scrollOnlineBuddies));	
		}
		
		UI_BuddyRow newRowAll = CreateRow(gridAllBuddies.transform, inBuddy, BuddyList_Tabs.All);
		_allBuddiesRowList.Add(newRowAll);
		SYBEVAN.instance.StartCoroutine(Reposition(gridAllBuddies, scrollAllBuddies));
		Loading(false);
	}

	/// <summary>
	/// The Online list is searched only when this BuddyInfo says the buddy is online. The loading
	/// group is hidden even when the manager or the buddy is null.
	/// </summary>
	private void RemoveBuddy(BuddyInfo inBuddy) {
		BuddyManager manager = SingletonManagerBase<BuddyManager>.instance;
		
		if(manager != null && inBuddy != null) {
			if(inBuddy.IsOnline){
				UI_BuddyRow buddyRow = _onlineBuddiesRowList.Find(delegate(UI_BuddyRow row){
					return (row.BuddyInfo.UserName == inBuddy.UserName);
				});
				if(buddyRow){
					_onlineBuddiesRowList.Remove(buddyRow);
					Destroy(buddyRow.gameObject);
					SYBEVAN.instance.StartCoroutine(Reposition(gridOnlineBuddies, scrollOnlineBuddies));			
				}
			
			}

			UI_BuddyRow buddyRow2 = _allBuddiesRowList.Find(delegate(UI_BuddyRow row){
				return (row.BuddyInfo.UserName == inBuddy.UserName);
			});
			if(buddyRow2){
				_allBuddiesRowList.Remove(buddyRow2);
				Destroy(buddyRow2.gameObject);
				SYBEVAN.instance.StartCoroutine(Reposition(gridAllBuddies, scrollAllBuddies));			
			}
		}
		Loading(false);
	}
	
	public void Loading(bool InBool) {
		SharedUtils.SetActiveUI(groupLoading, InBool);
	}
	
	/// <summary>
	/// Rows already present are destroyed first, so the lists are rebuilt without duplicates.
	/// </summary>
	private void OnBuddyList(IMessage inMsg) {
		ClearRows(_onlineBuddiesRowList);
		ClearRows(_allBuddiesRowList);
		ClearRows(_nearbyBuddiesRowList);
		FillBuddyList();
		FillNearbyList();
	}

	/// <summary>
	/// Destroys each row's GameObject before clearing, because clearing the list alone would leave
	/// the rows in the grid.
	/// </summary>
	private void ClearRows(List<UI_BuddyRow> rows) {
		for(int i = 0; i < rows.Count; i++) {
			Destroy(rows[i].gameObject);
		}
		rows.Clear();
	}
	
	private void OnBlockList(IMessage inMsg) {
		Dbg.Log("OnBlockList");
	}
	
	/// <summary>
	/// Going online adds an Online row, and going offline destroys the buddy's Online row. In both
	/// cases the All row is refreshed in place so its icon follows the new state.
	/// </summary>
	private void OnBuddyStatusChanged(IMessage inMsg) {
		DictionaryMessage msg = inMsg as DictionaryMessage;
		BuddyInfo buddyInfo = (BuddyInfo)msg["buddyInfo"];
		if(buddyInfo.IsOnline) {
			UI_BuddyRow newRow = CreateRow(gridOnlineBuddies.transform, buddyInfo, BuddyList_Tabs.Online);
			_onlineBuddiesRowList.Add(newRow);
			SYBEVAN.instance.StartCoroutine(Reposition(gridOnlineBuddies, scrollOnlineBuddies));
		}
		else {
			UI_BuddyRow buddyRow = _onlineBuddiesRowList.Find(delegate(UI_BuddyRow row){
				return (row.BuddyInfo.UserName == buddyInfo.UserName);
			});
			_onlineBuddiesRowList.Remove(buddyRow);
			Destroy(buddyRow.gameObject);
			SYBEVAN.instance.StartCoroutine(Reposition(gridOnlineBuddies, scrollOnlineBuddies));			
		}
		
		UI_BuddyRow allRow = _allBuddiesRowList.Find(delegate(UI_BuddyRow row){
			return (row.BuddyInfo.UserName == buddyInfo.UserName);
		});		
		allRow.SetBuddyInfo(buddyInfo, false);
		SYBEVAN.instance.StartCoroutine(Reposition(gridAllBuddies, scrollAllBuddies));
		SYBEVAN.instance.StartCoroutine(Reposition(gridNearbyBuddies, scrollNearbyBuddies));
	}
	
	private void OnBuddyRenamed(IMessage inMsg) {
		DictionaryMessage msg = inMsg as DictionaryMessage;
		BuddyInfo buddyInfo = (BuddyInfo)msg["buddyInfo"];
		UpdateRow(buddyInfo.UserName);
	}
	
	/// <summary>
	/// Block and unblock both go through UpdateRow, whose SetBuddyInfo call rechecks
	/// BuddyManager.IsBlocked to pick the row's icon.
	/// </summary>
	private void OnUserBlocked(IMessage inMsg) {
		DictionaryMessage msg = inMsg as DictionaryMessage;
		string userName = (string)msg["userName"];
        UpdateRow(userName);
	}
	
	private void OnUserUnblocked(IMessage inMsg) {
		DictionaryMessage msg = inMsg as DictionaryMessage;
		string userName = (string)msg["userName"];
        UpdateRow(userName);
	}
	
	private void OnBuddyAdded(IMessage inMsg) {
		DictionaryMessage msg = inMsg as DictionaryMessage;
		BuddyInfo buddyInfo = (BuddyInfo)msg["buddyInfo"];
		AddBuddy(buddyInfo);
	}
	
	private void OnBuddyRemoved(IMessage inMsg) {
		DictionaryMessage msg = inMsg as DictionaryMessage;
		BuddyInfo buddyInfo = (BuddyInfo)msg["buddyInfo"];
		RemoveBuddy(buddyInfo);
	}
	
	/// <summary>
	/// A buddy entering the area gets their existing rows refreshed, so their status can become
	/// Nearby, plus a new Nearby buddy row. Anyone else gets a plain user row.
	/// </summary>
	private void OnAvatarCreated(IMessage inMsg) {
		DictionaryMessage msg = inMsg as DictionaryMessage;
		AvatarBase avatar = (AvatarBase)msg["avatar"];
		AvatarInfo avInfo = avatar.info;
		
		if(BuddyManager.instance.IsBuddy(avInfo.userName)){
			UpdateRow(avInfo.userName);
			UI_BuddyRow newRow = CreateRow(gridNearbyBuddies.transform, BuddyManager.instance.GetBuddyByUserName(avInfo.userName), BuddyList_Tabs.Nearby);
			_nearbyBuddiesRowList.Add(newRow);
			SYBEVAN.instance.StartCoroutine(Reposition(gridNearbyBuddies, scrollNearbyBuddies));
		}
		else{
			UI_BuddyRow newRow = CreateRow(gridNearbyBuddies.transform, avatar.userInfo);
			_nearbyBuddiesRowList.Add(newRow);
			SYBEVAN.instance.StartCoroutine(Reposition(gridNearbyBuddies, scrollNearbyBuddies));	
		}
	}
	
	/// <summary>
	/// Mirrors OnAvatarCreated by finding the nearby row by user name and destroying it. The buddy
	/// match reads BuddyInfo when present and falls back to userInfo, because nearby rows for
	/// non-buddies carry no BuddyInfo.
	/// </summary>
	private void OnAvatarDestroyed(IMessage inMsg) {
		DictionaryMessage msg = inMsg as DictionaryMessage;
		AvatarBase avatar = (AvatarBase)msg["avatar"];
		AvatarInfo avInfo = avatar.info;

		if(BuddyManager.instance.IsBuddy(avInfo.userName)){
			UpdateRow(avInfo.userName);
			UI_BuddyRow nearbyRow = _nearbyBuddiesRowList.Find(delegate(UI_BuddyRow row){
				return (row.BuddyInfo != null ? row.BuddyInfo.UserName == avInfo.userName : row.userInfo.GetUserName(false) == avInfo.userName);
			});
			if(nearbyRow){
				_nearbyBuddiesRowList.Remove(nearbyRow);
				Destroy(nearbyRow.gameObject);
			}
			SYBEVAN.instance.StartCoroutine(Reposition(gridNearbyBuddies, scrollNearbyBuddies));
		}
		else{
			UI_BuddyRow nearbyRow = _nearbyBuddiesRowList.Find(delegate(UI_BuddyRow row){
				return (row.userInfo.GetUserName(false) == avInfo.userName);
			});
			if(nearbyRow){
				_nearbyBuddiesRowList.Remove(nearbyRow);
				Destroy(nearbyRow.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Asks NGUI to reposition the grid, then resets the scroll view after 0.1 s so it measures the
	/// rearranged children. The coroutine runs on SYBEVAN rather than this window, so it is not stopped
	/// when the window closes.
	/// </summary>
	private IEnumerator Reposition (UIGrid inGrid, UIScrollView scrollView) {
        inGrid.repositionNow = true;
		yield return new WaitForSeconds(.1f);
		scrollView.ResetPosition();
		yield break;
	}

	//Button Callbacks

	public void BtnClicked_AllBuddies(){
		// Each tab button only changes the shared selection and reruns UpdateTabs; no rows are
		// rebuilt.
		_selectedTab = BuddyList_Tabs.All;
		UpdateTabs();
	}

	public void BtnClicked_OnlineBuddies(){
		_selectedTab = BuddyList_Tabs.Online;
		UpdateTabs();
	}

	public void BtnClicked_NearbyBuddies(){
		_selectedTab = BuddyList_Tabs.Nearby;
		UpdateTabs();
	}

	public void BtnClicked_OpenSearchWindow(){
		WindowManager.OpenWindow("UI_Window_Search_User", null);
	}
}
