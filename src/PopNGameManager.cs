/*
 * Runs a two-player PopN match whose flow is driven by network messages. A start message records
 * both player ids, avatars, names and a random seed, and orients the two Player slots so _me is
 * the local user; SetupGame then waits for loading, builds the avatars and opens how-to-play.
 * Closing that panel, by hand or after autoStartTime, sends ready; the server's start reply begins
 * play, and a finish is judged against the opponent's pn_done. EndGame shows the banner, awards
 * gems and records a post-PVP result, while ExitGame removes the listeners and records a quit if
 * no outcome was reached.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class PopNGameManager : MiniGameBase
{
	[Serializable]
	public class Player
	{
		public Transform position;
		public GameObject winnerFX;

		[NonSerialized] public int playerIndex;
		[NonSerialized] public int playerInfoIndex;
		[NonSerialized] public int playerId;
	}

	public float autoStartTime = 10f;

	public Camera gameCamera;
	
	public Minigames.PopN.PopNUIManager uiManager;
	
	public Player player1;
	public Player player2;
	
	// our win/lose condition
	private MiniGameBase.EWinCondition _myWinCondition;

	private bool _gameStarted = false;
	
	// stored values
	private MiniGameAvatarInfo[] _storedPlayerInfo;
	private int _storedRandomSeed;

	private Player _me;
	private Player _opponent;
	
	// how to play autoStart
	private float _autoCloseHowToPlayTimer = 0f;

	private bool opponentLeft = false;

	#region Initialization
	public override void MAwake ()
	{
		base.MAwake ();
	
		// This listener is added in MAwake, earlier than the MStart ones; OnMinigameStart fills
		// _storedPlayerInfo, which SetupGame hands to SetUpAvatars.
		MessageDispatcher.AddListener("Network.ms", OnMinigameStart);
	}

	public override void MStart ()
	{
		base.MStart ();

		MessageDispatcher.AddListener("Network.mm", OnMinigameMessage);
		MessageDispatcher.AddListener("Network.ml", OnMinigameLeave);
		
		this.Init();
	}

	private void OnMinigameMessage(IMessage inMessage)
	{
		DictionaryMessage message = (DictionaryMessage)inMessage;

		string[] response = (string[])message["message"];
		
		// Entries 0 and 1 are not read here; entry 2 names the message and, for pn_done, entry 3
		// carries the id of the player who finished.
		int pos = 2;
		string msg = response[pos++];
		
		switch(msg)
		{
		case "start":
			Dbg.Log("PopN: mm - start");
			StartCoroutine(BeginGame());
			break;
		case "pn_done":
			Dbg.Log("PopN: mm - pn_done");
			// Only the first result counts: if the opponent reports done while no outcome is set,
			// the local player loses, and PlayerFinished later sees FAILURE and skips sending its
			// own pn_done.
			if(_myWinCondition == EWinCondition.NOT_AVAILABLE && _me.playerId != int.Parse(response[3]))
			{
				_myWinCondition = EWinCondition.FAILURE;
			}
			break;
		}
	}
	
	private void OnMinigameStart(IMessage inMessage)
	{
		DictionaryMessage message = (DictionaryMessage)inMessage;
	    string[] response = (string[])message["message"]; 
		
	    int pos = 3;
		
		Dbg.Log("PopN: ms - Minigame Start Recieved");
		
		// Reading starts at entry 3 and advances in a fixed order: two player ids, then avatar id
		// and name for each player, then the seed.
		player1.playerId = int.Parse(response[pos++]);
		player2.playerId = int.Parse(response[pos++]);
		
		_me = player1;
		_opponent = player2;

		int myIndex = 0;
		int oppIndex = 1;

		// Swap info if needed
		if(player1.playerId != UserInfo.Me.User.sfsUserId)
		{
			// Trace with ids 7 and 9 when the local id is 9: _me is still the object first held in
			// player1, which ends with id 9, while player1 now names the other object, with id 7,
			// which gets info slot 0.
			Player temp = player1;
			player1 = player2;
			player2 = temp;

			// The IDs go back to the kept objects, so _me carries the local user's ID.
			int tempId = player1.playerId;
			player1.playerId = player2.playerId;
			player2.playerId = tempId;

			myIndex = 1;
			oppIndex = 0;
		}
		
		_me.playerIndex = 0;
		_me.playerInfoIndex = myIndex;

		_me.winnerFX.SetActive(false);

		_opponent.playerIndex = 1;
		_opponent.playerInfoIndex = oppIndex;

		_opponent.winnerFX.SetActive(false);

		_storedPlayerInfo = new MiniGameAvatarInfo[2];
		
		// Player 1
		_storedPlayerInfo[0].avatarId = int.Parse(response[pos++]);
		_storedPlayerInfo[0].userName = response[pos++];
		// After a swap, player1 is the opponent's slot, so the first-listed player's avatar is
		// placed at the opponent's position, matching _opponent.playerInfoIndex of 0.
		_storedPlayerInfo[0].avatarTransform = player1.position;
		_storedPlayerInfo[0].parentToTransform = true;
		_storedPlayerInfo[0].avatarActorDefID = "27400";
		
		// Player 2
		_storedPlayerInfo[1].avatarId = int.Parse(response[pos++]);
		_storedPlayerInfo[1].userName = response[pos++];
		_storedPlayerInfo[1].avatarTransform = player2.position;
		_storedPlayerInfo[1].parentToTransform = true;
		_storedPlayerInfo[1].avatarActorDefID = "27400";
		
		_storedRandomSeed = int.Parse(response[pos++]);

		// Fill PlayerHuds
		if(uiManager)
		{
			uiManager.SetPlayer1Name(UserInfo.Me.User.GetUserName());
            // The opponent's label is left unchanged when no UserInfo is known for that name.
            UserInfo info = UserInfo.GetByUserName(_storedPlayerInfo[oppIndex].userName);
            if (info != null)
            {
                uiManager.SetPlayer2Name(info.GetUserName());
            }
		}
	}
	
	private void OnMinigameLeave(IMessage inMessage)
	{
		// Leaving before play starts ends the session at once, and ExitGame then records a quit
		// because no outcome is set; after the match has started the flag only turns a later win
		// into wonByQuit.
		if(!_gameStarted && _myWinCondition == EWinCondition.NOT_AVAILABLE)
		{
			ExitGame();
		}
		opponentLeft = true;
	}

	public override void ExitGame ()
	{
		MessageDispatcher.RemoveListener("Network.ms", OnMinigameStart);
		MessageDispatcher.RemoveListener("Network.mm", OnMinigameMessage);
		MessageDispatcher.RemoveListener("Network.ml", OnMinigameLeave);
		
		if(_myWinCondition == EWinCondition.NOT_AVAILABLE)
		{
			// forceQuit
            SingletonManagerBase<PostPVPManager>.instance.SetPostPVPResult(miniGameID, _storedPlayerInfo[_opponent.playerInfoIndex].userName, PostPVPManager.PostPVPResult.PVPResult.quit);
        }

        base.ExitGame();
	}
	
	private void Init()
	{
		StartCoroutine(SetupGame());
	}
	
	IEnumerator SetupGame()
	{
		if(LevelBase.instance != null)
		{
			while(LevelManager.mainSceneLoaded == false || Core.loaded == false || SingletonManagerBase<LevelManager>.instance.levelLoaded == false || LevelBase.instance.loaded == false)	// wait for the core to be completed loading
				yield return null;
			
			SetUpAvatars(_storedPlayerInfo);
			
			while(AllAvatarsFinishedLoading() == false)
			{
				yield return null;
			}
		}

		// The countdown starts only after avatars are ready; MUpdate decrements it each frame.
		_autoCloseHowToPlayTimer = autoStartTime;
		if(uiManager)
		{
			uiManager.ShowHowToPlay();
		}

		yield return null;
	}
	#endregion

	#region Start and End
	IEnumerator BeginGame()
	{
		// start balancing playing 
        _myWinCondition = MiniGameBase.EWinCondition.NOT_AVAILABLE;
	    
		if(uiManager)
		{
			uiManager.HideWaitingForPlayer();
			uiManager.ShowReadyText();
		}

		yield return new WaitForSeconds(1.5f);
	    
		_gameStarted = true;
	}
	
	IEnumerator EndGame()
	{   
		if(uiManager)
		{
			uiManager.HideCloseButton();
		}

		bool winner = (_myWinCondition == EWinCondition.SUCCESS);

		yield return new WaitForSeconds(0.5f);

		if(uiManager)
		{
			if(winner)
			{
				uiManager.ShowWinnerText();
			}
			else
			{
				uiManager.ShowLoserText();
			}
		}

		yield return new WaitForSeconds(1.5f);

		GameOver(_myWinCondition);
		
		_gameStarted = false;
        string gemDefID = winner ? "27301" : "27300";
		MiniGameBalanceDef gemDef = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID(gemDefID, true);
		int gemsWon = 0;
		if (gemDef != null)
		{
			gemsWon = gemDef.Int;
		}
		
		GiveGems(gemsWon);
		
		if(uiManager)
		{
			uiManager.ShowResults(gemsWon);
		}
		else
		{
			// Without a UI there is no results button to call OnResultsClosed, so the game exits
			// directly.
			ExitGame();
		}

        PostPVPManager.PostPVPResult.PVPResult matchResult;
		if(winner)
		{
			if(opponentLeft)
			{
                matchResult = PostPVPManager.PostPVPResult.PVPResult.wonByQuit;
			}
			else
			{
                matchResult = PostPVPManager.PostPVPResult.PVPResult.won;
			}
		}
		else
		{
            matchResult = PostPVPManager.PostPVPResult.PVPResult.lost;
		}

        SingletonManagerBase<PostPVPManager>.instance.SetPostPVPResult(miniGameID, _storedPlayerInfo[_opponent.playerInfoIndex].userName, matchResult);
	}
	#endregion
	
	#region Update
	public override void MUpdate()
	{
		base.MUpdate ();
		
		if(_autoCloseHowToPlayTimer > 0f)
		{
			_autoCloseHowToPlayTimer -= Time.deltaTime;
			
			// With autoStartTime 10 the panel closes on the first frame at or past ten seconds;
			// OnHowToPlayClosed then sets the timer to -1, which also stops the countdown after a
			// manual close.
			if(_autoCloseHowToPlayTimer <= 0f)
			{
				if(uiManager != null)
				{
					uiManager.BtnClicked_CloseHowToPlay();
				}
			}
		}
		
		if(_gameStarted && !IsPaused())
		{
		    if(Input.GetMouseButtonDown(0))
		    {
		    }
		}
	}
	
	private void PlayerFinished(Player inPlayer)
	{
		// For the local player, an earlier opponent pn_done means a loss; otherwise this player
		// claims the win and tells the opponent with pn_done.
		if(inPlayer == _me)
		{
			if(_myWinCondition == EWinCondition.FAILURE)
			{
				SetAvatarAnimation(inPlayer.playerInfoIndex, "PVP_Fail");
			}
			else
			{
				MinigameXtHandler.SendMessage(miniGameID, new string[] { "pn_done" });
				SetAvatarAnimation(inPlayer.playerInfoIndex, "PVP_Celebrate");
				inPlayer.winnerFX.SetActive(true);
				_myWinCondition = EWinCondition.SUCCESS;
			}
			
			StartCoroutine(EndGame());
		}
		else
		{
			// The opponent's avatar celebrates unless the local player has already won.
			if(_myWinCondition != EWinCondition.SUCCESS)
			{
				SetAvatarAnimation(inPlayer.playerInfoIndex, "PVP_Celebrate");
				inPlayer.winnerFX.SetActive(true);
			}
			else
			{
				SetAvatarAnimation(inPlayer.playerInfoIndex, "PVP_Fail");
			}
		}
	}
	#endregion
	
	#region UI Callbacks
	public void OnHowToPlayClosed()
	{
		MinigameXtHandler.SendMessage(miniGameID, new string[] { "ready" });
		_autoCloseHowToPlayTimer = -1f;

		if(uiManager)
		{
			uiManager.ShowWaitingForPlayer();
		}
	}
	
	public void OnResultsClosed()
	{
		ExitGame();
	}
	#endregion
	
	
	public override void OnGamePaused()
	{
		
	}
	
	public override void OnGameUnPaused()
	{
		
	}
}
