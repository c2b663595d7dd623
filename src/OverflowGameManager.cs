using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs one round of the tile path game. Difficulty is picked by an effective level counter: each
/// difficulty covers levelsPerDifficulty levels, and levels past the last difficulty reuse the
/// final entry.
/// </summary>
public class OverflowGameManager : MiniGameBase
{
    [System.Serializable]
    public class DifficultySettings
    {
        public int solutionLengthMin;
        public int solutionLengthMax;
        public int allowedLoopCount;

        public int extraTilesMin;
        public int extraTilesMax;

        public float decorationProbability;

        public int gemsAwardedPerTile;
    }


    public enum Difficulty
    {
        Easy,
        Medium,
        Hard,
        Expert
    }


    public OverflowGrid grid;
    public int currentLevel = 0;
    public int levelGemsEarned = 0;
    public int totalGemsEarned = 0;

    public OverflowWaterTrail waterTrail;
    public GameObject moatWater;
    
    public OverflowUIManager uiManager;

    public OverflowShorelineManager shorelineManager;
    public OverflowGemManager gemManager;

    public UICamera eventCamera;
    public Camera gameCamera;

    public int levelsPerDifficulty;
    public DifficultySettings[] difficulties;
    private DifficultySettings currentDifficulty = null;
    private int _effectiveLevel = 0;

    private bool _waterFlowing = false;
    private float _originalWaterHeight = 0.0f;

    private Animation _moatAnimation = null;
    private RuntimeAudioObject _waterTrailSFX = null;

    public float TileDecorationProbability
    {
        get { return currentDifficulty.decorationProbability; }
    }


    public override void MAwake()
    {
        base.MAwake();
        grid.UpdateGridDimensions(null);
    }

    public override void MStart()
    {
        base.MStart();

        SingletonManagerBase<AudioManager>.instance.ListenerTarget = gameCamera.transform;
        _originalWaterHeight = waterTrail.transform.position.y;

        uiManager.ShowDifficultiesScreen();
        InitGemRewardLevels();

        UpdatePlayCountOnCondition = EWinCondition.SUCCESS;
    }


    /** Begin the Go With The Flow coroutine. */
    public void StartWater()
    {
        // Guards against starting a second flow while one is running. The flag is set inside
        // WaterFlow and cleared by ResetWater.
        if (_waterFlowing) { return; }

        DisableInput();
        // Puts the trail back to the height recorded in MStart before each run.
        Vector3 lPosition = waterTrail.transform.position;
        lPosition.y = _originalWaterHeight;
        waterTrail.transform.position = lPosition;

        /* Build our path. If we're out of range, we will fail
         * right away by invalidating the path.
         */
        List<OverflowTile> lPath = grid.CreateWaterPath();

        waterTrail.gameObject.SetActive(true);
        waterTrail.StartPath(lPath);
        waterTrail.ResetWaterFrontFX();

        /* Use a coroutine to control the changing of the water height
         * and the display of the ship.
         */
        StartCoroutine(WaterFlow(lPath));
    }


