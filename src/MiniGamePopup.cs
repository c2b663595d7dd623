/*
 * Drives one popup panel. The manager fills its labels, tick counters, result rows and fun fact.
 * Each button handler hides the panel and passes the stored popupType to the manager's matching
 * static button method, which forwards it to the action object.
 */
using UnityEngine;

public class MiniGamePopup : MonoBehaviour
{
	[System.NonSerialized]
	public MiniGamePopupType popupType;

	[Header("Labels")]
	public UILabel			gems;
	public UI_Tick			gemsTick;
	public UILabel			score;
	public UI_Tick			scoreTick;
	public UILabel			title;
	public UILabel			message;
	
	[Header("Buttons")]
	public UILabel			greenButtonText;
	public UILabel			redButtonText;
	public UILabel			blueButtonText;
	
	[Header("Multiplayer Results")]
	public MiniGamePopupUI_MPResultRow[]	resultRows;
	
	[Header("Score groups")]
	public GameObject		highScoreGroup;
	
	[Header("Fun Fact")]
	public MiniGameFactUI	funFactUI;

	private void ClosePopup()
	{
		this.gameObject.SetActive(false);
	}
	
	public void ButtonGreen()
	{
		// Hiding comes first, so if the action reopens this same popup it stays visible.
		this.ClosePopup();
		MiniGamePopupUIManager.ButtonGreen(this.popupType);
	}
	
	public void ButtonRed()
	{
		this.ClosePopup();
		MiniGamePopupUIManager.ButtonRed(this.popupType);
	}

	public void ButtonBlue()
	{
		this.ClosePopup();
		MiniGamePopupUIManager.ButtonBlue(this.popupType);
	}
	
	public void ButtonX()
	{
		this.ClosePopup();
		MiniGamePopupUIManager.ButtonX(this.popupType);
	}
	
	public void SetScoreText(int inGems, int inScore)
	{
		// When a UI_Tick is attached, it gets the value as m_max with m_min 0 and is Reset, and
		// the label text is left to it; otherwise the number is written straight into the label. A
		// missing label is skipped.
		if (gemsTick)
		{
			gemsTick.m_min = 0;
			gemsTick.m_max = inGems;
			gemsTick.Reset();
		}
		else
		{
			if (gems)
				gems.text		= inGems.ToString();
		}

		if (scoreTick)
		{
			scoreTick.m_min = 0;
			scoreTick.m_max = inScore;
			scoreTick.Reset();
		}
		else
		{
			if (score)
				score.text		= inScore.ToString();
		}
	}
	
	/// <summary>
	/// Null arguments leave the existing label text alone, so callers can change the title without
	/// touching the message, or the reverse.
	/// </summary>
	public void SetMessageTitleText(string inMessage = null, string inTitle = null)
	{
		if (message != null && inMessage != null)
			message.text	= inMessage;
		if (title != null && inTitle != null)
			title.text		= inTitle;
	}
	
	/// <summary>
	/// Same null rule: a null argument keeps that button's current text.
	/// </summary>
	public void SetButtonText(string inGreenBtnText = null, string inRedBtnText = null, string inBlueBtnText = null)
	{
		if (greenButtonText != null && inGreenBtnText != null)
			greenButtonText.text = inGreenBtnText;
		if (redButtonText != null && inRedBtnText != null)
			redButtonText.text = inRedBtnText;
		if (blueButtonText != null && inBlueBtnText != null)
			blueButtonText.text = inBlueBtnText;
	}

	public void SetHighScoreGroupVisible(bool inVisible)
	{
		if (this.highScoreGroup)
		{
			this.highScoreGroup.SetActive(inVisible);
		}
	}
	
	public void SetMultiplayerArrays(int[] inGemArray = null, string[] inNameArray = null, int[] inRankArray = null, int inPlayerIndex = -1)
	{
		if (resultRows == null)
			return;
		int numResults = resultRows.Length;
		// Rows are capped at the shortest of the given arrays and the row count. A null array does
		// not limit the count and supplies default values below.
		if (inGemArray != null)			numResults = Mathf.Min(inGemArray.Length, numResults);
		if (inNameArray != null)			numResults = Mathf.Min(inNameArray.Length, numResults);
		if (inRankArray != null)			numResults = Mathf.Min(inRankArray.Length, numResults);
		for(int index = 0; index < numResults; index++)
		{
			// Null row slots are skipped. Only the row whose index equals inPlayerIndex is
			// highlighted, so the default -1 highlights none.
			if (resultRows[index])
				resultRows[index].SetRowValues(inNameArray != null ? inNameArray[index] : string.Empty, inGemArray != null ? inGemArray[index] : 0, inRankArray != null ? inRankArray[index] : 0, (index == inPlayerIndex));
		}
	}

	public void ShowFunFact()
	{
		if(funFactUI)
		{
			funFactUI.ShowNextFact();
		}
	}
}
