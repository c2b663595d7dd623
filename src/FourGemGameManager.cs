/*
 * Runs a two-player networked game in Unity where pieces drop into columns on a board: the local
 * client reads taps on a column, sends its choice to the game server, and animates each ladybug
 * piece the server reports as it dives into that column. Server messages arrive through
 * OnMinigameMessage, which fills the two player records, sets whose turn it is, launches bugs via
 * addBug and ends the round through HandleEndGame. The PlayGame coroutine runs every frame: it
 * counts down the local turn timer and moves diving bugs until they reach their row. Each landing
 * sends "markdone" to the server, and the server's "markdone" reply resolves the move. _gameState
 * gates all of this, and the RoundEnding state keeps end-of-round handling from running twice.
 * FourGemInputHandler turns mouse presses into board-space points for HandleTouchDown and
 * HandleTouchUp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;


public class FourGemGameManager : MiniGameBase
{
	// Prefabs (Assign these in the editor)
	public Camera gameCamera;
	
	public FourGemUIManager uiManager;
	public FourGemInputHandler input;

	// Public Members
	public bool _gameFinished = false;
	/// <summary>
	/// Set only by the "ml" message, so that HandleEndGame reports a win by quit instead of a plain
	/// win.
	/// </summary>
	private bool opponentLeft;


	// Editor Settings
	//---------------
	public GameObject 	_gameBoard;
	public Ladybug_Script  _bugTemplatePlayer1;
	public Ladybug_Script  _bugTemplatePlayer2;

	public GameObject	_avatarPos1;
	public GameObject	_avatarPos2;

	public GameObject _raysPlayer1;
	public GameObject _raysPlayer2;

	public GameObject _endGameEffect;
	public GameObject _bugLandEffect;
	public GameObject _leaves;

	/// <summary>
	/// Seconds left in the local player's turn; UpdateTurn sets it to 22 for the local turn and to
	/// -1 otherwise, and PlayGame only counts it down while it is positive.
	/// </summary>
	public float _turnTimer;

	//Audio
	////Channel Select
	[RootSelectorAttribute("FGchannelSelect", "AudioChartData", false, false)]
	public string channelSelectSFX;
	////LadyBug Appear
	[RootSelectorAttribute("FGladyBugAppear", "AudioChartData", false, false)]
	public string ladyBugAppearSFX;
	////LadyBug BnceUp
	[RootSelectorAttribute("FGladyBugBnceUp", "AudioChartData", false, false)]
	public string ladyBugBnceUpSFX;
	////LadyBug Jump
	[RootSelectorAttribute("FGladyBugJump", "AudioChartData", false, false)]
	public string ladyBugJumpSFX;
	////LadyBug Victory Hop
	[RootSelectorAttribute("FGladyBugVictryHop", "AudioChartData", false, false)]
	public string ladyBugVictryHopSFX;
	////Player Turn Notification
	[RootSelectorAttribute("FGplayerTurn", "AudioChartData", false, false)]
	public string playerTurnSFX;
	////Turn Stinger
	[RootSelectorAttribute("FGturnStinger", "AudioChartData", false, false)]
	public string turnStingerSFX;
	////BugDive Various
	[RootSelectorAttribute("FGbugDiveT1", "AudioChartData", false, false)]
	public string bugDiveT1SFX;
	[RootSelectorAttribute("FGbugDiveT2", "AudioChartData", false, false)]
	public string bugDiveT2SFX;
	[RootSelectorAttribute("FGbugDiveT3", "AudioChartData", false, false)]
	public string bugDiveT3SFX;
	[RootSelectorAttribute("FGbugDiveT4", "AudioChartData", false, false)]
	public string bugDiveT4SFX;
	[RootSelectorAttribute("FGbugDiveT5", "AudioChartData", false, false)]
	public string bugDiveT5SFX;
	[RootSelectorAttribute("FGbugDiveT6", "AudioChartData", false, false)]
	public string bugDiveT6SFX;
	////LadyBug ChannelLP
	[RootSelectorAttribute("FGladyBugLp", "AudioChartData", false, false)]
	public string ladyBugLpSFX;

	////StartGameLady HowTo
	[RootSelectorAttribute("FGHowToPlay", "AudioChartData", false, false)]
	public string ladyFGHowToPlaySFX;

	////EndGameBug PartLose
	[RootSelectorAttribute("FGniceTry", "AudioChartData", false, false)]
	public string bugFGniceTrySFX;
	////EndGameBug Win
	[RootSelectorAttribute("FGyouWin", "AudioChartData", false, false)]
	public string bugFGyouWinSFX;
	////EndGameBug Fireworks
	[RootSelectorAttribute("FGfireworks", "AudioChartData", false, false)]
	public string bugFGfireworksSFX;

	//Private stuff
	RuntimeAudioObject _currentLoopingSound;
	/// <summary>
	/// Kept apart from _currentLoopingSound so the instructions loop and the hovering-bug loop can
	/// run at once and be stopped on their own.
	/// </summary>
	RuntimeAudioObject _currentUILoopingSound;

	/// <summary>
	/// Local x of each column's drop point, read once in Init; the board draws them negated,
	/// matching the negated x that the input handler passes in.
	/// </summary>
	private float[] _bugX;
	/// <summary>
	/// Local y of each row, bottom row first as addBug indexes it by stack height; the last entry
	/// is the height where a new bug hovers before it dives.
	/// </summary>
	private float[] _bugY;
	private float _bugZ;
	/// <summary>
	/// One empty holder per column; bugs are parented under it, so its childCount is the number of
	/// bugs already in that column.
	/// </summary>
	private GameObject[] _gamePieces;

	/// <summary>
	/// Value type, so the copy taken from a list must be written back or removed by value; the bug
	/// reference inside is what actually moves.
	/// </summary>
	private struct FourGemFlyingBugData
	{
		public Ladybug_Script bug;
		/// <summary>
		/// Signed units per second along y; negative when the bug moves down from the hover height
		/// toward its row.
		/// </summary>
		public float speed;
		/// <summary>
		/// Index into _bugY where the bug stops, equal to how many bugs were in the column when it
		/// was added.
		/// </summary>
		public int row;
		public int column;
	}
	/// <summary>
	/// Bugs still moving toward their row; PlayGame moves each one to _landedBugs when it arrives.
	/// </summary>
	private List<FourGemFlyingBugData> _flyingBugs;
	/// <summary>
	/// Bugs that have landed, used for idle blinks and for finding the winning line's bugs at the
	/// end.
	/// </summary>
	private List<FourGemFlyingBugData> _landedBugs;
	/// <summary>
	/// Life cycle of the round: PlayerMove is the only state in which local input and the turn
	/// timer act, and RoundEnding blocks any further turn or end handling.
	/// </summary>
	private enum GameState
	{
		GameState_WaitForStart = 0,
		GameState_PlayerMove,
		GameState_WaitForMoveComplete,
		GameState_RoundEnding,
		GameState_RoundEnded
	}
	
	struct FourGemPlayerData
	{
		public int playerId;
		public string playerName;
		public string displayName;
		public GameObject playerAvatar;
		public int playerAvatarId;
	}
	/// <summary>
	/// Indexed by the server's player number (0 or 1), not by screen side.
	/// </summary>
	private FourGemPlayerData[] _playerData;
	/// <summary>
	/// Which server player number is this client; avatar slot 0 and the left-hand labels always
	/// show this player.
	/// </summary>
	private int _myPlayerIndex;
	private int _otherPlayerIndex;
	/// <summary>
	/// Server player number whose turn it is, copied from "round", "markdone", "invalid" and "wp"
	/// messages.
	/// </summary>
	private int _activePlayerIndex;
	private int _playerThatMarked;
	/// <summary>
	/// Raw result fields from the last "mark" message, kept until the matching "markdone" arrives
	/// and decides the outcome.
	/// </summary>
	private string _markResult;
	private string _markResultData1;
	private string _markResultData2;
	/// <summary>
	/// Four (column, row) pairs of the winning line, filled only when the mark result is "1".
	/// </summary>
	private int[] _markWinners;
	private GameState _gameState;
	/// <summary>
	/// Column under the current press; HandleTouchUp sends it as the move.
	/// </summary>
	private int _touchedColumn;
	/// <summary>
	/// Bug that hovers over the chosen column while the local player holds a press; addBug reuses
	/// it as the diving piece.
	/// </summary>
	private Ladybug_Script _touchMarker;
	/// <summary>
	/// Created once and then only shown or hidden.
	/// </summary>
	private GameObject _touchRay;
	/// <summary>
	/// Seconds until the next idle blink; zero or less turns blinking off, which is how
	/// HandleEndGame stops it.
	/// </summary>
	private float _bugBlinkTimer;

#region GAME_INIT_METHODS

	// Unity Monobehaviour core
	public override void MStart()
	{
		// Listeners are added before Init starts the game coroutine, so no server message is
		// missed; ExitGame removes both.
		base.MStart();

		_gameState = GameState.GameState_WaitForStart;
		MessageDispatcher.AddListener("Network.mm", OnMinigameMessage);
		MessageDispatcher.AddListener("Network.ml", OnMinigameMessage);
		Init();
	}
	
	public override void MOnDisable()
	{
	}
		
	void Init()
	{
		// Builds the board positions from the scene hierarchy and resets every visual before the
		// game coroutine starts.
		ExitGameIfFocusChange = true;

		input.enabled = false;

		_gameTime = 0;
		_bugBlinkTimer = 1f;
		_endGameEffect.SetActive(false);
		_bugLandEffect.SetActive(false);

		_playerData = new FourGemPlayerData[2];

		_flyingBugs = new List<FourGemFlyingBugData>(); 
		_landedBugs = new List<FourGemFlyingBugData>(); 


		uiManager.labelPlayer1.text = string.Empty;
		uiManager.labelPlayer2.text = string.Empty;

		// Build Board Positions
		Transform columns = _gameBoard.transform.Find("ColumnPositions");

		// Every bug shares this depth; only x and y come from the marker children.
		_bugZ = columns.transform.localPosition.z;
		columns = columns.Find("Bugs");
		_bugX = new float[columns.childCount];

		_gamePieces = new GameObject[columns.childCount];
		for ( int i = 0; i < columns.childCount; ++i )
		{
			_bugX[i] = columns.GetChild(i).transform.localPosition.x;

			// Empty holders sit at the board origin, so bugs parented under them use board-local
			// coordinates.
			_gamePieces[i] = new GameObject();
			_gamePieces[i].transform.parent = _gameBoard.transform;

			Vector3 v = new Vector3(0, 0, 0);
			_gamePieces[i].transform.localPosition = v;
		}

		Transform rows = _gameBoard.transform.Find("RowPositions");
		rows = rows.Find("Bugs");

		_bugY = new float[rows.childCount];
		for ( int i = 0; i < rows.childCount; ++i )
		{
			_bugY[i] = rows.GetChild(i).transform.localPosition.y;
		}

		// Initialize Leaves
		for (int i = 0; i < _leaves.transform.childCount; i++)
		{
			// Each leaf group has one child per stage; all are hidden and then only stage 0 of
			// each group is shown. addLeaf reveals later stages.
			for (int j = 0; j < _leaves.transform.GetChild(i).childCount; j++)
			{
				_leaves.transform.GetChild(i).GetChild(j).gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < _leaves.transform.childCount; i++)
		{
			_leaves.transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
		}

		StartCoroutine(GameFlow());
	}

	/// <summary>
	/// Waits until the scene, core systems and HUD exist and one frame has been rendered, then runs
	/// the whole round.
	/// </summary>
	IEnumerator GameFlow()
	{
		// Wait until main scene is loaded
		while (!LevelManager.mainSceneLoaded || !Core.loaded || !LevelManager.instance.levelLoaded)
		{
			yield return null;
		}

		// Wait until UI_HUD instance is set 
		while (UI_HUD.instance == null)
		{
			yield return null;
		}
		
		yield return new WaitForEndOfFrame();
		
		yield return StartCoroutine(PlayGame());
		EndPlayGame();

		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Frame loop for the round; it ends only when _gameFinished becomes true, which in this class
	/// happens only in ExitGame.
	/// </summary>
	IEnumerator PlayGame()
	{
		input.enabled = true;

		_gameFinished = false;

		PlayMusic();

		// send init
		MinigameXtHandler.SendMessage( miniGameID, new string[] { "init" } );

		// The instructions panel and its looping voice stay up until closed here after five
		// seconds or by the UI.
		SharedUtils.SetActiveUI( uiManager.groupHowToPlay, true );
		PlayUILoopingSound(ladyFGHowToPlaySFX);

		while( !_gameFinished )
		{
			// decrement turn timer
			if ( _gameState == GameState.GameState_PlayerMove )
			{
				if ( _turnTimer > 0 )
				{
					float origTurnTime = _turnTimer;

					_turnTimer -= Time.deltaTime;

					// Comparing the value before and after the decrement makes each warning fire
					// on exactly one frame. Example: 7.01 minus a 0.02 frame gives 6.99, so the
					// warning shows once and never again this turn.
					if ( origTurnTime > 7.0f && _turnTimer <= 7.0f )
					{
						uiManager.ShowTimerWarning();
					}

					if ( origTurnTime > 5.0f && _turnTimer <= 5.0f )
					{
						uiManager.ShowTimerCountdown();
					}
				}
			}

			// remove instructions when needed
			if ( _gameTime < 5.0f && _gameTime + Time.deltaTime >= 5.0f )
			{
				uiManager.BtnClicked_CloseInstructions();
			}

			// update flying Bugs
			int i = _flyingBugs.Count;
			// Walks backward so that removing a landed bug does not skip the next one.
			while ( i > 0 )
			{
				--i;

				FourGemFlyingBugData bugData = _flyingBugs[i];

				// A bug stays still until its animator reaches a diving state, so the fly-in
				// animation plays before it moves.
				if ( !bugData.bug._animator.GetCurrentAnimatorStateInfo(0).IsName("Dive_Down") && !bugData.bug._animator.GetCurrentAnimatorStateInfo(0).IsName("Flying_Down") )
				{
					continue;
				}

				Vector3 bugPos = bugData.bug.transform.localPosition;

				bugPos.y += Time.deltaTime * bugData.speed;

				bool bComplete = false;
				// The sign of speed picks the stop test, so overshooting the row within one frame
				// still ends the dive.
				if ( bugData.speed > 0)
				{
					if ( bugPos.y >= _bugY[bugData.row] )
					{
						bComplete = true;
					}					
				}
				else
				{
					if ( bugPos.y <= _bugY[bugData.row] )
					{
						bComplete = true;
					}					
				}

				if ( bComplete )
				{
					// Snaps onto the row so the bug does not end up past it by part of a frame.
					bugPos.y = _bugY[bugData.row];

					bugData.bug._animator.SetTrigger("Land");
					
					// Removes by value equality of the struct, which matches the copy read from
					// this index.
					_flyingBugs.Remove(bugData);
					_landedBugs.Add(bugData);
					
					// Add Leaf
					addLeaf(bugData.column, bugData.row);

					//Sound Effect
					this.PlaySound(ladyBugBnceUpSFX);

					//Send Complete ack
					MinigameXtHandler.SendMessage( miniGameID, new string[] { "markdone" } );

					//Land effect
					_bugLandEffect.SetActive(false);
					_bugLandEffect.SetActive(true);
				}

				bugData.bug.transform.localPosition = bugPos;
			}
			if ( _bugBlinkTimer > 0.0f )
			{
				_bugBlinkTimer -= Time.deltaTime;
				if ( _bugBlinkTimer <= 0.0f )
				{	
					// Blinks start only once more than three bugs are on the board; a new delay of
					// 1 to 7 seconds is drawn either way.
					if ( _landedBugs.Count > 3 )
					{
						FourGemFlyingBugData bugData = _landedBugs[Random.Range(0, _landedBugs.Count)];
                        bugData.bug._animator.SetTrigger("Blink");		
					}

					_bugBlinkTimer = Random.Range(1.0f, 7.0f);
				}
			}

			yield return null;
		}

		// Runs after ExitGame sets _gameFinished, so input is disabled and both loops are stopped
		// as the scene closes.
		input.enabled = false;

		StopLoopingSound();
		StopUILoopingSound();
	}

	public void TimeIsUpCounterTriggered()
	{
		// Only acts during the local turn, so a timeout after a move was already sent does
		// nothing; the server is told with "time".
		if ( _gameState == GameState.GameState_PlayerMove )
		{
			_gameState = GameState.GameState_WaitForMoveComplete;
			MinigameXtHandler.SendMessage( miniGameID, new string[] { "time" } );
			uiManager.ShowTimeIsUp();
		}
	}

	void EndPlayGame()
	{
	}

	public override void ExitGame()
	{
		// Runs its body only once, because _gameFinished is set inside.
		if ( !_gameFinished )
		{
			MessageDispatcher.RemoveListener("Network.mm", OnMinigameMessage);
			MessageDispatcher.RemoveListener("Network.ml", OnMinigameMessage);

			// A round that has already ended was already reported by HandleEndGame; otherwise
			// leaving counts as quitting against the opponent.
			if ( _gameState != GameState.GameState_RoundEnding )
			{
				SingletonManagerBase<PostPVPManager>.instance.SetPostPVPResult(miniGameID, _playerData[_otherPlayerIndex].playerName, PostPVPManager.PostPVPResult.PVPResult.quit);
			}
			
			_gameFinished = true;

			base.ExitGame();		
		}
	}

#endregion

#region GAME_PROCESS_METHODS

	/// <summary>
	/// Messages are string arrays: index 0 is the type; for "mm", index 2 is the sub-type and its
	/// fields start at index 3.
	/// </summary>
	private void OnMinigameMessage(IMessage inMessage)
	{
		DictionaryMessage dictMessage = (DictionaryMessage)inMessage;

		string[] messageObject = (string[])dictMessage[ "message" ];
		int index = 0;

		string messageType = messageObject[index];

		switch( messageType )
		{
			case "ml":
			{
				// Opponent left mid-round: the local player wins without a celebration, and the UI
				// names the other player.
				if ( _gameState != GameState.GameState_RoundEnding )
				{
					opponentLeft = true;

					HandleEndGame(_myPlayerIndex, false);

					string message = LocalizationChartData.GetString("20365");
					uiManager.PlayerLeft(string.Format(message, _playerData[_myPlayerIndex == 0 ? 1 : 0].displayName));
				}
			}
			break;
			
			case "mm":
			{
				int msgIndex = 2; // first 2 are always "mm", and '#' delimiter
				string customMessageType = messageObject[msgIndex++];

				switch( customMessageType )
				{
					case "init":
					{
						// Three fields per player (id, name, avatar id), player 0 first.
						_playerData[0].playerId = int.Parse(messageObject[3]);	
						_playerData[0].playerName = messageObject[4];
						_playerData[0].playerAvatarId = int.Parse(messageObject[5]);

						_playerData[1].playerId =  int.Parse(messageObject[6]);	
						_playerData[1].playerName = messageObject[7];
						_playerData[1].playerAvatarId = int.Parse(messageObject[8]);

						// Example: if player 0's id equals the local id, the local player is index
						// 0 and blue, else index 1 and red; the left and right icons swap to
						// match.
						_myPlayerIndex = _playerData[0 ].playerId == UserInfo.Me.User.sfsUserId ? 0 : 1;
						_otherPlayerIndex = _myPlayerIndex == 0 ? 1 : 0;

						_playerData[_myPlayerIndex].displayName = UserInfo.Me.User.GetUserName(true);
						UserInfo opponent = UserInfo.GetByUserName(_playerData[_otherPlayerIndex].playerName);
						// An opponent not found locally gets an empty display name.
						_playerData[_otherPlayerIndex].displayName = opponent != null ? opponent.GetUserName(true) : string.Empty;
		
						uiManager.labelPlayer1.text = _playerData[_myPlayerIndex].displayName;
						uiManager.labelPlayer2.text = _playerData[_otherPlayerIndex].displayName;

						uiManager.graphic_leftPlayerIconBlue.SetActive( _myPlayerIndex == 0);
						uiManager.graphic_leftPlayerIconRed.SetActive( (_myPlayerIndex == 1) );
						uiManager.graphic_rightPlayerIconRed.SetActive((_myPlayerIndex == 0));
						uiManager.graphic_rightPlayerIconBlue.SetActive((_myPlayerIndex == 1));
						
						uiManager.graphic_leftPlayerGlowBlue.SetActive( _myPlayerIndex == 0);
						uiManager.graphic_leftPlayerGlowRed.SetActive( (_myPlayerIndex == 1) );
						uiManager.graphic_rightPlayerGlowRed.SetActive((_myPlayerIndex == 0));
						uiManager.graphic_rightPlayerGlowBlue.SetActive((_myPlayerIndex == 1));


						uiManager.labelPlayer1TurnFG.text = string.Format(LocalizationChartData.GetString("19806"), _playerData[0].displayName); //"Player 1's turn...";
						uiManager.labelPlayer1TurnBG.text = string.Format(LocalizationChartData.GetString("19806"), _playerData[0].displayName); //"Player 1's turn...";
						uiManager.labelPlayer2TurnFG.text = string.Format(LocalizationChartData.GetString("19806"), _playerData[1].displayName); //"Player 2's turn...";
						uiManager.labelPlayer3TurnBG.text = string.Format(LocalizationChartData.GetString("19806"), _playerData[1].displayName); //"Player 2's turn...";
						
						// Avatar slot 0 is always the local player and slot 1 the opponent, which
						// is the slot order HandleEndGame's SetAvatarAnimation calls use.
						MiniGameAvatarInfo[] avatarInfos = new MiniGameAvatarInfo[2]{
							new MiniGameAvatarInfo{
								userName = _playerData[_myPlayerIndex].playerName,
								avatarId = _playerData[_myPlayerIndex].playerAvatarId,
								avatarTransform = _avatarPos1.transform,
								avatarActorDefID = "22115"
							},
							new MiniGameAvatarInfo{
								userName = _playerData[_otherPlayerIndex].playerName,
								avatarId = _playerData[_otherPlayerIndex].playerAvatarId,
								avatarTransform = _avatarPos2.transform,
								avatarActorDefID = "22115"
							}
						};
						
						SetUpAvatars(avatarInfos);
					}
					break;

					case "round":
					{
						if ( _gameState != GameState.GameState_RoundEnding)
						{
							// Waits for UpdateTurn to decide whether this client may move.
							_gameState = GameState.GameState_WaitForMoveComplete;

							_activePlayerIndex = int.Parse(messageObject[3]);
							UpdateTurn();
						}
					}
					break;

					case "mark":
					{
						_playerThatMarked = int.Parse(messageObject[3]);

						int column = int.Parse(messageObject[4]);
						_markResult = messageObject[5];
						_markResultData1 = messageObject[6];
						_markResultData2 = messageObject[7];

						// A result of "1" means this mark wins; the winning line's coordinates
						// follow in eight more fields.
						if ( _markResult == "1" )
						{
							_markWinners = new int[8];
							for ( int i = 0; i < 8; ++i )
							{
								_markWinners[i] = int.Parse(messageObject[7+i]);
							}
						}

						// Player 0 uses the first template and player 1 the second; if the local
						// player has a hovering marker, addBug reuses it instead.
						addBug(_playerThatMarked == 0 ? true : false, column);
					}
					break;

					case "markdone":
					{
						// Sent back after a landing, so the outcome shows only once the bug has
						// reached its row. Data1 "0" passes the turn to the player in data2; any
						// other value ends in a draw (2).
						if ( _markResult == "0" ) // mark
						{
							if ( _markResultData1 == "0") // void
							{
								_activePlayerIndex = int.Parse(_markResultData2);
								UpdateTurn();
							}
							else
							{
								HandleEndGame(2, false);
							}

						}
						else
						{
							// Any non-"0" result means the player who marked has won, with the
							// winning bugs celebrating.
							HandleEndGame(_playerThatMarked, true);
						}
					}
					break;

					case "invalid":
					case "wp":
					{
						// delete touch marker if we have one
						if ( _touchMarker != null )
						{
							// The local marker is discarded so a stale hovering bug is not reused
							// by the next addBug.
							Destroy(_touchMarker.gameObject);
							_touchMarker = null;
						}

						_activePlayerIndex = int.Parse(messageObject[7]);
						UpdateTurn();
					}
					break;
				}
			}
			break;
		}
	}	

	/// <summary>
	/// inPlayerThatWon is a server player number, or 2 for a draw. The RoundEnding guard makes
	/// every call after the first do nothing.
	/// </summary>
	public void HandleEndGame(int inPlayerThatWon, bool inCelebrate)
	{
		if ( _gameState != GameState.GameState_RoundEnding )
		{
			uiManager.HideCloseButton();

			_bugBlinkTimer = 0f;
			_gameState = GameState.GameState_RoundEnding;

			// Gem table: loss 20, draw 25, win 25, or 50 when _gameTime is over 15 seconds.
			// resultType 0 is a loss, 1 a win and 2 a draw.
			int gemsWon = 20;
			int resultType = 0;

			StopMusic();
			if ( inPlayerThatWon == 2)
			{	
				this.PlaySound(bugFGniceTrySFX);
				SetAvatarAnimation(0, "PVP_Celebrate", false, false);
				SetAvatarAnimation(1, "PVP_Celebrate", false, false);
				gemsWon = 25;
				resultType = 2;
				StartCoroutine(HandleEndGamePopup(0.5f, resultType, gemsWon));
			}
			else
			{
				// Maps the server player number to an avatar slot: the local player is slot 0.
				// Example: local index 1 and winner 1 puts slot 0 in Celebrate and slot 1 in Fail.
				SetAvatarAnimation(inPlayerThatWon == _myPlayerIndex ? 0 : 1, "PVP_Celebrate", false, false);
				SetAvatarAnimation(inPlayerThatWon != _myPlayerIndex ? 0 : 1, "PVP_Fail", false, false);
				
				if ( inPlayerThatWon == _myPlayerIndex )
				{
					this.PlaySound(bugFGfireworksSFX); 			//bugFG_fireworks
					this.PlaySound(bugFGyouWinSFX); 			//bugFG_youWin
					_endGameEffect.SetActive(true);

					if ( _gameTime > 15.0f )
					{
						gemsWon = 50;
					}
					else
					{
						gemsWon = 25;
					}

					resultType = 1;
				}
				else
				{
					this.PlaySound(bugFGniceTrySFX); 			//bugFG_niceTry
				}

				if ( inCelebrate )
				{
					this.PlaySound(ladyBugVictryHopSFX);		//ladyBug_FGvictoryHop

					// Steps through the (column, row) pairs and triggers Celebrate on the first
					// landed bug found at each.
					for (int i = 0; i < 8; i += 2)
					{
						foreach(FourGemFlyingBugData bugData in _landedBugs)
						{
							if ( bugData.row == _markWinners[i + 1] && bugData.column == _markWinners[i] )
							{
								bugData.bug._animator.SetTrigger("Celebrate");
								break;

							}
						}
					}
				}

				// The popup waits 1.25 seconds on a win or loss and 0.5 on a draw, so the end
				// animations can start first.
				StartCoroutine(HandleEndGamePopup(1.25f, resultType, gemsWon));
			}

			// give gems
			if (gemsWon != 0)
				GiveGems(gemsWon);

			PostPVPManager.PostPVPResult.PVPResult result;
			// Reports the outcome against the opponent's name; a winner that is neither player
			// (the draw code 2) counts as a tie.
			if ( inPlayerThatWon == _myPlayerIndex)
            {
				if (opponentLeft)
				{
					result = PostPVPManager.PostPVPResult.PVPResult.wonByQuit;
				}
				else
				{
					result = PostPVPManager.PostPVPResult.PVPResult.won;
				}
            }
            else if ( inPlayerThatWon == _otherPlayerIndex )
            {
				result = PostPVPManager.PostPVPResult.PVPResult.lost;
            }
            else
            {
				result = PostPVPManager.PostPVPResult.PVPResult.tied;
            }
			SingletonManagerBase<PostPVPManager>.instance.SetPostPVPResult(miniGameID, _playerData[_otherPlayerIndex].playerName, result);
		}
	}

	/// <summary>
	/// Started as a coroutine so the end popup appears after the given delay.
	/// </summary>
	public IEnumerator HandleEndGamePopup(float inSecondsToDelay, int inResultType, int inGemsWon)
    {
		yield return new WaitForSeconds(inSecondsToDelay);
		uiManager.ActivateEndGamePopup(inResultType, inGemsWon);
	}

	/// <summary>
	/// Shows the banner for the active player as 1 or 2, plus whether it is local, then opens local
	/// input only on the local turn.
	/// </summary>
	public void UpdateTurn()
	{
		if (_gameState != GameState.GameState_RoundEnding)
		{
			uiManager.ActivatePlayerTurn(_activePlayerIndex == 0 ? 1 : 2, _myPlayerIndex == _activePlayerIndex);
			this.PlaySound(playerTurnSFX);		//playerTurn

			if ( _myPlayerIndex == _activePlayerIndex )
			{
				_turnTimer = 22;
				this.PlaySound(turnStingerSFX);		//turnStinger

				_gameState = GameState.GameState_PlayerMove;
			}
			else
			{
				_turnTimer = -1;
				_gameState = GameState.GameState_WaitForMoveComplete;
			}
		}
	}

	/// <summary>
	/// Called every frame while the press is held, so it tracks the previously chosen column and
	/// plays the select sound only when the column changes.
	/// </summary>
	public void HandleTouchDown(Vector3 inTouchPoint)
	{
		if ( _gameState == GameState.GameState_PlayerMove )
		{
			int column = _touchedColumn;
			_touchedColumn = 0;

			// Half a bug's rendered width is the margin past each column's x that still counts as
			// that column.
			float bugSizeX = _bugTemplatePlayer1.transform.GetChild(0).GetComponent<Renderer>().bounds.size.x;

			// Moves right through the columns while the touch x is not past column i plus the
			// margin. Example: _bugX {3,2,1,0}, half width 0.5, touch x 1.2 gives column 1 (1.2 ≤
			// 2.5), then column 2 (1.2 ≤ 1.5), and stops at column 3 (1.2 > 0.5), so column 2 is
			// chosen.
			for ( int i = 1; i < _bugX.Length && inTouchPoint.x <= _bugX[i] + bugSizeX/2; ++i )
			{
				_touchedColumn = i;
			}

			// The marker hovers at the top entry of _bugY over the chosen column.
			Vector3 v = new Vector3(-_bugX[_touchedColumn], _bugY[_bugY.Length-1], _bugZ);

			if ( _touchMarker == null )
			{
				// The local player's own template is chosen by comparing ids with player 0.
				Ladybug_Script bugTemplate = UserInfo.Me.User.sfsUserId == _playerData[0].playerId ? _bugTemplatePlayer1 : _bugTemplatePlayer2;

				_touchMarker = SharedUtils.Instance(bugTemplate) as Ladybug_Script;
				// Parented to the board, not a column holder, so it is not counted in that
				// column's childCount until addBug moves it.
				_touchMarker.transform.parent = _gameBoard.transform;

				_touchMarker._animator.SetTrigger("Fly");
				this.PlaySound(ladyBugAppearSFX);		//ladyBug_Appear

				PlayLoopingSound(ladyBugLpSFX);
				// A new marker always counts as a column change, so the select sound plays on the
				// first touch.
				column = -1;				
			}

			_touchMarker.transform.localPosition = v;

			UpdateTouchRay(_touchedColumn, true);
			if ( column != _touchedColumn )
			{
				this.PlaySound(channelSelectSFX);		//channelSelect
			}
		}
	}

	/// <summary>
	/// Sends the move on release; the state changes before sending so further touches cannot send a
	/// second move.
	/// </summary>
	public void HandleTouchUp()
	{
		if ( _gameState == GameState.GameState_PlayerMove )
		{
			int numBugs = _gamePieces[_touchedColumn].transform.childCount;

			// The top entry of _bugY is the hover height, so a column takes one bug fewer than
			// there are rows.
			if ( numBugs < _bugY.Length-1)
			{
				//
				// Send message that player has selected the given column
				//     columnSelected = _touchedColumn
				//

				//
				// Update local player status to "not my turn"
				//      NOTE: The enemy move will be updated when we get message, but
				//            we can assume that it won't be the local player
				//
				_gameState = GameState.GameState_WaitForMoveComplete;
				MinigameXtHandler.SendMessage( miniGameID, new string[] { "mark", _touchedColumn.ToString() } );
			}
			else
			{
				//
				// Clean up markers since column is full
				//
				if ( _touchMarker != null )
				{
					Destroy(_touchMarker.gameObject);
					_touchMarker = null;
				}
			}

			UpdateTouchRay(_touchedColumn, false);
		}

		// Runs even outside the local turn, so the hover loop never keeps playing after a release.
		StopLoopingSound();
	}

	//-----------------
	// Bug Functions
	//-----------------
	public void addLeaf(int inColumn, int inRow)
	{
		// Verify row index doesn't extend past the end of what is allocated
		//-- adding leaves only goes up to leaf "6"
		if (inRow < 5)
		{
			// Stage 0 is the leaf shown at start, so a bug landing in row r reveals stage r+1 of
			// that column's group.
			_leaves.transform.GetChild(inColumn).GetChild(inRow + 1).gameObject.SetActive(true);
		}
			
	}

	/// <summary>
	/// Builds a diving bug at the hover height above inColumn and queues it for PlayGame to move
	/// into the next free row.
	/// </summary>
	public void addBug(bool inPlayerOne, int inColumn)
	{
		FourGemFlyingBugData bugData;

		// Read before the new bug is parented, so it is both the target row and the choice of dive
		// sound.
		int numBugs = _gamePieces[inColumn].transform.childCount;

		if ( _touchMarker != null )
		{
			bugData.bug = _touchMarker;
			// A hovering marker only needs to dive; a spawned bug uses a trigger that skips the
			// fly-in.
			bugData.bug._animator.SetTrigger("Fly_Down");

			_touchMarker = null;
		}
		else
		{
			Ladybug_Script bugTemplate = inPlayerOne ? _bugTemplatePlayer1 : _bugTemplatePlayer2;
			bugData.bug = SharedUtils.Instance(bugTemplate) as Ladybug_Script;
			bugData.bug._animator.SetTrigger("Fly_Down_Skip_Fly");

			this.PlaySound(ladyBugAppearSFX);		//ladyBug_Appear
		}
		this.PlaySound(ladyBugJumpSFX); 		//ladyBug_Jump
		// The dive sound rises with stack height; from six bugs on, no dive sound plays.
		switch(numBugs)
		{
			case 0:
				this.PlaySound(bugDiveT1SFX); 	//diveT1
				break;
			case 1:
				this.PlaySound(bugDiveT2SFX); 	//diveT2
				break;
			case 2:
				this.PlaySound(bugDiveT3SFX); 	//diveT3
				break;
			case 3:
				this.PlaySound(bugDiveT4SFX); 	//diveT4
				break;
			case 4:
				this.PlaySound(bugDiveT5SFX); 	//diveT5
				break;
			case 5:
				this.PlaySound(bugDiveT6SFX); 	//diveT6
				break;
			default: break;
		}		
		bugData.bug.transform.parent = _gamePieces[inColumn].transform;
		bugData.bug.transform.localPosition = new Vector3(-_bugX[inColumn], _bugY[_bugY.Length-1], _bugZ);
		// Speed is chosen so the dive takes 0.75 seconds of diving animation. Example: hover y 5,
		// target y 2 gives (2 − 5) / 0.75 = −4 units per second. Stack heights above 3 aim the
		// speed at row 3.
		bugData.speed = (_bugY[(numBugs > 3 ? 3 : numBugs)] - bugData.bug.transform.localPosition.y)/0.75f;
		bugData.row = numBugs;
		bugData.column = inColumn;
		_flyingBugs.Add(bugData);
	}

	// Touch Ray Functions
	public void UpdateTouchRay(int inColumn, bool bTouchActive)
	{
		// While active, the ray is placed on the chosen column and its length is taken from the
		// rays child indexed by the column's bug count, so it shortens as the column fills.
		if ( bTouchActive )
		{
			GameObject rays = UserInfo.Me.User.sfsUserId == _playerData[0].playerId ? _raysPlayer1 : _raysPlayer2;

			if ( _touchRay == null )
			{
				_touchRay = SharedUtils.Instance(rays.transform.GetChild(0).gameObject) as GameObject;
				_touchRay.transform.parent = _gameBoard.transform;
			}

			_touchRay.SetActive(true);

			int numChildren = _gamePieces[inColumn].transform.childCount;

			Transform rayColumn = rays.transform.GetChild(inColumn);
			_touchRay.transform.localPosition = new Vector3( -rayColumn.localPosition.x, rayColumn.localPosition.y, rayColumn.localPosition.z);
		
			Transform rayStretch = rays.transform.GetChild(numChildren);
			_touchRay.transform.localScale = rayStretch.localScale;
		}
		else
		{
			if ( _touchRay )
			{
				_touchRay.SetActive(false);
			}
		}
	}

	// SFX Methods
	public void PlaySound(string inDefine)
	{
		// Every sound helper does nothing when no AudioManager exists.
		if (SingletonManagerBase<AudioManager>.instance != null)
		{
			SingletonManagerBase<AudioManager>.instance.PlaySound(inDefine, default(Vector3), null, 0f, true, null, null, true);
		}
	}
	public void PlayMusic()
	{
		if ( SingletonManagerBase<AudioManager>.instance != null )
		{
			SingletonManagerBase<AudioManager>.instance.PlayMusic("19925", 0f, null);
		}
	}
	public void StopMusic()
	{
		if ( SingletonManagerBase<AudioManager>.instance != null )
		{
			SingletonManagerBase<AudioManager>.instance.KillAllActiveMusicObjects(false);
		}
	}
	/// <summary>
	/// Starts a loop only when none is playing, so repeated touch-downs do not stack copies;
	/// StopLoopingSound clears the slot for the next one.
	/// </summary>
	public void PlayLoopingSound(string inDefine)
	{
		if ( SingletonManagerBase<AudioManager>.instance != null && _currentLoopingSound == null )
		{
			_currentLoopingSound = SingletonManagerBase<AudioManager>.instance.PlaySound(inDefine, default(Vector3), null, 0f, true, null, null, true);
		}
	}
	public void StopLoopingSound()
	{
		if ( _currentLoopingSound != null )
		{
			_currentLoopingSound.Stop(false);
			_currentLoopingSound = null;
		}
	}
	public void PlayUILoopingSound(string inDefine)
	{
		if ( SingletonManagerBase<AudioManager>.instance != null && _currentUILoopingSound == null )
		{
			_currentUILoopingSound = SingletonManagerBase<AudioManager>.instance.PlaySound(inDefine, default(Vector3), null, 0f, true, null, null, true);
		}
	}
	public void StopUILoopingSound()
	{
		if ( _currentUILoopingSound != null )
		{
			_currentUILoopingSound.Stop(false);
			_currentUILoopingSound = null;
		}
	}
	#endregion
}

//
//-----------------
// Input Handling
//-----------------
//

public class FourGemInputHandler : MonoBehaviour
{
	/// <summary>
	/// Found through MiniGameBase.instance at Start, so the manager must already be that instance.
	/// </summary>
	FourGemGameManager _game;

	bool _touchDown;

	// Use this for initialization
	void Start () 
	{
		_game = MiniGameBase.instance as FourGemGameManager;
		_touchDown = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( _touchDown )
		{
			if ( !Input.GetMouseButtonDown(0) && !Input.GetMouseButton(0) )
			{
				_touchDown = false;
				_game.HandleTouchUp();
			}
		}

		// Raycasts on every frame the button is held, which lets the player slide the marker
		// across columns.
		if ( Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) )
		{
			_touchDown = true;
			HandleFourGemTouch(_touchDown, Input.mousePosition);
		}
	}
	
	/// <summary>
	/// Only hits on the "TouchCollision" layer count, and the hit's x is negated to match the
	/// board's mirrored column positions.
	/// </summary>
	void HandleFourGemTouch( bool inTouchDown, Vector3 inTouchPos )
	{
		Ray rayTouch = _game.gameCamera.ScreenPointToRay(inTouchPos);

		float rayMax = _game.gameCamera.farClipPlane;
		int layerSelectMask = LayerMask.GetMask("TouchCollision");
			

		RaycastHit hit;
		if ( Physics.Raycast(rayTouch, out hit, rayMax, layerSelectMask) )
		{
			Vector3 pos = Vector3.zero;
			pos.x = -hit.point.x;
			pos.y = hit.point.y;
			pos.z = 0.0f;
			_game.HandleTouchDown(pos);
		}
	}
}
