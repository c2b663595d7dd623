using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chat word chart with spelling correction; a word's defID is the word and its score is the weight
/// used to rank corrections.
/// </summary>
public class ChatChartData : ChartDataObject<ChatDef, ChatChartData> 
{
	/// <summary>
	/// Filled by ChatDef.LoadEntry and keyed by the misspelled form.
	/// </summary>
	public static Dictionary<string, ChatDef> misspellingToDefDict = new Dictionary<string, ChatDef>();
	
	/// <summary>
	/// Keyed by the typed word; also stores words with no match, mapped to themselves.
	/// </summary>
	static private Dictionary<string, AutoCorrectCacheItem> _advancedAutoCorrectCache = new Dictionary<string, AutoCorrectCacheItem>();
	private class AutoCorrectCacheItem
	{
		public string text;
		private bool _chatOnly;
		public AutoCorrectCacheItem(string inWord, bool inChatOnly)
		{
			text = inWord;
			_chatOnly = inChatOnly;
		}
		public bool IsValid(CommunicationMethod chatMethod)
		{
			switch(chatMethod)
			{
			case CommunicationMethod.Chat:
				return true;
				
			default:
				return !_chatOnly;
			}
		}
	}
	
	/// <summary>
	/// A value of -1 makes the getter read the limit from the global chart on first use; any other
	/// value is used as is.
	/// </summary>
	private static int _autoCorrectSkipReplaceWordLength = 9;
	private static int _autoCorrectSkipInsertWordLength = 8;
	static private int AutoCorrectSkipReplaceWordLength 
	{
		get 
		{
			// While the global chart is missing this stays -1 and is retried next read; -1 lets no
			// word length pass the check in Edits.
			if (_autoCorrectSkipReplaceWordLength == -1) 
			{
				if (GlobalChartData.instance != null)
				{
					_autoCorrectSkipReplaceWordLength = GlobalChartData.GetIntWithDefID("20370",0);
				}
				else
				{
					Dbg.LogError("GlobalChartData not ready");
				}
			}

			return _autoCorrectSkipReplaceWordLength;
		}
	}
	
	static private int AutoCorrectSkipInsertWordLength 
	{
		get 
		{
			if (_autoCorrectSkipInsertWordLength == -1) 
			{
				if (GlobalChartData.instance != null)
				{
					_autoCorrectSkipInsertWordLength = GlobalChartData.GetIntWithDefID("20369",0);
				}
				else
				{
					Dbg.LogError("GlobalChartData not ready");
				}
			}

			return _autoCorrectSkipInsertWordLength;
		}
	}
	
	/// <summary>
	/// Null or empty input comes back unchanged; otherwise the misspelling table wins over the edit
	/// search, and the word itself is returned when nothing fits.
	/// </summary>
	static public string GetAutoCorrection(string word, CommunicationMethod chatMethod)
	{
		if (String.IsNullOrEmpty(word))
			return word;
		
		//misspellings dictionary stores the most likely word, if this word is spelled differently,
		//we will replace it with the most likely word based on our chartData.
		if (misspellingToDefDict.ContainsKey(word) && misspellingToDefDict[word].IsValid(chatMethod)) 
		{
			return misspellingToDefDict[word].defID;
		}
		
		string returnWord = AdvancedAutoCorrect (word, chatMethod);

		return returnWord;
	}

	static public bool IsValidWord(string word, CommunicationMethod chatMethod)
	{
		if (!instance.defIDDict.ContainsKey(word))
			return false;
		
		return instance.defIDDict[word].IsValid(chatMethod);
	}
	
	/// <summary>
	/// Picks the highest-score valid word one edit away, else the highest-score valid word two
	/// edits away. Ties keep the first found, which follows HashSet order.
	/// </summary>
	static string AdvancedAutoCorrect(string word, CommunicationMethod chatMethod)
	{
		// A cached chat-only result is ignored for other methods, so the search runs again and
		// overwrites the entry.
		if (_advancedAutoCorrectCache.ContainsKey(word) && _advancedAutoCorrectCache[word].IsValid(chatMethod))
			return _advancedAutoCorrectCache[word].text;
		
		HashSet<string> edits = Edits(word,0);
		ChatDef bestDef = null;
		ChatDef def;
		foreach(string wordOption in edits)
		{
			if (!instance.defIDDict.ContainsKey(wordOption))
				continue;
			
			if (!instance.defIDDict[wordOption].IsValid(chatMethod))
				continue;
			
			def = instance.defIDDict[wordOption];
			if(bestDef == null || def.score > bestDef.score)
			{
				bestDef = def;
			}
		}
		
		if(bestDef!=null)
		{
			_advancedAutoCorrectCache[word] = new AutoCorrectCacheItem(bestDef.defID, bestDef.chatOnly);
			return bestDef.defID;
		}
		
		//if we still don't know what word they meant, check words that only have one typo in them (Since we checked (and assumed) all words with 2 deletes in the above loop, we can assume that iteration 3 wouldn't do better)
		HashSet<String> edits2Typos;
		// Each one-edit candidate is expanded again, keeping only chart words, which reaches words
		// two edits away.
		foreach(String edit2 in edits)
		{
			edits2Typos = Edits(edit2, 1);
			
			foreach(string wordOption in edits2Typos)
			{
				if (!instance.defIDDict.ContainsKey(wordOption))
					continue;
				if (!instance.defIDDict[wordOption].IsValid(chatMethod))
					continue;
				
				def = instance.defIDDict[wordOption];
				if(bestDef == null || def.score > bestDef.score)
				{
					bestDef = def;
				}			
			}
		}
		
		if(bestDef!=null)
		{
			_advancedAutoCorrectCache[word] = new AutoCorrectCacheItem(bestDef.defID, bestDef.chatOnly);
			return bestDef.defID;
		}
		
		// The unchanged word is cached as not chat-only, so later lookups return it at once for
		// every method.
		_advancedAutoCorrectCache[word] = new AutoCorrectCacheItem(word, false);
		return word;
	}
	
