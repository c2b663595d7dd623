/*
 * One row in the chat history list. Setup fills the username, message and colours by sender: own
 * messages blue, buddies green, others alternating light shades, and asks the history to reset its
 * layout. Label sizes settle after setup, so MUpdate's CheckAndRefreshBG then resizes the
 * background to the message once, shows it, refreshes the history and shifts the background past
 * the username. IsBuddy re-queries the buddy manager on every read and updates BuddyInfo as a side
 * effect.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Item_ChatHistory:ManagedBehaviour 
{
	#region Public properties

	public GameObject groupAll;

	#endregion

	#region Private properties

	private bool _isMe;
	/// <summary>
	/// Cleared by Setup and set after CheckAndRefreshBG runs, so the resize happens once per Setup.
	/// </summary>
	private bool _bgHasRefreshed = false;

	// Username
	public UILabel labelUsername;

	// message text
	public UILabel labelMessage;

	// background
	public UISprite spriteBG;

	// avatar info
	private string userName;
	private string avatarName;

	public BuddyInfo BuddyInfo { get; private set; }

	public UIButton buttonUsername;
	private UI_ChatHistory _chatHistory;
	private const int SPACE_WIDTH = 1;

	public GameObject groupIsBuddy;
	#endregion

	#region Properties

	/// <summary>
	/// Each read looks the buddy up by user name, so it reflects the current buddy list; a null
	/// user gives false.
	/// </summary>
	public bool IsBuddy
	{
		get
		{
			if(user != null) 
			{
				BuddyInfo = SingletonManagerBase<BuddyManager>.instance.GetBuddyByUserName(user.GetUserName());
			}
			else 
			{
				BuddyInfo = null;
			}
			return BuddyInfo != null;
		}
	}

	public bool IsMe
	{
		get { return _isMe; }
	}

	#endregion
	private UserInfo user;
	#region Unity Event Functions

	public override void MUpdate()
	{
		base.MUpdate();
		CheckAndRefreshBG();
	}

	#endregion

	#region Public Methods

	public void Setup(UserInfo inUser, string inMessage, int Index, UI_ChatHistory inChatHistory, bool isOdd, UISprite scrollBG, bool isSameUser = false, bool isSameBuddy = false)
	{
		// Rows whose user or current avatar info is missing are left untouched.
		if(inUser == null || inUser.CurrentAvInfo == null)
			return;

		_bgHasRefreshed = false;
		user = inUser;
		avatarName = inUser.CurrentAvInfo.avName;

		// For consecutive messages from the same user or buddy, the username label is not
		// rewritten.
		if(!isSameUser && !isSameBuddy){
			userName = inUser.GetUserName(true);

			if(UserInfo.Me.BadgeIsUserName){
				labelUsername.text = userName;
			}else{
				labelUsername.text = avatarName;
			}
		}

		_chatHistory = inChatHistory;

		// The background stays hidden until CheckAndRefreshBG sizes it on a later update.
		SharedUtils.SetActiveUI(spriteBG.gameObject, false);

		labelMessage.text = inMessage;
		BuddyInfo = SingletonManagerBase<BuddyManager>.instance.GetBuddyByUserName(user.GetUserName());
		_isMe = user == UserInfo.Me.User;

		if (_isMe)
		{
			_isMe = true;
			if(labelUsername != null){
				buttonUsername.isEnabled = false;
			}
			spriteBG.color = SharedUtils.SetColor(66, 106, 255);
			labelMessage.color = SharedUtils.SetColor(214, 227, 255);	
		}
		else if(!IsBuddy){
			if(isOdd){
				spriteBG.color = SharedUtils.SetColor(225, 255, 255);
			}else {
				spriteBG.color = SharedUtils.SetColor(255, 255, 255);
			}
			labelMessage.color = SharedUtils.SetColor(109, 109, 109);
		}else{
			spriteBG.color = SharedUtils.SetColor(151, 253, 156);
			labelMessage.color = SharedUtils.SetColor(73, 103, 38);
		}

		// Example: scroll background 600 wide, so a message wider than 500 is wrapped to width 400
		// and grows in height instead.
		if(labelMessage.width > scrollBG.width - 100)
		{
			labelMessage.overflowMethod = UILabel.Overflow.ResizeHeight;
			labelMessage.width = scrollBG.width - 200;
		}

		// The row is named by its index, for example 3 becomes "3".
		name = Index.ToString();

		// In Buddy mode the history is reset only for a buddy's message; in All mode it is always
		// reset.
		if(inChatHistory.mode == UI_ChatHistory.Mode.Buddy && IsBuddy){
			inChatHistory.ResetChatHistory(_isMe);
		}
		if(inChatHistory.mode == UI_ChatHistory.Mode.All){
			inChatHistory.ResetChatHistory(_isMe);
		}

		SharedUtils.SetActiveUI(groupIsBuddy, IsBuddy);
	}

	public void ToggleUsernameAvatarName()
	{
		if(labelUsername != null){
			if(UserInfo.Me.BadgeIsUserName){
				labelUsername.text = userName;
			}else{
				labelUsername.text = avatarName;
			}
			OffsetMessageToUsername();
		}
	}

	#endregion

	#region Private Methods

	private void OffsetMessageToUsername()
	{
		bool _isOffset = labelUsername != null;
		if(_isOffset){
			// Example: a username label 80 wide puts the background at x = 100.
			float _offset = labelUsername.width + 20;
			spriteBG.transform.localPosition = new Vector3( _offset, 0, 0);
		}else{
			spriteBG.transform.localPosition = SharedUtils.Zero;
		}
	}

	private void CheckAndRefreshBG()
	{
		// The first update after Setup always passes, because Setup hides the background; later
		// updates pass only when the height drifts from message height plus 10.
		if( !_bgHasRefreshed && (spriteBG.height != labelMessage.height + 10 || !spriteBG.gameObject.activeSelf) )
		{
			// Example: a 200 by 30 message gives a 267 by 40 background.
			spriteBG.width = labelMessage.width + 67;
			spriteBG.height = labelMessage.height + 10;

			SharedUtils.SetActiveUI(spriteBG.gameObject, true);

			if (_chatHistory != null)
			{
				// update the scroll panel
				_chatHistory.ResetChatHistory(_isMe);
			}

			// update the parent if we're added to it
			if( labelUsername != null && _isMe == false )
			{
				SharedUtils.SetActiveUI(labelUsername.gameObject, false);
				SharedUtils.SetActiveUI(labelUsername.gameObject, true);
			}


			if(!_isMe){
				SharedUtils.SetActiveUI(spriteBG.gameObject, false);
				SharedUtils.SetActiveUI(spriteBG.gameObject, true);
			}

			OffsetMessageToUsername();

			_bgHasRefreshed = true;
		}
	}

	/// <summary>
	/// Recolours only other users' rows; non-buddies get the plain white shade, not the alternating
	/// one Setup used.
	/// </summary>
	public void UpdateColors(){
		if(!_isMe){
			if(IsBuddy){
				spriteBG.color = SharedUtils.SetColor(151, 253, 156);
				labelMessage.color = SharedUtils.SetColor(73, 103, 38);
			}else {
				spriteBG.color = SharedUtils.SetColor(255, 255, 255);
				labelMessage.color = SharedUtils.SetColor(109, 109, 109);
			}
		}
	}
	#endregion
	
	#region Event Callbacks

	/// <summary>
	/// Opens the buddy card for this account
	/// </summary>
	public void BtnClicked_UserName()
	{
		if (labelUsername != null)
		{
			// Clicking your own name does nothing.
			if( user.GetUserName(false) == UserInfo.Me.UserName ) 
			{ 
				return;
			}

			UI_BuddyCard _buddyCard = WindowManager.GetWindow("UI_Window_BuddyCard") as UI_BuddyCard;
			
			if (_buddyCard != null)
			{

				_buddyCard.SetBuddyInfo(user);
				_buddyCard.Open();
			}
		}
	}
	#endregion
}
