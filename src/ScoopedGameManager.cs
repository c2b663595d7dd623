/*
 * Runs a two-player networked race to build five ice cream cones. A start-info message supplies
 * player IDs, avatar data and a shared seed. SetupGame then waits for loading and builds identical
 * cone recipes on both clients from that seed, and a start message begins play. Clicks are shown
 * at once but judged later in OnSelected. Most resolved local clicks are sent to the opponent, and
 * the opponent's clicks replay through the same method. The player who finishes first sends a done
 * message, and the result goes to PostPVPManager, either at game end or on exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Minigames.Scooped;

public class ScoopedGameManager : MiniGameBase
{
	/// <summary>
	/// Per-side state. Serialized fields are scene references, and non-serialized ones are filled
	/// at runtime.
	/// </summary>
	[System.Serializable]
	public class Player
	{
		public Transform				position;
		public IceCreamCone				cone;
		public Transform				headTrackingBase;
		public FollowTarget				headTracker;
		public GameObject				winnerFX;
		public DisplayCone[]			finishedCones;
		
		/// <summary>
		/// UI slot, 0 for the local player and 1 for the opponent.
		/// </summary>
		[System.NonSerialized] public int						playerIndex;
		/// <summary>
		/// Index into _storedPlayerInfo and the spawned avatars, used for animations and the
		/// opponent's name.
		/// </summary>
		[System.NonSerialized] public int						playerInfoIndex;
		/// <summary>
		/// Index into _cones of the cone being built. currentConeSelection is the next position to
		/// match within it.
		/// </summary>
		[System.NonSerialized] public int						currentCone;
		[System.NonSerialized] public int						currentConeSelection;
		/// <summary>
		/// Count of finished cones, which is also the next slot in finishedCones.
		/// </summary>
		[System.NonSerialized] public int						completeCones;
		[System.NonSerialized] public int						stackCount;	// Number of rapid actions not yet completed
		[System.NonSerialized] public int						failedStackCount; // Number of stacked actions that should stop running
		[System.NonSerialized] public MiniGameLookAt			lookAtHeadTracking;
		[System.NonSerialized] public int						playerId;
	}

	public Camera					gameCamera;
	public int						coneCount = 5;
	public ScoopedUIManager			uiManager;
	public float					autoStartTime = 10f;
	
	public Player					player1;
	public Player					player2;
	
	public IceCreamCone				keyCone;
	public UVScroll					winningLights;

	private MiniGameBase.EWinCondition			_myWinCondition;
	private bool								_gameStarted = false;
	
	private MiniGameAvatarInfo[]				_storedPlayerInfo;
	private int									_storedRandomSeed;
	/// <summary>
	/// Five recipes from the shared seed, so both clients agree.
	/// </summary>
	private List<ScoopedSelectionType>[]		_cones;
		
	private Player								_me;
	private Player								_opponent;
			
	/// <summary>
	/// Counts down in MUpdate while positive, and -1 turns it off.
	/// </summary>
	private float								_autoCloseHowToPlayTimer = 0;
	/// <summary>
	/// Set on the leave message, and turns a win into wonByQuit.
	/// </summary>
	private bool								opponentLeft;
				
	public override void MAwake()
	{
		base.MAwake();
		// The start-info listener goes in at awake, ahead of the two listeners added in MStart.
		MessageDispatcher.AddListener( "Network.ms", OnMinigameStart );
		MinigameXtHandler.Start(miniGameID);
	}
	
	public override void MStart()
	{
		base.MStart();

		MessageDispatcher.AddListener( "Network.mm", OnMinigameMessage );
		MessageDispatcher.AddListener( "Network.ml", OnMinigameLeave );
		Init();
	}
	
	private void OnMinigameMessage(IMessage inMessage)
	{
		DictionaryMessage msg = inMessage as DictionaryMessage;
		string[] arr = msg["message"] as string[];
		// Field 2 holds the message type, and parameters follow from field 3.
		int msgVar = 2;
		string msgType = arr[msgVar++];
		
		switch(msgType)
		{
			case "start":
				Dbg.Log("Scooped: mm - start");
				StartCoroutine(BeginGame());
				break;
			case "sc_click":
			{
				Dbg.Log("Scooped: mm - sc_click");
				// The opponent's click arrives as an int and is replayed for _opponent.
				int selection = int.Parse(arr[msgVar++]);
				StartCoroutine(OnSelected(_opponent, (ScoopedSelectionType)selection));
				break;
			}
			case "sc_done":
				Dbg.Log("Scooped: mm - sc_done");
				// Only a done message carrying another player's ID, received before any result,
				// marks a loss. Once SUCCESS is set, such a message is ignored.
				if(_myWinCondition == MiniGameBase.EWinCondition.NOT_AVAILABLE && _me.playerId != int.Parse(arr[3]))
				{
					// The opponent won, so I lost!
					_myWinCondition = MiniGameBase.EWinCondition.FAILURE;
				}
				break;
		}
	}

	private void OnMinigameStart(IMessage inMessage)
	{
		DictionaryMessage msg = inMessage as DictionaryMessage;
		string[] arr = msg["message"] as string[];
		// From field 3 the message holds both player IDs, then an avatar ID and a name per player,
		// then the seed.
		int msgVar = 3;
		Dbg.Log("Scooped: ms - Minigame Start Recieved");
		player1.playerId = int.Parse(arr[msgVar++]);
		player2.playerId = int.Parse(arr[msgVar++]);

		_me = player1;
		_opponent = player2;

		int myInfoIndex = 0;
		int opponentInfoIndex = 1;
		// _me is always the first scene slot. For example, with slot A holding ID 5, slot B
		// holding ID 9 and my ID 9, the two fields swap and the IDs swap back. player1 becomes B
		// with ID 5, player2 becomes A with ID 9, and _me stays A with my ID and info index 1.
		if(player1.playerId != UserInfo.Me.User.sfsUserId)
		{		
			Player oldPlayer1 = player1;
			player1 = player2;
			player2 = oldPlayer1;

			int oldId = _me.playerId;
			_me.playerId = _opponent.playerId;
			_opponent.playerId = oldId;

			myInfoIndex = 1;
			opponentInfoIndex = 0;
		}

		_me.playerIndex = 0;
		_me.playerInfoIndex = myInfoIndex;
		_me.winnerFX.SetActive(false);

		_opponent.playerIndex = 1;
		_opponent.playerInfoIndex = opponentInfoIndex;
		_opponent.winnerFX.SetActive(false);
		
		_storedPlayerInfo = new MiniGameAvatarInfo[2];
		// Entry 0 is the first listed user, placed at whichever slot player1 now holds, so each
		// avatar lands in its player's slot.
		_storedPlayerInfo[0].avatarId = int.Parse(arr[msgVar++]);
		_storedPlayerInfo[0].userName = arr[msgVar++];
		_storedPlayerInfo[0].avatarTransform = player1.position;
		_storedPlayerInfo[0].parentToTransform = true;
		_storedPlayerInfo[0].avatarActorDefID = "27400";
		
		_storedPlayerInfo[1].avatarId = int.Parse(arr[msgVar++]);
		_storedPlayerInfo[1].userName = arr[msgVar++];
		_storedPlayerInfo[1].avatarTransform = player2.position;
		_storedPlayerInfo[1].parentToTransform = true;
		_storedPlayerInfo[1].avatarActorDefID = "27400";
		
		_storedRandomSeed = int.Parse(arr[msgVar++]);
			
		if(uiManager)
		{
			uiManager.SetPlayer1Name(UserInfo.Me.User.GetUserName());
			// If the opponent isn't among known users, the second name stays unset.
			UserInfo user = UserInfo.GetByUserName(_storedPlayerInfo[opponentInfoIndex].userName);
			if(user != null) uiManager.SetPlayer2Name(user.GetUserName());
		}
	}
	
	private void OnMinigameLeave(IMessage inMessage)
	{
		// If the opponent leaves before play starts and no result is known, this client exits,
		// which records a quit.
		if(!_gameStarted && _myWinCondition == EWinCondition.NOT_AVAILABLE)
			ExitGame();
		
		opponentLeft = true;
	}
	
	#region Init
		
	public override void ExitGame()
	{
		// A SUCCESS is not recorded here because EndGame reports it.
		if(_myWinCondition == EWinCondition.FAILURE)
		{
			SingletonManagerBase<PostPVPManager>.instance.SetPostPVPResult(miniGameID, 
				_storedPlayerInfo[_opponent.playerInfoIndex].userName, 
				PostPVPManager.PostPVPResult.PVPResult.lost);
		}
		else if(_myWinCondition == EWinCondition.NOT_AVAILABLE)
		{
			SingletonManagerBase<PostPVPManager>.instance.SetPostPVPResult(miniGameID, 
				_storedPlayerInfo[_opponent.playerInfoIndex].userName, 
				PostPVPManager.PostPVPResult.PVPResult.quit);
		}
		
		MessageDispatcher.RemoveListener( "Network.ms", OnMinigameStart );
		MessageDispatcher.RemoveListener( "Network.mm", OnMinigameMessage );
		MessageDispatcher.RemoveListener( "Network.ml", OnMinigameLeave );	
		base.ExitGame();
	}
	
	private void Init()
	{
		StartCoroutine(SetupGame());
	}
	
	private IEnumerator SetupGame()
	{
		// Without a level instance, the loading wait and avatar setup are skipped.
		if( LevelBase.instance != null )
		{
			while( LevelManager.mainSceneLoaded == false || 
				Core.loaded == false || 
				SingletonManagerBase<LevelManager>.instance.levelLoaded == false || 
				LevelBase.instance.loaded == false )
			{
				yield return null;
			}
		
			// Need to get referenced to the avatars that were spawned by the level logic so we can get their info (id, name)
			SetUpAvatars(_storedPlayerInfo);
			
			while( AllAvatarsFinishedLoading() == false )
				yield return null;
		}
		
		// Setup head look ats
		Transform player1Head = player1.position.FindChildByName("Noggin");
		if(player1Head == null) player1Head = player1.position.FindChildByName("Head");
		if(player1Head) {
			player1.lookAtHeadTracking = player1Head.gameObject.AddComponent<MiniGameLookAt>();
			if(player1.lookAtHeadTracking)
			{
				player1.lookAtHeadTracking.lookAtTarget = player1.headTracker.transform;
				player1.lookAtHeadTracking.flipOnY = false;
				player1.lookAtHeadTracking.lateUpdate = true;
			}
		}
		Transform player2Head = player2.position.FindChildByName("Noggin");
		if(player2Head == null) player2Head = player2.position.FindChildByName("Head");
		if(player2Head) {
			player2.lookAtHeadTracking = player2Head.gameObject.AddComponent<MiniGameLookAt>();
			if(player2.lookAtHeadTracking)
			{
				player2.lookAtHeadTracking.lookAtTarget = player2.headTracker.transform;
				player2.lookAtHeadTracking.flipOnY = false;
				player2.lookAtHeadTracking.lateUpdate = true;
			}
		}

		// Generate cones
		GenerateRandomCones(_storedRandomSeed);
		// Starts the countdown that closes the how-to-play screen automatically.
		_autoCloseHowToPlayTimer = autoStartTime;
		
		if(uiManager)
		{
			// Pause game
			// Show HOW TO PLAY
			uiManager.SetupExclamationLists();
			uiManager.ShowHowToPlay();
		}

		yield return null;
	}
	
	private void GenerateRandomCones(int inSeed)
	{
		// The five cones have 1, 2, 4, 5 and 7 entries.
		_cones = new List<ScoopedSelectionType>[5];
	
		// Swaps in the shared seed and restores the global seed afterwards, so both clients draw
		// the same sequence without changing other random use.
		int cachedSeed = Random.seed;
		Random.seed = inSeed;

		// Integer Random.Range excludes its maximum, so ordinary entries are 0–5 and the final
		// entries of the larger cones are 6–8.
		int firstMod = 6;
		int lastMod = 8;
		
		_cones[0] = new List<ScoopedSelectionType>();
		_cones[0].Add((ScoopedSelectionType)Random.Range(0, firstMod));
			
		_cones[1] = new List<ScoopedSelectionType>();
		_cones[1].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		_cones[1].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		
		_cones[2] = new List<ScoopedSelectionType>();
		_cones[2].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		_cones[2].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		_cones[2].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		_cones[2].Add((ScoopedSelectionType)Random.Range(firstMod, lastMod+1));
		
		_cones[3] = new List<ScoopedSelectionType>();
		_cones[3].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		_cones[3].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		_cones[3].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		_cones[3].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		_cones[3].Add((ScoopedSelectionType)Random.Range(firstMod, lastMod+1));
		// Copies entry i+1 over entry i, with i from 0 to 2, to force a repeated pair. For
		// example, i=1 turns [3,0,4,2,7] into [3,4,4,2,7].
		int buildUpIndex = Random.Range(0,3);
		_cones[3][buildUpIndex] = _cones[3][buildUpIndex+1];
		
		_cones[4] = new List<ScoopedSelectionType>();
		_cones[4].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		_cones[4].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		_cones[4].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		_cones[4].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		_cones[4].Add((ScoopedSelectionType)Random.Range(0, firstMod));
		_cones[4].Add((ScoopedSelectionType)Random.Range(firstMod, lastMod+1));
		// Same pairing for the last cone, among its first five entries.
		buildUpIndex = Random.Range(0,4);
		_cones[4][buildUpIndex] = _cones[4][buildUpIndex+1];
		// Inserts one more 6 or 7 at position 1–4, which makes the last cone seven entries long.
		buildUpIndex = Random.Range(0,4)+1;
		_cones[4].Insert(buildUpIndex, (ScoopedSelectionType)Random.Range(firstMod, lastMod));
		
		Random.seed = cachedSeed;
	}
	
	#endregion
	
	private IEnumerator BeginGame()
	{	
		// Runs on the start message and resets both players' progress.
		_myWinCondition = EWinCondition.NOT_AVAILABLE;
		player1.currentCone = 0;
		player1.currentConeSelection = 0;
		player1.completeCones = 0;
		player2.currentCone = 0;
		player2.currentConeSelection = 0;
		player2.completeCones = 0;
		
		if(uiManager)
		{
			uiManager.HideWaitingForPlayer();
			uiManager.ShowReadyText();
		}
	
		yield return new WaitForSeconds(1.5f);
		// Clicks are accepted only from here on.
		_gameStarted = true;
		StartCoroutine(ShowConeKey(_me.currentCone));
	}
	
	private IEnumerator EndGame()
	{
		if(uiManager) uiManager.HideCloseButton();
		if(winningLights) winningLights.enabled = true;
		// The outcome is fixed before the waits, so later messages don't change what is shown.
		bool winner = _myWinCondition == MiniGameBase.EWinCondition.SUCCESS;
		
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
		
		// Reward gems
		string gemDefID = winner ? "27301" : "27300";
		MiniGameBalanceDef gemDef = MiniGameBalanceChartData.GetDefWithDefID(gemDefID);
		int gemsWon = 0;
		if(gemDef != null)
		{
			gemsWon = gemDef.Int;
		}

		GiveGems(gemsWon);
		// With a UI, exiting waits for the results screen, whose close path is OnResultsClosed.
		if(uiManager)
		{
			uiManager.ShowResults(gemsWon);
		}
		else
		{
			ExitGame();
		}

		PostPVPManager.PostPVPResult.PVPResult matchResult;
		// Reported as won, wonByQuit if the opponent left, or lost.
		if(winner)
		{
			if(opponentLeft == true)
				matchResult = PostPVPManager.PostPVPResult.PVPResult.wonByQuit;	
			else
				matchResult = PostPVPManager.PostPVPResult.PVPResult.won;		
		}
		else
		{
			matchResult = PostPVPManager.PostPVPResult.PVPResult.lost;
		}
		SingletonManagerBase<PostPVPManager>.instance.SetPostPVPResult(miniGameID, 
			_storedPlayerInfo[_opponent.playerInfoIndex].userName, 
			matchResult);
	}

	private IEnumerator ShowConeKey(int inCone)
	{
		// One wait object is reused for every step of the reveal.
		WaitForSeconds waitTime = new WaitForSeconds(0.15f);
		// Redraws the guide cone that shows the local player's current target, one entry every
		// 0.15 s.
		keyCone.Clear(false);
		
		for( int i = 0; i < _cones[inCone].Count; i++)
		{		
			keyCone.SetNextSelection(_cones[inCone][i]);
			yield return waitTime;
		}
	}
	
	public override void MUpdate()
	{
		base.MUpdate();
		
		if(_autoCloseHowToPlayTimer > 0)
		{
			_autoCloseHowToPlayTimer -= Time.deltaTime;
			// When the timer reaches zero, the how-to-play close button is pressed on the player's
			// behalf.
			if(_autoCloseHowToPlayTimer <= 0 && uiManager != null)
			{
				uiManager.BtnClicked_CloseHowToPlay();
			}
		}
		
		// Input counts only after the start delay and while not paused.
		if(_gameStarted && !IsPaused())
		{
			if(Input.GetMouseButtonDown(0))
			{
				Ray mouseRay = gameCamera.ScreenPointToRay(Input.mousePosition);
				float rayDist = gameCamera.farClipPlane;
				// Only colliders on the MiniGame layer can be picked.
				int layerMask = LayerMask.GetMask("MiniGame");
				RaycastHit hitInfo;
				
				if(Physics.Raycast(mouseRay, out hitInfo, rayDist, layerMask))
				{
					ScoopedSelection selection = hitInfo.collider.gameObject.GetComponent<ScoopedSelection>();
					if(selection)
					{
						selection.Selected();
						StartCoroutine(OnSelected(_me, selection.selectionType));
						ScoopedAudio.PlayItemSelected();
					}
				}
			}
		}
	}
	
	private IEnumerator OnSelected(Player inPlayer, ScoopedSelectionType inSelection)
	{
		// Ignores a tap when the taps already pending would fill the cone. For example, on a
		// two-entry cone at position 1 with one tap pending, 1+1 ≥ 2 and the tap is dropped.
		if(inPlayer.currentConeSelection + inPlayer.stackCount >= _cones[inPlayer.currentCone].Count)
		{
			yield break;
		}
		
		// The scoop appears at once, but it is judged only after the 0.45 s delay.
		if(inPlayer.cone) inPlayer.cone.SetNextSelection(inSelection);
		
		GameObject selectionObject = inPlayer.cone.GetLastSelectionObject();
		if(selectionObject)
		{
			inPlayer.headTracker.target = selectionObject.transform;
		}
		
		inPlayer.stackCount++;
		yield return new WaitForSeconds(0.45f);
		yield return new WaitForEndOfFrame();
		
		inPlayer.stackCount--;
		// The tap was queued behind a wrong tap, so it stops without judging.
		if(inPlayer.failedStackCount > 0)
		{
			inPlayer.failedStackCount--;
			yield break;
		}

		bool correctSelection = false;
		bool coneCompleted = false;
		
		List<ScoopedSelectionType> currentCone = _cones[inPlayer.currentCone];
		if(inSelection == currentCone[inPlayer.currentConeSelection])
		{
			correctSelection = true;
			inPlayer.currentConeSelection++;
			
			if(inPlayer.currentConeSelection >= currentCone.Count)
			{
				inPlayer.currentCone++;
				inPlayer.currentConeSelection = 0;
				coneCompleted = true;
			}
		}
		
		if(inPlayer == _me)
		{
			// A correct tap is always sent. A wrong tap is sent only when it came mid-cone, so the
			// opponent's copy resets too. A wrong first tap is not sent.
			if(correctSelection || inPlayer.currentConeSelection != 0)
			{
				MinigameXtHandler.SendMessage(miniGameID, "sc_click", ((int)inSelection).ToString());
			}
		}
		
		if( !correctSelection )
		{
			ScoopedAudio.PlayConeMismatched();
			inPlayer.cone.Clear(true);
			inPlayer.currentConeSelection = 0;
			inPlayer.headTracker.target = inPlayer.headTrackingBase;
			// Flags every tap still pending to drop out. For example, on a two-entry cone with a
			// wrong tap followed by a quick second one, the first resolves with stackCount 1 and
			// sets failedStackCount to 1. The second then decrements it and stops.
			inPlayer.failedStackCount = inPlayer.stackCount;
			if(uiManager) uiManager.ShowNegativeExclamation(inPlayer.playerIndex);
		}
		
		if( coneCompleted )
		{
			OnConeCompleted(inPlayer);
		}
		
		if(uiManager)
		{
			int leadPlayerIndex = -1;
			if(_me.currentCone != _opponent.currentCone)
			{
				// Lead is judged by cone index: 0 means me, 1 the opponent, and -1 a tie.
				leadPlayerIndex = _me.currentCone > _opponent.currentCone ? 0 : 1;
			}
			
			uiManager.SetPlayerWinning(leadPlayerIndex);
		}
	}
	
	private void OnConeCompleted(Player inPlayer)
	{		
		ScoopedAudio.PlayConeMatched();
		inPlayer.cone.Clear(false, true);
		inPlayer.headTracker.target = inPlayer.headTrackingBase;
		
		// completeCones still equals the finished cone's index, so cone n is shown in display slot
		// n.
		inPlayer.finishedCones[inPlayer.completeCones].ShowDisplayCone(_cones[inPlayer.completeCones].ToArray());
		inPlayer.completeCones++;

		if(uiManager)
		{
			uiManager.ShowConeComlete(inPlayer.playerIndex, inPlayer.completeCones);
			uiManager.ShowPositiveExclamation(inPlayer.playerIndex);
		}
		
		if(inPlayer.completeCones >= coneCount)
		{
			PlayerFinished(inPlayer);
		}
		else
		{
			// The guide cone follows only the local player.
			if(inPlayer == _me)
			{
				StartCoroutine(ShowConeKey(inPlayer.currentCone));
			}
		}
	}
	
	private void PlayerFinished(Player inPlayer)
	{	
		if(_me == inPlayer)
		{
			// FAILURE here means the opponent's done message arrived first. Otherwise this client
			// claims the win, and EndGame starts only from my own finish.
			if(_myWinCondition == MiniGameBase.EWinCondition.FAILURE)
			{
				// You lost
				SetAvatarAnimation(inPlayer.playerInfoIndex, "PVP_Fail");
			}
			else
			{
				MinigameXtHandler.SendMessage(miniGameID, "sc_done");
				SetAvatarAnimation(inPlayer.playerInfoIndex, "PVP_Celebrate");
				inPlayer.winnerFX.SetActive(true);
				_myWinCondition = MiniGameBase.EWinCondition.SUCCESS;
			}
			StartCoroutine(EndGame());
		}
		else
		{
			// The opponent finishing is only animated here, and does not set a result.
			if(_myWinCondition != EWinCondition.SUCCESS)
			{
				SetAvatarAnimation(inPlayer.playerInfoIndex, "PVP_Celebrate");
				inPlayer.winnerFX.SetActive(true);
			}
			else
			{
				// I won, so give them the loss animation!
				SetAvatarAnimation(inPlayer.playerInfoIndex, "PVP_Fail");
			}
		}
		
		inPlayer.lookAtHeadTracking.enabled = false;
	}
	
	// Callbacks

	public void OnHowToPlayClosed()
	{
		// Post ready message and then show that we are waiting for the other
		MinigameXtHandler.SendMessage(miniGameID, "ready");
		// -1 stops the auto-close countdown.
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
	
	// Game Pause Stuff
	
	public override void OnGamePaused(){}
	public override void OnGameUnPaused(){}
}
