/*
 * A window for picking bubble chat phrases, which drives a UI_BubbleChat component on the same
 * object. Opening closes the HUD's chat and emote windows, shows the bubble close button and
 * selects category 0. Closing clears the category, restores the HUD button and stops any roll
 * sound.
 */
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_BubbleChat : UIWindow
{
	public UI_Btn_ChatBubble bubbleChatButtonPrefab;

	public GameObject groupBubbleChatButtons;

	public GameObject groupChatOnOff;

	public RuntimeAudioObject _currentSound;

	private UI_Btn_ChatBubble _selectedChat;

	private UI_BubbleChat _bubbleChat;

	public override void MAwake()
	{
		base.MAwake();
		_bubbleChat = GetComponent<UI_BubbleChat>();
	}

	public void Init()
	{
		// The component is fetched again here in case Init runs before MAwake. The category grid
		// is repositioned only after the bubble chat has been built.
		if (_bubbleChat == null)
		{
			_bubbleChat = GetComponent<UI_BubbleChat>();
		}
		if (_bubbleChat.isBuilt)
		{
			_bubbleChat.categoryGrid.Reposition();
		}
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		UI_HUD.instance.CloseChatWindow();
		UI_HUD.instance.CloseEmoteWindow();
		UI_HUD.instance.ToggleBubbleChatCloseButton(true);
		Init();
		_bubbleChat.SetCategory(0, null);
	}

	protected override void OnClose()
	{
		base.OnClose();
		if ((bool)_bubbleChat)
		{
			_bubbleChat.ClearCategory();
		}
		UI_HUD.instance.PlayClickTween_BubbleChat();
		UI_HUD.instance.ToggleBubbleChatCloseButton(false);
		StopRollSound();
	}

	private void ClearBubbleChatContents()
	{
	}

	private void PlayChatRollSound()
	{
		_currentSound = AudioManager.instance.PlaySound("17894", default(Vector3), null, 0f, true, null, null, true);
	}

	public void StopRollSound()
	{
		// Clearing the handle makes repeated calls do nothing.
		if (_currentSound != null)
		{
			_currentSound.Stop(false);
			_currentSound = null;
		}
	}

	public void ChangeBubbleButtonList(int inCategory, UI_Btn_ChatBubble inBubble = null)
	{
		_bubbleChat.SetCategory(inCategory, inBubble);
	}

	public void OnSetCategory()
	{
		StopRollSound();
	}
}
