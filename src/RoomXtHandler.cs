/*
 * Requests room joins and related server data, and parses the "rj" join reply into a RoomInfo or
 * into an error message for the UI. The static _joinRoomName also works as an in-flight guard:
 * RequestJoinRoom sends only while it is empty, and HandleJoinRoom clears it on every path except
 * a server switch. On an "N" reply the handler keeps the name and switches server. When
 * "Network.OnSwitchServer" arrives, it replays the join as a den or room request, depending on
 * _denJoinPending, which OnDenJoinRequested sets.
 */
using System;
using System.Text;
using UnityEngine;

public class RoomXtHandler : XtHandlerBase
{
	public const int RT_PARAM_GET_SHARD_FROM_DEN = -1;
	public const int RT_PARAM_NEW_REGISTRANT_EXPERIENCE_REDIRECT = -1;
	
	// global instance for tracking purposes
	private static string _joinRoomName = string.Empty;
	private static bool _denJoinPending = false;

	public override bool QueueIncomingMessages { get { return false; }}
	
	private void Awake()
	{
		// Registers for den-join announcements, so a later server switch knows to rejoin through
		// DenXtHandler.
		MessageDispatcher.AddListener("Network.dj", OnDenJoinRequested);
		MessageDispatcher.AddListener(EventName.LevelLoaded.ToString(), OnLevelLoaded);
	}

	private void OnDenJoinRequested(IMessage inMsg)
	{
		Dbg.Log("OnDenJoinRequested");
		DictionaryMessage message = inMsg as DictionaryMessage;
		string denName = (string)message["denName"];
		// Stores the den name as the pending room without sending anything, which also blocks
		// RequestJoinRoom until HandleJoinRoom clears the name.
		_joinRoomName = denName;
		_denJoinPending = true;
	}
	
	/// <summary>
	/// Requests the number of rooms on the server.
	/// </summary>
	public static void RequestRoomCount(string[] userNames)
	{
		NetworkManager.MakeRequest("rc", userNames, true, false, false);
	}
	
	public static void RequestMoreShards()
	{
		NetworkManager.MakeRequest("rm", null, true, false, true);
	}

	public static void RequestRoomFFM()
	{
		NetworkManager.MakeRequest("rf", null, true, false, true);
	}
	
	private static void RequestJoinRoom(string roomName, bool isNodeSwitch = false, bool isFromBuddyCard = false)
	{
		// A non-empty name means a join is in flight, so repeat requests are dropped. isNodeSwitch
		// bypasses this because the name is still set when a server switch replays the join.
		if (String.IsNullOrEmpty(_joinRoomName) || isNodeSwitch)
		{
			_joinRoomName = roomName;
			// The second field is "1" for buddy-card joins and "0" otherwise.
			string[] data = { roomName, isFromBuddyCard ? "1" : "0" };
			NetworkManager.MakeRequest("rj", data, true, false, true);
			MessageDispatcher.SendMessage("Network.rj.requested", roomName);
		}
	}

	public static void RequestJoinBuddyRoom(string inBuddyRoomName)
	{
		RequestJoinRoom(inBuddyRoomName, false, true);
	}
	
	public static void RequestJoinRoom(LevelDef inLevelDef, bool isFromBuddyCard = false)
	{
		// Builds the server room name; for example, defName "a/b" with shard 3 becomes "a.b#3".
		// Tutorials get "|ffm" plus the user name instead of a shard.
		string roomName = inLevelDef.defName.Replace('/', '.');

		if(inLevelDef.levelType == ELevelType.TUTORIAL)
			roomName += "|ffm" + UserInfo.Me.UserName;
		else
			roomName += "#" + UserInfo.Me.Shard;

		RequestJoinRoom(roomName, false, isFromBuddyCard);
	}
	
	public static void RequestJoinPreviousRoom()
	{
		string[] data = new string[0];
		NetworkManager.MakeRequest("rjp", data, true, false, true);
	}
	
	public override void HandleMessage(string[] inData)
	{
		switch (inData[0])
		{
			case "rj":
			{
				HandleJoinRoom(inData);
				break;
			}
			case "rf":
			{
				HandleRoomFirstFiveMinutes(inData);
				break;
			}
		}
	}
	
	private void HandleRoomFirstFiveMinutes(string[] inData)
	{
		// Only a "1" reply triggers a join, to level chart entry "18713".
		if(inData[2] == "1")
		{
			LevelDef ffmLevelDef = LevelChartData.GetDefWithDefID("18713", true);
			RequestJoinRoom(ffmLevelDef, false);
		}
	}
	
