/*
 * Drives the match-three screens and HUD. Screens are GameObjects switched active, each playing
 * its tween group when shown, and show or hide calls skip unassigned screens. Buttons call back
 * into the game manager taken from MiniGameBase.instance at Start, pausing for the quit
 * confirmation and unpausing on cancel or close. In Night of the Phantoms mode the difficulty
 * screen loops a how-to-play tween with timed tutorial sounds, which stop when the screen hides.
 * Health and gem numbers appear as flash-up labels cloned from templates and placed using the game
 * camera.
 */
using UnityEngine;
using System.Collections;
using Minigames.Match3;

public class Match3UIManager : MonoBehaviour
{
	public UIRoot							uiRoot;
	public Camera							uiCamera;

	[Header("HUD")]
	public GameObject						levelHeader;
	public UILabel							levelText;
	public UILabel							gemText;
	public HealthBar						playerHealthBar;
	public PowerMeterSwitcher				playerPowerMeterSwitcher;
	public UILabel_Flashup					healthLossFlashUp;
	public UILabel_Flashup					healthGainFlashUp;
	public UILabel_Flashup					gemFlashup;

	[Header("Screens")]
	public GameObject						hudScreen;
	/// <summary>
	/// Tween group ids passed to UIUtils.PlayTweenGroup on this object when the matching screen is
	/// shown.
	/// </summary>
	public int								hudScreenTweenGroup = 0;
	public GameObject						difficultySelectScreen;
	public int								difficultySelectScreenTweenGroup = 0;
	public GameObject						resultsScreen;
	public int								resultsScreenTweenGroup = 0;
	public GameObject						customRetryScreen;
	public int								customRetryScreenTweenGroup = 0;
	public GameObject						confirmQuitScreen;
	public int								confirmQuitScreenTweenGroup = 0;

	[Header("How to Play - NotP")]
	public int howToPlayTweenGroup;
	/// <summary>
	/// All three times are measured from the start of each how-to-play pass; HowToPlay waits the
	/// differences between them.
	/// </summary>
	public float howToPlayTweenDuration;
	public float howToPlayTilesSelectedAudioTime;
	public float howToPlayTilesCollectedAudioTime;

	Match3GameManager						_game;
	/// <summary>
	/// Set by the game manager from the camera FOV and read each time the HUD is shown.
	/// </summary>
	public bool showLevelText = true;

    void Start()
    {
        _game = (Match3GameManager)MiniGameBase.instance;
    }

    public void BtnClicked_Close()
    {
		_game.UnPause();
		_game.ExitGame();
    }

	public void BtnClicked_TryClose()
	{
		_game.Pause();
		ShowConfirmQuitScreen();
	}

	public void BtnClicked_TryCloseCancel()
	{
		_game.UnPause();
		HideConfirmQuitScreen();
	}

	/// <summary>
	/// The level number is the text after the last space in the button name and is one-based, so
	/// "Level 3" calls GoToLevel(2). A name with no space or a trailing space only hides the
	/// screen, and unparsable text logs an error.
	/// </summary>
	public void BtnClicked_LevelSelect(string inButtonName)
	{
		HideDifficultyScreen();

		int lastSpace = inButtonName.LastIndexOf(" ");
		if (lastSpace >= 0 && lastSpace + 1 < inButtonName.Length)
		{
			string strLevel = inButtonName.Substring(lastSpace + 1);
			int selectedLevel;
			if (int.TryParse(strLevel, out selectedLevel))
			{
				_game.GoToLevel(selectedLevel - 1);
			}
			else
			{
				Dbg.LogError("Could not go to selected level");
			}
		}
	}

	public void BtnClicked_RandomLevelSelect()
	{
		HideDifficultyScreen();
		_game.GoToRandomLevel();
	}

	public void BtnClicked_Retry()
	{
		HideAllScreens();
		_game.RestartLevel();
	}

	/// <summary>
	/// Leaves the quit confirmation screen as it is.
	/// </summary>
	public void HideAllScreens()
	{
		HideHudScreen();
		HideDifficultyScreen();
		HideResultsScreen();
		HideCustomRetryScreen();
	}

