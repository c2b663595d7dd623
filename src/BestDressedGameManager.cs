/*
 * Runs the client side of a networked dress-up minigame with up to ten podium slots, where players
 * customize avatars against a timer, vote for each other, and then see ranked trophies and points.
 * Server messages arrive through OnMinigameMessage, which fills _players, _aiPlayers and
 * _resultsInfo and calls setNewState. The PlayGame coroutine runs every frame: it counts down the
 * shared _stageTimer and advances the timed states when that timer reaches zero. setNewState does
 * the entry work for each GameState (music, UI, customizer, stage lighting), while setupAvatars
 * and spawnAvatarCallback create avatars and seat them on named slot transforms. MStart must run
 * first, because it subscribes the network listeners and starts the coroutine chain.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BestDressedGameManager : MiniGameBase
{
    /// <summary>
    /// MAX_PLAYERS is the number of podium slots and the size of the player, AI and per-type trophy
    /// arrays; it is also the threshold for the countdown label's zero padding and for the
    /// two-digit slot names. ITEMS_PER_ROUND, which is 50, is used as the point award for
    /// normalized rank 5 in showResultsDlg.
    /// </summary>
    private const int MAX_PLAYERS = 10, ITEMS_PER_ROUND = 50;

	/// <summary>
	/// The declaration order is part of the logic. setupAvatars and spawnAvatarCallback compare
	/// states with &lt;, &lt;= and &gt;, so moving a member changes which states allow avatar
	/// spawning, seating and the "go" handshake.
	/// </summary>
	private enum GameState
	{
		WAITING_FOR_START_STATE,
		WAITING_FOR_ITEM_LIST_STATE,
		WAITING_FOR_AVATARS_STATE,
		WAITING_FOR_COSTUMES_STATE,
        GAME_READY_STATE,
		ROUND_INTRO_STATE,
		ROUND_INTRO_ENDING_STATE,
		ROUND_STARTED_STATE,
        VOTING_READY,
        VOTING_STATE,
		RESULTS_END_ROUND_STATE,
        RESULTS_SHOW_WINNERS_STATE,
        RESULTS_3RD_PLACE_STATE,
        RESULTS_2ND_PLACE_STATE,
        RESULTS_1ST_PLACE_STATE,
        RESULTS_DISCO_LIGHTS_STATE,
        RESULTS_SHOW_RESULTS,
	}

    /// <summary>
    /// Cast to int to index _trophyPool, so GOLD, SILVER and BRONZE map to rows 0, 1 and 2 by
    /// declaration order.
    /// </summary>
    private enum TROPHY_TYPE
    {
        GOLD,
        SILVER,
        BRONZE,
    }

	public Camera gameCamera;
    /// <summary>
    /// Must hold children named Avatar_Pos_01 through Avatar_Pos_09 and Avatar_Pos_10;
    /// positionAvatar and showTrophy look slots up by these names.
    /// </summary>
    public GameObject _avatarPositions;
    /// <summary>
    /// cameraPop and fancyLights are switched off and then on in setNewState, so Unity runs their
    /// disable and enable handling again on each voting or disco-lights entry.
    /// </summary>
    public GameObject cameraPop;
    /// <summary>
    /// The first material of arches and ground gets its _Color set to white when voting starts, and
    /// to black at round end and on final results.
    /// </summary>
    public GameObject arches;
    public GameObject ground;
    /// <summary>
    /// Prefabs cloned by getTrophy into _trophyPool. Each clone needs a third child, and that child
    /// needs a child of its own, because showTrophy enables GetChild(2) and then its GetChild(0).
    /// </summary>
    public GameObject trophy1st;
    public GameObject trophy2nd;
    public GameObject trophy3rd;
    public GameObject fancyLights;
    public BestDressedUIManager uiManager;

    /// <summary>
    /// Changed only through setNewState, which runs the entry work once per transition; assigning
    /// this field directly would skip that work.
    /// </summary>
    private BestDressedGameManager.GameState _gameState = GameState.WAITING_FOR_START_STATE;

	/// <summary>
	/// Set by ExitGame. PlayGame's loop ends when it becomes true, and ExitGame uses it so that
	/// unsubscribing and base.ExitGame happen only once.
	/// </summary>
	public bool _gameFinished = false;
	/// <summary>
	/// Set from outside this class. On the next frame PlayGame moves the request onto the local
	/// player's own flag, so _players[_myPlayerId] must exist by then.
	/// </summary>
	public bool _checkForFinishedBuildingAccessories;

    /// <summary>
    /// Created on first use by getTrophy as three rows of MAX_PLAYERS slots, one row per
    /// TROPHY_TYPE. Trophies are reused by deactivating them, not destroyed.
    /// </summary>
    private GameObject[][] _trophyPool;

    /// <summary>
    /// Indexed by player id 0 to 9, which is also the podium slot a human sits on; null means no
    /// player holds that slot.
    /// </summary>
    private BestDressedGameManager.BestDressedPlayerData[] _players;
    /// <summary>
    /// AI entries are created on "go" at indexes 0 up to the count sent. An AI seated during round
    /// setup gets a positionIndex equal to its own index, and -1 means it is hidden for the round.
    /// </summary>
    private BestDressedGameManager.BestDressedPlayerData[] _aiPlayers;
    /// <summary>
    /// Rebuilt each round from "sr", sorted by votes in descending order and given dense rankings;
    /// read by the trophy states and by showResultsDlg.
    /// </summary>
    private BestDressedGameManager.BestDressedResultObject[] _resultsInfo;

    /// <summary>
    /// Lookup table indexed by the server's AI picks; "go" stores the negated entry as the AI's
    /// dbId.
    /// </summary>
    private int[] _aiDefIDs = {
        // UK
        8, 15, 16, 5, 17,
        // PC
        7, 6, 13, 18, 1, 4,
    };
    /// <summary>
    /// Null until the first "go" message. Once it is non-null, a repeated "go" does not create the
    /// AI players again.
    /// </summary>
    private int[] _aiServerPicks;
    /// <summary>
    /// Display names per AI index, taken from "go"; used for AI avatars and by showResultsDlg
    /// through aiIndex.
    /// </summary>
    private string[] _aiServerNames;

	/// <summary>
	/// Id of the avatar whose spawn callback is still pending, or -1 when none is. Human ids are 0
	/// to 9 and AI ids are negative, which is how spawnAvatarCallback tells them apart.
	/// </summary>
	private int _playerID_WaitingForData;
    /// <summary>
    /// Random countdown between AI emote attempts in PlayGame. _aiCurrentEmoteIndex keeps the
    /// round-robin position between attempts, and round intro resets both.
    /// </summary>
    private float _aiEmoteTimer;
    private int _aiCurrentEmoteIndex;

	/// <summary>
	/// _myPlayerId is the slot id whose sfsId matches the local user's in the "ms" roster.
	/// </summary>
	private int _myPlayerId, _mySfsId;
	/// <summary>
	/// _stageTimer is the one countdown shared by all timed states. _roundTimer and _votingTime
	/// hold the durations the server sends, copied into it when customizing and voting begin.
	/// </summary>
	private float _stageTimer, _roundTimer, _votingTime;
	/// <summary>
	/// Holds the lowest whole-second value shown so far on the customization countdown.
	/// </summary>
	private int _lastTimerValue;
	/// <summary>
	/// Cursor into _resultsInfo for the trophy states. showTrophy runs it to the end, and entering
	/// each trophy state resets it to 0.
	/// </summary>
	private int _currentResultsIndex;
	private uint _numPlayers;
	/// <summary>
	/// Theme id from "ri"; its decimal string is used as the localization key for the theme text.
	/// </summary>
	private int _theme;
    /// <summary>
    /// Cooldown for sendEmote, counted down in PlayGame.
    /// </summary>
    private float _lastEmoteTimer;
    /// <summary>
    /// Makes the countdown blink tween group start only once per customizing round; openCustomizer
    /// clears it.
    /// </summary>
    private bool _timerBlinking;
	/// <summary>
	/// Loaded in Init. Positions in this list are the accessory indexes that "pi" messages carry,
	/// and customizeAI draws from it.
	/// </summary>
	private List<AvatarAccessoryInfo>_avatarAccessories;

    /// <summary>
    /// Handle to the current state music, so each state can stop the previous track before it
    /// starts another.
    /// </summary>
    private RuntimeAudioObject _currentMusic;

	/// <summary>
	/// Per-slot data for a human or AI contestant. For AI, a positionIndex of -1 means unseated;
	/// for humans, _active marks who takes part in the current round. dark records whether the
	/// avatar is currently shown unlit.
	/// </summary>
	class BestDressedPlayerData
	{
		public int pId;
        public int positionIndex;
		public int sfsId;
        public int dbId;
        public bool _active;
        public bool dark;
        public string customAvId;

        /// <summary>
        /// Set when new accessories are applied; checkForFinishedBuildingAccessories clears it once
        /// the actor reports that the build has finished.
        /// </summary>
        public bool checkForFinishedBuildingAccessories;

		public AvatarBase avtView;

        public string playerName;

        #region Constructor
        /// <summary>
        /// Defaults mark the entry as unseated and inactive, with custom avatar id "-1".
        /// </summary>
        public BestDressedPlayerData()
        {
            positionIndex = -1;
            _active = false;
            customAvId = "-1";
        }
        #endregion

		/// <summary>
		/// Destroys the avatar's GameObject if there is one and marks the entry inactive. The entry
		/// stays in its array unless the caller sets it to null.
		/// </summary>
		public void Kill ()
		{
			if(avtView != null)
				GameObject.Destroy(avtView.gameObject);
			
			_active = false;
		}
	}

	/// <summary>
	/// One row of a round's results. For humans, pID is the player id; for AI, it is the podium
	/// slot, and aiIndex indexes _aiServerNames. ranking is the 1-based dense rank set in "sr", so
	/// equal vote counts share a rank.
	/// </summary>
	struct BestDressedResultObject
	{
		public bool isAI;
		public int pID;
        public int dbID;
        public int votes;
        public int votedCount;
        public int aiIndex;
        public int ranking;
	};

	public UI_AvatarCustomizer avatarCustomizer;
	public bool customizerActive;

	/// <summary>
	/// The local player's avatar and its info; setupAvatars sets them when it creates that avatar.
	/// </summary>
	public AvatarInfo bestDressedAvatarInfo
	{
		get; private set;
	}

	public AvatarBase bestDressedAvatar 
	{
		get; private set;
	}
	
	/// <summary>
	/// Subscribes one handler to all three network message types before Init starts GameFlow, so
	/// the handler is already in place when GameFlow starts the server-side minigame.
	/// </summary>
	public override void MStart()
	{
		base.MStart();
		
		MessageDispatcher.AddListener("Network.ms", OnMinigameMessage);

        MessageDispatcher.AddListener("Network.mm", OnMinigameMessage);
		MessageDispatcher.AddListener("Network.ml", OnMinigameMessage);
		

		Init();
	}

	/// <summary>
	/// Sizes every per-slot array to MAX_PLAYERS, clears the pending-spawn id and loads the
	/// accessory list, then starts GameFlow.
	/// </summary>
	private void Init()
	{
		ExitGameIfFocusChange = true;
		
        _players = new BestDressedPlayerData[MAX_PLAYERS];
        _aiPlayers = new BestDressedPlayerData[MAX_PLAYERS];
		_gameTime = 0f;

		_playerID_WaitingForData = -1;
		
		_lastEmoteTimer = 0f;

        _avatarAccessories = SharedUtils.GetAvatarItemsBestDressed();
        StartCoroutine(GameFlow());
	}
	
	/// <summary>
	/// Waits until the main scene, Core and the level are loaded and the HUD exists, then waits one
	/// more end of frame before starting the server-side minigame and showing the close button.
	/// </summary>
	IEnumerator GameFlow()
	{
        while (!LevelManager.mainSceneLoaded ||
               !Core.loaded ||
               !LevelManager.instance.levelLoaded)
        {
            yield return null;
        }

        while (UI_HUD.instance == null)
        {
            yield return null;
        }

        yield return new WaitForEndOfFrame();

        MinigameXtHandler.Start(miniGameID);
        uiManager.ShowCloseButton();

		// Yielding the nested coroutine suspends GameFlow until PlayGame's loop exits, which
		// happens when _gameFinished is set.
		yield return StartCoroutine(PlayGame());
		
		EndPlayGame();
		
		yield return new WaitForSeconds(0.5f);
	}

    /// <summary>
    /// Per-frame driver. In order, it handles AI emotes, the emote cooldown, accessory-build
    /// checks, state changes that wait on _stageTimer, and the countdown itself. Transitions are
    /// checked before the timer is decremented, so a state whose timer reaches zero in this frame
    /// advances on the next frame.
    /// </summary>
    IEnumerator PlayGame()
	{
		_gameFinished = false;
		while(!_gameFinished)
		{
            // Play AI Emote Checker
            _aiEmoteTimer -= Time.deltaTime;
            // During voting and results, a due emote timer starts a round-robin scan over the AI
            // slots from _aiCurrentEmoteIndex. Each seated AI gets a 15 percent chance; the first
            // success shows emote 0, 1 or 2 above its slot and ends the scan. The next attempt
            // comes after a random 0 to 6 seconds, so at most one AI emotes per attempt.
            if (_aiEmoteTimer <= 0)
            {
                switch (_gameState)
                {
                    case BestDressedGameManager.GameState.VOTING_READY:
                    case BestDressedGameManager.GameState.VOTING_STATE:
                    case BestDressedGameManager.GameState.RESULTS_END_ROUND_STATE:
                    case BestDressedGameManager.GameState.RESULTS_SHOW_WINNERS_STATE:
                    case BestDressedGameManager.GameState.RESULTS_3RD_PLACE_STATE:
                    case BestDressedGameManager.GameState.RESULTS_2ND_PLACE_STATE:
                    case BestDressedGameManager.GameState.RESULTS_1ST_PLACE_STATE:
                    case BestDressedGameManager.GameState.RESULTS_DISCO_LIGHTS_STATE:
                        int counter = 0;
                        while (counter < _aiPlayers.Length) 
                        {
                            BestDressedPlayerData ai_player = _aiPlayers[_aiCurrentEmoteIndex];
                            _aiCurrentEmoteIndex++;
                            if (_aiCurrentEmoteIndex >= _aiPlayers.Length)
                            {
                                _aiCurrentEmoteIndex = 0;
                            }
                            
                            if (ai_player != null && ai_player.positionIndex >= 0)
                            {
                                if ((UnityEngine.Random.value * 100) < 15f)
                                {
                                    int emote = UnityEngine.Random.Range(0,3);
                                    uiManager.showEmote(emote, ai_player.positionIndex);
                                    break;
                                }
                            }
                            counter++;
                        }
                        break;
                }

                _aiEmoteTimer = UnityEngine.Random.value * 6;
            }

            // Counts down only while positive; sendEmote treats zero or below as ready.
            if (_lastEmoteTimer > 0)
            {
                _lastEmoteTimer -= Time.deltaTime;
            }

			// Moves the outside request onto the local player's flag, so the shared check below
			// handles the local avatar like every other one.
			if (_checkForFinishedBuildingAccessories == true)
			{
				_checkForFinishedBuildingAccessories = false;
				_players[_myPlayerId].checkForFinishedBuildingAccessories = true;
			}
			
			checkForFinishedBuildingAccessories();
			
            // ROUND_INTRO_ENDING waits for what remains of the 2 seconds set in "ri". VOTING_READY
            // moves on at the next frame. END_ROUND moves on as soon as the timer is at zero.
            // SHOW_WINNERS waits its 4 seconds and DISCO_LIGHTS its 3 seconds.
            switch (_gameState)
            {
                case BestDressedGameManager.GameState.ROUND_INTRO_ENDING_STATE:
                    if (_stageTimer <= 0)
                    {
                        setNewState(BestDressedGameManager.GameState.ROUND_STARTED_STATE);
                    }
                    break;
                case BestDressedGameManager.GameState.VOTING_READY:
                    // Something is just too slow if I don't just go to this state directly after the GAME_READY state.
                    setNewState(BestDressedGameManager.GameState.VOTING_STATE);
                    break;
                case BestDressedGameManager.GameState.RESULTS_END_ROUND_STATE:
                    if (_stageTimer <= 0)
                    {
                        setNewState(BestDressedGameManager.GameState.RESULTS_SHOW_WINNERS_STATE);
                    }
                    break;
                case BestDressedGameManager.GameState.RESULTS_SHOW_WINNERS_STATE:
                    if (_stageTimer <= 0)
                    {
                        SingletonManagerBase<AudioManager>.instance.PlaySound("26649");
                        setNewState(BestDressedGameManager.GameState.RESULTS_1ST_PLACE_STATE);
                    }
                    break;
                case BestDressedGameManager.GameState.RESULTS_DISCO_LIGHTS_STATE:
                    if (_stageTimer <= 0)
                    {
                        setNewState(BestDressedGameManager.GameState.RESULTS_SHOW_RESULTS);
                    }
                    break;
            }

			// Timed actions run only inside this block. Each zero-time action in the switch below
			// therefore fires once, on the frame the timer crosses from positive to zero.
			if(_stageTimer > 0)
			{
                // Update the timer
                _stageTimer -= Time.deltaTime;
                if(_stageTimer < 0)
                    _stageTimer = 0f;

                if(customizerActive == true)
                {
                    // Shows whole seconds rounded up. With 9.3 seconds left it shows "10"; with
                    // 8.7 it shows "09" and starts blink tween group 55 once.
                    int timeLeft = (int)_stageTimer + 1;
                    if (timeLeft < MAX_PLAYERS)
                    {
                        uiManager.label_TimeCount_customizatinScreen.text = "0" + timeLeft;

                        if (timeLeft <= 9 &&
                            _timerBlinking == false)
                        {
                            _timerBlinking = true;
                            UIUtils.PlayTweenGroup(uiManager.gameObject, 55, true, true);
                        }
                    }
                    else
                    {
                        uiManager.label_TimeCount_customizatinScreen.text = timeLeft.ToString();
                    }

                    // Keeps _lastTimerValue at the smallest value seen so far.
                    if (_lastTimerValue - timeLeft >= 0)
                    {
                        _lastTimerValue = timeLeft;
                    }
                }

                // The voting label uses the same rounding up, but without zero padding.
                if(_gameState == GameState.VOTING_STATE)
                {
                    int timeLeft = (int)_stageTimer + 1;
                    uiManager.label_TimeCount.text = timeLeft.ToString();
                }

                if(_stageTimer <= 0f)
                {
                    // ROUND_STARTED and VOTING_STATE end their phase locally and report to the
                    // server. Each place state alternates: after its 0.5 seconds, showTrophy
                    // handles every result of that rank and sets another 0.5 seconds. When that
                    // runs out the cursor is at the end, so the state goes from 1st to 2nd to 3rd
                    // and then to the disco lights.
                    switch(_gameState)
                    {
                        case GameState.ROUND_INTRO_STATE:
                            break;
                        case GameState.ROUND_STARTED_STATE:
                            SingletonManagerBase<AudioManager>.instance.PlaySound("26560");
                            clientEndsRound();
                            break;
                        case BestDressedGameManager.GameState.VOTING_STATE:
                            SingletonManagerBase<AudioManager>.instance.PlaySound("26560");
                            clientEndsVoting();
                            break;
                        case BestDressedGameManager.GameState.RESULTS_3RD_PLACE_STATE:
                            {
                                if (_currentResultsIndex < _resultsInfo.Length)
                                {
                                    showTrophy(3, BestDressedGameManager.TROPHY_TYPE.BRONZE);
                                }
                                else
                                {
                                    setNewState(BestDressedGameManager.GameState.RESULTS_DISCO_LIGHTS_STATE);
                                }
                            }
                            break;
                        case BestDressedGameManager.GameState.RESULTS_2ND_PLACE_STATE:
                            {
                                if (_currentResultsIndex < _resultsInfo.Length)
                                {
                                    showTrophy(2, BestDressedGameManager.TROPHY_TYPE.SILVER);
                                }
                                else
                                {
                                    setNewState(BestDressedGameManager.GameState.RESULTS_3RD_PLACE_STATE);
                                }
                            }
                            break;
                        case BestDressedGameManager.GameState.RESULTS_1ST_PLACE_STATE:
                            {
                                if (_currentResultsIndex < _resultsInfo.Length)
                                {
                                    showTrophy(1, BestDressedGameManager.TROPHY_TYPE.GOLD);
                                }
                                else
                                {
                                    setNewState(BestDressedGameManager.GameState.RESULTS_2ND_PLACE_STATE);
                                }
                            }
                            break;
                    }
                }
			}
			yield return null;
		}		
	}
	
	/// <summary>
	/// For each human and AI whose flagged accessory build has finished, clears the flag. If the
	/// player is currently dark, it applies the black probe colour again and turns off effects, so
	/// the newly built accessories match the unlit look.
	/// </summary>
	void checkForFinishedBuildingAccessories()
	{
        // Check for real players
        foreach (BestDressedPlayerData player in _players)
		{
            if (player != null &&
                player.avtView &&
				player.checkForFinishedBuildingAccessories == true &&
				player.avtView.actor.finishedBuildingAccessories == true)
			{
				player.checkForFinishedBuildingAccessories = false;

				if (player.dark)
				{
					player.avtView.actor.SetAccessoryProbeColor(Color.black);

                    player.avtView.transform.SetActiveFXRecursively(false);
				}
			}
		}

        // Check for AI players
        foreach (BestDressedPlayerData player in _aiPlayers)
        {
            if (player != null &&
                player.avtView &&
                player.checkForFinishedBuildingAccessories == true &&
                player.avtView.actor.finishedBuildingAccessories == true)
            {
                player.checkForFinishedBuildingAccessories = false;

                if (player.dark)
                {
                    player.avtView.actor.SetAccessoryProbeColor(Color.black);

                    player.avtView.transform.SetActiveFXRecursively(false);
                }
            }
        }

	}
	
    /// <summary>
    /// Scans the rest of the results array for entries with the given ranking, so every tied entry
    /// gets a trophy. Each one gets a pooled trophy parented at its slot, lit podium and UV lights,
    /// a dance and lighting. The array is always run to its end, and the new 0.5 second timer lets
    /// the caller's next zero-time check move to the next place.
    /// </summary>
    private void showTrophy(int ranking, BestDressedGameManager.TROPHY_TYPE type)
	{
		bool displayTimer = false;
		while(_currentResultsIndex < _resultsInfo.Length)
		{
            if (_resultsInfo[_currentResultsIndex].ranking == ranking)
			{
                // Slot names are two-digit: pID 2 gives Avatar_Pos_03, and pID 9 gives
                // Avatar_Pos_10.
                if (_resultsInfo[_currentResultsIndex].pID < MAX_PLAYERS)
				{
					GameObject trophy = getTrophy(type);
					
                        int avtID = _resultsInfo[_currentResultsIndex].pID;
                        Transform parentTransform = _avatarPositions.transform.Find("Avatar_Pos_" + ((avtID+1) == MAX_PLAYERS ? "10" : "0" + (avtID+1)));
					
					SharedUtils.SetActive(trophy, true);
					trophy.transform.parent = parentTransform;
					trophy.transform.localRotation = Quaternion.identity;
					trophy.transform.localPosition = Vector3.zero;
					trophy.transform.localScale = Vector3.one;

                    // Enables the trophy's third child and that child's first child.
                    Transform toggleTransform = trophy.transform.GetChild(2);
                    toggleTransform.gameObject.SetActive(true);
                    toggleTransform = toggleTransform.GetChild(0);
                    toggleTransform.gameObject.SetActive(true);

                    uiManager.lightPodium(avtID);

                    uiManager.showUVLights(avtID);

                    displayTimer = true;
				}
                // For AI results, pID is the seat, which equals the AI's array index, so it can
                // index _aiPlayers directly.
                if (_resultsInfo[_currentResultsIndex].isAI == true)
				{
                    if (_aiPlayers[_resultsInfo[_currentResultsIndex].pID] != null &&
                        _aiPlayers[_resultsInfo[_currentResultsIndex].pID].avtView != null)
                    {
                        _aiPlayers[_resultsInfo[_currentResultsIndex].pID].avtView.actor.PlayAnim("Dance", false, false);
                        lightenPlayer(_aiPlayers[_resultsInfo[_currentResultsIndex].pID]);
                    }
				}
                else
                {
                    if (_players[_resultsInfo[_currentResultsIndex].pID] != null &&
                        _players[_resultsInfo[_currentResultsIndex].pID].avtView)
                    {
                        _players[_resultsInfo[_currentResultsIndex].pID].avtView.actor.PlayAnim("Dance", false, false);
                        lightenPlayer(_players[_resultsInfo[_currentResultsIndex].pID]);
                    }
				}
			}
			
			_currentResultsIndex++;
		}
		
		// The sounds play only if at least one trophy was placed for this rank.
		if(displayTimer == true)
		{
			SingletonManagerBase<AudioManager>.instance.PlaySound("26546");
			SingletonManagerBase<AudioManager>.instance.PlaySound("26544");
		}
		_stageTimer = 0.5f;
	}
	
	/// <summary>
	/// Deactivates every pooled trophy, so getTrophy can hand them out again in a later round.
	/// </summary>
	private void hideTrophies()
	{
		for(int i = 0; i < 3; i++)
        {
		        foreach(GameObject trophy in _trophyPool[i])
		        {
			        if(trophy)
			        {
				        SharedUtils.SetActive(trophy, false);
			        }
		        }
        }
	}

    /// <summary>
    /// Returns the first inactive trophy of the type, or clones the matching prefab into the first
    /// empty slot; active trophies are skipped. Returns null only when all MAX_PLAYERS trophies of
    /// that type are active.
    /// </summary>
    private GameObject getTrophy(TROPHY_TYPE type)
    {
        if (_trophyPool == null)
        {
            _trophyPool = new GameObject[3][];
            _trophyPool[(int)TROPHY_TYPE.GOLD] = new GameObject[MAX_PLAYERS];
            _trophyPool[(int)TROPHY_TYPE.SILVER] = new GameObject[MAX_PLAYERS];
            _trophyPool[(int)TROPHY_TYPE.BRONZE] = new GameObject[MAX_PLAYERS];
        }

        GameObject[] listAll = _trophyPool[(int)type];

        for (int i = 0; i < listAll.Length; ++i)
        {
            GameObject go = listAll[i];
            if (go)
            {
                if (!go.activeSelf)
                {
                    return go;
                }
            }
            else
            {
                if (type == TROPHY_TYPE.GOLD)
                {
                    listAll[i] = SharedUtils.Instance(trophy1st) as GameObject;
                }
                else if (type == TROPHY_TYPE.SILVER)
                {
                    listAll[i] = SharedUtils.Instance(trophy2nd) as GameObject;
                }
                else
                {
                    listAll[i] = SharedUtils.Instance(trophy3rd) as GameObject;
                }

                return listAll[i];
            }
        }

        return null;
    }
    
    /// <summary>
    /// Runs when the customization timer reaches zero: stops the timer, reports "re" to the server
    /// and closes the customizer on the non-demo path.
    /// </summary>
    public void clientEndsRound()
	{
		_stageTimer = 0;
		
        MinigameXtHandler.SendMessage(miniGameID, new string[] { "re" });
		
		closeCustomizer(false);
	}
	
    /// <summary>
    /// Ends voting locally, either from a vote button (playerVoted is the slot) or on timeout (-1).
    /// Hides the voting UI, then sends the votes of all seated AI together with the local vote in
    /// one "ve" message.
    /// </summary>
    void clientEndsVoting(int playerVoted = -1)
	{
        if (playerVoted >= 0)
        {
            SingletonManagerBase<AudioManager>.instance.PlaySound("17929");
        }

        uiManager.label_instruction.gameObject.SetActive(false); 
        uiManager.label_instruction_centered.gameObject.SetActive(true); 
        uiManager.label_theme.gameObject.SetActive(false);
		_stageTimer = 0;
		
        uiManager.hideTimer();
        uiManager.hideVoteButtons();
		
		// Message layout: "ve", the number of AI entries, then for each AI its index followed by
		// "2" and a slot for an AI target, "1" and a slot for an active human target, or "0" for
		// no vote. The local vote uses the same tags at the end.
		List<string> toSend = new List<string>();
        int numPlayerSendResults = 0;
		toSend.Add("ve");
		toSend.Add(string.Empty);

        // Send AI votes
        for (int i = 0; i < _aiPlayers.Length; i++)
        {
            if(_aiPlayers[i] != null && 
                _aiPlayers[i].positionIndex >= 0)
            {
                // Scales Random.value by 10 and truncates it to pick the target slot; whoever sits
                // on that slot decides the tag.
                int index = (int)(UnityEngine.Random.value * 10f); // random
                
                numPlayerSendResults++;
                
                toSend.Add(i.ToString());
                if (_aiPlayers[index] != null &&
                    _aiPlayers[index].positionIndex >= 0)
                {
                    toSend.Add("2");
                    toSend.Add(index.ToString());
                }
                else if (_players[index] != null &&
                        _players[index]._active == true)
                {
                    toSend.Add("1");
                    toSend.Add(index.ToString());
                }
                else
                {
                    toSend.Add("0");
                }

            }
        }

        // Update numPlayerSendResults in message going out
        toSend[1] = numPlayerSendResults.ToString();

		// An AI seated on the voted slot has a positionIndex equal to that slot, which is how the
		// local vote is tagged as an AI vote rather than a human one.
		if(playerVoted > -1)
        {
            if (_aiPlayers[playerVoted] != null && _aiPlayers[playerVoted].positionIndex == playerVoted)
            {
                toSend.Add("2");
            }
            else
            {
                toSend.Add("1");
            }
			toSend.Add(playerVoted.ToString());
		}
		else
			toSend.Add("0");
		
        MinigameXtHandler.SendMessage(miniGameID, toSend.ToArray());
	}
	
    /// <summary>
    /// Each button handler maps its 1-based name to a 0-based slot, so voteForPlayer3 votes for
    /// slot 2.
    /// </summary>
    public void voteForPlayer1()
    {
        clientEndsVoting(0);
    }
    
    public void voteForPlayer2()
    {
        clientEndsVoting(1);
    }
    
    public void voteForPlayer3()
    {
        clientEndsVoting(2);
    }
    
    public void voteForPlayer4()
    {
        clientEndsVoting(3);
    }
    
    public void voteForPlayer5()
    {
        clientEndsVoting(4);
    }
    
    public void voteForPlayer6()
    {
        clientEndsVoting(5);
    }
    
    public void voteForPlayer7()
    {
        clientEndsVoting(6);
    }
    
    public void voteForPlayer8()
    {
        clientEndsVoting(7);
    }
    
    public void voteForPlayer9()
    {
        clientEndsVoting(8);
    }
    
    public void voteForPlayer10()
    {
        clientEndsVoting(9);
    }

    /// <summary>
    /// demoMode true is the practice customizer shown on GAME_READY; false is the timed round. The
    /// window is opened once, and its callback keeps the reference. Later calls turn the viewer
    /// camera and the customizer's first child back on, which closeCustomizer turned off.
    /// </summary>
    public void openCustomizer(bool demoMode, int category)
	{
		if(avatarCustomizer == null)
		{
            WindowManager.OpenWindow("UI_Window_AvatarCustomize", delegate(FENSANOR.NGUI.UIWindow w)
            {
                avatarCustomizer = w as UI_AvatarCustomizer;
                if (avatarCustomizer)
                {
                    avatarCustomizer.SetBestDressedPractice(demoMode);
                }
            });
		}
		else
		{
            UI_AvatarViewer.instance.camViewer.gameObject.SetActive(true);
            avatarCustomizer.gameObject.transform.GetChild(0).gameObject.SetActive(true);
			avatarCustomizer.SetBestDressedPractice(demoMode);
			UI_Window_AvatarClothing.instance.UpdateAccessoryItemVisuals();
		}
		
		uiManager.HideCloseButton();
		
		// For a timed round, this enables the countdown in PlayGame and shows the theme. It also
		// rewinds and disables the tweens in group 55, so the timer starts steady.
		if(demoMode == false)
		{
            customizerActive = true;
            uiManager.showCustomizerUI(LocalizationChartData.GetString(_theme.ToString()));
            _timerBlinking = false;
            UITweener[] timerTweeners = uiManager.grp_Timer_customizationScreen.GetComponents<UITweener>();
            foreach (UITweener tweener in timerTweeners)
            {
                if (tweener.tweenGroup == 55)
                {
                    tweener.enabled = false;
                    tweener.ResetToBeginning();
                }
            }
		}
	}
	
	/// <summary>
	/// Hides the viewer camera and the customizer's first child instead of closing the window, so
	/// openCustomizer can reuse it. Only a non-demo close plays the confirm sound and calls
	/// BestDressedConfirmClose, so that path expects the customizer window to have been opened.
	/// </summary>
	private void closeCustomizer(bool demoMode)
	{
        if(avatarCustomizer)
        {
            UI_AvatarViewer.instance.camViewer.gameObject.SetActive(false);
            avatarCustomizer.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
		
		if(demoMode == false)
		{
			SingletonManagerBase<AudioManager>.instance.PlaySound("26550");
			avatarCustomizer.BestDressedConfirmClose();
		}
		
		uiManager.ShowCloseButton();
        uiManager.hideExitConfirmation();
        uiManager.hideCustomizerUI();
        uiManager.hideDressedYourBestConfirmation();
		customizerActive = false;        
	}
	
	/// <summary>
	/// Runs when an avatar finishes spawning. A non-negative pending id is a human, placed on the
	/// slot equal to its id while the state is at or before GAME_READY. A negative id is an AI,
	/// placed only if it is already seated. The pending id is then cleared and setupAvatars is
	/// called to spawn the next missing avatar.
	/// </summary>
	void spawnAvatarCallback(AvatarInfo info)
	{
        if (_playerID_WaitingForData >= 0)
        {
            if (_gameState <= BestDressedGameManager.GameState.GAME_READY_STATE)
            {
                positionAvatar(_players[_playerID_WaitingForData], _playerID_WaitingForData);
            }
        }
        else
        {
            foreach (BestDressedPlayerData player in _aiPlayers)
            {
                if (player != null &&
                    player.pId == _playerID_WaitingForData &&
                    player.positionIndex >= 0)
                {
                    positionAvatar(player, player.positionIndex, true);
                    break;
                }
            }
        }
        
        _playerID_WaitingForData = -1;
        setupAvatars();
	}
	
	/// <summary>
	/// Creates missing avatars once the roster exists and no spawn is pending. Humans are created
	/// one per call, and the callback calls back in for the next one. Only when every human has an
	/// avatar are all missing AI avatars created, in one pass. When nothing was missing and the
	/// state is before GAME_READY, it sends "go" and moves on to waiting for costumes.
	/// </summary>
	void setupAvatars()
	{
        if (_gameState > BestDressedGameManager.GameState.WAITING_FOR_ITEM_LIST_STATE && 
            _playerID_WaitingForData == -1)
        {
            bool allAvatarsReady = true;
            
            // Setup all the real players
            foreach (BestDressedPlayerData player in _players)
            {
                if (player != null && 
                    player.avtView == null)
                {
                    _playerID_WaitingForData = player.pId;
                    
                    // The local player gets a clone of their own current AvatarInfo; every other
                    // player gets a default built from their customAvId.
                    if(player.pId == _myPlayerId)
                    {
                        // Use the less stripped AvatarInfo 
                        AvatarInfo myInfo = UserInfo.Me.User.CurrentAvInfo.Clone();
                        player.avtView = (AvatarManager.CreateAvatarNow("26711", myInfo, Vector3.zero, Quaternion.identity, spawnAvatarCallback));
                    }
                    else // AvatarInfo for other users
                    {
                        player.avtView = (AvatarManager.CreateAvatarNow("26711", AvatarInfo.CreateDefault(player.customAvId), Vector3.zero, Quaternion.identity, spawnAvatarCallback));
                    }
                    player.avtView.info.avName = player.playerName;
                    // Avatars are scaled by 2 and stay hidden until positionAvatar parents and
                    // shows them.
                    player.avtView.transform.localScale = new Vector3(2f, 2f, 2f);
                    SharedUtils.SetActive(player.avtView.gameObject, false);
                    
                    allAvatarsReady = false;
                    
                    if (player.pId == _myPlayerId)
                    {
                        bestDressedAvatar = player.avtView;
                        bestDressedAvatarInfo = bestDressedAvatar.info;
                    }
                    
                    break;
                }
            }

            if (allAvatarsReady)
            {
                int i = 0;

                // Setup Server AI
                foreach (BestDressedPlayerData player in _aiPlayers)
                {
                    if (player != null && player.avtView == null)
                    {
                        _playerID_WaitingForData = player.pId;
                        // Each AI avatar takes a random available definition and the server-sent
                        // name for its index.
                        AvatarInfo info = AvatarInfo.CreateDefault(GetRandomAvailableAvatarDef());
                        info.avName = _aiServerNames[i];
                        _aiServerNames[i] = info.avName;

                        player.avtView = AvatarManager.CreateAvatarNow("26711", info, Vector3.zero, Quaternion.identity, spawnAvatarCallback);
                        player.avtView.transform.localScale = new Vector3(2f, 2f, 2f);
                        SharedUtils.SetActive(player.avtView.gameObject, false);

                        allAvatarsReady = false;
                    }
                    
                    i++;
                }
            }
            
            if (_gameState < GameState.GAME_READY_STATE && allAvatarsReady)
            {
                MinigameXtHandler.SendMessage(miniGameID, new string[]{"go"});

                setNewState(GameState.WAITING_FOR_COSTUMES_STATE);
			}
		}
	}

    /// <summary>
    /// Picks a random shop avatar definition. It keeps it if it has no calendar reference, if its
    /// calendar entry is not found, or if that entry is available; otherwise it calls itself and
    /// draws again.
    /// </summary>
    private AvatarDef GetRandomAvailableAvatarDef()
    {
        int randomIndex = SharedUtils.Randomize(0, ChartDataObject<AvatarDef, AvatarChartData>.instance.AvatarAccountShopList.Count - 1);
		AvatarDef avatarDef = ChartDataObject<AvatarDef, AvatarChartData>.instance.AvatarAccountShopList[randomIndex];

        if (!string.IsNullOrEmpty(avatarDef.calendarRef))
        {
            CalendarDef calendarDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(avatarDef.calendarRef, true);
            if (calendarDef == null ||
                (calendarDef != null && calendarDef.isAvailable))
            {
                return avatarDef;
            }
        }
        else
        {
            return avatarDef;
        }

        return GetRandomAvailableAvatarDef();
    }

    /// <summary>
    /// Implements Message Logic for Close Button
    /// </summary>
    public void Close()
    {
        uiManager.showExitConfirmation();
    }
    
    /// <summary>
    /// Seats an avatar on the named slot transform, resets its local position and rotation, shows
    /// it and darkens it without touching effects. Seating a human first hides any AI seated on
    /// that slot and marks that AI unseated.
    /// </summary>
    void positionAvatar(BestDressedPlayerData player, int positionIndex, bool isAi = false)
	{
        if (player.avtView)
        {
            // Find if another avatar is in that position
            if (isAi == false && 
                _aiPlayers[positionIndex] != null &&
                _aiPlayers[positionIndex].positionIndex >= 0)
            {
                SharedUtils.SetActive(_aiPlayers[positionIndex].avtView.gameObject, false);
                _aiPlayers[positionIndex].positionIndex = -1;
            }

            Transform parentTransform = _avatarPositions.transform.Find("Avatar_Pos_" + ((positionIndex + 1) == MAX_PLAYERS ? "10" : "0" + (positionIndex + 1)));

            player.avtView.transform.parent = parentTransform;
            player.avtView.transform.localPosition = Vector3.zero;
            player.avtView.transform.localRotation = Quaternion.identity;
            SharedUtils.SetActive(player.avtView.gameObject, true);
            darkenPlayer(player);
		}
	}

	/// <summary>
	/// Does nothing if the state is unchanged, so entry work runs once per transition; every real
	/// change also hides the exit confirmation.
	/// </summary>
	private void setNewState(BestDressedGameManager.GameState newState)
	{
		if(_gameState != newState)
		{
            uiManager.hideExitConfirmation();

			_gameState = newState;
			switch(_gameState)
			{
                case BestDressedGameManager.GameState.WAITING_FOR_START_STATE:
                    break;
                case BestDressedGameManager.GameState.WAITING_FOR_ITEM_LIST_STATE:
                    break;
                // Entering this state after the "ms" roster is what starts avatar creation.
                case BestDressedGameManager.GameState.WAITING_FOR_AVATARS_STATE:
                    setupAvatars();
                    break;
                case BestDressedGameManager.GameState.WAITING_FOR_COSTUMES_STATE:
                    break;
                // Practice phase: restarts the music, shows the practice popup and opens the
                // customizer in demo mode.
                case BestDressedGameManager.GameState.GAME_READY_STATE:
                    if (_currentMusic != null)
                    {
                        _currentMusic.Stop();
                    }
                    _currentMusic = SingletonManagerBase<AudioManager>.instance.PlaySound("26543");
                    uiManager.ShowPracticePopup();
                    openCustomizer(true,0);
                    break;
                // Round intro resets AI emote pacing and strips every avatar back to no
                // accessories, idle and dark before it shows the new theme.
                case BestDressedGameManager.GameState.ROUND_INTRO_STATE:
                    _aiEmoteTimer = 0f;
                    _aiCurrentEmoteIndex = 0;
                    foreach (BestDressedPlayerData player in _players)
                    {
                        if (player != null)
                        {
                            stripAvatar(player);
                        }
                    }
                    foreach (BestDressedPlayerData player in _aiPlayers)
                    {
                        if (player != null)
                        {
                            stripAvatar(player);
                        }
                    }
                    uiManager.HidePracticePopup();
                    uiManager.hideResults();
                    uiManager.showNewTheme(LocalizationChartData.GetString(_theme.ToString()));
                    
                    StopMusic();
                    
                    if (_currentMusic != null)
                    {
                        _currentMusic.Stop();
                    }
                    _currentMusic = SingletonManagerBase<AudioManager>.instance.PlaySound("26565");
                    SingletonManagerBase<AudioManager>.instance.PlaySound("26550");
                    break;
                case BestDressedGameManager.GameState.ROUND_INTRO_ENDING_STATE:
                    uiManager.hideNewTheme();
                    break;
                // The customization countdown starts from the round time the server sent in "rs".
                case BestDressedGameManager.GameState.ROUND_STARTED_STATE:
                    _stageTimer = _roundTimer;
                    _lastTimerValue = (int)_stageTimer;

                    openCustomizer(false,0);

                    if(_currentMusic != null)
                    {
                        _currentMusic.Stop();
                    }
                    _currentMusic = SingletonManagerBase<AudioManager>.instance.PlaySound("26543");
                    break;
                // Closes a customizer that is still open on the non-demo path, gives the AI
                // contestants random looks and shows the theme banner. PlayGame moves on to
                // VOTING_STATE at the next frame.
                case BestDressedGameManager.GameState.VOTING_READY:
                    if (customizerActive)
                    {
                        closeCustomizer(false);
                    }
                    customizeAI();
                    uiManager.showInstructionsBanner(LocalizationChartData.GetString(_theme.ToString()), false);

                    if (_currentMusic != null)
                    {
                        _currentMusic.Stop();
                    }
                    _currentMusic = SingletonManagerBase<AudioManager>.instance.PlaySound("26656");
                    break;
                // Restarts the countdown from the "vs" time and lights every avatar and the stage.
                // Shows a vote button and a lit podium for each active human other than the local
                // player, and for each seated AI.
                case BestDressedGameManager.GameState.VOTING_STATE:
                    _stageTimer = _votingTime;
                    _lastTimerValue = (int)_stageTimer;
                    uiManager.showTimer();
                    uiManager.showEmoteGUI();

                    openCurtains();

                    
                    // renderer is declared here but also used in later case sections; this is
                    // allowed because all switch sections share one scope.
                    MeshRenderer renderer;
                    cameraPop.SetActive(false);
                    cameraPop.SetActive(true);

                    renderer = arches.GetComponent<MeshRenderer>();
                    renderer.materials[0].SetColor("_Color", Color.white);

                    renderer = ground.GetComponent<MeshRenderer>();
                    renderer.materials[0].SetColor("_Color", Color.white);

                    SingletonManagerBase<AudioManager>.instance.PlaySound("26544");
                    SingletonManagerBase<AudioManager>.instance.PlaySound("26547");
                    SingletonManagerBase<AudioManager>.instance.PlaySound("26566");

                    foreach (BestDressedPlayerData player in _players)
                    {
                        if (player != null && player._active == true)
                        {
                            if (player.pId != _myPlayerId)
                            {
                                uiManager.showVoteButton(player.pId);
                            }
                            uiManager.lightPodium(player.pId);
                        }
                    }
                    
                    foreach (BestDressedPlayerData player in _aiPlayers)
                    {
                        if (player != null && player.positionIndex >= 0)
                        {
                            uiManager.showVoteButton(player.positionIndex);
                            uiManager.lightPodium(player.positionIndex);
                        }
                    }
                    break;
                // Final results: shows the dialog, which sets a 10 second timer, darkens the stage
                // and podiums, and hides the trophies and lights.
                case BestDressedGameManager.GameState.RESULTS_SHOW_RESULTS:
                    showResultsDlg();
                    
                    uiManager.hideTimer();
                    uiManager.hideEmoteGUI();
                    uiManager.darkenPodiums();

                    renderer = arches.GetComponent<MeshRenderer>();
                    renderer.materials[0].SetColor("_Color", Color.black);
                    
                    renderer = ground.GetComponent<MeshRenderer>();
                    renderer.materials[0].SetColor("_Color", Color.black);
                    
                    hideTrophies();
                    fancyLights.SetActive(false);
                    break;
                case BestDressedGameManager.GameState.RESULTS_END_ROUND_STATE:
                    uiManager.hideTimer();

                    uiManager.darkenPodiums();

                    renderer = arches.GetComponent<MeshRenderer>();
                    renderer.materials[0].SetColor("_Color", Color.black);

                    renderer = ground.GetComponent<MeshRenderer>();
                    renderer.materials[0].SetColor("_Color", Color.black);
                    break;
                // Darkens every avatar, effects included, behind the winners announcement for 4
                // seconds.
                case BestDressedGameManager.GameState.RESULTS_SHOW_WINNERS_STATE:
                    uiManager.showAndTheWinnersAre();
                    uiManager.hideInstructionsBanner(false);
                    _stageTimer = 4f;

                    closeCurtains();
                    break;
                // Each place state waits 0.5 seconds and restarts the results cursor at 0 before
                // showTrophy runs.
                case BestDressedGameManager.GameState.RESULTS_3RD_PLACE_STATE:
                    _stageTimer = 0.5f;
				    _currentResultsIndex = 0;
                    break;
                case BestDressedGameManager.GameState.RESULTS_2ND_PLACE_STATE:
                    _stageTimer = 0.5f;
				    _currentResultsIndex = 0;                    
                    break;
                case BestDressedGameManager.GameState.RESULTS_1ST_PLACE_STATE:
                    _stageTimer = 0.5f;
				    _currentResultsIndex = 0;                    
                    break;
                // Three seconds of lights and camera effect before the final results.
                case BestDressedGameManager.GameState.RESULTS_DISCO_LIGHTS_STATE:
                    _stageTimer = 3f;

                    fancyLights.SetActive(false);
                    fancyLights.SetActive(true);
                    cameraPop.SetActive(false);
                    cameraPop.SetActive(true);

                    SingletonManagerBase<AudioManager>.instance.PlaySound("26566");
                    break;
			}
		}
	}

    /// <summary>
    /// Gives each seated AI a random look for its definition and 3 to 5 accessories, since
    /// Random.Range with ints excludes its upper bound. Accessories are drawn with replacement, so
    /// the same one can be picked twice. The flag lets checkForFinishedBuildingAccessories darken
    /// the avatar again once the build completes.
    /// </summary>
    void customizeAI()
    {     
        foreach(BestDressedPlayerData ai_player in _aiPlayers)
        {
            if (ai_player != null && ai_player.avtView != null && ai_player.positionIndex >= 0)
            {
                AvatarInfo myInfo = ai_player.avtView.info;

                myInfo.RandomLook(myInfo.defID);

                List<AvatarAccessoryInfo> aiPlayerAccessories = new List<AvatarAccessoryInfo>();

                int tempLimit;
                // Randomize Accessories
                tempLimit = UnityEngine.Random.Range(3, 6);
                for (int i = 0; i < tempLimit; i++)
                {
                    aiPlayerAccessories.Add(_avatarAccessories[(int)(UnityEngine.Random.value * _avatarAccessories.Count)]);
                    myInfo.EquipAccessoryWithInfo(aiPlayerAccessories[i]);
                }

                ai_player.avtView.overrideAccessories = aiPlayerAccessories;
                myInfo.ApplyChangesToRegisteredAvatars();
                ai_player.checkForFinishedBuildingAccessories = true;
            }
        }
    }
	
    /// <summary>
    /// Fills the MAX_PLAYERS result rows from the sorted _resultsInfo and awards gems to the local
    /// player. startingRank is the zero-based index of the first entry with the same vote count, so
    /// votes 5, 5, 3 give 0, 0, 2. ranksTotal counts the distinct vote groups seen so far.
    /// </summary>
    private void showResultsDlg()
	{
		_stageTimer = 10f;
		
		int l = -1, rank = -1, ranksTotal = 0;
		
		uiManager.showResults();
		
		for(int i = 0; i < MAX_PLAYERS; i++)
		{
			// Rows beyond the number of results are hidden.
			if(i < _resultsInfo.Length)
			{
				int points = 0;
                string name = string.Empty;
                
                if (_resultsInfo[i].isAI)
                {
                    name = _aiServerNames[_resultsInfo[i].aiIndex];
                }
                else if (_players[_resultsInfo[i].pID] != null && _players[_resultsInfo[i].pID].avtView != null)
                {
                    name = _players[_resultsInfo[i].pID].avtView.info.avName;
				}

				int startingRank;
				if(_resultsInfo[i].votes == l)
				{
					startingRank = rank;
				}
				else
				{
					ranksTotal++;
					
					startingRank = i;
					rank = i;
					l = _resultsInfo[i].votes;
				}

                // With one to six results, the rank is shifted by 7 minus the count, so smaller
                // games pay less. With 3 results the top entry becomes 4 and earns 75 points, and
                // a lone player becomes 6 and earns 25. Seven or more results keep the rank
                // unchanged.
                int normalizedRanking;
	        switch(_resultsInfo.Length)
                {
    		    	case 1:
                        normalizedRanking = 6 + startingRank;
                        break;
                    case 2:
                        normalizedRanking = 5 + startingRank;
                	    break;
                    case 3:
                        normalizedRanking = 4 + startingRank;
                  	    break;
                    case 4:
                        normalizedRanking = 3 + startingRank;
                   	    break;
                    case 5:
                        normalizedRanking = 2 + startingRank;
                        break;
                    case 6:
                        normalizedRanking = 1 + startingRank;
                        break;
                    default:
                        normalizedRanking = startingRank;
                        break;
				}

                // Points by normalized rank: 200, 150, 125, 100, 75, 50, and 25 for rank 6 or
                // higher.
                switch (normalizedRanking)
                {
                    case 0:
                        points = 200;
                        break;
                    case 1:
                        points = 150;
                        break;
                    case 2:
                        points = 125;
                        break;
                    case 3:
                        points = 100;
                        break;
                    case 4:
                        points = 75;
                        break;
                    case 5:
                        points = ITEMS_PER_ROUND;
                        break;
                    default:
                        points = 25;
                        break;
				}
				
                // With more than one player, only players who voted get points credited
                // If there is only one player, he gets points
                bool hasPoints = _resultsInfo[i].votedCount > 0 || _resultsInfo.Length < 2;

                // Gems go only to the local human's own row; other rows just display their points.
                if (hasPoints)
                {
                    if (_resultsInfo[i].isAI == false &&
                        _resultsInfo[i].pID == _myPlayerId)
                    {
                        GiveGems(points);
                    }
                }
                else 
				    points = 0;

				// The second argument flags the row whose pID equals the local player id.
				uiManager.showResultsIndex(i, (_resultsInfo[i].pID == _myPlayerId ? 1 : 0), ranksTotal, hasPoints, name, _resultsInfo[i].votes, points);
			}
			else
			{
				uiManager.hideResultsIndex(i);				
			}
		}

        SharedUtils.ClearAssets(false);
	}
	
	/// <summary>
	/// Clears all attached accessories, refreshes the attachments for the current mesh, darkens the
	/// avatar without touching effects and returns it to idle for the next customization.
	/// </summary>
	void stripAvatar(BestDressedPlayerData player)
	{
		player.avtView.actor.ClearAccessories(Actor_Accessory_AttachPoint.All);
		player.avtView.actor.UpdateAttachedAccessoriesForCurrentMesh();
		darkenPlayer(player, false);
		player.avtView.actor.PlayAnim("Idle", false, false);
	}
	
	private void EndPlayGame()
	{
		
	}

	/// <summary>
	/// The first call unsubscribes the network listeners and turns the viewer camera and customizer
	/// child back on, which closeCustomizer hid. It also hides popups, ends the PlayGame loop,
	/// stops music and runs the base exit. Human and AI avatars are destroyed on every call.
	/// </summary>
	public override void ExitGame()
	{
		if(_gameFinished == false)
		{
			MessageDispatcher.RemoveListener("Network.ms", OnMinigameMessage);
			
			MessageDispatcher.RemoveListener("Network.mm", OnMinigameMessage);
			MessageDispatcher.RemoveListener("Network.ml", OnMinigameMessage);

            UI_AvatarViewer.instance.camViewer.gameObject.SetActive(true);
			
			if (avatarCustomizer)
            {
                avatarCustomizer.gameObject.transform.GetChild(0).gameObject.SetActive(true);
            }

            uiManager.HideAllPopups();
			_gameFinished = true;
            StopMusic();
			base.ExitGame();
		}
		
        for (int i = 0; i < _players.Length; ++i)
        {
            if (_players[i] != null)
            {
                _players[i].Kill();
            }
        }

        for (int i = 0; i < _aiPlayers.Length; ++i)
        {
            if (_aiPlayers[i] != null)
            {
                _aiPlayers[i].Kill();
            }
        }
    }

	/// <summary>
	/// Only hides that slot's vote button; the caller removes the avatar and the data.
	/// </summary>
	private void playerLeftGame(int positionIndex)
	{
        uiManager.hideVoteButtons(positionIndex);
	}
	
	/// <summary>
	/// Single entry for all three network message types. Messages are string arrays with the type
	/// at index 0: "ms" carries the roster, "ml" a departure, and "mm" wraps a sub-command at index
	/// 2 with its fields from index 3.
	/// </summary>
	private void OnMinigameMessage(IMessage inMessage)
	{
		DictionaryMessage messageObject = inMessage as DictionaryMessage;
		string[] responseMessage = (string[])messageObject["message"];
		int index = 0;
		string messageID = responseMessage[index];
		switch(messageID)
		{
			case "ms":
			{
				// Roster: the count is at index 2, then five fields per player (id, sfs id, db id,
				// name, custom avatar id). The index + 4 bound stops before an incomplete record.
				// Out-of-range ids are skipped after their fields have been read.
				index = 2;
				int playerId;
				
				_numPlayers = uint.Parse(responseMessage[index++]);
				_mySfsId = UserInfo.Me.User.sfsUserId;
				for(uint i = 0; i < _numPlayers && index + 4 < responseMessage.Length; i++)
				{
					playerId = int.Parse(responseMessage[index++]);
                    int sfsId = int.Parse(responseMessage[index++]);
                    int dbId = int.Parse(responseMessage[index++]);
                    string playerName = responseMessage[index++];
                    string customAvId = responseMessage[index++];

                    if (!IsPlayerIndex(playerId))
                    {
                        continue;
                    }

                    _players[playerId] = new BestDressedPlayerData();
                    _players[playerId].pId = playerId;
                    _players[playerId].sfsId = sfsId;
                    _players[playerId].dbId = dbId;
                    _players[playerId].playerName = playerName;
                    _players[playerId].customAvId = customAvId;
					// The local player's slot id is found by matching the connection id.
					if(_players[playerId].sfsId == _mySfsId)
					{
						_myPlayerId = _players[playerId].pId;
					}
				}

				setNewState(BestDressedGameManager.GameState.WAITING_FOR_AVATARS_STATE);
				break;
			}
			case "ml":
			{
                // A departure hides the vote button, hides and destroys the avatar and clears the
                // slot. The player count is decremented whether or not the id was valid.
                int playerId = int.Parse(responseMessage[2]);

                if (IsPlayerIndex(playerId))
                {
                    playerLeftGame(playerId);
                    
                    if ( _players[playerId] != null)
			        {
				        if (_players[playerId]._active == true && _players[playerId].avtView != null)
                        {
                            SharedUtils.SetActive(_players[playerId].avtView.transform, false);
                        }
                        _players[playerId].Kill();
					    _players[playerId] = null;
				    }
                }
				
				_numPlayers--;
				break;
			}
			case "mm":
			{
				string messageId = responseMessage[2];
				index = 3;
				
				switch(messageId)
				{
					// Late joiners use the same five fields, but the sfs id comes before the
					// player id. Existing slots are not overwritten; setupAvatars then creates the
					// new avatars.
					case "uj":
					{
                        _numPlayers = uint.Parse(responseMessage[index++]);
                        for(uint i = 0; i < _numPlayers && index + 4 < responseMessage.Length; i++)
                        {
                            int sfsId = int.Parse(responseMessage[index++]);
                            int playerId = int.Parse(responseMessage[index++]);
                            int dbId = int.Parse(responseMessage[index++]);
                            string playerName = responseMessage[index++];
                            string customAvId = responseMessage[index++];

                            if (IsPlayerIndex(playerId) && _players[playerId] == null)
                            {
                                _players[playerId] = new BestDressedPlayerData();
                                _players[playerId].pId = playerId;
                                _players[playerId].dbId = dbId;
                                _players[playerId].sfsId = sfsId;
                                _players[playerId].playerName = playerName;
                                _players[playerId].customAvId = customAvId;
                            }
                        }

					    setupAvatars();
						break;
					}
					case "em":
					{

                        // Index 3 is the emote and index 4 the sender's slot; echoes of the local
                        // player's own emote are ignored.
                        int emotePosition = int.Parse(responseMessage[4]);
                        if (emotePosition != _myPlayerId && IsPlayerIndex(emotePosition))
                        {
						    uiManager.showEmote(int.Parse(responseMessage[3]), int.Parse(responseMessage[4]));
					    }
						break;
					}

                    case "go":
                    {
                        // AI setup: a count clamped to 0..MAX_PLAYERS, then a pick and a name per
                        // AI. Only the first "go" builds AI entries; later ones only request
                        // GAME_READY. AI ids are -(v + 100), so v 0 gives -100, which keeps them
                        // negative and apart from human ids 0 to 9. A pick outside _aiDefIDs
                        // leaves dbId at 0.
                        int temp = Mathf.Clamp(int.Parse(responseMessage[index++]), 0, MAX_PLAYERS);

                        if (_aiServerPicks == null)
                        {
                            _aiServerPicks = new int[temp];
                            _aiServerNames = new string[temp];

                            int v = 0;
                            while (v < temp)
                            {
                                _aiServerPicks[v] = int.Parse(responseMessage[index++]);
                                _aiServerNames[v] = responseMessage[index++];
                                _aiPlayers[v] = new BestDressedPlayerData();
                                
                                _aiPlayers[v].pId = -(v + 100);
                                if (_aiServerPicks[v] >= 0 && _aiServerPicks[v] < _aiDefIDs.Length)
                                {
                                    _aiPlayers[v].dbId = -_aiDefIDs[_aiServerPicks[v]];
                                }
                                _aiPlayers[v].sfsId = -1;
                                _aiPlayers[v].customAvId = "-1";
                                
                                v++;
                            }

                            setupAvatars();
                        }
                        
                        setNewState(GameState.GAME_READY_STATE);
                        break;
                    }

                    case "pi":
                    {
                        // Another player's final look: seven appearance fields (eyelashes as "1"
                        // for true), an accessory count, then indexes into _avatarAccessories;
                        // out-of-range indexes are skipped. Messages about the local player or an
                        // empty slot are ignored.
                        int playerId = int.Parse(responseMessage[index++]);

                        if(playerId != _myPlayerId && IsPlayerIndex(playerId) && _players[playerId] != null &&
                           _players[playerId].avtView != null)
                        {
                            AvatarInfo info = _players[playerId].avtView.info;
                            info.colorBody1DefID = responseMessage[index++];
                            info.colorBody2DefID = responseMessage[index++];
                            info.colorPatternDefID = responseMessage[index++];
                            info.colorEyeDefID = responseMessage[index++];
                            info.patternDefID = responseMessage[index++];
                            info.eyeDefID = responseMessage[index++];
                            info.hasEyelashes = responseMessage[index++] == "1" ? true : false;
                            
                            List<AvatarAccessoryInfo> pirAccessories = new List<AvatarAccessoryInfo>();
                            
                            int tempLimit2 = int.Parse(responseMessage[index++]);
                            for(int i = 0; i < tempLimit2; i++)
                            {
                                int accessoryIndex = int.Parse(responseMessage[index++]);
                                if (accessoryIndex >= 0 && accessoryIndex < _avatarAccessories.Count)
                                {
                                    AvatarAccessoryInfo accessory = _avatarAccessories[accessoryIndex];
                                    pirAccessories.Add(accessory);
                                    info.EquipAccessoryWithInfo(accessory);
                                }
                            }
                            
                            _players[playerId].avtView.overrideAccessories = pirAccessories;
                            info.ApplyChangesToRegisteredAvatars();
                            _players[playerId].checkForFinishedBuildingAccessories = true;
                        }
                        break;
                    }
					// Round setup carries the theme, a random seed and the active player ids.
					// Seeding UnityEngine.Random here makes the later random AI looks, AI votes
					// and emote timing in this class start from the server's value.
					case "ri":
					{
						closeCustomizer(true);

						_theme = int.Parse(responseMessage[index++]);
                        UnityEngine.Random.seed = Int32.Parse(responseMessage[index++]);
						int playersInGame = int.Parse(responseMessage[index++]);
						
						// Resetting
						for(int i = 0; i < _players.Length; i++)
						{
							if(_players[i] != null)
								_players[i]._active = false;
						}
						
						// Set the flags for active players, and reposition avatars
						for(int i = 0; i < playersInGame; i++)
						{
							int playerId = int.Parse(responseMessage[index++]);
							// Listed ids without a valid slot, player entry or avatar are skipped.
							// An active player whose avatar is hidden is seated on the slot equal
							// to its id.
							if (!IsPlayerIndex(playerId) || _players[playerId] == null || _players[playerId].avtView == null)
							{
								continue;
							}
							_players[playerId]._active = true;
                            if (!_players[playerId].avtView.gameObject.activeSelf)
                            {
                                positionAvatar(_players[playerId], playerId);
                            }
						}

                        // Fills every slot not held by an active human with the AI of the same
                        // index, seated at that index. An AI still shown on a slot now held by an
                        // active human is hidden and unseated.
                        for (int i = 0; i < _players.Length; i++)
                        {
                            if ((_players[i] == null || _players[i]._active == false) && _aiPlayers[i] != null)
                            {
                                _aiPlayers[i].positionIndex = i;
                                positionAvatar(_aiPlayers[i], _aiPlayers[i].positionIndex, true);
                            }
                            else if (_aiPlayers[i] != null && _aiPlayers[i].positionIndex >= 0 &&
                                     _aiPlayers[i].avtView.gameObject.activeSelf)
                            {
                                SharedUtils.SetActive(_aiPlayers[i].avtView.transform, false);
                                _aiPlayers[i].positionIndex = -1;
                            }
                        }
						
						// Two seconds of intro before PlayGame moves from ROUND_INTRO_ENDING to
						// the round.
						_stageTimer = 2f;
						setNewState(BestDressedGameManager.GameState.ROUND_INTRO_STATE);
						break;
					}
					case "rs":
					{
						// The round time is accepted only during the intro, so a late or repeated
						// "rs" cannot restart the round.
						if(_gameState == GameState.ROUND_INTRO_STATE)
						{
							_roundTimer = int.Parse(responseMessage[index++]);
							setNewState(GameState.ROUND_INTRO_ENDING_STATE);
						}
						
						break;
					}
					case "vs":
					{
						// The voting time is kept in _votingTime because entering VOTING_STATE
						// resets _stageTimer from it.
						_stageTimer = int.Parse(responseMessage[index++]);
						_votingTime = _stageTimer;
						setNewState(BestDressedGameManager.GameState.VOTING_READY);
						break;
					}
					case "sr":
					{
						// Results: a human count with four fields each (id, db id, votes, times
						// voted), then an AI count with two fields each. AI fields are read by
						// position, and the index always advances by 2, so unseated AI entries are
						// skipped without misaligning the rest.
						List<BestDressedResultObject> resultsInfoList = new List<BestDressedResultObject>();
                        BestDressedResultObject resultsInfo;

						int temp = int.Parse(responseMessage[index++]);
                        
                        for(int i = 0; i < temp; ++i)
						{
                            resultsInfo = new BestDressedResultObject();

                            resultsInfo.isAI = false;
                            resultsInfo.pID = int.Parse(responseMessage[index++]);
                            resultsInfo.dbID = int.Parse(responseMessage[index++]);
                            resultsInfo.votes = int.Parse(responseMessage[index++]);
                            resultsInfo.votedCount = int.Parse(responseMessage[index++]);

                            // Humans with an out-of-range id are dropped after their four fields
                            // have been read.
                            if (IsPlayerIndex(resultsInfo.pID))
                            {
                                resultsInfoList.Add(resultsInfo);
                            }
						}

                        temp = int.Parse(responseMessage[index++]);
                        for(int i = 0; i < temp; ++i)
						{
                            if (i < _aiPlayers.Length && _aiPlayers[i] != null && _aiPlayers[i].positionIndex >= 0)
                            {
                                resultsInfo = new BestDressedResultObject();

                                resultsInfo.isAI = true;
                                resultsInfo.aiIndex = i;

                                resultsInfo.pID = _aiPlayers[i].positionIndex;
                                resultsInfo.votes = int.Parse(responseMessage[index]);
                                resultsInfo.votedCount = int.Parse(responseMessage[index+1]);

                                resultsInfoList.Add(resultsInfo);
                            }
                            index += 2;
						}
						_resultsInfo = resultsInfoList.ToArray();
						
						// Sort by the number of votes
						Array.Sort<BestDressedResultObject>(_resultsInfo, delegate(BestDressedResultObject x, BestDressedResultObject y) { return y.votes.CompareTo(x.votes); });
						
						// Dense ranking over the sorted list: votes 5, 5, 3, 1 give rankings 1, 1,
						// 2, 3, which the trophy states use for gold, silver and bronze.
						int lastVotes = -1, lastRank = 0;
						for(int i = 0; i < _resultsInfo.Length; i++)
						{
							if(_resultsInfo[i].votes != lastVotes)
							{
								lastRank++;
								lastVotes = _resultsInfo[i].votes;
							}
							
							_resultsInfo[i].ranking = lastRank;
						}
						
						setNewState(BestDressedGameManager.GameState.RESULTS_END_ROUND_STATE);

						break;
					}
					case "round":
					{
						break;
					}
				}
				break;
			}
		}	
	}
	
    /// <summary>
    /// Sends the local emote at most once per second, using _lastEmoteTimer, which PlayGame counts
    /// down. Returns false while the cooldown runs, so the caller knows nothing was sent.
    /// </summary>
    public bool sendEmote(int emote)
    {
        if (_lastEmoteTimer <= 0)
        {
            MinigameXtHandler.SendMessage(miniGameID, new string[] { "em", emote.ToString(), _myPlayerId.ToString() });
            _lastEmoteTimer = 1f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Darkens every avatar, effects included.
    /// </summary>
    void closeCurtains()
	{
        foreach(BestDressedPlayerData player in _players)
        {
            if(player != null && player.avtView != null)
            {
                darkenPlayer(player, true);
            }
        }

        foreach(BestDressedPlayerData player in _aiPlayers)
        {
            if(player != null && player.avtView != null)
            {
                darkenPlayer(player, true);
            }
        }
	}
	
	/// <summary>
	/// Lights every avatar, restoring its colours from its info and turning its effects back on.
	/// </summary>
	void openCurtains ()
	{
        foreach(BestDressedPlayerData player in _players)
        {
            if(player != null && player.avtView != null)
            {
                lightenPlayer(player);
            }
        }

        foreach(BestDressedPlayerData player in _aiPlayers)
        {
            if(player != null && player.avtView != null)
            {
                lightenPlayer(player);
            }
        }
	}
	
	/// <summary>
	/// Marks the player dark and sets a black probe colour. Effects are turned off only when
	/// darkenItems is true, as closeCurtains asks.
	/// </summary>
	void darkenPlayer(BestDressedPlayerData player, bool darkenItems = false)
	{
		player.dark = true;
		player.avtView.actor.SetAccessoryProbeColor(Color.black);
        if (darkenItems)
        {
            player.avtView.transform.SetActiveFXRecursively(false);
        }
	}

	/// <summary>
	/// Clears the dark flag, sets a white probe colour, reapplies the colours from the avatar info
	/// and turns effects on.
	/// </summary>
	void lightenPlayer(BestDressedPlayerData player)
	{
		player.dark = false;
        player.avtView.actor.SetAccessoryProbeColor(Color.white);
        player.avtView.UpdateColorsFromInfo();
        player.avtView.transform.SetActiveFXRecursively(true);
	}

    /// <summary>
    /// Both music helpers do nothing when no AudioManager instance exists.
    /// </summary>
    public void PlayMusic(string id)
    {
        if (SingletonManagerBase<AudioManager>.instance != null)
        {
            SingletonManagerBase<AudioManager>.instance.PlayMusic(id, 0f, null);
        }
    }

    public void StopMusic()
    {
        if (SingletonManagerBase<AudioManager>.instance != null)
        {
            SingletonManagerBase<AudioManager>.instance.KillAllActiveMusicObjects(false);
        }
    }

    public int getMyPlayerId() {
        return _myPlayerId;
    }

    /// <summary>
    /// Valid human slot ids are 0 to MAX_PLAYERS - 1; used to guard array accesses driven by player
    /// ids from network messages.
    /// </summary>
    private bool IsPlayerIndex(int id)
    {
        return id >= 0 && id < MAX_PLAYERS;
    }
}
