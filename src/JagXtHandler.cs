using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles the messaging commands el, er, ed, es, eb, ep and eu, and caps how many messages go to
/// one recipient per session.
/// </summary>
public class JagXtHandler : XtHandlerBase
{
	//How many times you can send a message to the same player during a session, before getting locked out
	private static readonly int JAGS_PER_NONBUDDY_PER_SESSION = 5;

	//And for buddies
	private static readonly int JAGS_PER_BUDDY_PER_SESSION = 25;

	public static readonly string DEFAULT_BUBBLE_CHAT_ENTRY = "0,1";

	//Players that the user has messaged this session, with the number of messages sent
	private static Dictionary<string, int> _messagedPlayers = new Dictionary<string, int>();

	public static bool HasRequestedJagList = false;

	public static void RequestJagList()
	{
		// The list is fetched once per session; later updates come as ep pushes, and the flag is
		// never cleared here.
		if (!HasRequestedJagList)
		{
			NetworkManager.MakeRequest("el", null, true, false, true);
			HasRequestedJagList = true;
		}
	}
	
	public static void RequestJagRead(int inMessageID)
	{
		string[] data = new string[1];
		data[0] = inMessageID.ToString();
		NetworkManager.MakeRequest("er", data, true, false, true);
	}
	
	public static void RequestDeleteJag(int inMessageID)
	{
		string[] data = new string[1];
		data[0] = inMessageID.ToString();
		NetworkManager.MakeRequest("ed", data, true, false, true);
	}

	public static void ResetMessagedPlayers()
	{
		_messagedPlayers.Clear();
	}

	public static void RequestSendJag(string inToUserName, string inCardImageDefId, string inStampImageDefId, 
	                                  JagInfo.JagMessageType inJagMessageType, string inMessageText, JagInfo.JagType inJagType,
									  int inGiftItemIndex = -1)
	{
		// The entry is created before the cap check, so even a refused send leaves a zero count
		// behind for that name.
		if (!_messagedPlayers.ContainsKey(inToUserName))
		{
			_messagedPlayers.Add(inToUserName, 0);
		}
	
		// Buddy status is read at send time, so someone who becomes a buddy mid-session gets the
		// larger cap of 25 against the count already used.
		int maxJagsPerPlayerPerSession = SingletonManagerBase<BuddyManager>.instance.IsBuddy(inToUserName) ? JAGS_PER_BUDDY_PER_SESSION : JAGS_PER_NONBUDDY_PER_SESSION;

	    // The count rises only when a request is actually sent; with a cap of 5, the sixth send to
	    // a non-buddy is refused locally and never reaches the server.
	    if( _messagedPlayers[inToUserName] < maxJagsPerPlayerPerSession )
	    {
		    ++_messagedPlayers[inToUserName];
	
		    //We use a non optional argument inMessageText here so that we preserve blank messages
		    if(String.IsNullOrEmpty(inMessageText))
		    {
				inMessageText = DEFAULT_BUBBLE_CHAT_ENTRY;//Default bubble chat
				//Go to a Bubble Chat Message so that the servers know how to handle the message
				inJagMessageType = JagInfo.JagMessageType.BUBBLE;
		    }
		    
		    // Field order here is the wire order; a missing gift index is sent as "-1".
		    string[] data = { inToUserName, inCardImageDefId, inStampImageDefId, ((int)inJagMessageType).ToString(), inMessageText, ((int)inJagType).ToString(), inGiftItemIndex.ToString() };
		    NetworkManager.MakeRequest("es", data, true, false, true);
		}
		else
		{
			// GetByUserName is used without a null check, so this assumes the recipient is already
			// known to UserInfo.
			UserInfo user = UserInfo.GetByUserName(inToUserName);
			WindowManager.QueuePopupOK(String.Format(LocalizationChartData.GetString("2526"), user.GetUserName(true)), 
									string.Empty);
			
			//Let other classes know that the request failed so we don't close , clear, and resubmit the same data. Otherwise we get an error about submitting two messages in 1 frame with the same
			//buddy selected when this is a blank chat
			MessageDispatcher.SendDictionaryMessage("Network.es", "success", false);
		}
	}

	public static void RequestBuddyJag(int inMessageID, bool inAcceptBuddyRequest)
	{
		string[] data = { inMessageID.ToString(), inAcceptBuddyRequest? "1":"0" };
		NetworkManager.MakeRequest("eb", data, true, false, true);
	}
	
	public override void HandleMessage(string[] inData)
	{
		switch (inData[0])
		{
			case "el":
			{
				HandleJagList(inData);
				break;
			}
			case "er":
			{
				HandleJagRead(inData);
				break;
			}
			case "ed":
			{
				HandleJagDelete(inData);
				break;
			}
			case "es":
			{
				HandleJagSend(inData);
				break;
			}
			case "eb":
			{
				HandleJagBuddy(inData);
				break;
			}
			case "ep":
			{
				HandleJagPush(inData);
				break;
			}
			case "eu":
			{
				HandleJagUpdate(inData);
				break;
			}
		}
	}
	
