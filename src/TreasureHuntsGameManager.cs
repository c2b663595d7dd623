/*
 * Runs a grid-based treasure hunt. The server's "start" message sizes the board, puts fog on each
 * cell and records which cells hold chests, and each tap spends one key to reveal a cell. A
 * revealed chest gets a queue number in _revealedStatus, counting up from 100. The PlayGame loop
 * opens queued chests one at a time, sending "collect" and waiting for a "collected" or "pac"
 * reply before the next one. An empty cell spawns a random gem effect and reports "empty" at once.
 * The congratulations popup appears once every key is spent and no revealed chest is still queued
 * or awaiting a reply.
 */
using System.Collections;
using System.Collections.Generic;

using FENSANOR.NGUI;

using UnityEngine;

public class TreasureHuntsGameManager : MiniGameBase
{
	public Camera gameCamera;

	public TreasureHunts_UI_Manager uiManager;
	public TreasureHuntsInputHandler input;
	public TreasureHuntsCollider inputCollider;

	public bool _gameFinished = false;

	public GameObject		_gameBoard;
	public GameObject	_objTreasureChestItem;
	public GameObject	_objTreasureChest;
	public GameObject	_objTreasureGemsSmall;
	public GameObject	_objTreasureGemsMedium;
	public GameObject	_objTreasureGemsLarge;

    public GameObject[]  _objGroundcover;
    public GameObject[]  _objFog;
    public GameObject[]  _objFX;

	public GameObject	_avatarPos;

	public GameObject _keyPF;

	public GameObject _selectionHighlight;

	[RootSelectorAttribute("THchestOpen", "AudioChartData")]
    public string THchestOpenSFX;

	[RootSelectorAttribute("THgreatJob", "AudioChartData")]
    public string THgreatJobSFX;

    [RootSelectorAttribute("THplus5Gems", "AudioChartData")]
    public string THplus5GemsSFX;

    [RootSelectorAttribute("THplus10Gems", "AudioChartData")]
    public string THplus10GemsSFX;

    [RootSelectorAttribute("THplus15Gems", "AudioChartData")]
    public string THplus15GemsSFX;

    [RootSelectorAttribute("JourneysAmbLP", "AudioChartData")]
    public string TreasureHuntsAmbLPSFX;

	[RootSelectorAttribute("THtapBoxesPopUp", "AudioChartData")]
	public string THtapBoxesPopUpSFX;

	private TreasureHuntDef _treasureHuntDef;
	private TreasureHuntDifficultyDef _treasureHuntDifficultyDef;

    private RuntimeAudioObject _currentLoopingSound;
    /// <summary>
    /// All three grids are indexed [row, column] and are sized by the difficulty def when "start"
    /// arrives.
    /// </summary>
    private GameObject[,] _gamePieces;
	/// <summary>
	/// 0 means untouched and 2 means finished (an empty cell or an opened chest). A value of 100 or
	/// more is the queue number of a revealed chest that has not been opened yet.
	/// </summary>
	private int[,] _revealedStatus;
	/// <summary>
	/// 0 means no chest, 1 spawns _objTreasureChest and 2 spawns _objTreasureChestItem when the
	/// cell is revealed.
	/// </summary>
	private int[,] _chestPositions;
	/// <summary>
	/// _treasureIndex is the next queue number to hand out, and _currentTreasure is the next one to
	/// open. The queue is empty while the two are equal.
	/// </summary>
	private int _treasureIndex;
	private int _currentTreasure;
	
	/// <summary>
	/// Delay before the next queued chest may open. It is reset to 0.5 seconds by a reveal and by
	/// each "collected" reply.
	/// </summary>
	private float _movingTimer;

	//how many chest can be uncovered (based on keys provided by server)
	private int _turnsTotal;

	//how many chest have been uncovered
	private int _turnsUsed;

	//how many chest have been processed by the server
	private int _turnsProcessed;

	//indicates that we are processing a chest and waiting for the server's response
	private bool _processingCurrentChest;

	private GameState _gameState = GameState.GameState_WaitForStart;

	//treasures to unbox, both x and y must not be < 0 to be valid
	private int _collectTreasureX = -1;
	private int _collectTreasureY = -1;
	/// <summary>
	/// Shared countdown. After a chest opens it times the "collect" request, and after a gem reveal
	/// it times an end-game check.
	/// </summary>
	private float _collectTreasureTimer;
	private GameObject _gemEffect;
	private string _gemEffectSFX;
	
