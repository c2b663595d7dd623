/*
 * Runs a match-three minigame session. On start it waits for the main scene and core systems,
 * builds the player's avatar under a spawn point, then shows the difficulty screen. Choosing a
 * level resets health and the power meter, sets up the board, waves and attacks from the level
 * manager's data, and shows the HUD. Gameplay components report back through public callbacks for
 * hearts, power, damage, gems and defeated phantoms, and player death or victory runs a timed end
 * sequence before the base class gets the result. In Night of the Phantoms mode, success is sent
 * as a network message, and a later reply opens gift popups whose closing exits the game.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Minigames.Match3;
using FENSANOR.NGUI;


public class Match3GameManager : MiniGameBase
{
	/// <summary>
	/// Zero-based index of the level being played; RestartLevel replays it.
	/// </summary>
	public  int								currentLevel;
	
	public GameBoard						gameBoard;
	public Camera							gameCamera;
	/// <summary>
	/// Field of view used when the screen aspect is 16:9 or wider; narrower screens blend back
	/// toward the camera's authored FOV in MAwake.
	/// </summary>
	public float							gameCamFOV_16x9 = 27.0f;
	/// <summary>
	/// If the FOV set in MAwake is below this value, the HUD level header stays hidden.
	/// </summary>
	public float							minFovForHudLevelText = 32.0f;
	public Match3UIManager					uiManager;
	public WaveManager						waveManager;
	public AttackManager					attackManager;
	public Chainer							chainer;
	public Match3LevelManager				levelManager;

	[Header("Chain Line Params")]
	public Material							chainLineMaterial;
	public Texture							chainLineTex;
	public Color							chainLineTint = Color.white;
	public float							chainLineWidth;
	public Vector3 							chainLineOffset;

	[Header("Player Things")]
	public Transform 						avatarSpawnPos;
	public GameObject						playerSuperAttackFXPrefab;
	public Vector3 							playerSuperAttackFXOffset;
	/// <summary>
	/// Reparented onto the avatar's mega-attack nodes in SetupAvatar, paired with the nodes by
	/// index.
	/// </summary>
	public GameObject[]						boomseeds;

	/// <summary>
	/// Starting health and also the cap for healing; the health bar shows health as a fraction of
	/// this value.
	/// </summary>
	public float							playerStartHealth = 200.0f;
	public float							heartTileHP = 100.0f;
	/// <summary>
	/// Power meter threshold; PlayerPoweredUp is true once the meter reaches or passes it.
	/// </summary>
	public int								powerUpAmount = 10;

	/// <summary>
	/// In this mode gems are not tracked, success is reported over the network, and failure uses
	/// the custom retry screen.
	/// </summary>
	[Header("Night of the Phantoms Mode")]
	public bool								nightOfThePhantomsMode = false;

	AvatarBase 								_avatar;
	public AvatarBase						Avatar
	{
		get
		{
			return _avatar;
		}
	}
	Animator								_avatarAnimator;
	public Animator							avatarAnimator
	{
		get
		{
			return _avatarAnimator;
		}
	}
	Transform 								_avatarAttractPoint;
	public Transform 						AvatarAttractPoint
	{
		get
		{
			return _avatarAttractPoint;
		}
	}

	float									_playerHealth;
	public float							PlayerHealth
	{
		get
		{
			return _playerHealth;
		}
	}

	/// <summary>
	/// Can go past powerUpAmount, because OnPlayerPowerUp adds the whole increment before checking.
	/// </summary>
	int										_playerPowerMeter;
	public bool								PlayerPoweredUp
	{
		get
		{
			return _playerPowerMeter >= powerUpAmount;
		}
	}
	BoardTileType							_playerPowerUpType;
	public BoardTileType PowerUpType
	{
		get
		{
			return _playerPowerUpType;
		}
	}

	/// <summary>
	/// Damage buffered by PlayerAccumulateDamage and applied in one step by ShowPlayerAttacked;
	/// CleanupLevel zeroes it.
	/// </summary>
	float									_playerAccumulatedDamage;

	int										earnedGems = 0;
	
	/// <summary>
	/// Points the audio listener at the game camera, registers the network listener that ExitGame
	/// removes, and starts the setup coroutine.
	/// </summary>
	override public void MStart()
	{
		base.MStart();

		SingletonManagerBase<AudioManager>.instance.ListenerTarget = gameCamera.transform;

		// Setup Additional Network Listener
		MessageDispatcher.AddListener("Network.mm", OnMinigameMessage);

		StartCoroutine(SetupGame());
	}

	/// <summary>
	/// The command sits at index 2 of the payload. For "w" the next element is the success flag,
	/// then a count, then that many gift ids looked up in the user's gifts. For example, [.., ..,
	/// "w", "1", "2", "5", "9"] opens popups for gifts 5 and 9. Each gift that is found starts its
	/// own popup watcher, and other commands are ignored.
	/// </summary>
	void OnMinigameMessage(IMessage inMessage)
	{
		DictionaryMessage msg = (DictionaryMessage)inMessage;
		string[] data = (string[])msg["message"];
		int i = 2;
		string strCommand = data[i++];

		switch (strCommand)
		{
			// 게임 성공
			case "w":
			{
				// 0 - 성공/실패, 1 - 기프트 개수
				if (data[i++] == "1")
				{
					int count = int.Parse(data[i++]);
					for (int c = 0; c < count; c++)
					{
						GiftInfo giftInfo;
						UserInfo.Me.gifts.TryGetValue(int.Parse(data[i++]), out giftInfo);

						if(giftInfo != null)
						{
							UI_Popup_Gift.Open(giftInfo);
							Dbg.Log("UI Popup Gift Open");
							StartCoroutine(WaitForGiftPopup());
						}
						else
						{
							// i - 1 is the payload index of the gift id that was just read.
							Dbg.Log("UI Popup Gift Not opened 1 -- Gift Count: " + UserInfo.Me.gifts.Count + ", Index: " + (i - 1));
						}

					}
				}
				else
				{
					Dbg.Log("UI Popup Gift Not opened 2");
				}
			}
			break;
		}
	}

	/// <summary>
	/// Unsubscribes itself so one close triggers one exit, resets the popup theme, then leaves the
	/// game half a second later.
	/// </summary>
	void OnGiftPopupClosed(UIWindow window)
	{
		window.OnCloseEvent.RemoveListener(OnGiftPopupClosed);
		UI_Popup_Gift_ThemeChanger themeChanger = window.GetComponent<UI_Popup_Gift_ThemeChanger>();

		if (themeChanger)
		{
			themeChanger.SetDefaultTheme();
		}
		StartCoroutine(LeaveGameAfterGiftUI());
	}

	IEnumerator LeaveGameAfterGiftUI()
	{
		yield return new WaitForSeconds(.5f);
		ExitGame();
	}

	/// <summary>
	/// Polls the window manager once per frame until the gift popup exists, then themes it and
	/// hooks its close event. The loop ends without yielding once the popup is found.
	/// </summary>
	IEnumerator WaitForGiftPopup()
	{
		UI_Popup_Gift giftPopup = null;
		while (giftPopup == null)
		{
			giftPopup = WindowManager.GetWindow("UI_Popup_Gift") as UI_Popup_Gift;
			if(giftPopup)
			{
				UI_Popup_Gift_ThemeChanger themeChanger = giftPopup.GetComponent<UI_Popup_Gift_ThemeChanger>();

				if(themeChanger)
				{
					themeChanger.SetTheme("Phantom Invasion");
				}
				
				giftPopup.OnCloseEvent.AddListener(OnGiftPopupClosed);
			}
			else
			{
				yield return null;
			}
		}		
	}

	public override void MAwake()
	{
		// Match 3's board is really small (about 5.8 units wide total) and it
		// doesn't scale well horizontally. So we want to zoom in the camera
		// until either the game is as wide as it can be or at the full zoom level
		float originalGameCamFOV = gameCamera.fieldOfView;
		float zoomedInGameCamFOV = gameCamFOV_16x9;
		float aspect = gameCamera.aspect;
		// t is clamped to 0 at 4:3 or narrower and to 1 at 16:9 or wider. At aspect 1.5, t is (1.5
		// - 1.333) / (1.778 - 1.333), about 0.375, so the FOV is 62.5% of the way from
		// gameCamFOV_16x9 back to the original.
		float t = Mathf.InverseLerp(4/3.0f, 16/9.0f, aspect);
		gameCamera.fieldOfView = Mathf.Lerp(zoomedInGameCamFOV, originalGameCamFOV, 1.0f - t);
		
		// We don't want to show the level text if the FOV isn't while because the
		// header goes off-screen
		uiManager.showLevelText = gameCamera.fieldOfView >= minFovForHudLevelText;
	}

	/// <summary>
	/// The listener is removed here, so gift replies are ignored after exit.
	/// </summary>
	override public void ExitGame()
	{
		MessageDispatcher.RemoveListener("Network.mm", OnMinigameMessage);
		base.ExitGame();
	}

	/// <summary>
	/// The custom retry screen's buttons are handled by Match3UIManager, and the standard popup's
	/// buttons by Match3UIActions.
	/// </summary>
	override public void Failure()
	{
		base.Failure();

		if(nightOfThePhantomsMode)
		{
			uiManager.ShowCustomRetryScreen();
		}
		else
		{
			MiniGamePopupUIManager.PopupAlertChoiceRetryMenu(null, null, null);
		}
	}

	/// <summary>
	/// In the special mode gifts arrive later through OnMinigameMessage; otherwise the gems
	/// collected this level are granted and shown in the result popup.
	/// </summary>
	override public void Success()
	{
		base.Success();

		if(nightOfThePhantomsMode)
		{
			MinigameXtHandler.SendMessage(miniGameID, new string[] {"w"});
		}
		else
		{
			GiveGems(earnedGems);

			string mcMessage = LocalizationChartData.GetString("2553");	// -- MC의 활약에 행운이 따랐습니다!
			MiniGamePopupUIManager.PopupResultSimplePVP(earnedGems, null, mcMessage);
		}
	}
	
	/// <summary>
	/// Only when LevelBase.instance exists does it wait for all loading flags and the end of a
	/// frame, and then build the avatar; otherwise no avatar is created. It then sets the player
	/// name and opens level selection.
	/// </summary>
	IEnumerator SetupGame()
	{
		uiManager.HideAllScreens();

		// wait for AvatarLoader to be created
		if(LevelBase.instance != null)
		{
			while (!LevelManager.mainSceneLoaded || !Core.loaded || !LevelManager.instance.levelLoaded || !LevelBase.instance.loaded)
				yield return null;
			yield return new WaitForEndOfFrame();

			yield return StartCoroutine(SetupAvatar());
		}
		

		uiManager.SetPlayerName(UserInfo.Me.User.GetUserName(true));

		GoToLevelSelection();
	}

	/// <summary>
	/// The avatar is created far from the scene and then reparented in the callback with an
	/// identity local transform, so it appears at avatarSpawnPos. The code after the yield reads
	/// _avatar, so it relies on the callback having set it.
	/// </summary>
	IEnumerator SetupAvatar()
	{
		_avatar = null;

		string avatarID = "22117";
		AvatarInfo avInfo = UserInfo.Me.User.CurrentAvInfo;
		Vector3 spawnPos = new Vector3(-999.0f, -999.0f, -999.0f);

		yield return StartCoroutine(AvatarManager.CreateAvatarAndWait(avatarID, avInfo, spawnPos, Quaternion.identity, (AvatarBase avatarBase) =>
		{
			_avatar = avatarBase;

			_avatar.gameObject.transform.parent = avatarSpawnPos;
			_avatar.gameObject.transform.localPosition = Vector3.zero;
			_avatar.gameObject.transform.localRotation = Quaternion.identity;
			_avatar.gameObject.transform.localScale = Vector3.one;
		}));

		// Setup Super Attack FX
		GameObject superAttackFX = null;
		// This bone also anchors the heal and damage flash-ups in OnHeartCollected and
		// ShowPlayerAttacked.
		_avatarAttractPoint = _avatar.gameObject.transform.FindChildByName("Waist_Accessory_Attach", false);
		
		if (_avatarAttractPoint)
		{
			// The super attack FX is only made when the attach bone exists, and it is read for the
			// super attack behaviour further down only when it was made.
			superAttackFX = Instantiate(playerSuperAttackFXPrefab) as GameObject;
			
			if (superAttackFX)
			{
				superAttackFX.transform.parent = _avatar.gameObject.transform;
				superAttackFX.transform.localPosition = playerSuperAttackFXOffset;
				superAttackFX.transform.localRotation = Quaternion.identity;
				superAttackFX.SetActive(false);

				// Points the FX's camera shake at the game camera rather than at any other camera.
				OnActivateCameraShake cameraShaker = superAttackFX.GetComponent<OnActivateCameraShake>();
				if (cameraShaker)
				{
					cameraShaker.cameraObj = gameCamera.gameObject;
				}
			}
		}

		_avatarAnimator = _avatar.gameObject.GetComponentInChildren<Animator>();

		if (_avatarAnimator)
		{
			// Copies the shake settings and pound effects from attackManager onto a new effects
			// component on the animator's object.
			Match3AttackEffects attackEffects = _avatarAnimator.gameObject.AddComponent<Match3AttackEffects>();
			
			attackEffects.effectCamera = gameCamera.gameObject;
			attackEffects.shakeCurve = attackManager.shakeCurve;
			attackEffects.shakeTime = attackManager.shakeTime;
			attackEffects.shakeIntensityScale = attackManager.shakeIntensityScale;
			attackEffects.poundAttackBig = attackManager.poundAttackBigFX;
			attackEffects.poundAttackSmall = attackManager.poundAttackSmallFX;

			Match3AttackSuperSMB superAttackSMB = _avatarAnimator.GetBehaviour<Match3AttackSuperSMB>();
			if (superAttackSMB && superAttackFX)
			{
				superAttackSMB.AddTrailFXToToggle(superAttackFX.GetComponent<ParticleSystem>());
			}

			Match3AttackMegaSMB megaAttackSMB = _avatarAnimator.GetBehaviour<Match3AttackMegaSMB>();
			if (megaAttackSMB)
			{
				List<Transform> megaAttackNodes = _avatarAnimator.gameObject.transform.FindChildrenByName("PropNodes_Prop_Attach");
				int attackNodeIndex;
				int boomseedIndex;

				// Pairs nodes and boomseeds up to the shorter count: with 3 nodes and 5 boomseeds,
				// the first 3 are attached and hidden, and the last 2 are left as they were.
				for (attackNodeIndex = 0, boomseedIndex = 0; attackNodeIndex < megaAttackNodes.Count && boomseedIndex < boomseeds.Length; attackNodeIndex++, boomseedIndex++)
				{
					boomseeds[boomseedIndex].transform.parent = megaAttackNodes[attackNodeIndex];
					boomseeds[boomseedIndex].transform.localPosition = Vector3.zero;
					boomseeds[boomseedIndex].transform.localRotation = Quaternion.identity;
					boomseeds[boomseedIndex].transform.localScale = Vector3.one;
					boomseeds[boomseedIndex].SetActive(false);
					megaAttackSMB.AddObjectToToggle(boomseeds[boomseedIndex]);
				}
			}
		}
	}

	void CleanupAvatar()
	{
	}

	/// <summary>
	/// Runs before level selection and before a restart, so the chain, board, waves, attacks and
	/// buffered damage start empty.
	/// </summary>
	void CleanupLevel()
	{
		chainer.ClearChain();
		gameBoard.CleanUp();
		waveManager.CleanUp();
		attackManager.CleanUp();
		_playerAccumulatedDamage = 0.0f;
	}

	public void GoToLevelSelection()
	{
		CleanupLevel();
		uiManager.HideAllScreens();
		uiManager.ShowDifficultyScreen();
	}

	/// <summary>
	/// Zeroes gems, builds the board and waves from the level data, and restores full health. It
	/// then picks a random power-up tile type and empties the meter before showing the HUD.
	/// </summary>
	public void GoToLevel(int inLevel)
	{
		currentLevel = inLevel;
		earnedGems = 0;

		if(!nightOfThePhantomsMode)
		{
			uiManager.SetCurrentLevelText(inLevel);
			uiManager.SetCurrentGemText(earnedGems);
		}

		LevelInfo levelInfo = levelManager.GetLevel(inLevel);
		BoardLayout boardLayout = levelManager.GetBoardLayout(inLevel);
		gameBoard.Setup(boardLayout, levelInfo.forceHeartAtStart);
		waveManager.Setup(levelInfo);
		attackManager.SetupAttackManager();

		_playerHealth = playerStartHealth;
		uiManager.SetPlayerHealth(1.0f);
		// The integer Random.Range excludes its maximum, so the type is one of the values 0 to 4.
		SetPowerUpMeterType((BoardTileType)UnityEngine.Random.Range(0, 5));
		ClearPowerUpMeter();
		uiManager.ShowHudScreen();
	}

	public void GoToRandomLevel()
	{
		int randomLevel = levelManager.GetRandomLevelIndex();
		GoToLevel(randomLevel);
	}

	public void RestartLevel()
	{
		CleanupLevel();
		PlayGameMusic();
		GoToLevel(currentLevel);
	}

	public void OnHeartCollected()
	{
		// Healing is capped at the start health: 150 + 100 becomes 200.
		_playerHealth = Mathf.Min(_playerHealth + heartTileHP, playerStartHealth);
		Vector3 flashupPos = AvatarAttractPoint.position;
		flashupPos.y += 0.5f;
		uiManager.ShowHealthFlashUp(heartTileHP, flashupPos, false);
		uiManager.SetPlayerHealth(_playerHealth / playerStartHealth);
	}

	public void ClearPowerUpMeter()
	{
		_playerPowerMeter = 0;
		uiManager.SetPlayerPowerUpMeter(_playerPowerMeter, powerUpAmount, false);
	}

	public void SetPowerUpMeterType(BoardTileType inPowerUpType)
	{
		_playerPowerUpType = inPowerUpType;
		uiManager.SetPowerUpTile(inPowerUpType);
	}

	/// <summary>
	/// Ignored once the meter is full. A crossing increment overshoots, so 8 + 5 gives 13 with a
	/// threshold of 10, and it plays the full-meter sound instead of the normal one.
	/// </summary>
	public void OnPlayerPowerUp(int inPower)
	{
		if (_playerPowerMeter < powerUpAmount)
		{
			_playerPowerMeter += inPower;

			if (_playerPowerMeter >= powerUpAmount)
			{
				Match3Audio.PlayPlayerPowerUpFull();
			}
			else
			{
				Match3Audio.PlayPlayerPoweredUp();
			}

			uiManager.SetPlayerPowerUpMeter(_playerPowerMeter, powerUpAmount, true);
		}
	}

	/// <summary>
	/// Only buffers the damage; health changes when ShowPlayerAttacked runs.
	/// </summary>
	public void PlayerAccumulateDamage(float inDamage)
	{
		_playerAccumulatedDamage += inDamage;
	}

	/// <summary>
	/// Applies the buffered damage, shows it as a negative flash-up with sound, and clamps the bar
	/// at 0. At 30 health with 50 buffered, health becomes -20, the bar shows 0 and death follows.
	/// </summary>
	public void ShowPlayerAttacked()
	{
		Vector3 flashupPos = AvatarAttractPoint.position;
		flashupPos.y += 0.5f;
		_playerHealth -= _playerAccumulatedDamage;
		uiManager.ShowHealthFlashUp(_playerAccumulatedDamage * -1.0f, flashupPos, true);
		uiManager.SetPlayerHealth(Mathf.Max(0.0f, _playerHealth / playerStartHealth));
		_playerAccumulatedDamage = 0.0f;

		if (_playerHealth <= 0.0f)
		{
			OnPlayerDeath();
		}
	}

	/// <summary>
	/// Does nothing in the special mode, so gem totals stay at zero there.
	/// </summary>
	public void AddEarnedGems(int inGems, Vector3 inEarnedPos)
	{
		if(nightOfThePhantomsMode)
		{
			return;
		}

		earnedGems += inGems;
		uiManager.SetCurrentGemText(earnedGems);
		uiManager.ShowGemFlashup(inGems, inEarnedPos);
	}
	
	public void OnPlayerDeath()
	{
		_playerHealth = 0.0f;
		StartCoroutine(EndTheGame(EWinCondition.FAILURE));
	}

	public void OnPhantomsDefeated()
	{
		StartCoroutine(EndTheGame(EWinCondition.SUCCESS));
	}

	/// <summary>
	/// Notifies the board immediately, waits 1.5 seconds, stops the music and plays the outcome's
	/// sounds and animation. After a further 3 seconds it passes the result to GameOver.
	/// </summary>
	IEnumerator EndTheGame(EWinCondition inWinCondition)
	{
		gameBoard.OnGameOver();
		yield return new WaitForSeconds(1.5f);

		StopGameMusic();
		
		if (inWinCondition == EWinCondition.SUCCESS)
		{
			// success
			Match3Audio.PlayGameSuccessStinger();
			attackManager.PlayCelebrateAnimation();
		}
		else if (inWinCondition == EWinCondition.FAILURE)
		{
			Match3Audio.PlayPlayerDeath();
			attackManager.PlayDeathAnimation();
			Match3Audio.PlayGameFailStinger();
		}
		
		yield return new WaitForSeconds(3.0f);
		
		GameOver(inWinCondition);
	}

	public void OnBoardAttack(TileModifierType inTileModifier)
	{
		gameBoard.OnBoardAttack(inTileModifier);
	}

	/// <summary>
	/// Both music helpers do nothing when no AudioManager instance exists.
	/// </summary>
	public void PlayGameMusic()
	{
		if (SingletonManagerBase<AudioManager>.instance != null)
		{
			SingletonManagerBase<AudioManager>.instance.PlayMusic("26399", null, null);
		}
	}

	public void StopGameMusic()
	{
		if (SingletonManagerBase<AudioManager>.instance != null)
		{
			SingletonManagerBase<AudioManager>.instance.KillAllActiveMusicObjects(true);
		}
	}
}
