/*
 * Routes the Overflow mini-game's difficulty, results and close buttons into the game manager
 * cached in Start, and toggles the matching UI objects. All four difficulty buttons go through
 * ChangeDifficulty. It plays a sound, passes the choice to the game and then hides the difficulty
 * screen to reveal the gem and in-game panels. Results buttons either build the next level,
 * restart the current one, or fall through to the close path, which clears resultsFX, unpauses and
 * exits. Handlers that reach _game rely on Start having run first.
 */
using UnityEngine;

public class OverflowUIManager : MonoBehaviour
{
	public GameObject difficultyScreen;
	public UILabel_Flashup bonusFlashup;
	public GameObject blackScreen;
	public UIButton waterStartButton;
	public GameObject generatingLevelUI;
	public GameObject resultsFX;
	public GameObject closeButton;

	public GameObject obj_GemUI;
	public GameObject obj_IngameUI;
	public GameObject obj_TopRightUI;

	private OverflowGameManager _game;

	//==================================================================================================================
	//==================================================================================================================
	private void Start()
	{
		// The cast assumes the active mini-game is an OverflowGameManager; any other type throws
		// InvalidCastException here and leaves _game unset.
		_game = (OverflowGameManager)MiniGameBase.instance;
	}

	public void BtnClicked_TryClose()
	{
		// With the difficulty screen showing, closing goes straight to BtnClicked_Close with no
		// pause or popup; otherwise the game is paused and a choice popup opens.
		if (difficultyScreen.activeSelf)
		{
			BtnClicked_Close();
			return;
		}

		// I'm pausing here so we don't worry about the player exiting through the popup while in the middle of a round.

		_game.Pause();
		MiniGamePopupUIManager.PopupAlertChoiceX(null, null, null);
	}

	public void BtnClicked_Close()
	{
		// The results effects are cleared first so they do not stay visible when exiting from the
		// results screen through BtnClicked_NoRetry.
		SharedUtils.SetActiveUI(resultsFX, false);
		// UnPause balances the Pause taken in BtnClicked_TryClose, so exiting through the confirm
		// path does not leave the game paused.
		_game.UnPause();
		_game.ExitGame();
	}
	//==================================================================================================================
	// Call from Button on Difficulty Screen
	public void BtnClicked_DifficultyEasy()
	{
		ChangeDifficulty(OverflowGameManager.Difficulty.Easy);
	}
	//==================================================================================================================
	// Call from Button on Difficulty Screen
	public void BtnClicked_DifficultyMedium()
	{
		ChangeDifficulty(OverflowGameManager.Difficulty.Medium);
	}
	//==================================================================================================================
	// Call from Button on Difficulty Screen
	public void BtnClicked_DifficultyHard()
	{
		ChangeDifficulty(OverflowGameManager.Difficulty.Hard);
	}
	//==================================================================================================================
	// Call from Button on Difficulty Screen
	public void BtnClicked_DifficultyExpert()
	{
		ChangeDifficulty(OverflowGameManager.Difficulty.Expert);
	}
	//==================================================================================================================
	//==================================================================================================================
	// Call from Button on Results Screen
	public void BtnClicked_NextLevel()
	{
		SingletonManagerBase<AudioManager>.instance.PlaySound("18072");

		// Builds the following level, then turns off resultsFX; HideRoundResults touches only that
		// object, not the popup.
		_game.CreateNextLevel();
		HideRoundResults();
	}
	//==================================================================================================================
	public void BtnClicked_YesRetry()
	{
		SingletonManagerBase<AudioManager>.instance.PlaySound("17929");

		// Same order as BtnClicked_NextLevel, but the current level is replayed instead of
		// advancing.
		_game.RestartLevel();
		HideRoundResults();
	}
	//==================================================================================================================
	public void BtnClicked_NoRetry()
	{
		SingletonManagerBase<AudioManager>.instance.PlaySound("17930");

		// Declining a retry exits the mini-game through the same path as the close button.
		BtnClicked_Close();
	}
	//==================================================================================================================
	//==================================================================================================================
	private void ChangeDifficulty(OverflowGameManager.Difficulty inDifficulty)
	{
		SingletonManagerBase<AudioManager>.instance.PlaySound("18073");

		// The difficulty reaches the game before the screen hides, so the gem and in-game panels
		// shown by HideDifficultiesScreen appear with the new setting already applied.
		_game.SetDifficultyLevel(inDifficulty);
		HideDifficultiesScreen();
	}
	//==================================================================================================================
	//==================================================================================================================
	public void ShowRoundResults(bool inSuccess)
	{
		// Each branch plays its own sound; success reports the level and the gems earned this
		// level, while failure opens a choice popup with all arguments null.
		if (inSuccess)
		{
			SingletonManagerBase<AudioManager>.instance.PlaySound("18070");

			// The localized text is used as a format string with currentLevel as {0}, so a
			// template holding {0} with currentLevel 5 shows 5 in that spot.
			string nextLevelStr = LocalizationChartData.GetString("27081");
			string levelReport = string.Format(nextLevelStr, _game.currentLevel);
			string gemsReport = LocalizationChartData.GetString("17649");
			MiniGamePopupUIManager.PopupResultSimplePVP(_game.levelGemsEarned, levelReport, gemsReport);
		}
		else
		{
			SingletonManagerBase<AudioManager>.instance.PlaySound("18071");

			MiniGamePopupUIManager.PopupAlertChoice(null, null, null);
		}
	}
	//==================================================================================================================
	public void HideRoundResults()
	{
		SharedUtils.SetActiveUI(resultsFX, false);
	}
	//==================================================================================================================
	// Flashup Numbers
	public void ShowBonusGemFlashup(int inGemCount, Vector3 inWorldPos)
	{
		// Unity's bool test on the component skips the flashup when none is assigned; the count
		// gets a plus prefix, so 3 shows as "+3".
		if (bonusFlashup)
			bonusFlashup.ShowFlashup("+" + inGemCount, inWorldPos);
	}	
	//==================================================================================================================
	//==================================================================================================================
	public void ShowDifficultiesScreen()
	{
		// The black screen is hidden along with the gem and in-game panels, so the difficulty
		// choices stand alone; obj_TopRightUI is left as it was.
		blackScreen.SetActive(false);
		difficultyScreen.SetActive(true);

		obj_GemUI.SetActive(false);
		obj_IngameUI.SetActive(false);
	}
	//==================================================================================================================
	public void HideDifficultiesScreen()
	{
		// Mirrors ShowDifficultiesScreen except that blackScreen stays off.
		difficultyScreen.SetActive(false);

		obj_GemUI.SetActive(true);
		obj_IngameUI.SetActive(true);
	}
	//==================================================================================================================
	//==================================================================================================================
	public void ShowGeneratingLevelUI()
	{
		generatingLevelUI.SetActive(true);
	}
	//==================================================================================================================
	public void HideGeneratingLevelUI()
	{
		generatingLevelUI.SetActive(false);
	}
	//==================================================================================================================
	//==================================================================================================================
	public void ShowCloseButton()
	{
		// closeButton may be left unassigned, so both show and hide check it first, unlike the
		// other object fields here.
		if (closeButton)
			closeButton.SetActive(true);
	}
	//==================================================================================================================
	public void HideCloseButton()
	{
		if (closeButton)
			closeButton.SetActive(false);
	}
	//==================================================================================================================
}