	enum GameState
	{
		GameState_WaitForStart	= 0, 	//Press start
		GameState_Started,      		//Game is started
		GameState_Ended,        		//Game is finished.
	}

    public override void MStart()
    {
        base.MStart();

		// Both network messages go to one handler, which switches on message[0].
		MessageDispatcher.AddListener("Network.mm", OnMinigameMessage);
		MessageDispatcher.AddListener("Network.ml", OnMinigameMessage);

		Init();
	}
	
	public override void MOnDisable()
	{
	}

	private void Init()
	{
		input.enabled = false;
		_gameState = GameState.GameState_WaitForStart;
		_movingTimer = 0.0f;
		_gameTime = 0.0f;
		uiManager.labelKeys.text = "0";
		_collectTreasureTimer = 0.0f;
		// Queue numbers start at 100 so they can never equal the 0 and 2 status values.
		_treasureIndex = 100;
		_currentTreasure = 100;
		_processingCurrentChest = false;
		
		StartCoroutine(GameFlow());
	}

	private IEnumerator GameFlow()
	{
		while (!LevelManager.mainSceneLoaded ||
               !CoreBase<Core>.loaded ||
			   !LevelManager.instance.levelLoaded)
		{
			yield return null;
		}
		
		while (UI_HUD.instance == null)
		{
			yield return null;
		}
		
		yield return new WaitForEndOfFrame();
		
		// PlayGame runs until _gameFinished is set, which ExitGame does.
		yield return StartCoroutine(PlayGame());

		EndPlayGame ();

		yield return new WaitForSeconds (0.5f);
	}
	
	private IEnumerator PlayGame()
	{
		MinigameXtHandler.SendMessage(miniGameID, "start");
		
		input.enabled = true;
		
		_gameFinished = false;

        PlayLoopingSound(TreasureHuntsAmbLPSFX);
		
		while (!_gameFinished)
		{
			if (_movingTimer > 0.0f)
			{
				_movingTimer -= Time.deltaTime;
			}
			else
			{
				// Opens the next chest only when the delay has run out and at least one revealed
				// chest is queued.
				if (_currentTreasure < _treasureIndex)
				{
					DetectOpenChest();
				}
			}

			//collect treasure as it starts to appear
			if (_collectTreasureTimer > 0.0f)
			{
				_collectTreasureTimer -= Time.deltaTime;
				if (_collectTreasureTimer <= 0.0f)
				{
					// A negative Y means no chest is pending. In that case, and when the cell has
					// no "Treasure" child, the branch falls through to the end-game check.
					Transform t = (_collectTreasureY >= 0 ? _gamePieces[_collectTreasureY, _collectTreasureX].transform.Find("Treasure") : null);
					if (t != null)
					{
						// The coordinates are cleared once sent, so the next timer expiry without
						// a new chest goes to DetectEndGame.
						MinigameXtHandler.SendMessage(miniGameID, "collect", _collectTreasureX.ToString(), _collectTreasureY.ToString());
						_collectTreasureY = -1;
						_collectTreasureX = -1;
					}
					else
					{
						//treasure was collected, test for game complete
						DetectEndGame();
					}
				}
			}

			yield return null;
		}

        StopLoopingSound();
		input.enabled = false;
	}

	private void EndPlayGame ()
	{
	}

	public override void ExitGame ()
	{
		MessageDispatcher.RemoveListener("Network.mm", OnMinigameMessage);
		MessageDispatcher.RemoveListener("Network.ml", OnMinigameMessage);

		// Setting _gameFinished ends the PlayGame loop, which stops the ambient loop and disables
		// input.
		_gameFinished = true;
		
		base.ExitGame ();
	}

