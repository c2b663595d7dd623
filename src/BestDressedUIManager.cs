/*
 * Every show and hide goes through SetActive, which hands the object to SharedUtils.SetActiveUI.
 * The array helpers ignore a null array and out-of-range positions, so callers can pass any podium
 * index. Emotes use a coroutine that hides the bubble after emoteShowTime. Results rows are filled
 * one index at a time.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Screens and pop-ups of the best dressed game: timer, theme, instructions, podium lights, vote
/// buttons, emotes and the results rows, shown and hidden as BestDressedGameManager asks.
/// Per-player arrays are indexed by podium position.
/// </summary>
public class BestDressedUIManager : MonoBehaviour
{
	/// <summary>
	/// One line of the results. Any of its labels may be left unset and is then skipped.
	/// </summary>
	[System.Serializable]
	public class ResultRow
	{
		public GameObject group;
		public GameObject groupIsMe;
		public UILabel labelRank;
		public UILabel labelName;
		public UILabel labelVotes;
		public UILabel labelPoints;
	}

	public UILabel label_TimeCount;
	public UILabel label_TimeCount_customizatinScreen;
	public UILabel label_instruction;
	public UILabel label_instruction_centered;
	public UILabel label_theme;
	public UILabel label_newTheme;
	public UILabel label_customizerTheme;
	public GameObject grp_Timer;
	public GameObject grp_Timer_customizationScreen;
	public GameObject grp_CloseButton;
	public GameObject grp_PracticePopup;
	public GameObject grp_ExitConfirmation;
	public GameObject grp_DressedYourBestConfirmation;
	public GameObject grp_CustomizerUI;
	public GameObject grp_EmoteGUI;
	public GameObject grp_InstructionsBanner;
	public GameObject grp_NewTheme;
	public GameObject grp_Results;
	public GameObject grp_AndTheWinnersAre;
	public GameObject[] voteButtons;
	public GameObject[] podiumLights;
	public GameObject[] uvLights;
	public UISprite[] emoteBubbles;
	/// <summary>
	/// Sprite names indexed by emote number, read by showEmote.
	/// </summary>
	public string[] emoteSpriteNames;
	public float emoteShowTime = 2f;
	public ResultRow[] resultRows;

	static void SetActive(GameObject inObj, bool inActive) { SharedUtils.SetActiveUI(inObj, inActive); }

	static void SetAll(GameObject[] inObjs, bool inActive)
	{
		// A null array is ignored, so an array left unset in the inspector does nothing.
		if (inObjs == null) return;
		for (int i = 0; i < inObjs.Length; i++) SetActive(inObjs[i], inActive);
	}

	static void SetAt(GameObject[] inObjs, int inIndex, bool inActive)
	{
		// Out-of-range indices are ignored instead of throwing.
		if (inObjs != null && inIndex >= 0 && inIndex < inObjs.Length) SetActive(inObjs[inIndex], inActive);
	}

	public void ShowCloseButton() { SetActive(grp_CloseButton, true); }
	public void HideCloseButton() { SetActive(grp_CloseButton, false); }
	public void ShowPracticePopup() { SetActive(grp_PracticePopup, true); }
	public void HidePracticePopup() { SetActive(grp_PracticePopup, false); }
	public void showExitConfirmation() { SetActive(grp_ExitConfirmation, true); }
	public void hideExitConfirmation() { SetActive(grp_ExitConfirmation, false); }
	public void hideDressedYourBestConfirmation() { SetActive(grp_DressedYourBestConfirmation, false); }
	public void showEmoteGUI() { SetActive(grp_EmoteGUI, true); }
	public void hideEmoteGUI() { SetActive(grp_EmoteGUI, false); }
	public void showTimer() { SetActive(grp_Timer, true); }
	public void hideTimer() { SetActive(grp_Timer, false); }
	public void showResults() { SetActive(grp_Results, true); }
	public void hideResults() { SetActive(grp_Results, false); }
	public void hideNewTheme() { SetActive(grp_NewTheme, false); }
	public void showAndTheWinnersAre() { SetActive(grp_AndTheWinnersAre, true); }

	/// <summary>
	/// Hides the pop-ups and the winners banner. The close button, timer, customizer and emote GUI
	/// are left as they are.
	/// </summary>
	public void HideAllPopups()
	{
		HidePracticePopup();
		hideExitConfirmation();
		hideDressedYourBestConfirmation();
		hideNewTheme();
		hideResults();
		SetActive(grp_AndTheWinnersAre, false);
	}

	public void showCustomizerUI(string inTheme)
	{
		if (label_customizerTheme != null) label_customizerTheme.text = inTheme;
		SetActive(grp_CustomizerUI, true);
		// The customizer has its own timer group, which is shown and hidden together with it.
		SetActive(grp_Timer_customizationScreen, true);
	}

	public void hideCustomizerUI()
	{
		SetActive(grp_CustomizerUI, false);
		SetActive(grp_Timer_customizationScreen, false);
	}

	public void showNewTheme(string inTheme)
	{
		if (label_newTheme != null) label_newTheme.text = inTheme;
		SetActive(grp_NewTheme, true);
	}

	/// <summary>
	/// inCentered shows the text in the centred instruction label instead of the theme banner.
	/// </summary>
	public void showInstructionsBanner(string inTheme, bool inCentered)
	{
		// The theme text is set even in centred mode, although its label is hidden then.
		if (label_theme != null) label_theme.text = inTheme;
		// When inCentered is true, only the centred label shows; when it is false, the instruction
		// and theme labels show.
		if (label_instruction != null) label_instruction.gameObject.SetActive(!inCentered);
		if (label_instruction_centered != null) label_instruction_centered.gameObject.SetActive(inCentered);
		if (label_theme != null) label_theme.gameObject.SetActive(!inCentered);
		SetActive(grp_InstructionsBanner, true);
	}

	public void hideInstructionsBanner(bool inCentered)
	{
		if (inCentered && label_instruction_centered != null) label_instruction_centered.gameObject.SetActive(false);
		// When not centred, the group is always hidden. When centred, only the centred label is
		// hidden and the group keeps its state, so an active group stays active.
		SetActive(grp_InstructionsBanner, inCentered && grp_InstructionsBanner != null && grp_InstructionsBanner.activeSelf);
	}

	public void showVoteButton(int inPosition) { SetAt(voteButtons, inPosition, true); }
	public void hideVoteButtons() { SetAll(voteButtons, false); }
	public void hideVoteButtons(int inPosition) { SetAt(voteButtons, inPosition, false); }

	public void lightPodium(int inPosition) { SetAt(podiumLights, inPosition, true); }
	public void showUVLights(int inPosition) { SetAt(uvLights, inPosition, true); }

	public void darkenPodiums()
	{
		SetAll(podiumLights, false);
		SetAll(uvLights, false);
	}

	public void showEmote(int inEmote, int inPosition)
	{
		// An out-of-range position or an empty bubble slot does nothing.
		if (emoteBubbles == null || inPosition < 0 || inPosition >= emoteBubbles.Length || emoteBubbles[inPosition] == null) return;
		UISprite bubble = emoteBubbles[inPosition];
		// An unknown emote number keeps the bubble's current sprite but still shows the bubble.
		if (emoteSpriteNames != null && inEmote >= 0 && inEmote < emoteSpriteNames.Length) bubble.spriteName = emoteSpriteNames[inEmote];
		// Each call starts its own timer, so a second emote on the same bubble within
		// emoteShowTime is hidden when the first timer ends.
		StartCoroutine(ShowEmoteFor(bubble.gameObject));
	}

	IEnumerator ShowEmoteFor(GameObject inBubble)
	{
		SetActive(inBubble, true);
		yield return new WaitForSeconds(emoteShowTime);
		SetActive(inBubble, false);
	}

	public void showResultsIndex(int inIndex, int inIsMe, int inRank, bool inHasPoints, string inName, int inVotes, int inPoints)
	{
		if (resultRows == null || inIndex < 0 || inIndex >= resultRows.Length) return;
		ResultRow row = resultRows[inIndex];
		SetActive(row.group, true);
		// Only an inIsMe value of 1 marks the local player's row; any other value hides the
		// highlight.
		SetActive(row.groupIsMe, inIsMe == 1);
		if (row.labelRank != null) row.labelRank.text = inRank.ToString();
		if (row.labelName != null) row.labelName.text = inName;
		if (row.labelVotes != null) row.labelVotes.text = inVotes.ToString();
		// When inHasPoints is false, a dash is shown instead of the points.
		if (row.labelPoints != null) row.labelPoints.text = inHasPoints ? inPoints.ToString() : "-";
	}

	public void hideResultsIndex(int inIndex)
	{
		// Hides the whole row, and its labels keep their text.
		if (resultRows != null && inIndex >= 0 && inIndex < resultRows.Length) SetActive(resultRows[inIndex].group, false);
	}
}