	/// <summary>
	/// This method can be overridden for handling local environment and world room
	/// </summary> 
	protected virtual void HandleJoinRoom(string[] inData)
	{
		if (NetworkManager.instance.debugVerbose)
		{
			Dbg.Log("HandleJoinRoom: " + inData[3]);
		}
	    
		int index = 2;
		// Fields are read in a fixed order with a running index, so the reply must list them
		// exactly in the order parsed.
		string success = inData[index++];
		if (success == "1")
		{
			int chartVersion = int.Parse(inData[index++]);
			
			RoomInfo newRoom = new RoomInfo();
			newRoom.name = inData[index++];
			string defID = inData[index++];
			newRoom.id = int.Parse(inData[index++]);
			newRoom.userCount = int.Parse(inData[index++]);
			newRoom.maxUsers = int.Parse(inData[index++]);
			newRoom.spectatorCount = int.Parse(inData[index++]);
			newRoom.maxSpectators = int.Parse(inData[index++]);
			newRoom.isPrivate = inData[index++] == "1";
			newRoom.isMinigame = inData[index++] == "1";
			newRoom.isLimbo = inData[index++] == "1";
			newRoom.isTemp = inData[index++] == "1";
			string localizedLevelIdString = inData[index++];
			string categoryName = inData[index++];
			
			UserInfo.Me.AvatarId = int.Parse(inData[index++]);
			// The rejoin time is parsed and then discarded, but the parse still throws if the
			// field is not an integer.
			int.Parse(inData[index++]); //rejoinTime

			// Skips an unused field to keep the index aligned with the shard field that may
			// follow.
			index++; //PV4.0 dummy: localItemDefID (trackId) 
			// When the reply has no shard field, the shard is taken from the room name after '#',
			// so "a.b#3" sets shard 3. A name without '#' leaves the shard unchanged.
			if( inData.Length > index )
			{
				UserInfo.Me.Shard = Int32.Parse(inData[index++]);
			}
			else
			{
				string[] split = newRoom.name.Split('#');
				if( split.Length > 1 )
				{
					UserInfo.Me.Shard = int.Parse(split[1]);
				}
			}

			if (UI_HUD.instance)
				UI_HUD.instance.SetRoomName(localizedLevelIdString, categoryName);

			// A different chart version updates the stored version and asks for a chart reload
			// before the join is announced.
			if(chartVersion != NetworkManager.ServerChartVersion)
			{
				NetworkManager.ServerChartVersion = chartVersion; //set this here because we do not send this data to NetworkManager.cs
				MessageDispatcher.SendMessage("Network.OnDownloadAndReloadCharts");
			}
			
			MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.rj", "defID", defID, "room", newRoom));
		}
		else
		{
			// On failure, index 3 holds a response code. localizationID stays null for codes with
			// no mapped string, and the raw response is still dispatched.
			string response = inData[index++];
			string localizationID = null;

			if (response == "N")
			{
				string server = inData[index++];
				// When the server field is "null", the pending join is cleared and the method
				// returns.
				if (server == "null")
				{
					_joinRoomName = string.Empty;
					_denJoinPending = false;
					return;
				}

				// This path keeps the join name and den flag so that OnSwitchServer can replay the
				// join.
				MessageDispatcher.AddListener("Network.OnSwitchServer", OnSwitchServer);
				NetworkManager.SwitchServer(server);
				return;
			}
			else if (response == "A")
			{
				string levelDefId = inData[index++]; // the level which requires specific avatars
				LevelDef level = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID(levelDefId, true);
				if (level != null)
				{
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					for (int i = 0; i < level.allowedAvatars.Count; i++)
					{
						AvatarDef avatar = ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID(level.allowedAvatars[i], true);
						sb.AppendLine(LocalizationChartData.GetString(avatar.localizedNameID));
					}
					// The error text becomes a localized list of the allowed avatars' names, one
					// per line. If the level is not found, the raw code is sent instead.
					response = LocalizationChartData.Format("18690", sb.ToString());
				}
			}
			else if (response.IndexOf("DJE") == 0)
			{
				// DJEERR level errors
			}
			else if (response == "BSJ")
				localizationID = "17102";
			else if (response == "SSJ")
				localizationID = "18666";
			else if (response == "CSJ")
			{
				// crystal ball locked
			}
			else if (response == "QSJL")
			{
				// quest locked level
			}
			else if (response == "BQSJ")
			{
				// quest locked level
			}
			else if (response == "RQJF")
			{
				// restricted quest just failed e.g. treasure hunt game over
			}
			else if (response == "SQQJ")
			{
				// quest locked level due to sale
			}
			else if (response == "LC")
			{
				//Player does not have the language to view this area
				string roomNameInt = _joinRoomName;
				// roomNameInt, captured just above, keeps the room name after this method clears
				// _joinRoomName at its end, which happens before the popup callback can run. The
				// area's language comes from the next field.
				LanguageId areaLanguageId = (LanguageId)(int.Parse(inData[index++]));
				string languageName = LocalizationChartData.GetLanguageString(areaLanguageId);
				
				string areaName = string.Empty;
				switch(areaLanguageId)
				{
					// English and any language not listed here share the same area string.
					case LanguageId.English:
					default:
						areaName = LocalizationChartData.GetString("27431");
						break;
					case LanguageId.Spanish:
						areaName = LocalizationChartData.GetString("27428");	
						break;
					case LanguageId.Portuguese:
						areaName = LocalizationChartData.GetString("27427");
						break;
					case LanguageId.French:
						areaName = LocalizationChartData.GetString("27430");
						break;
					case LanguageId.German:
						areaName = LocalizationChartData.GetString("27432");
						break;
				}
				
				// Formats the area text with an empty first argument and the language name as the
				// second.
				areaName = string.Format(areaName, string.Empty, languageName);//Remove the area name from this equation
				
				string transError = LocalizationChartData.Format("27429", string.Empty, languageName, areaName);
				
				WindowManager.QueuePopupYesNo(transError, 
											  string.Empty, 
										      delegate(string button)
										      {
					// Accepting switches the client's language, resets the client and sets up
					// auto-login to the saved room. It then requests that room again: through
					// DenXtHandler for names starting with "den", and otherwise as a room join
					// flagged as from a buddy card.
					if ( button == "btn_yes") 
					{
						UI_Window_Account_Login.AutoLoginOnNextOpen = true;
						UI_Window_Account_Login.AutoLoginRoomName = roomNameInt;
						SingletonManagerBase<GlobalSettingsManager>.instance.language = LocalizationChartData.LanguageIdToSystemLanguage(areaLanguageId);
						UserInfo.Me.AccountLanguageId = 
							LocalizationChartData.SystemLanguageToLanguageId(SingletonManagerBase<GlobalSettingsManager>.instance.language);
						
						SharedUtils.CoreReset(SplashError.NONE);
						
						if(roomNameInt.StartsWith("den"))
						{
							DenXtHandler.RequestJoinDen(roomNameInt, RoomXtHandler.RT_PARAM_GET_SHARD_FROM_DEN, false, true);
						}
						else
						{
							RequestJoinRoom(roomNameInt, false, true);
						}
					}
				}, 
											  LocalizationChartData.GetString("2550"),
											  LocalizationChartData.GetString("2551"));
			}
			else if (response == "DPFM")
			{
				// go to the first 5 minutes fun and games
				LevelDef ffmLevelDef = LevelChartData.GetDefWithDefID("1446", true);
				
				//Reset for the next request
				_joinRoomName = string.Empty;
				_denJoinPending = false;
				// The guard is cleared first because RequestJoinRoom drops requests while
				// _joinRoomName is set.
				RequestJoinRoom(ffmLevelDef);
				return;
			}
			else if (response == "This room is currently full")
				localizationID = "17101";//server full
			else
				localizationID = "17102";//Unknown server error, please try again later

			// Errors go out as "Network.rj.error" with the response text and the localization ID,
			// which may be null.
			MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.rj.error", "message", response, "defID", localizationID));
		}
		
		//Reset
		_joinRoomName = string.Empty;
		// Reached after success and after every error except "N" and "DPFM", which return earlier.
		_denJoinPending = false;
	}

	private static void OnSwitchServer(IMessage inMsg)
	{
		// Removing the listener first makes this run once per switch.
		MessageDispatcher.RemoveListener("Network.OnSwitchServer",
				OnSwitchServer);

		if (_denJoinPending)
		{
			// Den joins go through DenXtHandler with the shard-from-den parameter.
			DenXtHandler.RequestJoinDen(_joinRoomName, RoomXtHandler.RT_PARAM_GET_SHARD_FROM_DEN, false, false);
		}
		else
		{
			//Local parameters after '@' have to be removed
			string joinRoomNameWithoutLocalParams = _joinRoomName.Split('@')[0];
			// Removing the '@' suffix turns "a.b#3@x" into "a.b#3". isNodeSwitch set to true lets
			// the request pass the guard even though _joinRoomName is still set.
			RequestJoinRoom(joinRoomNameWithoutLocalParams, true);
		}
	}
	
	private void OnLevelLoaded(IMessage inMsg)
	{
	}
}
