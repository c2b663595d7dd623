/*
 * Sends minigame requests to the server (join, start, in-game messages, leave, PvP invites and gem
 * awards) and routes the server's replies by command code, mostly by re-dispatching them through
 * MessageDispatcher. Two pieces of static state link calls across requests and replies.
 * _waitingForMp blocks a new PvP invite until a reply, a cancel or a game start clears it. Gem
 * awards wait in a queue until an "mg" reply supplies a serial, and each send uses that serial up.
 */
using System;
using System.Collections.Generic;

public class MinigameXtHandler : XtHandlerBase
{
	private struct GemData
	{
		public int amount;
		public string minigameDefID;
	};

	/// <summary>
	/// -1 means no server serial is held. GiveGems queues awards while it is -1, and each send
	/// resets it to -1, so one "mg" reply pays for at most one award.
	/// </summary>
	private static int _serialGems = -1;
	private static Queue<GemData> _gemQueue = new Queue<GemData>();

	private static bool _waitingForMp = false;

	public static void Join(MiniGameDef inMiniGameDef)
	{
		string[] data = { inMiniGameDef.defID, "0", "0" };
		NetworkManager.MakeRequest("mj", data, true, false, true);
	}

	public static void JoinHostedPVP(string inUserName, string inMinigameDefId)
	{
		string[] data = { inMinigameDefId, "0", inUserName };
		NetworkManager.MakeRequest("mcp", data, true, false, true);
	}

	public static void Start(string inMiniGameDefID)
	{
		string[] data = { inMiniGameDefID };
		NetworkManager.MakeRequest("ms", data, true, false, true);
	}

	/// <summary>
	/// Prepends the game def ID to the payload, so ("12", "a", "b") goes out under "mm" as ["12",
	/// "a", "b"].
	/// </summary>
	public static void SendMessage(string inMiniGameDefID, params string[] inMessageData)
	{
		string[] data = new string[inMessageData.Length + 1];
		data[0] = inMiniGameDefID;
		inMessageData.CopyTo(data, 1);

		NetworkManager.MakeRequest("mm", data, true, false, true);
	}

	public static void Leave()
	{
		string[] data = new string[0];
		NetworkManager.MakeRequest("ml", data, true, false, true);
	}

	public static bool canSendPvpInvite()
	{
		return _waitingForMp == false;
	}

	/// <summary>
	/// Does nothing while an invite is outstanding. The flag set here is cleared by a cancel, by an
	/// "ms" start, or by any "mp" reply except one that takes the guest-mode decline branch.
	/// </summary>
	public static void sendMinigamePvpInvite(string gameDefId, string userName)
	{
		if(canSendPvpInvite())
		{
			_waitingForMp = true;
			string[] data = { gameDefId, "0", userName };
			NetworkManager.MakeRequest("mp", data, true, false, true);
		}
	}

	public static void sendMinigamePvpInviteCancel(string gameDefId)
	{
		_waitingForMp = false;
		string[] data = { gameDefId, "1" };
		NetworkManager.MakeRequest("mp", data, true, false, true);
	}

	public static void sendMinigamePvpInviteReply(string gameDefId, bool inAccept)
	{
		// "0" accepts and "1" declines, the same value the cancel request sends.
		string[] data = { gameDefId, (inAccept ? "0" : "1") };
		NetworkManager.MakeRequest("mp", data, true, false, true);
	}

	private static void GiveGems ( GemData inGemData )
	{
		// Each serial mixes the award with the held server serial and the user ID. For example,
		// amount 10, def ID "5", user ID 1 and serial 0 give "818", "577" and "63". int.Parse
		// throws if the def ID is not numeric.
		string serial1 =
			((inGemData.amount + 29) * 7 + (NetworkManager.UserID + 99) * 3 + (_serialGems + 49) * 5).ToString();
		string serial2 = ((int.Parse(inGemData.minigameDefID) + 49) * 3 + (_serialGems + 83) * 5).ToString();
		string serial3 = ((_serialGems + NetworkManager.UserID + inGemData.amount) * 3 + inGemData.amount * 3).ToString();
		// Resetting here makes the serial single-use, so later awards queue until the next "mg"
		// reply.
		_serialGems = -1;

		NetworkManager.MakeRequest("mg", new string[]{serial1, serial2, serial3}, true, false, true);
	}

