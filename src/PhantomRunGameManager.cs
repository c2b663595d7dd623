/*
 * Runs one phantom-runner session: setup, the run, the death sequence and replay. MStart and
 * Replay both start the SetupGame coroutine, which waits for loading, builds the avatar and shows
 * the start screen; BeginRun is accepted only after that and starts the mover. During a run, other
 * components report through EarnGems, OnCheckpointReached, ChangeMood and the tutorial methods.
 * OnPlayerDeath stops the mover and starts EndRun, which pays out gems, stores the score and shows
 * the results. Distances are measured along x from _playerStartPos, which SetupGame records.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Minigames.PhantomRunner;
using Random=UnityEngine.Random;

public class PhantomRunGameManager : MiniGameBase
{
	public float moodChangeTime = 1f;

	public PhantomRunGameMover gameMover;
	public PhantomRunCamera gameCamera;
	public PhantomRunInput input;
	public PhantomRunPlayer player;
	public PhantomRunUIManager uiManager;
	public GameObjectPoolManager poolManager;
	public HighScoreSignPost highScoreSignPost;
	public PhantomRunFollower phantomFollower;

	[Space(16f)]
	public int startHealth = 3;

	[Space(16f)]
	public MoodChanger moodChanger;

	[Header("Must assign in new scene")]
	public PhantomRunLevelGenerator levelGenerator;

	private GameObject _playerObj;
	private bool _previousMoverState;
	private bool _running;
	private bool _canRun;
	private Vector3 _playerStartPos;
	/// <summary>
	/// Lets SetupGame decide about the tutorial only once per manager, not again on each replay.
	/// </summary>
	private bool _firstSession;
	private RuntimeAudioObject _ambienceLoop;
	private bool _switchToMainMusicOnFirstCheckpoint;
	private bool _doTutorial;
	private bool _tutorialPause;
	/// <summary>
	/// Best distance reached across the replays of this manager, kept apart from the stored high
	/// score.
	/// </summary>
	private int _sessionHighScore;
	private DateTime _startTime;
	/// <summary>
	/// Gems collected this run but not yet paid out; _awardedGems holds the ones already paid in
	/// 250-gem batches.
	/// </summary>
	private int _earnedGems;
	private int _awardedGems;
	/// <summary>
	/// The scene listener that was active before this game took over, re-enabled in MOnDestroy.
	/// </summary>
	private AudioListener _savedAudioListener;
	private float _maxSpeed;


	public bool DoTutorial { get { return _doTutorial; } }
	public bool tutorialPause { get { return _tutorialPause; } }
	public int EarnedGems { get { return _earnedGems + _awardedGems; } }
	public bool FactUIOpen { get; set; }
	public int highScore { get; set; }


	public Transform TouchTransform { get { return input ? input.touchPoint.transform : null; } }

	public override void MAwake()
	{
		base.MAwake();

		// Every listener found is turned off and the first enabled one is remembered, so the
		// listener added to the player below is the only one active.
		AudioListener[] listeners = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];

		foreach(AudioListener listener in listeners)
		{
			if(_savedAudioListener == null && listener.enabled)
			{
				_savedAudioListener = listener;
			}

			listener.enabled = false;
		}

		player.gameObject.AddComponent<AudioListener>();
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();

		if(_savedAudioListener != null)
		{
			_savedAudioListener.enabled = true;
		}
	}

	// Use this for initialization
	public override void MStart()
	{
		base.MStart();

		SingletonManagerBase<AudioManager>.instance.ListenerTarget = player.transform;

		// Set before SetupGame runs, so the first setup evaluates the tutorial condition.
		_firstSession = true;

		FactUIOpen = false;

		StartCoroutine(SetupGame());
	}

	public override void ExitGame()
	{
		SingletonManagerBase<AudioManager>.instance.KillAllActiveAudioObjects();
		SingletonManagerBase<AudioManager>.instance.KillAllActiveMusicObjects();

		CleanupAvatar();

		levelGenerator.SetTarget(null);
		poolManager.RemoveAllPools();

		base.ExitGame();
	}

	public override void Replay()
	{
		base.Replay();

		// Replay moves the player back to _playerStartPos before SetupGame runs, so SetupGame
		// records the same start position again.
		ClearTutorials();

		player.gameObject.transform.position = _playerStartPos;
		player.health = startHealth;
		player.Reset();
		gameMover.Restart();

		gameCamera.UpdatePosition();

		levelGenerator.Reset();

		ResetMood();

		StartCoroutine(SetupGame());
	}

	private IEnumerator SetupGame()
	{
		_running = false;
		// _canRun stays false until the end of this coroutine, so BeginRun ignores taps while
		// loading and avatar creation are still going on.
		_canRun = false;
		_earnedGems = 0;
		_awardedGems = 0;
		_tutorialPause = false;
		input.enabled = false;

		_playerStartPos = player.transform.position;

		if(phantomFollower)
		{
			phantomFollower.SetPreRunPosition();
		}

		if(LevelBase.instance != null)
		{
			// Waits one frame at a time until the main scene, the core and the current level all
			// report loaded; without a LevelBase the avatar step is skipped entirely.
			while(!LevelManager.mainSceneLoaded || !Core.loaded || !SingletonManagerBase<LevelManager>.instance.levelLoaded || !LevelBase.instance.loaded)
			{
				yield return null;
			}
			
			yield return new WaitForEndOfFrame();

			yield return StartCoroutine(SetupAvatar());
		}

		yield return new WaitForSeconds(0.25f);

		PhantomRunAudio.StopAllAudio();
		PhantomRunAudio.PlayIntroMusic();

		gameCamera.gameObject.SetActive(true);

		// The ambience loop is started once and kept running across replays.
		if(_ambienceLoop == null)
		{
			_ambienceLoop = PhantomRunAudio.StartAmbience();
		}

		if(_firstSession)
		{
			_firstSession = false;

			// Check if Player ever got past all the tutorial for this Mini-Game
			var tutorialTilesExist = levelGenerator.tutorialTempates.tiles != null;
			// The tutorial runs only if it was never completed and the tutorial template has at
			// least one tile.
			_doTutorial = !MiniGameUserData.PhantomRunner.IsTutorialCompleted() && (tutorialTilesExist && levelGenerator.tutorialTempates.tiles.Length > 0);
		}

		levelGenerator.SetupCheckpointRewards();

		uiManager.ShowStartScreen();

		_canRun = true;
	}

	private IEnumerator SetupAvatar()
	{
		var playerPos = Vector3.zero;
		var playerDir = Quaternion.LookRotation(Vector3.right);

		// The avatar is created only on the first setup; replays reuse _playerObj. If no object
		// results, the player and camera setup is skipped, but the footstep colour override below
		// still runs.
		if(_playerObj == null)
		{
			var avInfo = UserInfo.Me.User.CurrentAvInfo;
			yield return StartCoroutine(AvatarManager.CreateAvatarAndWait("22110", avInfo, playerPos, playerDir, (avatarBase) =>
													 {
														 _playerObj = avatarBase.gameObject;

														 if(uiManager != null)
														 {
															 uiManager.SetHUDAvatarIcon(avatarBase.avatarIcon);
														 }
													 }));
		}

		if(_playerObj)
		{
			player.SetupAvatar(_playerObj);

			if(gameCamera)
			{
				gameCamera.SetTarget(gameMover.transform);
			}
		}

		player.OverrideFootStepDirtColor();
	}

	private void CleanupAvatar()
	{
		player.CleanUpAvatar();
	}

	public void BeginRun()
	{
		// Ignores repeat taps during a run and any tap before SetupGame finishes.
		if(_running || !_canRun)
		{
			return;
		}

		if(levelGenerator)
		{
			levelGenerator.SetTarget(gameMover.gameObject);
		}

		PhantomRunAudio.PlayTapToPlay();

		if(gameMover)
		{
			// The run starts at the generator's speed for distance 0; checkpoints raise the target
			// later.
			var startSpeed = levelGenerator.GetTargetSpeedForDistance(0.0f);

			gameMover.StartMoving(startSpeed);
		}

		if(player)
		{
			player.health = startHealth;
			player.distancePerHit = CalculateDistancePerHit();

			uiManager.ShowHUD();
			uiManager.HidePhantomFrame();
		}

		if(phantomFollower)
		{
			phantomFollower.SetRunPosition();
		}

		// Takes the better of the stored best and this manager's session best; the sign post
		// appears only when that exceeds 25.
		this.highScore = Mathf.Max(MiniGameUserData.PhantomRunner.GetHighScore(), _sessionHighScore);

		if(this.highScore > 25f)
		{
			highScoreSignPost.gameObject.SetActive(true);
			highScoreSignPost.PlacePost(this.highScore);
		}
		else
		{
			highScoreSignPost.gameObject.SetActive(false);
		}

		input.enabled = true;

		_running = true;

		// _startTime and _maxSpeed are used only by the log line at the end of EndRun.
		_startTime = DateTime.Now;

		_maxSpeed = 0f;

		if(this.DoTutorial)
		{
			PhantomRunAudio.PlayTutorialMusic();
			_switchToMainMusicOnFirstCheckpoint = true;
		}
		else
		{
			PhantomRunAudio.PlayMainTheme();
		}
	}

	public override void MUpdate()
	{
		base.MUpdate();

		// Peak mover speed is recorded only while the run is live and the player has health left.
		if(_running && this.player != null && this.player.health > 0 && _maxSpeed < gameMover.speed)
		{
			_maxSpeed = gameMover.speed;
		}
	}

	public float GetPlayerDistance()
	{
		return GetDistanceFromPositionX(this.player.transform.position.x);
	}

	public float GetPositionXFromDistance(float inDistance)
	{
		return _playerStartPos.x + inDistance;
	}

	public float GetDistanceFromPositionX(float inPositionX)
	{
		// Both values are rounded up before subtracting, giving whole units: with a start x of 0.3
		// and a position x of 10.2, the result is 11 - 1 = 10.
		return Mathf.Ceil(inPositionX) - Mathf.Ceil(_playerStartPos.x);
	}

	public void EarnGems(int inCount)
	{
		_earnedGems += inCount;

		// Collected gems are paid out in batches once 250 or more are pending: with 240 pending
		// and 20 more, all 260 go to _awardedGems and GiveGems, and the pending count returns to
		// 0.
		if(_earnedGems >= 250)
		{
			_awardedGems += _earnedGems;
			GiveGems(_earnedGems);
			_earnedGems = 0;
		}

		PhantomRunAudio.PlayGemCounter();
	}

	public void OnPlayerDeath()
	{
 		ClearTutorials();

		input.enabled = false;

		gameMover.StopMoving();

		StartCoroutine(EndRun());
	}

	private IEnumerator EndRun()
	{
		uiManager.HideCloseButton();

		if(phantomFollower)
		{
			phantomFollower.SetEndRunPosition();
		}

		PhantomRunAudio.StopTensionMusic();
		PhantomRunAudio.PlayEndGameStinger();

		yield return new WaitForSeconds(.5f); // Dramatic pause before cutting to the Game Over Screen

		player.PlayCaughtFX();

		yield return new WaitForSeconds(1.5f); // Let the Player see what killed them

		// The previous best is read before SetHighScore stores this run, so the results popup can
		// compare the two.
		var prevHighScore = Mathf.Max(_sessionHighScore, MiniGameUserData.PhantomRunner.GetHighScore());
        var playerDistance = (int)this.GetPlayerDistance();

		_sessionHighScore = Mathf.Max(playerDistance, _sessionHighScore);

		// Only the gems below the batch threshold are still unpaid here; EarnedGems still counts
		// both parts for the popup.
		GiveGems(_earnedGems);
		MiniGameUserData.PhantomRunner.SetHighScore(playerDistance);

		this.GameOver(EWinCondition.NOT_AVAILABLE);
		SingletonManagerBase<AudioManager>.instance.PlaySound("20480",Vector3.zero);

		MiniGamePopupUIManager.PopupResultSingleLevelFunFact();
		FactUIOpen = true;

		// Waits until FactUIOpen is set back to false from outside this coroutine before showing
		// the results.
		while(FactUIOpen)
		{
			yield return null;
		}

		uiManager.ShowResultsPopup(playerDistance, prevHighScore, this.EarnedGems);

		// The 2 seconds subtracted equal the two waits at the start of EndRun.
		Dbg.Log("Distance: " + playerDistance + " - Gems Earned: " + this.EarnedGems + " - Duration: " + (DateTime.Now.Subtract(_startTime).TotalSeconds - 2) + " - EndSpeed: " + _maxSpeed);
	}

	public void TutorialPause(PhantomRunUIManager.UITutorialType inTutorial)
	{
		_tutorialPause = true;

		player.OnTutorialPause();

		phantomFollower.OnTutorialPause();

		gameMover.PauseMoving();

		PhantomRunAudio.PlayTutorialPopup();

		uiManager.TutorialShow(inTutorial);
	}

	public void TutorialUnPause(PhantomRunUIManager.UITutorialType inTutorial)
	{
		// The success sound plays only if a tutorial pause was actually active.
		if(_tutorialPause)
		{
			PhantomRunAudio.PlayTutorialSuccess();
		}

		_tutorialPause = false;

		player.OnTutorialUnPause();

		phantomFollower.OnTutorialUnPause();

		gameMover.ResumeMoving();

		uiManager.TutorialHide(inTutorial);
	}

	/// <summary>
	/// Unlike TutorialUnPause, hides every tutorial popup and plays no sound; Replay and
	/// OnPlayerDeath use it.
	/// </summary>
	public void ClearTutorials()
	{
		_tutorialPause = false;

		player.OnTutorialUnPause();

		phantomFollower.OnTutorialUnPause();

		gameMover.ResumeMoving();

		uiManager.TutorialHideAll();
	}

	public void OnTutorialComplete()
	{
		_doTutorial = false;
		MiniGameUserData.PhantomRunner.SetTutorialCompleted(true);
	}

	public int GetCheckpointReward()
	{
		var dist = GetPlayerDistance();
		return levelGenerator.GetRewardForDistance(dist);
	}

	public void OnCheckpointReached()
	{
		_doTutorial = false;

		var playerDist = GetPlayerDistance();

		// Only the target changes; the mover eases toward it at its own acceleration instead of
		// jumping.
		gameMover.targetSpeed = levelGenerator.GetTargetSpeedForDistance(playerDist);

		PhantomRunAudio.PlayCheckpointCheer();

		if(_switchToMainMusicOnFirstCheckpoint)
		{
			PhantomRunAudio.PlayMainTheme();
			_switchToMainMusicOnFirstCheckpoint = false;
		}
	}

	public void ChangeMood(bool inChangeToBad)
	{
		if(moodChanger)
		{
			moodChanger.ChangeMood(moodChangeTime, inChangeToBad);
		}

		// The frame and the music crossfades both run only when uiManager is assigned.
		if(uiManager)
		{
			if(inChangeToBad)
			{
				uiManager.ShowPhantomFrame();
				PhantomRunAudio.PlayDangerStinger();
				PhantomRunAudio.CrossFadeFromMainToTensionMusic();
			}
			else
			{
				uiManager.HidePhantomFrame();
				PhantomRunAudio.CrossFadeFromTensionToMainMusic();
			}
		}
	}

	public void ResetMood()
	{
		if(moodChanger)
		{
			moodChanger.ResetMood();
		}
	}

	private float CalculateDistancePerHit()
	{
		// Scales a 4-unit offset by the camera aspect relative to 16:9, so a 16:9 screen gives 4
		// and a 4:3 screen gives 3.
		var aspectScaler = 4f * (gameCamera.GetComponent<Camera>().aspect / 1.7777778f);
		var lastHit = phantomFollower.transform.parent.position.x + aspectScaler;
		var playerX = gameMover.transform.position.x;
		var distance = Mathf.Abs(playerX - lastHit);

		// The span from the player to the last-hit point is split into startHealth - 1 steps, so
		// startHealth must exceed 1; with 3 health and a span of 8, each hit is 4 units.
		var distPerHit = distance / (startHealth - 1);

		return distPerHit;
	}
        
	/////////////////////////// FOR DEBUG
	public void ForceTutorialOn()
	{
		_doTutorial = true;
	}

	public void ForceTutorialOff()
	{
		_doTutorial = false;
	}
	///////////////////////////
}
