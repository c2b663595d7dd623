/*
 * Runs one two-player cube-matching round that is driven by server messages. MStart subscribes
 * OnMinigameMessage to the network messages and starts GameFlow, which waits for loading and then
 * runs PlayGame's per-frame loop until ExitGame sets _gameFinished. Local taps arrive through
 * handleCubeSelect and opponent moves through OnMinigameMessage. On a match, both update the
 * shared cube holder, the per-player match counts and _totalMatches, then call checkGameOver.
 * HandleEndGame is reached by a full board or by the opponent leaving; it plays the result
 * animations, grants gems, records the PvP result and schedules the summary popup. On its first
 * call, ExitGame unsubscribes and tears down audio and input.
 */
using UnityEngine;
using System;
using System.Collections;

public class MatchingCubeGameManager : MiniGameBase
{
    /// <summary>
    /// Read by MatchingCubeInputHandler to turn tap positions into raycasts.
    /// </summary>
    public Camera gameCamera;
    public MatchingCubeUIManager uiManager;
    /// <summary>
    /// Enabled only once the pre-round countdown reaches zero, and disabled again when PlayGame's
    /// loop ends. While it is disabled, Unity skips its Update, so no taps or rotations are read.
    /// </summary>
    public MatchingCubeInputHandler input;
    public CubeHolder cubeHolder;

    /// <summary>
    /// _avatarPos1 always receives the local player's avatar and _avatarPos2 the opponent's,
    /// matching labelPlayer1 and labelPlayer2.
    /// </summary>
    public GameObject _avatarPos1;
    public GameObject _avatarPos2;

    /// <summary>
    /// Shown only when the local player wins outright.
    /// </summary>
    public GameObject _endGameEffect;
    
    /// <summary>
    /// Set by ExitGame; it ends PlayGame's loop and makes later ExitGame calls no-ops.
    /// </summary>
    public bool _gameFinished = false;
    /// <summary>
    /// Cube the local player has highlighted and is waiting to pair; null when nothing is picked.
    /// </summary>
    MatchingCubeCube _currentSelection;

    /// <summary>
    /// Kept so the instructions sound can be cut short when the instructions close or the game
    /// exits.
    /// </summary>
    RuntimeAudioObject _howToPlayAudio = null;

    /// <summary>
    /// HandleEndGame moves the state to RoundEnding. That state blocks a second end-of-game, the
    /// opponent-left handling and the quit result in ExitGame.
    /// </summary>
    enum GameState
    {
        GameState_WaitForStart=0,
        GameState_Started,
        GameState_RoundEnding,
        GameState_RoundEnded       
    }

    // audio
    [RootSelector("MCambience", "AudioChartData", false, false)]
    public string SFX_MCambience;
    [RootSelector("MCcubeExpo", "AudioChartData", false, false)]
    public string SFX_MCcubeExpo;
    [RootSelector("MCcubeSelect", "AudioChartData", false, false)]
    public string SFX_MCcubeSelect;
    [RootSelector("MCmatchEnd", "AudioChartData", false, false)]
    public string SFX_MCmatchEnd;
    [RootSelector("MCpointOppoent", "AudioChartData", false, false)]
    public string SFX_MCpointOppoent;
    [RootSelector("MCpointPlayer", "AudioChartData", false, false)]
    public string SFX_MCpointPlayer;
    [RootSelector("MCcountDown", "AudioChartData", false, false)]
    public string SFX_MCcountDown;

    /// <summary>
    /// Handle of the ambient loop; while it is non-null, PlayAmbience will not start a second loop.
    /// </summary>
    private RuntimeAudioObject _currentLoopingSound = null;
    
    private GameState _gameState = GameState.GameState_WaitForStart;
    
    /// <summary>
    /// Per-seat data. Slots 0 and 1 follow the order in the server's init message, not local versus
    /// remote.
    /// </summary>
    struct MatchingCubePlayerData
    {
        public int playerId;
        public string playerName;
        public string displayName;
        public int playerAvatarId;

        /// <summary>
        /// Pairs this seat has cleared; shown on the score labels and compared in checkGameOver.
        /// </summary>
        public int matches;
    };    
    