	public void ShowDifficultyScreen()
	{
		if (difficultySelectScreen)
		{
			difficultySelectScreen.SetActive(true);
			UIUtils.PlayTweenGroup(this.gameObject, difficultySelectScreenTweenGroup, true);

			if(_game.nightOfThePhantomsMode	)
			{
				Match3Audio.PlayTutorialPopup();
				// The handle is kept so that HideDifficultyScreen can stop the loop.
				_howToPlayCoroutine = StartCoroutine(HowToPlay());
			}
		}
	}

	public void HideDifficultyScreen()
	{
		if (difficultySelectScreen)
		{
			difficultySelectScreen.SetActive(false);
		}

		// Stops the loop and cuts off any tutorial sound still playing when the screen hides.
		if (_howToPlayCoroutine != null)
		{
			StopCoroutine(_howToPlayCoroutine);
		}

		if (_howToPlaySelectedSFX)
		{
			_howToPlaySelectedSFX.Stop(false);
		}

		if (_howToPlayCollectedSFX)
		{
			_howToPlayCollectedSFX.Stop(false);
		}	
	}

	Coroutine _howToPlayCoroutine;
	RuntimeAudioObject _howToPlaySelectedSFX;
	RuntimeAudioObject _howToPlayCollectedSFX;

	/// <summary>
	/// Repeats while the difficulty screen is active, checked once per pass. With times 1, 2.5 and
	/// 4, it waits 1 second, plays the select sound, waits 1.5, plays the collect sound, then waits
	/// 1.5 more.
	/// </summary>
	IEnumerator HowToPlay()
	{
		while(difficultySelectScreen != null && difficultySelectScreen.activeSelf)
		{
			UIUtils.PlayTweenGroup(gameObject, howToPlayTweenGroup, true);

			yield return new WaitForSeconds(howToPlayTilesSelectedAudioTime);

			_howToPlaySelectedSFX = Match3Audio.PlayTutorialTileSelect();
			
			yield return new WaitForSeconds(howToPlayTilesCollectedAudioTime - howToPlayTilesSelectedAudioTime);

			_howToPlayCollectedSFX = Match3Audio.PlayTutorialTileCollect();

			yield return new WaitForSeconds(howToPlayTweenDuration - howToPlayTilesCollectedAudioTime);
		}
	}

	public void ShowHudScreen()
	{
		if (hudScreen)
		{
			levelHeader.SetActive(showLevelText);
			hudScreen.SetActive(true);
			UIUtils.PlayTweenGroup(this.gameObject, hudScreenTweenGroup, true);
		}
	}

	public void HideHudScreen()
	{
		if (hudScreen)
		{
			hudScreen.SetActive(false);
		}
	}

	public void ShowResultsScreen()
	{
		if (resultsScreen)
		{
			resultsScreen.SetActive(true);
			UIUtils.PlayTweenGroup(this.gameObject, resultsScreenTweenGroup, true);
		}
	}

	public void HideResultsScreen()
	{
		if (resultsScreen)
		{
			resultsScreen.SetActive(false);
		}
	}

	public void ShowCustomRetryScreen()
	{
		if (customRetryScreen)
		{
			customRetryScreen.SetActive(true);
			UIUtils.PlayTweenGroup(this.gameObject, customRetryScreenTweenGroup, true);
			Match3Audio.PlayRetryPopup();
		}
	}

	public void HideCustomRetryScreen()
	{
		if (customRetryScreen)
		{
			customRetryScreen.SetActive(false);
		}
	}

	public void ShowConfirmQuitScreen()
	{
		if (confirmQuitScreen)
		{
			confirmQuitScreen.SetActive(true);
			UIUtils.PlayTweenGroup(this.gameObject, confirmQuitScreenTweenGroup, true);
			Match3Audio.PlayRetryPopup();
		}
	}

	public void HideConfirmQuitScreen()
	{
		if (confirmQuitScreen)
		{
			confirmQuitScreen.SetActive(false);
		}
	}

