/*
 * Runs one round of a launch-for-distance mini-game. It holds the tuning values that the player,
 * launcher and spawner read, and it updates the distance, record and gem HUD each frame. A round
 * starts at InitGame's fade-in and passes through FaderFinished and ReadyTextFinished, whose
 * coroutines attach the player and start the launcher. The first press then launches and calls
 * StartGame. Failure shows the finish screen. ResetGame fades out, after which FaderFinished calls
 * RestartGame, which resets every collaborator and fades back in. The shared fadeIn flag tells
 * FaderFinished which fade has just ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LongShotGameManager : MiniGameBase {
    /// <summary>
    /// Target of the fade, score-stage and bonus-gem calls made here.
    /// </summary>
    public LongShotUIController uiController;

    [Header("Scoring")]

    // Score for Stage 1
    public float scoreStageOne;
    // Score for Stage 2
    public float scoreStageTwo;
    // Score for Stage 3
    public float scoreStageThree;
    // Score for Stages 4+
    public float scoreStageFour;
    /// <summary>
    /// Distance at which the top score stage next repeats. InitGame sets it to scoreStageThree plus
    /// scoreStageFour, and SetScore moves it to the current distance plus scoreStageFour each time
    /// it is reached.
    /// </summary>
    private float scoreStageNext;

    public float jumpBonusHoldTime;
    public int jumpBonusCount;

    [HideInInspector]
    public LongShotPlayer player;
    [Header("Player")]

    [Tooltip("Player Max Velocity X")]
    public float playerMaxVelocityX;
    [Tooltip("Player Max Velocity Y")]
    public float playerMaxVelocityY;
    [Tooltip("Player Max Rotation")]
    public float playerMaxRotation;
    [Tooltip("Player Bonus Max Velocity X")]
    public float bonusMaxVelocityX;
    [Tooltip("Player Bonus Max Velocity Y")]
    public float bonusMaxVelocityY;
    public float crashDecelerateX;
    public float crashDecelerateY;
    [Tooltip("Bounce power X on press")]
    public float jumpPowerX;
    [Tooltip("Bounce power Y on press")]
    public float jumpPowerY;

    [HideInInspector]
    public LongShotLauncher launcher;
    [Header("Launcher")]
    [Tooltip("The constant speed at which the launcher rotates")]
    public float launcherBaseRotateSpeed;
    [Tooltip("The max speed at which the launcher rotates")]
    public float launcherMaxRotateSpeed;
    [Tooltip("The Speed at which the Launcher Reels forward and backwards")]
    public float launcherReelSpeed;
    [Tooltip("Base Launch Power")]
    public float launcherLaunchPowerBase;
    [Tooltip("Max Launch Power")]
    public float launcherLaunchPowerMax;

    [HideInInspector]
    public LongShotTerrainSpawner terrainSpawner;
    [Header("Terrain Spawner")]

    public bool boosterFirst;

    [Tooltip("The Number of Ground Tiles to spawn in each Theme")]
    public int terrainGroundTileCount;
    [Tooltip("The number of Theme Sets before changing to the next Level")]
    public int levelOneThreshold;
    public int levelTwoThreshold;
    public int levelThreeThreshold;
    [Tooltip("The number of Bonus Sets before changing to the next Level")]
    public int bonusOneThreshold;
    public int bonusTwoThreshold;
    public int bonusThreeThreshold;

    // Ground Level = Height of Jump Trigger.
    public float groundLevel;
    public float edgeColliderYPos;
    public GroundType currentGroundType;

    [Tooltip("How many objects to spawn in each Theme")]
    public int numSpawnObstacles;
    public int numSpawnBoosters;
    public LongShotObjectType[] spawnObjects;

    public GameObject[] gemPatternObjects;

    // UI Vars
    [Space(10)]
    public bool gameActive;
    public bool gameStart;
    public bool isBonusStage;
    /// <summary>
    /// While set and not paused, MUpdate holds Time.timeScale at 0.25 every frame; clearing it
    /// returns the scale to 1 on the next update.
    /// </summary>
    public bool enableSlomo;
    public bool gamePaused;

    /// <summary>
    /// False until the first press of a round. It splits ScreenPressed between launching and
    /// jumping and gates distance tracking in MUpdate; RestartGame clears it.
    /// </summary>
    private bool _hasLaunched;

    public Transform gameParent;
    public Transform playerTrans;
    public LongShotCameraFollow gameCamera;
    public GameObject touchControls;
    public LongShotParallax bgParallax;

    public GameObject readyPopUpText;
    public GameObject bonusPopUpText;
    public GameObject distanceResultsPopUp;
    public UILabel distanceResultsLabel;

    public GameObject gemsResultsPopUp;
    public UILabel gemsResultsLabel;
    public UI_Tick tickGems;             // Earned gems from Distance.
    public UI_Tick tickBonusGems;        // Earned gems from Bonus.
    public UI_Tick tickTotalGems;        // Total gems for the game round.
    public TweenColor tweenBonusLabel;

    public float distance;
    public float distanceRecord;
    /// <summary>
    /// InitGame overwrites this with the balance chart value, so the default of 1 only holds until
    /// then.
    /// </summary>
    public float distanceMod = 1;   // Modifier to change how much gems are rewarded from the distance traveled.
    public int earnedGems;
    public int gemCount;

    public UILabel distanceLabel;
    public UILabel recordLabel;
    public UILabel gemCountLabel;
    public GameObject closeButton;
    public GameObject recordHUD;
    public GameObject gemHUD;
    public GameObject scoreHUD;

    /// <summary>
    /// Depth given to the camera above the fact window when the finish screen appears.
    /// </summary>
    private float cameraDepth = 1;

    /// <summary>
    /// Holds at most one looping sound: PlayLoopingSound does nothing while it is set, and
    /// StopLoopingSound stops and clears it.
    /// </summary>
    public RuntimeAudioObject currentLoopingSound;
    public GameObject wellSet;
    public GameObject uiObject;


    //Audio
    [RootSelectorAttribute("Background Music", "MusicChartData", false, false)]
    public string bgMusic;
    [RootSelectorAttribute("Intro Music", "AudioChartData", false, false)]
    public string introMusic;
    [RootSelectorAttribute("Ready SFX", "AudioChartData", false, false)]
    public string readySFX;

    public bool fadeIn;
    public bool isMusicPlaying;
    /// <summary>
    /// Raised in MUpdate when distance passes the stored record and passed to the round results
    /// popup; RestartGame clears it.
    /// </summary>
    public bool gotHighScore;

    // Use this for zinitializations
    public override void MStart()
    {
        base.MStart();
        // The parent is taken from the hierarchy at start, replacing any assigned value, before
        // InitGame runs.
        gameParent = transform.parent;
        InitGame();
    }

    // Called at the Beginning the Game
    private void InitGame()
    {
        // Example: with scoreStageThree 300 and scoreStageFour 200, the first repeat of stage
        // three is due at distance 500.
        scoreStageNext = scoreStageThree + scoreStageFour;

        gameActive = true;
        SharedUtils.SetActiveUI(readyPopUpText, false);
        SharedUtils.SetActive(touchControls, false);
        SharedUtils.SetActiveUI(closeButton, false);
        SharedUtils.SetActiveUI(recordHUD, false);
        SharedUtils.SetActiveUI(gemHUD, false);
        SharedUtils.SetActiveUI(scoreHUD, false);
        SharedUtils.SetActiveUI(gemsResultsPopUp, false);

        // fadeIn true tells FaderFinished that this fade ends by showing the ready text rather
        // than restarting.
        fadeIn = true;
        uiController.FadeFromBlack(true);

        // The saved high score seeds the record shown on the HUD and compared against in MUpdate.
        distanceRecord = MiniGameUserData.LongShot.GetHighScore();

        // The float on this chart def becomes the gems awarded per unit of distance; the log calls
        // it gems per meter.
        MiniGameBalanceDef BalanceDef = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("20353", true);

        Dbg.Log("LONGSHOT:  Gem Per Meter from Charts: " + BalanceDef.Float);
        distanceMod = BalanceDef.Float;
    }

    // Returns the first spawn object that matches the given name
    public LongShotObjectType FindSpawnTypeByName(string inName) {
        // Linear scan in array order, so with duplicate names the earliest entry wins; null when
        // nothing matches. Ground sets use the result directly, so every name they ask for must be
        // present here.
        foreach (LongShotObjectType obj in spawnObjects) {
            if (obj.name == inName) {
                return obj;
            }
        }
        return null;
    }

    public void PauseGame() {
        // A scale of 0 freezes physics and scaled waits, including the launcher start coroutines.
        // gamePaused must be set with it, because MUpdate rewrites the scale whenever gamePaused
        // is false.
        Time.timeScale = 0;
        gamePaused = true;

        player.PausePlayer(true);

        SharedUtils.SetActive(touchControls, false);
        SharedUtils.SetActiveUI(closeButton, false);

        MiniGamePopupUIManager.PopupAlertChoiceX(null, null, null);
    }

    public void UnpauseGame() {
        // Restores full speed; if slo-mo is enabled, MUpdate brings the scale back to 0.25 on its
        // next run.
        Time.timeScale = 1;
        gamePaused = false;
        player.PausePlayer(false);

        SharedUtils.SetActive(touchControls, true);
        SharedUtils.SetActiveUI(closeButton, true);
    }

    // Set Bonus Stage to posive or negative
    public void SetBonusStage(bool inSet) {
        // Entering the bonus stage raises the player's velocity caps to the bonus values and shows
        // the bonus text, which BonusTextFinished later hides; leaving it restores the normal
        // caps.
        if (inSet) {
            player.SetMaxVelocity(bonusMaxVelocityX, bonusMaxVelocityY);
            SharedUtils.SetActiveUI(bonusPopUpText, true);
            isBonusStage = true;
        }
        else {
            isBonusStage = false;
            player.SetMaxVelocity(playerMaxVelocityX, playerMaxVelocityY);
        }
    }



    // Add Gems to the Gem Count
    public void AddGems(int inAmount) {
        // Collected gems are added to distance gems in ShowResults and shown on the HUD by every
        // MUpdate.
        gemCount += inAmount;
    }



    /*
*
*			GAME CONTROL
*
* ****************************/

    public void ResetGame()
    {
        StopMusic();
        StopLoopingSound();

        // fadeIn false makes FaderFinished call RestartGame once this fade-out ends.
        fadeIn = false;
        uiController.FadeFromBlack(false);
    }



    // Restart the Game
    public void RestartGame()
    {
        // A restart may follow a pause that left the scale at 0, so full speed is forced here.
        Time.timeScale = 1f;
        gamePaused = false;
        // Clearing this makes the next press launch again instead of jumping.
        _hasLaunched = false;

        gameStart = false;
        isMusicPlaying = false;
        gotHighScore = false;

        SharedUtils.SetActive(touchControls, false);
        SharedUtils.SetActiveUI(distanceResultsPopUp, false);

        distance = 0;
        distanceLabel.text = SharedUtils.FormatNumber(distance);
        distanceResultsLabel.text = "0";

        isBonusStage = false;

        gemCount = 0;
        gemCountLabel.text = SharedUtils.FormatNumber(gemCount);

        // Launcher, player, UI, parallax, spawner and camera are all reset before the fade-in, so
        // the next ready sequence starts from their initial state.
        launcher.ResetLauncher();
        player.ResetPlayer();

        uiController.Reset();
        bgParallax.Reset();
        terrainSpawner.ResetSpawner();
        gameCamera.ResetCamera();
        SharedUtils.SetActiveUI(gemsResultsPopUp, false);

        SharedUtils.SetActiveUI(bonusPopUpText, false);
        SharedUtils.SetActiveUI(closeButton, false);
        SharedUtils.SetActiveUI(recordHUD, false);
        SharedUtils.SetActiveUI(gemHUD, false);
        SharedUtils.SetActiveUI(scoreHUD, false);

        SharedUtils.SetActiveUI(readyPopUpText, false);

        // Same fade-in as InitGame, so FaderFinished leads back into the ready sequence.
        fadeIn = true;
        uiController.FadeFromBlack(true);

        // Clears the result tickers left from the previous round.
        ResetResults();
    }

    public void ScreenPressed(bool isPressed) {

        // After launch, one press can do both: pass the press state to the jump when canJump is
        // set, and apply a fixed jumpPower impulse when canCheat is set.
        if (_hasLaunched) {
            if (player.canJump) {
                player.SetJump(isPressed);
            }

            if (player.canCheat) {
                player.LaunchWithPower(jumpPowerX, jumpPowerY);
            }

        }
        else {
            // The flag is set first so later presses in this round take the jump path; StartGame
            // turns on the HUD and music.
            _hasLaunched = true;
            launcher.Launch();
            player.isJumping = true;
            StartGame();
        }

    }

    // Retrieve gems earned from distance.
    public int GetEarnedGems(float inDistance) {

        // Gems from distance round up: distance 123 with distanceMod 0.05 gives 6.15, ceiled to 7;
        // distance 0 gives 0.
        float remainderGems = Mathf.Ceil(inDistance * distanceMod);
        int convertToInt = (int)remainderGems;

        return convertToInt;
    }

    public void ResultsContinuePressed() {

    }



    // Fader has Finished Animation.
    public void FaderFinished()
    {
        // fadeIn true means a fade-in just ended, so intro music, the ready text and its sound
        // start; false means a fade-out ended, so the round is rebuilt through RestartGame.
        if (fadeIn) {
            PlaySound(introMusic);
            SharedUtils.SetActiveUI(readyPopUpText, true);
            PlaySound(readySFX);
        }
        else {
            RestartGame();
        }

    }

    // "Ready" Text has Finished Animating.
    public void ReadyTextFinished()
    {
        fadeIn = false;
        SharedUtils.SetActiveUI(readyPopUpText, false);

        // The ready tween is re-enabled and rewound so the next round can replay it from the
        // start.
        UITweener tween = readyPopUpText.GetComponent<UITweener>();
        if (tween == null) {
            Dbg.LogError("@ALEX SMITH: TWEENER IS NULL!");
        }
        else {
            tween.enabled = true;
            tween.ResetToBeginning();
        }

        if (player == null) {
            Dbg.LogError("@ALEX SMITH: PLAYER IS NULL!");
        }
        else {
            // The start pose is set before the delayed attach to the launcher.
            player.SetPlayerStart();
        }

        // Chains two scaled waits of 2 and 1.5 seconds before the launcher starts, so pause stalls
        // them and slo-mo stretches them.
        StartCoroutine(StartAnimationFinished());
    }

    IEnumerator StartAnimationFinished()
    {
        yield return new WaitForSeconds(2f);     // Should not really wait.
        // The player is attached and switched to ball form before the launcher starts.
        launcher.AttachPlayer();
        player.SetArmadilloBall();
        StartCoroutine(StartLauncher());

    }

    IEnumerator StartLauncher()
    {
        yield return new WaitForSeconds(1.5f);      // Should not really wait.
        launcher.StartLauncher();
        // Touch controls come on only once the launcher runs, so the launching press cannot arrive
        // earlier.
        SharedUtils.SetActive(touchControls, true);
    }

    // Bonus Mode "Bonus" Text has Finished.
    public void BonusTextFinished()
    {
        SharedUtils.SetActiveUI(bonusPopUpText, false);

        // Rewound so the next SetBonusStage(true) replays the bonus tween from the start.
        UITweener tween = bonusPopUpText.GetComponent<UITweener>();
        tween.enabled = true;
        tween.ResetToBeginning();
    }

    /*
         *
         *          GAME STATE FUNCTIONS
         *
         *
         * ****************************************/

    public override void StartGame()
    {
        base.StartGame();

        // Marks the round as in play until Failure clears it.
        gameStart = true;
        ToggleHUD(true);

        PlayMusic();

    }

    // Toggle HUD elements On / Off
    public void ToggleHUD(bool inMode) {
        // The close button and the three HUD panels switch together.
        SharedUtils.SetActiveUI(closeButton, inMode);
        SharedUtils.SetActiveUI(recordHUD, inMode);
        SharedUtils.SetActiveUI(gemHUD, inMode);
        SharedUtils.SetActiveUI(scoreHUD, inMode);
    }

    public override void Success()
    {
        base.Success();

    }

    public override void Failure()
    {
        // This only schedules the finish screen, and the rest of Failure runs at once. earnedGems
        // is therefore computed from the final distance before the popup appears 0.25 seconds
        // later.
        CallbackHandler();
        gameStart = false;

        SharedUtils.SetActive(touchControls, false);

        player.SetArmadilloEnd();

        earnedGems = GetEarnedGems(distance);

        StopMusic();
    }


    // Shows the Finish Screen
    void CallbackHandler()
    {
        StartCoroutine(ShowFinishScreen());
    }

    IEnumerator ShowFinishScreen()
    {
        // Scaled wait: with slo-mo at 0.25 it lasts one real second.
        yield return new WaitForSeconds(0.25f);
        if (UI_Window_Facts.instance != null)
        {
            // When the fact window exists, the camera two levels above it gets cameraDepth.
            UI_Window_Facts.instance.transform.parent.transform.parent.GetComponent<Camera>().depth = cameraDepth;
        }
        distanceResultsLabel.text = SharedUtils.FormatNumber(distance);
        MiniGamePopupUIManager.PopupResultSingleLevelFunFact();
        PlaySound("1913");
    }

    // Show the Results PopUp Panel
    public void ShowResults() {

        // Distance gems plus collected gems, e.g. 7 + 12 = 19, are awarded before the popup opens.
        int finalGems = (earnedGems + gemCount);
        int finalDistance = 0;

        GiveGems(finalGems);

        // The saved distance is the smaller of distance and distanceRecord, cast to int. Because
        // MUpdate lifts distanceRecord to each higher distance, after a record run both are equal,
        // e.g. 480.
        if (distance > distanceRecord) {
            finalDistance = (int)distanceRecord;
        }
        else {
            finalDistance = (int)distance;
        }

        MiniGameUserData.LongShot.SetHighScore(finalDistance);
        MiniGamePopupUIManager.PopupResultSingleRound(finalGems, finalDistance, gotHighScore);
    }


    // Exit the Game
    public override void ExitGame()
    {
        // Audio is stopped and this game's objects and spawned terrain are removed before the base
        // exit runs.
        StopMusic();
        StopLoopingSound();
        SharedUtils.SetActive(wellSet, false);
        SharedUtils.SetActive(uiObject, false);

        SharedUtils.SetActive(player.gameObject, false);
        SharedUtils.SetActive(bgParallax.gameObject, false);
        terrainSpawner.ClearSpawner();
        SharedUtils.SetActive(launcher.gameObject, false);

        base.ExitGame();
    }

    // Play SFX
    public void PlaySound(string inDefine) {
        // Each audio helper skips playback when no AudioManager instance exists.
        if (AudioManager.instance != null) {
            AudioManager.instance.PlaySound(inDefine);
        }
    }

    // Play Music
    public void PlayMusic() {
        if (AudioManager.instance != null) {
            AudioManager.instance.PlayMusic(bgMusic, 0);
        }
        // The flag is set even when no AudioManager exists.
        isMusicPlaying = true;
    }

    // Stop Music
    public void StopMusic() {
        if (AudioManager.instance != null) {
            AudioManager.instance.KillAllActiveMusicObjects(false);
        }
        isMusicPlaying = false;
    }

    // Start a Looping Sound
    public void PlayLoopingSound(string inDefine) {
        if (AudioManager.instance != null && currentLoopingSound == null) {
            currentLoopingSound = AudioManager.instance.PlaySound(inDefine);
        }
    }

    // Stop the Looping Sound
    public void StopLoopingSound() {
        if (currentLoopingSound != null) {
            currentLoopingSound.Stop();
            currentLoopingSound = null;
        }
    }

    /*
         *
         *  ADDITIONAL FUNCTIONS
         *
         *
         * ***********************************************/

    // Adds an extra gem to the player's gem count.
    public void GivePlayerBonusGem(int inCount) {
        // The count goes straight to the UI controller; gemCount is not changed here.
        uiController.GivePlayerGemBonus(inCount);
    }


    // Set the current distance as the Score
    public void SetScore(float inScore) {

        // Called every frame from MUpdate, and checks run from the top stage down, so only the
        // highest stage reached is called. Past scoreStageNext, the threshold moves to distance
        // plus scoreStageFour and stageThreeSet is cleared first. With scoreStageFour 200,
        // reaching 500 sets the next threshold at 700.
        if (inScore >= scoreStageNext) {
            scoreStageNext = distance + scoreStageFour;
            uiController.stageThreeSet = false;
            uiController.ScoreStageThree();
        }
        else if (inScore >= scoreStageThree) {
            uiController.ScoreStageThree();
        }
        else if (inScore >= scoreStageTwo) {
            uiController.ScoreStageTwo();
        }
        else if (inScore >= scoreStageOne) {
            uiController.ScoreStageOne();
        }
        

    }

    public override void MUpdate()
    {
        base.MUpdate();


        if (_hasLaunched) {

            // Distance is the player's world x rounded up, e.g. 12.3 becomes 13.
            distance = Mathf.Ceil(playerTrans.position.x);
            SetScore(distance);

            // Checking for Distance Record
            if (distance > distanceRecord) {
                // Once beaten, the record follows the distance each frame, and the flag stays set
                // until RestartGame.
                gotHighScore = true;
                distanceRecord = distance;
            }

            distanceLabel.text = SharedUtils.FormatNumber(distance);
            recordLabel.text = SharedUtils.FormatNumber(distanceRecord);
        }

        // Check for Slo-Mo
        if (!gamePaused) {
            // Applied only when not paused, so a pause's scale of 0 survives; otherwise the scale
            // is rewritten every frame.
            if (enableSlomo) {
                Time.timeScale = 0.25f;
            }
            else {
                Time.timeScale = 1f;
            }
        }

        // The gem label refreshes every frame, even before launch.
        gemCountLabel.text = SharedUtils.FormatNumber(gemCount);
    }

    // Play Score Ticker and Bounce Results
    IEnumerator PlayResultTickers() {

        // Tickers are disabled and given their targets first, then enabled one at a time 0.5
        // seconds apart: distance gems, collected gems, then their sum.
        tickGems.enabled = false;
        tickBonusGems.enabled = false;
        tickTotalGems.enabled = false;

        int totalGems = earnedGems + gemCount;
        tickGems.m_max = earnedGems;
        tickBonusGems.m_max = gemCount;
        tickTotalGems.m_max = totalGems;

        float timeDelay = 0.50f;

        yield return new WaitForSeconds(timeDelay);
        tickGems.GetComponent<UI_Tick>().Reset();
        tickGems.enabled = true;

        yield return new WaitForSeconds(timeDelay);
        tickBonusGems.GetComponent<UI_Tick>().Reset();
        tickBonusGems.enabled = true;

        yield return new WaitForSeconds(timeDelay);
        tickTotalGems.GetComponent<UI_Tick>().Reset();
        tickTotalGems.enabled = true;

        // The bonus label tween and highlight colour start only when gems were collected.
        if (gemCount > 0) {
            tweenBonusLabel.enabled = true;
            UILabel labelBonus = tweenBonusLabel.GetComponent<UILabel>();
            labelBonus.color = SharedUtils.SetColor(28, 90, 238);
        }
    }

    // Resets the results Tick Labels
    void ResetResults() {

        // Undoes what PlayResultTickers sets: labels back to 00, targets to 0, and the bonus label
        // to normal scale, its base colour and a stopped tween.
        UILabel labelDist = tickGems.GetComponent<UILabel>();
        UILabel labelBonus = tickBonusGems.GetComponent<UILabel>();
        UILabel labelTotal = tickTotalGems.GetComponent<UILabel>();

        labelDist.text = "00";
        labelBonus.text = "00";
        labelTotal.text = "00";

        tickGems.m_max = 0;
        tickBonusGems.m_max = 0;
        tickTotalGems.m_max = 0;

        tweenBonusLabel.transform.localScale = SharedUtils.One;
        tweenBonusLabel.enabled = false;
        UILabel labelReset = tweenBonusLabel.GetComponent<UILabel>();
        labelReset.color = SharedUtils.SetColor(94, 54, 23);
    }

}