    private MatchingCubePlayerData[] _playerData;

    /// <summary>
    /// Slot of _playerData that holds the local player, set from the init message;
    /// _theirPlayerIndex is the other slot.
    /// </summary>
    private int _myPlayerIndex;
    private int _theirPlayerIndex;

    /// <summary>
    /// Cube highlighted to show the opponent's current pick, kept so it can be unhighlighted on
    /// their next select.
    /// </summary>
    MatchingCubeCube _otherPlayerCubeSelection;

    /// <summary>
    /// Matches cleared by both players together; checkGameOver ends the round when it equals 32.
    /// </summary>
    int _totalMatches;

    /// <summary>
    /// Seconds since PlayGame began, including instructions and waiting time. It closes the
    /// instructions at 5 seconds and raises the win reward above 15 seconds.
    /// </summary>
    float _timeElapsed;  
    
    /// <summary>
    /// Seconds left in the pre-round countdown; zero means no countdown is running.
    /// </summary>
    float _countdownToStart;

    /// <summary>
    /// Set when the opponent leaves so that the win is recorded as wonByQuit.
    /// </summary>
    bool opponentLeft = false;

    public override void MStart()
    {
        base.MStart();

        // Both message types go to the same handler, which branches on the first parameter.
        MessageDispatcher.AddListener("Network.mm", OnMinigameMessage);
        MessageDispatcher.AddListener("Network.ml", OnMinigameMessage);

        Init();    
    }

    public override void MOnDisable() 
    {
        
    }

    private void Init()
    {
        ExitGameIfFocusChange=true;

        // Input stays off until the round's countdown finishes.
        input.enabled = false;

        _currentSelection = null;

        _timeElapsed = 0.0f;
        _countdownToStart = 0.0f;

		// Two seats, filled in by the init message.
		_playerData = new MatchingCubePlayerData[2];       

        _endGameEffect.SetActive(false);     

        StartCoroutine(GameFlow());
    }

    IEnumerator GameFlow()
    {
        // Waits until the main scene, core systems and level have all loaded before touching the
        // UI.
        while(LevelManager.mainSceneLoaded == false || 
            Core.loaded == false || 
            LevelManager.instance.levelLoaded == false)
        {
            yield return null;
        }

        
        // UI_HUD must exist before the labels are cleared and the instructions are shown.
        while (UI_HUD.instance == null)
        {
            yield return null;
        }

        yield return new WaitForEndOfFrame();
        
        if(uiManager != null)
        {         
            uiManager.labelPlayer1.text = string.Empty;
            uiManager.labelPlayer2.text = string.Empty;
        }

        // Blocks until PlayGame's loop ends, which only happens after ExitGame sets _gameFinished.
        yield return StartCoroutine(PlayGame());
        
        EndPlayGame();

		yield return new WaitForSeconds(0.5f);
    }

    public void stopHowToPlayAudio()
    {
        // Clearing the handle after stopping makes repeated calls, from closing the instructions
        // and from ExitGame, no-ops.
        if(_howToPlayAudio)
        {
            _howToPlayAudio.Stop(true);
            _howToPlayAudio = null;
        }
    }

    IEnumerator PlayGame()
    {
        _gameFinished = false;

        PlayMusic();
        PlayAmbience(SFX_MCambience);

        // Sent before the instructions appear; the ready action follows later, when the
        // instructions close.
        MinigameXtHandler.SendMessage(this.miniGameID, new string[] { "init" });

        uiManager.showHowToPlay();
        // Handle is kept so stopHowToPlayAudio can end the sound early.
        _howToPlayAudio = SingletonManagerBase<AudioManager>.instance.PlaySound("20629");
        while (_gameFinished == false)
        {
            // Fires only on the frame where elapsed time crosses 5 seconds, e.g. 4.98 plus a 0.03
            // step. BtnClicked_CloseInstructions ignores the call if the player already closed
            // them.
            if (_timeElapsed < 5.0f && (_timeElapsed + Time.deltaTime) >= 5.0f)
            {
                uiManager.BtnClicked_CloseInstructions();
            }      
            // The round message arms this at 4.0. Starting from 4.0, the countdown sound plays on
            // the frame it drops through 3.0, about one second in, and input turns on when it
            // reaches zero, about four seconds in.
            if (_countdownToStart > 0.0f)
            {
                if (_countdownToStart > 3.0f && (_countdownToStart - Time.deltaTime) <= 3.0f)
                {
                    this.PlaySound(SFX_MCcountDown);
                }
                _countdownToStart -= Time.deltaTime;
                if (_countdownToStart <= 0.0f)
                {
                    // Clamped to zero so this branch stays off until the next round message.
                    _countdownToStart = 0.0f;
                    input.enabled = true;
                }
            }
                       
            // Accumulates from PlayGame's start, not from the round's start.
            _timeElapsed += Time.deltaTime;

            yield return null;       
        }

        // The loop only exits after ExitGame, and turning input off stops any taps after leaving.
        input.enabled = false;       
    }