    private IEnumerator WaterFlow(List<OverflowTile> inPath)
    {
        _waterFlowing = true;
        SingletonManagerBase<AudioManager>.instance.PlaySound("17448");

        /* Only the final tile matters. Does whatever it's holding
         * represent a path to the goal tile?
         */
        bool lSuccess = false;

        // An empty path never reaches the goal and never opens the gate. The failure is reported
        // after the shortest wait.
        if (inPath.Count > 0)
        {
            OverflowTile lLast = inPath[inPath.Count - 1];
            lSuccess = grid.IsGoalTile(lLast);

            TriggerOpenGate();
        }

        int lPlayBonusIndex = -1;
        if (lSuccess && grid.BonusTile != null)
        {
            /* Determine the tile index at which to play the bonus SFX
             * in the range
             *   [0 + tilesFromStart, inPath.Count - 1 - tileFromFinish]
             */
            lPlayBonusIndex = UnityEngine.Random.Range(0, Mathf.Max(0, inPath.Count - (5+1)));
        }

        /* Run our path out and return a score for this level. We hand
         * gems out as we go so the player feels like they're always
         * getting something for their review.
         */
        int lLastTileIndex = -1;
        int lCurrTileIndex = waterTrail.CurrentTileIndex;
        // The argument is ignored. The reward depends only on the current difficulty.
        int lGemsPerTile = GetGemRewardLevel(inPath.Count-1);
        // Polls the trail once per frame until it reaches the last tile, which is the goal.
        while (lCurrTileIndex < inPath.Count - 1)
        {
            lCurrTileIndex = waterTrail.CurrentTileIndex;

            // Awards once per newly entered tile, and only on a successful path. The last tile
            // earns no gems.
            if (lSuccess && lCurrTileIndex >= 0 && lCurrTileIndex < (inPath.Count-1) && lLastTileIndex != lCurrTileIndex)
            {
                AwardTileGems(lGemsPerTile, inPath[lCurrTileIndex].transform.position);
            }
            lLastTileIndex = lCurrTileIndex;

            if (lCurrTileIndex >= 0 && lPlayBonusIndex == lCurrTileIndex)
            {
                OverflowCrabBonus lBonus = grid.BonusTile.bonusDecoration;

                if (lBonus)
                {
                    lBonus.ShowCrab();
                }

                // Clearing the index makes the bonus show only once.
                lPlayBonusIndex = -1;
            }

            yield return null;
        }


        if (lSuccess)
        {
            if (moatWater.GetComponent<Animation>())
            {
                moatWater.GetComponent<Animation>().Play("Moat_Fill");
            }

            /* Gems are stored in the user data. */
            GiveGems(levelGemsEarned);
            MiniGameUserData.Overflow.SetGemCount(totalGemsEarned);
            MiniGameUserData.Overflow.SetLevelCount(currentLevel);
        }

        uiManager.HideCloseButton();

        if (lSuccess)
        {
            // The wait before the result popup depends on the outcome: 2 s for a success, 1 s for
            // a failed path, 0.25 s for an empty path.
            yield return new WaitForSeconds(2.0f);
        }
        else if (inPath.Count > 0)
        {
            yield return new WaitForSeconds(1.0f);
        }
        else
        {
            yield return new WaitForSeconds(0.25f);
        }

        SingletonManagerBase<AudioManager>.instance.KillAllActiveMusicObjects(true);
        // The flow sound is only created once the delayed gate opens, so it may still be null
        // here.
        if (_waterTrailSFX)
        {
            _waterTrailSFX.Stop(false);
        }
        GameOver(lSuccess ? EWinCondition.SUCCESS : EWinCondition.FAILURE);
        SingletonManagerBase<AudioManager>.instance.PlaySound("20480");
        MiniGamePopupUIManager.PopupResultSingleLevelFunFact();
    }

    public void OnFactsDone()
    {
        bool lSuccess = (winCondition == EWinCondition.SUCCESS);

        if (lSuccess)
        {
            SingletonManagerBase<AudioManager>.instance.PlaySound("17453");
        }
        else
        {
            SingletonManagerBase<AudioManager>.instance.PlaySound("17445");
        }

        uiManager.ShowRoundResults(lSuccess);
    }


    private void TriggerOpenGate()
    {
        StartCoroutine(OpenGate());
    }

    private IEnumerator OpenGate()
    {
        /* Set the delay first. */
        yield return new WaitForSeconds(1.0f / (waterTrail.trailSpeed * 0.5f));

        shorelineManager.OpenGate();
        SingletonManagerBase<AudioManager>.instance.PlaySound("17676");

        _waterTrailSFX = SingletonManagerBase<AudioManager>.instance.PlaySound("17446");
    }


    /** Chart data may have specified how many gems an increasing number
     * of solution tiles is worth, store that data here.
     */
     private void InitGemRewardLevels()
     {
         // Without chart data, every difficulty keeps its serialized per-tile gem value.
         if (ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.instance == null)
         {
             return;
         }

         for (int i = 0; i < difficulties.Length; ++i)
         {
             // The def name relies on the array order matching the Difficulty enum. Entries beyond
             // Expert would produce numeric names.
             string lDefName = "Overflow_" + ((Difficulty)i).ToString();
            MiniGameBalanceDef lDef = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefName(lDefName, false);

            // A missing def gives 1 gem per tile.
            int lGemsPerTile = 1;
            if (lDef != null)
            {
                lGemsPerTile = lDef.Int;
            }

            difficulties[i].gemsAwardedPerTile = lGemsPerTile;
         }
     }

     private int GetGemRewardLevel(int inSolutionLength)
     {
         int lGemsPerTile = 1;

         if (currentDifficulty != null)
         {
             lGemsPerTile = currentDifficulty.gemsAwardedPerTile;
         }

         return lGemsPerTile;
     }

    /** Just grabs a gem from the pool and adds it to the user's wallet. */
    private void AwardTileGems(int inGemsPerTile, Vector3 inSpawnPos)
    {
        AwardGems(inGemsPerTile);

        gemManager.SpawnGem(inSpawnPos);
        SingletonManagerBase<AudioManager>.instance.PlaySound("17450");
    }

    public void AwardBonusGems(int inBonusGems)
    {
        AwardGems(inBonusGems);

        // Requires a bonus tile on the grid. Otherwise the flashup position cannot be read.
        uiManager.ShowBonusGemFlashup(inBonusGems, grid.BonusTile.transform.position);
    }

