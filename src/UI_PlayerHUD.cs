/*
 * Runs the floating HUD above one player, covering the name badge, chat bubble and emote bubble.
 * EnableChatBubble moves the typed input text into the bubble, clears the input and restarts the
 * bubble's tweens. Emote restarts the emote tweens and reactivates the bubble. MUpdate counts down
 * m_emoteTimer while the emote bubble is active and then plays the out tween. Every frame it also
 * sets the panel depth from camera distance, so nearer players draw on top.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_PlayerHUD : ManagedBehaviour 
{
	public GameObject               m_player;
	public GameObject               m_chatBubble;
	public GameObject               m_nameBadge;
	public GameObject               m_emoticonBubble;
	public GameObject               m_chatInputPC;
	public UISprite					m_emoteIcon;
	public TweenAlpha               m_chatBGSpriteTween;
	public TweenAlpha               m_chatLabelTween;
	public TweenAlpha               m_chatBubbleTimerTween;
	public TweenScale               m_chatButtonTweenIn;
	public TweenScale               m_emoteTweenIn;
	public TweenScale               m_emoteTweenOut;
	public float 					m_chatBubbleTimer;
	private float 					m_chatBubbleTime;
	public float 					m_emoteTime;
	private float                   m_emoteTimer;
	public UILabel                  m_chatBubbleLabel;
	public UILabel                  m_characterName;
	public UIInput                  m_userInput;
	public UIPanel                  m_playerPanel;
	public string                   m_message;

	public Transform				m_playerPanelAttachment;

	public override void MStart()
	{
		base.MStart();
		m_nameBadge.SetActive(true);
		m_emoteTimer = m_emoteTime;
		// This stores the input component's ToString result, not the text the player typed.
		m_message = m_userInput.ToString();
		m_chatBubbleTimerTween.duration = m_chatBubbleTimer;
	}

	public override void MUpdate()
	{
		base.MUpdate ();

		// The countdown runs only while the bubble is active. On reaching zero it is reset to
		// m_emoteTime, so the next emote gets a full period; with m_emoteTime 3 at 60 frames per
		// second, the out tween starts about 180 frames after the bubble appears.
		if(m_emoteTimer > 0 && m_emoticonBubble.activeSelf)
		{
			m_emoteTimer -= Time.deltaTime;
			
			if(m_emoteTimer <= 0)
			{
				// The end-of-tween callback is looked up by the name "DisabelEmote".
				m_emoteTweenOut.callWhenFinished = "DisabelEmote";
				m_emoteTweenOut.Play(true);
				m_emoteTimer = m_emoteTime;
			}
		}
		
		float distance = Vector3.Distance(PlayerCamera.instance.cachedCamera.transform.position, m_player.transform.position);

		// Depth is the negated, rounded distance. A player 12.4 units away gets depth -12 and one
		// 3.6 away gets -4, which NGUI draws above -12.
		m_playerPanel.depth = Mathf.RoundToInt(distance) * (-1);
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();
	}

	public void EnableChatBubble()
	{
		Dbg.Log("enable chat bubble");
		
		m_chatInputPC.SetActive(false);
		m_userInput.isSelected = false;
		
		// When a bubble is already showing, deactivating and reactivating it restarts it for the
		// new message. Here the background and label tweens are rewound and disabled; the other
		// branch only rewinds them.
		if(m_chatBubble.activeSelf)
		{
			m_chatBubble.SetActive(false);
			m_chatBubble.SetActive(true);
			m_chatBubbleLabel.text = m_userInput.value;
			m_userInput.value = string.Empty;
			m_chatButtonTweenIn.ResetToBeginning();
			m_chatButtonTweenIn.Play(true);

			m_chatBubbleTimerTween.ResetToBeginning();
			m_chatBubbleTimerTween.Play(true);
			
			m_chatBubble.SetActive(true);
			m_chatBGSpriteTween.ResetToBeginning();
			m_chatBGSpriteTween.enabled = false;
			
			m_chatLabelTween.ResetToBeginning();
			m_chatLabelTween.enabled = false;
		}
		
		else
		{
			m_chatBubble.SetActive(true);
			m_chatBubbleLabel.text = m_userInput.value;
			m_userInput.value = string.Empty;
			m_chatButtonTweenIn.ResetToBeginning();
			m_chatButtonTweenIn.Play(true);

			m_chatBubbleTimerTween.ResetToBeginning();
			m_chatBubbleTimerTween.Play(true);
			
			m_chatBGSpriteTween.ResetToBeginning();
			m_chatLabelTween.ResetToBeginning();
		}
	}
	
	public void DisableChatBubble()
	{
		m_chatBubble.SetActive(false);
	}
	
	public void Emote()
	{
		// Clearing callWhenFinished keeps the in tween from calling any handler when it ends.
		m_emoteTweenIn.callWhenFinished = null;
		m_emoteTweenIn.ResetToBeginning();
		m_emoteTweenOut.ResetToBeginning();
		m_emoteTweenIn.Play(true);
		// If the bubble is already active, toggling it off and on restarts it for a repeated
		// emote.
		if(!m_emoticonBubble.activeSelf)
		{
			m_emoticonBubble.SetActive(true);
		}
		else
		{
			m_emoticonBubble.SetActive(false);
			m_emoticonBubble.SetActive(true);
		}
	}

	/// <summary>
	/// The out tween calls this by its name string, set in MUpdate, so renaming the method breaks
	/// that callback.
	/// </summary>
	public void DisabelEmote()
	{
		m_emoticonBubble.SetActive(false);
	}

	public void UpdateCharacterName(string inName)
	{
		m_characterName.text = inName;
	}
}