	private void OnMinigameMessage(IMessage inMessage)
	{
		DictionaryMessage msgFromServer = (DictionaryMessage)inMessage;

		string[] message = (string[])msgFromServer["message"];

		string messageType = message[0];
		switch (messageType)
		{
			case "ml":
			{
				break;
			}
			
			case "mm":
			{
				int i;
				int x;
				int y;

				// message[1] is skipped. The sub-type is at index 2, and each case reads its
				// fields in order after it.
				int index = 2;

				string subMessageType = message[index++];
				switch (subMessageType)
				{
					case "collected":
					{
						_processingCurrentChest = false;

						// Clearing the flag and resetting the delay lets the next queued chest
						// open after 0.5 seconds.
						_movingTimer = 0.5f;
						DetectEndGame();
						break;
					}

					case "start":
					{
						string defID = message[index++];
						_treasureHuntDef = ChartDataObject<TreasureHuntDef, TreasureHuntChartData>.GetDefWithDefID(defID);
						if (_treasureHuntDef != null)
						{
							_treasureHuntDifficultyDef = ChartDataObject<TreasureHuntDifficultyDef, TreasureHuntDifficultyChartData>.GetDefWithDefID(_treasureHuntDef.treasureHuntDifficultyRef);
							if (_treasureHuntDifficultyDef == null)
							{
								Dbg.LogError("No Treasure Hunt Difficulty Def found, halting game");
							}
							else
							{
								UserInfo.Me.SetTreasureHunt(defID, SingletonManagerBase<NetworkManager>.instance.GetCurrentJamaaTime());
							}
						}
						else
						{
							Dbg.LogError("No Treasure Hunt Def found, halting game");
						}

						// The "start" fields are read in this order: def ID, key count, user name,
						// chest count, then that many chest positions.
						_turnsTotal = int.Parse(message[index++]);
						_turnsUsed = 0;

						uiManager.labelKeys.text = _turnsTotal.ToString();

						_gamePieces = new GameObject[_treasureHuntDifficultyDef.gridSizeRow, _treasureHuntDifficultyDef.gridSizeColumn];
						_revealedStatus = new int[_treasureHuntDifficultyDef.gridSizeRow, _treasureHuntDifficultyDef.gridSizeColumn];
						_chestPositions = new int[_treasureHuntDifficultyDef.gridSizeRow, _treasureHuntDifficultyDef.gridSizeColumn];

                        for (y = 0; y < _treasureHuntDifficultyDef.gridSizeRow; y++)
                        {
                            for (x = 0; x < _treasureHuntDifficultyDef.gridSizeColumn; x++)
                            {
                                // Each cell gets an empty parent at the board's origin, with its
                                // contents at local (x, 0, -y). HandleTouchTap inverts this
                                // mapping.
                                GameObject o = new GameObject();
                                o.transform.parent = _gameBoard.transform;
                                o.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                                _gamePieces[y, x] = o;

                                GameObject oo = SharedUtils.Instance(_objFog[UnityEngine.Random.Range(0, _objFog.Length)]) as GameObject;
                                Vector3 p = new Vector3(x, 0.0f, -y);
                                oo.transform.parent = o.transform;
                                oo.transform.localPosition = p;
                                oo.SetActive(true);
                                oo.name = "Fog";
                            }
                        }

						int avatarID = UserInfo.Me.User.CurrentAvInfo.id;
						// If the current avatar's def is not allowed, the first owned avatar with
						// an allowed def is used. If none match, the current ID is kept.
						if (!_treasureHuntDef.allowedAvatars.Contains(UserInfo.Me.User.CurrentAvInfo.defID))
						{
							for (i = 0; i < UserInfo.Me.User.Avatars.Count; ++i)
							{
								if (_treasureHuntDef.allowedAvatars.Contains(UserInfo.Me.User.Avatars[i].defID))
								{
									avatarID = UserInfo.Me.User.Avatars[i].id;
									break;
								}
							}
						}

						MiniGameBase.MiniGameAvatarInfo[] avatarInfo = new MiniGameBase.MiniGameAvatarInfo[1];
						avatarInfo[0].userName = message[index++];
						avatarInfo[0].avatarId = avatarID;
						avatarInfo[0].avatarTransform = _avatarPos.transform;
						avatarInfo[0].avatarActorDefID = "22116";

						SetUpAvatars(avatarInfo);

                        int c = int.Parse(message[index++]);
                        while (c > 0)
                        {
                            c--;
                            int position = int.Parse(message[index++]);

                            int chestType = 1;
                            // Positions are row-major, and 200 is added to mark type 2. With 5
                            // columns, 213 becomes 13, so type 2 at y = 2, x = 3.
                            if (position >= 200)
                            {
                                position -= 200;
                                chestType = 2;
                            }

                            y = position / _treasureHuntDifficultyDef.gridSizeColumn;
                            x = position % _treasureHuntDifficultyDef.gridSizeColumn;

                            _chestPositions[y, x] = chestType;
                        }

                        _gameState = GameState.GameState_Started;
						break;
					}

					case "pac":
					{
						// Like "collected", this clears the pending chest, but it does not reset
						// the delay before the next chest.
						_processingCurrentChest = false;
						
						DetectEndGame();
						break;
					}

					case "jf":
					{
						break;
					}

					case "exit":
					{
						ExitGame();
						break;
					}
				}
				break;
			}


		}
	}