	//based on the algorithm by Peter Norvig for automatically correcting typos in text input
	static HashSet<string> Edits(string word, int iteration)
	{
		HashSet<string> returnSet = new HashSet<string>();
		string newWord;
		char[] prepend;
		char[] append;
		// The word must not be empty, or this array length is negative.
		char[] deleteOut = new char[word.Length-1];
		char[] swapOut = new char[word.Length];
		char[] replaceOut = new char[word.Length];
		char[] insertOut = new char[word.Length+1];
		
		// Split points run to Length inclusive; deletions and swaps use only points with enough
		// characters after them.
		for (int wordSplitPoint = 0; wordSplitPoint <= word.Length; ++wordSplitPoint)
		{
			prepend = word.ToCharArray(0, wordSplitPoint);
			append = word.ToCharArray(wordSplitPoint, word.Length-wordSplitPoint);
			
			//deletions
			if(append.Length>0)
			{
				//build array for new word
				for (int i = 0; i < wordSplitPoint; ++i)
				{
					deleteOut[i] = prepend[i];
				}
				for (int i = 1; i < append.Length; ++i)
				{
					// Skipping append[0] drops the character at the split point: "cart" split at 2
					// gives "ca" + "t" = "cat".
					deleteOut[i+wordSplitPoint-1] = append[i];
				}
				
				//save this new word
				newWord = new string(deleteOut);
				if(iteration<1 || instance.defIDDict.ContainsKey(newWord))
					returnSet.Add(newWord);
			}
			
			//swaps
			if(append.Length>1)
			{
				//build array for new word
				for (int i = 0; i < wordSplitPoint; ++i)
				{
					swapOut[i] = prepend[i];
				}
				for (int i = 0; i < append.Length; ++i)
				{
					swapOut[i+wordSplitPoint] = append[i];
				}
				
				//swap out chars
				char temp = swapOut[wordSplitPoint];
				swapOut[wordSplitPoint] = swapOut[wordSplitPoint+1];
				swapOut[wordSplitPoint+1] = temp;
				
				//save this new word
				newWord = new string(swapOut);
				if(iteration<1 || instance.defIDDict.ContainsKey(newWord))
					returnSet.Add(newWord);
			}
		}
		
		//replacements
		//we don't care about replaced wrods that are too long.  They are either very auto-generated (super long compound words) or probably rare words that aren't worth mispelling
		if (iteration < 1 || (returnSet.Count <= 0 && word.Length < AutoCorrectSkipReplaceWordLength))
		{
			for (int wordSplitPoint = 0; wordSplitPoint <= word.Length; ++wordSplitPoint)
			{
				prepend = word.ToCharArray(0, wordSplitPoint);
				append = word.ToCharArray(wordSplitPoint, word.Length-wordSplitPoint);
				
				if(append.Length>0)
				{
					//build array for new word
					for (int i = 0; i < wordSplitPoint; ++i)
					{
						replaceOut[i] = prepend[i];
					}
					for (int i = 0; i < append.Length; ++i)
					{
						// Copying the whole word each time undoes the letter replaced at the
						// previous split point.
						replaceOut[i+wordSplitPoint] = append[i];
					}
					
					//run through the alphabet to insert characters where they've been replaced
					for (char c = 'a'; c <= 'z'; ++c)
					{
						
						//update string with new character swapped out
						replaceOut[wordSplitPoint] = c;
						
						//save this new word
						newWord = new string(replaceOut);
						if(iteration<1 || instance.defIDDict.ContainsKey(newWord))
							returnSet.Add(newWord);
					}
				}
			}
		}
		
        //Similar to above, but insert really slows things down and we don't really need them.
		//still don't care about very long words
		if (iteration < 1 || (returnSet.Count <= 0 && word.Length < AutoCorrectSkipInsertWordLength))
		{
			for (int wordSplitPoint = 0; wordSplitPoint <= word.Length; ++wordSplitPoint)
			{
				prepend = word.ToCharArray(0, wordSplitPoint);
				append = word.ToCharArray(wordSplitPoint, word.Length-wordSplitPoint);
				
				//insertions
				//build array for new word
				for (int i = 0; i < wordSplitPoint; ++i)
				{
					insertOut[i] = prepend[i];
				}
				for (int i = 0; i < append.Length; ++i)
				{
					// Characters after the split shift one place right: "ct" split at 1 with 'a'
					// gives "cat".
					insertOut[i+wordSplitPoint+1] = append[i];
				}
				
				//insert alphabet characters to create new words
				for (char c = 'a'; c <= 'z'; ++c)
				{
					
					//update string with new character swapped out
					insertOut[wordSplitPoint] = c;
					
					//then save it
					newWord = new string(insertOut);
					if(iteration<1 || instance.defIDDict.ContainsKey(newWord))
						returnSet.Add(newWord);
				}
			}
		}
		
		return returnSet;
	}
}
