/*
 * Shows one name row in the buddy list and opens a window when it is clicked. A row is filled
 * either from a BuddyInfo, which selects one status icon, or from a bare UserInfo for nearby
 * non-buddies. Its creator sets Mode to choose between opening the buddy card and starting a mail
 * to the buddy.
 */
using UnityEngine;
using System.Collections;
using FENSANOR.NGUI;

[ManagedBehaviourManager("WindowManager")]
public class UI_BuddyRow : ManagedBehaviour {
	[SerializeField] private UILabel _name = null;
	[SerializeField] private GameObject _onlineIcon = null;
	[SerializeField] private GameObject _offlineIcon = null;
	[SerializeField] private GameObject _blockedIcon = null;
	[SerializeField] private GameObject _nearbyIcon = null;
	[SerializeField] private RectOffset _margin = null;
	[SerializeField] private GameObject _nearbyBuddyIcon = null;

	public BuddyInfo BuddyInfo{
		get;
		private set;
	}
	
	public UserInfo userInfo{
		get;
		private set;
	}

	public enum BuddyStatusIndicator {
		Online,
		Offline,
		Nearby, 
		Blocked,
	}
	public BuddyStatusIndicator StatusIndicator {
		get;
		private set;
	}
	
	public enum RowSelectAction {
		BUDDYCARD,
		COMPOSE
	};
	public RowSelectAction Mode {
		get;
		set;
	}
	
	/// <summary>
	/// Stretches the row horizontally across the enclosing UIPanel, or across its parent when there
	/// is no panel. Left and right anchors target it with relative 0 and 1 plus the _margin
	/// offsets. Top and bottom get no target, so only the horizontal edges follow the anchor.
	/// </summary>
	public override void MStart ()
	{
		base.MStart();
		
		UIWidget widget = GetComponent<UIWidget>();
		
		if(widget) {
			UIPanel panel = GetComponentInParent<UIPanel>();

			Transform anchor = null;
			if(panel) {
				anchor = panel.transform;
			} else {
				anchor = widget.transform.parent;
			}
			
			widget.leftAnchor.target = anchor;
			widget.rightAnchor.target = anchor;
			widget.bottomAnchor.target = null;
			widget.topAnchor.target = null;
			
			widget.leftAnchor.absolute = _margin.left;
			widget.rightAnchor.absolute = _margin.right;
			widget.bottomAnchor.absolute = _margin.bottom;
			widget.topAnchor.absolute = _margin.top;
			
			widget.leftAnchor.relative = 0;
			widget.rightAnchor.relative = 1;
			
			widget.ResetAnchors();
			widget.UpdateAnchors();		
		}
	}
	
	/// <summary>
	/// Also renames the GameObject, since Component.name sets the object's name; userInfo must be
	/// set first.
	/// </summary>
	public void UpdateUserName(){
        name = userInfo.GetUserName(true);
        _name.text = name;
	}
	
	public void SetUserInfo(UserInfo inUserInfo){
		BuddyInfo = null;
		userInfo = inUserInfo;
		
		StatusIndicator = BuddyStatusIndicator.Nearby;
		
		UpdateUserName();
		
		SharedUtils.SetActiveUI(_nearbyIcon.gameObject, true);
		SharedUtils.SetActiveUI(_nearbyBuddyIcon.gameObject, false);
		
		SharedUtils.SetActiveUI(_onlineIcon.gameObject, false);
		SharedUtils.SetActiveUI(_offlineIcon.gameObject, false);
		SharedUtils.SetActiveUI(_blockedIcon.gameObject, false);
	}

	/// <summary>
	/// Status is chosen in priority order: blocked, then nearby, then online, then offline. A
	/// blocked buddy who is nearby therefore shows only the blocked icon. The extra nearby-buddy
	/// icon needs both Nearby status and isNearby, so a nearby buddy shows it in the Nearby tab but
	/// not in the All tab.
	/// </summary>
	public void SetBuddyInfo(BuddyInfo inBuddy, bool isNearby){
		BuddyInfo = inBuddy;
		userInfo = inBuddy.UserInfo;

		if(BuddyManager.instance.IsBlocked(BuddyInfo.UserName))
				StatusIndicator = BuddyStatusIndicator.Blocked;
		else if(SharedUtils.IsPlayerNearby(inBuddy))
				StatusIndicator = BuddyStatusIndicator.Nearby;
		else if(BuddyInfo.IsOnline)
				StatusIndicator = BuddyStatusIndicator.Online;
		else if(!BuddyInfo.IsOnline)
			StatusIndicator = BuddyStatusIndicator.Offline;

		UpdateUserName();
		
		SharedUtils.SetActiveUI(_nearbyIcon.gameObject, StatusIndicator == BuddyStatusIndicator.Nearby);
		SharedUtils.SetActiveUI(_onlineIcon.gameObject, StatusIndicator == BuddyStatusIndicator.Online);
		SharedUtils.SetActiveUI(_offlineIcon.gameObject, StatusIndicator == BuddyStatusIndicator.Offline);
		SharedUtils.SetActiveUI(_blockedIcon.gameObject, StatusIndicator == BuddyStatusIndicator.Blocked);

		SharedUtils.SetActiveUI(_nearbyBuddyIcon.gameObject, StatusIndicator == BuddyStatusIndicator.Nearby && isNearby);
	}

	/// <summary>
	/// Called by NGUI when the row's collider is clicked.
	/// </summary>
	private void OnClick() {
		if(Mode == RowSelectAction.BUDDYCARD) {
			SYBEVAN.instance.StartCoroutine(OpenBudyCardWindow());
		} else if(Mode == RowSelectAction.COMPOSE) {
			WindowManager.CloseWindow("UI_Window_BuddySelect", true);
			SYBEVAN.instance.StartCoroutine(OpenComposeWindow());
		}
	}

	/// <summary>
	/// Waits for the bundled compose window to finish loading before looking it up and filling in
	/// the recipient.
	/// </summary>
	private IEnumerator OpenComposeWindow() {
		yield return SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Mail_Compose", null));
		
		UI_Window_Mail_Compose window = WindowManager.GetWindow("UI_Window_Mail_Compose") as UI_Window_Mail_Compose;
		window.SetMailComposeInfo(BuddyInfo.UserName);
	}

	/// <summary>
	/// Reuses an open buddy card window, or loads one and takes it from the callback. SetBuddyInfo
	/// runs only after the wait, so the window exists by then.
	/// </summary>
	private IEnumerator OpenBudyCardWindow() {
		UI_BuddyCard window = WindowManager.GetWindow("UI_Window_BuddyCard") as UI_BuddyCard;

		if(window == null) {
			yield return SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_BuddyCard", delegate(FENSANOR.NGUI.UIWindow loadedWindow) {
				window = loadedWindow as UI_BuddyCard;
			}));
		} else {
			window.Open(false);
		}

		window.SetBuddyInfo(userInfo.GetUserName(false));
	}
}
