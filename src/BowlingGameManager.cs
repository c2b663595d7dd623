/*
 * Runs one networked two-player bowling match. MStart swaps in the bowling gravity, registers the
 * network listeners and starts a coroutine. That coroutine waits for the level and HUD, then
 * advances a private state enum once per frame until the match ends. A local throw moves the state
 * from aiming to swiping to waiting for the pins; once the ball and every pin have settled,
 * HandleBallComplete counts fallen pins and queues a "pins" message, which is sent after any
 * strike, spare or turkey effect delay. Incoming "mm" messages set up players, start each ball,
 * update scores, replay the opponent's throw as a simulation, or end the game; "ml" ends it when
 * the opponent leaves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Hooks into MiniGameBase through the MStart, MOnDestroy, MOnDisable and ExitGame overrides.
/// MStart, MOnDestroy and ExitGame also call the base version.
/// </summary>
public class BowlingGameManager : MiniGameBase
{
	#region Fields
	//-----------------
	public Camera gameCamera;
	public PVP_Bowling_UI_Manager uiManager;
	/// <summary>
	/// Local turn path: a "ball" message sets PlayerTurnSetUpPins, NewBallReady sets
	/// PlayerTurnLeftRight, HandlePositionBall sets PlayerTurnSwipe, HandleThrowBall sets
	/// WaitForPinsToComplete, and HandleBallComplete sets SendPinsMessage. Opponent turn path: a
	/// "pins" message sets WaitForSimulationToComplete, then HandleBallComplete sets
	/// SendPinsMessageSimulationComplete. Both paths return to RoundActive once the pins message is
	/// sent. GameEnded is set only by HandleEndGame and is what blocks a second end-of-game run.
	/// </summary>
	private enum GameState
	{
		GameState_WaitForStart,
		GameState_RoundActive,
		GameState_PlayerTurnSetUpPins,
		GameState_PlayerTurnLeftRight,
		GameState_PlayerTurnSwipe,
		GameState_WaitForPinsToComplete,
		GameState_WaitForSimulationToComplete,
		GameState_SendPinsMessage,
		GameState_SendPinsMessageSimulationComplete,
		GameState_GameEnded
	};
	/// <summary>
	/// The PlayGame loop runs while this is false. ExitGame sets it to true.
	/// </summary>
	public bool _gameFinished = false;
	/// <summary>
	/// Set when an "ml" message arrives before the game has ended; HandleEndGame then reports
	/// wonByQuit instead of won.
	/// </summary>
	private bool opponentLeft = false;
	
	public GameObject _avatarPos1;
	public GameObject _avatarPos2;
	
	/// <summary>
	/// Receives the "SetPins" trigger from HandleNewBall whenever the whole rack must be reset.
	/// </summary>
	public Animator _phantomPinSetter;
	
	public GameObject _FXStrike;
	public GameObject _FXSpare;
	public BowlingTurkeyFX _FXTurkey;
	
	/// <summary>
	/// Replaces Physics.gravity from MStart until MOnDestroy restores the saved value.
	/// </summary>
	public Vector3 overrideGravity;
	
	/// <summary>
	/// A struct held in an array, so writes such as _playerData[i].strikesInRow++ change the array
	/// element in place. score has nine slots, three per frame for three frames: slots 0-2, 3-5 and
	/// 6-8. currentBall is the highest slot index whose received score was non-negative.
	/// </summary>
	private struct BowlingPlayerData
	{
		public int playerId;
		public string playerName;
		public string displayName;
		public GameObject playerAvatar;
		public int playerAvatarId;
		public int[] score;
		public int currentBall;
		public int strikesInRow;
	}
	/// <summary>
	/// Two entries, in the order the "init" message lists the players, which need not put the local
	/// player first.
	/// </summary>
	BowlingPlayerData[] _playerData;
	/// <summary>
	/// Chosen in the "init" case; _otherPlayerIndex is always the other of 0 and 1.
	/// </summary>
	private int _myPlayerIndex;
	public int myPlayerIndex { get { return _myPlayerIndex; } }
	private int _otherPlayerIndex;
	
	// Pins
	public BowlingInputHandler _ball;
	public MeshRenderer _ballRenderer;
	public GameObject _pins;
	/// <summary>
	/// Captured in Init and indexed by child order under _pins. ResetPins uses it to put each pin
	/// back.
	/// </summary>
	private Vector3[] _pinOriginalPositions;
	/// <summary>
	/// Holds the per-ball count reported for the previous ball, so HandleBallComplete can turn its
	/// cumulative fallen count into a count for this ball. Example: 7 down after ball one gives 7;
	/// 9 down after ball two gives 9 - 7 = 2.
	/// </summary>
	private int _ballPinCount;
	/// <summary>
	/// Cumulative pins down after the latest ball. HandleNewBall reads 10 here to force a full rack
	/// reset.
	/// </summary>
	private int _framePinCount;
	/// <summary>
	/// Balls thrown since the last ResetPins. A 0 at the moment all ten are down means a strike;
	/// any other value means a spare.
	/// </summary>
	private int _frameBall;
	/// <summary>
	/// Per-pin counters, in the same child order as _pins. Each is incremented every time that pin
	/// is found down in HandleBallComplete, so a value can exceed 1. ResetPins clears them, and a
	/// receiver only tests them for zero.
	/// </summary>
	private int[] _pinsHit;
	/// <summary>
	/// Set in HandleNewBall but read by NewBallReady, which may run later after the pin setter has
	/// finished.
	/// </summary>
	private int _newBallPlayerIndex;
	/// <summary>
	/// True only until the first HandleNewBall, so the very first ball skips the pin-setter reset.
	/// </summary>
	private bool _firstFrame;
	private Vector3 _savedGravity;
	/// <summary>
	/// Cleared per ball in HandleNewBall and set on the first pin contact. It also suppresses the
	/// gutter sound.
	/// </summary>
	private bool _ballHasHitFirstPin = false;
	public bool ballHasHitFirstPin { get { return _ballHasHitFirstPin; } }
	private bool _ballHasHitGutter = false;
	/// <summary>
	/// Ball position at the first pin contact; only x and z are sent in the pins message.
	/// </summary>
	private Vector3 _ballPinCollisionPosition;
	private GameState _gameState;
	/// <summary>
	/// Seconds left in the local player's turn. NewBallReady sets it to 15, and PlayGame counts it
	/// down only while aiming or swiping.
	/// </summary>
	private float _turnTimer;
	public float turnTimer {get {return _turnTimer;}}
	/// <summary>
	/// Seconds to wait before the queued pins message is sent: 0 for an open ball, 2 for a strike
	/// or spare, and 15 for a turkey. TurkeyAnimComplete cuts the turkey wait back to 2.
	/// </summary>
	private float _strikeSpareDelay;
	/// <summary>
	/// The pending outgoing pins message; null means nothing is queued.
	/// </summary>
	private string[] _pinsMessage;
	
	public GameObject _FXStrikeInstance;
	public GameObject _FXSpareInstance;

	/// <summary>
	/// The looping background track and the turkey track. Each is stopped before it is replaced, so
	/// only one instance of each plays.
	/// </summary>
	private RuntimeAudioObject _currentMusic;
	private RuntimeAudioObject _turkeyMusic;

	#endregion
	
	#region MonoBehavior Functions
	//-------------------------------
	public override void MStart()
	{
		// Gravity is saved before it is overwritten, so MOnDestroy can restore it. Init runs last
		// because it starts the game coroutine.
		base.MStart();
		
		_gameState = GameState.GameState_WaitForStart;
		
		// Both message names go to one handler, which switches on the action string. ExitGame
		// removes both listeners.
		MessageDispatcher.AddListener("Network.mm", OnMinigameMessage);
		MessageDispatcher.AddListener("Network.ml", OnMinigameMessage);
		
		// Save off physics gravity and over write it for the bowling game
		_savedGravity = Physics.gravity;
		Physics.gravity = overrideGravity;
		
		Init();
	}
	
	public override void MOnDestroy()
	{
		base.MOnDestroy();
		
		Physics.gravity = _savedGravity;
	}
	
	public override void MOnDisable()
	{
		// Need to overrride this here so we do not stop the music at the end of a game
	}
	#endregion
	
	#region Public Functions

	/// <summary>
	/// Returns 1 while aiming left and right, 2 while swiping, and 0 in every other state.
	/// </summary>
	public int PlayerTurnState()
	{
		if(_gameState == GameState.GameState_PlayerTurnLeftRight)
			return 1;
		if(_gameState == GameState.GameState_PlayerTurnSwipe)
			return 2;

		return 0;
	}
	
	#endregion

	#region Private Functions
	//-----------------------
	private void Init()
	{
		_FXStrikeInstance = SharedUtils.Instance(_FXStrike) as GameObject;
		_FXStrikeInstance.SetActive(false);

		_FXSpareInstance = SharedUtils.Instance(_FXSpare) as GameObject;
		_FXSpareInstance.SetActive(false);
		
		_ball.enabled = false;
		
		_firstFrame = true;
		
		_gameTime = 0f;
		
		_pinsHit = new int[10];
		_playerData = new BowlingPlayerData[2];
		for(int i = 0;i < 2; i++)
		{
			_playerData[i].score = new int[9];
			for(int j = 0; j < 9; j++)
			{
				_playerData[i].score[j] = 0;
			}
			_playerData[i].currentBall = 0;
			_playerData[i].strikesInRow = 0;
		}
		
		_pinOriginalPositions = new Vector3[_pins.transform.childCount];
		for (int i = 0; i < _pins.transform.childCount; ++i) 
		{
			BowlingPin pin = _pins.transform.GetChild(i).gameObject.GetComponent<BowlingPin>();
			_pinOriginalPositions[i] = pin.body.position;
		}
		
		// Started last, after the pin positions exist, because later resets depend on them.
		StartCoroutine(GameFlow());
	}

	/// <summary>
	/// Polls every frame until the main scene, the core and the level report loaded and the HUD
	/// exists. It then waits one end-of-frame and runs PlayGame to completion.
	/// </summary>
	IEnumerator GameFlow()
	{
		while( !LevelManager.mainSceneLoaded || !Core.loaded || !LevelManager.instance.levelLoaded)
		{
			yield return null;
		}
		while( UI_HUD.instance == null )
		{
			yield return null;
		}
		yield return new WaitForEndOfFrame();

		yield return StartCoroutine( PlayGame() );
		
		EndPlayGame();

		yield return new WaitForSeconds(0.5f);
	}
	
	private IEnumerator PlayGame()
	{
		_ball.enabled = true;
		_gameFinished = false;
		
		// Asks the server to start the match; the reply arrives as the "init" case of
		// OnMinigameMessage.
		MinigameXtHandler.SendMessage(miniGameID, new string[]{"init"});
		
		_gameTime = 0f;
		
		uiManager.StartUp();

		_currentMusic = AudioManager.instance.PlaySound("28124", Vector3.zero, null, 0f, true);

		while(!_gameFinished)
		{
			// Countdown for the local turn. A tick sound plays whenever the whole-second part
			// changes, for example 3.02 to 2.98 truncates from 3 to 2.
			if (_gameState == GameState.GameState_PlayerTurnLeftRight || _gameState == GameState.GameState_PlayerTurnSwipe)
			{
				int prevTurnTimer = (int)_turnTimer;
				_turnTimer -= Time.deltaTime;
				int currentTurnTimer = (int)_turnTimer;
				if (prevTurnTimer != currentTurnTimer)
					AudioManager.instance.PlaySound("26696", Vector3.zero, null, 0f, true);
				if (_turnTimer <= 0f)
				{
					AudioManager.instance.PlaySound("28048", Vector3.zero, null, 0f, true);
					uiManager.lbl_infoText.text = LocalizationChartData.GetString("27284");
					uiManager.lbl_infoTextBack.text = uiManager.lbl_infoText.text;
					SharedUtils.SetActiveUI(uiManager.obj_infoText, true);
					UIUtils.PlayTweenGroup(uiManager.gameObject, 7, true, true);

					uiManager.obj_Arrows_sideToSide.SetActive(false);
					uiManager.obj_Arrows_downTheLane.SetActive(false);

					// Forcing the swipe state lets HandleThrowBall pass its guard and send a
					// zero-position, zero-force ball even if the player never positioned the ball.
					_gameState = GameState.GameState_PlayerTurnSwipe;
					HandleThrowBall(Vector3.zero,Vector3.zero);
					// Counts the pins at once instead of waiting for physics. This also moves the
					// state to SendPinsMessage, so the settle check below is skipped.
					HandleBallComplete();
					_ball.HandleTouchUp();
				}
			}
			// A ball is finished when the ball reports complete and every pin is either below y -5
			// or asleep in the physics engine. One moving pin delays the count by a frame.
			if(_gameState == GameState.GameState_WaitForPinsToComplete || _gameState == GameState.GameState_WaitForSimulationToComplete)
			{
				bool bComplete = _ball.BallComplete();
				
				if(bComplete)
				{
					for (int i = 0; i < _pins.transform.childCount; ++i)
					{
						BowlingPin pin = _pins.transform.GetChild(i).gameObject.GetComponent<BowlingPin>();
						
						if(pin.body.transform.position.y > -5f && !pin.body.IsSleeping() )
						{
							bComplete = false;
							break;
						}
					}
				}
				
				if(bComplete)
				{
					HandleBallComplete();
				}
			}
			// Waits out _strikeSpareDelay so the strike, spare or turkey effect can play before
			// the message that moves the game on is sent.
			if(_gameState == GameState.GameState_SendPinsMessage || _gameState == GameState.GameState_SendPinsMessageSimulationComplete)
			{
				if(_pinsMessage != null)
				{
					_strikeSpareDelay -= Time.deltaTime;
					if(_strikeSpareDelay <= 0f)
					{
						// A pin count from a replayed opponent throw and one from the local throw
						// show different waiting texts.
						if(_gameState == GameState.GameState_SendPinsMessageSimulationComplete)
							uiManager.ShowWaitingForPlayer("17573");
						else
							uiManager.ShowWaitingForPlayer("26994");

						// We have to wait for the strike or spare fx to display before sending our pins message
						_gameState = GameState.GameState_RoundActive;
						MinigameXtHandler.SendMessage(miniGameID,_pinsMessage);
						// Clearing the message stops this block from sending it again on later
						// frames.
						_pinsMessage = null;
						
						// If a turkey was shown, this hides it, shows the ball again, resets the
						// dance animator, and restarts the background track that TurkeyAnimStart
						// stopped.
						if(_FXTurkey._FXTurkey.activeSelf)
						{
							// Un-hide ball
							_ballRenderer.enabled = true;
							_FXTurkey._controller.SetBool("Turkey_Dance_Reset", true);
							_FXTurkey._FXTurkey.SetActive(false);
							
							if( _currentMusic )
								_currentMusic.Stop(false);
							_currentMusic = AudioManager.instance.PlaySound("28124", Vector3.zero, null, 0f, true);
						}
						
						_FXStrikeInstance.SetActive(false);
						_FXSpareInstance.SetActive(false);
					}
				}
			}
			
			yield return null;
		}

		// Reached only after _gameFinished is set, which ExitGame does.
		_ball.enabled = false;
	}
	
	private void EndPlayGame()
	{
	}

	/// <summary>
	/// Removes the listeners first, so no message handled afterwards can touch this game. If the
	/// game has not ended, the opponent is recorded with a quit result. Setting _gameFinished stops
	/// PlayGame on its next loop pass.
	/// </summary>
	public override void ExitGame()
	{	
		MessageDispatcher.RemoveListener("Network.mm", OnMinigameMessage);
		MessageDispatcher.RemoveListener("Network.ml", OnMinigameMessage);

		// This method should be called only when a player has exited the game early
		if( _gameState != GameState.GameState_GameEnded )
		{
			PostPVPManager.instance.SetPostPVPResult( this.miniGameID, _playerData[_otherPlayerIndex].playerName, PostPVPManager.PostPVPResult.PVPResult.quit);
		}
	
		_gameFinished = true;
		
		base.ExitGame();
	}
	 
	/// <summary>
	/// Resets the ball and decides whose ball this was: the opponent's during a replay, otherwise
	/// the local player's. It counts fallen pins, updates the strike streak and effect delay, and
	/// queues the pins message. PlayGame sends that message later.
	/// </summary>
	private void HandleBallComplete()
	{
		_ball.ResetBall();
		
		int currentPlayerIndex;
		if(_gameState == GameState.GameState_WaitForSimulationToComplete)
		{
			currentPlayerIndex = _otherPlayerIndex;
			_gameState = GameState.GameState_SendPinsMessageSimulationComplete;
		}
		else
		{
			currentPlayerIndex = _myPlayerIndex;
			_gameState = GameState.GameState_SendPinsMessage;
		}

		int pinCount = 0;
		

		for (int i = 0; i < _pins.transform.childCount; ++i)
		{
			GameObject attach = _pins.transform.GetChild(i).gameObject;
			BowlingPin pin = attach.GetComponent<BowlingPin>();
			
			// A pin counts as down if it has dropped below y -0.5 or tilted until its up vector's
			// y part is under 0.8, which is a lean of roughly 37 degrees. DestroyPins uses the
			// same test.
			if(pin.body.position.y < -0.5f || pin.body.transform.up.y < 0.8f)
			{
				pinCount++;
				_pinsHit[i]++;
			}
		}
		
		_framePinCount = pinCount;
		
		// Ten down on ball 0 is a strike; ten down on a later ball is a spare. A spare or any
		// shortfall resets the strike streak.
		if(_framePinCount == 10)
		{
			if(_frameBall == 0)
			{
				_playerData[currentPlayerIndex].strikesInRow++;
				
				// Only exactly three strikes in a row shows the turkey. Example: a fourth straight
				// strike makes the streak 4, so the normal strike effect plays.
				if(_playerData[currentPlayerIndex].strikesInRow == 3)
				{
					// Turkey!
					_strikeSpareDelay = 15f;
					TurkeyAnimStart();
					uiManager.ShowTurkey();
				}
				else
				{
					_strikeSpareDelay = 2f;
					uiManager.ShowStrike();
				}
			}
			else
			{
				_playerData[currentPlayerIndex].strikesInRow = 0;

				_strikeSpareDelay = 2f;
				uiManager.ShowSpare();
			}
		}
		else
		{
			_playerData[currentPlayerIndex].strikesInRow = 0;
			
			_strikeSpareDelay = 0f;
		}

		
		// Turns the cumulative count into this ball's count, as traced at _ballPinCount.
		_frameBall++;
		pinCount -= _ballPinCount;
		_ballPinCount = pinCount;
		
		
		// Outgoing layout: "pins", this ball's count, the first-pin flag, the collision x and z,
		// then ten per-pin hit counters. Invariant culture keeps '.' as the decimal mark whatever
		// the device locale is, matching the float.Parse calls in the "pins" case.
		_pinsMessage = new string[]{"pins",pinCount.ToString(),_ballHasHitFirstPin?"1":"0",
			_ballPinCollisionPosition.x.ToString(CultureInfo.InvariantCulture),_ballPinCollisionPosition.z.ToString(CultureInfo.InvariantCulture),
			_pinsHit[0].ToString(),_pinsHit[1].ToString(),
			_pinsHit[2].ToString(),_pinsHit[3].ToString(),
			_pinsHit[4].ToString(),_pinsHit[5].ToString(),
			_pinsHit[6].ToString(),_pinsHit[7].ToString(),
			_pinsHit[8].ToString(),_pinsHit[9].ToString()};
	}
	
	#endregion
	
	#region Minigame Message Handler
	//---------------------------------
	private void OnMinigameMessage(IMessage inMessage)
	{
		// The payload is the "message" entry, a string array. Index 0 is the action; int.Parse
		// throws on any malformed number.
		DictionaryMessage roomMessage = (DictionaryMessage)inMessage;
		string[] messageArray = (string[])roomMessage["message"];
		string action = messageArray[0];
		switch(action)
		{
			// The opponent left. It is ignored once the game has ended; otherwise the local player
			// is declared the winner.
			case "ml":
			{
				if( _gameState != GameState.GameState_GameEnded )
				{
					opponentLeft = true;
					uiManager.HideHowToPlay();
					HandleEndGame(_myPlayerIndex);
					string leftMessage = LocalizationChartData.GetString("20365");
					uiManager.PlayerLeft(string.Format(leftMessage, _playerData[_myPlayerIndex == 0 ? 1 : 0].displayName ));
					
				}
				break;
			}
			case "mm":
			{
				// The first two entries are skipped; index 2 holds the game action.
				int variableCounter = 2; // skip the first two variables
				string miniGameAction = messageArray[variableCounter++];
				switch(miniGameAction)
				{
					// Reads an id, a name and an avatar id for player 0, then the same for player
					// 1. The local index is 0 only if player 0's id matches the local user's id;
					// otherwise it is 1. An opponent with no known user info gets an empty display
					// name.
					case "init":
					{
						_playerData[0].playerId = int.Parse(messageArray[variableCounter++]);
						_playerData[0].playerName = messageArray[variableCounter++];
						_playerData[0].playerAvatarId = int.Parse(messageArray[variableCounter++]);
						_playerData[1].playerId = int.Parse(messageArray[variableCounter++]);
						_playerData[1].playerName = messageArray[variableCounter++];
						_playerData[1].playerAvatarId = int.Parse(messageArray[variableCounter++]);
						
						_myPlayerIndex = _playerData[0].playerId == UserInfo.Me.User.sfsUserId ? 0 : 1;
						_otherPlayerIndex = _myPlayerIndex == 0 ? 1 : 0;
						
						_playerData[_myPlayerIndex].displayName = UserInfo.Me.User.GetUserName(true);
						UserInfo otherUserInfo = UserInfo.GetByUserName(_playerData[_otherPlayerIndex].playerName);
						_playerData[_otherPlayerIndex].displayName = (otherUserInfo != null) ? otherUserInfo.GetUserName(true) : string.Empty;
						// Slot 0 is always the local player at _avatarPos1, so avatar index 0 in
						// SetAvatarAnimation means the local player.
						MiniGameAvatarInfo[] info = new MiniGameAvatarInfo[2];
						info[0].userName = _playerData[_myPlayerIndex].playerName;
						info[0].avatarId = _playerData[_myPlayerIndex].playerAvatarId;
						info[0].avatarTransform = _avatarPos1.transform;
						info[0].parentToTransform = true;
						info[0].avatarActorDefID = "22115";
						info[1].userName = _playerData[_otherPlayerIndex].playerName;
						info[1].avatarId = _playerData[_otherPlayerIndex].playerAvatarId;
						info[1].avatarTransform = _avatarPos2.transform;
						info[1].avatarActorDefID = "22115";
						info[1].parentToTransform = true;

						SetUpAvatars(info);
						break;
					}
					// Reads player index, frame and ball. Only the local player's turn enters the
					// set-up state.
					case "ball":
					{
						int playerIndex = int.Parse(messageArray[variableCounter++]);
						int frame = int.Parse(messageArray[variableCounter++]);
						int ball = int.Parse(messageArray[variableCounter++]);
						if(playerIndex == _myPlayerIndex)
						{
							_gameState = GameState.GameState_PlayerTurnSetUpPins;
						}
						else
						{
							_gameState = GameState.GameState_RoundActive;
						}
						HandleNewBall(playerIndex,frame,ball);
						break;
					}
					// Reads nine slot scores. A negative value marks an unplayed slot and is shown
					// as 0, and currentBall ends on the last non-negative slot. Example: 7, 2,
					// then seven negatives gives currentBall 1. If all nine are negative,
					// currentBall keeps its earlier value.
					case "score":
					{
						int playerIndex = int.Parse(messageArray[variableCounter++]);
						int frame = int.Parse(messageArray[variableCounter++]);
						int ball = int.Parse(messageArray[variableCounter++]);
						for(int i = 0; i < 9; i++)
						{
							_playerData[playerIndex].score[i] = int.Parse(messageArray[variableCounter++]);
							if(_playerData[playerIndex].score[i] < 0)
							{
								_playerData[playerIndex].score[i] = 0;
							}
							else
							{
								_playerData[playerIndex].currentBall = i;
							}
						}
						UpdateScoreboard(playerIndex,frame,ball);
						break;
					}
					case "pins":
					{
						uiManager.PlayersTurnEnd();

						// Reads a simulation flag and the first-contact x and z, then one value
						// per pin in child order.
						bool simulationMode = messageArray[variableCounter++] == "1";
						Vector3 position = Vector3.zero;
						position.x = float.Parse(messageArray[variableCounter++], CultureInfo.InvariantCulture);
						position.z = float.Parse(messageArray[variableCounter++], CultureInfo.InvariantCulture);
						for (int i = 0; i < _pins.transform.childCount; ++i)
						{
							BowlingPin pin = _pins.transform.GetChild(i).gameObject.GetComponent<BowlingPin>();
							// A pin whose value is zero is frozen kinematic and ignores
							// collisions, so only pins the thrower reported as hit can fall in the
							// replay.
							if(int.Parse(messageArray[variableCounter++]) == 0)
							{
								pin.body.isKinematic = true;
								pin.body.detectCollisions = false;
							}
							else
							{
								pin.body.isKinematic = false;
								pin.body.detectCollisions = true;
							}
						}

						_ball.enabled = true;
						_ball.ThrowBall(simulationMode,position);
						// HandleBallComplete later sees this state and credits the result to the
						// opponent.
						_gameState = GameState.GameState_WaitForSimulationToComplete;
						break;
					}
					case "gameover":
					{
						// The value is a player index; HandleEndGame treats 2 as a tie.
						HandleEndGame(int.Parse(messageArray[variableCounter++]));
						break;
					}
					case "invalid":
					case "wp":
					{
						// No longer used, we do this locally now
						break;
					}
					case "emote":
					{
						// Slot 1 of the emote display is used for every received emote.
						uiManager.SetEmote(1, messageArray[variableCounter++]);//Always displaying opponents emote
						break;
					}
				}
				break;
			}
		}
	}
	#endregion

	/// <summary>
	/// Runs once; the GameEnded check blocks repeats from "ml", "gameover" or both. Gems: 25 for a
	/// tie, 50 for a win if _gameTime exceeds 15 and 25 otherwise, and 20 for a loss. The result
	/// type stays 0 for a loss. Any winner value other than the two player indexes, including 2, is
	/// recorded as tied.
	/// </summary>
	public void HandleEndGame( int inPlayerThatWon )
	{
		if( _gameState != GameState.GameState_GameEnded )
		{
			uiManager.HideCloseButton();
	
			// We want to update the score board for score displayed in the top right corner
			UpdateScoreboard(_myPlayerIndex, 4, 0);
	
			_gameState = GameState.GameState_GameEnded;
	
			int gemsReward = 20;
			int resultType = 0;
			if( inPlayerThatWon == 2 )
			{
				SetAvatarAnimation( 0, "PVP_Celebrate", false, false );
				SetAvatarAnimation( 1, "PVP_Celebrate", false, false );
				gemsReward = 25;
				resultType = 2;
				StartCoroutine (HandleEndGamePopup(0.5f, resultType, gemsReward));
			}
			else
			{
				// Avatar 0 is the local player, so these pick the celebrating and failing avatars
				// from whether the winner is local.
				SetAvatarAnimation( ( inPlayerThatWon == _myPlayerIndex )? 0 : 1, "PVP_Celebrate", false, false );
				SetAvatarAnimation( ( inPlayerThatWon != _myPlayerIndex )? 0 : 1, "PVP_Fail", false, false );
				if( inPlayerThatWon == _myPlayerIndex )
				{
					gemsReward = (_gameTime > 15)? 50 : 25;
					resultType = 1; // Player Won
				}
				StartCoroutine (HandleEndGamePopup(1.25f, resultType, gemsReward));
			}

			if( gemsReward != 0 )
			{
				GiveGems( gemsReward );
			}

			if( inPlayerThatWon == _myPlayerIndex )
			{
				PostPVPManager.instance.SetPostPVPResult( this.miniGameID, _playerData[_otherPlayerIndex].playerName, (opponentLeft) ? PostPVPManager.PostPVPResult.PVPResult.wonByQuit : PostPVPManager.PostPVPResult.PVPResult.won );
			}
			else if( inPlayerThatWon == _otherPlayerIndex )
			{
				PostPVPManager.instance.SetPostPVPResult( this.miniGameID, _playerData[_otherPlayerIndex].playerName, PostPVPManager.PostPVPResult.PVPResult.lost);
			}
			else
			{
				PostPVPManager.instance.SetPostPVPResult( this.miniGameID, _playerData[_otherPlayerIndex].playerName, PostPVPManager.PostPVPResult.PVPResult.tied);
			}
		}
	}

	/// <summary>
	/// After the delay it stops both music tracks and clears their references, then shows the
	/// result popup.
	/// </summary>
	public IEnumerator HandleEndGamePopup(float inSecondsToDelay, int inResultType, int inGemsWon)
	{
		yield return new WaitForSeconds(inSecondsToDelay);
		if( _currentMusic )
		{
			_currentMusic.Stop(false);
			_currentMusic = null;
		}
		if( _turkeyMusic )
		{
			_turkeyMusic.Stop(false);
			_turkeyMusic = null;
		}
		uiManager.ActivateEndGamePopup( inResultType, inGemsWon );
	}

	public void HandleTouchDown()
	{
	}
	
	/// <summary>
	/// Moves only from aiming to swiping: it hides the side-to-side aid and shows the down-the-lane
	/// arrows.
	/// </summary>
	public void HandlePositionBall()
	{
		if(_gameState == GameState.GameState_PlayerTurnLeftRight)
		{
			_ball._leftRightPaw.SetActive(false);
			_gameState = GameState.GameState_PlayerTurnSwipe;

			uiManager.obj_Arrows_sideToSide.SetActive(false);
			uiManager.obj_Arrows_downTheLane.SetActive(true);
		}
	}
	
	/// <summary>
	/// The turn-end UI call happens in any state, but the ball message is sent only while swiping.
	/// Its layout is position x, y, z, then force x and z; the force's y part is not sent.
	/// </summary>
	public void HandleThrowBall(Vector3 position,Vector3 force)
	{
		uiManager.PlayersTurnEnd();
		if(_gameState == GameState.GameState_PlayerTurnSwipe)
		{
			_gameState = GameState.GameState_WaitForPinsToComplete;

			uiManager.obj_Arrows_downTheLane.SetActive(false);

			MinigameXtHandler.SendMessage(miniGameID, new string[]{"ball",
							position.x.ToString(CultureInfo.InvariantCulture),position.y.ToString(CultureInfo.InvariantCulture),position.z.ToString(CultureInfo.InvariantCulture),
							force.x.ToString(CultureInfo.InvariantCulture),force.z.ToString(CultureInfo.InvariantCulture)});
		}
	}
	
	/// <summary>
	/// Plays the gutter sound at most once per ball, and not at all if a pin was hit first.
	/// HandleNewBall clears both flags.
	/// </summary>
	public void GutterCollision(Collision col)
	{		
		if(!_ballHasHitFirstPin && !_ballHasHitGutter)
		{
			_ballHasHitGutter = true;
			AudioManager.instance.PlaySound("27963", Vector3.zero, null, 0, true);
		}
	}
	
	/// <summary>
	/// Acts only on the first pin contact of a ball. In a replay it pushes every non-kinematic pin
	/// with a random force: x and z each from 500 to 750, y from 500 to 550, since Random.value
	/// lies in 0 to 1.
	/// </summary>
	public void PinCollision(Vector3 ballPosition)
	{
		if(!_ballHasHitFirstPin)
		{
			_ballHasHitFirstPin = true;
			
			_ballPinCollisionPosition = ballPosition;
			
			if(_gameState == GameState.GameState_WaitForSimulationToComplete)
			{
				for (int i = 0; i < _pins.transform.childCount; ++i)
				{
					BowlingPin pin = _pins.transform.GetChild(i).gameObject.GetComponent<BowlingPin>();
					if(!pin.body.isKinematic)
					{
						Vector3 force;
						force.x = 500f + UnityEngine.Random.value*250f;
						force.y = 500f + UnityEngine.Random.value*50f;
						force.z = 500f + UnityEngine.Random.value*250f;
						
						pin.body.AddForce(force);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns null when no AudioManager exists.
	/// </summary>
	public RuntimeAudioObject PlaySound( string inDefine)
	{
		if( AudioManager.instance != null )
		{
			return AudioManager.instance.PlaySound (inDefine, Vector3.zero, null, 0f, true);
		}
		return null;
	}
	
	public void PlayMusic()
	{
		if( AudioManager.instance != null )
		{
			AudioManager.instance.PlayMusic( "25976", 0f );
		}
	}
	public void StopMusic()
	{
		if( AudioManager.instance != null )
		{
			AudioManager.instance.KillAllActiveMusicObjects(false);
		}
	}
	
	/// <summary>
	/// Resets the frame counters as well, so the next ball counts as the first of a fresh rack for
	/// strike detection. Each pin is moved back to its recorded position with no rotation, zero
	/// velocity and visible mesh and collider. The pin is then put to sleep and shifted 0.001 on x.
	/// </summary>
	public void ResetPins()
	{
		_framePinCount = 0;
		_ballPinCount = 0;
		_frameBall = 0;
		
		for (int i = 0; i < _pins.transform.childCount; ++i)
		{
			BowlingPin pin = _pins.transform.GetChild(i).gameObject.GetComponent<BowlingPin>();
			pin.bowlingPinBody._pinHit = false;
			pin.body.isKinematic = false;
			pin.body.detectCollisions = true;
			pin.body.position = _pinOriginalPositions[i];
			pin.body.rotation = Quaternion.identity;
			pin.body.velocity = Vector3.zero;
			pin.body.angularVelocity = Vector3.zero;
			
			pin.body.Sleep();
			
			Vector3 position = pin.body.position;
			position.x+=0.001f;
			pin.body.position = position;
			
			pin.mesh.SetActive(true);
			pin.meshCollider.enabled = true;
			pin.destroyFX.SetActive(false);
		}
		
		for(int i=0;i < 10;i++)
		{
			_pinsHit[i]=0;
		}
	}
	
	/// <summary>
	/// The reset branch of HandleNewBall does not call NewBallReady, so on that path the turn
	/// starts only once this runs.
	/// </summary>
	public void PinResetReady()
	{
		ResetPins();
		NewBallReady();
	}
	
	/// <summary>
	/// Hides the ball and shows the three turkeys with their explosions off. It stops the
	/// background track and replaces any playing turkey track.
	/// </summary>
	public void TurkeyAnimStart()
	{
		// hide the bowling ball
		_ballRenderer.enabled = false;

		_FXTurkey._ExplosionLeft.SetActive(false);
		_FXTurkey._ExplosionMid.SetActive(false);
		_FXTurkey._ExplosionRight.SetActive(false);
		_FXTurkey._Turkey1.SetActive(true);
		_FXTurkey._Turkey2.SetActive(true);
		_FXTurkey._Turkey3.SetActive(true);
		_FXTurkey._FXTurkey.SetActive(true);
		
		_FXTurkey._controller.SetBool("Turkey_Dance", true);
		AudioManager.instance.PlaySound("28108", Vector3.zero, null, 0, true);
		
		if( _currentMusic )
		{
			_currentMusic.Stop(false);
			_currentMusic = null;
		}
		if( _turkeyMusic )
		{
			_turkeyMusic.Stop(false);
		}
		_turkeyMusic = AudioManager.instance.PlaySound("28107", Vector3.zero, null, 0f, true);
	}
	
	/// <summary>
	/// Swaps the turkeys for the explosions and shortens the remaining 15-second wait to 2 seconds.
	/// </summary>
	public void TurkeyAnimComplete()
	{
		_FXTurkey._ExplosionLeft.SetActive(true);
		_FXTurkey._ExplosionMid.SetActive(true);
		_FXTurkey._ExplosionRight.SetActive(true);
		_FXTurkey._Turkey1.SetActive(false);
		_FXTurkey._Turkey2.SetActive(false);
		_FXTurkey._Turkey3.SetActive(false);
		_strikeSpareDelay = 2f;
	}
	
	/// <summary>
	/// With bAll false, only pins that pass the fallen test are hidden and shown with their destroy
	/// effect; standing pins stay.
	/// </summary>
	public void DestroyPins(bool bAll)
	{
		for (int i = 0; i < _pins.transform.childCount; ++i)
		{
			GameObject attach = _pins.transform.GetChild(i).gameObject;
			BowlingPin pin = attach.GetComponent<BowlingPin>();
			
			if(!bAll && !(pin.body.position.y < -0.5f || pin.body.transform.up.y < 0.8f))
			{
				continue;
			}
			
			pin.mesh.SetActive(false);
			pin.meshCollider.enabled = false;
			
			pin.destroyFX.SetActive(true);
		}

		AudioManager.instance.PlaySound("28037", Vector3.zero, null, 0, true);
	}
	
	/// <summary>
	/// Only the local player gets the aiming aid, ball control and a 15-second timer. The turn
	/// banner is shown for either player.
	/// </summary>
	public void NewBallReady()
	{
		if(_newBallPlayerIndex == _myPlayerIndex)
		{
			_gameState = GameState.GameState_PlayerTurnLeftRight;
			_ball._leftRightPaw.SetActive(true);
			_ball.enabled = true;
			_turnTimer = 15f;
		}
		uiManager.PlayersTurnStart(_newBallPlayerIndex == _myPlayerIndex, _playerData[_newBallPlayerIndex].displayName);
	}
	
	/// <summary>
	/// Clears per-ball flags, then picks the rack handling. Any first ball of a frame after the
	/// opening one, or any ball after all ten fell, runs the full clear and pin-setter animation.
	/// Example: a strike followed by the bonus ball in frame 3 has _framePinCount 10, so the rack
	/// resets. Otherwise only fallen pins are cleared and the turn starts at once.
	/// </summary>
	public void HandleNewBall(int playerIndex, int frame, int ball)
	{
		_ballHasHitGutter = false;
		_ballHasHitFirstPin = false;
		_newBallPlayerIndex = playerIndex;
		
		if(!_firstFrame && (ball == 0 || _framePinCount == 10))
		{
			DestroyPins(true);
			_phantomPinSetter.SetTrigger("SetPins");

			AudioManager.instance.PlaySound("27960", Vector3.zero, null, 0, true);
		}
		else
		{
			_firstFrame = false;
			DestroyPins(false);
			NewBallReady();
		}

		UpdateScoreboard(playerIndex,frame,ball);
	}
	
	/// <summary>
	/// Redraws both rows from the nine score slots: row 1 is the local player and row 2 is the
	/// opponent. The row and frame given by playerIndex and frame are highlighted, along with the
	/// slot given by ball.
	/// </summary>
	public void UpdateScoreboard(int playerIndex, int frame, int ball)
	{
		// On a frame's first ball, it plays one pair of tween groups for the local player's turn
		// and another for the opponent's.
		if(ball == 0)
		{
			if( playerIndex == _myPlayerIndex )
			{
				UIUtils.PlayTweenGroup( this.gameObject, 22, true, true );// Played on Active
				UIUtils.PlayTweenGroup( this.gameObject, 33, true, true );// Played on Inactive
			}
			else
			{
				UIUtils.PlayTweenGroup( this.gameObject, 23, true, true ); // Played on Active
				UIUtils.PlayTweenGroup( this.gameObject, 32, true, true ); // Played on Inactive
			}
		}

		uiManager.obj_player1NameActive.SetActive(playerIndex == _myPlayerIndex);
		uiManager.lbl_player1NameActiveFront.text = _playerData[_myPlayerIndex].displayName;
		uiManager.lbl_player1NameActiveBack.text = _playerData[_myPlayerIndex].displayName;

		uiManager.obj_player1NameInactive.SetActive(playerIndex != _myPlayerIndex);
		uiManager.lbl_player1NameInactive.text = _playerData[_myPlayerIndex].displayName;
		
		uiManager.spr_player1_round1_outline_active.enabled = playerIndex == _myPlayerIndex && frame == 0;
		uiManager.spr_player1_round1_outline_inactive.enabled = playerIndex != _myPlayerIndex || frame != 0;

		// Frame totals are cumulative: frame 1 sums slots 0-2 and shows once currentBall is above
		// 0. Frame 2 adds slots 3-5 and shows above 3; frame 3 adds slots 6-8 and shows above 6.
		int p1r1total = _playerData[_myPlayerIndex].score[0]+_playerData[_myPlayerIndex].score[1]+_playerData[_myPlayerIndex].score[2];
		uiManager.lbl_player1_round1_totalScore_active.text = _playerData[_myPlayerIndex].currentBall > 0 ? p1r1total.ToString() : string.Empty;
		uiManager.lbl_player1_round1_totalScore_inactive.text = uiManager.lbl_player1_round1_totalScore_active.text;			
			
		uiManager.spr_player1_round1_a_outline_active.enabled = playerIndex == _myPlayerIndex && frame == 0;
		uiManager.lbl_player1_round1_a_active.text = "1";
		uiManager.spr_player1_round1_a_outline_inactive.enabled = playerIndex != _myPlayerIndex || frame != 0;
		uiManager.lbl_player1_round1_a_inactive.text = "1";
		
		uiManager.spr_player1_round1_2_bgd_active.enabled = playerIndex == _myPlayerIndex && frame == 0 && ball == 0;
		uiManager.lbl_player1_round1_2_active.enabled = uiManager.spr_player1_round1_2_bgd_active.enabled;
		uiManager.lbl_player1_round1_2_inactive.enabled = !uiManager.lbl_player1_round1_2_active.enabled;
		uiManager.lbl_player1_round1_2_active.text = _playerData[_myPlayerIndex].score[0] == 10 ? "X" : _playerData[_myPlayerIndex].score[0].ToString();
		uiManager.lbl_player1_round1_2_inactive.text = uiManager.lbl_player1_round1_2_active.text;
		
		uiManager.spr_player1_round1_3_bgd_active.enabled = playerIndex == _myPlayerIndex && frame == 0 && ball == 1;
		uiManager.lbl_player1_round1_3_active.enabled = uiManager.spr_player1_round1_3_bgd_active.enabled;
		uiManager.lbl_player1_round1_3_inactive.enabled = !uiManager.lbl_player1_round1_3_active.enabled;
		// After a strike the second box is blank; if the two balls make ten it shows "/". Example:
		// slots 7 and 3 show "7" and "/"; slots 7 and 2 show "7" and "2".
		uiManager.lbl_player1_round1_3_active.text = _playerData[_myPlayerIndex].score[0] == 10 ? string.Empty : ( (_playerData[_myPlayerIndex].score[0] + _playerData[_myPlayerIndex].score[1] == 10) ? "/" : _playerData[_myPlayerIndex].score[1].ToString());
		uiManager.lbl_player1_round1_3_inactive.text = uiManager.lbl_player1_round1_3_active.text;
		
		uiManager.spr_player1_round2_outline_active.enabled = playerIndex == _myPlayerIndex && frame == 1;
		uiManager.spr_player1_round2_outline_inactive.enabled = playerIndex != _myPlayerIndex || frame != 1;

		int p1r2total = p1r1total+_playerData[_myPlayerIndex].score[3]+_playerData[_myPlayerIndex].score[4]+_playerData[_myPlayerIndex].score[5];
		uiManager.lbl_player1_round2_totalScore_active.text = _playerData[_myPlayerIndex].currentBall > 3 ? p1r2total.ToString() : string.Empty;
		uiManager.lbl_player1_round2_totalScore_inactive.text = uiManager.lbl_player1_round2_totalScore_active.text;
		
		uiManager.spr_player1_round2_a_outline_active.enabled = playerIndex == _myPlayerIndex && frame == 1;
		uiManager.lbl_player1_round2_a_active.text = "2";
		uiManager.spr_player1_round2_a_outline_inactive.enabled = playerIndex != _myPlayerIndex || frame != 1;
		uiManager.lbl_player1_round2_a_inactive.text = "2";
		
		uiManager.spr_player1_round2_2_bgd_active.enabled = playerIndex == _myPlayerIndex && frame == 1 && ball == 0;
		uiManager.lbl_player1_round2_2_active.enabled = uiManager.spr_player1_round2_2_bgd_active.enabled;
		uiManager.lbl_player1_round2_2_inactive.enabled = !uiManager.lbl_player1_round2_2_active.enabled;
		uiManager.lbl_player1_round2_2_active.text =  _playerData[_myPlayerIndex].score[3]== 10 ? "X" : _playerData[_myPlayerIndex].score[3].ToString();
		uiManager.lbl_player1_round2_2_inactive.text = uiManager.lbl_player1_round2_2_active.text;
		
		uiManager.spr_player1_round2_3_bgd_active.enabled = playerIndex == _myPlayerIndex && frame == 1 && ball == 1;
		uiManager.lbl_player1_round2_3_active.enabled = uiManager.spr_player1_round2_3_bgd_active.enabled;
		uiManager.lbl_player1_round2_3_inactive.enabled = !uiManager.lbl_player1_round2_3_active.enabled;
		uiManager.lbl_player1_round2_3_active.text = _playerData[_myPlayerIndex].score[3] == 10 ? string.Empty : ((_playerData[_myPlayerIndex].score[3]+_playerData[_myPlayerIndex].score[4] == 10) ? "/" : _playerData[_myPlayerIndex].score[4].ToString());
		uiManager.lbl_player1_round2_3_inactive.text = uiManager.lbl_player1_round2_3_active.text;
		
		uiManager.spr_player1_round3_outline_active.enabled = playerIndex == _myPlayerIndex && frame == 2;
		uiManager.spr_player1_round3_outline_inactive.enabled = playerIndex != _myPlayerIndex || frame != 2;

		int p1r3total = p1r2total+_playerData[_myPlayerIndex].score[6]+_playerData[_myPlayerIndex].score[7]+_playerData[_myPlayerIndex].score[8];
		uiManager.lbl_player1_round3_totalScore_active.text = _playerData[_myPlayerIndex].currentBall > 6 ? p1r3total.ToString() : string.Empty;
		uiManager.lbl_player1_round3_totalScore_inactive.text = uiManager.lbl_player1_round3_totalScore_active.text;
			
		uiManager.spr_player1_round3_a_outline_active.enabled = playerIndex == _myPlayerIndex && frame == 2;
		uiManager.lbl_player1_round3_a_active.text = "3";
		uiManager.spr_player1_round3_a_outline_inactive.enabled = playerIndex != _myPlayerIndex || frame != 2;
		uiManager.lbl_player1_round3_a_inactive.text = "3";
		
		uiManager.spr_player1_round3_2_bgd_active.enabled = playerIndex == _myPlayerIndex && frame == 2 && ball == 0;
		uiManager.lbl_player1_round3_2_active.enabled = uiManager.spr_player1_round3_2_bgd_active.enabled;
		uiManager.lbl_player1_round3_2_inactive.enabled = !uiManager.lbl_player1_round3_2_active.enabled;
		uiManager.lbl_player1_round3_2_active.text = _playerData[_myPlayerIndex].score[6] == 10 ? "X" : _playerData[_myPlayerIndex].score[6].ToString();
		uiManager.lbl_player1_round3_2_inactive.text = uiManager.lbl_player1_round3_2_active.text;
		
		uiManager.spr_player1_round3_3_bgd_active.enabled = playerIndex == _myPlayerIndex && frame == 2 && ball == 1;
		uiManager.lbl_player1_round3_3_active.enabled = uiManager.spr_player1_round3_3_bgd_active.enabled;
		uiManager.lbl_player1_round3_3_inactive.enabled = !uiManager.lbl_player1_round3_3_active.enabled;
		// In frame 3 the second box shows "X" for two strikes, or "/" when a non-strike first ball
		// plus the second makes ten. The third box shows "X" only for a ten in slot 8.
		uiManager.lbl_player1_round3_3_active.text = (_playerData[_myPlayerIndex].score[6] == 10 && _playerData[_myPlayerIndex].score[7] == 10) ? "X" : ((_playerData[_myPlayerIndex].score[6] != 10 && _playerData[_myPlayerIndex].score[6] + _playerData[_myPlayerIndex].score[7] == 10) ? "/" : _playerData[_myPlayerIndex].score[7].ToString());
		uiManager.lbl_player1_round3_3_inactive.text = uiManager.lbl_player1_round3_3_active.text;
		
		uiManager.spr_player1_round3_4_bgd_active.enabled = playerIndex == _myPlayerIndex && frame == 2 && ball == 2;
		uiManager.lbl_player1_round3_4_active.enabled = uiManager.spr_player1_round3_4_bgd_active.enabled;
		uiManager.lbl_player1_round3_4_inactive.enabled = !uiManager.lbl_player1_round3_4_active.enabled;
		uiManager.lbl_player1_round3_4_active.text = _playerData[_myPlayerIndex].score[8] == 10 ? "X" : _playerData[_myPlayerIndex].score[8].ToString();
		uiManager.lbl_player1_round3_4_inactive.text = uiManager.lbl_player1_round3_4_active.text;
		
		uiManager.obj_player2NameActive.SetActive(playerIndex == _otherPlayerIndex);
		uiManager.lbl_player2NameActiveFront.text = _playerData[_otherPlayerIndex].displayName;
		uiManager.lbl_player2NameActiveBack.text = _playerData[_otherPlayerIndex].displayName;

		uiManager.obj_player2NameInactive.SetActive(playerIndex != _otherPlayerIndex);
		uiManager.lbl_player2NameInactive.text = _playerData[_otherPlayerIndex].displayName;
		
		uiManager.spr_player2_round1_outline_active.enabled = playerIndex == _otherPlayerIndex && frame == 0;
		uiManager.spr_player2_round1_outline_inactive.enabled = playerIndex != _otherPlayerIndex || frame != 0;

		// The frame 1 total variable is reused for the opponent row, so the frame 2 total below
		// builds on the opponent's sum.
		p1r1total = _playerData[_otherPlayerIndex].score[0]+_playerData[_otherPlayerIndex].score[1]+_playerData[_otherPlayerIndex].score[2];
		uiManager.lbl_player2_round1_totalScore_active.text = _playerData[_otherPlayerIndex].currentBall > 0 ? p1r1total.ToString() : string.Empty;
		uiManager.lbl_player2_round1_totalScore_inactive.text = uiManager.lbl_player2_round1_totalScore_active.text;
		
		uiManager.spr_player2_round1_a_outline_active.enabled = playerIndex == _otherPlayerIndex && frame == 0;
		uiManager.lbl_player2_round1_a_active.text = "1";
		uiManager.spr_player2_round1_a_outline_inactive.enabled = playerIndex != _otherPlayerIndex || frame != 0;
		uiManager.lbl_player2_round1_a_inactive.text = "1";
		
		uiManager.spr_player2_round1_2_bgd_active.enabled = playerIndex == _otherPlayerIndex && frame == 0 && ball == 0;
		uiManager.lbl_player2_round1_2_active.enabled = uiManager.spr_player2_round1_2_bgd_active.enabled;
		uiManager.lbl_player2_round1_2_inactive.enabled = !uiManager.lbl_player2_round1_2_active.enabled;
		uiManager.lbl_player2_round1_2_active.text = _playerData[_otherPlayerIndex].score[0] == 10 ? "X" : _playerData[_otherPlayerIndex].score[0].ToString();
		uiManager.lbl_player2_round1_2_inactive.text = uiManager.lbl_player2_round1_2_active.text;
		
		uiManager.spr_player2_round1_3_bgd_active.enabled = playerIndex == _otherPlayerIndex && frame == 0 && ball == 1;
		uiManager.lbl_player2_round1_3_active.enabled = uiManager.spr_player2_round1_3_bgd_active.enabled;
		uiManager.lbl_player2_round1_3_inactive.enabled = !uiManager.lbl_player2_round1_3_active.enabled;
		uiManager.lbl_player2_round1_3_active.text = _playerData[_otherPlayerIndex].score[0] == 10 ? string.Empty : ( (_playerData[_otherPlayerIndex].score[0] + _playerData[_otherPlayerIndex].score[1] == 10) ? "/" : _playerData[_otherPlayerIndex].score[1].ToString());
		uiManager.lbl_player2_round1_3_inactive.text = uiManager.lbl_player2_round1_3_active.text;
		
		uiManager.spr_player2_round2_outline_active.enabled = playerIndex == _otherPlayerIndex && frame == 1;
		uiManager.spr_player2_round2_outline_inactive.enabled = playerIndex != _otherPlayerIndex || frame != 1;
			
		int p2r2total = p1r1total+_playerData[_otherPlayerIndex].score[3]+_playerData[_otherPlayerIndex].score[4]+_playerData[_otherPlayerIndex].score[5];
		uiManager.lbl_player2_round2_totalScore_active.text = _playerData[_otherPlayerIndex].currentBall > 3 ? p2r2total.ToString() : string.Empty;
		uiManager.lbl_player2_round2_totalScore_inactive.text = uiManager.lbl_player2_round2_totalScore_active.text;
		
		uiManager.spr_player2_round2_a_outline_active.enabled = playerIndex == _otherPlayerIndex && frame == 1;
		uiManager.lbl_player2_round2_a_active.text = "2";
		uiManager.spr_player2_round2_a_outline_inactive.enabled = playerIndex != _otherPlayerIndex || frame != 1;
		uiManager.lbl_player2_round2_a_inactive.text = "2";
		
		uiManager.spr_player2_round2_2_bgd_active.enabled = playerIndex == _otherPlayerIndex && frame == 1 && ball == 0;
		uiManager.lbl_player2_round2_2_active.enabled = uiManager.spr_player2_round2_2_bgd_active.enabled;
		uiManager.lbl_player2_round2_2_inactive.enabled = !uiManager.lbl_player2_round2_2_active.enabled;
		uiManager.lbl_player2_round2_2_active.text =  _playerData[_otherPlayerIndex].score[3]== 10 ? "X" : _playerData[_otherPlayerIndex].score[3].ToString();
		uiManager.lbl_player2_round2_2_inactive.text = uiManager.lbl_player2_round2_2_active.text;
		
		uiManager.spr_player2_round2_3_bgd_active.enabled = playerIndex == _otherPlayerIndex && frame == 1 && ball == 1;
		uiManager.lbl_player2_round2_3_active.enabled = uiManager.spr_player2_round2_3_bgd_active.enabled;
		uiManager.lbl_player2_round2_3_inactive.enabled = !uiManager.lbl_player2_round2_3_active.enabled;
		uiManager.lbl_player2_round2_3_active.text = _playerData[_otherPlayerIndex].score[3] == 10 ? string.Empty : ((_playerData[_otherPlayerIndex].score[3]+_playerData[_otherPlayerIndex].score[4] == 10) ? "/" : _playerData[_otherPlayerIndex].score[4].ToString());
		uiManager.lbl_player2_round2_3_inactive.text = uiManager.lbl_player2_round2_3_active.text;
		
		uiManager.spr_player2_round3_outline_active.enabled = playerIndex == _otherPlayerIndex && frame == 2;
		uiManager.spr_player2_round3_outline_inactive.enabled = playerIndex != _otherPlayerIndex || frame != 2;
		

		int p2r3total = p2r2total+_playerData[_otherPlayerIndex].score[6]+_playerData[_otherPlayerIndex].score[7]+_playerData[_otherPlayerIndex].score[8];
		uiManager.lbl_player2_round3_totalScore_active.text = _playerData[_otherPlayerIndex].currentBall > 6 ? p2r3total.ToString() : string.Empty;
		uiManager.lbl_player2_round3_totalScore_inactive.text = uiManager.lbl_player2_round3_totalScore_active.text;
		
		uiManager.spr_player2_round3_a_outline_active.enabled = playerIndex == _otherPlayerIndex && frame == 2;
		uiManager.lbl_player2_round3_a_active.text = "3";
		uiManager.spr_player2_round3_a_outline_inactive.enabled = playerIndex != _otherPlayerIndex || frame != 2;
		uiManager.lbl_player2_round3_a_inactive.text = "3";
		
		uiManager.spr_player2_round3_2_bgd_active.enabled = playerIndex == _otherPlayerIndex && frame == 2 && ball == 0;
		uiManager.lbl_player2_round3_2_active.enabled = uiManager.spr_player2_round3_2_bgd_active.enabled;
		uiManager.lbl_player2_round3_2_inactive.enabled = !uiManager.lbl_player2_round3_2_active.enabled;
		uiManager.lbl_player2_round3_2_active.text = _playerData[_otherPlayerIndex].score[6] == 10 ? "X" : _playerData[_otherPlayerIndex].score[6].ToString();
		uiManager.lbl_player2_round3_2_inactive.text = uiManager.lbl_player2_round3_2_active.text;
		
		uiManager.spr_player2_round3_3_bgd_active.enabled = playerIndex == _otherPlayerIndex && frame == 2 && ball == 1;
		uiManager.lbl_player2_round3_3_active.enabled = uiManager.spr_player2_round3_3_bgd_active.enabled;
		uiManager.lbl_player2_round3_3_inactive.enabled = !uiManager.lbl_player2_round3_3_active.enabled;
		uiManager.lbl_player2_round3_3_active.text = (_playerData[_otherPlayerIndex].score[6] == 10 && _playerData[_otherPlayerIndex].score[7] == 10) ? "X" : ((_playerData[_otherPlayerIndex].score[6] != 10 && _playerData[_otherPlayerIndex].score[6] + _playerData[_otherPlayerIndex].score[7] == 10) ? "/" : _playerData[_otherPlayerIndex].score[7].ToString());
		uiManager.lbl_player2_round3_3_inactive.text = uiManager.lbl_player2_round3_3_active.text;
		
		uiManager.spr_player2_round3_4_bgd_active.enabled = playerIndex == _otherPlayerIndex && frame == 2 && ball == 2;
		uiManager.lbl_player2_round3_4_active.enabled = uiManager.spr_player2_round3_4_bgd_active.enabled;
		uiManager.lbl_player2_round3_4_inactive.enabled = !uiManager.lbl_player2_round3_4_active.enabled;
		uiManager.lbl_player2_round3_4_active.text = _playerData[_otherPlayerIndex].score[8] == 10 ? "X" : _playerData[_otherPlayerIndex].score[8].ToString();
		uiManager.lbl_player2_round3_4_inactive.text = uiManager.lbl_player2_round3_4_active.text;
	}

}
