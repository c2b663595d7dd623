/*
 * Sends the local avatar's chat, emotes, actions and appearance values as typed strings, and
 * handles incoming "uc" chat and "ua" announcements. Every send goes through SendUserCommMessage,
 * which drops it while the local avatar is invisible or a minigame level is loaded. Incoming chat
 * branches on its ChatType: slides and host-PvP notices are handled directly, a positive severity
 * becomes a moderation notice, and other types are shown or applied to the sending avatar. Some
 * announcements open a relogin prompt after a random delay kept in an instance field. Static word
 * helpers sharing one StringBuilder recase, swap and restore words.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public static class SpecialEmoteID
{
    public static string RemoveActiveEmote = "-1";
    public static string RemoveActivePersistentEmote = "-2";
}

public class UserCommXtHandler : XtHandlerBase
{
    #region Send Requests

	/// <summary>
	/// Optional data is appended after a pipe only when it is nonzero, so def id "12" with data 3
	/// sends "12|3"; the receiving Emote case splits on that pipe and uses 0 when there is none.
	/// </summary>
	public static void SendAvatarEmote(string inDefID, int inOptionalData = 0)
    {
		if (inOptionalData == 0) {
			SendUserCommMessage(inDefID, ChatType.Emote);
		} else {
			SendUserCommMessage(string.Format("{0}|{1}", inDefID, inOptionalData), ChatType.Emote);
		}
	}

    public static void SendHostPvp(string inDefID = null)
    {
		// A null def id is sent as "0".
		SendUserCommMessage( (inDefID != null) ? inDefID : "0" , ChatType.HostPVP);
    }

    public static void SendAvatarAction(string inDefID)
    {
        SendUserCommMessage(inDefID, ChatType.Action);
    }

    public static void SendAvatarBlendColor(uint c)
    {
        // The color travels as the decimal text of the unsigned integer.
        SendUserCommMessage(c.ToString(), ChatType.BlendColor);
    }

    public static void SendAvatarAlphaLevel(uint a)
    {
        SendUserCommMessage(a.ToString(), ChatType.AlphaLevel);
    }

    public static void SendChatMessage(string inMsg)
    {
        SendUserCommMessage(inMsg, ChatType.Safe);
    }

    public static void SendBubbleChatMessage(int inCategory, int inID)
    {
        // Category 4 and id 17 give "4,17".
        string bubbleChatMsg = string.Format("{0},{1}", inCategory, inID);
        SendUserCommMessage(bubbleChatMsg, ChatType.Bubble);
    }

    public static void SendAvatarSlide(string name)
    {
        SendUserCommMessage(name, ChatType.Slide);
    }

    public static void SendAvatarSecretArea(string name)
    {
        SendUserCommMessage(name, ChatType.Slide);
    }

    /// <summary>
    /// Both guards return silently, so callers get no sign that nothing was sent; the chat type
    /// travels as its integer value in a second string.
    /// </summary>
    private static void SendUserCommMessage(string inMessage, ChatType inType)
    {
        if (Avatar_Local.instance != null && Avatar_Local.instance.InvisibleMode)
            return;

        // LevelManager.instance and its currentLevelDef must be set before any send.
        if (LevelManager.instance.currentLevelDef.levelType == ELevelType.MINIGAME)
            return;

        NetworkManager.SendString(
            inMessage,
			((int)inType).ToString());
    }

    #endregion

    #region Handle Messages

    public override void HandleMessage(string[] inData)
    {
        // Commands other than "uc" and "ua" are ignored.
        switch (inData[0])
        {
            case "uc":
                HandleUserCommResponse(inData);
                break;
			case "ua":
				HandleSystemAnnounce(inData);
				break;
        }
    }


    private void HandleUserCommResponse(string[] inData)
    {
        // Field 2 is the sender's sfs user id, field 3 the text and field 4 the ChatType.
        int sfsUserId = int.Parse(inData[2]);
        ChatType chatType = (ChatType)int.Parse(inData[4]);

        if (NetworkManager.instance.debugVerbose)
        {
            Dbg.Log("HandleChat: " + chatType + ", u=" + sfsUserId);
        }

        switch (chatType)
        {
            case ChatType.Slide:
                // The local player's own slide coming back from the server is ignored.
                if (sfsUserId != UserInfo.Me.User.sfsUserId)
                {
                    AvatarManager.AttachToSlide(sfsUserId, inData[3]);
                }
                break;
            // PetAction and CustomAdventure messages are accepted and dropped.
            case ChatType.PetAction:

                break;

            case ChatType.CustomAdventure:
                break;

		    case ChatType.HostPVP:
			    string petDefID = inData[3];
			    
				// The def id from field 3 is dispatched with the sender, and no further fields are
				// read.
				MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.ucpvp", "sfsUserId", sfsUserId, "defID", petDefID));			
			    break;

            default:
                // The text is followed by a message type (read from field 4, the same field parsed
                // as chatType) and a severity at field 5. A positive severity adds a tag and ban
                // hours at fields 6 and 7, and the chat is reported as "Network.ucf" instead of
                // being shown.
                int readIndex = 3;
                string message = inData[readIndex++];
                int messageType = int.Parse(inData[readIndex++]);
                int severity = int.Parse(inData[readIndex++]);

                if (severity > 0)
                {
                    int tag = int.Parse(inData[readIndex++]);
                    int banHours = int.Parse(inData[readIndex++]);

                    MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.ucf",
                                                                            "sfsUserId", sfsUserId,
                                                                            "chatSeverity", severity,
                                                                            "chatTag", tag,
                                                                            "chatBanHours", banHours));
                    Dbg.LogWarning("msg=" + message + " messageType=" + messageType + " severity=" + severity + " tag=" + tag + " banHours=" + banHours);
                    return;
                }

                // An invalid chat only produces a warning log; nothing is sent back.
                bool invalid = false;

                switch (chatType)
                {
                    case ChatType.Safe:
                    case ChatType.Bubble:
                    case ChatType.Restricted:
                        // Empty text for Safe, Bubble or Restricted chat counts as invalid.
                        if (!String.IsNullOrEmpty(message))
                        {
                            MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.uc",
                                                                                    "sfsUserId", sfsUserId,
                                                                                    "message", message,
                                                                                    "chatType", chatType));
                        }
                        else
                        {
                            invalid = true;
                        }
                        break;

                    case ChatType.Emote:
                        // "12|3" becomes emote "12" with data 3; a non-numeric tail after the pipe
                        // throws.
                        int pipeSplitIndex = message.IndexOf('|');
                        int optionalData = 0;
                        if (pipeSplitIndex >= 0) {
                            optionalData = int.Parse(message.Substring(pipeSplitIndex + 1));
                            message = message.Substring(0, pipeSplitIndex);
						}
                        
						invalid = !AvatarManager.SetAvatarEmote(message, sfsUserId, optionalData);							

                        break;

                    case ChatType.Action:
                        invalid = !AvatarManager.SetAvatarAction(message, sfsUserId);
                        break;

                    // BlendColor and AlphaLevel return with no effect and no warning.
                    case ChatType.BlendColor:
						return;

                    case ChatType.AlphaLevel:
						return;


                    default:
                        invalid = true;
                        break;
                }

                if (invalid)
                {
                    Dbg.LogWarning("Got bad chat! msg:\"" + message + "\" chatType:" + chatType + " from sfsUserId:" + sfsUserId);
                }
                break;
        }
    }

	private void HandleSystemAnnounce(string[] inData) {	
		// Field 1 holds the announcement key with an optional "|minutes" suffix, so "key|5" gives
		// minutes "5"; without a suffix, minutes is empty.
		string[] msgParams = inData[1].Split(new char[] {'|'});
		string minutes = string.Empty;

		if( msgParams.Length > 1 ) {
			minutes = msgParams[1];
		}
		
		switch(msgParams[0]) {			
		case "__FORCE_RELOGIN__":
			// The forced relogin clears the stored random delay and marks the disconnect as manual
			// before asking. A yes answer relogs; any other answer disconnects, turns off auto
			// login and resets the client.
			_sysAnnounceRandomTime = -100f;
			NetworkManager.DisconnectReason = DisconnectReason.Manual;
		
			WindowManager.QueuePopupYesNo(
					LocalizationChartData.Format("21156", minutes),
					LocalizationChartData.GetString("21054"),
					(string button) =>
					{
						if (button == "btn_yes")
						{
							Relogin();
						}
						else
						{
							NetworkManager.Disconnect(DisconnectReason.Manual);
							UI_Window_Account_Login.AutoLoginOnNextOpen = false;
							SharedUtils.CoreReset(SplashError.NONE);
						}
					},
					LocalizationChartData.GetString("20491")
					, LocalizationChartData.GetString("17520"));
		
			break;

		case "21052":
		case "21051":
		case "21049":
		case "21050":
			// These four keys are shown by RandomTimerForRelogPopup after a random delay instead
			// of at once.
			SYBEVAN.instance.StartCoroutine(RandomTimerForRelogPopup(msgParams));
			break;

		default:
			// Any other key is treated as a localization key and formatted with the minutes text.
			WindowManager.QueuePopupOK(LocalizationChartData.Format(msgParams[0], minutes), String.Empty);
			
			break;
		}
	}
    #endregion

    #region Chat Abuse Filter Stuff - FRAGILE CODE !!!

    /// <summary>
    /// GetLettersOnly and StripPunctuation share this builder and each clears it first, so their
    /// calls must not overlap across threads.
    /// </summary>
    static StringBuilder _stringBuilder = new StringBuilder();

    /// <summary>
    /// Maps each rewritten word, in lower case, to the word as typed; AdjustSpecialWords fills it
    /// and ReverseSpecialWords reads and clears it, so they pair up around a filter pass with no
    /// other AdjustSpecialWords call between them.
    /// </summary>
    static Dictionary<string, string> _replacedWords = new Dictionary<string, string>();
    /// <summary>
    /// Keys are lower-case words with punctuation removed, as FixMispellings looks them up.
    /// </summary>
    static Dictionary<string, string> _spellingCorrections = new Dictionary<string, string>();

    /// <summary>
    /// Lower-case substrings that AdjustSpecialWords searches for inside each word.
    /// </summary>
    static string[] _specialWords = new string[] { };

    /// <summary>
    /// Lowercases mixed-case words but keeps a capital first letter, judging by the letters only:
    /// "HeLLo!" becomes "Hello!" and "hELLO" becomes "hello", while all-caps and all-lower words
    /// stay unchanged. Splitting and joining on single spaces keeps the spacing.
    /// </summary>
    private static string AdjustCamelCase(string str)
    {
        string[] splitMsg = str.Split(new char[] { ' ' });
        int numCaps;
        string word = String.Empty;
        char firstChar;

        for (int i = 0; i < splitMsg.Length; i++)
        {
            word = GetLettersOnly(splitMsg[i]);
            if (word.Length == 0)
            {
                continue;
            }
            firstChar = word[0];
            numCaps = GetNumCaps(word);
            if (numCaps > 0 && numCaps != word.Length)
            {
                if (Char.IsUpper(firstChar))
                {
                    // IndexOf finds the first occurrence of that letter, past any leading
                    // non-letters, so "--AbC" becomes "--Abc".
                    int firstCharIndex = splitMsg[i].IndexOf(firstChar);
                    splitMsg[i] = splitMsg[i].Substring(0, firstCharIndex) + firstChar + splitMsg[i].Substring(firstCharIndex + 1).ToLower();
                }
                else
                {
                    splitMsg[i] = splitMsg[i].ToLower();
                }
            }
        }
        return String.Join(" ", splitMsg);
    }

    private static string GetLettersOnly(string str)
    {
        _stringBuilder.Length = 0;
        for (int i = 0; i < str.Length; i++)
        {
            if (Char.IsLetter(str[i]))
            {
                _stringBuilder.Append(str[i]);
            }
        }
        return _stringBuilder.ToString();
    }

    private static int GetNumCaps(string str)
    {
        int count = 0;
        for (int i = 0; i < str.Length; i++)
        {
            if (Char.IsUpper(str[i]))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Hide words by replacing special characters based on unique casing.  re-adjust words back after filter has run.
    /// caseTypes are:
    /// 0: uncapitalized
    /// 1: all capitalized
    /// 2: first letter capitalized
    /// </summary>
    private static string AdjustSpecialWords(string msg)
    {
        // In each word holding a special word anywhere, ignoring case, the matched part is
        // replaced by the special word recased to the match's case type. If _specialWords held
        // "abc", then "xAbCy" becomes "xAbcy" and the map records "xabcy" against "xAbCy".
        _replacedWords.Clear();

        string[] splitMsg = msg.Split(new char[] { ' ' });
        string word;
        string origWord;
        int caseType = 0;

        for (int i = 0; i < splitMsg.Length; i++)
        {
            word = splitMsg[i];
            origWord = word.ToLower();

            for (int j = 0; j < _specialWords.Length; j++)
            {
                // Each special word rewrites only its first match, and every rewrite is cut from
                // the original word, so a later special word matching the same word replaces the
                // earlier rewrite.
                int wordIndex = origWord.IndexOf(_specialWords[j]);
                if (wordIndex >= 0)
                {
                    string pre = word.Substring(0, wordIndex);
                    string mid = word.Substring(wordIndex, _specialWords[j].Length);
                    string post = word.Substring(wordIndex + _specialWords[j].Length);

                    caseType = GetCaseType(mid);
                    mid = SetCaseType(_specialWords[j], caseType);
                    splitMsg[i] = pre + mid + post;

                    _replacedWords[splitMsg[i].ToLower()] = word;
                }
            }
        }
        return string.Join(" ", splitMsg);
    }

    /// <summary>
    /// Returns 0 when there are no upper-case letters, 1 when every character is upper case and 2
    /// otherwise, so "A1" gives 2.
    /// </summary>
    private static int GetCaseType(string word)
    {
        if (word.ToLower() == word)
        {
            return 0;
        }
        else
        {
            int numCaps = UserCommXtHandler.GetNumCaps(word);
            if (numCaps == word.Length)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
    }

    /// <summary>
    /// Case type 2 capitalizes only the first character and indexes word[0], so an empty word
    /// throws.
    /// </summary>
    private static string SetCaseType(string word, int caseType)
    {
        if (caseType == 0)
        {
            return word.ToLower();
        }
        else if (caseType == 1)
        {
            return word.ToUpper();
        }
        else
        {
            return Char.ToUpper(word[0]) + word.Substring(1).ToLower();
        }
    }

    /// <summary>
    /// Restores each whole word whose lower-case form was recorded, then clears the map, and always
    /// leaves "constructor" as it stands. A word the filter changed in between is no longer found
    /// and keeps its filtered form.
    /// </summary>
    private static string ReverseSpecialWords(string msg)
    {
        if (_replacedWords.Count == 0)
        {
            return msg;
        }
        string[] splitMsg = msg.Split(new char[] { ' ' });
        for (int i = 0; i < splitMsg.Length; i++)
        {
            string origWord = splitMsg[i].ToLower();
            if (_replacedWords.ContainsKey(origWord))
            {
                if (origWord == "constructor")
                {
                    continue;
                }
                splitMsg[i] = _replacedWords[origWord];
            }
        }
        _replacedWords.Clear();
        return String.Join(" ", splitMsg);
    }

    /// <summary>
    /// Each word is looked up in lower case without punctuation, and a hit replaces the whole word,
    /// losing its casing and punctuation: with "teh" mapped to "the", "Teh," becomes "the".
    /// </summary>
    public static string FixMispellings(string msg)
    {
        string[] splitMsg = msg.Split(new char[] { ' ' });
        string word;
        string proper;
        for (int i = 0; i < splitMsg.Length; i++)
        {
            word = splitMsg[i].ToLower();
            word = StripPunctuation(word);
            if (_spellingCorrections.TryGetValue(word, out proper))
            {
                word = _spellingCorrections[word];
                splitMsg[i] = word;
            }
        }
        return String.Join(" ", splitMsg);
    }

    /// <summary>
    /// Removes only characters Char.IsPunctuation accepts, so symbols such as '+' and '$' stay.
    /// </summary>
    public static string StripPunctuation(string word)
    {
        _stringBuilder.Length = 0;
        for (int i = 0; i < word.Length; i++)
        {
            if (!Char.IsPunctuation(word[i]))
            {
                _stringBuilder.Append(word[i]);
            }
        }
        return _stringBuilder.ToString();
    }

    #endregion

    #region Chat Abuse Warning

    /// <summary>
    /// A value below zero means no delay has been chosen; the first delayed announcement picks 0 to
    /// 45 seconds, and later ones reuse it until a yes answer or a forced relogin sets it back to
    /// -100.
    /// </summary>
    private float _sysAnnounceRandomTime = -100f;

    /// <summary>
    /// Waits for the shared delay, then shows a yes/no popup: the first two keys offer the app
    /// update link and reset the client, and the other two relog. A no answer keeps the delay, and
    /// a key not listed shows nothing.
    /// </summary>
    private IEnumerator RandomTimerForRelogPopup(string[] msgParams)
    {
        string minutes = string.Empty;
        if (msgParams.Length > 1)
        {
            minutes = msgParams[1];
        }

        if (_sysAnnounceRandomTime < 0f)
        {
            _sysAnnounceRandomTime = UnityEngine.Random.Range(0f, 45f);
        }

        yield return new WaitForSeconds(_sysAnnounceRandomTime);

        switch (msgParams[0])
        {
            case "21052":
            case "21051":
                WindowManager.QueuePopupYesNo(
                    LocalizationChartData.Format(msgParams[0], minutes),
                    LocalizationChartData.GetString("21054"),
                    (string button) =>
                    {
                        if (button == "btn_yes")
                        {
                            Application.OpenURL(SharedUtils.GetAppUpdateURL());
                            SharedUtils.CoreReset(SplashError.NONE);
                            _sysAnnounceRandomTime = -100f;
                        }
                    },
                    LocalizationChartData.GetString("20557"), LocalizationChartData.GetString("17580"));
                break;

            case "21049":
            case "21050":
                WindowManager.QueuePopupYesNo(
                    LocalizationChartData.Format(msgParams[0], minutes),
                    LocalizationChartData.GetString("21054"),
                    (string button) =>
                    {
                        if (button == "btn_yes")
                        {
                            Relogin();
                            _sysAnnounceRandomTime = -100f;
                        }
                    },
                    LocalizationChartData.GetString("20491"), LocalizationChartData.GetString("17580"));
                break;
        }
        yield break;
    }

    /// <summary>
    /// AutoLoginOnNextOpen is set after the disconnect and before the teleport to the login level.
    /// </summary>
    private void Relogin()
    {
        NetworkManager.Disconnect(DisconnectReason.Manual);
        UI_Window_Account_Login.AutoLoginOnNextOpen = true;
        LevelManager.instance.TeleportToLevel(GlobalSettingsManager.instance.loginLevelID, false, true);
    }

    #endregion
}