    /// <summary>
    /// Receives the object hit by a tap; objects without MatchingCubeCube are ignored. Tapping the
    /// highlighted cube again deselects it. Tapping a different cube with the same _textureID
    /// scores a match. Tapping a cube with another texture moves the highlight and reports the new
    /// pick to the server.
    /// </summary>
    public void handleCubeSelect(GameObject cube)
    {
        MatchingCubeCube cubeSelection = cube.GetComponent<MatchingCubeCube>();
        if (cubeSelection)
        {        
            if (_currentSelection)
            {
                if (_currentSelection == cubeSelection)
                {
                    _currentSelection.UnHighlight();
                    _currentSelection = null;
                }
                else if (_currentSelection._textureID == cubeSelection._textureID)
                {
                    // The match action carries the texture id, the same field that the mm match
                    // case parses.
                    MinigameXtHandler.SendMessage(this.miniGameID, new string[] { "match", _currentSelection._textureID.ToString() });

                    // Adds the count that removeMatch reports rather than a fixed one.
                    _totalMatches += cubeHolder.removeMatch(_currentSelection._textureID);
                    
                    // Cleared because the highlighted cube has just been removed.
                    _currentSelection = null;

                    this.PlaySound(SFX_MCcubeExpo);
                    this.PlaySound(SFX_MCpointPlayer);
                    this.PlaySound(SFX_MCcubeSelect);

                    // update score
                    uiManager.labelPlayer1Matches.text = (++_playerData[_myPlayerIndex].matches).ToString();

                    // Runs after the score update so that the final counts decide the winner.
                    checkGameOver();
                }
                else
                {
                    // Different texture: only one local cube stays highlighted at a time.
                    _currentSelection.UnHighlight();
                    cubeSelection.Highlight(true, true);
                    _currentSelection = cubeSelection;

                    this.PlaySound(SFX_MCcubeSelect);
                    MinigameXtHandler.SendMessage(this.miniGameID, new string[] { "select" , _currentSelection._textureID.ToString()});
                }
            }
            else
            {
                // First pick: highlight it and report it with the select action.
                cubeSelection.Highlight(true, true);
                this.PlaySound(SFX_MCcubeSelect);
                _currentSelection = cubeSelection;
                MinigameXtHandler.SendMessage(this.miniGameID, new string[] { "select" , _currentSelection._textureID.ToString()});
            }
        }
    }

    private void EndPlayGame()
    {
        
    }

    /// <summary>
    /// Only the first call does anything, guarded by _gameFinished. A quit result against the
    /// opponent is recorded only if the round was not already ending, so a finished game keeps its
    /// won, lost or tied result.
    /// </summary>
    public override void ExitGame()
    {
        if (!_gameFinished)
        {            
            MessageDispatcher.RemoveListener("Network.mm", OnMinigameMessage);
            MessageDispatcher.RemoveListener("Network.ml", OnMinigameMessage);
            if (this._gameState != GameState.GameState_RoundEnding)
            {
                SingletonManagerBase<PostPVPManager>.instance.SetPostPVPResult(this.miniGameID, this._playerData[this._theirPlayerIndex].playerName, PostPVPManager.PostPVPResult.PVPResult.quit);
            }
            // Stops any rotation sound the input handler is playing.
            input.Destroy();

            StopAmbience(false);

            stopHowToPlayAudio();
            // PlayGame's loop ends on its next frame once this is set.
            _gameFinished = true;           

            base.ExitGame();
        }
    }

