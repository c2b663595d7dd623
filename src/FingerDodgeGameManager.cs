/*
 * Runs one finger-dodge session by keeping the HUD, audio, distance and gem tallies, and moving
 * the run through fade, start menu, play, failure and results. Sibling components register through
 * the public properties, and Update reads the cached player transform each frame to measure
 * distance as the greatest height reached. When a fade ends, FaderFinished uses fadeIn to pick the
 * next step: after InitGame or RestartGame it opens the start menu, and after ResetGame it
 * restarts the run. The static FingerDodgeObstructions.pauseMovement flag, shared with the
 * obstacles, is raised at init, on the early-lift grace and on failure, and is lowered only by
 * StartGame. Gems are paid in chunks during play and the remainder at results, and
 * alreadyGivenGems keeps either payment from repeating the other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FingerDodgeGameManager : MiniGameBase
{

	/// <summary>
	/// When true, lifting the finger during play neither warns nor fails the run.
	/// </summary>
	public bool canCheat = false;

	public FingerDodgeUIController uiController;

	public GameObject touchControls;

	public GameObject gameOverPopUpText;

	public GameObject fingerDownPopUpText;

	public GameObject tutorialText;

	public GameObject tutorialText2;

	public GameObject distanceResultsPopUp;

	public GameObject gemsResultsPopUp;

	public GameObject scoreHUD;

	public GameObject gemHUD;

	public GameObject closeHUD;

	public GameObject uiObject;

	public GameObject failMarker;

	public UILabel distanceResultsLabel;

	public UILabel distanceLabel;

	public UILabel highScoreLabel;

	public UILabel gemCountLabel;

	public UI_Tick tickGems;

	public UI_Tick tickDistanceGems;

	public UI_Tick tickTotalGems;

	/// <summary>
	/// Z offset added to the player's position where Failure places a fail marker.
	/// </summary>
	public float failMarkerZOffset;

	/// <summary>
	/// Each restart destroys the oldest fail marker once the list holds more than this many.
	/// </summary>
	public int failMarkerMax;

	/// <summary>
	/// Zero until the first SetNextDistanceGoal call of a run; while it is zero, that call records
	/// a goal without paying a bonus.
	/// </summary>
	float currentDistanceGoal;

	/// <summary>
	/// Greatest player height this run, rounded up to a whole number; it never decreases during a
	/// run.
	/// </summary>
	float distance;

	/// <summary>
	/// Loaded from saved data at init and raised live during play; SetResultsScreen saves it
	/// truncated to an int.
	/// </summary>
	float distanceRecord;

	/// <summary>
	/// Best distance across restarts; RestartGame does not clear it.
	/// </summary>
	float sessionRecord;

	/// <summary>
	/// Distance gems, set only at failure as floor(distance * gemsAwardedPerMeter).
	/// </summary>
	int earnedGems;

	/// <summary>
	/// Gems that Update has already paid during the run; they are subtracted from the results
	/// payout.
	/// </summary>
	int alreadyGivenGems;

	/// <summary>
	/// Gems picked up or won as goal bonuses this run, kept apart from distance gems.
	/// </summary>
	int gemCount;

	/// <summary>
	/// Tells FaderFinished which step follows a fade: true opens the start menu, false restarts the
	/// run.
	/// </summary>
	bool fadeIn;

	bool gotHighScore;

	bool gotSessionScore;

	bool isMusicPlaying;
	/// <summary>
	/// Grants one grace per run, so the first lift under 2 m pauses play instead of failing it.
	/// </summary>
	bool canWarn = true;

	/// <summary>
	/// InitGame overwrites this from the balance chart, so the inspector default holds only until
	/// then.
	/// </summary>
	public float gemsAwardedPerMeter = 3f;

	List<GameObject> failMarkerList = new List<GameObject>();

	FingerDodgeGoalLine goalLine;

	FingerDodgeGoalLine highScoreLine;

	FingerDodgeGoalLine sessionScoreLine;

	FingerDodgeCameraFollow gameCamera;

	bool gameStart;

	Transform playerTrans;

	FingerDodgePlayer player;

	FingerDodgeLevelScroller levelScroller;

	FingerDodgeObjectSpawner objectSpawner;

	FingerDodgeLevelSpawner terrainSpawner;

	[RootSelector("Background Music", "MusicChartData", false, false)]
	public string bgMusic;

	[RootSelector("UI Results Intro", "AudioChartData", false, false)]
	public string uiResultsIntro;

	[RootSelector("UI Results Outro", "AudioChartData", false, false)]
	public string uiResultsOutro;

	[RootSelector("Touch Start", "AudioChartData", false, false)]
	public string touchStart;

	[RootSelector("Fail Stinger", "AudioChartData", false, false)]
	public string failStinger;

	[RootSelector("Snow Impact", "AudioChartData", false, false)]
	public string snowImpact;

	[RootSelector("Game Over", "AudioChartData", false, false)]
	public string gameOver;

	[RootSelector("Intro Splash", "AudioChartData", false, false)]
	public string introSplash;

	[RootSelector("UI Yes Button", "AudioChartData", false, false)]
	public string uiYesButton;

	[RootSelector("UI No Button", "AudioChartData", false, false)]
	public string uiNoButton;

	
	public float DistanceRecord
	{
		get
		{
			return distanceRecord;
		}
	}

	public float SessionRecord
	{
		get
		{
			return sessionRecord;
		}
	}

	public FingerDodgeGoalLine GoalLine
	{
		get
		{
			return goalLine;
		}
		set
		{
			goalLine = value;
		}
	}

	public FingerDodgeGoalLine HighScoreLine
	{
		get
		{
			return highScoreLine;
		}
		set
		{
			highScoreLine = value;
		}
	}

	public FingerDodgeGoalLine SessionScoreLine
	{
		get
		{
			return sessionScoreLine;
		}
		set
		{
			sessionScoreLine = value;
		}
	}

	public FingerDodgeCameraFollow GameCamera
	{
		set
		{
			gameCamera = value;
		}
	}

	public bool GameStart
	{
		get
		{
			return gameStart;
		}
	}

	public FingerDodgePlayer Player
	{
		get
		{
			return player;
		}
		set
		{
			player = value;
			// The transform is cached as well; Update and Failure read playerTrans, so a player
			// must be assigned before play starts.
			playerTrans = player.transform;
		}
	}

	public FingerDodgeLevelScroller LevelScroller
	{
		get
		{
			return levelScroller;
		}
		set
		{
			levelScroller = value;
		}
	}

	public FingerDodgeObjectSpawner ObjectSpawner
	{
		get
		{
			return objectSpawner;
		}
		set
		{
			objectSpawner = value;
		}
	}

	public FingerDodgeLevelSpawner TerrainSpawner
	{
		get
		{
			return terrainSpawner;
		}
		set
		{
			terrainSpawner = value;
		}
	}

	public override void Awake()
	{
		base.Awake();
		// Touch controls stay hidden until ShowStartMenu turns them on.
		touchControls.SetActive(false);
	}

	public override void MStart()
	{
		base.MStart();
		Dbg.Log("Start: FingerDodge");
		InitGame();
		// Music waits until the level reports it is loaded; the coroutine checks once per frame.
		StartCoroutine(DelayedStart());
	}

	IEnumerator DelayedStart()
	{
		while (!LevelBase.instance.loaded)
		{
			yield return null;
		}
		PlayMusic();
	}

	void InitGame()
	{
		gemHUD.SetActive(false);
		scoreHUD.SetActive(false);
		closeHUD.SetActive(false);
		fadeIn = true;
		uiController.FadeFromBlack(true);
		// Obstacles stay still until StartGame clears this shared flag.
		FingerDodgeObstructions.pauseMovement = true;
		distanceRecord = MiniGameUserData.FingerDodge.GetHighScore();
		highScoreLabel.text = distanceRecord.ToString();

		MiniGameBalanceDef gemsPerMeterDef = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("20354");
		Dbg.Log("FINGERDODGE:  Gem Per Meter from Charts: " + gemsPerMeterDef.Float);
		// Later gem math uses this chart rate.
		gemsAwardedPerMeter = (float)gemsPerMeterDef.Float;
	}

	public void AddGems(int inAmount)
	{
		gemCount += inAmount;
	}

	public void ResetGame()
	{
		gemsResultsPopUp.SetActive(false);
		PlaySound(uiYesButton);
		// Starts the replay path: with fadeIn false, the coming fade ends in RestartGame rather
		// than the start menu.
		fadeIn = false;
		uiController.FadeFromBlack(false);
	}

	public void RestartGame()
	{
		// Returns every per-run value, HUD element and helper (player, camera, spawners, scroller)
		// to its start state, then fades toward the start menu.
		gameStart = false;
		canWarn = true;
		gotHighScore = false;
		gotSessionScore = false;
		currentDistanceGoal = 0f;
		gemHUD.SetActive(false);
		scoreHUD.SetActive(false);
		closeHUD.SetActive(false);
		distance = 0f;
		earnedGems = 0;
		alreadyGivenGems = 0;
		distanceLabel.text = distance.ToString();
		distanceResultsLabel.text = "0";
		gemCount = 0;
		gemCountLabel.text = gemCount.ToString();
		player.ResetPlayer();
		gameCamera.ResetCamera();
		objectSpawner.Reset();
		terrainSpawner.ResetSpawner();
		levelScroller.Reset();
		touchControls.SetActive(false);
		distanceResultsPopUp.SetActive(false);
		gameOverPopUpText.SetActive(false);
		fingerDownPopUpText.SetActive(false);
		scoreHUD.SetActive(false);
		tutorialText.SetActive(false);
		tutorialText2.SetActive(false);
		fadeIn = true;
		uiController.FadeFromBlack(true);
		// Only the oldest marker is removed, once per restart; with one marker added per failure,
		// the count is at most failMarkerMax after each restart.
		if (failMarkerList.Count > failMarkerMax)
		{
			Destroy(failMarkerList[0]);
			failMarkerList.RemoveAt(0);
		}
		player.CollidingObjectName = "None";
		// PlayMusic does nothing while music is flagged as playing, so the track restarts only
		// after Failure stopped it.
		PlayMusic();
	}

	public void ScreenPressed(bool isPressed)
	{
		// Any press or release while the run is not going starts it, including the press that
		// follows the early-lift grace.
		if (!gameStart)
		{
			StartGame();
			// Once the grace has been used, the finger-down warning from that lift is hidden again
			// as play resumes.
			if (!canWarn)
				fingerDownPopUpText.SetActive(false);
		}
		else if (!canCheat && !isPressed)
		{
			fingerDownPopUpText.SetActive(true);
			// Example: a first lift at 1 m pauses the obstacles and clears gameStart, so the next
			// press resumes play; a lift at 2 m or later, or a second lift, fails the run.
			if (canWarn && distance < 2f)
			{
				canWarn = false;
				gameStart = false;
				FingerDodgeObstructions.pauseMovement = true;
			}
			else
				Failure();
		}
	}

	/// <summary>
	/// Shows the second hint for 2.5 seconds after each StartGame.
	/// </summary>
	IEnumerator PlayTutorial()
	{
		tutorialText2.SetActive(true);
		yield return new WaitForSeconds(2.5f);
		tutorialText2.SetActive(false);
	}

	public void ResultsContinuePressed()
	{
		PlaySound(uiResultsOutro);
	}

	public void FaderFinished()
	{
		Dbg.Log("Fader Finished: " + fadeIn);
		// InitGame and RestartGame set fadeIn before fading and ResetGame clears it; this branch
		// turns that flag into the next step.
		if (fadeIn)
		{
			fadeIn = false;
			ShowStartMenu();
		}
		else
			RestartGame();
	}

	public void ShowStartMenu()
	{
		tutorialText.SetActive(true);
		closeHUD.SetActive(true);
		PlaySound(introSplash);
		touchControls.SetActive(true);
	}

	public override void StartGame()
	{
		base.StartGame();
		PlaySound(touchStart);
		gameStart = true;
		StartCoroutine(player.TurnOnTrail());
		gemHUD.SetActive(true);
		scoreHUD.SetActive(true);
		closeHUD.SetActive(false);
		tutorialText.SetActive(false);
		StartCoroutine(PlayTutorial());
		// Lowering the shared flag lets obstacles move; Failure and the grace path raise it again.
		FingerDodgeObstructions.pauseMovement = false;
	}

	public override void Success()
	{
		base.Success();
	}

	public override void Failure()
	{
		base.Failure();
		StopMusic();
		PlaySound(failStinger);
		// Example: a run ending at distance 12 with 3 gems per metre earns 36 distance gems.
		earnedGems = (int)Mathf.Floor(distance * gemsAwardedPerMeter);
		if (failMarker != null)
		{
			// The marker is parented beside this manager, so it outlives RestartGame until it is
			// pruned.
			Vector3 failMarkerPos = new Vector3(playerTrans.position.x, playerTrans.position.y, playerTrans.position.z + failMarkerZOffset);
			GameObject spawnedFailMarker = Instantiate(failMarker, failMarkerPos, Quaternion.identity) as GameObject;
			spawnedFailMarker.transform.parent = transform.parent;
			failMarkerList.Add(spawnedFailMarker);
			PlaySound(snowImpact);
		}
		gameStart = false;
		touchControls.SetActive(false);
		FingerDodgeObstructions.pauseMovement = true;
		tutorialText.SetActive(false);
		tutorialText2.SetActive(false);
		gameOverPopUpText.SetActive(true);
		PlaySound(gameOver);
	}

	public void GameOverTextFinished()
	{
		fingerDownPopUpText.SetActive(false);
		gameOverPopUpText.SetActive(false);
		// The tweener is re-enabled and rewound so that the pop-up animates from the start at the
		// next failure.
		gameOverPopUpText.GetComponent<UITweener>().enabled = true;
		gameOverPopUpText.GetComponent<UITweener>().ResetToBeginning();
		StartCoroutine(ShowFinishScreen());
	}

	IEnumerator ShowFinishScreen()
	{
		yield return new WaitForSeconds(0.25f);
		gemHUD.SetActive(false);
		scoreHUD.SetActive(false);
		PlaySound(uiResultsIntro);
		
		// The 0.25 s wait lets the game-over text clear before the HUD hides and the results
		// pop-up opens.
		MiniGamePopupUIManager.PopupResultSingleLevelFunFact();
	}

	//set the result screen
	public void SetResultsScreen()
	{
		// The cast does not lose anything in practice, because Update rounds distances up to whole
		// numbers.
		MiniGameUserData.FingerDodge.SetHighScore((int)distanceRecord);
		
		int totalGems = earnedGems + gemCount;
		int roundedAmount = (int)Mathf.Ceil(distance);


		// Awards only what Update has not yet paid, never below zero. Example: 100 m at 3 per
		// metre gives 300, and 20 pickups make 320; if Update paid 252 at 84 m, 68 is awarded
		// here.
		int gemsAwarded =	Mathf.Max(totalGems - alreadyGivenGems,0);
		
		GiveGems(gemsAwarded);
		
		MiniGamePopupUIManager.PopupResultSingleRound(totalGems,roundedAmount, gotHighScore);
	}
	public void ExitButton()
	{

		// Hides the close button, hint and touch controls while the quit prompt is open.
		closeHUD.SetActive(false);
		tutorialText.SetActive(false);
		touchControls.SetActive(false);
		
		var message =LocalizationChartData.GetString("27059");
		var okBtnText = LocalizationChartData.GetString("2550");
		var cancelBtnText = LocalizationChartData.GetString("2551");
		
		// An empty localized message falls back to a built-in English prompt.
		if (string.IsNullOrEmpty(message))
		{
			message = "Are you sure you want to quit?";
		}

		MiniGamePopupUIManager.PopupAlertChoice(message,okBtnText,cancelBtnText);
	}

	private IEnumerator DisplayExitText()
	{
		yield return new WaitForSeconds(0.25f);
	}

	public override void ExitGame()
	{
		PlaySound(uiNoButton);
		player.CleanupPlayer();
		// The 0.25 s delay in FinalExit lets the button sound play before the player and UI are
		// hidden and the base exit runs.
		StartCoroutine(FinalExit());
	}

	IEnumerator FinalExit()
	{
		yield return new WaitForSeconds(0.25f);
		player.gameObject.SetActive(false);
		uiObject.SetActive(false);
		base.ExitGame();
	}

	public void PlayMusic()
	{
		if (AudioManager.instance != null)
		{
			// The flag stops repeat calls from DelayedStart or RestartGame from starting the track
			// twice; StopMusic clears it.
			if (!isMusicPlaying)
			{
				isMusicPlaying = true;
				AudioManager.instance.PlayMusic(bgMusic);
			}
		}
	}

	public void StopMusic()
	{
		if (AudioManager.instance != null)
		{
			AudioManager.instance.KillAllActiveMusicObjects(true);
		}
		// Cleared even without an AudioManager, so a later PlayMusic tries again.
		isMusicPlaying = false;
	}

	public void PlaySound(string inDefine, Vector3 inPosition = default(Vector3),
							Transform inParent = null)
	{
		if (AudioManager.instance != null)
		{
			// Empty sound IDs are skipped with a warning.
			if (!string.IsNullOrEmpty(inDefine))
			{
				AudioManager.instance.PlaySound(inDefine, inPosition, inParent);
			}
			else
				Dbg.LogWarning("FingerDodge: SFX is null: " + inDefine);
		}
		else
			Dbg.LogWarning("FingerDodge: AudioManager.instance is null");
	}

	public void SetNextDistanceGoal(float inDistance)
	{
		// The first call after a start or restart only records the goal. Each later call completes
		// the current goal line and adds the current level's bonus gems.
		if (currentDistanceGoal != 0f)
		{
			goalLine.GoalComplete();
			// The bonus is read by the spawner's current level index, so that index must fall
			// within spawnList.
			int gemBonus = objectSpawner.spawnList[objectSpawner.CurrentLevel].bonusGems;
			goalLine.SetText("+" + gemBonus.ToString() + " " + LocalizationChartData.GetString("17742"));
			gemCount += gemBonus;
		}
		currentDistanceGoal = inDistance;
	}

	public override void Update()
	{
		base.Update();
		if (gameStart)
		{
			gemCountLabel.text = gemCount.ToString();
			// Tracks the highest y reached, rounded up: if the best is 4 and the player reaches y
			// 4.2, distance becomes 5.
			if (playerTrans.position.y > distance)
			{
				distance = Mathf.Ceil(playerTrans.position.y);
			}
			distanceLabel.text = distance.ToString();
			if (distance > distanceRecord)
			{
				// Each line completes once per run, and only while it sits above y 0.
				if (!gotHighScore && highScoreLine.transform.position.y > 0f)
				{
					gotHighScore = true;
					highScoreLine.GoalComplete();
				}
				distanceRecord = distance;
				highScoreLabel.text = distanceRecord.ToString();
			}
			if (distance > sessionRecord)
			{
				if (!gotSessionScore && sessionScoreLine.transform.position.y > 0f)
				{
					gotSessionScore = true;
					sessionScoreLine.GoalComplete();
				}
				sessionRecord = distance;
			}

			// Distance gems plus pickups, minus what is already paid, are paid in one chunk once
			// they reach 250. Example: at 3 per metre with no pickups, 84 m gives 252, which is
			// paid, and the pending total starts again from zero.
			int potentialCount = Mathf.FloorToInt(distance * gemsAwardedPerMeter);
			int overallPlayerCount = (potentialCount + gemCount) - alreadyGivenGems;
			if (overallPlayerCount >= 250)
			{
				GiveGems(overallPlayerCount);
				alreadyGivenGems += overallPlayerCount;
			}
		}
	}

	/// <summary>
	/// Calls GiveGems with the run total, then reveals the three tickers 0.5 s apart, resetting
	/// each one before enabling it.
	/// </summary>
	IEnumerator PlayResultTickers()
	{
		tickGems.enabled = false;
		tickDistanceGems.enabled = false;
		tickTotalGems.enabled = false;

		int totalGems = earnedGems + gemCount;

		GiveGems(totalGems);

		tickGems.m_max = gemCount;
		tickDistanceGems.m_max = earnedGems;
		tickTotalGems.m_max = totalGems;

		float timeDelay = 0.5f;
		
		yield return new WaitForSeconds(timeDelay);
		tickGems.GetComponent<UI_Tick>().Reset();
		tickGems.enabled = true;

		yield return new WaitForSeconds(timeDelay);
		tickDistanceGems.GetComponent<UI_Tick>().Reset();
		tickDistanceGems.enabled = true;

		yield return new WaitForSeconds(timeDelay);
		tickTotalGems.GetComponent<UI_Tick>().Reset();
		tickTotalGems.enabled = true;
	}

	/// <summary>
	/// Sets the three ticker labels back to 00 and their targets to zero.
	/// </summary>
	void ResetResults()
	{
		UILabel tickLabel = tickGems.GetComponent<UILabel>();
		UILabel tickDistanceLabel = tickDistanceGems.GetComponent<UILabel>();
		UILabel tickTotalLabel = tickTotalGems.GetComponent<UILabel>();
		tickLabel.text = "00";
		tickDistanceLabel.text = "00";
		tickTotalLabel.text = "00";
		tickGems.m_max = 0;
		tickDistanceGems.m_max = 0f;
		tickTotalGems.m_max = 0f;
	}

}
