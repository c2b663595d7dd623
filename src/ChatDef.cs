/*
 * Holds one chat word entry: its weight, which ChatChartData compares as the score when choosing
 * between autocorrect candidates, a chat-only flag, and the misspellings that point to this word
 * in the shared misspelling lookup.
 */
using UnityEngine;

[System.Serializable]
public class ChatDef : BaseDef 
{
	public int score;
	public bool chatOnly;

	public override void LoadEntry()
	{
		base.LoadEntry();
		defName = defID;
		score = LoadInt("Weight");
		chatOnly = LoadInt("UsageFlags") != 0; //0 for unlimited chat, 1 for chat only

		string misspellings = LoadString("Misspellings");
		if (!string.IsNullOrEmpty(misspellings)) 
		{
			string[] misspelledWords = misspellings.Split(new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < misspelledWords.Length; i++) 
			{
				// When two defs list the same misspelling, the first one loaded keeps it and later
				// ones are skipped, so load order decides the correction.
				if (!ChatChartData.misspellingToDefDict.ContainsKey(misspelledWords[i]))
				{
					ChatChartData.misspellingToDefDict.Add(misspelledWords[i], this);
				}
			}
		}
	}

	/// <summary>
	/// Chat mode accepts every word; any other method accepts only words whose chatOnly flag is
	/// false.
	/// </summary>
	public bool IsValid(CommunicationMethod inChatMethod)
	{
		switch(inChatMethod)
		{
		case CommunicationMethod.Chat:
			return true;

		default:
			return !chatOnly;
		}
	}
}