    /// <summary>
    /// Parameter 0 selects the message type; for mm, the sub-action is at index 2 and its arguments
    /// follow it. Numbers are read with int.Parse, so a malformed number throws a FormatException.
    /// </summary>
    void OnMinigameMessage(IMessage inMessage)
    {
        DictionaryMessage msg = (DictionaryMessage)inMessage;
        string[] parameters = msg["message"] as string[];

        string action = parameters[0];

        switch (action)
        {
            case "ml":
                // Ignored once the round is ending, so a departure after the result does not turn
                // that result into a win.
                if (_gameState != GameState.GameState_RoundEnding)
                {
                    opponentLeft = true;
                    // The local player is declared the winner.
                    HandleEndGame(_myPlayerIndex);
                    // Fills the localized message with the display name from the slot that is not
                    // _myPlayerIndex.
                    uiManager.PlayerLeft(String.Format(LocalizationChartData.GetString("20365"), _playerData[_myPlayerIndex == 0 ? 1 : 0].displayName));
                }
                break;

            case "mm":
                {
                    // parameterIndex starts at the sub-action and then walks on through its
                    // arguments.
                    int parameterIndex = 2;
                    string subAction = parameters[parameterIndex++];

                    switch (subAction)
                    {
                        case "init":
                            {
                                // Fixed layout: id, name and avatar id for slot 0 at indexes 3 to
                                // 5, and for slot 1 at indexes 6 to 8.
                                _playerData[0].playerId = int.Parse(parameters[3]);
                                _playerData[0].playerName = parameters[4];
                                _playerData[0].playerAvatarId = int.Parse(parameters[5]);

                                _playerData[1].playerId = int.Parse(parameters[6]);
                                _playerData[1].playerName = parameters[7];
                                _playerData[1].playerAvatarId = int.Parse(parameters[8]);

                                // The local player is whichever slot carries this client's
                                // sfsUserId; if slot 0's id differs, the local player is slot 1.
                                _myPlayerIndex = _playerData[0].playerId == UserInfo.Me.User.sfsUserId ? 0 : 1;
                                _theirPlayerIndex = _myPlayerIndex == 0 ? 1 : 0;

                                _playerData[_myPlayerIndex].displayName = UserInfo.Me.User.GetUserName(true);
                                UserInfo otherUser = UserInfo.GetByUserName(_playerData[_theirPlayerIndex].playerName) as UserInfo;
                                // The opponent's display name falls back to empty when no UserInfo
                                // is found under that name.
                                _playerData[_theirPlayerIndex].displayName = otherUser != null ? otherUser.GetUserName(true) : string.Empty;

                                uiManager.labelPlayer1.text = _playerData[_myPlayerIndex].displayName;
                                uiManager.labelPlayer2.text = _playerData[_theirPlayerIndex].displayName;

                                // Avatar slot 0 is always the local player at _avatarPos1, which
                                // is why SetAvatarAnimation later uses 0 for the local player and
                                // 1 for the opponent.
                                MiniGameAvatarInfo[] miniGameAvatars = new MiniGameAvatarInfo[2];
                                miniGameAvatars[0].userName = _playerData[_myPlayerIndex].playerName;
                                miniGameAvatars[0].avatarId = _playerData[_myPlayerIndex].playerAvatarId;
                                miniGameAvatars[0].avatarTransform = _avatarPos1.transform;
                                miniGameAvatars[0].avatarActorDefID = "22118";
                                
                                miniGameAvatars[1].userName = _playerData[_theirPlayerIndex].playerName;
                                miniGameAvatars[1].avatarId = _playerData[_theirPlayerIndex].playerAvatarId;
                                miniGameAvatars[1].avatarTransform = _avatarPos2.transform;
                                miniGameAvatars[1].avatarActorDefID = "22118";

                                SetUpAvatars(miniGameAvatars);
                            }
                            break;

                        case "round":
                            {
                                // Builds the board from the round's integer argument.
                                cubeHolder.Init(int.Parse(parameters[parameterIndex++]));   

                                SingletonManagerBase<AudioManager>.instance.PlaySound("20636");

                                uiManager.hideWaitingForPlayer();
                                MiniGamePopupUIManager.Show321Countdown();  

                                // Arms PlayGame's countdown; input is enabled when it runs out.
                                _countdownToStart = 4.0f;                             
                            }
                            break;

                        case "select":
                            {  
                                int textureID = int.Parse(parameters[parameterIndex++]);

                                // An opponent pick of the texture the local player is holding is
                                // not shown, so the local highlight keeps that texture.
                                if(_currentSelection==null || _currentSelection._textureID!=textureID)
                                {
                                    // The previous opponent highlight is cleared only when the
                                    // texture changes.
                                    if(_otherPlayerCubeSelection && _otherPlayerCubeSelection._textureID!=textureID)
                                    {
                                        _otherPlayerCubeSelection.UnHighlight();
                                    }                                
                                    // Stores the returned cube so the opponent's next select can
                                    // unhighlight it.
                                    _otherPlayerCubeSelection = cubeHolder.highlightSelection(textureID, false);
                                }
                            }
                            break;

                        case "match":                        
                        {
                            int textureID = int.Parse(parameters[parameterIndex++]);
                            
                            // Returns how many cubes were removed; zero means none were removed
                            // and no point is awarded.
                            int numMatches = cubeHolder.removeMatch(textureID);
                            
                            if (numMatches > 0)
                            {                                
                                // Opponent matches add exactly one to the combined total.
                                _totalMatches++;

                                this.PlaySound(SFX_MCcubeExpo);
                                this.PlaySound(SFX_MCpointOppoent);
                            }
                            
                            // If the local player had picked a cube of the matched texture, that
                            // pick is dropped.
                            if (_currentSelection && _currentSelection._textureID == textureID)
                            {
                                _currentSelection = null;
                            }

                            // update score
                            if (numMatches > 0)
                            {
                                uiManager.labelPlayer2Matches.text = (++_playerData[_theirPlayerIndex].matches).ToString();
                            }


                            // Called even when nothing was removed.
                            checkGameOver();
                        }   
                        break;
                    }
                }
                break;
        }
    }    