	public void SetCurrentLevelText(int inLevel)
	{
		if (levelText)
		{
			string strCurrentLevelText = LocalizationChartData.GetString("27082");
			// The level index is zero-based, so the localized format receives the index plus one.
			levelText.text = string.Format(strCurrentLevelText, inLevel + 1);
		}
	}

	public void SetCurrentGemText(int inGemCount)
	{
		if (gemText)
		{
			gemText.text = inGemCount.ToString();
		}
	}

	public void SetPlayerName(string inName)
	{
		if (playerHealthBar)
		{
			playerHealthBar.SetName(inName);
		}
	}

	public void SetPlayerHealth(float inHealth)
	{
		if (playerHealthBar)
		{
			playerHealthBar.SetHealth(inHealth);
		}
	}

	public void SetPlayerPowerUpMeter(int inAmount, int inTotal, bool doPowerUpTween)
	{
		if (playerHealthBar)
		{
			playerHealthBar.SetPowerBar(inAmount, inTotal, doPowerUpTween);
		}
	}

	/// <summary>
	/// A positive amount uses the gain template with a "+" prefix and no delay; zero or below uses
	/// the loss template after 0.85 seconds. The value is rounded, so -37.6 shows "-38", and the
	/// clone is shifted 0.5 along x and destroys itself when done.
	/// </summary>
	public void ShowHealthFlashUp(float inHealth, Vector3 inPosition, bool inDoSfx)
	{
		UILabel_Flashup flashupPrefab = null;
		string strPrefix;
		float flashupDelay = 0.0f;
		
		if (inHealth > 0.0f)
		{
			flashupPrefab = healthGainFlashUp;
			strPrefix = "+";
		}
		else
		{
			// positive delay for damage flash up
			flashupPrefab = healthLossFlashUp;
			strPrefix = string.Empty;
			flashupDelay = 0.85f;
		}
		
		if (flashupPrefab)
		{
			GameObject flashupObj = Instantiate(flashupPrefab.gameObject) as GameObject;
			flashupObj.transform.parent = transform;
			flashupObj.transform.localScale = Vector3.one;
			
			UILabel_Flashup flashup = flashupObj.GetComponent<UILabel_Flashup>();
			
			if (flashup)
			{
				flashup.gameCamera = _game.gameCamera;
				flashup.autoDestruct = true;
				inPosition.x += 0.5f;
				
				string strFlashup = strPrefix + Mathf.RoundToInt(inHealth).ToString();
				
				StartCoroutine(DelayFlashup(flashup, strFlashup, inPosition, flashupDelay, inDoSfx));
			}
		}
	}

	IEnumerator DelayFlashup(UILabel_Flashup inFlashup, string inText, Vector3 inPosition, float inDelay, bool inDoSfx)
	{
		yield return new WaitForSeconds(inDelay);
		// The label can be destroyed during the wait, so it is checked again before showing.
		if (inFlashup)
		{
			inFlashup.ShowFlashup(inText, inPosition);
			
			if (inDoSfx)
			{
				Match3Audio.PlayEnemyHealthFlashup();
			}
		}
	}

	/// <summary>
	/// Gem flash-ups show at once with a "+" prefix, and nothing happens without a template.
	/// </summary>
	public void ShowGemFlashup(float inGems, Vector3 inPosition)
	{
		if (gemFlashup == null)
		{
			return;
		}
		
		GameObject flashupObj = Instantiate(gemFlashup.gameObject) as GameObject;
		flashupObj.transform.parent = transform;
		flashupObj.transform.localScale = Vector3.one;
		UILabel_Flashup flashup = flashupObj.GetComponent<UILabel_Flashup>();
		
		if (flashup)
		{
			flashup.gameCamera = _game.gameCamera;
			string strFlashup = "+" + Mathf.RoundToInt(inGems).ToString();
			flashup.autoDestruct = true;
			flashup.ShowFlashup(strFlashup, inPosition);
		}
	}

	public void SetPowerUpTile(BoardTileType inPowerUpType)
	{
		if (playerPowerMeterSwitcher)
		{
			playerPowerMeterSwitcher.SetPowerMeter(inPowerUpType);
		}
	}
}
