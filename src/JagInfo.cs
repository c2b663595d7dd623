/*
 * Holds one jag message with its sender, card and stamp def ids, read state, type and language.
 * The constructor swaps the text for a default entry when the message language differs from the
 * current account's, then converts the text through BubbleChat before storing it.
 */
using System;
using UnityEngine;

[Serializable]
public class JagInfo
{
	public enum JagMessageType
	{
		BUBBLE = 1,
		SAFE = 2
	}

	public enum JagType
	{
		STANDARD,
		BUDDY = 2
	}

	public enum JagSenderType
	{
		USER,
		VOICE,
		REDEMPTION
	}

	/// <summary>
	/// This is the key JagManager stores the jag under.
	/// </summary>
	public int MessageID { get; private set; }

	public string SenderUserName { get; set; }

	public string CardImageDefId { get; private set; }
	public string StampImageDefId { get; private set; }

	public bool IsRead { get; set; }

	public string MessageText { get; set; }
	public JagType Type { get; private set; }

	public AccountType SenderAccountType { get; private set; }

	public int SenderNameBarData { get; private set; }

	public JagSenderType SenderType { get; private set; }

	public UserNameStatus UserNameStatus { get; set; }
	public LanguageId Language { get; set; }

    public JagInfo(int inMessageID, string inSenderUserName, string inCardImageDefId, string inStampImageDefId, bool inIsRead, string inMessageText, JagType inType, AccountType inSenderAccountType, int inSenderNameBarData, JagSenderType inSenderType, UserNameStatus inUserNameStatus, LanguageId inLanguage)
	{
		MessageID = inMessageID;
		SenderUserName = inSenderUserName;
		CardImageDefId = inCardImageDefId;
		StampImageDefId = inStampImageDefId;
		IsRead = inIsRead;
		Type = inType;
		SenderAccountType = inSenderAccountType;
		SenderNameBarData = inSenderNameBarData;
		SenderType = inSenderType;
		UserNameStatus = inUserNameStatus;
		Language = inLanguage;

		//** Only show the text data if we're supposed to (OC)
		if (inLanguage != UserInfo.Me.AccountLanguageId)
		{
			// For example, a message whose language differs from UserInfo.Me.AccountLanguageId
			// keeps its Language value but shows the default entry.
			inMessageText = JagXtHandler.DEFAULT_BUBBLE_CHAT_ENTRY;
		}
		MessageText = BubbleChat.GetJagStringFromString(inMessageText);
	}
}