	public void HandleTouchDown(Vector3 inTouchPoint)
	{
	}

	public bool CanTouchTap()
	{
		return _gameState == GameState.GameState_Started;
	}

	//x and z are the world space grid coordinates
	public void HandleTouchTap(Vector3 inTouchPoint)
	{
		if (CanTouchTap())
		{
			// The tap point is mapped back to the cell layout. A hit at (2.4, 0, -3.6) gives x = 2
			// and y = -(-4) = 4. Points outside the grid are ignored.
			int x = Mathf.RoundToInt(inTouchPoint.x);
			if (x >= 0 && x < _treasureHuntDifficultyDef.gridSizeColumn)
			{
				int y = -Mathf.RoundToInt(inTouchPoint.z);
				if (y >= 0 && y < _treasureHuntDifficultyDef.gridSizeRow)
				{
					int stat = _revealedStatus[y, x];
					if (stat != 0)
					{
						//already touched the chest, no response
                    }
                    else
                    {
                        // Once every key is spent, further taps on unrevealed cells do nothing.
                        if (_turnsUsed < _turnsTotal)
                        {
							_turnsUsed++;
							int newVal = (_turnsTotal - _turnsUsed);
							uiManager.labelKeys.text = newVal.ToString();
							RevealFog(x, y);
                        }
                    }
				}
				else
				{
					//error y outside of grid, no responses
				}
            }
		}
	}

	public void DetectOpenChest()
	{
		if (!_processingCurrentChest)
		{
			bool found = false;
			// Only one cell can hold _currentTreasure, because each reveal takes a fresh queue
			// number.
			for (int row = 0; row < _treasureHuntDifficultyDef.gridSizeRow; row++)
			{
				for (int column = 0; column < _treasureHuntDifficultyDef.gridSizeColumn; column++)
				{
					if (_revealedStatus[row, column] == _currentTreasure)
					{
						_collectTreasureX = column;
						_collectTreasureY = row;
						found = true;
						break;
					}
				}
			}
			
			if (found)
			{
				_collectTreasureTimer = 0.5f;
				_currentTreasure++;
				_processingCurrentChest = true;
				// Setting the cell to 2 marks it finished, so later scans skip it and
				// DetectEndGame counts it as done.
				_revealedStatus[_collectTreasureY, _collectTreasureX] = 2;
				PlaySound(THchestOpenSFX);
				SetAvatarAnimation(0, "PVP_Celebrate");
				Transform t = _gamePieces[_collectTreasureY, _collectTreasureX].transform.Find("Treasure");
				if (t != null)
				{
					GameObject chest = t.FindChildByName("Treasure_Chest").gameObject;
					if (chest != null)
					{
						Animator a = chest.GetComponent<Animator>();
						if (a != null)
						{
							a.SetTrigger("Open");
						}
					}
				}
			}
		}
	}