	/// <summary>
	/// el (reply) 
	/// Index 2: size
	/// Index 3: jags
	/// </summary>
	private void HandleJagList(string[] data)
	{
		// Index 0 holds the command and index 1 is skipped, so the payload starts at 2. Each entry
		// is 12 fields read in a fixed order, so a size of 2 reads indexes 3 to 26.
		int index = 2;
		int size = int.Parse(data[index++]);
		JagInfo[] jags = new JagInfo[size];
		for (int i = 0; i < size; i++)
		{
			int id = int.Parse(data[index++]);
			
			//userName
			string userName = data[index++];
			
			//defId of both decks or empty string if from a cashier.
			string cardImageDefId = data[index++];
			string stampImageDefId = data[index++];
			
			bool isRead = data[index++] == "1";
			
			string jagMessage = data[index++];
			JagInfo.JagType jagType = (JagInfo.JagType)(int.Parse(data[index++]));
			AccountType accountType = (AccountType)(int.Parse(data[index++]));
			int avatarId = int.Parse(data[index++]);
			JagInfo.JagSenderType senderType = (JagInfo.JagSenderType)(int.Parse(data[index++]));
			UserNameStatus userNameStatus = (UserNameStatus)(int.Parse(data[index++]));
			LanguageId langaugeId = (LanguageId)(int.Parse(data[index++]));
			
			// Only user senders are registered in UserInfo, which lets later lookups by name
			// succeed for them.
			if(senderType == JagInfo.JagSenderType.USER)
			{
				UserInfo.Create(userName, userNameStatus, -1);
			}

			jags[i] = new JagInfo(id, userName, cardImageDefId, stampImageDefId, isRead, jagMessage, jagType, accountType, avatarId, senderType, userNameStatus, langaugeId);
		}
		
		MessageDispatcher.SendDictionaryMessage("Network.el", "jags", jags);
	}
	
	private void HandleJagRead(string[] data)
	{
		bool success = data[3] == "1";
		
		if (success)
		{
			// The decrement runs on every successful read reply, with no check that the message
			// was unread or that the count stays above zero.
			UserInfo.Me.NumUnreadJags--; //Client needs to decrement since the server does not send a push to the client that the read count has changed
		}
			
		MessageDispatcher.SendDictionaryMessage("Network.er", "success", success, "id", int.Parse(data[2]));
	}
	
	/// <summary>
	/// ed (reply)
	/// Index 2: success
	/// Index 3: size (success==1)
	/// Index 4: deleted ids
	/// </summary>
	private void HandleJagDelete(string[] data)
	{
		bool success = data[2] == "1";
		
		// Listeners get null rather than an empty array when the delete failed.
		int[] deletedIds = null;
		if (success)
		{
			int size = int.Parse(data[3]);
			deletedIds = new int[size];
			
			int index = 4;
			
			for (int i = 0; i < size; i++)
			{
				// Ids follow the count directly, so with size 3 they are read from indexes 4, 5
				// and 6.
				deletedIds[i] = int.Parse(data[index++]);
			}
		}
		
		MessageDispatcher.SendDictionaryMessage("Network.ed", "success", success, "jags", deletedIds);
	}
	
	private void HandleJagSend(string[] data)
	{
		MessageDispatcher.SendDictionaryMessage("Network.es", "success", true);
	}
	
	private void HandleJagBuddy(string[] data)
	{
		// Only a "-1" result gets a reply on screen; any other result is ignored.
		if(data[2] ==  "-1")
		{
			WindowManager.QueuePopupOK(LocalizationChartData.GetString("22151"), string.Empty);
		}
	}
	
	/// <summary>
	/// ep (push)
	/// Index 2: id
	/// Index 3: userName
	/// Index 4: cardImageDefId
	/// Index 5: stampImageDefId
	/// Index 6: isRead
	/// Index 7: message
	/// </summary>
	private void HandleJagPush(string[] data)
	{
		int id = int.Parse(data[2]);
		
		//userName
		string userName = data[3];
			
		//defId of both decks or empty string if from a cashier.
		string cardImageDefId = data[4];
		string stampImageDefId = data[5];
		
		bool isRead = data[6] == "1";
			
		string jagMessage = data[7];
		JagInfo.JagType jagType = (JagInfo.JagType)(int.Parse(data[8]));
		
		AccountType accountType = (AccountType)(int.Parse(data[9]));
		int avatarId = int.Parse(data[10]);
		JagInfo.JagSenderType senderType = (JagInfo.JagSenderType)(int.Parse(data[11]));
		UserNameStatus userNameStatus = (UserNameStatus)(int.Parse(data[12]));
		// Shorter pushes have no language field; index 12, the name status, is then parsed as the
		// language instead.
		LanguageId langaugeId = (LanguageId)(int.Parse(data[data.Length > 13 ? 13 : 12]));
		
		if(senderType == JagInfo.JagSenderType.USER)
		{
			UserInfo.Create(userName, userNameStatus, -1);
		}
		
		JagInfo newJag = new JagInfo(id, userName, cardImageDefId, stampImageDefId, isRead, jagMessage, jagType, accountType, avatarId, senderType, userNameStatus, langaugeId);
		
		// Every push counts as unread, whatever the isRead field says.
		UserInfo.Me.NumUnreadJags++;
		
		MessageDispatcher.SendDictionaryMessage("Network.ep", "jags", newJag);
	}

	private void HandleJagUpdate(string[] data)
	{
		int id = int.Parse(data[2]);

		//only message update for now so just read index 3 for the message
		string jagMessage = data[3];
		MessageDispatcher.SendDictionaryMessage("Network.eu", "id", id, "message", jagMessage);
	}
}
