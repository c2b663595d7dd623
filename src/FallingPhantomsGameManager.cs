/*
 * Runs one round of a dodging minigame. It waits for the level and core systems to load, then
 * builds the local avatar and maxPlayers - 1 AI opponents at shuffled spawn slots. A coroutine
 * then drops phantoms at a rate that speeds up until the clock runs out or every player is hit.
 * GameFlow drives CreatePlayers, CreatePlayersDone, PlayGame and EndPlayGame in that order.
 * PlayerHit callbacks move players from _playerList into _hitList, and the order of _hitList later
 * produces the results table. Replay stops every coroutine, removes opponents and calls Init
 * again, which restarts GameFlow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FallingPhantomsGameManager : MiniGameBase
{
	/// <summary>
	/// Opponent i gets render queue OpponentsBase + i * OpponentsOffset, so seven opponents use
	/// 3600 to 3660, all below the local avatar's 3700.
	/// </summary>
	public const int 	FallingPhantomsQueue_OpponentsBase = 3600;
	public const int 	FallingPhantomsQueue_OpponentsOffset = 10;
	public const int 	FallingPhantomsQueue_PhantomsBase = 3500;
	public const int 	FallingPhantomsQueue_PhantomsOffset = 3;
	public const int 	FallingPhantomsQueue_Avatar = 3700;

	/// <summary>
	/// A class rather than a struct, so the shuffle swaps references and CreatePlayers' z edits
	/// change the stored entry; Init rebuilds the array before each round.
	/// </summary>
	class SpawnLocation
	{
		public Vector3 pos;
		public Quaternion rot;
	}

	public Camera gameCamera;
	public bool spawnPlayersWithAccessories;

	public FallingPhantomsUIManager uiManager;
	public FallingPhantomsInputHandler input;
	public FallingPhantomsClock clock;
	public Material depthClearMaterial;
	public GameObject playerIndicator;

	[Header("Environment FX")]
	public FallingPhantomsEnvironmentFX environmentFX;
	
	[Header("Gems")]
	public int[] gemRewards;
	public FallingPhantomsBonusGems bonusGemManager;

	public float totalGameTime = 60f;
	public int maxPlayers = 8;
	public float playerRadius = 0.5f;

	public float environmentFXStartTime = 10f;
	public float environmentFXDuration = 40f;
	public float bonusGemStartTime = 25f;

	[Header("Phantom Spawning Values")]
	public float spawnRate = 2f;
	public float spawnChangeRate = 0.05f;
	public float maxSpawnRate = 0.5f;
	
	[Range(0, 1)]
	public float scaleWeightStart;
	[Range(0, 1)]
	public float scaleWeightEnd = 0.9f;
	[Space(8)]
	public float minPhantomScale = 1f;
	public float maxPhantomScale = 5f;
	public float largePhantomScaleThreshold = 2.5f;

	[Space(8)]
	public float minFallTime = 2f;
	public float maxFallTime = 3.5f;

	[Space(8)]
	public float spawnHeight = 10f;
	public float spawnWidth = 10f;

	/// <summary>
	/// Delay before the next phantom spawn, recomputed after every spawn in PlayGame.
	/// </summary>
	float _spawnInterval;

	GameObject _player;
	FallingPhantomsMover _mover;
	/// <summary>
	/// Holds the maxPlayers - 1 AI avatars; the local avatar lives only in _player.
	/// </summary>
	GameObject[] _opponents;
	/// <summary>
	/// Players still standing; RemovePlayer takes hit players out of it.
	/// </summary>
	List<GameObject> _playerList;
	/// <summary>
	/// Knocked-out players in hit order; RoundFinished later appends the survivors.
	/// </summary>
	List<GameObject> _hitList;
	/// <summary>
	/// Counts a hit only after RemovePlayer's 2.25 second delay, so rank and round end lag the
	/// collision.
	/// </summary>
	int _playerHitCount;

	bool _roundFinished;
	bool _replay;

	int _bonusGems;
	int _winStreak;
	bool _playerSurvived;
	int _playerRank;
	/// <summary>
	/// Guards HandlePlayerStats so stats and gems are granted once per round, whether the player's
	/// hit or the end of PlayGame triggers it first.
	/// </summary>
	bool _playerStatsHandled;

	/// <summary>
	/// AvatarCreateDone and RandomAccessoriesForAI each raise one of these counters, and
	/// _avatarsFinishedBuilding becomes true only when both reach maxPlayers.
	/// </summary>
	int _createAvatarCount;
	int _createAvatarAccessoriesCount;
	bool _avatarsFinishedBuilding;

	SpawnLocation[] _spawnLocations;

	public GameObject Player { get { return _player; } }

	public override void MStart()
	{
		base.MStart();

		AudioManager.instance.ListenerTarget = gameCamera.transform;

		// The play count is raised in HandlePlayerStats instead, once per finished round.
		AutoUpdatePlayCount = false;

		Init();
	}

	public override void MOnDisable()
	{
		RemoveOpponents();
	}

	void Init()
	{
		_spawnInterval = spawnRate;

		_mover = null;
		_opponents = new GameObject[maxPlayers - 1];
		
		_createAvatarCount = 0;
		_createAvatarAccessoriesCount = 0;
		_avatarsFinishedBuilding = false;

		if (_playerList == null)
			_playerList = new List<GameObject>();
		else
			_playerList.Clear();

		if (_hitList == null)
			_hitList = new List<GameObject>();
		else
			_hitList.Clear();

		_playerHitCount = 0;

		input.enabled = false;

		environmentFX.StopEnvironmentFX();
		environmentFX.ResetEnvironmentToStart();
		environmentFX.DeactivateVolcano();
		
		CalculateSpawnLocations();

		// Started last, so every field above is reset before the flow reads it.
		StartCoroutine(GameFlow());
	}

	IEnumerator GameFlow()
	{
		// Wait for the core systems and the level to be loaded
		while (!LevelManager.mainSceneLoaded || !CoreBase<Core>.loaded || !LevelManager.instance.levelLoaded)
			yield return null;

		// Wait for UI_HUD to be initialized
		while (UI_HUD.instance == null)
			yield return null;

		InitGemRewards();
		_winStreak = MiniGameUserData.FallingPhantoms.GetWinStreak();

		yield return new WaitForEndOfFrame();

		CreatePlayers();

		// CreatePlayers only starts the avatar builds; this waits until all of them are done.
		yield return StartCoroutine(CreatePlayersDone());

		// Replay sets _replay before calling Init, so a restarted round pauses an extra second
		// before the intro.
		if (_replay)
			yield return new WaitForSeconds(1f);

		_replay = false;

		yield return new WaitForSeconds(0.25f);
		
		AudioManager.instance.PlaySound("1902");

		Vector3 shakeTrans = new Vector3(0.1f, 0.1f, 0.04f);
		ObjectShaker.Shake(gameCamera.gameObject, 1.5f, 0.25f, shakeTrans, AnimationCurve.EaseInOut(0, 1, 1, 0));
		
		environmentFX.ActivateVolcano();

		yield return new WaitForSeconds(0.5f);

		if (uiManager)
		{
			uiManager.ShowCloseButton();
			uiManager.ShowInstructions();
			uiManager.ShowClockUI();

			clock.ShowClock();

			yield return StartCoroutine(uiManager.StartCountdown());

			uiManager.HideInstructions();
		}

		AudioManager.instance.PlayMusic("1529");

		yield return StartCoroutine(PlayGame());

		EndPlayGame();

		yield return new WaitForSeconds(0.5f);

		// If the round has finished, show the round finished dialog
		if (_roundFinished)
			RoundFinished();
	}

	/// <summary>
	/// Builds the results table from _hitList, which after RoundFinished holds the knocked-out
	/// players in hit order followed by the survivors.
	/// </summary>
	public void OnFactsDone()
	{
		uiManager.ShowNewGameButton();

		string[] players = new string[_hitList.Count];
		
		int playerPlacement = -1;
		
		// Reading _hitList from the end lists survivors first, then knocked-out players from the
		// latest hit to the earliest; playerPlacement stays -1 if the local avatar is not in the
		// list.
		for (int i = 0; i < _hitList.Count; i++)
		{
			int pos = _hitList.Count - i - 1;

			AvatarBase av = _hitList[pos].GetComponent<AvatarBase>();
			if (av != null && av.info != null)
				players[i] = av.info.avName;

			if (_hitList[pos] == _player)
				playerPlacement = i;
		}

		// gemRewards must have at least maxPlayers entries. For example, with 8 players and 3
		// hits, indices 0 to 4 get rank 1 and gemRewards[0], and indices 5, 6 and 7 get ranks 6, 7
		// and 8.
		int[] rankings = new int[maxPlayers];

		int[] playerGems = (int[])gemRewards.Clone();

		for (int i = 0; i < maxPlayers; i++)
		{
			if (i < maxPlayers - _playerHitCount)
			{
				rankings[i] = 1;
				playerGems[i] = gemRewards[0];
			}
			else
			{
				rankings[i] = i + 1;
			}
		}

		uiManager.ShowRoundResults(rankings, players, playerGems, playerPlacement, _bonusGems);
	}

	void RoundFinished()
	{
		// Appending in reverse makes OnFactsDone, which reads backwards, show the survivors in
		// _playerList order, with the local avatar first if it survived.
		for (int i = _playerList.Count - 1; i >= 0; i--)
			_hitList.Add(_playerList[i]);

		uiManager.HideCloseButton();

		// Show the round result popup
		MiniGamePopupUIManager.PopupResultSingleLevelFunFact();

		AudioManager.instance.PlaySound("20480");
	}

	/// <summary>
	/// Resets the round stats, starts the AI, then spawns phantoms until totalGameTime. _gameTime
	/// is read here but not advanced.
	/// </summary>
	IEnumerator PlayGame()
	{
		_gameTime = 0f;
		_bonusGems = 0;
		_spawnInterval = spawnRate;

		_roundFinished = false;
		
		_playerSurvived = true;
		_playerRank = 1;
		_playerStatsHandled = false;

		clock.StartClock();

		input.enabled = true;

		for (int i = 0; i < _opponents.Length; i++)
		{
			FallingPhantomsAI ai = _opponents[i].GetComponent<FallingPhantomsAI>();

			if (ai)
				ai.StartAI();
		}

		float nextSpawnTime = 0f;

		while (_gameTime < totalGameTime && !_replay && !_roundFinished)
		{
			// Spawn phantoms
			if (_gameTime >= nextSpawnTime)
			{
				SpawnPhantom();

				// The interval shrinks linearly with time and is floored at maxSpawnRate. With the
				// defaults, at 20 seconds it is 2 - 1 = 1 second, and from 30 seconds on it stays
				// at 0.5.
				_spawnInterval = spawnRate - (_gameTime * spawnChangeRate);
				_spawnInterval = Mathf.Max(_spawnInterval, maxSpawnRate);

				// Adding to the schedule instead of to _gameTime keeps spawns on a fixed timeline
				// even when frames are long.
				nextSpawnTime += _spawnInterval;
			}

			// Start the bonus gems spawning
			if (_gameTime >= bonusGemStartTime && _gameTime - Time.deltaTime < bonusGemStartTime)
				bonusGemManager.StartBonusGemSpawn();

			// Start the environment FX
			if (_gameTime >= environmentFXStartTime && _gameTime - Time.deltaTime < environmentFXStartTime)
				environmentFX.StartEnvironmentFX(environmentFXDuration);

			// The bonus gem and environment checks above fire only on the frame where _gameTime
			// crosses their start time, taking this frame's deltaTime as the step back.
			yield return null;

			if (_replay)
				break;
		}

		// After the clock stops, phantoms still falling can hit players, so the round waits until
		// no pooled phantom is active.
		List<FallingPhantom> phantoms = FallingPhantomsPool.instance.PhantomList;

		bool waitForPhantoms = true;

		while (waitForPhantoms && !_replay && !_roundFinished)
		{
			yield return null;

			// If the player has chosen to replay, skip this step
			if (_replay)
				break;

			// Assumes all are done and sets it back to true on the first active phantom found.
			waitForPhantoms = false;

			for (int i = 0; i < phantoms.Count; i++)
			{
				if (phantoms[i].gameObject.activeSelf)
				{
					waitForPhantoms = true;
					break;
				}
			}
		}

		// Handle the player's stats if they have not been handled yet
		HandlePlayerStats();

		// If the player chose to replay, skip the rest of this step
		if (_replay)
			yield break;

		// Mark the round as finished
		_roundFinished = true;

		// Clean up the phantoms
		FallingPhantomsPool.instance.ResetPhantoms();

		// Turn off the input
		input.enabled = false;
	}

	void EndPlayGame()
	{
		uiManager.HidePersonalResults();

		clock.ResetClock();
		uiManager.HideNewGameButton();
		uiManager.HideClockUI();

		bonusGemManager.StopBonusGemSpawn();

		AudioManager.instance.KillAllActiveMusicObjects();
		AudioManager.instance.KillAllActiveAudioObjects();
	}

	/// <summary>
	/// Rank 1 counts as a win and extends the streak; any other rank resets it. Survivors keep
	/// _playerRank 1 and so get gemRewards[0] plus the bonus gems.
	/// </summary>
	void HandlePlayerStats()
	{
		if (_playerStatsHandled)
			return;

		if (_playerSurvived)
			MiniGameUserData.FallingPhantoms.IncrementSurviveCount();

		if (_playerRank > 1)
		{
			_winStreak = 0;
		}
		else
		{
			MiniGameUserData.FallingPhantoms.IncrementWinCount();

			_winStreak++;
		}

		MiniGameUserData.FallingPhantoms.SetWinStreak(_winStreak);

		GiveGems(gemRewards[_playerRank - 1] + _bonusGems);

		IncrementPlayCount();

		_playerStatsHandled = true;
	}

	void SpawnPhantom()
	{
		float spawnX = Random.Range(-spawnWidth, spawnWidth);

		Vector3 start = new Vector3(spawnX, spawnHeight, -0.5f);

		// The target is drawn from a range 0.5 wider on each side, then clamped, so the edges get
		// slightly more targets.
		float xTarget = Random.Range(-spawnWidth - 0.5f, spawnWidth + 0.5f);
		xTarget = Mathf.Clamp(xTarget, -spawnWidth, spawnWidth);
		// Keeps the horizontal drift no larger than the drop height, so paths lean at most 45
		// degrees from vertical.
		xTarget = Mathf.Clamp(xTarget, spawnX - spawnHeight, spawnX + spawnHeight);

		Vector3 target = new Vector3(xTarget, 0, -0.5f);

		float rand01 = Random.value;

		// The scale weight moves from scaleWeightStart to scaleWeightEnd over the round. Halfway,
		// with 0 and 0.9, it is 0.45; with rand01 0.5 that gives t 0.225 and scale 1 + 4 * 0.225 =
		// 1.9.
		float t = Mathf.Lerp(scaleWeightStart, scaleWeightEnd, _gameTime / totalGameTime); 
		t = Mathf.Clamp01(t) * rand01;

		float scale = Mathf.Lerp(minPhantomScale, maxPhantomScale, t);

		float fastestSpeed = spawnHeight / minFallTime;
		float slowestSpeed = spawnHeight / maxFallTime;

		// The same rand01 sets the speed, so larger phantoms fall slower. With the defaults the
		// speed ranges from 10 / 2 = 5 down to 10 / 3.5 ≈ 2.86 along the path.
		float speed = Mathf.Lerp(fastestSpeed, slowestSpeed, rand01);

		Vector3 velocity = (target - start).normalized * speed;

		FallingPhantom.SpawnPhantom(start, velocity, scale);

		FallingPhantomsPool.instance.SortPhantoms();
	}

	/// <summary>
	/// Places maxPlayers evenly spaced slots across the spawn width. With width 10 and 8 players
	/// the gap is 2.5, giving x = -8.75, -6.25, up to 8.75.
	/// </summary>
	void CalculateSpawnLocations()
	{
		_spawnLocations = new SpawnLocation[maxPlayers];

		float spawnCheckSpacing = (spawnWidth * 2) / maxPlayers;
		float spacing = -spawnWidth + (spawnCheckSpacing * 0.5f);

		for (int i = 0; i < _spawnLocations.Length; i++)
		{
			_spawnLocations[i] = new SpawnLocation();

			_spawnLocations[i].pos = new Vector3(spacing, 0f, 0f);

			Vector3 direction = gameCamera.transform.position;
			// Dropping y keeps every slot facing the camera on a level rotation.
			direction.y = 0f;

			_spawnLocations[i].rot = Quaternion.LookRotation(direction - _spawnLocations[i].pos);

			spacing += spawnCheckSpacing;
		}
		
		// Randomize the spawn locations array
		for (int i = 0; i < _spawnLocations.Length; i++)
		{
			int index = Random.Range(0, _spawnLocations.Length);

			SpawnLocation locationCopy = _spawnLocations[i];
			_spawnLocations[i] = _spawnLocations[index];
			_spawnLocations[index] = locationCopy;
		}
	}

	/// <summary>
	/// On a replay it reuses the existing mover and clears any pending move. It raises the collider
	/// centre by its radius so the sphere rests on the ground.
	/// </summary>
	void SetupPlayer()
	{
		if (_player)
		{
			_mover = _player.GetComponent<FallingPhantomsMover>();

			if(_mover)
				_mover.ClearMove();
			else
				_mover = _player.AddComponent<FallingPhantomsMover>();
			
			_mover.doFootStepSFX = true;

			_player.tag = "Player";

			if (playerIndicator)
			{
				playerIndicator.transform.parent = _player.transform;
				playerIndicator.transform.localPosition = Vector3.zero;
			}

			SphereCollider sp = _player.GetComponent<SphereCollider>();
			if (sp == null)
				sp = _player.AddComponent<SphereCollider>();

			if (sp)
			{
				sp.radius = playerRadius;
				sp.center = new Vector3(0, playerRadius, 0);
			}
		}

		// Runs outside the null check, so _player must already exist.
		AvatarBase av = _player.GetComponent<AvatarBase>();

		if (av && av.actor)
			av.actor.StopParticleSystems();
	}

	void CleanupPlayer()
	{
		if (_player)
		{
			Actor player = _player.GetComponent<Actor>();

			if (player)
				player.RemoveDepthClearPass(depthClearMaterial);
		}
	}

	void CreatePlayers()
	{
		int spawnIndex = 0;
		
		_createAvatarCount = 0;
		_createAvatarAccessoriesCount = 0;
		_avatarsFinishedBuilding = false;

		// The local avatar takes the first shuffled slot, pulled 0.5 toward negative z.
		SpawnLocation local = _spawnLocations[spawnIndex++];
		local.pos.z -= 0.5f;

		AvatarInfo info = UserInfo.Me.User.CurrentAvInfo;

		if (_player == null)
			_player = AvatarManager.CreateAvatarNow("22111", info, local.pos, local.rot,
				new System.Action<AvatarInfo>(AvatarCreateDone)).gameObject;
		else
		{
			_player.transform.position = local.pos;
			_player.transform.rotation = local.rot;
			_player.SetActive(true);
			// A reused avatar gets no creation callback, so calling it here keeps
			// _createAvatarCount in step.
			AvatarCreateDone(info);
		}

		// Must run before the loop, because the opponent colliders copy the centre of the collider
		// it sets up.
		SetupPlayer();

		_playerList.Add(_player);

		SphereCollider spCol = _player.GetComponent<SphereCollider>();
		for (int i = 0; i < maxPlayers - 1; i++)
		{
			// Create the opponent players
			SpawnLocation opponent = _spawnLocations[spawnIndex++];
			// Staggers opponent depth from 0.5 down by 0.1 each, so seven opponents sit at z 0.5
			// to -0.1.
			opponent.pos.z = 0.5f - (i * 0.1f);

			AvatarBase avatar = AvatarManager.CreateAvatarNow("22113", null, opponent.pos, opponent.rot,
				new System.Action<AvatarInfo>(AvatarCreateDone));
			
			_opponents[i] = avatar.gameObject;
			// Kept inactive until RandomAccessoriesForAI finishes dressing it.
			_opponents[i].SetActive(false);
			_opponents[i].layer = LayerMask.NameToLayer("Default");
			_opponents[i].tag = "Player";
			_opponents[i].transform.parent = _player.transform.parent;

			Transform shadowPlane = _opponents[i].transform.FindChildByName("ShadowPlane");
			if(shadowPlane)
				shadowPlane.gameObject.layer = LayerMask.NameToLayer("Default");
			
			_opponents[i].AddComponent<FallingPhantomsMover>();
			
			Rigidbody rbody = _opponents[i].AddComponent<Rigidbody>();
			if (rbody)
				rbody.isKinematic = true;

			SphereCollider sp = _opponents[i].GetComponent<SphereCollider>();
			if (sp == null)
				sp = _opponents[i].AddComponent<SphereCollider>();

			if (sp)
			{
				sp.radius = playerRadius;
				sp.center = spCol.center;
			}

			_opponents[i].AddComponent<FallingPhantomsAI>();

			_playerList.Add(_opponents[i]);
		}
		
		StartCoroutine(RandomAccessoriesForAI());
	}

	/// <summary>
	/// Visits every player, the local avatar included, so the accessory counter reaches maxPlayers.
	/// It tells opponents apart by comparing their info reference with the current user's.
	/// </summary>
	IEnumerator RandomAccessoriesForAI()
	{
		for(int i = 0; i < _playerList.Count; i++)
		{
			AvatarBase avatar = _playerList[i].GetComponent<AvatarBase>();

			// Only the opponents get random accessories
			if(avatar != null && avatar.info != UserInfo.Me.User.CurrentAvInfo)
			{
				if(spawnPlayersWithAccessories)
				{
					yield return StartCoroutine(RandomlyAttachAccessory(Actor_Accessory_AttachPoint.Head, avatar));
					yield return StartCoroutine(RandomlyAttachAccessory(Actor_Accessory_AttachPoint.Neck, avatar));
					yield return StartCoroutine(RandomlyAttachAccessory(Actor_Accessory_AttachPoint.Back, avatar));
					yield return StartCoroutine(RandomlyAttachAccessory(Actor_Accessory_AttachPoint.Feet, avatar));
					yield return StartCoroutine(RandomlyAttachAccessory(Actor_Accessory_AttachPoint.Tail, avatar));
					yield return StartCoroutine(RandomlyAttachAccessory(Actor_Accessory_AttachPoint.Face, avatar));

					yield return null;
					avatar.actor.UpdateAttachedAccessoriesForCurrentMesh();
				}
				else
				{
					yield return null;
				}

				_playerList[i].SetActive(true);
			}

			_createAvatarAccessoriesCount++;
		}

		// The completion check is repeated here and in AvatarCreateDone, because either may finish
		// last.
		if(_createAvatarCount >= maxPlayers && _createAvatarAccessoriesCount >= maxPlayers)
			_avatarsFinishedBuilding = true;
	}

	/// <summary>
	/// Each attach point gets a random accessory with a 50% chance, only if the store offers it,
	/// and always with its first colour set.
	/// </summary>
	IEnumerator RandomlyAttachAccessory(Actor_Accessory_AttachPoint inAccessoryType, AvatarBase inAvatar)
	{
		AvatarAccessoryDef accessoryDef = AvatarAccessoryChartData.GetRandomDefWithAttachPoint(inAccessoryType);

		if(Random.value > 0.5f && StoreManager.AvailableInStore(accessoryDef))
		{
			AvatarAccessoryInfo dummyInfo = new AvatarAccessoryInfo();
			dummyInfo.def = accessoryDef;
			
			int rndColorIndex = 0;
			dummyInfo.color1DefID = accessoryDef.colorDefIDs[rndColorIndex][0];
			dummyInfo.color2DefID = accessoryDef.colorDefIDs[rndColorIndex][1];
			dummyInfo.color3DefID = accessoryDef.colorDefIDs[rndColorIndex][2];
			dummyInfo.color4DefID = accessoryDef.colorDefIDs[rndColorIndex][3];
				
			yield return SYBEVAN.instance.StartCoroutine(inAvatar.actor.AttachAccessoryWithInfo(dummyInfo));
		}
	}

	void AttachAccessoryFinished(Actor_AttachedAccessory inAttached)
	{
		inAttached.SetActive(false);
	}

	/// <summary>
	/// Gives a random name to any avatar whose info is not the current user's, then counts it
	/// toward the build total.
	/// </summary>
	void AvatarCreateDone(AvatarInfo inInfo)
	{
		if (inInfo != UserInfo.Me.User.CurrentAvInfo)
		{
			// Randomize the opponent's name
			inInfo.avName = AvatarNameUtils.GenerateRandomName();
		}

		_createAvatarCount++;

		if(_createAvatarCount >= maxPlayers && _createAvatarAccessoriesCount >= maxPlayers)
			_avatarsFinishedBuilding = true;
	}

	/// <summary>
	/// Opponents are set up in index order. Each waits a frame after it finishes building before it
	/// gets its depth pass and render queue, and null slots are skipped.
	/// </summary>
	IEnumerator CreatePlayersDone()
	{
		// Wait for the player avatar to be completely built
		Actor player = _player.GetComponent<Actor>();
		while (!player.finishedBuilding)
			yield return null;

		// Wait for all the other avatars to be built
		while(!_avatarsFinishedBuilding)
			yield return null;
		
		player.StartParticleSystems();

		player.AddDepthClearPass(depthClearMaterial);
		player.SetRenderQueue(FallingPhantomsQueue_Avatar);

		int index = 0;
		while (index < _opponents.Length)
		{
			//Initial null check prevents early exit TestPreReleaseScene crash as we're nulling entries out of the array at runtime
			if(_opponents[index] == null)
			{
				index++;
				continue;
			}

			Actor opponent = _opponents[index].GetComponent<Actor>();
			if (opponent && opponent.finishedBuilding)
			{
				yield return null;

				opponent.AddDepthClearPass(depthClearMaterial);
				opponent.SetRenderQueue(FallingPhantomsQueue_OpponentsBase + (index * FallingPhantomsQueue_OpponentsOffset));
				index++;
			}
			else
			{
				yield return null;
			}
		}

		// Hides every avatar in the group without an AI component, except the local avatar.
		DisableNonFPAvatars();
	}

	/// <summary>
	/// Nulling each slot lets later loops and repeat calls skip it; MOnDisable, ExitGame and Replay
	/// all call this.
	/// </summary>
	void RemoveOpponents()
	{
		for (int i = 0; i < _opponents.Length; i++)
		{
			if (_opponents[i] != null)
			{
				Destroy(_opponents[i]);
				_opponents[i] = null;
			}
		}
	}

	void DisableNonFPAvatars()
	{
		Actor[] actors = SingletonManagerBase<AvatarManager>.instance.AvatarGroup.GetComponentsInChildren<Actor>();

		for (int i = 0; i < actors.Length; i++)
		{
			if (actors[i].gameObject.GetComponent<FallingPhantomsAI>() == null && actors[i].gameObject != _player)
				actors[i].gameObject.SetActive(false);
		}
	}

	public void MoveLocalPlayer(Vector3 inPosition)
	{
		if (_mover)
			_mover.MoveTo(inPosition);
	}

	public void PlayerHit(GameObject inPlayer)
	{
		StartCoroutine(RemovePlayer(inPlayer));
	}

	/// <summary>
	/// A second hit on a player already in _hitList is ignored. The wait lets the hit animation
	/// play before the player is counted and hidden.
	/// </summary>
	IEnumerator RemovePlayer(GameObject inPlayer)
	{
		// The player has already been knocked out, wait for them to be removed
		if (_hitList.Contains(inPlayer))
			yield break;

		_hitList.Add(inPlayer);
		_playerList.Remove(inPlayer);

		AudioManager.instance.PlaySound("1897");

		if (inPlayer == _player)
		{
			input.enabled = false;
		}
		else
		{
			FallingPhantomsAI ai = inPlayer.GetComponent<FallingPhantomsAI>();
			if (ai)
				ai.StopAI();
		}

		FallingPhantomsMover mover = inPlayer.GetComponent<FallingPhantomsMover>();
		if (mover)
			mover.ClearMove();

		Actor playerActor = inPlayer.GetComponent<Actor>();
		if (playerActor)
			playerActor.PlayAnim("Hit", true, false);

		yield return new WaitForSeconds(2.25f);

		// The avatar may have been destroyed during the wait, for example by RemoveOpponents.
		if (inPlayer == null)
			yield break;

		_playerHitCount++;

		// With 8 players, a local avatar hit first gets rank 7 and is shown as 8th. The last
		// player hit gets rank 0, shown as 1st, and then no personal results appear.
		int rank = maxPlayers - _playerHitCount;

		if (inPlayer == _player)
		{
			int gemsWon = gemRewards[rank] + _bonusGems;

			if (rank > 0)
			{
				uiManager.ShowPersonalResults(rank + 1, gemsWon);
				uiManager.ShowNewGameButton();
			}

			_playerSurvived = false;
			_playerRank = rank + 1;

			input.enabled = false;

			HandlePlayerStats();
		}

		inPlayer.SetActive(false);

		if (_playerHitCount >= maxPlayers)
			_roundFinished = true;
	}

	public override void ExitGame()
	{
		CleanupPlayer();
		RemoveOpponents();

		base.ExitGame();
	}

	/// <summary>
	/// Stopping coroutines first keeps GameFlow and any pending RemovePlayer from running on
	/// torn-down state.
	/// </summary>
	public override void Replay()
	{
		StopAllCoroutines();

		EndPlayGame();
		FallingPhantomsPool.instance.ResetPhantoms();

		input.enabled = false;

		CleanupPlayer();
		RemoveOpponents();

		clock.ResetClock();
		uiManager.ResetUI();

		base.Replay();

		_replay = true;

		Init();
	}
	
	public void AwardBonusGems(int inBonusGems, Vector3 inPickupPos)
	{
		// These gems count toward the reward only if HandlePlayerStats has not run yet this round.
		_bonusGems += inBonusGems;
		
		uiManager.ShowBonusGemFlashup(inBonusGems, inPickupPos);
	}

	/// <summary>
	/// Replaces each rank's reward with the chart entry named by its 1-based rank; missing entries,
	/// or no chart at all, keep the inspector values.
	/// </summary>
	void InitGemRewards()
	{
		if(ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.instance == null)
			return;

		for (int i = 0; i < gemRewards.Length; i++)
		{
			MiniGameBalanceDef gemRewardDef = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefName("FallingPhantoms_Rank" + (i + 1).ToString());

			if (gemRewardDef != null)
				gemRewards[i] = gemRewardDef.Int;
		}

		MiniGameBalanceDef bonusGemsDef = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("17994");
		
		if(bonusGemsDef != null)
			bonusGemManager.bonusGemAmount = bonusGemsDef.Int;
	}
}
