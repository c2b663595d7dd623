/*
 * Fills one multiplayer result line. It shows either the normal or the highlighted row object and
 * writes name, ordinal rank and gems into the labels that belong to the visible one.
 */
using UnityEngine;

public class MiniGamePopupUI_MPResultRow : MonoBehaviour
{
	// Normal vars

	public GameObject	playerRow;
	public UILabel		playerName;
	public UILabel		playerGems;
	public UILabel		playerRank;
	
	// Highlighted Vars
	
	public GameObject	highlightedPlayerRow;
	public UILabel		highlightedPlayerName;
	public UILabel		highlightedPlayerGems;
	public UILabel		highlightedPlayerRank;

	public void SetRowValues(string inPlayerName, int inGems, int inRank, bool inHighlighted)
	{
		this.playerRow.SetActive(!inHighlighted);
		this.highlightedPlayerRow.SetActive(inHighlighted);
		
		UILabel myName = this.playerName;
		UILabel myGems = this.playerGems;
		UILabel myRank = this.playerRank;
		
		if (inHighlighted)
		{
			myName = this.highlightedPlayerName;
			myGems = this.highlightedPlayerGems;
			myRank = this.highlightedPlayerRank;
		}

		
		if (myName)
		{
			myName.text = inPlayerName;
		}
		
		if (myRank)
		{
			myRank.text = SharedUtils.Ordinal(inRank);
		}
		
		if (myGems)
		{
			// A UI_Tick on the gems label takes the count as m_max from 0 and is Reset, instead of
			// the text being set.
			UI_Tick currTick = myGems.GetComponent<UI_Tick>();
			if (currTick)
			{
				currTick.m_min = 0;
				currTick.m_max = inGems;
				currTick.Reset();
			}
			else
			{
				myGems.text = inGems.ToString();
			}
		}	
	}
}
