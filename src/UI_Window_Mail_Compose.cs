/*
 * Runs a mail compose window where the player picks a background image, a stamp and a message,
 * then sends the message to a named user. The static Open or OpenBundled loads the window and
 * passes the recipient to SetMailComposeInfo. On its first call, SetMailComposeInfo builds the
 * background and stamp button lists from chart data and selects the first of each. The message is
 * either a preset bubble-chat phrase, which sets _currentChatType to BUBBLE, or typed text, which
 * must pass the chat filter in BtnClicked_SendMessage before the send request goes out. The
 * inputSetManually flag lets OnMessageTextChanged skip filtering for text the code wrote itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_Mail_Compose : FENSANOR.NGUI.UIWindow
{
	/// <summary>
	/// The two inputs are alternatives: each method picks one by
	/// KeyboardManager.CustomKeyboardAvailable, and the Message property reads and writes only the
	/// matching one.
	/// </summary>
	[UnityEngine.SerializeField]
	private UIInputAJ MessageInputAJ;
	[UnityEngine.SerializeField]
	private UIInput MessageInput;
	
	public UILabel labelTo;
	public UILabel labelMessage;
	public GameObject groupLoading;
	
	public GameObject buttonBubbleChat;
	public GameObject groupBubbleChat;
	public UITexture textureImage;
	public UITexture textureStamp;
	public UIGrid imagesGrid;
	public UIScrollView imagesScrollView;
	public UI_Btn_JagImage imagesButtonPrefab;
	
	public UIGrid stampsGrid;
	public UIScrollView stampsScrollView;
	public UI_Btn_JagStamp stampsButtonPrefab;
	public GameObject stampFX;
	
	public UIGrid bubbleGrid;
	public UIScrollView bubbleScrollView;
	public UI_Btn_ChatBubble bubbleButtonPrefab;
	public GameObject bubbleButtonScrollBG;
	
	private string _userName;
	/// <summary>
	/// Set once the button lists have been built, so later SetMailComposeInfo calls only change the
	/// recipient and do not add duplicate buttons.
	/// </summary>
	private bool _imagesDownloaded;
	private UI_BubbleChat _bubbleChat;
	private UI_Btn_JagImage _currentBackground;
	private UI_Btn_ChatBubble selectedBubbleButton;
	/// <summary>
	/// When true, the next OnMessageTextChanged only recolours coloredLabel and clears the flag.
	/// Set it before writing Message from code so the chat filter and chat-type reset do not run on
	/// that text.
	/// </summary>
	private bool inputSetManually;
	
	public GameObject groupLoadingJags;
	public GameObject groupLoadingStamps;
	public UILabel coloredLabel;
	/// <summary>
	/// Second '|'-separated piece of a localized string, read in OnOpen and put back into an empty
	/// message by BtnClicked_SetLabelMessage.
	/// </summary>
	private string _defaultString;
	public GameObject groupTextureLoading;
	/// <summary>
	/// Becomes BUBBLE when a preset phrase is picked and goes back to SAFE on typing or on
	/// reopening the bubble chat. BtnClicked_SendMessage branches on it.
	/// </summary>
	private JagInfo.JagMessageType _currentChatType = JagInfo.JagMessageType.SAFE;
	
	public string Message
	{
		get
		{
			if (!KeyboardManager.CustomKeyboardAvailable)
			{
				return MessageInput.value;
			}
			return MessageInputAJ.value;
		}
		set
		{
			if (!KeyboardManager.CustomKeyboardAvailable)
			{
				MessageInput.value = value;
			}
			else
			{
				MessageInputAJ.value = value;
			}
		}
	}
	
	public string Username
	{
		get
		{
			return _userName;
		}
	}
	
	public UI_Btn_JagImage currentBackground
	{
		get
		{
			return _currentBackground;
		}
	}
	
	public UI_Btn_JagStamp currentStamp { get; private set; }
	public List<UI_Btn_JagImage> JagBackgrounds { get; private set; }
	public List<UI_Btn_JagStamp> JagStamps { get; private set; }
	
	public override void MAwake()
	{
		base.MAwake();
		SYBEVAN.instance.StartCoroutine(InitBubbleChat());
	}
	
	/// <summary>
	/// Polls once per frame until WindowManager can find this window, then caches its UI_BubbleChat
	/// component. The bubble methods below depend on _bubbleChat, so they need this coroutine to
	/// have finished first.
	/// </summary>
	private IEnumerator InitBubbleChat()
	{
		var bubble = WindowManager.GetWindow("UI_Window_Mail_Compose");
		
		while (bubble == null)
		{
			bubble = WindowManager.GetWindow("UI_Window_Mail_Compose");
			yield return null;
		}
		
		_bubbleChat = bubble.gameObject.GetComponent<UI_BubbleChat>();
	}
	
	protected override void OnOpen()
	{
		base.OnOpen();
		SingletonManagerBase<AudioManager>.instance.PlaySound("19736", Vector3.zero, null, 0f, true, null, null, true);

		// Takes the first entry of the list, localizes it and keeps the piece after the first '|'.
		// For example, "A|B" gives "B". The string must contain at least one '|'.
		List<string> list = ListChartData.GetListWithDefID("2928");
		string[] array = LocalizationChartData.GetString(list[0]).Split(new char[]
		{
			'|'
		});
		string text = array[1];
		_defaultString = text;
		// Marks the coming text change as code-made so it is not filtered.
		inputSetManually = true;
		bool canTypeInJamAGrams = UserInfo.Me.CanTypeInJamAGrams;
		if (KeyboardManager.CustomKeyboardAvailable)
		{
			MessageInputAJ.enabled = canTypeInJamAGrams;
		}
		else
		{
			MessageInput.enabled = canTypeInJamAGrams;
		}
	}
	
	public void SetMailComposeInfo(string inUserName)
	{
		// Only the display name from UserInfo is shown. _userName keeps the name exactly as passed
		// in, and that is what the send and buddy check use.
		var userInfo = UserInfo.GetByUserName(inUserName);
		var userName = userInfo.GetUserName(true);
		
		labelTo.text = LocalizationChartData.GetString("2537") + " " + userName;
		_userName = inUserName;
		
		if (_imagesDownloaded == false)
		{
			JagBackgrounds = new List<UI_Btn_JagImage>();
			JagStamps = new List<UI_Btn_JagStamp>();
			var imageDefIDs = ListChartData.GetListWithDefID("17388");
			// The index i passed to Setup is the position in the chart list, not in
			// JagBackgrounds. Skipped entries therefore leave gaps in these numbers.
			for (int i = 0; i < imageDefIDs.Count; i++)
			{
				var str = imageDefIDs[i].ToLower();
				ImageDef defWithDefID = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(str, true);
				if (defWithDefID == null)
				{
                    Dbg.Log("Skipping bgDef: " + str);
                }
				else
				{
                    Dbg.Log(defWithDefID.defName + " is GOOD");
                    bool flag = true;
					// An item is dropped only when a calendar it references exists and is not
					// available. Empty references and calendars that cannot be found do not
					// exclude it.
					for (int j = 0; j < defWithDefID.calendarRefArray.Count; j++)
					{
						if (!string.IsNullOrEmpty(defWithDefID.calendarRefArray[j]))
						{
							CalendarDef defWithDefID2 = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(defWithDefID.calendarRefArray[j], true);
							if (defWithDefID2 != null && !defWithDefID2.isAvailable)
							{
								flag = false;
								break;
							}
						}
					}
					
					if (!flag)
					{
                        Dbg.Log("Not Available " + defWithDefID.defName);
                    }
					else
					{
						UI_Btn_JagImage ui_Btn_Jag = SharedUtils.Instance(imagesButtonPrefab) as UI_Btn_JagImage;
						ui_Btn_Jag.gameObject.name = defWithDefID.defName;
						ui_Btn_Jag.transform.parent = imagesGrid.transform;
						ui_Btn_Jag.transform.localPosition = SharedUtils.Zero;
						ui_Btn_Jag.transform.localScale = SharedUtils.One;
						ui_Btn_Jag.transform.localRotation = SharedUtils.Identity;
						// Backgrounds are set up with the def ID as written in the list, while the
						// lookup above used the lower-cased copy.
						ui_Btn_Jag.Setup(this, imageDefIDs[i], i);
						ui_Btn_Jag.gameObject.AddComponent<UIDragScrollView>().scrollView = imagesScrollView;
						JagBackgrounds.Add(ui_Btn_Jag);
					}
				}
			}
			List<string> listWithDefID = ListChartData.GetListWithDefID("17387");
			for (int k = 0; k < listWithDefID.Count; k++)
			{
				string str2 = listWithDefID[k].ToLower();
				ImageDef defWithDefID3 = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(str2, true);
				if (defWithDefID3 == null)
				{
                    Dbg.Log("Skipping stampDef: " + str2);
                }
				else
				{
					bool flag2 = true;
					for (int l = 0; l < defWithDefID3.calendarRefArray.Count; l++)
					{
						if (!string.IsNullOrEmpty(defWithDefID3.calendarRefArray[l]))
						{
							CalendarDef defWithDefID4 = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(defWithDefID3.calendarRefArray[l], true);
							if (defWithDefID4 != null && !defWithDefID4.isAvailable)
							{
								flag2 = false;
								break;
							}
						}
					}
					
					if (!flag2)
					{
                        Dbg.Log("Not Available " + defWithDefID3.defName);
                    }
					else
					{
						UI_Btn_JagStamp ui_Btn_JagStamp = SharedUtils.Instance(stampsButtonPrefab) as UI_Btn_JagStamp;
						ui_Btn_JagStamp.gameObject.name = defWithDefID3.defName;
						ui_Btn_JagStamp.transform.parent = stampsGrid.transform;
						ui_Btn_JagStamp.transform.localPosition = SharedUtils.Zero;
						ui_Btn_JagStamp.transform.localScale = SharedUtils.One;
						ui_Btn_JagStamp.transform.localRotation = SharedUtils.Identity;
						// Stamps, unlike backgrounds, are set up with the def's own defID rather
						// than the raw list entry.
						ui_Btn_JagStamp.Setup(this, defWithDefID3.defID, k);
						ui_Btn_JagStamp.gameObject.AddComponent<UIDragScrollView>().scrollView = stampsScrollView;
						JagStamps.Add(ui_Btn_JagStamp);
					}
				}
			}
			// Reads index 0, so the first call needs at least one available background and one
			// available stamp. At this point no selection exists yet, so the select methods skip
			// their change tweens.
			BtnClicked_JagImage(JagBackgrounds[0]);
			BtnClicked_JagStamp(JagStamps[0]);
			imagesGrid.repositionNow = true;
			stampsGrid.repositionNow = true;
			imagesScrollView.ResetPosition();
			stampsScrollView.ResetPosition();
			_imagesDownloaded = true;
		}
		// Reached on every call, so the loading overlay that a send turned on is hidden again when
		// the recipient is set.
		Loading(false);
	}
	
	private void ResetBubbleChatPosition()
	{
		bubbleScrollView.ResetPosition();
		PlayScaleTweens();
	}
	
	private void ClearBubbleChatContents()
	{
	}
	
	private void PlayScaleTweens()
	{
		// Replays the scale tween on every bubble currently listed by the shared UI_BubbleChat.
		foreach (UI_Btn_ChatBubble tween in _bubbleChat.currentChatBubblesList)
		{
			tween.PlayScaleTween();
		}
	}
	
	public void ChangeBubbleButtonList(int inCategory, UI_Btn_ChatBubble inBubble = null)
	{
		_bubbleChat.SetCategory(inCategory, inBubble);
	}
	
	/// <summary>
	/// Works out the phrase from the button's codes. A category button uses ID-1 with entry 0, and
	/// any other button uses Category-1 with its ID. The phrase is copied into both input labels,
	/// and the type is switched to BUBBLE so the send step transmits the code instead of the text.
	/// </summary>
	public void SetSelectedBubbleButton(UI_Btn_ChatBubble inBubbleButton)
	{
		selectedBubbleButton = inBubbleButton;
		// Set before writing Message so OnMessageTextChanged does not filter the preset phrase or
		// reset the type to SAFE.
		inputSetManually = true;
		
		if (inBubbleButton.ButtonType == UI_BubbleChat.BubbleButtonType.JagCategory)
		{
			this.Message = BubbleChat.GetJagStringFromCode(selectedBubbleButton.ID - 1, 0);
		}
		else
		{
			this.Message = BubbleChat.GetJagStringFromCode(selectedBubbleButton.Category - 1, selectedBubbleButton.ID);
		}
		MessageInput.label.text = this.Message;
		MessageInputAJ.label.text = this.Message;
		MessageInputAJ.label.color = Color.white;
		MessageInput.label.color = Color.white;
		_bubbleChat.ClearCategory();
		_currentChatType = JagInfo.JagMessageType.BUBBLE;
	}
	
	public void BtnClicked_SendMessage()
	{
		// Mail can only go to buddies. For anyone else a popup is queued and the window closes
		// without sending.
		if (SharedUtils.IsBuddy(_userName))
		{
			// Preset phrases skip the text filter. Only the code "category-1,ID" is sent (a category
			// button sends "ID-1,0"), e.g. Category 3, ID 5 gives "2,5".
			if (_currentChatType == JagInfo.JagMessageType.BUBBLE)
			{
				string arg5 = string.Concat(new object[]
				{
					(selectedBubbleButton.ButtonType == UI_BubbleChat.BubbleButtonType.JagCategory) ? selectedBubbleButton.ID - 1 : selectedBubbleButton.Category - 1,
					",",
					(selectedBubbleButton.ButtonType == UI_BubbleChat.BubbleButtonType.JagCategory) ? 0 : selectedBubbleButton.ID
				});
				JagXtHandler.RequestSendJag(_userName, _currentBackground.defId, currentStamp.defId, _currentChatType, arg5, JagInfo.JagType.STANDARD, -1);
				Loading(true);
				return;
			}
			
			// Filtering runs only for typed text. The custom-keyboard path filters the AJ input,
			// and the other path also renders the result into coloredLabel.
			ChatAdjustResult chatAdjustResult;
			if (KeyboardManager.CustomKeyboardAvailable)
			{
				chatAdjustResult = FENSANORMonoSingleton<ChatManager>.instance.AdjustTextAJInput(MessageInputAJ, true, CommunicationMethod.JAG);
			}
			else
			{
				chatAdjustResult = FENSANORMonoSingleton<ChatManager>.instance.AdjustText(MessageInput, coloredLabel, true, CommunicationMethod.JAG);
			}
			
			if (chatAdjustResult == ChatAdjustResult.Valid)
			{
				JagXtHandler.RequestSendJag(_userName, _currentBackground.defId, currentStamp.defId, _currentChatType, this.Message, JagInfo.JagType.STANDARD, -1);
				Loading(true);
				return;
			}
			
			// Invalid text keeps the window open, and dismissing the popup puts focus back in the
			// input. Any result other than Valid or Invalid is handled as the strongest case
			// below: a warning popup, then the window closes.
			if (chatAdjustResult == ChatAdjustResult.Invalid)
			{
				WindowManager.QueuePopupOK(LocalizationChartData.GetString("20426"), string.Empty, delegate(string button)
				{
					SYBEVAN.instance.StartCoroutine(FocusMessageInput());
				}, null);
				return;
			}
			
			FENSANORMonoSingleton<ChatManager>.instance.OpenSuperNaughtyWordWarningPopup();
			Close();
			return;
		}
		WindowManager.QueuePopupOK(LocalizationChartData.GetString("20445"), string.Empty, null, null);
		Close();
	}
	
	public override void MOnDisable()
	{
		base.MOnDisable();
		DisableTextures();
		// Deactivates and then reactivates the inbox stamp texture object so that it goes through
		// enabling again after this window's textures are cleared.
		if (UI_Inbox.instance != null)
		{
			SharedUtils.SetActiveUI(UI_Inbox.instance.stampTexture.gameObject, false);
			SharedUtils.SetActiveUI(UI_Inbox.instance.stampTexture.gameObject, true);
		}
	}
	
	public override void MOnDestroy()
	{
		base.MOnDestroy();
		DisableTextures();
	}
	
	/// <summary>
	/// Both lists are created only by SetMailComposeInfo, so they may still be null if the window
	/// closes before a recipient was set.
	/// </summary>
	private void DisableTextures()
	{
		if (JagBackgrounds != null)
		{
			for (int i = 0; i < JagBackgrounds.Count; i++)
			{
				JagBackgrounds[i].ClearTextures();
			}
		}
		
		if (JagStamps != null)
		{
			for (int j = 0; j < JagStamps.Count; j++)
			{
				JagStamps[j].ClearTextures();
			}
		}
		SharedUtils.GC();
	}
	
	/// <summary>
	/// Focuses whichever input is active. After one frame, the standard input's selection is
	/// collapsed to its end, which leaves a caret and no highlighted text.
	/// </summary>
	private IEnumerator FocusMessageInput()
	{
		if (KeyboardManager.CustomKeyboardAvailable)
		{
			MessageInputAJ.isFocused = true;
		}
		else
		{
			MessageInput.isSelected = true;
		}
		
		yield return null;
		if (!KeyboardManager.CustomKeyboardAvailable)
		{
			MessageInput.selectionStart = MessageInput.selectionEnd;
		}
	}
	
	public void BtnClicked_BubbleChat()
	{
		_currentChatType = JagInfo.JagMessageType.SAFE;
		SharedUtils.SetActiveUI(groupBubbleChat, true);
		// Opening the bubble panel resets the type to SAFE and shows category 0.
		_bubbleChat.SetCategory(0, null);
	}
	
	public void BtnClicked_BubbleChatClose()
	{
		SharedUtils.SetActiveUI(groupBubbleChat, false);
	}
	
	public void BtnClicked_SelectChatInput()
	{
		if (string.IsNullOrEmpty(this.Message))
		{
			this.Message = string.Empty;
		}
		
		// With typing allowed, the custom keyboard input is set up and registered as
		// KeyboardManager.jagInputField, and changes are forwarded to KeyboardManager. Without it,
		// both inputs are disabled and unfocused and a popup explains why.
		if (UserInfo.Me.CanTypeInJamAGrams)
		{
			_currentChatType = JagInfo.JagMessageType.SAFE;
			
			if (KeyboardManager.CustomKeyboardAvailable)
			{
				MessageInputAJ.Init();
				MessageInputAJ.returnType = KeyboardReturnType.Submit;
				MessageInputAJ.keyboardType = KeyboardType.Qwerty;
				KeyboardManager.jagInputField = MessageInputAJ;
				EventDelegate.Add(MessageInputAJ.onChange, delegate()
				{
					SingletonManagerBase<KeyboardManager>.instance.OnChatInputChanged(CommunicationMethod.JAG);
				});
			}
			return;
		}
		MessageInput.enabled = false;
		MessageInputAJ.enabled = false;
		WindowManager.QueuePopupOK(LocalizationChartData.GetString("2803"), string.Empty, null, null);
		MessageInputAJ.isFocused = false;
		MessageInput.isSelected = false;
	}
	
	public void BtnClicked_SetLabelMessage()
	{
		if (UserInfo.Me.CanTypeInJamAGrams)
		{
			_currentChatType = JagInfo.JagMessageType.SAFE;
		}
		else
		{
			WindowManager.QueuePopupOK(LocalizationChartData.GetString("2803"), string.Empty, null, null);
			if (KeyboardManager.CustomKeyboardAvailable)
			{
				MessageInputAJ.isFocused = false;
			}
			else
			{
				MessageInput.isSelected = false;
			}
		}
		// Puts the default text back when the field is left empty, whether or not typing is
		// allowed.
		if (string.IsNullOrEmpty(this.Message))
		{
			this.Message = _defaultString;
		}
	}
	
	public void BtnClicked_JagImage(UI_Btn_JagImage inCurrentBackground)
	{
		// The loading overlay stays up, and the new button stays unhighlighted, until
		// TextureLoadedHQ runs from the texture-load callback.
		TextureLoading(true);
		if (_currentBackground != null)
		{
			// The change tween plays only when replacing an earlier background, so the first
			// selection made during setup is silent.
			UIUtils.PlayTweenGroup(gameObject, 24, true, true, -1f, false, -1f, -1f);
			_currentBackground.SetSelected(false);
		}
		
		_currentBackground = inCurrentBackground;
		SharedUtils.SetIconUsingImageDefID(inCurrentBackground.defId, textureImage, SharedUtils.EImageQuality.HQ, new Action(TextureLoadedHQ), true);
	}
	
	private void TextureLoadedHQ()
	{
		_currentBackground.SetSelected(true);
		TextureLoading(false);
	}
	
	public void BtnClicked_JagStamp(UI_Btn_JagStamp inCurrentStamp)
	{
		if (currentStamp != null)
		{
			// Turning stampFX off and on again restarts it for each stamp change after the first.
			SharedUtils.SetActiveUI(stampFX, false);
			SharedUtils.SetActiveUI(stampFX, true);
			UIUtils.PlayTweenGroup(gameObject, 23, true, true, -1f, false, -1f, -1f);
			currentStamp.SetSelected(false);
		}
		
		currentStamp = inCurrentStamp;
		// Copies the texture already shown on the stamp button, so no load is needed, and resizes
		// the widget to that texture's pixel size.
		textureStamp.mainTexture = inCurrentStamp.textureJagImage.mainTexture;
		textureStamp.MakePixelPerfect();
		currentStamp.SetSelected(true);
	}
	
	public void SelectNextBG()
	{
		// Cycles forward and wraps. With 3 backgrounds and index 2 selected, 3 is not below 3, so
		// index 0 is chosen. If the current background is not in the list, IndexOf gives -1 and
		// index 0 is chosen.
		int index = JagBackgrounds.IndexOf(_currentBackground) + 1;
		if (index < JagBackgrounds.Count)
		{
			BtnClicked_JagImage(JagBackgrounds[index]);
		}
		else
		{
			BtnClicked_JagImage(JagBackgrounds[0]);
		}
		SingletonManagerBase<AudioManager>.instance.PlaySound("19741", Vector3.zero, null, 0f, true, null, null, true);
		SingletonManagerBase<AudioManager>.instance.PlaySound("19738", Vector3.zero, null, 0f, true, null, null, true);
	}
	
	public void SelectNextStamp()
	{
		// Same wrap-around as SelectNextBG, but over the stamps.
		int index = JagStamps.IndexOf(currentStamp) + 1;
		if (index < JagStamps.Count)
		{
			BtnClicked_JagStamp(JagStamps[index]);
		}
		else
		{
			BtnClicked_JagStamp(JagStamps[0]);
		}
		SingletonManagerBase<AudioManager>.instance.PlaySound("19736", Vector3.zero, null, 0f, true, null, null, true);
	}
	
	public void OnMessageTextChanged()
	{
		if (inputSetManually)
		{
			inputSetManually = false;
			// Code-set text is only wrapped in an NGUI colour tag for coloredLabel. It is not
			// filtered.
			coloredLabel.text = "[5E3617]" + this.Message + "[-]";
			return;
		}
		
		if (UserInfo.Me.CanTypeInJamAGrams)
		{
			Dbg.Log("OnMessageTextChanged");
			_currentChatType = JagInfo.JagMessageType.SAFE;
			SingletonManagerBase<AudioManager>.instance.PlaySound("16955", Vector3.zero, null, 0f, true, null, null, true);
			// Live filtering while typing passes false, where the send step passes true. Only the
			// SuperNaughty result acts here, with a warning popup and closing the window.
			ChatAdjustResult chatAdjustResult = FENSANORMonoSingleton<ChatManager>.instance.AdjustText(MessageInput, coloredLabel, false, CommunicationMethod.JAG);
			if (chatAdjustResult == ChatAdjustResult.SuperNaughty)
			{
				FENSANORMonoSingleton<ChatManager>.instance.OpenSuperNaughtyWordWarningPopup();
				Close();
			}
		}
		else
		{
			WindowManager.QueuePopupOK(LocalizationChartData.GetString("2803"), string.Empty, null, null);
			// Clearing the field would itself raise this handler, so the flag is set first to stop
			// the popup from appearing again.
			inputSetManually = true;
			this.Message = string.Empty;
		}
	}
	
	public void Loading(bool inBool)
	{
		SharedUtils.SetActiveUI(groupLoading, inBool);
	}
	
	public void LoadingJags(bool inBool)
	{
		SharedUtils.SetActiveUI(groupLoadingJags, inBool);
	}
	
	public void LoadingStamps(bool inBool)
	{
		SharedUtils.SetActiveUI(groupLoadingStamps, inBool);
	}
	
	public static void Open(string inToUserName = null)
	{
		SYBEVAN.instance.StartCoroutine(OpenBundled(inToUserName));
	}
	
	/// <summary>
	/// Waits for the bundled window to load. The callback captures the window, and the recipient is
	/// applied only when both the window and the name are non-null, so Open() without a name leaves
	/// the recipient unset.
	/// </summary>
	public static IEnumerator OpenBundled(string inToUserName = null)
	{
		UI_Window_Mail_Compose window = null;
		yield return SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Mail_Compose", delegate(FENSANOR.NGUI.UIWindow loadedWindow)
		{
			window = loadedWindow as UI_Window_Mail_Compose;
		}));
		
		if (window != null && inToUserName != null)
		{
			window.SetMailComposeInfo(inToUserName);
		}
	}
	
	private void TextureLoading(bool inValue)
	{
		SharedUtils.SetActiveUI(groupTextureLoading, inValue);
	}
}
