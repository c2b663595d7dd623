/*
 * Builds and drives an on-screen keyboard: at start it instantiates a UI root, picks one skin
 * (first by available calendar entry, then by a skin with no calendar), and builds one hidden
 * layout object per layout type of the current language, falling back to English. Open and Close
 * play a tween group and pick which built layout is active, and MUpdate closes the keyboard once
 * selection leaves keyboard objects. Static key handlers route taps, holds and double taps either
 * to shift and caps state, which is mirrored across every built layout, or to the static focused
 * input field. Chat text from the chat and jag inputs is checked by the chat manager before
 * sending, and a server message about filtered chat of the local user opens a warning window or
 * shows a bubble.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KeyboardManager : SingletonManagerBase<KeyboardManager>
{
	[Serializable]
	public class SkinInfo
	{
		public UI_Keyboard_Skin skinObject;

		[RootSelector("Calendar Ref", "CalendarChartData", false, true)]
		public string calendarRef;
	}

	[Header("Prefabs")]
	public GameObject rootPrefab;
	/// <summary>
	/// Prefab cloned for every key in BuildRow.
	/// </summary>
	public UI_Keyboard_Key keyPrefab;
	public UI_Keyboard_Key keyPrefabPopup;
	public GameObject builtLayoutPrefab;
	public List<UI_Keyboard_Layout> languageLayoutObjects;
	/// <summary>
	/// Only the chosen skin keeps its skinObject after MStartRoutine; every other set entry is
	/// nulled there.
	/// </summary>
	public List<KeyboardManager.SkinInfo> skinInfos = new List<KeyboardManager.SkinInfo>();
	[Header("References")]
	public TweenPosition tween;
	[Header("Settings")]
	public int padding = 12;
	/// <summary>
	/// Height of each key, and also the vertical spacing between rows in CreateBuiltLayouts.
	/// </summary>
	public int keyHeight = 80;
	[Header("Internals")]
	public bool IsOpen;

	private UI_Keyboard_Layout _activeLanguageLayoutObject;
	private UI_Keyboard_Skin _activeSkinObject;
	private UI_Keyboard_Built_Layout _activeBuiltLayout;
	private UnityEngine.Transform _builtLayoutsGroup;
	private UIRoot _uiRootInstance;
	private UnityEngine.Camera _uiCam;
	/// <summary>
	/// Pending tween callback from Close; Open removes it so a reopen is not hidden when the tween
	/// finishes.
	/// </summary>
	private EventDelegate _hideLayoutsAfterCloseTween;
	/// <summary>
	/// One built layout per layout type of the chosen language, filled once by CreateBuiltLayouts.
	/// </summary>
	private List<UI_Keyboard_Built_Layout> _builtLayouts = new List<UI_Keyboard_Built_Layout>();
	public string text = string.Empty;
	public bool shiftState;
	private static bool? _CustomKeyboardAvailable;
	private static KeyboardType _layoutType;
	/// <summary>
	/// Target of KeyPress and of the fallback path in SimulateSpecialKeyButtonPress; Open reads its
	/// keyboardType when no type is given.
	/// </summary>
	public static UIInputAJ focusedInputField;
	public static UIInputAJ chatInputField;
	public static UIInputAJ jagInputField;
	public UISprite chatchatKeyboardBackground;

	/// <summary>
	/// True while CreateBuiltLayouts runs, so MUpdate does not close the keyboard mid-build.
	/// </summary>
	private static bool _isBuilding = false;
	public static bool CustomKeyboardAvailable
	{
		get
		{
			// The result is cached in a static field that nothing here resets, so a later language
			// change does not re-evaluate it.
			if (!_CustomKeyboardAvailable.HasValue)
			{
				_CustomKeyboardAvailable = GlobalChartData.GetBoolWithDefID("25827", false);
				if (!(bool)_CustomKeyboardAvailable)
				{
					_CustomKeyboardAvailable = false;
					return (bool)_CustomKeyboardAvailable;
				}
				string currentLanguageAbbreviation = LocalizationChartData.GetCurrentLanguageAbbreviation();
				// The current language abbreviation is compared case-insensitively with each
				// entry; the first match caches true.
				List<string> list = (from i in ChartDataObject<GlobalDef, GlobalChartData>.instance.CustomKeyboardLanguageList
									 select i).ToList();
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].ToLower() == currentLanguageAbbreviation.ToLower())
					{
						_CustomKeyboardAvailable = true;
						return (bool)_CustomKeyboardAvailable;
					}
				}
				_CustomKeyboardAvailable = false;
				return (bool)_CustomKeyboardAvailable;
			}
			return (bool)_CustomKeyboardAvailable;
		}
	}

	public static KeyboardType layoutType
	{
		get
		{
			return _layoutType;
		}
		set
		{
			if (_layoutType != value)
			{
				_layoutType = value;
			}
		}
	}
	/// <summary>
	/// True only while the tween's local y is approximately at its target y, so it stays false
	/// during the open animation.
	/// </summary>
	public bool KeyboardOpen { get { return Mathf.Approximately(tween.transform.localPosition.y, tween.to.y); } }

	public override void MStart()
	{
		// Setup runs as a coroutine because building layouts spans several frames.
		SYBEVAN.instance.StartCoroutine(MStartRoutine());
	}

	private IEnumerator MStartRoutine()
	{
		_uiRootInstance = (UnityEngine.Object.Instantiate(rootPrefab) as GameObject).GetComponent<UIRoot>();
		_uiRootInstance.transform.parent = base.transform;
		_uiRootInstance.transform.position = Vector3.zero;
		tween = _uiRootInstance.GetComponentInChildren<TweenPosition>();
		_uiCam = _uiRootInstance.GetComponentInChildren<Camera>();
		// The UI camera stays off until layouts are built and skinned, then MStartRoutine turns it
		// back on.
		_uiCam.enabled = false;

		// The first entry with both a skin and a calendar reference whose calendar def is
		// available wins; later matches are ignored.
		for (int i = 0; i < skinInfos.Count; i++)
		{
			if (skinInfos[i].skinObject != null && skinInfos[i].calendarRef != null)
			{
				var calendarObj = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(skinInfos[i].calendarRef);
				if (calendarObj != null)
				{
					if (calendarObj.isAvailable == true)
					{
						_activeSkinObject = skinInfos[i].skinObject;
						Dbg.LogWarning("Keyboard Skin Object Set: " + _activeSkinObject.name);
						break;
					}
				}
			}
		}

		// If no calendar skin matched, a skin with no calendarRef is used. Once a skin is chosen,
		// every other set entry's skinObject is nulled so only the active skin stays referenced.
		// With neither, the first entry's skin is used.
		for (int i = 0; i < skinInfos.Count; i++)
		{
			if (_activeSkinObject == null)
			{
				if (skinInfos[i].skinObject != null)
				{
					if (skinInfos[i].calendarRef == null)
					{
						_activeSkinObject = skinInfos[i].skinObject;
						Dbg.LogWarning("Keyboard Skin Object Set: " + _activeSkinObject.name);
					}
				}
			}
			else
			{
				if (skinInfos[i].skinObject != null && _activeSkinObject != skinInfos[i].skinObject)
				{
					Dbg.LogWarning("Keyboard Skin Object Removed: " + skinInfos[i].skinObject.name);
					skinInfos[i].skinObject = null;
				}
			}
		}

		if (_activeSkinObject == null && skinInfos.Count > 0)
		{
			_activeSkinObject = skinInfos[0].skinObject;
		}

		// Layouts are built before the skin is applied, because ApplyActiveSkin only reaches
		// layouts already in _builtLayouts.
		SharedUtils.ClearAssets();
		yield return SYBEVAN.instance.StartCoroutine(CreateBuiltLayouts());
		ApplyActiveSkin();
		_uiCam.enabled = true;
		// Chat listeners are added only after building finishes, so responses that arrive earlier
		// are not handled here.
		MessageDispatcher.AddListener("Network.uc", OnServerChatResponse);
		MessageDispatcher.AddListener("Network.ucf", OnChatFilteredResponse);
		yield break;
	}

	private void OnServerChatResponse(IMessage inMsg)
	{
		DictionaryMessage dictionaryMessage = inMsg as DictionaryMessage;
		int num = (int)dictionaryMessage["sfsUserId"];
		ChatType chatType = (ChatType)(int)dictionaryMessage["chatType"];
		UserInfo byUserId = UserInfo.GetByUserId(num);
		if (byUserId == null)
		{
			return;
		}
		string text = (string)dictionaryMessage["message"];
		if (chatType == ChatType.Bubble)
		{
			text = BubbleChat.GetChatStringFromString(text);
		}
	}
	private void OnChatFilteredResponse(IMessage inMsg)
	{
		DictionaryMessage dictionaryMessage = inMsg as DictionaryMessage;
		int num = (int)dictionaryMessage["sfsUserId"];
		// Only filter results for the local user's own id are handled; messages about others
		// return here.
		if (UserInfo.Me.User.sfsUserId != num) {
			return;
		}
		ChatSeverity chatSeverity = (ChatSeverity)(int)dictionaryMessage["chatSeverity"];
		ChatTag chatTag = (ChatTag)(int)dictionaryMessage["chatTag"];
		int chatBanHours = (int)dictionaryMessage["chatBanHours"];
		Dbg.Log("chattag: " + chatTag + "\tChattag to int: " + (int)chatTag);
		AnalyticsDef analytics = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17465");
		ChatSeverity severity = chatSeverity;
		// High and Severe open the protective chat window with the severity, tag and ban hours,
		// Medium logs an analytics event and shows a localized bubble over the local avatar, and
		// any other severity does nothing.
		switch (severity)
		{
			case ChatSeverity.High:
			case ChatSeverity.Severe:
				{
					WindowManager.OpenWindow("UI_Window_ProtectiveChat", delegate (FENSANOR.NGUI.UIWindow w)
					{
						UI_Window_ProtectiveChat uI_Window_ProtectiveChat = w as UI_Window_ProtectiveChat;
						if (uI_Window_ProtectiveChat)
						{
							uI_Window_ProtectiveChat.Setup(chatSeverity, chatTag, chatBanHours);
						}
					});
					break;
				}
			case ChatSeverity.Medium:
				{
					SingletonManagerBase<AnalyticsManager>.instance.AJEvent(analytics, "Medium");
					Avatar_Local.instance.actorUI.ShowChatBubble(LocalizationChartData.GetString("17431"), null);
					break;
				}
			default:
				{
					break;
				}
		}
	}

	public void OnChatInputChanged(CommunicationMethod commMethod)
	{
		// The method decides which input is checked: Chat uses chatInputField, any other method
		// uses jagInputField.
		ChatAdjustResult chatAdjustResult = FENSANORMonoSingleton<ChatManager>.instance.AdjustTextAJInput((commMethod == CommunicationMethod.Chat) ? chatInputField : jagInputField, false, commMethod);
		// Only a SuperNaughty result acts here, by opening the warning popup and closing the
		// keyboard; any other result leaves the text as adjusted.
		if (chatAdjustResult != ChatAdjustResult.SuperNaughty)
		{
			return;
		}

		FENSANORMonoSingleton<ChatManager>.instance.OpenSuperNaughtyWordWarningPopup();
		Close();
	}


	public void Chat()
	{
		// Whitespace-only text is dropped without calling the chat manager.
		if (string.IsNullOrEmpty(chatInputField.text.Trim()))
		{
			return;
		}
		ChatAdjustResult chatAdjustResult = FENSANORMonoSingleton<ChatManager>.instance.AdjustTextAJInput(chatInputField, true, CommunicationMethod.Chat);
		// Valid text is sent with no severity and the field is cleared; Invalid shows a localized
		// OK popup and keeps the text; any other result opens the warning popup and closes the
		// keyboard.
		if (chatAdjustResult == ChatAdjustResult.Valid)
		{
			Avatar_Local.instance.Chat(chatInputField.text, ChatSeverity.None);
			chatInputField.text = string.Empty;
			return;
		}
		if (chatAdjustResult == ChatAdjustResult.Invalid)
		{
			string @string = LocalizationChartData.GetString("20391");
			WindowManager.QueuePopupOK(@string, string.Empty, null, null);
			return;
		}
		FENSANORMonoSingleton<ChatManager>.instance.OpenSuperNaughtyWordWarningPopup();
		Close();
	}

	private void HideKeyboard()
	{
		SharedUtils.SetActiveUI(_activeBuiltLayout.transform, false);
	}

	private void ShowKeyboard()
	{
		SharedUtils.SetActiveUI(_activeBuiltLayout.transform, true);
	}

	public void OnSubmitChat()
	{
		Log("Chatting with text: " + chatInputField.text);
		Chat();
	}

	public override void MUpdate()
	{
		base.MUpdate();


		// No check runs while closed, while building, or before a language layout and an active
		// built layout exist.
		if (!IsOpen || _isBuilding || _activeBuiltLayout == null || _activeLanguageLayoutObject == null)
		{
			return;
		}

		GameObject currentObj = UICamera.selectedObject;
		UIInputAJ uiInput = null;

		if (currentObj != null)
		{
			uiInput = currentObj.GetComponent<UIInputAJ>();
		}

		bool allowKeyboard = false;
		// The keyboard stays open if the selected object is tagged or layered as keyboard, is the
		// focused input field, or has a UIInputAJ, and it always stays open for the Chat layout
		// even with nothing selected.
		allowKeyboard = (currentObj != null && currentObj.tag == "Keyboard") || 
						(currentObj != null && currentObj.layer == GetLayer.Keyboard()) ||
						(currentObj != null && focusedInputField != null && currentObj == focusedInputField.gameObject) ||
						layoutType == KeyboardType.Chat ||
						uiInput != null;

		if (!allowKeyboard)
		{
			Close();
		}
	}

	public void Open(KeyboardType? inKeyboardType = null)
	{
		// A null type never equals the current type here, so Open() with no argument re-runs even
		// when already open.
		if (IsOpen && layoutType == inKeyboardType)
		{
			LogError(layoutType.ToString());
			return;
		}

		if (_hideLayoutsAfterCloseTween != null)
		{
			tween.RemoveOnFinished(_hideLayoutsAfterCloseTween);
		}
		// The same tween group Close plays in reverse is played forward here.
		UIUtils.PlayTweenGroup(gameObject, (int)TweenGroup.In, true, true, -1f, false, -1f, -1f);
		IsOpen = true;

		// Type resolution order: explicit argument, then the focused field's keyboard type, then
		// Qwerty.
		if (inKeyboardType != null)
		{
			layoutType = inKeyboardType.Value;
		}
		else
		{
			if (focusedInputField != null)
			{
				layoutType = focusedInputField.keyboardType;
			}
			else
			{
				layoutType = KeyboardType.Qwerty;
			}
		}

		Log("[KeyboardManager] Open " + layoutType);
		SwitchLayout(layoutType);
	}

	public void Close()
	{
		if (!IsOpen)
		{
			return;
		}
		IsOpen = false;
		// Layouts are hidden only after the close tween finishes, so keys stay visible while the
		// keyboard slides out.
		_hideLayoutsAfterCloseTween = new EventDelegate(HideLayoutsAfterCloseTween);
		tween.SetOnFinished(_hideLayoutsAfterCloseTween);
		UIUtils.PlayTweenGroup(gameObject, (int)TweenGroup.In, false, true, -1f, false, -1f, -1f);
		if (focusedInputField != null)
		{
			focusedInputField.isFocused = false;
		}
	}

	private void HideLayoutsAfterCloseTween()
	{
		// The callback removes itself and clears the field, so it runs once per Close.
		tween.RemoveOnFinished(_hideLayoutsAfterCloseTween);
		_hideLayoutsAfterCloseTween = null;
		for (int i = 0; i < _builtLayouts.Count; i++)
		{
			UI_Keyboard_Built_Layout uI_Keyboard_Built_Layout = _builtLayouts[i];
			SharedUtils.SetActiveUI(uI_Keyboard_Built_Layout.transform, false);
		}
	}

	public static void SimulateSpecialKeyButtonPress(KeyboardKeyCommand inCommand)
	{
		// Searches the active layout for the first non-letter key with this command; if that key
		// is inactive the press is dropped, because the loop returns without clicking.
		for (int i = 0; i < KeyboardManager.instance._activeBuiltLayout.builtKeys.Count; i++)
		{
			UI_Keyboard_Key uI_Keyboard_Key = KeyboardManager.instance._activeBuiltLayout.builtKeys[i];
			if (uI_Keyboard_Key.keyInfo == null || uI_Keyboard_Key.keyInfo.IsLetter)
			{
				continue;
			}
			if (uI_Keyboard_Key.keyInfo.command == inCommand)
			{
				if (uI_Keyboard_Key.isActiveAndEnabled)
				{
					uI_Keyboard_Key.SimulateClick(false);
				}
				return;
			}
		}
		// Reached only when no key in the active layout has the command, so the command goes
		// straight to the focused field.
		focusedInputField.KeyPress(new KeyboardKeyInfo { command = inCommand }, false);
	}

	/// <summary>
	/// Keys are checked in build order; for each key the unshifted string's first character is
	/// tried before the shifted one, which decides whether the click simulates shift. A character
	/// no key produces is ignored.
	/// </summary>
	public static void SimulateKeyButtonPress(char inChar)
	{
		for (int i = 0; i < KeyboardManager.instance._activeBuiltLayout.builtKeys.Count; i++)
		{
			UI_Keyboard_Key uI_Keyboard_Key = KeyboardManager.instance._activeBuiltLayout.builtKeys[i];
			string @string = uI_Keyboard_Key.keyInfo.GetString(false);
			string string2 = uI_Keyboard_Key.keyInfo.GetString(true);
			if (!string.IsNullOrEmpty(@string) && @string[0] == inChar)
			{
				uI_Keyboard_Key.SimulateClick(false);
				return;
			}
			if (!string.IsNullOrEmpty(string2) && string2[0] == inChar)
			{
				uI_Keyboard_Key.SimulateClick(true);
				return;
			}
		}
	}

	public static void KeyHold(KeyboardKeyInfo inKeySetup, float inHoldTime)
	{
		// Holding Shift turns shift on for the hold, and KeyHoldRelease turns it off; every other
		// key is ignored by both.
		if (inKeySetup.IsLetter)
		{
			return;
		}
		KeyboardKeyCommand command = inKeySetup.command;
		if (command != KeyboardKeyCommand.Shift)
		{
			return;
		}
		KeyboardManager.instance.SetShiftState(true);
	}

	public static void KeyHoldRelease(KeyboardKeyInfo inKeySetup, float inHoldTime)
	{
		if (inKeySetup.IsLetter)
		{
			return;
		}

		KeyboardKeyCommand command = inKeySetup.command;
		if (command != KeyboardKeyCommand.Shift)
		{
			return;
		}
		KeyboardManager.instance.SetShiftState(false);
	}

	public static void DoubleKeyPress(KeyboardKeyInfo inKeySetup)
	{
		if (inKeySetup.IsLetter)
		{
			return;
		}
		KeyboardKeyCommand command = inKeySetup.command;
		if (command != KeyboardKeyCommand.Shift)
		{
			return;
		}
		// A double press of Shift turns caps lock on across all built layouts.
		KeyboardManager.instance.SetCapsState(true);
	}

	public static void KeyPress(KeyboardKeyInfo inKeySetup, bool? inOverrideShiftState = null)
	{
		// A Shift tap clears caps lock and toggles shift, taking the current state from the active
		// layout, and is not forwarded to the input field.
		if (!inKeySetup.IsLetter)
		{
			KeyboardKeyCommand command = inKeySetup.command;
			if (command == KeyboardKeyCommand.Shift)
			{
				KeyboardManager.instance.SetCapsState(false);
				KeyboardManager.instance.SetShiftState(!KeyboardManager.instance._activeBuiltLayout.shiftState);
				return;
			}
		}
		if (focusedInputField != null)
		{
			// An explicit override replaces the layout's shift state for this key only.
			focusedInputField.KeyPress(inKeySetup, (!inOverrideShiftState.HasValue) ? KeyboardManager.instance._activeBuiltLayout.shiftState : inOverrideShiftState.Value);
			// Shift acts as one-shot: after a Letter key it is released unless caps lock is on, so
			// Shift then "a" gives "A" and the next letter is lower case.
			if (inKeySetup.command == KeyboardKeyCommand.Letter && !KeyboardManager.instance._activeBuiltLayout.capsLock && KeyboardManager.instance._activeBuiltLayout.shiftState)
			{
				KeyboardManager.instance.SetShiftState(false);
			}
		}
	}

	public void ApplyActiveSkin()
	{
		// Skins every built layout, not only the active one, so switching layouts keeps the same
		// look.
		for (int i = 0; i < _builtLayouts.Count; i++)
		{
			UI_Keyboard_Built_Layout uI_Keyboard_Built_Layout = _builtLayouts[i];
			uI_Keyboard_Built_Layout.ApplySkin(_activeSkinObject);
		}
	}

	private IEnumerator CreateBuiltLayouts()
	{
		_isBuilding = true;
		bool foundLayout = false;
		// English is taken as a fallback when met, and a match with the current language replaces
		// it and ends the search.
		for (int i = 0; i < languageLayoutObjects.Count; i++)
		{
			if (LocalizationChartData.GetLanguageAbbreviation(languageLayoutObjects[i].language) == LocalizationChartData.GetLanguageAbbreviation(SystemLanguage.English))
			{
				_activeLanguageLayoutObject = languageLayoutObjects[i];
			}
			
			if (LocalizationChartData.GetLanguageAbbreviation(languageLayoutObjects[i].language) == LocalizationChartData.GetCurrentLanguageAbbreviation())
			{
				_activeLanguageLayoutObject = languageLayoutObjects[i];
				foundLayout = true;
				break;
			}
		}

		if (!foundLayout)
		{
			LogError("No keyboard layout for language " + SingletonManagerBase<GlobalSettingsManager>.instance.language.ToString() + " found, defaulting to English");
		}

		_builtLayoutsGroup = new GameObject("Built Layouts").transform;
		_builtLayoutsGroup.parent = tween.transform;
		// The group is parked far above view while keys are built and measured, then moved back to
		// zero at the end.
		_builtLayoutsGroup.transform.localPosition = new Vector3(0f, 20000f, 0f);
		_builtLayoutsGroup.transform.localScale = SharedUtils.One;

		for (int iLayout = 0; iLayout < _activeLanguageLayoutObject.layouts.Count; iLayout++)
		{
			var layout = _activeLanguageLayoutObject.layouts[iLayout];
			GameObject nBuiltLayout = UnityEngine.Object.Instantiate(builtLayoutPrefab) as GameObject;
			var nBuiltLayoutComponent = nBuiltLayout.GetComponent<UI_Keyboard_Built_Layout>();
			nBuiltLayout.name = "Keyboard Layout: " + layout.layoutType.ToString();
			nBuiltLayout.GetComponent<UI_Keyboard_Built_Layout>().layoutType = layout.layoutType;
			nBuiltLayout.transform.parent = _builtLayoutsGroup;
			nBuiltLayout.transform.localPosition = SharedUtils.Zero;
			nBuiltLayout.transform.localScale = SharedUtils.One;
			// The expression yields the assigned true, which Unity treats as a wait of one frame
			// after auto-resize is turned on.
			yield return nBuiltLayoutComponent.backgroundSprite.autoResizeBoxCollider = true;

			if (nBuiltLayoutComponent.layoutType == KeyboardType.Chat)
			{
				// The Chat layout keeps a fixed collider the size of the background sprite,
				// centred 120 units up, instead of auto-resizing.
				nBuiltLayoutComponent.backgroundSprite.autoResizeBoxCollider = false;

				BoxCollider bgCollider = nBuiltLayoutComponent.backgroundSprite.GetComponent<BoxCollider>();
				
				if (bgCollider)
				{
					bgCollider.size = new Vector3(nBuiltLayoutComponent.backgroundSprite.localSize.x, nBuiltLayoutComponent.backgroundSprite.localSize.y, 0f);
					bgCollider.center = new Vector3(0, 120, 0);
				}
				
				for (int i = 0; i < layout.topRow[0].keys.Count; i++)
				{
					// Emote keys in the first top row get the emote icon; this changes the shared
					// layout data before the rows are built.
					if (layout.topRow[0].keys[i].command == KeyboardKeyCommand.Emote)
					{
						layout.topRow[0].keys[i].skinIconID = KeyboardSkinID.EmoteIcon;
					}
				}
			}
			_builtLayouts.Add(nBuiltLayoutComponent);
			// BuildRow never yields before its end, so each StartCoroutine runs it to completion
			// at once and the rows exist for the childCount on the next lines.
			StartCoroutine(BuildRow(layout.topRow, nBuiltLayoutComponent.parentTransform));
			// The language's base rows sit between each layout's top and bottom rows.
			StartCoroutine(BuildRow(_activeLanguageLayoutObject.baseRows, nBuiltLayoutComponent.parentTransform));
			StartCoroutine(BuildRow(layout.bottomRow, nBuiltLayoutComponent.parentTransform));
			int iRowIndex = 0;
			int bgPad = 15;
			int totalHeight = nBuiltLayoutComponent.parentTransform.childCount * keyHeight;

			foreach (UnityEngine.Transform cRow in nBuiltLayoutComponent.parentTransform)
			{
				// Rows are stacked downward from the top; with keyHeight 80 and five rows,
				// totalHeight is 400, so row 0 sits at 0 + 800 - 40 = 760 and row 4 at 440.
				cRow.transform.localPosition = new Vector3(cRow.transform.localPosition.x, (-keyHeight * iRowIndex) + totalHeight * 2 - keyHeight / 2, 0);
				yield return null;
				UI_Keyboard_Key lastKeyComponent = null;

				foreach (UnityEngine.Transform cKey in cRow)
				{
					UI_Keyboard_Key cKeyComponent = cKey.GetComponent<UI_Keyboard_Key>();
					nBuiltLayoutComponent.builtKeys.Add(cKeyComponent);
					lastKeyComponent = cKeyComponent;
				}
				int sidePad = 0;
				// The last key of each row is resized to 512 minus its sprite's x position,
				// converted from world to root units, with sidePad at zero. Each row must hold at
				// least one key.
				lastKeyComponent.ResizeWidth(512 - (int)(lastKeyComponent.bgSprite.transform.position.x / _uiRootInstance.transform.localScale.x) - sidePad);
				iRowIndex++;
			}

			// Every row then moves down by totalHeight minus bgPad; with the five-row example that
			// is 385, putting row 0 at 375 and row 4 at 55.
			totalHeight -= bgPad;

			foreach (UnityEngine.Transform cRow in nBuiltLayoutComponent.parentTransform)
			{
				cRow.localPosition = new Vector3(cRow.localPosition.x, cRow.localPosition.y - totalHeight, cRow.localPosition.z);
			}

			yield return null;
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(nBuiltLayoutComponent.parentTransform);
			// The background reaches the top of the keys' bounds plus bgPad on both sides, 30
			// units in all.
			nBuiltLayoutComponent.backgroundSprite.height = (int)bounds.max.y + (int)(bgPad * 2);
			if(layout.layoutType == KeyboardType.Chat)
			{
				chatchatKeyboardBackground = nBuiltLayoutComponent.backgroundSprite;
			}
			// Every built layout starts hidden; SwitchLayout shows one.
			SharedUtils.SetActiveUI(nBuiltLayout.transform, false);
		}
		_isBuilding = false;
		_builtLayoutsGroup.transform.localPosition = Vector3.zero;
	}

	private IEnumerator BuildRow(List<KeyboardRow> inRow, Transform inParentTransform)
	{
		for (int iRow = 0; iRow < inRow.Count; iRow++)
		{
			GameObject nGridObj = new GameObject("Row");
			nGridObj.transform.parent = inParentTransform;
			float rowWidth = 0f;
			float calcKeyWidth = 0f;
			float numKeys = 0f;

			for (int iKey = 0; iKey < inRow[iRow].keys.Count; iKey++)
			{
				KeyboardKeyInfo cKeyInfo = inRow[iRow].keys[iKey];
				// Each row's width is counted in units of sizeMult, with 11 units as a full row.
				numKeys += cKeyInfo.sizeMult;
			}

			// A short row gives its shortfall to the first space key; a row of 8 units with a
			// 3-unit space widens the space to 6 units. This writes into the shared key info.
			if (numKeys < 11f)
			{
				for (int iKey = 0; iKey < inRow[iRow].keys.Count; iKey++)
				{
					KeyboardKeyInfo cKeyInfo = inRow[iRow].keys[iKey];
					if (cKeyInfo.keyString == " ")
					{
						cKeyInfo.sizeMult += 11f - numKeys;
						numKeys = 11f;
						break;
					}
				}
			}

			float exactKeyWidth = 93f;
			// Keys shrink so wider rows still fit but never grow past 93; 12.5 units gives 93 ×
			// 0.88 = 81.84 per unit.
			float ratio = 11f / numKeys;
			calcKeyWidth = Mathf.Min(exactKeyWidth * ratio, exactKeyWidth);

			for (int iKey = 0; iKey < inRow[iRow].keys.Count; iKey++)
			{
				UI_Keyboard_Key cKey = SharedUtils.Instance(keyPrefab) as UI_Keyboard_Key;
				KeyboardKeyInfo cKeyInfo = inRow[iRow].keys[iKey];
				cKey.transform.parent = nGridObj.transform;
				cKey.transform.localPosition = SharedUtils.Zero;
				cKey.transform.localScale = SharedUtils.One;
				cKey.Setup(cKeyInfo);
				cKey.ResizeHeight(keyHeight);
				int cKeyWidth = Mathf.RoundToInt(calcKeyWidth * cKeyInfo.sizeMult);
				cKey.ResizeWidth(cKeyWidth);
				// Keys are placed left to right by centre, using integer half-widths, with
				// rowWidth counting widths plus the padding so far.
				cKey.transform.localPosition = new Vector3((cKeyWidth / 2) + rowWidth, 0f, 0f);
				rowWidth += cKeyWidth;

				if (iKey != inRow[iRow].keys.Count - 1)
				{
					rowWidth += padding;
				}
			}
			// The row is shifted left by half its width to centre it; eleven 93-wide keys with
			// padding 12 span 1143, giving an offset of -571.5.
			nGridObj.transform.localPosition = new Vector3(-rowWidth / 2f, nGridObj.transform.localPosition.y, 0f);
			nGridObj.transform.localScale = SharedUtils.One;
		}
		yield break;
	}

	public void SwitchLayout(KeyboardType inType)
	{
		UI_Keyboard_Built_Layout uI_Keyboard_Built_Layout = null;
		// Every layout of the requested type is shown and every other layout is hidden; the last
		// match becomes the active layout.
		for (int i = 0; i < _builtLayouts.Count; i++)
		{
			UI_Keyboard_Built_Layout uI_Keyboard_Built_Layout2 = _builtLayouts[i];
			if (uI_Keyboard_Built_Layout2.layoutType == inType)
			{
				uI_Keyboard_Built_Layout = uI_Keyboard_Built_Layout2;
				SharedUtils.SetActiveUI(uI_Keyboard_Built_Layout2.transform, true);
			}
			else
			{
				SharedUtils.SetActiveUI(uI_Keyboard_Built_Layout2.transform, false);
			}
		}
		// When no layout matches, all layouts stay hidden and the active layout and layoutType are
		// left unchanged.
		if (uI_Keyboard_Built_Layout == null)
		{
			LogError("Missing keyboard layout type: " + inType.ToString());
			return;
		}
		if (inType == KeyboardType.Chat)
		{
			// Switching to Chat also focuses the chat input field.
			chatInputField.isFocused = true;
		}
		layoutType = inType;
		_activeBuiltLayout = uI_Keyboard_Built_Layout;
	}

	public void SetCapsState(bool inCapsState)
	{
		for (int i = 0; i < _builtLayouts.Count; i++)
		{
			UI_Keyboard_Built_Layout uI_Keyboard_Built_Layout = _builtLayouts[i];
			// Layouts already in the requested state are skipped; the rest push caps to each key
			// through the keys' shift display, so the last of SetCapsState and SetShiftState to
			// run sets what keys show.
			if (uI_Keyboard_Built_Layout.capsLock == inCapsState)
			{
				continue;
			}
			uI_Keyboard_Built_Layout.capsLock = inCapsState;
			for (int j = 0; j < uI_Keyboard_Built_Layout.builtKeys.Count; j++)
			{
				uI_Keyboard_Built_Layout.builtKeys[j].SetShiftState(uI_Keyboard_Built_Layout.capsLock);
			}
		}
	}

	public void SetShiftState(bool inShiftState)
	{
		for (int i = 0; i < _builtLayouts.Count; i++)
		{
			UI_Keyboard_Built_Layout uI_Keyboard_Built_Layout = _builtLayouts[i];
			if (uI_Keyboard_Built_Layout.shiftState == inShiftState)
			{
				continue;
			}
			uI_Keyboard_Built_Layout.shiftState = inShiftState;
			for (int j = 0; j < uI_Keyboard_Built_Layout.builtKeys.Count; j++)
			{
				uI_Keyboard_Built_Layout.builtKeys[j].SetShiftState(uI_Keyboard_Built_Layout.shiftState);
			}
		}
		// The public shiftState mirrors the last requested value, even when every layout already
		// had it.
		shiftState = inShiftState;
	}
}
