/*
 * Checks chat text word by word against the chat chart's dictionary, autocorrects words when
 * allowed, and writes the result back to the UI input along with a color-tagged copy for display.
 * The string overload of AdjustText does the work: it cuts the text to the method's length limit,
 * collapses spaces, splits on single spaces, finds the word under the cursor, and rejects the
 * whole message if any settled word is in the global super naughty list. The two UI overloads join
 * its per-word results. They mark the message Invalid if any word failed, or clear the input on
 * SuperNaughty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Capitalization pattern read from a word, so it can be put back after the word is lowercased and
/// corrected.
/// </summary>
public enum CaseType
{
    AllUpper,
    AllLower,
    FirstUpper
}

[System.Serializable]
public class ChatManager : FENSANORMonoSingleton<ChatManager>
{
    /// <summary>
    /// Matches runs of two or more spaces; FixSpacing replaces each run with one space.
    /// </summary>
    private static readonly Regex MultipleSpaces = new Regex(" {2,}", RegexOptions.Compiled);

    /// <summary>
    /// Result for one word: the text to show and whether it passed. A new instance starts as Valid
    /// with null text.
    /// </summary>
    public class ChatWordValidationResult
    {
        public string text;
        public ChatAdjustResult result = ChatAdjustResult.Valid;

        public ChatWordValidationResult()
        {
        }

        public ChatWordValidationResult(string inWord, ChatAdjustResult inResult)
        {
            text = inWord;
            result = inResult;
        }
    }

    public void OpenSuperNaughtyWordWarningPopup()
    {
        // The callback casts the opened window and calls Setup only when the cast gives a
        // UI_Window_ProtectiveChat.
        WindowManager.OpenWindow("UI_Window_ProtectiveChat", w => {
            var protecitveChatWindow = w as UI_Window_ProtectiveChat;
            
            if (protecitveChatWindow)
                protecitveChatWindow.Setup(ChatSeverity.High, ChatTag.DefaultFilter, 0);
        });
    }

    //Splits the input into words, validates them,
    //joins the results with spaces and sets the input's text.
    public ChatAdjustResult AdjustTextAJInput(UIInputAJ input, bool finishedTyping, CommunicationMethod chatMethod)
    {
        // The input's cursorPos marks the word still being typed. Unless finishedTyping is true,
        // that word skips the super naughty check and autocorrection.
        List<ChatWordValidationResult> list = AdjustText(input.text, input.cursorPos, finishedTyping, chatMethod);
        StringBuilder sb = new StringBuilder();
        StringBuilder coloredLabelSB = new StringBuilder();
        ChatAdjustResult retVal = ChatAdjustResult.Valid;
        for (int i = 0; i < list.Count; i++)
        {
            switch (list[i].result)
            {
                // Each word goes into the plain text and, wrapped in a color tag closed by "[-]",
                // into the colored text. Invalid words get a different color tag plus bold tags.
                case ChatAdjustResult.Valid:
                    sb.Append(list[i].text + " ");
                    coloredLabelSB.Append("[674425FF]");
                    coloredLabelSB.Append(list[i].text);
                    coloredLabelSB.Append("[-] ");
                    break;
                case ChatAdjustResult.Invalid:
                    sb.Append(list[i].text + " ");
                    coloredLabelSB.Append("[FF0000]");
                    coloredLabelSB.Append("[b]");
                    coloredLabelSB.Append(list[i].text);
                    coloredLabelSB.Append("[/b]");
                    coloredLabelSB.Append("[-] ");
                    retVal = ChatAdjustResult.Invalid;
                    break;
                case ChatAdjustResult.SuperNaughty:
                    input.coloredText = string.Empty;
                    input.text = string.Empty;
                    // A super naughty result clears both texts and returns at once; AdjustText
                    // gives it as the only entry.
                    return ChatAdjustResult.SuperNaughty;
            }
        }
        //get rid of the extra spaces
        sb.Length--;
        // Split always returns at least one element, so the list is never empty and each builder
        // has a trailing space to drop.
        coloredLabelSB.Length--;

        input.coloredText = coloredLabelSB.ToString();

        input.text = sb.ToString();

        return retVal;
    }


	//Splits the input into words, validates them,
	//joins the results with spaces and sets the input's text.
	public ChatAdjustResult AdjustText(UIInput input, UILabel coloredLabel, bool finishedTyping, CommunicationMethod chatMethod)
	{
        // Follows the same steps as AdjustTextAJInput, but reads and writes UIInput.value and
        // cursorPosition and fills a separate UILabel. Invalid words are colored but not bolded.
        List<ChatWordValidationResult> list = AdjustText(input.value, input.cursorPosition, finishedTyping, chatMethod);
        StringBuilder sb = new StringBuilder();
        StringBuilder coloredLabelSB = new StringBuilder();
        ChatAdjustResult retVal = ChatAdjustResult.Valid;
        for (int i = 0; i < list.Count; i++)
        {
            switch (list[i].result)
            {
            case ChatAdjustResult.Valid:
                sb.Append(list[i].text + " ");
                coloredLabelSB.Append("[5E3617]");
                coloredLabelSB.Append(list[i].text);
                coloredLabelSB.Append("[-] ");
                break;
            case ChatAdjustResult.Invalid:
                sb.Append(list[i].text + " ");
                coloredLabelSB.Append("[FF0000]");
                coloredLabelSB.Append(list[i].text);
                coloredLabelSB.Append("[-] ");
                retVal = ChatAdjustResult.Invalid;
                break;
            case ChatAdjustResult.SuperNaughty:
                coloredLabel.text = string.Empty;
                input.value = string.Empty;
                return ChatAdjustResult.SuperNaughty;                
            }
        }
        //get rid of the extra spaces
        sb.Length--;
        coloredLabelSB.Length--;
        
        coloredLabel.text = coloredLabelSB.ToString();
        
        input.value = sb.ToString();

        return retVal;
	}

    /// <summary>
    /// The word at currentWordIndex is checked only once typing is finished. Words are compared as
    /// split, with their case unchanged.
    /// </summary>
    private bool ContainsSuperNaughtyWords(string[] words, bool finishedTyping, int currentWordIndex)
    {
        for (int i = 0; i < words.Length; ++i)
        {
            if (finishedTyping || currentWordIndex != i)
            {
                if (ChartDataObject<GlobalDef, GlobalChartData>.instance.SuperNaughtyWords.Contains(words[i])) return true;
            }
        }
        return false;
    }

	public List<ChatWordValidationResult> AdjustText(string text, int cursorPosition, bool finishedTyping, CommunicationMethod chatMethod)
	{
        List<ChatWordValidationResult> retVal = new List<ChatWordValidationResult>();

        // The text is cut to the chat method's length limit before splitting. For methods other
        // than Chat and JAG the limit is 0, which empties the text.
        text = FixLength(text, chatMethod);
        text = FixSpacing(text);
        string[] words = text.Split(new char[] {' '});
        // For example, "hi there" with the cursor at 4 gives index 1.
        int currentWordIndex = GetCurrWordIndex(words, cursorPosition);

        if (ContainsSuperNaughtyWords(words, finishedTyping, currentWordIndex))
        {
            retVal.Add(new ChatWordValidationResult(string.Empty, ChatAdjustResult.SuperNaughty));
            return retVal;
        }
        string prefix = string.Empty;
        string postfix = string.Empty;
        string tmpPostfix = string.Empty;
		
        // prefix, tmpPostfix and postfix are reused for every word; SplitWordAndRemainder sets
        // prefix and tmpPostfix each time.
        for (int i = 0; i < words.Length; i++)
        {
            ChatWordValidationResult scratch = new ChatWordValidationResult();
            retVal.Add(scratch);
            SplitWordAndRemainder(words[i], ref prefix, ref tmpPostfix);

            // An empty word, left by a trailing space, or a word made only of punctuation keeps
            // null text and Valid. It adds just a separator space to the joined output, so its
            // punctuation is dropped.
            if (prefix == string.Empty) continue;

            // tmpPostfix starts at the first punctuation mark. So "hi!?" passes, but "hi!x"
            // contains a character that is not punctuation, and the whole word is marked Invalid
            // unchanged.
            if (tmpPostfix != string.Empty)
            {
                //Restricted to a single set of postfix at the end of each word.
                if (Regex.IsMatch(tmpPostfix, @"[^!.?,]"))
                {
                    scratch.text = words[i];
                    scratch.result = ChatAdjustResult.Invalid;
                    continue;
                }
            }

            CaseType caseType = GetCaseType(prefix);

            // From here on, postfix holds the lowercased word; the dictionary check and
            // autocorrection both use it.
            postfix = prefix.ToLower();
            if (!IsWordInDictionary(postfix, chatMethod))
            {
                // Autocorrection runs only on a settled word: one not under the cursor, one
                // already ending in punctuation, or any word once typing is finished.
                if (currentWordIndex != i || tmpPostfix != string.Empty || finishedTyping)
                    postfix = AutoCorrectWord(postfix, chatMethod);
            }

            // The original case pattern is put back and the punctuation reattached, and validity
            // is checked on the possibly corrected word. For example, if the chart corrected "teh"
            // to "the", the input "Teh," would become "The,".
            prefix = ToCaseType(postfix, caseType);
            scratch.text = prefix + tmpPostfix;
            scratch.result = IsWordInDictionary(postfix, chatMethod)? ChatAdjustResult.Valid : ChatAdjustResult.Invalid;
        }

        return retVal;
	}

    /// <summary>
    /// Adds each word's length plus one space and returns the first word whose end is at or past
    /// the cursor. With words "hi" and "there", cursor 2 gives 0 and cursor 3 gives 1. A cursor
    /// past the end gives the last word.
    /// </summary>
    private int GetCurrWordIndex(string[] words, int cursorPosition)
    {
        int pos = 0;
        for (int i = 0; i < words.Length; ++i)
        {
            pos += words[i].Length;
            if (cursorPosition <= pos) return i;
            //advance past the space.
            pos++;
        }
        return words.Length - 1;
    }

	/// <summary>
	/// Splits at the first of . ! ? or ,. For example, "what?!" gives "what" and "?!", and "a.b"
	/// gives "a" and ".b". Null or empty input gives two empty strings.
	/// </summary>
	private void SplitWordAndRemainder(string text, ref string word, ref string remainder)
	{
		if (string.IsNullOrEmpty(text))
		{
			word = remainder = string.Empty;
			return;
        }
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (c == '.' || c == '!' || c == '?' || c == ',')
            {
                word = text.Substring(0, i);
                remainder = text.Substring(i, text.Length - i);
                return;
            }
        }
        
        word = text;
        remainder = string.Empty;        
	}

    
    private string AdjustCase(string word)
    {
        if (word.Length <= 1) return word;

        StringBuilder retVal = new StringBuilder();

        retVal.Append(word[0]);
        bool isUpper = char.IsUpper(word[0]);

        if (isUpper)
        {
            retVal.Append(word[1]);
            bool isSecondLetterUpper = char.IsUpper(word[1]);
            for (int i = 2; i < word.Length; i++)
            {
                char letter = word[i];
                if (isSecondLetterUpper && char.IsLower(letter))
                {
                    letter = char.ToUpper(letter);
                }
                else if (!isSecondLetterUpper && char.IsUpper(letter))
                {
                    letter = char.ToLower(letter);
                }
                retVal.Append(letter);
            }
        }
        else
        {
            for (int i = 1; i < word.Length; i++)
            {
                retVal.Append(char.ToLower(word[i]));
            }
        }

        return retVal.ToString();
    }

    /// <summary>
    /// Only the first two letters count: "A" and "AB" give AllUpper, "Ab" gives FirstUpper, and
    /// anything starting in lowercase, such as "aB", gives AllLower. An empty string throws on
    /// inWord[0].
    /// </summary>
    private CaseType GetCaseType(string inWord)
    {
        if (inWord.Length <= 1) return char.IsUpper(inWord[0]) ? CaseType.AllUpper : CaseType.AllLower;

        if (char.IsUpper(inWord[0]))
        {
            return char.IsUpper(inWord[1]) ? CaseType.AllUpper : CaseType.FirstUpper;
        }
        return CaseType.AllLower;
    }

    /// <summary>
    /// FirstUpper uppercases only the first character and keeps the rest as given.
    /// </summary>
    private string ToCaseType(string inWord, CaseType inCaseType)
    {
        if (inCaseType == CaseType.AllLower) return inWord.ToLower();
        else if (inCaseType == CaseType.AllUpper) return inWord.ToUpper();

        return char.ToUpper(inWord[0]) + inWord.Substring(1, inWord.Length - 1);
    }

    /// <summary>
    /// One-character words come back unchanged. AdjustText passes the word lowercased, so caseType
    /// is AllLower and the correction also comes back lowercased.
    /// </summary>
    private string AutoCorrectWord(string inWord, CommunicationMethod chatMethod)
    {
        if (inWord.Length <= 1) return inWord;

        CaseType caseType = GetCaseType(inWord);
        string result = ChatChartData.GetAutoCorrection(inWord, chatMethod);
        if (result == inWord) return inWord;
        
        return ToCaseType(result, caseType);
    }

    private bool IsWordInDictionary(string inWord, CommunicationMethod chatMethod)
    {
        return ChatChartData.IsValidWord(inWord, chatMethod);
    }

    private string FixSpacing(string input)
    {
        // With an empty char array, TrimStart removes leading white space. Trailing spaces stay,
        // so a message that ends in a space yields an empty last word.
        input = input.TrimStart(new char[0]);
        
        return MultipleSpaces.Replace(input, " ");
    }

    private string FixLength(string input, CommunicationMethod chatMethod)
    {
        int maxLength = 0;

        if (chatMethod == CommunicationMethod.Chat)
        {
            maxLength = GlobalChartData.GetIntWithDefID("17457", 0);
        }
        else if (chatMethod == CommunicationMethod.JAG)
        {
            maxLength = GlobalChartData.GetIntWithDefID("27288", 0);
        }

        // With a limit of 100, only the first 100 characters are kept, even if that cuts the last
        // word.
        if (input.Length <= maxLength)
            return input;
                
        return input.Substring(0, maxLength);
    }
}
