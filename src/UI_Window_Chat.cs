/*
 * The typed chat window. Opening tweens the HUD out, clears and focuses the input and checks
 * whether the user may type; closing reverses these steps. Chat runs the text through
 * ChatManager's check: valid text is sent through the local avatar, invalid text brings a popup
 * that refocuses the input, and any other result closes the window with a warning. Each edit goes
 * through the same check and records the cursor position, which HelperButtonClicked uses to
 * replace the word under it. The static queue is created the first time it is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_Chat : UIWindow
{
	[Serializable]
	public class UIChatHelper
	{
		public const int MAX_SUGGESTIONS = 5;

		public UI_Btn_ChatHelper itemPrefab;

		public GameObject groupChatHelper;

		[HideInInspector]
		public bool hasBuiltWordTree;

		public List<UI_Btn_ChatHelper> helperButtons = new List<UI_Btn_ChatHelper>();

		public List<Transform> helperButtonParents = new List<Transform>();

		[HideInInspector]
		public CustomDataStructures.Trie wordTree = new CustomDataStructures.Trie();
	}

	private string _tapToType = string.Empty;

	public UIInput chatInput;

	public UILabel coloredLabel;

	public GameObject groupRegChat;

	public GameObject groupChatBar;

	public GameObject groupChatOnOff;

	public GameObject groupCloseButton;

	private int _actualCursorPosition;

	public GameObject groupEmoteButton;

	public GameObject groupEmoteWindow;

	private static Queue<string> _chatQueue;

	[SerializeField]
	private UIChatHelper chatHelper;

	private float _keyboardOffsetMultiplier = 1f;

	public static Queue<string> ChatQueue
	{
		get
		{
			if (_chatQueue == null)
			{
				_chatQueue = new Queue<string>();
			}
			return _chatQueue;
		}
		private set
		{
			_chatQueue = value;
		}
	}

	public override void MOnEnable()
	{
		base.MOnEnable();
		GlobalDef defWithDefID = ChartDataObject<GlobalDef, GlobalChartData>.GetDefWithDefID("17457");
		if (chatInput != null)
		{
			// The character limit is the intValue of a global def, cast to int.
			chatInput.characterLimit = (int)defWithDefID.intValue;
		}
	}

	public override void MAwake()
	{
		base.MAwake();
		SYBEVAN.instance.StartCoroutine(SetBubbleChat());
		if (!chatHelper.hasBuiltWordTree)
		{
			BuildWordTree();
		}
		_tapToType = LocalizationChartData.GetString("2741");
	}

	private IEnumerator SetBubbleChat()
	{
		UIWindow bubble = WindowManager.GetWindow("UI_Window_BubbleChat");
		while (bubble == null)
		{
			bubble = WindowManager.GetWindow("UI_Window_BubbleChat");
			yield return null;
		}
	}

	public override void MUpdate()
	{
		base.MUpdate();
		// Shows the localized placeholder when the field is empty and not focused, and writes it
		// only when the label differs.
		if (chatInput.value == string.Empty && !chatInput.isSelected && chatInput.label.text != _tapToType)
		{
			chatInput.label.text = _tapToType;
		}
		// The chat bar is pinned to its parent's origin on every frame.
		groupChatBar.transform.localPosition = SharedUtils.Zero;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		UI_HUD.instance.CloseBubbleChatWindow();
		UI_HUD.instance.CloseEmoteWindow();
		UI_HUD.instance.TweenOut();
		UI_HUD.instance.PlayClickTween_Chat();
		UI_HUD.instance.ToggleChatCloseButton(true);
		chatInput.enabled = true;
		chatInput.isSelected = true;
		chatInput.value = string.Empty;
		Setup();
	}

	protected override void OnClose()
	{
		base.OnClose();
		// On non-mobile platforms, chat-on-Enter is turned off here and turned back on 0.01 s
		// later by EnableChatOnEnter.
		if (!Application.isMobilePlatform)
		{
			UI_HUD.instance.chatOnEnter = false;
			Invoke("EnableChatOnEnter", 0.01f);
		}
		UI_HUD.instance.TweenIn();
		UI_HUD.instance.PlayClickTween_Chat();
		UI_HUD.instance.ToggleChatCloseButton(false);
		chatInput.isSelected = false;
		chatInput.enabled = false;
	}

	private void Setup()
	{
		SharedUtils.SetActiveUI(groupRegChat, UserInfo.Me.CanTypeChat);
		if (!UserInfo.Me.CanTypeChat)
		{
			// A user who cannot type gets a popup, and its callback closes this window.
			WindowManager.QueuePopupOK(LocalizationChartData.GetString("2803"), LocalizationChartData.GetString("18154"), delegate
			{
				WindowManager.CloseWindow("UI_Window_Chat");
			});
		}
	}

	public void Chat()
	{
		// Input that is empty or only whitespace closes the window without sending anything.
		if (string.IsNullOrEmpty(chatInput.value.Trim()))
		{
			Close();
			return;
		}
		ClearChatHelperButtonsList();
		ChatAdjustResult chatAdjustResult = ChatManager.instance.AdjustText(chatInput, coloredLabel, true, CommunicationMethod.Chat);
		// When the text is valid, the input and the coloured label are cleared before the window
		// closes. When it is invalid, the window stays open.
		if (chatAdjustResult == ChatAdjustResult.Valid)
		{
			Avatar_Local.instance.Chat(chatInput.value, ChatSeverity.None);
			chatInput.isSelected = false;
			chatInput.value = string.Empty;
			coloredLabel.text = string.Empty;
			SingletonManagerBase<AudioManager>.instance.PlaySound("16956");
			Close();
		}
		else if (chatAdjustResult == ChatAdjustResult.Invalid)
		{
			chatInput.isSelected = false;
			string @string = LocalizationChartData.GetString("20391");
			WindowManager.QueuePopupOK(@string, string.Empty, FocusChatInput);
		}
		else
		{
			ChatManager.instance.OpenSuperNaughtyWordWarningPopup();
			Close();
		}
	}

	private void FocusChatInput(string inButton)
	{
		SYBEVAN.instance.StartCoroutine(FocusChatInputCoroutine());
	}

	private IEnumerator FocusChatInputCoroutine()
	{
		// Selects the input, and one frame later collapses the selection to its end so the text is
		// not left highlighted.
		chatInput.isSelected = true;
		Dbg.LogError("FocusChatInput");
		yield return null;
		chatInput.selectionStart = chatInput.selectionEnd;
	}

	private void EnableChatOnEnter()
	{
		UI_HUD.instance.chatOnEnter = true;
	}

	private void BuildWordTree()
	{
	}

	public void OnChatInputChange()
	{
		// Saved for HelperButtonClicked, which rebuilds the text around this position.
		_actualCursorPosition = chatInput.cursorPosition;
		SingletonManagerBase<AudioManager>.instance.PlaySound("16955");
		ChatAdjustResult chatAdjustResult = ChatManager.instance.AdjustText(chatInput, coloredLabel, false, CommunicationMethod.Chat);
		if (chatAdjustResult == ChatAdjustResult.SuperNaughty)
		{
			ChatManager.instance.OpenSuperNaughtyWordWarningPopup();
			Close();
		}
	}

	/// <summary>
	/// Finds the word at the cursor by scanning back to the previous space and forward to the next
	/// one. The scans read chatInput.value, while the default end uses the length of inText. For
	/// example, "hi there" with the cursor at 5 gives start 3, end 7, length 5 and isEndOfInput
	/// true, since no space follows.
	/// </summary>
	private void GetWordBounds(string inText, int inCursorPosition, out int wordStartIndex, out int wordEndIndex, out int wordLength, out bool isEndOfInput)
	{
		wordStartIndex = 0;
		wordEndIndex = inText.Length - 1;
		isEndOfInput = true;
		for (int num = inCursorPosition - 1; num >= 0; num--)
		{
			if (num < chatInput.value.Length && chatInput.value[num] == ' ')
			{
				wordStartIndex = num + 1;
				break;
			}
		}
		for (int i = inCursorPosition; i < chatInput.value.Length; i++)
		{
			if (i < chatInput.value.Length && chatInput.value[i] == ' ')
			{
				wordEndIndex = i - 1;
				isEndOfInput = false;
				break;
			}
		}
		wordLength = wordEndIndex - wordStartIndex + 1;
	}

	private void ClearChatHelperButtonsList()
	{
		foreach (UI_Btn_ChatHelper helperButton in chatHelper.helperButtons)
		{
			if ((bool)helperButton)
			{
				UnityEngine.Object.Destroy(helperButton.gameObject);
			}
		}
		chatHelper.helperButtons.Clear();
	}

	public void HelperButtonClicked(string word)
	{
		GetWordBounds(chatInput.value, _actualCursorPosition, out var wordStartIndex, out var wordEndIndex, out var _, out var isEndOfInput);
		string value = chatInput.value;
		// Adds a trailing space only when the word ran to the end of the input. For example, "hi
		// th" with the cursor at 5 and the word "there" gives "hi there " with the cursor at 9.
		chatInput.value = value.Substring(0, wordStartIndex) + word + (isEndOfInput ? " " : string.Empty) + value.Substring(wordEndIndex + 1);
		_actualCursorPosition = wordStartIndex + word.Length + (isEndOfInput ? 1 : 0);
		SYBEVAN.instance.StartCoroutine(SetSelectedObject());
	}

	private IEnumerator SetSelectedObject()
	{
		// Reselects the input at the end of the frame. After five frames' worth of time, it places
		// the caret and the selection at the saved position and redraws the label.
		yield return new WaitForEndOfFrame();
		UICamera.selectedObject = chatInput.gameObject;
		yield return new WaitForSeconds(Time.deltaTime * 5f);
		int cursorPosition = _actualCursorPosition;
		chatInput.cursorPosition = cursorPosition;
		chatInput.selectionEnd = cursorPosition;
		chatInput.selectionStart = cursorPosition;
		chatInput.UpdateLabel();
	}
}