    /// <summary>
    /// Decides the winner only when _totalMatches is exactly 32. The larger match count wins, and
    /// equal counts give index 2, which HandleEndGame treats as a tie. Example: 17 matches to 15
    /// gives the local player's index.
    /// </summary>
    void checkGameOver()
    {
        if (_totalMatches == 32)
        {
            int winningPlayerIndex;

            if (_playerData[_myPlayerIndex].matches > _playerData[_theirPlayerIndex].matches)
            {
                winningPlayerIndex = _myPlayerIndex;
            }
            else if (_playerData[_myPlayerIndex].matches < _playerData[_theirPlayerIndex].matches)
            {
                winningPlayerIndex = _theirPlayerIndex;
            }
            else
            {
                winningPlayerIndex = 2;
            }

            HandleEndGame(winningPlayerIndex);          
        }
    }

    /// <summary>
    /// inPlayerThatWon is a _playerData index, or 2 for a tie. The RoundEnding guard makes it run
    /// once even if both a full board and an opponent leaving trigger it. Rewards are 20 gems for a
    /// loss, 25 for a tie, 25 for a win, or 50 when _timeElapsed is above 15 seconds; winning at 12
    /// seconds gives 25.
    /// </summary>
    public void HandleEndGame(int inPlayerThatWon)
    {
        if (_gameState != GameState.GameState_RoundEnding)
        {
            _gameState = GameState.GameState_RoundEnding;

            StopMusic();
            StopAmbience(true);

            this.PlaySound(SFX_MCmatchEnd);

            int gemsWon = 20;
            // resultType 0, 1 and 2 select the loss, win and tie headers in ActivateEndGamePopup.
            int resultType = 0;

            if(inPlayerThatWon == 2)
            {            
                gemsWon = 25;
                resultType = 2;
                // play both win animation
                SetAvatarAnimation(0, "PVP_Celebrate", false, false);
                SetAvatarAnimation(1, "PVP_Celebrate", false, false);
                StartCoroutine(HandleEndGamePopup(0.5f, resultType, gemsWon));
            }
            else
            {
                // play winner animation
                SetAvatarAnimation(inPlayerThatWon == _myPlayerIndex ? 0 : 1, "PVP_Celebrate", false, false);
                // play loser animation
                SetAvatarAnimation(inPlayerThatWon != _myPlayerIndex ? 0 : 1, "PVP_Fail", false, false);

                // Only a local win shows the effect and gets the time-based reward; a loss keeps
                // 20 gems and result type 0.
                if (inPlayerThatWon == _myPlayerIndex)
                {
                    _endGameEffect.SetActive(true);    
                    SingletonManagerBase<AudioManager>.instance.PlaySound("20969");
               
                    if(_timeElapsed > 15.0f)
                    {
                        gemsWon = 50;
                    }
                    else
                    {
                        gemsWon = 25;
                    }
                    resultType = 1;
                }

			    // Decisive results wait 1.5 seconds before the popup; ties wait 0.5.
			    StartCoroutine(HandleEndGamePopup(1.5f, resultType, gemsWon));
            }
			

            if (gemsWon != 0)
            {
				GiveGems(gemsWon);
            }

            PostPVPManager.PostPVPResult.PVPResult result;
            // When the opponent left, the result is wonByQuit instead of won.
            if (inPlayerThatWon == _myPlayerIndex)
            {
                result = (this.opponentLeft) ? PostPVPManager.PostPVPResult.PVPResult.wonByQuit : PostPVPManager.PostPVPResult.PVPResult.won;
            }
            else if (inPlayerThatWon == _theirPlayerIndex)
            {
                result = PostPVPManager.PostPVPResult.PVPResult.lost;
            }
            else
            {
                result = PostPVPManager.PostPVPResult.PVPResult.tied;
            }
            // Recorded against the opponent's player name.
            SingletonManagerBase<PostPVPManager>.instance.SetPostPVPResult(this.miniGameID, this._playerData[this._theirPlayerIndex].playerName, result);
        }
	}