	public static void GiveGems(int inGemCount, string inMinigameDefID)
	{
		Dbg.Log("GiveGems: " + inGemCount + ", game=" + inMinigameDefID);
		// Queued awards are kept, but they are sent only when HandleGems receives a serial.
		if (_serialGems == -1)
		{
			Dbg.Log(" - Enqueue!");

			GemData gemData; 
			gemData.amount = inGemCount;
			gemData.minigameDefID = inMinigameDefID;
			_gemQueue.Enqueue(gemData);
		}
		else
		{
			Dbg.Log(" - Send");
			GemData gemData;
			gemData.amount = inGemCount;
			gemData.minigameDefID = inMinigameDefID;
			GiveGems(gemData);
		}
	}

	public override void HandleMessage(string[] inData)
	{
		switch (inData[0])
		{
			case "mj":
			{
				HandleJoin(inData);
				break;
			}
			case "ms":
			{
				HandleStart(inData);
				break;
			}
			case "ml":
			{
				HandleLeave(inData);
				break;
			}
			case "mm":
			{
				HandleMMMessage(inData);
				break;
			}
			case "mp":
			{
				HandlePvP(inData);
				break;
			}
			case "mg":
			{
				HandleGems(inData);
				break;
			}
		}
	}

	private void HandlePvP(string[] inData)
	{
		// Index 3 picks the case. "0" is an incoming invite; any other value is dispatched as a
		// cancel under the name "Nework.mpic", and listeners must use that exact name.
		switch (inData[3])
		{
			case "0":
				if ( UI_Window_Account_Register.instance != null && UI_Window_Account_Register.instance.IsOpen )
				{
					//If in guest mode, dismiss gracefully
					sendMinigamePvpInviteReply(inData[2], false);
					// Returning here skips the reset of _waitingForMp at the end of the method.
					return;
				}
				else
				{
					string userName = inData[4];
					UserNameStatus userNameStatus = (UserNameStatus)(int.Parse(inData[5]));
					// Guest and new players appear under a localized generic label instead of
					// their user name.
					if(userNameStatus == UserNameStatus.GuestJammer)
					{
						userName = LocalizationChartData.GetString("20970");
					}
					else if(userNameStatus == UserNameStatus.NewJammer)
					{
						userName = LocalizationChartData.GetString("2525");
					}

					UI_Popup_GameInvite.Open(inData[2], userName);
				}
				break;
			default:
				// message the pvp invite cancelled.
				MessageDispatcher.SendMessage(
					DictionaryMessage.Create("Nework.mpic", "message", inData));
				break;
		}

		_waitingForMp = false;
	}

	private void HandleLeave(string[] inData)
	{
		MessageDispatcher.SendMessage(
			DictionaryMessage.Create("Network.ml", "message", inData));
	}

	private void HandleMMMessage(string[] inData)
	{
		MessageDispatcher.SendMessage(
			DictionaryMessage.Create("Network.mm", "message", inData));
	}

	private void HandleInfo(string[] inData)
	{
	}

	private void HandleJoin(string[] inData)
	{
		int index = 2;

		string resultStr = inData[index++];
		// Any result other than "pf" counts as success, including an empty string.
		bool success = resultStr == "pf" ? false : true;

		MessageDispatcher.SendMessage(
			DictionaryMessage.Create("Network.mj", "success", success));
	}
	
	private void HandleStart(string[] inData)
	{
		// Starting a game clears the invite flag, so another invite can be sent afterwards.
		_waitingForMp = false;
		MessageDispatcher.SendMessage(
			DictionaryMessage.Create("Network.ms", "message", inData));
	}

	private void HandleGems(string[] inData)
	{
		Dbg.Log("HandleGemSerial: " + inData[2]);
		// Stores the new serial, then sends at most one queued award, which resets the serial; any
		// further queued awards wait for further "mg" replies.
		_serialGems = int.Parse(inData[2]);
		if (_gemQueue.Count > 0)
		{
			Dbg.Log(" - Send queued gem count");
			GiveGems(_gemQueue.Dequeue());
		}
	}
}
