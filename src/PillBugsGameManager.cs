/*
 * Runs a peg-board mini-game where the player aims a shooter and fires pill bugs into a grid of
 * pegs, critters and obstacles, and wins once every blue peg is gone. Control runs from MStart to
 * the difficulty screen, then SetDifficulty to level select, then PlayLevel. Its coroutine loads
 * the level data, scales the blue-peg target by difficulty and opens the HUD, which starts
 * SetupBoard; _playLevel becomes true only once the board is built. MUpdate then drives aiming,
 * firing, the progress meter, gold-peg spawns and the win or loss check, while hit objects call
 * Sfx and AddScore for sounds, points and freed cells. _pegsBlue, _pegsFree, _activePillBugs and
 * the tallies are shared by all of these and reset at each level start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PillBugsGameManager : MiniGameBase
{
    /// <summary>
    /// Target number of blue pegs: the level's peg count scaled by difficulty in
    /// PlayLevelCoroutine. SetupBoard places up to this many blue pegs and MUpdate divides by it
    /// for the meter.
    /// </summary>
    private int _totalBugsToHit = 0;

    public ParticleSystem fxFinish;
    
    /// <summary>
    /// Cycles 0 to 5 in PlayNextLevel; _levelOrder below indexes pillBugsData.gamedata and keys the
    /// saved high score.
    /// </summary>
    private int _levelIndex = 0;
    private int _levelOrder = 1;
    /// <summary>
    /// Only 1, 2 and 3 are handled in PlayLevelCoroutine; any other value leaves _pillBugs from the
    /// last level and the target equal to the raw peg count.
    /// </summary>
    private int _difficulty = 1;
    private int _score = 0;
    private int _highScore = 0;
    /// <summary>
    /// Share of the blue target already cleared, 0 to 1, recomputed on each playing frame in
    /// MUpdate.
    /// </summary>
    private float _meter = 0;

    /// <summary>
    /// Each read fetches the chart value and multiplies it by bluePegMultiplier, capped at
    /// SCORE_PEG_BLUE_ACCUMULATORMAX. With a chart value of 100, the first blue peg of a shot
    /// scores 100 and the third 300; from the 50th on it stays at 5000.
    /// </summary>
    private int SCORE_PEG_BLUE
    {
        get
        {
            MiniGameBalanceDef def = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("17978", true);
            return Mathf.Min(def.Int * bluePegMultiplier, SCORE_PEG_BLUE_ACCUMULATORMAX);
        }
    }
    /// <summary>
    /// This and the purple, bonus and critter scores below are read from the balance chart on every
    /// access and are not cached here.
    /// </summary>
    private int SCORE_PEG_PURPLE_S
    {
        get
        {
            MiniGameBalanceDef def = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("17979", true);
            return def.Int;
        }
    }
    private int SCORE_PEG_PURPLE_M
    {
        get
        {
            MiniGameBalanceDef def = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("17981", true);
            return def.Int;
        }
    }
    private int SCORE_PEG_PURPLE_L
    {
        get
        {
            MiniGameBalanceDef def = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("17977", true);
            return def.Int;
        }
    }
    private int SCORE_PEG_BONUS
    {
        get
        {
            MiniGameBalanceDef def = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("17980", true);
            return def.Int;
        }
    }
    private int SCORE_BUTTERFLY
    {
        get
        {
            MiniGameBalanceDef def = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("17982", true);
            return def.Int;
        }
    }
    private int SCORE_SPIDER
    {
        get
        {
            MiniGameBalanceDef def = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("17983", true);
            return def.Int;
        }
    }
    private int SCORE_ANT
    {
        get
        {
            MiniGameBalanceDef def = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("17984", true);
            return def.Int;
        }
    }

    public int levelIndex { get { return _levelIndex; } }
    public int levelOrder { get { return _levelOrder; } }
    public int difficulty { get { return _difficulty; } }
    public int score { get { return _score; } }
    public int highScore { get { return _highScore; } }
    public float meter { get { return _meter; } }
    /// <summary>
    /// Shots left: one is spent on each launch and one is gained from each gold (FREE) peg hit.
    /// </summary>
    public int pillBugs { get { return _pillBugs; } }
    /// <summary>
    /// Both are set by ShowPillbugBonusScore during the end-of-level bonus count.
    /// </summary>
    public int countedBonusPillBugs { get { return _countedBonusPillBugs; } }
    public int bonusPillbugMultiplier { get { return _bonusPillbugMultiplier; } }

    private int _pillBugs = 0;
    private int _countedBonusPillBugs = 0;
    private int _bonusPillbugMultiplier = 0;

    /// <summary>
    /// Starts at 1, rises by one on each blue peg hit and goes back to 1 on each launch, so the
    /// blue bonus grows only within a single shot.
    /// </summary>
    private int bluePegMultiplier = 1;
    private int SCORE_PEG_BLUE_ACCUMULATORMAX = 5000;

    /// <summary>
    /// _pegsHit counts every peg passed to AddScore; _goldPegsHit counts only FREE pegs.
    /// </summary>
    private int _pegsHit = 0;
    private int _goldPegsHit = 0;

    public int sessionUnlockedLevelCount = 0;

    private string _levelName = string.Empty;
    public string levelName { get { return _levelName; } }

    public int pegsHit { get { return _pegsHit; } }
    public int goldPegsHit { get { return _goldPegsHit; } }

    public PillBugsData_Scriptable pillBugsData;
    PillBugsData.GameData _gameData;
 
    /// <summary>
    /// True only after OpenUI(EUI.RESULTS); every other screen clears it, and MUpdate does not call
    /// GameOver while it is set.
    /// </summary>
    bool _results = false;

    public bool results { get { return _results; } }

    public Camera pillBugCamera;
    public GameObject shooter;
    public Transform shooterFirePoint;
    public TrajectorySimulation shooterTrajectory;
    float _rotationAmount = 0;
    public float pillbugLaunchVelocity = 10;
    public float rotateSpeed = 25;
    /// <summary>
    /// Largest angle in degrees the shooter may turn from upright, either way, while dragging.
    /// </summary>
    float _maxAngle = 85;

    /// <summary>
    /// Pill bugs in flight. Firing is blocked, and the end check runs, only while this list is
    /// empty.
    /// </summary>
    private System.Collections.Generic.List<PillBug> _activePillBugs = new System.Collections.Generic.List<PillBug>();
     
    public System.Collections.Generic.List<PillBug> activePillBugs { get { return _activePillBugs; } }

    public Rigidbody2D pillBugPrefab;

    public Transform gameGrid;
    public GameObject level;  

    public GameObject[] markers; 

    /// <summary>
    /// Highest meter threshold that has already spawned a gold peg: 1 for 25%, 2 for 50%, 3 for
    /// 75%. SetupBoard sets it back to 0.
    /// </summary>
    int _freeBugs = 0;

    /// <summary>
    /// _pegsBlue holds the blue pegs still on the board; _pegsFree holds cells emptied by hit blue
    /// pegs, where SpawnFreeBug can place a gold peg.
    /// </summary>
    System.Collections.Generic.List<Peg> _pegsBlue = new System.Collections.Generic.List<Peg>();
    System.Collections.Generic.List<Transform> _pegsFree = new System.Collections.Generic.List<Transform>();

    public Peg pegBlue, pegPurple, pegFree, pegMulti, pegRapid;
    public GameObject prefabSpawnFX;
    public PillBugs_Launcher launcher;
    public PillBugsAntSpawner prefabAntSpawner;
    public PillBugsButterfly prefabButterfly;
    public PillBugsSpider prefabSpider;
    public UI_PillBugs_LevelSelect UI_LevelSelect;
    public UI_PillBugs_DifficultySelect UI_DifficultySelect;
    public UI_PillBugs_HUD UI_HUD;
    public UI_PillBugs_Results UI_Results;
    public UILabel scoreValue = null;
    public UILabel_Flashup scoreBonusValue = null;

    /// <summary>
    /// Screens OpenUI can switch to; RESULTS and FACTS leave the other panels as they are.
    /// </summary>
    public enum EUI
    {
        DIFFICULTY,
        LEVEL_SELECT,
        HUD,
        RESULTS,
        FACTS
    }

    public ObstacleLeaf prefabLeafL, prefabLeafR;
    public ObstacleFlower prefabFlower;

    /// <summary>
    /// Press length in seconds that separates a tap, which fires, from a hold, which aims.
    /// </summary>
    float _holdTime = 0.2f;
    Vector2 _touch1, _touch2;
    /// <summary>
    /// Counts down from _holdTime while the button is held; reaching 0 turns on _holding.
    /// </summary>
    float _holdTimer = 0;
    /// <summary>
    /// Degrees of shooter turn per pixel of horizontal drag.
    /// </summary>
    float _rotationMultiplier = 0.2f;
    bool _holding = false;
    /// <summary>
    /// Set only at the end of SetupBoard and cleared by every OpenUI call; MUpdate runs gameplay
    /// only while it is true.
    /// </summary>
    bool _playLevel = false;
    float _gameplayTime = 0;

    public bool playLevel { get { return _playLevel; } }

    public Transform backgroundParent = null;
    public GameObject[] backgrounds = null;

    public GameObject boundB;
    public GameObject boundT;
    public GameObject boundL;
    public GameObject boundR;
    /// <summary>
    /// Added to the bottom bound's y in SetupBoard; a negative value moves that bound further below
    /// the screen edge.
    /// </summary>
    public float boundBOffsetY = -3;

    /// <summary>
    /// Carries the pause state over from the last frame so MUpdate also skips the first frame after
    /// unpausing.
    /// </summary>
    bool _wasPaused = false;

    /// <summary>
    /// _playFireworks lets PlayFireworks act only on a change; _countingPillbugBonus keeps a second
    /// bonus count from starting.
    /// </summary>
    bool _playFireworks = false;
    bool _countingPillbugBonus = false;
    
    /// <summary>
    /// Starts a level as a coroutine, since the setup waits a frame between resetting and loading.
    /// </summary>
    public void PlayLevel(int inLevelOrder, int inLevelIndex)
    {
        StartCoroutine(PlayLevelCoroutine(inLevelOrder, inLevelIndex));
    }

    IEnumerator PlayLevelCoroutine(int inLevelOrder, int inLevelIndex)
    {
        // Stop gameplay and zero the per-level tallies first, so MUpdate does nothing while the
        // level is rebuilt.
        _playLevel = false;
        _score = 0;
        _pegsHit = 0;
        _goldPegsHit = 0;
        _meter = 0;

        // Destroys any pill bugs still in flight and clears the hold state.
        ResetGameplay();

        yield return new WaitForEndOfFrame();

        _gameplayTime = 0;

        _levelOrder = inLevelOrder;
        _levelIndex = inLevelIndex;
        // _levelOrder must be a valid index into gamedata.
        _gameData = pillBugsData.gamedata[_levelOrder];
        _levelName = _gameData.level;
        _highScore = MiniGameUserData.PillBugs.GetHighScore(inLevelOrder);

        // Dividing by 0.25 and then multiplying gives overall factors of 0.4, 0.8 and 1.6. With 10
        // pegs, easy needs 4 blue pegs, medium 8 and hard 16, each rounded to a whole number.
        _totalBugsToHit = _gameData.pegs;
        float _tempPegs = 0;

        // Each difficulty also takes its starting pill bug count from the level data.
        switch (_difficulty)
        {
            case 1:
                _pillBugs = _gameData.easy;
                
                _tempPegs = (float)_totalBugsToHit;
                _tempPegs = (_tempPegs / 0.25f) * 0.1f;
                _totalBugsToHit = Mathf.RoundToInt(_tempPegs) ;
                break;

            case 2:
                _pillBugs = _gameData.medium;

                _tempPegs = (float)_totalBugsToHit;
                _tempPegs = (_tempPegs / 0.25f) * 0.2f;
                _totalBugsToHit = Mathf.RoundToInt(_tempPegs) ;
                break;

            case 3:
                _pillBugs = _gameData.hard;

                _tempPegs = (float)_totalBugsToHit;
                _tempPegs = (_tempPegs / 0.25f) * 0.4f;
                _totalBugsToHit = Mathf.RoundToInt(_tempPegs) ;
                break;
        }

        // Clean up
        _countingPillbugBonus = false;
        // Clearing _countingPillbugBonus just above is what ends a ShowPillbugBonusScore loop left
        // running from the last level; the shown count starts again from 0.
        _countedBonusPillBugs = 0;

        // Opening the HUD also starts SetupBoard, which builds the grid and sets _playLevel when
        // done.
        OpenUI(EUI.HUD);

        // Brings the level order into 0 to 4 by repeatedly subtracting 5, so level 12 uses
        // background 2; backgrounds needs at least five entries.
        int backgroundIdx = inLevelOrder;

        while (backgroundIdx >= 5)
        {
            backgroundIdx = backgroundIdx - 5;
        }

        // Destroy is deferred until later in the frame, so childCount does not shrink during this
        // loop and every old background is removed.
        for (int ii = 0; ii < backgroundParent.childCount; ++ii)
        {
            Transform child = backgroundParent.GetChild(ii);

            Destroy(child.gameObject);
        }

        // The new background is parented and moved onto its parent's layer.
        GameObject bg = SharedUtils.Instance(backgrounds[backgroundIdx], backgroundParent.position, backgroundParent.rotation) as GameObject;

        if (bg != null)
        {
            bg.transform.parent = backgroundParent;
            bg.transform.SetLayer(backgroundParent.gameObject.layer);
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// After the last level in gamedata, goes back to level select on the page holding the current
    /// level, found by integer division by LevelsPerPage. Otherwise it plays the next level, with
    /// levelIndex stepping through 0 to 5 and wrapping, so 5 becomes 0.
    /// </summary>
    public void PlayNextLevel()
    {
        if (_levelOrder + 1 >= pillBugsData.gamedata.Count)
        {
            OpenUI(EUI.LEVEL_SELECT);

            if (UI_LevelSelect)
            {
                UI_LevelSelect.ShowPage(_levelOrder / UI_PillBugs_LevelSelect.LevelsPerPage);
            }
        }
        else
        {
            // The branch above already keeps the next order in range, so the modulo leaves it
            // unchanged.
            int levelOrder = (_levelOrder + 1) % pillBugsData.gamedata.Count;
            int levelIndex = _levelIndex + 1;

            if (levelIndex > 5)
            {
                levelIndex = 0;
            }

            StartCoroutine(PlayLevelCoroutine(levelOrder, levelIndex));
        }
    }

    public void Cleanup()
    {   
    }

    /// <summary>
    /// Plays the hit sound for the object a pill bug struck. The type is found by trying each cast,
    /// and only the first match acts.
    /// </summary>
    public void Sfx(PillBugsObject inObject, PillBug inPillbug)
    {
        Peg peg = inObject as Peg;
        PillBugsSpider spider = inObject as PillBugsSpider;
        PillBugsButterfly butterfly = inObject as PillBugsButterfly;
        PillBugsAnt ant = inObject as PillBugsAnt;
        
        if (peg != null)
        {
            switch (peg.pegType)
            {
                // A MULTI peg also spawns an extra pill bug at the hitting bug's position. It gets
                // that bug's velocity plus 5 upward as an impulse; the Vector3 passes to AddForce
                // as a 2D vector, dropping z.
                case Peg.EPegType.MULTI:
                    Rigidbody2D multi = SharedUtils.Instance(pillBugPrefab, inPillbug.transform.position, SharedUtils.Identity) as Rigidbody2D;

                    Vector3 vel = inPillbug.GetComponent<Rigidbody2D>().velocity;
                    vel += Vector3.up * 5;

                    multi.AddForce(vel, ForceMode2D.Impulse);

                    SharedUtils.PlaySound("1887");
                    break;

                case Peg.EPegType.FREE:
                    SharedUtils.PlaySound("1888");
                    break;

                case Peg.EPegType.PEG:

                    // Size indexes 0 to 2 get one sound and 3 and above another.
                    if (peg.sizeIndex <= 2)
                    {
                        SharedUtils.PlaySound("1879");
                    }
                    else
                    {
                        SharedUtils.PlaySound("1878");
                    }
                
                    break;

                case Peg.EPegType.RAPID:

                    SharedUtils.PlaySound("1888");

                    break;
            }
        }
        else if (spider != null)
        {
            SharedUtils.PlaySound("1888");
        }
        else if (butterfly != null)
        {
            SharedUtils.PlaySound("1888");
        }
        else if (ant != null)
        {
            SharedUtils.PlaySound("1888");
        }
    }

    /// <summary>
    /// Turns a random cell emptied by a blue peg hit into a gold (FREE) peg after a spawn effect.
    /// With no emptied cell it does nothing, and MUpdate does not retry that threshold.
    /// </summary>
    IEnumerator SpawnFreeBug()
    {
        if (_pegsFree.Count > 0)
        {
            int randIdx = SharedUtils.Randomize(0, _pegsFree.Count - 1);
            // The slot is taken before the spawn effect's frame, so a spawn started meanwhile cannot pick it.
            Transform slot = _pegsFree[randIdx];
            _pegsFree.RemoveAt(randIdx);

            yield return SharedUtils.Instance(prefabSpawnFX, slot.position, slot.rotation);

            SharedUtils.PlaySound("17336");

            // The peg is created only after that frame, then parented into the cell and centred on
            // it.
            Peg peg = SharedUtils.Instance(pegFree) as Peg;
            
            peg.Setup(1);
            peg.transform.parent = slot;
            peg.transform.localPosition = SharedUtils.Zero;

            SharedUtils.PlaySound("1881");
        }
    }

    /// <summary>
    /// Awards points for a hit object and shows a floating label at its screen position. It throws
    /// a copy of the object's first child as a tumbling effect and updates the blue-peg, gold-peg
    /// and hit tallies. The hit object itself is left in place here.
    /// </summary>
    public void AddScore(PillBugsObject inObject)
    {
        Peg peg = inObject as Peg;
        PillBugsSpider spider = inObject as PillBugsSpider;
        PillBugsButterfly butterfly = inObject as PillBugsButterfly;
        PillBugsAnt ant = inObject as PillBugsAnt;

        Vector3 pos = inObject.transform.position;

        // Maps from the game camera to the UI camera through viewport coordinates, so the label
        // shows over the hit object in the HUD.
        pos = pillBugCamera.WorldToViewportPoint(pos);
        pos = UICamera.currentCamera.ViewportToWorldPoint(pos);

        UILabel label = SharedUtils.Instance(scoreValue, pos, SharedUtils.Identity) as UILabel;
        label.transform.parent = UI_PillBugs_HUD.instance.transform;
        label.transform.position = pos;
        label.transform.localScale = SharedUtils.One;

        int sc = 0;

        GameObject score = null;

        string labelText = string.Empty;

        if (peg != null)
        {
            // FREE pegs give an extra pill bug and a text label instead of points; MULTI and RAPID
            // pegs give the bonus score.
            if (peg.pegType == Peg.EPegType.FREE || peg.pegType == Peg.EPegType.MULTI || peg.pegType == Peg.EPegType.RAPID)
            {
                if (peg.pegType == Peg.EPegType.FREE)
                {
                    AddPillBug();
                    _goldPegsHit++;
                    labelText = LocalizationChartData.GetString("17162");
                }
                else
                {
                    sc += SCORE_PEG_BONUS;
                }
            }
            else if (peg.pegType == Peg.EPegType.PEG)
            {
                if (peg.pegColor == Peg.EPegColor.BLUE)
                {
                    // The score is read before the multiplier rises, so the first blue peg of a
                    // shot uses multiplier 1 and the next uses 2.
                    sc += SCORE_PEG_BLUE;

                    ++bluePegMultiplier;

                    // The cell is offered for a later gold peg, and the peg leaves the blue list,
                    // which drives both the meter and the win check.
                    _pegsFree.Add(peg.transform.parent);
                    _pegsBlue.Remove(peg);

                    UI_HUD.SpinLogo();

                    SharedUtils.PlaySound("1880");
                }
                else if (peg.pegColor == Peg.EPegColor.PURPLE)
                {
                    // Size indexes 0 and 1 score small, 2 medium and 3 to 5 large; any other index
                    // scores 0.
                    switch (peg.sizeIndex)
                    {
                        case 0:
                            sc += SCORE_PEG_PURPLE_S;
                            break;

                        case 1:
                            sc += SCORE_PEG_PURPLE_S;
                            break;

                        case 2:
                            sc += SCORE_PEG_PURPLE_M;
                            break;

                        case 3:
                            sc += SCORE_PEG_PURPLE_L;
                            break;

                        case 4:
                            sc += SCORE_PEG_PURPLE_L;
                            break;

                        case 5:
                            sc += SCORE_PEG_PURPLE_L;
                            break;
                    }
                }
            }

            // Every peg type counts toward _pegsHit, FREE, MULTI and RAPID included.
            score = peg.gameObject;
            ++_pegsHit;
        }
        else if (spider != null)
        {
            sc += SCORE_SPIDER;
            score = spider.gameObject;
        }
        else if (butterfly != null)
        {
            sc += SCORE_BUTTERFLY;
            score = butterfly.gameObject;
        }
        else if (ant != null)
        {
            sc += SCORE_ANT;
            score = ant.gameObject;
        }

        if (score != null)
        {
            // Needs the hit object to have at least one child. That child is cloned and given a 3D
            // Rigidbody, spun about z, pushed along negative z and upward, and destroyed after 2
            // seconds.
            Transform t = score.transform.GetChild(0);

            GameObject animatedScore = SharedUtils.Instance(t.gameObject, score.transform.position, score.transform.rotation) as GameObject;
            animatedScore.transform.localScale = score.transform.localScale;

            Rigidbody r = animatedScore.AddComponent<Rigidbody>();

            Vector3 tor = Vector3.forward;

            r.AddTorque(tor * 5, ForceMode.Impulse);

            Vector3 force = -Vector3.forward;
            force += Vector3.up * 0.5f;

            r.AddForce(force * 5, ForceMode.Impulse);

            GameObject.Destroy(animatedScore, 2);
        }

        // An empty labelText means points were awarded, so the label shows the number; FREE pegs
        // show the localized text instead.
        if (labelText.Length == 0)
        {
            label.text = SharedUtils.FormatNumber(sc);
        }
        else
        {
            label.text = labelText;
        }

        // The label lasts 1 second.
        GameObject.Destroy(label.gameObject, 1);

        _score += sc;
    }

    /// <summary>
    /// Operation for ActivePillBugs: ADD registers a bug in flight; SUBTRACT removes it and
    /// destroys its object.
    /// </summary>
    public enum EActivePillBugs
    {
        ADD,
        SUBTRACT
    }

    /// <summary>
    /// Builds the board for _gameData. It waits for the HUD, fits the walls and shooter to the
    /// camera and sizes the grid. Then it picks which peg cells become power-ups and blue pegs and
    /// spawns every piece in turn with effects and short waits. Finally it hands path cells to
    /// butterflies and spiders before setting _playLevel. It runs from OpenUI(EUI.HUD), so
    /// PlayLevelCoroutine must have set _gameData before that call.
    /// </summary>
    IEnumerator SetupBoard()
    {
        // Polls once per frame until the HUD instance exists.
        while (UI_PillBugs_HUD.instance == null)
        {
            yield return null;
        }

        UI_PillBugs_HUD.instance.Reset();

        List<int> pegList = new List<int>();
        List<int> pegSwappableList = new List<int>();

        int pegIndex = 0;

        // The play area is divided into 38 steps per axis to size the grid cells.
        float spaces = 38;

        // Each viewport point is projected at a depth equal to the negated camera z, giving the
        // bottom centre, top centre, left and right edges of the view.
        Vector3 screenCenter = pillBugCamera.ViewportToWorldPoint(new Vector3(0.5f, 0, -pillBugCamera.transform.position.z));
        Vector3 top = pillBugCamera.ViewportToWorldPoint(new Vector3(0.5f, 1, -pillBugCamera.transform.position.z));
        Vector3 left = pillBugCamera.ViewportToWorldPoint(new Vector3(0, 0.5f, -pillBugCamera.transform.position.z));
        Vector3 right = pillBugCamera.ViewportToWorldPoint(new Vector3(1, 0.5f, -pillBugCamera.transform.position.z));

        // Net offsets: the bottom bound moves down by 0.5 plus boundBOffsetY, the top up by 0.6,
        // and each side inward by 0.79.
        screenCenter.y -= 0.5f;
        screenCenter.y += boundBOffsetY;

        top.y += 0.5f;
        top.y += 0.1f;

        left.x -= 0.5f;
        left.x += 1.29f;

        right.x += 0.5f;
        right.x -= 1.29f;

        boundT.transform.position = top;
        boundB.transform.position = screenCenter;
        boundL.transform.position = left;
        boundR.transform.position = right;

        // Cell width is twice |left.x| over 38, using the adjusted left bound as the half-width;
        // with left.x at -7.6 a cell is 0.4 wide. Cell height comes from top.y the same way.
        float sizeX = Mathf.Abs(left.x * 2.0f);

        sizeX = sizeX / spaces;

        float sizeY = Mathf.Abs(top.y * 2.0f);

        sizeY = sizeY / spaces;

        // The shooter sits 0.8 below the top bound.
        Vector3 shooterPos = top;
        shooterPos.y -= 0.8f;

        shooter.transform.position = shooterPos;

        float spaceX = sizeX;
        float spaceY = sizeY;

        // The board's vertical offset comes from the level data.
        Vector3 boardOffset = gameGrid.localPosition;
        boardOffset.y = _gameData.boardOffset;
        gameGrid.localPosition = boardOffset;

        UIGrid gameGridGrid = gameGrid.GetComponent<UIGrid>();
        gameGridGrid.cellHeight = spaceY;
        gameGridGrid.repositionNow = true;

        // First pass: clear each cell and number every cell across rows, then columns, counting
        // empty cells too, so the second pass can match indexes. A row child and a column child
        // must exist for every entry in the data.
        for (int ii = 0; ii < _gameData.gameboardInfo.Length; ++ii)
        {
            Transform rows = gameGrid.GetChild(ii);
            UIGrid grid = rows.GetComponent<UIGrid>();
            grid.cellWidth = spaceX;

            for (int iii = 0; iii < _gameData.gameboardInfo[ii].value.Length; ++iii)
            {
                Transform column = rows.transform.GetChild(iii);

                for (int iiii = 0; iiii < column.childCount; ++iiii)
                {
                    Transform badChild = column.GetChild(iiii);

                    Destroy(badChild.gameObject);
                }

                int placement = _gameData.gameboardInfo[ii].value[iii];

                // Non-empty cells go in pegList; only PEG and PEG_POWERUP cells are candidates for
                // power-ups and blue pegs.
                if (placement != 0)
                {
                    PillBugsData.EBoardData placementData = (PillBugsData.EBoardData)placement;

                    if (placementData == PillBugsData.EBoardData.PEG || placementData == PillBugsData.EBoardData.PEG_POWERUP)
                    {
                        pegSwappableList.Add(pegIndex);
                    }

                    pegList.Add(pegIndex);
                }

                pegIndex++;
            }

            grid.repositionNow = true;
        }

        // tempList is the same list object as pegSwappableList and is shuffled in place.
        List<int> tempList = pegSwappableList;

        tempList = Shuffle(tempList);

        List<int> pegPowerups = new List<int>();
        List<int> pegBlues = new List<int>();

        // The test ii < totalPowerups - 1 makes the first two shuffled candidates power-ups. The
        // next _totalBugsToHit candidates, ii from 2 to _totalBugsToHit + 1, become blue: for a
        // target of 4, ii 0 and 1 are power-ups and ii 2 to 5 are blue. With fewer candidates,
        // fewer blue pegs are placed.
        int totalPowerups = 3;

        for (int ii = 0; ii < tempList.Count; ++ii)
        {
            int idx = ii - totalPowerups;

            if (ii < (totalPowerups - 1))
            {
                pegPowerups.Add(tempList[ii]);
            }
            else if (idx < (_totalBugsToHit - 1))
            {
                pegBlues.Add(tempList[ii]);
            }
        }

        _pegsBlue.Clear();
        _pegsFree.Clear();

        _freeBugs = 0;

        // Restart the numbering so it matches the first pass cell by cell.
        pegIndex = 0;

        // One creature list and one path list for each of the four butterfly groups and four
        // spider groups; every creature in a group gets that group's path.
        List<PillBugsButterfly> butterflies1 = new List<PillBugsButterfly>();
        List<Order> pathButterfly1 = new List<Order>();

        List<PillBugsButterfly> butterflies2 = new List<PillBugsButterfly>();
        List<Order> pathButterfly2 = new List<Order>();

        List<PillBugsButterfly> butterflies3 = new List<PillBugsButterfly>();
        List<Order> pathButterfly3 = new List<Order>();

        List<PillBugsButterfly> butterflies4 = new List<PillBugsButterfly>();
        List<Order> pathButterfly4 = new List<Order>();

        List<PillBugsSpider> spiders1 = new List<PillBugsSpider>();
        List<Order> pathSpider1 = new List<Order>();

        List<PillBugsSpider> spiders2 = new List<PillBugsSpider>();
        List<Order> pathSpider2 = new List<Order>();

        List<PillBugsSpider> spiders3 = new List<PillBugsSpider>();
        List<Order> pathSpider3 = new List<Order>();

        List<PillBugsSpider> spiders4 = new List<PillBugsSpider>();
        List<Order> pathSpider4 = new List<Order>();

        // Second pass spawns pieces in the same order. A power-up or blue pick overrides the
        // cell's own type.
        for (int ii = 0; ii < _gameData.gameboardInfo.Length; ++ii)
        {
            Transform rows = gameGrid.GetChild(ii);

            for (int iii = 0; iii < _gameData.gameboardInfo[ii].value.Length; ++iii)
            {
                Transform column = rows.transform.GetChild(iii);
                
                int placement = _gameData.gameboardInfo[ii].value[iii];
                int order = _gameData.gameboardInfo[ii].order[iii];

                bool isPowerUp = false;
                for (int iiii = 0; iiii < pegPowerups.Count; ++iiii)
                {
                    if (pegIndex == pegPowerups[iiii])
                    {
                        isPowerUp = true;
                        break;
                    }
                }

                bool isBlue = false;
                for (int iiii = 0; iiii < pegBlues.Count; ++iiii)
                {
                    if (pegIndex == pegBlues[iiii])
                    {
                        isBlue = true;
                        break;
                    }
                }

                // Power-ups always spawn as MULTI pegs set up with 1; blue pegs keep the cell's
                // placement value for Setup and are tracked in _pegsBlue.
                if (isPowerUp)
                {
                    yield return StartCoroutine(SpawnEffect(column));

                    Peg peg = SharedUtils.Instance(pegMulti) as Peg;
                    peg.Setup(1);
                    peg.transform.parent = column;
                    peg.transform.localPosition = SharedUtils.Zero;

                    yield return Wait();
                }
                else if (isBlue)
                {
                    yield return StartCoroutine(SpawnEffect(column));

                    Peg peg = SharedUtils.Instance(pegBlue) as Peg;
                    peg.Setup(placement);
                    peg.transform.parent = column;
                    peg.transform.localPosition = SharedUtils.Zero;

                    _pegsBlue.Add(peg);

                    yield return Wait();
                }
                else
                {
                    PillBugsData.EBoardData placementData = (PillBugsData.EBoardData)placement;

                    if (placementData != PillBugsData.EBoardData.NONE)
                    {
                        // Path cells spawn nothing; they record the cell and its sequence number
                        // from the level data for the SetPath calls below.
                        Order pathOrder = null;

                        switch (placementData)
                        {
                            case PillBugsData.EBoardData.BUTTERFLY1:
                            {
                                yield return StartCoroutine(SpawnEffect(column));

                                PillBugsButterfly butterfly = SharedUtils.Instance(prefabButterfly) as PillBugsButterfly;
                                butterfly.Setup(placementData);
                                butterfly.transform.parent = column;
                                butterfly.transform.localPosition = SharedUtils.Zero;
                                butterflies1.Add(butterfly);
                                break;
                            }
                            case PillBugsData.EBoardData.BUTTERFLY_PATH1:
                            {
                                pathOrder = new Order();
                                pathOrder.trans = column;
                                pathOrder.order = order;
                                pathButterfly1.Add(pathOrder);
                                break;
                            }
                            case PillBugsData.EBoardData.BUTTERFLY2:
                            {
                                yield return StartCoroutine(SpawnEffect(column));

                                PillBugsButterfly butterfly = SharedUtils.Instance(prefabButterfly) as PillBugsButterfly;
                                butterfly.Setup(placementData);
                                butterfly.transform.parent = column;
                                butterfly.transform.localPosition = SharedUtils.Zero;
                                butterflies2.Add(butterfly);
                                break;
                            }
                            case PillBugsData.EBoardData.BUTTERFLY_PATH2:
                            {
                                pathOrder = new Order();
                                pathOrder.trans = column;
                                pathOrder.order = order;
                                pathButterfly2.Add(pathOrder);
                                break;
                            }
                            case PillBugsData.EBoardData.BUTTERFLY3:
                            {
                                yield return StartCoroutine(SpawnEffect(column));

                                PillBugsButterfly butterfly = SharedUtils.Instance(prefabButterfly) as PillBugsButterfly;
                                butterfly.Setup(placementData);
                                butterfly.transform.parent = column;
                                butterfly.transform.localPosition = SharedUtils.Zero;
                                butterflies3.Add(butterfly);
                                break;
                            }
                            case PillBugsData.EBoardData.BUTTERFLY_PATH3:
                            {
                                pathOrder = new Order();
                                pathOrder.trans = column;
                                pathOrder.order = order;
                                pathButterfly3.Add(pathOrder);
                                break;
                            }
                            case PillBugsData.EBoardData.BUTTERFLY4:
                            {
                                yield return StartCoroutine(SpawnEffect(column));

                                PillBugsButterfly butterfly = SharedUtils.Instance(prefabButterfly) as PillBugsButterfly;
                                butterfly.Setup(placementData);
                                butterfly.transform.parent = column;
                                butterfly.transform.localPosition = SharedUtils.Zero;
                                butterflies4.Add(butterfly);
                                break;
                            }
                            case PillBugsData.EBoardData.BUTTERFLY_PATH4:
                            {
                                pathOrder = new Order();
                                pathOrder.trans = column;
                                pathOrder.order = order;
                                pathButterfly4.Add(pathOrder);
                                break;
                            }
                            case PillBugsData.EBoardData.SPIDER1:
                            {
                                yield return StartCoroutine(SpawnEffect(column));

                                PillBugsSpider spider = SharedUtils.Instance(prefabSpider) as PillBugsSpider;
                                spider.transform.parent = column;
                                spider.transform.localPosition = SharedUtils.Zero;
                                spiders1.Add(spider);
                                break;
                            }
                            case PillBugsData.EBoardData.SPIDER_PATH1:
                            {
                                pathOrder = new Order();
                                pathOrder.trans = column;
                                pathOrder.order = order;
                                pathSpider1.Add(pathOrder);
                                break;
                            }
                            case PillBugsData.EBoardData.SPIDER2:
                            {
                                yield return StartCoroutine(SpawnEffect(column));

                                PillBugsSpider spider = SharedUtils.Instance(prefabSpider) as PillBugsSpider;
                                spider.transform.parent = column;
                                spider.transform.localPosition = SharedUtils.Zero;
                                spiders2.Add(spider);
                                break;
                            }
                            case PillBugsData.EBoardData.SPIDER_PATH2:
                            {
                                pathOrder = new Order();
                                pathOrder.trans = column;
                                pathOrder.order = order;
                                pathSpider2.Add(pathOrder);
                                break;
                            }
                            case PillBugsData.EBoardData.SPIDER3:
                            {
                                yield return StartCoroutine(SpawnEffect(column));

                                PillBugsSpider spider = SharedUtils.Instance(prefabSpider) as PillBugsSpider;
                                spider.transform.parent = column;
                                spider.transform.localPosition = SharedUtils.Zero;
                                spiders3.Add(spider);
                                break;
                            }
                            case PillBugsData.EBoardData.SPIDER_PATH3:
                            {
                                pathOrder = new Order();
                                pathOrder.trans = column;
                                pathOrder.order = order;
                                pathSpider3.Add(pathOrder);
                                break;
                            }
                            case PillBugsData.EBoardData.SPIDER4:
                            {
                                yield return StartCoroutine(SpawnEffect(column));

                                PillBugsSpider spider = SharedUtils.Instance(prefabSpider) as PillBugsSpider;
                                spider.transform.parent = column;
                                spider.transform.localPosition = SharedUtils.Zero;
                                spiders4.Add(spider);
                                break;
                            }
                            case PillBugsData.EBoardData.SPIDER_PATH4:
                            {
                                pathOrder = new Order();
                                pathOrder.trans = column;
                                pathOrder.order = order;
                                pathSpider4.Add(pathOrder);
                                break;
                            }
                            case PillBugsData.EBoardData.ANT_LEFT:
                            case PillBugsData.EBoardData.ANT_RIGHT:
                            {
                                yield return StartCoroutine(SpawnEffect(column));

                                PillBugsAntSpawner ant = SharedUtils.Instance(prefabAntSpawner) as PillBugsAntSpawner;
                                ant.Setup(placementData);
                                ant.transform.parent = column;
                                ant.transform.localPosition = SharedUtils.Zero;
                                break;
                            }
                            case PillBugsData.EBoardData.FLOWER:
                            {
                                yield return StartCoroutine(SpawnEffect(column));

                                ObstacleFlower flower = SharedUtils.Instance(prefabFlower) as ObstacleFlower;
                                SharedUtils.PlaySound("17339");
                                flower.transform.parent = column;
                                flower.transform.localPosition = SharedUtils.Zero;
                                break;
                            }
                            case PillBugsData.EBoardData.LEAF_LEFT:
                            {
                                yield return StartCoroutine(SpawnEffect(column));

                                ObstacleLeaf leafL = SharedUtils.Instance(prefabLeafL) as ObstacleLeaf;
                                SharedUtils.PlaySound("17339");
                                leafL.transform.parent = column;
                                leafL.transform.localPosition = SharedUtils.Zero;
                                break;
                            }
                            case PillBugsData.EBoardData.LEAF_RIGHT:
                            {
                                yield return StartCoroutine(SpawnEffect(column));

                                ObstacleLeaf leafR = SharedUtils.Instance(prefabLeafR) as ObstacleLeaf;
                                SharedUtils.PlaySound("17339");
                                leafR.transform.parent = column;
                                leafR.transform.localPosition = SharedUtils.Zero;
                                break;
                            }
                            // Any other non-empty value, plain PEG cells not picked above
                            // included, becomes a purple peg set up with the raw placement value.
                            default:
                            {
                                yield return StartCoroutine(SpawnEffect(column));

                                Peg peg = SharedUtils.Instance(pegPurple) as Peg;
                                peg.Setup(placement);
                                peg.transform.parent = column;
                                peg.transform.localPosition = SharedUtils.Zero;
                                break;
                            }
                        }

                        // Each non-empty cell, path cells included, adds a 0.05 second pause on
                        // top of SpawnEffect's own pause for spawned pieces.
                        yield return Wait();
                    }
                }

                pegIndex++;
            }
        }

        // Paths are handed out only after every cell has been visited, so each group's path list
        // is complete.
        yield return new WaitForEndOfFrame();

        for (int ii = 0; ii < butterflies1.Count; ++ii)
        {
            butterflies1[ii].SetPath(pathButterfly1);
        }

        for (int ii = 0; ii < spiders1.Count; ++ii)
        {
            spiders1[ii].SetPath(pathSpider1);
        }

        for (int ii = 0; ii < butterflies2.Count; ++ii)
        {
            butterflies2[ii].SetPath(pathButterfly2);
        }

        for (int ii = 0; ii < spiders2.Count; ++ii)
        {
            spiders2[ii].SetPath(pathSpider2);
        }

        
        for (int ii = 0; ii < butterflies3.Count; ++ii)
        {
            butterflies3[ii].SetPath(pathButterfly3);
        }

        for (int ii = 0; ii < spiders3.Count; ++ii)
        {
            spiders3[ii].SetPath(pathSpider3);
        }

        for (int ii = 0; ii < butterflies4.Count; ++ii)
        {
            butterflies4[ii].SetPath(pathButterfly4);
        }

        for (int ii = 0; ii < spiders4.Count; ++ii)
        {
            spiders4[ii].SetPath(pathSpider4);
        }

	    // Gameplay waits for the HUD's startup coroutine to finish.
	    yield return StartCoroutine (UI_PillBugs_HUD.instance.Startup());							

        _playLevel = true;
    }

    /// <summary>
    /// Pairs a path cell with its sequence number from the level data.
    /// </summary>
    [Serializable]
    public class Order
    {
        public int order;
        public Transform trans;
    }

    IEnumerator Wait() { yield return new WaitForSeconds(0.05f); }

    /// <summary>
    /// Shows the spawn effect at a cell, plays its sound, then pauses 0.05 seconds.
    /// </summary>
    IEnumerator SpawnEffect(Transform inTransform)
    {
        SharedUtils.Instance(prefabSpawnFX, inTransform.position, inTransform.rotation);

        SharedUtils.PlaySound("17336");

        yield return Wait();
    }

    /// <summary>
    /// Fisher–Yates shuffle in place: n walks down from Count, swapping a random index in 0 to n-1
    /// with slot n-1. It returns the same list and makes a new System.Random on each call.
    /// </summary>
    List<int> Shuffle(List<int> inList)
    {
        int n = inList.Count;

        var rng = new System.Random();
        
        while (n > 1)
        {
            int k = (rng.Next(0, n) % n);
            n--;

            int value = inList[k];
            inList[k] = inList[n];
            inList[n] = value;
        }

        return inList;
    }

    void AddPillBug()
    {
        _pillBugs++;
    }

    /// <summary>
    /// No lower bound here; MUpdate only fires while _pillBugs is above 0.
    /// </summary>
    void UsePillBug()
    {
        _pillBugs--;
    }

    /// <summary>
    /// ADD appends with no duplicate check. SUBTRACT removes one entry and destroys the bug's
    /// object, so the bug must not be used afterwards.
    /// </summary>
    public void ActivePillBugs(EActivePillBugs inMath, PillBug inPillBug)
    {
        if (inMath == EActivePillBugs.ADD)
        {
            _activePillBugs.Add(inPillBug);
        }

        if (inMath == EActivePillBugs.SUBTRACT)
        {
            _activePillBugs.Remove(inPillBug);
            Destroy(inPillBug.gameObject);
        }
    }

    /// <summary>
    /// Opens the difficulty screen and sets up saved user values; the play count is updated only on
    /// success.
    /// </summary>
    public override void MStart()
    {
        base.MStart();

        SharedUtils.SetActiveUI(UI_DifficultySelect.gameObject, true);

        MiniGameUserData.PillBugs.InitUserVars();

        UpdatePlayCountOnCondition = MiniGameBase.EWinCondition.SUCCESS;
    }

    /// <summary>
    /// Clears the hold state and destroys every bug in flight, walking backward because SUBTRACT
    /// removes entries from the list being walked. When called from MUpdate's input handling the
    /// list is already empty, so there it only resets the hold.
    /// </summary>
    void ResetGameplay()
    {
        _holding = false;
        _holdTimer = _holdTime;

        for (int p = _activePillBugs.Count - 1; p >= 0; --p)
        {
            ActivePillBugs(EActivePillBugs.SUBTRACT, _activePillBugs[p]);
        }
    }

    /// <summary>
    /// Runs once per frame while the game is active: pause skip, meter and gold-peg spawns, the end
    /// check, then tap-to-fire and hold-to-aim input.
    /// </summary>
    public override void MUpdate()
    {
        // While paused, and on the first frame after, nothing runs.
        if (IsPaused() || _wasPaused)
        {
            _wasPaused = IsPaused();

            return;
        }

        base.MUpdate();

        // Before play, keep the shooter upright.
        if (!_playLevel)
        {
            shooter.transform.eulerAngles = Vector3.zero;
            return;
        }

        _gameplayTime += Time.deltaTime;

        // Share of the target cleared: with a target of 8 and 6 blue pegs left, (8 - 6) / 8 =
        // 0.25.
        float meter = (float)(_totalBugsToHit - _pegsBlue.Count) / (float)(_totalBugsToHit);
        _meter = meter;

        // Each threshold of 25%, 50% and 75% spawns one gold peg when first reached, and _freeBugs
        // records it. A jump from below 25% straight past 75% in one frame spawns only one.
        if (_meter >= 0.75f)
        {
            if (_freeBugs != 3)
            {
                StartCoroutine(SpawnFreeBug());
                _freeBugs = 3;
            }
        }
        else if (_meter >= 0.5f)
        {
            if (_freeBugs != 2)
            {
                StartCoroutine(SpawnFreeBug());
                _freeBugs = 2;
            }
        }
        else if (_meter >= 0.25f)
        {
            if (_freeBugs != 1)
            {
                StartCoroutine(SpawnFreeBug());
                _freeBugs = 1;
            }
        }

        // The end check runs only with no bug in flight: no blue pegs left wins; otherwise, no
        // pill bugs left loses.
        if (_activePillBugs.Count == 0)
        {
            if (_pegsBlue.Count <= 0)
            {
                if (!_results)
                {
                    GameOver(EWinCondition.SUCCESS);
                }
            }
            else
            {
                if (_pillBugs == 0 && !_results)
                {
                    GameOver(EWinCondition.FAILURE);
                }
            }
        }

        // The aim guide shows only when a shot is ready.
        SharedUtils.SetActive(shooterTrajectory.gameObject, _activePillBugs.Count == 0 && _pillBugs > 0);

        // Input is ignored with no shots left or with a bug still flying.
        if (_pillBugs <= 0)
        {
            return;
        }

        if (_activePillBugs.Count > 0)
        {
            return;
        }

        bool fire = false;

        // A new press sets both touch points to the cursor and restarts the hold timer.
        if (Input.GetMouseButtonDown(0))
        {
            _touch1 = Input.mousePosition;
            _touch2 = Input.mousePosition;

            ResetGameplay();
        }

        // Releasing before the timer runs out is a tap and fires; releasing after a hold only ends
        // aiming. ResetGameplay here also clears _holding, so the aiming branch below is skipped
        // this frame.
        if (Input.GetMouseButtonUp(0))
        {
            if (_holdTimer > 0)
            {
                fire = true;
            }
            
            ResetGameplay();
        }

        // While held, the timer counts down; after 0.2 seconds the press becomes drag-to-aim.
        if (Input.GetMouseButton(0))
        {
            if (_holdTimer > 0)
            {
                _holdTimer -= Time.deltaTime;
            
                if (_holdTimer <= 0)
                {
                    _holding = true;
                }
            }
        }

        // Turns by the horizontal cursor movement since last frame times 0.2, so 50 pixels right
        // adds 10 degrees about z. A rotation more than 85 degrees from upright is rejected and
        // the shooter stays put.
        if (_holding)
        {
            _touch1 = Input.mousePosition;

            Vector2 newTouch = _touch1 - _touch2;

            Vector3 rot = shooter.transform.localEulerAngles;

            rot.z += (newTouch.x * _rotationMultiplier);

            Quaternion qua = Quaternion.identity;
            Quaternion rot2 = Quaternion.Euler(rot);

            if (Quaternion.Angle(rot2, qua) <= _maxAngle)
            {
                shooter.transform.localRotation = rot2;
            }

            _touch2 = Input.mousePosition;
        }
        else
        {
            if (fire)
            {
                // Each launch resets the blue multiplier and spends a pill bug. It spawns a bug at
                // the fire point moving along that point's forward axis at pillbugLaunchVelocity,
                // with only the x and y of that axis carried into the 2D velocity.
                bluePegMultiplier = 1;

                launcher.Fire();
            
                UsePillBug();

                Rigidbody2D pb = SharedUtils.Instance(pillBugPrefab, shooterFirePoint.position, SharedUtils.Identity) as Rigidbody2D;

                pb.velocity = shooterFirePoint.forward * pillbugLaunchVelocity;

                SharedUtils.PlaySound("1890");
            }
        }
    }

    /// <summary>
    /// Adds the end sound and turns the finish effect off after the base handling.
    /// </summary>
    public override void GameOver(EWinCondition inWinCondition)
    {
        base.GameOver(inWinCondition);

        SharedUtils.PlaySound("1883");
        PlayFireworks(false);
    }

    /// <summary>
    /// Acts only when the state changes; switching on plays a sound and starts the bonus count, and
    /// either way the finish effect follows inActive.
    /// </summary>
    public void PlayFireworks(bool inActive)
    {
        if (_playFireworks != inActive)
        {
            if (inActive)
            {
                SharedUtils.PlaySound("17338");
                StartCoroutine(ShowPillbugBonusScore());
            }

            SharedUtils.SetActive(fxFinish.gameObject, inActive);
            _playFireworks = inActive;
        }
    }

    /// <summary>
    /// Counts up one flash-up per pill bug left, each showing the chart's bonus multiplier. The
    /// guard stops a second count while one is running.
    /// </summary>
    IEnumerator ShowPillbugBonusScore()
    {
        if (_countingPillbugBonus)
        {
            yield break;
        }

        _countingPillbugBonus = true;

        MiniGameBalanceDef balanceDef = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("17985", true);
        _bonusPillbugMultiplier = balanceDef.Int;

        while (_countingPillbugBonus)
        {
            // Flash-ups come 0.1 seconds apart: with 3 bugs left, three appear over 0.3 seconds.
            // The loop then keeps polling until another call clears _countingPillbugBonus, as
            // PlayLevelCoroutine does.
            if (_countedBonusPillBugs < pillBugs)
            {
                _countedBonusPillBugs++;

                UILabel_Flashup flashUp = Instantiate<UILabel_Flashup>(scoreBonusValue);
                if (flashUp)
                {
                    SharedUtils.SetParentUI(flashUp.transform, scoreBonusValue.transform.parent);
                    flashUp.transform.localPosition = Vector3.zero;
                    flashUp.transform.localScale = Vector3.one;

                    flashUp.ShowFlashup(_bonusPillbugMultiplier.ToString());

                    if (AudioManager.instance)
                    {
                        AudioManager.instance.PlaySound("17923", new Vector3(), null, 0, true, null, null, true);
                    }
                }
            }

            yield return new WaitForSeconds(0.1f);
        }

        _countingPillbugBonus = false;
    }

    /// <summary>
    /// On a win, plays the success sound and shows the fun-fact popup.
    /// </summary>
    public override void Success()
    {
        base.Success();

        SharedUtils.PlaySound("1886");
        SetHasPlayed();
        OpenUI(EUI.FACTS);
    }

    /// <summary>
    /// On a loss, plays the end sound and shows the same fun-fact popup.
    /// </summary>
    public override void Failure()
    {
        base.Failure();

        SharedUtils.PlaySound("1883");
        OpenUI(EUI.FACTS);
    }

    /// <summary>
    /// Replays the level last started, with the current difficulty.
    /// </summary>
    public override void Replay()
    {
        base.Replay();

        PlayLevel(_levelOrder, _levelIndex);
    }
 
    public override void ExitGame()
    {
        base.ExitGame();
    }

    void SetHasPlayed()
    {
    }

    /// <summary>
    /// Stores 1, 2 or 3 for the next PlayLevelCoroutine and moves on to level select.
    /// </summary>
    public void SetDifficulty(int inDifficulty)
    {
        _difficulty = inDifficulty;
        OpenUI(EUI.LEVEL_SELECT);
    }

    /// <summary>
    /// Switches the visible screen. Every call stops gameplay, and opening the HUD rebuilds the
    /// board.
    /// </summary>
    public void OpenUI(EUI inUI)
    {
        switch(inUI)
        {
            case EUI.DIFFICULTY:
                SharedUtils.SetActive(level, false);
                SharedUtils.SetActiveUI(UI_HUD.gameObject, false);
                SharedUtils.SetActiveUI(UI_Results.gameObject, false);
                SharedUtils.SetActiveUI(UI_LevelSelect.gameObject, false);
                SharedUtils.SetActiveUI(UI_DifficultySelect.gameObject, true);
                _results = false;
                break;

            // The HUD is turned off with the rest, then back on, and the level object is shown.
            case EUI.HUD:
                SharedUtils.SetActiveUI(UI_HUD.gameObject, false);
                SharedUtils.SetActiveUI(UI_Results.gameObject, false);
                SharedUtils.SetActiveUI(UI_LevelSelect.gameObject, false);
                SharedUtils.SetActiveUI(UI_DifficultySelect.gameObject, false);
                SharedUtils.SetActiveUI(UI_HUD.gameObject, true);
                SharedUtils.SetActive(level, true);
                _results = false;
                break;

            case EUI.LEVEL_SELECT:
                SharedUtils.SetActive(level, false);
                SharedUtils.SetActiveUI(UI_HUD.gameObject, false);
                SharedUtils.SetActiveUI(UI_Results.gameObject, false);
                SharedUtils.SetActiveUI(UI_DifficultySelect.gameObject, false);
                SharedUtils.SetActiveUI(UI_LevelSelect.gameObject, true);
                _results = false;
                break;

            // RESULTS only asks the results panel to fill in and marks _results; the other panels
            // stay as they are.
            case EUI.RESULTS:
                UI_Results.Results();
                _results = true;
                break;

            case EUI.FACTS:
                MiniGamePopupUIManager.PopupResultSingleLevelFunFact();
                break;
        }

        // Opening the HUD starts SetupBoard, which sets _playLevel back to true once the board is
        // built.
        _playLevel = false;
        if (inUI == EUI.HUD)
        {
            StartCoroutine(SetupBoard());
        }
    }
}