    private void AwardGems(int inGems)
    {
        levelGemsEarned += inGems;
        totalGemsEarned += inGems;
    }


    public void CreateNextLevel()
    {
        SetNextLevel();
        if (currentLevel > 1)
        {
            SingletonManagerBase<AudioManager>.instance.PlayMusic("17165");
        }
        /* Construct a grid, regardless of difficulty. Difficulties only
         * determine the following:
         *  - How many loops? Path can repeat tiles if we don't want pressure.
         *  - How much of the grid gets filled with decorations?
         *  - How big is the grid? Actually separate tile sets.
         */

        int lSolutionRange = currentDifficulty.solutionLengthMax - currentDifficulty.solutionLengthMin;
        // Spreads the solution lengths evenly over the levels of one difficulty. With 10 levels
        // and lengths 4 to 8 (range 4), each length lasts 2 levels, so the fifth level of the set
        // gives 4 + (4 / 2) = 6.
        float lLevelsPerSoluLength = (float)levelsPerDifficulty / (float)(lSolutionRange + 1);
        int lSolutionLength = currentDifficulty.solutionLengthMin + 
            (int)(((_effectiveLevel-1) % levelsPerDifficulty) / lLevelsPerSoluLength);

        int lLoopCount = currentDifficulty.allowedLoopCount;
        // Unity's int Random.Range excludes its upper bound, so extraTilesMax itself is never
        // chosen unless it equals extraTilesMin.
        int lExtraTileCount = UnityEngine.Random.Range(
            currentDifficulty.extraTilesMin, 
            currentDifficulty.extraTilesMax);


        // The grid reports completion through CreateNextLevelDone, which re-enables input. Input
        // stays as it was until then.
        grid.CreateLevel(
            lSolutionLength, 
            lLoopCount, lExtraTileCount,
            currentDifficulty.decorationProbability,
            CreateNextLevelDone);

        /* Our gems, water, and path are all initial states. */
        ResetWater();
        levelGemsEarned = 0;

        /* Enable new UI stuff for play round. */
        uiManager.ShowCloseButton();
    }

    /* Called when the grid is done gathering decorations. 
     */
    public void CreateNextLevelDone()
    {
        if (shorelineManager)
        {
            shorelineManager.SetStartTileLocation(grid.StartTile.col);
            shorelineManager.CloseGate();
        }

        EnableInput();
    }


    /** Reactivate the level without erasing path, decorations, etc. 
     * (Re-enables user input too.)
     */
    public void RestartLevel()
    {
        /* Bit of a hard-reset as we also need to kill the
         * facts-animation on the result screen.
         */
        StopAllCoroutines();

        Replay();

        grid.ResetGrid();
        shorelineManager.CloseGate();

        /* Our gems, water, and path are all initial states. */
        ResetWater();
        levelGemsEarned = 0;

        /* Enable new UI stuff for play round. */
        uiManager.ShowCloseButton();

        // Stops the flow sound that OpenGate may have started.
        if (_waterTrailSFX)
        {
            _waterTrailSFX.Stop(false);
        }
        gemManager.HideGems();

        SingletonManagerBase<AudioManager>.instance.PlayMusic("17165");
        EnableInput();
    }


    public void SetDifficultyLevel(Difficulty difficulty)
    {
        /* Reset this manager's level counter --- 
         * we only need to count a single set of levels.
         */
        currentLevel = 0;
        // Starts the counter at the first level of the chosen difficulty, minus one, because
        // SetNextLevel increments before use. With 10 levels per difficulty, Hard (2) starts at 20
        // and the first level played is 21.
        _effectiveLevel = (int)(difficulty) * levelsPerDifficulty;

        CreateNextLevel();
    }


    private void SetNextLevel()
    {
        currentLevel += 1;
        _effectiveLevel += 1;

        // Integer division maps effective levels 1..N to difficulty 0, N+1..2N to 1, and so on.
        // The clamp keeps the index inside the difficulties array.
        int lDifficulty = Mathf.Min((_effectiveLevel - 1) / levelsPerDifficulty, difficulties.Length - 1);
        currentDifficulty = difficulties[lDifficulty];
    }

    private void ResetWater()
    {
        _waterFlowing = false;
        waterTrail.ClearTrail();
        waterTrail.gameObject.SetActive(false);

        if (moatWater.GetComponent<Animation>())
        {
            moatWater.GetComponent<Animation>().Play("Moat_Idle");
        }
    }

    private void EnableInput()
    {
        if (eventCamera)
        {
            eventCamera.enabled = true;
        }
        uiManager.waterStartButton.isEnabled = true;
    }

    private void DisableInput()
    {
        if (eventCamera)
        {
            eventCamera.enabled = false;
        }
        uiManager.waterStartButton.isEnabled = false;
    }
}