    /// <summary>
    /// Waits inSecondsToDelay, then shows the summary with the local player's match count.
    /// </summary>
    public IEnumerator HandleEndGamePopup(float inSecondsToDelay, int inResultType, int inGemsWon)
    {
        yield return new WaitForSeconds(inSecondsToDelay);

        uiManager.ActivateEndGamePopup(inResultType, inGemsWon, _playerData[_myPlayerIndex].matches);
    }

    /// <summary>
    /// Skips silently when no AudioManager instance exists.
    /// </summary>
    public void PlaySound(string inDefine)
	{
	    if (SingletonManagerBase<AudioManager>.instance)
	    {
		    SingletonManagerBase<AudioManager>.instance.PlaySound(inDefine);
		}        
	}

    /// <summary>
    /// Starts a loop only if none is held; StopAmbience stops the stored handle.
    /// </summary>
    public void PlayAmbience(string inDefine)
	{
	    if (SingletonManagerBase<AudioManager>.instance && _currentLoopingSound == null)
	    {
            _currentLoopingSound = SingletonManagerBase<AudioManager>.instance.PlaySound(inDefine);
		}        
	}  

    /// <summary>
    /// fade is passed on to Stop, and clearing the handle lets PlayAmbience start a loop again.
    /// </summary>
    public void StopAmbience(bool fade)
	{
	    if (_currentLoopingSound != null)
	    {
            _currentLoopingSound.Stop(fade);
            _currentLoopingSound = null;
		}        
	} 

    public void PlayMusic()
    {
        if (SingletonManagerBase<AudioManager>.instance)
        {
            SingletonManagerBase<AudioManager>.instance.PlayMusic("19926", 0.0f, null);
        }   
    }

    /// <summary>
    /// Stops every active music object, not only the one PlayMusic started.
    /// </summary>
    public void StopMusic()
    {
        if (SingletonManagerBase<AudioManager>.instance)
        {
            SingletonManagerBase<AudioManager>.instance.KillAllActiveMusicObjects(false);
        }   
    }
};
