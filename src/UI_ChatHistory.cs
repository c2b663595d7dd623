/*
 * Keeps a scrolling, capped log of incoming chat lines and drives the chat panel's show/hide
 * state, its all/buddy mode and its unread-buddy badge. Messages arrive through the "Network.uc"
 * listener registered in MAwake. OnServerChatResponse creates one item per non-empty message,
 * parents it under the table, trims the oldest entry past the chart-read cap, and counts buddy
 * senders as unread. MUpdate runs every frame and applies the shared state: badge text, mode
 * groups and label, the show/hide buttons, and any scroll reset that ResetChatHistory deferred.
 * The static UIChatHistory.chatHistoryOn flag is flipped by the toggle and close buttons and read
 * by both MUpdate and the message handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_ChatHistory : ManagedBehaviour
{
	#region Inspector

	/// <summary>
	/// Chart def ID whose intValue MStart copies into _maxChatEntries.
	/// </summary>
	[RootSelector("Max Chat Entries", "GlobalChartData", false, false)]
	public string MaxChatEntriesDefID;

	/// <summary>
	/// Cap on historyLog. It stays 0 if the def is not found; then each new message replaces the
	/// previous one, and the log holds a single item.
	/// </summary>
	private int _maxChatEntries;

	public enum Mode
	{
		All,
		Buddy
	}


	/// <summary>
	/// MUpdate reads this to pick the visible group and label, and OnServerChatResponse reads it to
	/// filter new items. ToggleBuddyMode keeps it in step with _buddyModeOn.
	/// </summary>
	public Mode mode;
	private bool _buddyModeOn = false;

	public UIWidget widgetBuddyMode;
	public UILabel labelSetMode;
	public GameObject groupBuddyMode;
	public GameObject groupAllMode;

	#endregion

	#region Public
	public static UI_ChatHistory instance;

	/// <summary>
	/// Items in arrival order, with the oldest at index 0. The trim and ClearChatHistory destroy
	/// each removed item's GameObject as well as dropping it from the list.
	/// </summary>
	public List<UI_Item_ChatHistory> historyLog = new List<UI_Item_ChatHistory>();

	public int maxViewableEntries;
	private int currentEntries;

	private UserInfo prevUser;
	private UserInfo prevBuddy;

	[System.Serializable]
	public class UIChatHistory
	{
		public static bool chatHistoryOn = false;

		public UI_Item_ChatHistory itemPrefab;
		/// <summary>
		/// Scroll bar value above which a non-forced ResetChatHistory resets the scroll view
		/// straight away instead of deferring.
		/// </summary>
		public float scrollResetThresh;
		public bool tweenReset = true;
		public bool hasFlipped;
		public GameObject ButtonShow;
		public GameObject ButtonHide;

		public UITweener tweenChatHistory;
		public UIPanel panelChatHistoryPanel;
		public UISprite background;
		public UITable table;
		public UIScrollView scrollView;
		public UIScrollBar scrollBar;
		/// <summary>
		/// Set by ResetChatHistory to ask MUpdate for another reset once the scroll bar value
		/// reaches exactly 1. MUpdate clears it after that reset.
		/// </summary>
		public bool resetWhenZero;
		/// <summary>
		/// Decremented once per shown message and passed to each item together with its oddness.
		/// Consecutive integers alternate odd and even, so neighbouring items get alternating
		/// parity.
		/// </summary>
		public int chatIndex;
		/// <summary>
		/// Buddy messages received since the panel was last toggled, closed or cleared. The badge
		/// shows this count while the panel is hidden.
		/// </summary>
		public int unreadBuddyMessageCount;
		public UILabel labelUnreadyBuddyMessages;
		public GameObject groupUnreadBuddyMessages;
		public UITweener tweenUnreadBuddyMessage;
	}

	public UIChatHistory chatHistory = new UIChatHistory();
	#endregion


	public override void MStart()
	{
		base.MStart();
		// Null when MaxChatEntriesDefID matches no def, which leaves the cap at its default of 0.
		GlobalDef theGlobalDef_Start = ChartDataObject<GlobalDef, GlobalChartData>.GetDefWithDefID(MaxChatEntriesDefID, true);
		if (theGlobalDef_Start != null)
		{
			_maxChatEntries = theGlobalDef_Start.intValue;
		}

		mode = Mode.All;
	}




	public override void MUpdate()
	{
		base.MUpdate();
		// Completes a deferred reset. Once the bar reads exactly 1, MUpdate runs a non-forced
		// reset and clears the flag, so this fires once per request.
		if (chatHistory.scrollBar.value == 1)
		{
			if (chatHistory.resetWhenZero)
			{
				ResetChatHistory(false);
				chatHistory.resetWhenZero = false;
			}
		}

		// buddy unread messages
		if (chatHistory.unreadBuddyMessageCount > 0 && !UIChatHistory.chatHistoryOn && LevelManager.instance.currentLevelID != "18713")
		{
			SharedUtils.SetActiveUI(chatHistory.groupUnreadBuddyMessages, true);
			// Counts above 99 show "99+": 120 becomes "99+" and 42 stays "42". The text is
			// assigned only when it differs, so the label is not rewritten every frame.
			if (chatHistory.unreadBuddyMessageCount > 99 && chatHistory.labelUnreadyBuddyMessages.text != "99+")
				chatHistory.labelUnreadyBuddyMessages.text = "99+";
			else if (chatHistory.labelUnreadyBuddyMessages.text != chatHistory.unreadBuddyMessageCount.ToString())
				chatHistory.labelUnreadyBuddyMessages.text = chatHistory.unreadBuddyMessageCount.ToString();

		}
		else
			SharedUtils.SetActiveUI(chatHistory.groupUnreadBuddyMessages, false);






		SharedUtils.SetActiveUI(groupAllMode, mode == Mode.All);
		SharedUtils.SetActiveUI(groupBuddyMode, mode == Mode.Buddy);

		if (mode == Mode.Buddy && labelSetMode.text != "Buddies Only")
			labelSetMode.text = "Buddies Only";
		else if (mode != Mode.Buddy && labelSetMode.text != "All Players")
			labelSetMode.text = "All Players";

		// The show and hide buttons mirror the static open flag, so exactly one of them is active.
		SharedUtils.SetActiveUI(chatHistory.ButtonHide, UIChatHistory.chatHistoryOn);
		SharedUtils.SetActiveUI(chatHistory.ButtonShow, !UIChatHistory.chatHistoryOn);
	}


	public override void MAwake()
	{
		base.MAwake();
		instance = this;
		// Incoming chat lines and lost connections both route into this object through these two
		// listeners.
		MessageDispatcher.AddListener("Network.uc", OnServerChatResponse);
		MessageDispatcher.AddListener("Network.OnSfsConnectionLost", ClearChatHistory);
		chatHistory.scrollBar.value = 0;
	}





	/// <summary>
	/// Expects a DictionaryMessage holding an int sfsUserId, an int chatType and a string message.
	/// The unboxing casts throw if a key holds another type.
	/// </summary>
	private void OnServerChatResponse(IMessage inMsg)
	{
		DictionaryMessage chatMsg = inMsg as DictionaryMessage;
		int remoteSFSUserId = (int)chatMsg["sfsUserId"];
		ChatType chatType = (ChatType)(int)chatMsg["chatType"];

		UserInfo userInInfoList = UserInfo.GetByUserId(remoteSFSUserId);
		if (userInInfoList == null) return; // will happen if you log out

		string messageString = (string)chatMsg["message"];

		// Bubble messages are converted through BubbleChat.GetChatStringFromString. If that yields
		// null or empty text, no item is created and no counters change.
		if (chatType == ChatType.Bubble)
		{
			messageString = BubbleChat.GetChatStringFromString(messageString);
		}

		if (!string.IsNullOrEmpty(messageString))
		{
			// get new history item
			UI_Item_ChatHistory item = SharedUtils.Instance(chatHistory.itemPrefab) as UI_Item_ChatHistory;

			// update bookkeeping
			currentEntries++;

			// parent and position
			item.transform.parent = chatHistory.table.transform;
			item.transform.localPosition = SharedUtils.Zero;
			item.transform.localScale = SharedUtils.One;
			item.transform.localRotation = SharedUtils.Identity;

			// destroy the oldest if needed, and add it to the history
			if (historyLog.Count > _maxChatEntries)
			{
				Destroy(historyLog[0].gameObject);
				historyLog.RemoveAt(0);
			}
			historyLog.Add(item);
			chatHistory.chatIndex--;


			// check if is a buddy
			BuddyInfo isBuddy = SingletonManagerBase<BuddyManager>.instance.GetBuddyByUserName(userInInfoList.GetUserName(false));
			// Any message from a user on the buddy list counts as unread, even while the panel is
			// open. Only the toggle, close and clear methods reset the count.
			bool isUnreadBuddyMessage = isBuddy != null;
			if (isUnreadBuddyMessage)
			{
				chatHistory.unreadBuddyMessageCount = chatHistory.unreadBuddyMessageCount + 1;

				// The pulse restarts only when the badge is already visible from an earlier frame.
				// The first unread buddy message just lets MUpdate show the badge.
				if (chatHistory.groupUnreadBuddyMessages.activeSelf)
				{
					chatHistory.tweenUnreadBuddyMessage.ResetToBeginning();
					chatHistory.tweenUnreadBuddyMessage.Play(true);
				}
			}



			// play the new message sound
			if (UIChatHistory.chatHistoryOn)
			{
				SingletonManagerBase<AudioManager>.instance.PlaySound("17970");
			}



			// setup
			if (userInInfoList != null)
			{
				item.Setup(
				userInInfoList,
				messageString,
				chatHistory.chatIndex,
				this,
				SharedUtils.IsOdd(chatHistory.chatIndex),
				chatHistory.background);

			}

			// reset the height on activation
			SharedUtils.SetActiveUI(item.gameObject, false);
			SharedUtils.SetActiveUI(item.gameObject, true);

			// let clicks on the username pass through to the chat history drag box
			item.labelUsername.gameObject.AddComponent<UIDragScrollView>();
			// Invoke finds the method by name, so renaming ResetUsernameColliders silently stops
			// this refresh. The refresh runs 0.1 s later and covers every row in the table.
			Invoke("ResetUsernameColliders", 0.1f);

			// set the visibility if we have to
			if (mode == Mode.Buddy)
			{
				// In buddy mode, a new item stays visible only if its sender is a buddy or it is
				// the local user's own line.
				bool meOverride = item.IsMe;
				SharedUtils.SetActiveUI(item.gameObject, (isUnreadBuddyMessage) || (meOverride));
			}
		}
	}

	/// <summary>
	/// Called by BtnClicked_ToggleChatHistory when the panel opens. It walks every logged item in
	/// order.
	/// </summary>
	public void SetChatHistoryUsernameOrAvatarName()
	{
		if (historyLog != null)
		{
			for (int i = 0; i < historyLog.Count; i++)
			{
				// refresh the labels so special characters in avatar names do not disappear on toggle
				historyLog[i].ToggleUsernameAvatarName();
				historyLog[i].labelMessage.enabled = false;
				historyLog[i].labelMessage.enabled = true;
				if (historyLog[i].labelUsername != null)
				{
					historyLog[i].labelUsername.enabled = false;
					historyLog[i].labelUsername.enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Flips between the all and buddy-only views and reapplies each item's visibility and colours.
	/// It then plays the toggle sound and forces a reset to the bottom.
	/// </summary>
	public void ToggleBuddyMode()
	{
		_buddyModeOn = !_buddyModeOn;
		switch (_buddyModeOn)
		{
			// The bool switch has only a true case, so default is the false branch: all players,
			// with every item reactivated.
			default: // all
				mode = Mode.All;
				for (int iAll = 0; iAll < historyLog.Count; iAll++)
				{
					SharedUtils.SetActiveUI(historyLog[iAll].gameObject, true);
					historyLog[iAll].UpdateColors();
				}
				break;


			case true:
				mode = Mode.Buddy;
				for (int iBuddy = 0; iBuddy < historyLog.Count; iBuddy++)
				{
					// Deactivating before the filtered activation matches the height reset done
					// for new items. Items that stay visible are therefore reactivated too.
					SharedUtils.SetActiveUI(historyLog[iBuddy].gameObject, false);
					SharedUtils.SetActiveUI(historyLog[iBuddy].gameObject, historyLog[iBuddy].IsBuddy || historyLog[iBuddy].IsMe);
					historyLog[iBuddy].UpdateColors();
				}
				break;
		}

		SingletonManagerBase<AudioManager>.instance.PlaySound("1941");

		// jump straight to the bottom
		ResetChatHistory(true);
	}

	/// <summary>
	/// Without force, ResetScrollView is scheduled only if the bar is above scrollResetThresh or
	/// exactly 0. With a threshold of 0.9, a value of 0.95 schedules it, while 0.5 defers it until
	/// MUpdate sees the bar at 1. Force always schedules it and also arms the deferred reset.
	/// </summary>
	public void ResetChatHistory(bool force)
	{
		if (!force)
		{
			// immediately resort it on mode toggle
			chatHistory.table.repositionNow = true;

			if (chatHistory.scrollBar.value > chatHistory.scrollResetThresh || chatHistory.scrollBar.value == 0)
			{
				Invoke("ResetScrollView", .1f);
			}
			else
			{
				chatHistory.resetWhenZero = true;
			}
		}
		else
		{
			// immediately resort it on mode toggle
			chatHistory.table.repositionNow = true;
			Invoke("ResetScrollView", .1f);
			chatHistory.resetWhenZero = true;
		}
	}

	/// <summary>
	/// Target of the string-based Invoke calls, so its name must stay in step with them.
	/// </summary>
	private void ResetScrollView()
	{
		chatHistory.scrollView.ResetPosition();
	}

	//fix for click pass through
	public void ResetUsernameColliders()
	{
		// Re-enables the username label on every row of the table, not only the newest. Null
		// children are skipped.
		foreach (Transform child in chatHistory.table.children)
		{
			if (child != null)
			{
				UILabel label = child.gameObject.GetComponent<UI_Item_ChatHistory>().labelUsername;
				if (label)
				{
					label.enabled = false;
					label.enabled = true;
				}
			}
		}
	}


	/// <summary>
	/// Flips the shared open flag, plays tween group 16 with the new state, and re-anchors the
	/// panel. Opening also refreshes name labels and forces a reset. In both directions the unread
	/// count drops to 0.
	/// </summary>
	public void BtnClicked_ToggleChatHistory()
	{
		UIChatHistory.chatHistoryOn = !UIChatHistory.chatHistoryOn;

		UIUtils.PlayTweenGroup(this.gameObject, 16, UIChatHistory.chatHistoryOn, true);

		chatHistory.panelChatHistoryPanel.ResetAndUpdateAnchors();

		if (UIChatHistory.chatHistoryOn)
		{
			SetChatHistoryUsernameOrAvatarName();
			chatHistory.scrollView.ResetPosition();
			ResetChatHistory(true);
			// show sound
			SingletonManagerBase<AudioManager>.instance.PlaySound("17957");
		}
		else
		{
			// hide sound
			SingletonManagerBase<AudioManager>.instance.PlaySound("17953");
		}
		chatHistory.unreadBuddyMessageCount = 0;
	}

	/// <summary>
	/// Sets the closed state regardless of the current flag, unlike the toggle. It leaves scroll
	/// and labels untouched.
	/// </summary>
	public void CloseChatHistory()
	{
		UIChatHistory.chatHistoryOn = false;

		UIUtils.PlayTweenGroup(this.gameObject, 16, false, true);

		// close sound
		SingletonManagerBase<AudioManager>.instance.PlaySound("1862");

		chatHistory.unreadBuddyMessageCount = 0;
	}

	/// <summary>
	/// Runs when the connection is lost. It zeroes the unread count, destroys each item's
	/// GameObject, then empties the list.
	/// </summary>
	public void ClearChatHistory(IMessage inMsg)
	{
		chatHistory.unreadBuddyMessageCount = 0;
		for (int i = 0; i < historyLog.Count; i++)
		{
			Destroy(historyLog[i].gameObject);
		}
		historyLog.Clear();

	}

}