	public void RevealFog(int x, int y)
	{
		Transform t = _gamePieces[y, x].transform.Find("Fog");
		if (t != null)
		{
			GameObject fog = t.FindChildByName("Lock_Box").gameObject;
			if (fog != null)
			{
				Animator a = fog.GetComponent<Animator>();
				if (a != null)
				{
					a.SetTrigger("Open");
				}
			}
		}

		GameObject goodItemContents = null;
		Vector3 p;

		// Chest cells get the next queue number and start the delay. Empty cells are finished at
		// once.
		switch (_chestPositions[y, x])
		{
		case 1:
			goodItemContents = SharedUtils.Instance (_objTreasureChest) as GameObject;
                goodItemContents.name = "Treasure";
			_movingTimer = 0.5f;
			_revealedStatus[y, x] = _treasureIndex++;
			break;
		case 2:
			goodItemContents = SharedUtils.Instance (_objTreasureChestItem) as GameObject;
                goodItemContents.name = "Treasure";
			_movingTimer = 0.5f;
			_revealedStatus[y, x] = _treasureIndex++;
			break;
		default:
			_revealedStatus[y, x] = 2;
			_gemEffect = null;
			// The integer Range excludes its upper bound, so gemType is 0, 1 or 2 (small, medium
			// or large gems, with matching sounds). The same value is sent in the "empty" message.
			int gemType = UnityEngine.Random.Range(0, 3);
			switch (gemType)
			{
			case 0:
				_gemEffect = _objTreasureGemsSmall;
                _gemEffectSFX = this.THplus5GemsSFX;
				break;
			case 1:
				_gemEffect = _objTreasureGemsMedium;
                _gemEffectSFX = this.THplus10GemsSFX;
				break;
			default:
				_gemEffect = _objTreasureGemsLarge;
                _gemEffectSFX = this.THplus15GemsSFX;
				break;
			}

            PlaySound(_gemEffectSFX);
            _gemEffectSFX = null;

			_gemEffect = SharedUtils.Instance (_gemEffect) as GameObject;
                _gemEffect.name = "GemEffect";
			p = new Vector3(x, 0.0f, -y);
			_gemEffect.transform.parent = _gamePieces[y, x].transform;
			_gemEffect.transform.localPosition = p;
			_gemEffect.transform.localRotation = Quaternion.Euler(new Vector3(90.0f, 0.0f, 0.0f));
			_gemEffect.SetActive(true);
			_gemEffect = null;
			
			MinigameXtHandler.SendMessage(miniGameID, "empty", gemType.ToString());
			// With no chest coordinates pending, this expiry runs DetectEndGame in the PlayGame
			// loop.
			_collectTreasureTimer = 0.5f;

			break;
		}

		if (goodItemContents != null)
		{
			Vector3 pp = new Vector3(x, 0.0f, -y);
			goodItemContents.transform.parent = _gamePieces[y, x].transform;
			goodItemContents.transform.localPosition = pp;
			goodItemContents.SetActive(true);
		}
	}

	public void PlaySound(string inDefine)
	{
		if (SingletonManagerBase<AudioManager>.instance != null)
		{
			SingletonManagerBase<AudioManager>.instance.PlaySound(inDefine);
		}
	}

	public void PlayMusic()
	{
		if (SingletonManagerBase<AudioManager>.instance != null)
		{
			SingletonManagerBase<AudioManager>.instance.PlayMusic("19925", 0.0f);
		}
	}
	public void StopMusic()
	{
		if (SingletonManagerBase<AudioManager>.instance != null)
		{
			SingletonManagerBase<AudioManager>.instance.KillAllActiveMusicObjects();
		}
	}

	public void PlayLoopingSound(string inDefine)
	{
		// Only one looping sound is tracked. A call while one is playing is ignored until
		// StopLoopingSound clears it.
		if (SingletonManagerBase<AudioManager>.instance != null && _currentLoopingSound == null)
        {
            _currentLoopingSound = SingletonManagerBase<AudioManager>.instance.PlaySound(inDefine);
		}
	}
	public void StopLoopingSound()
	{
        if (_currentLoopingSound != null)
        {
            _currentLoopingSound.Stop();
            _currentLoopingSound = null;
        }
	}

	public void DetectEndGame()
	{
        // Nothing is checked until all keys are spent and no chest awaits a server reply.
        if (!_processingCurrentChest && _turnsUsed >= _turnsTotal)
        {
			bool endGame = true;
			for (int row = 0; row < _treasureHuntDifficultyDef.gridSizeRow; row++)
			{
				for (int column = 0; column < _treasureHuntDifficultyDef.gridSizeColumn; column++)
				{
					// Any value other than 0 or 2 is a revealed chest that is still queued.
					if (_revealedStatus[row, column] != 0 &&
						_revealedStatus[row, column] != 2)
					{
						//still unopen chests on board, do not end game
						endGame = false;
						break;
					}
				}
			}

			if (endGame)
			{
				// SYBEVAN runs the coroutine, so the popup still shows even if this component stops
				// its own coroutines.
				SYBEVAN.instance.StartCoroutine(ShowGreatJob());
			}
        }
	}

	public IEnumerator ShowGreatJob ()
	{
		UIWindow giftWindow = WindowManager.GetWindow("UI_Popup_Gift");
		if (giftWindow)
		{
			// If a gift popup is open or queued, the method waits until both are clear, plus 0.5
			// seconds, before showing the congratulations.
			if (giftWindow.IsOpen || UI_Popup_Gift.IsGiftQueued)
			{
				while(giftWindow.IsOpen || UI_Popup_Gift.IsGiftQueued)
				{
					yield return null;
				}
				yield return new WaitForSeconds(0.5f);
			}
		}

		PlaySound(THgreatJobSFX);
		SharedUtils.SetActiveUI(uiManager.popup_treasureHuntCongratulations, true);
	}
}
