/*
 * Runs a two-player trivia match against a remote opponent: it waits for the level and HUD to
 * load, sends "init" to the server, then reacts to "mm" and "ml" network messages carrying player
 * setup, questions and round results. Local clicks and timer callbacks go through
 * QuestionAnswered, which moves the state from AnswerQuestion to WaitForQuestionComplete. The
 * server's "answer" message then sets RoundEnding or GameEnding, and ReadyForNextQuestion either
 * requests the next question or decides the winner. HandleEndGame, reached after the last round or
 * when the opponent leaves, plays end animations, awards gems and reports the result to
 * PostPVPManager. Its GameEnded state stops it from running twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvpTriviaGameManager : MiniGameBase
{
  /// <summary>
  /// Phases of a match. WaitForStart is set in MStart, AnswerQuestion on a "question" message,
  /// WaitForQuestionComplete once the local player answers, RoundEnding or GameEnding on an
  /// "answer" message, and GameEnded in HandleEndGame. Handlers check it to ignore input that
  /// arrives out of phase.
  /// </summary>
  private enum GameState
  {
    GameState_WaitForStart,
    GameState_AnswerQuestion,
    GameState_WaitForQuestionComplete,
    GameState_RoundEnding,
    GameState_GameEnding,
    GameState_GameEnded
  }

  public Camera gameCamera;
  public PvpTriviaUIManager uiManager;
  public PvpTriviaInputHandler input;
  /// <summary>
  /// Cleared when PlayGame starts and set only by ExitGame; it ends the PlayGame loop and lets
  /// ExitGame run its body once.
  /// </summary>
  public bool _gameFinished;
  /// <summary>
  /// Set when an "ml" message arrives before the game has ended, so that HandleEndGame reports
  /// wonByQuit instead of won.
  /// </summary>
  bool opponentLeft = false;
  public GameObject _pillar1;
  public GameObject _pillar2;
  public GameObject _avatarPos1;
  public GameObject _avatarPos2;
  public float _turnTimer;
  /// <summary>
  /// Filled from the "init" message; compared with _questionNumber to spot the final question and
  /// with a player's total to grant the all-correct bonus.
  /// </summary>
  int _totalQuestions;
  int _questionNumber;
  /// <summary>
  /// Indexed by a player's correct count before the new correct answer, so element 0 is spawned for
  /// a first correct answer; null entries spawn nothing.
  /// </summary>
  public GameObject[] _answerFXs;
  public GameObject _pillarRiseFX;

  /// <summary>
  /// Sound keys passed to AudioManager.PlaySound through the PlaySound wrapper below.
  /// </summary>
  [RootSelector("PvpTrivCorrctNumb", "AudioChartData")]
  public string PvpTrivCorrctNumbSFX;
  [RootSelector("PvpTrivSignLrgeEnter", "AudioChartData")]
  public string PvpTrivSignLrgeEnterSFX;
  [RootSelector("PvpTrivClockEnter", "AudioChartData")]
  public string PvpTrivClockEnterSFX;
  [RootSelector("PvpTrivClocklExit", "AudioChartData")]
  public string PvpTrivClocklExitSFX;
  [RootSelector("PvpTrivStoneRise", "AudioChartData")]
  public string PvpTrivStoneRiseSFX;
  [RootSelector("PvpTrivGemBagDrop", "AudioChartData")]
  public string PvpTrivGemBagDropSFX;
  [RootSelector("PvpTrivSuccess", "AudioChartData")]
  public string PvpTrivSuccessSFX;
  [RootSelector("PvpTrivSuccessConfet", "AudioChartData")]
  public string PvpTrivSuccessConfetSFX;
  [RootSelector("PvpTrivSuccessFinal", "AudioChartData")]
  public string PvpTrivSuccessFinalSFX;
  [RootSelector("PvpTrivIncorrect", "AudioChartData")]
  public string PvpTrivIncorrectSFX;
  [RootSelector("PvpTrivCorrect", "AudioChartData")]
  public string PvpTrivCorrectSFX;
  [RootSelector("PvpTrivTimerRed", "AudioChartData")]
  public string PvpTrivTimerRedSFX;
  [RootSelector("PvpTrivTimerUp", "AudioChartData")]
  public string PvpTrivTimerUpSFX;
  [RootSelector("PvpTrivFinalFail", "AudioChartData")]
  public string PvpTrivFinalFailSFX;
  [RootSelector("PvpTrivFailCheer", "AudioChartData")]
  public string PvpTrivFailCheerSFX;
  [RootSelector("PvpTrivAnsSelect", "AudioChartData")]
  public string PvpTrivAnsSelectSFX;
  [RootSelector("PvpTrivJamWait", "AudioChartData")]
  public string PvpTrivJamWaitSFX;
  [RootSelector("PvpTrivQuestnEnter", "AudioChartData")]
  public string PvpTrivQuestnEnterSFX;
  [RootSelector("PvpTrivQuestnExit", "AudioChartData")]
  public string PvpTrivQuestnExitSFX;
  [RootSelector("PvpTrivSignLrgeExit", "AudioChartData")]
  public string PvpTrivSignLrgeExitSFX;
  [RootSelector("PvpTrivTimerLP", "AudioChartData")]
  public string PvpTrivTimerLPSFX;
  [RootSelector("PvpTrivAmbLP", "AudioChartData")]
  public string PvpTrivAmbLPSFX;

  /// <summary>
  /// Handles for looping or long sounds, kept so that any of several paths can stop them; null
  /// means not playing.
  /// </summary>
  RuntimeAudioObject _ambientLoopSound;
  RuntimeAudioObject _timerLpSound;
  RuntimeAudioObject _timerFlashSound;

  /// <summary>
  /// Per-player state. Indices 0 and 1 follow the order the server lists players in "init", not
  /// local versus remote; _myPlayerIndex and _otherPlayerIndex map between the two.
  /// </summary>
  struct PvpTriviaPlayerData
  {
    public int playerId;
    public string playerName;
    public string displayName;
    public GameObject playerAvatar;
    public int playerAvatarId;
    public int totalCorrect;
    public bool lastAnswerCorrect;
  }

  PvpTriviaPlayerData[] _playerData;
  int _myPlayerIndex;
  int _otherPlayerIndex;
  GameState _gameState;

  /// <summary>
  /// Zero-based index of the correct answer for the current question, matching the indices sent by
  /// Answer1Click to Answer3Click.
  /// </summary>
  public int _answerId;

  public override void MStart()
  {
    base.MStart();

    _gameState = GameState.GameState_WaitForStart;

    // Both message kinds share one handler, which switches on parameters[0]; ExitGame removes both
    // listeners.
    MessageDispatcher.AddListener("Network.mm", OnMinigameMessage);
    MessageDispatcher.AddListener("Network.ml", OnMinigameMessage);

    Init();
  }

  public override void MOnDisable()
  {
  }

  private void Init()
  {
    ExitGameIfFocusChange = true;
    // Input stays off until PlayGame starts and is turned off again when it ends.
    input.enabled = false;
    _pillarRiseFX.SetActive(false);
    for (int i = 0; i < _answerFXs.Length; ++i)
    {
      if (_answerFXs[i] != null)
      {
        _answerFXs[i].SetActive(false);
      }
    }

    // _gameTime is compared with 5 in PlayGame, to close the instructions, and with 15 in
    // HandleEndGame, to size the win reward.
    _gameTime = 0;

    _playerData = new PvpTriviaPlayerData[2];
    for (int i = 0; i < 2; ++i)
    {
      _playerData[i].totalCorrect = 0;
    }

    StartCoroutine(GameFlow());
  }

  IEnumerator GameFlow()
  {
    // Nothing starts until the main scene, core and level all report loaded.
    while (!LevelManager.mainSceneLoaded || !Core.loaded || !LevelManager.instance.levelLoaded)
    {
      yield return null;
    }
    while (UI_HUD.instance == null)
    {
      yield return null;
    }
    // Waits one more frame after the HUD instance exists before play begins.
    yield return new WaitForEndOfFrame();

    yield return StartCoroutine(PlayGame());

    EndPlayGame();
    yield return new WaitForSeconds(1f/2f);
  }

  IEnumerator PlayGame()
  {
    input.enabled = true;

    _gameFinished = false;
    PlayAmbientSound();

    // The server answers "init" with an "mm" init message listing both players, handled in
    // OnMinigameMessage.
    MinigameXtHandler.SendMessage(miniGameID, new string[] {
      "init"
    });

    // HandleEndGame does not set _gameFinished, so this loop keeps running through the end popup
    // until ExitGame is called.
    while (!_gameFinished)
    {
      // Fires only on the frame where _gameTime crosses 5: at 4.98 with a frame of 0.03 the sum is
      // 5.01, which triggers; the next frame fails the first test.
      if (_gameTime < 5 && _gameTime + Time.deltaTime >= 5)
      {
        uiManager.BtnClicked_CloseInstructions();
      }

      yield return null;
    }

    input.enabled = false;
    StopAmbientSound();
  }

  void EndPlayGame()
  {
  }

  public override void ExitGame()
  {
    // Makes ExitGame run its body once, even if called again.
    if (!_gameFinished)
    {
      MessageDispatcher.RemoveListener("Network.mm", OnMinigameMessage);
      MessageDispatcher.RemoveListener("Network.ml", OnMinigameMessage);
      // Leaving before HandleEndGame has run is reported as a quit; after it, the result has
      // already been sent.
      if (_gameState != GameState.GameState_GameEnded)
      {
        SingletonManagerBase<PostPVPManager>.instance.SetPostPVPResult(miniGameID, _playerData[_otherPlayerIndex].playerName, PostPVPManager.PostPVPResult.PVPResult.quit);
      }

      _gameFinished = true;
      base.ExitGame();
    }
  }

  private void OnMinigameMessage(IMessage inMessage)
  {
    // parameters[0] names the message kind. For "mm", parameters[1] is skipped, parameters[2] is
    // the subcommand, and its fields follow in a fixed order read through parIdx.
    DictionaryMessage message = (DictionaryMessage)inMessage;
    string[] parameters = (string[])message["message"];

    switch (parameters[0])
    {
      case "ml":
        {
          if (_gameState != GameState.GameState_GameEnded)
          {
            string playerLeftString = LocalizationChartData.GetString("20365");
            opponentLeft = true;
            // The opponent leaving makes the local player the winner; opponentLeft is set first so
            // HandleEndGame chooses wonByQuit.
            HandleEndGame(_myPlayerIndex);
            uiManager.PlayerLeft(string.Format(playerLeftString, _playerData[_myPlayerIndex == 0 ? 1 : 0].displayName));
          }
        }
        break;
      case "mm":
        int parIdx = 2;

        switch (parameters[parIdx++])
        {
          case "init":
            {
              // Init fields are the question count, then id, name and avatar id for each player in
              // the server's order.
              _totalQuestions = int.Parse(parameters[parIdx++]);

              _playerData[0].playerId = int.Parse(parameters[parIdx++]);
              _playerData[0].playerName = parameters[parIdx++];
              _playerData[0].playerAvatarId = int.Parse(parameters[parIdx++]);
              _playerData[1].playerId = int.Parse(parameters[parIdx++]);
              _playerData[1].playerName = parameters[parIdx++];
              _playerData[1].playerAvatarId = int.Parse(parameters[parIdx++]);
              // The local player is found by matching the first player's id against the user's own
              // sfsUserId; any mismatch makes the local player index 1.
              _myPlayerIndex = _playerData[0].playerId == UserInfo.Me.User.sfsUserId ? 0 : 1;
              _otherPlayerIndex = _myPlayerIndex == 0 ? 1 : 0;
              _playerData[_myPlayerIndex].displayName = UserInfo.Me.User.GetUserName(true);
              UserInfo info = UserInfo.GetByUserName(_playerData[_otherPlayerIndex].playerName);
              // The opponent's display name stays empty if no UserInfo is found for their name.
              _playerData[_otherPlayerIndex].displayName = info != null ? info.GetUserName(true) : string.Empty;

              // Avatar slot 0 is the local player at _avatarPos1 and slot 1 is the opponent at
              // _avatarPos2; SetAvatarAnimation uses these slot numbers, not _playerData indices.
              MiniGameAvatarInfo[] avatarsInfo = new MiniGameAvatarInfo[2];
              avatarsInfo[0].userName = _playerData[_myPlayerIndex].playerName;
              avatarsInfo[0].avatarId = _playerData[_myPlayerIndex].playerAvatarId;
              avatarsInfo[0].avatarTransform = _avatarPos1.transform;
              avatarsInfo[0].parentToTransform = true;
              avatarsInfo[0].avatarActorDefID = "22115";
              avatarsInfo[1].userName = _playerData[_otherPlayerIndex].playerName;
              avatarsInfo[1].avatarId = _playerData[_otherPlayerIndex].playerAvatarId;
              avatarsInfo[1].avatarTransform = _avatarPos2.transform;
              avatarsInfo[1].avatarActorDefID = "22115";
              avatarsInfo[1].parentToTransform = true;
              SetUpAvatars(avatarsInfo);

              // "ready" is sent only after both avatars have been set up.
              MinigameXtHandler.SendMessage(miniGameID, new string[] {
              "ready"
            });

              uiManager.ShowCloseButton();
            }
            break;
          case "startup":
            {
              uiManager.ReceivedStartup();
            }
            break;
          case "question":
            {
              PlayMusic();
              // The timer loop is started only when none is playing, so repeated questions do not
              // stack loops.
              if (_timerLpSound == null)
              {
                _timerLpSound = PlaySound(PvpTrivTimerLPSFX);
              }
              _gameState = GameState.GameState_AnswerQuestion;
              // Question fields are the correct answer index, the question number, then four
              // strings handed to the UI.
              _answerId = int.Parse(parameters[parIdx++]);
              _questionNumber = int.Parse(parameters[parIdx++]);
              uiManager.ActivateQuestion(_totalQuestions, _questionNumber, parameters[parIdx++], parameters[parIdx++], parameters[parIdx++], parameters[parIdx++]);
            }
            break;
          case "answer":
            {
              StopMusic();
              // A first field of 1 marks the final round; GameEnding makes ReadyForNextQuestion
              // decide the winner instead of asking for another question.
              if (int.Parse(parameters[parIdx++]) == 1)
              {
                _gameState = GameState.GameState_GameEnding;
              }
              else
              {
                _gameState = GameState.GameState_RoundEnding;
              }

              // The opponent's old count is kept so that a rise can trigger their pillar effect;
              // the local player's effect already played in QuestionAnswered.
              int prevNumOtherCorrect = _playerData[_otherPlayerIndex].totalCorrect;

              int numResults = int.Parse(parameters[parIdx++]);
              // Each result is a pair of last-answer flag and running total, in server player
              // order, clamped to the two slots; "2,1,3,0,2" means player 0 was right with 3 and
              // player 1 wrong with 2.
              if (numResults > 2) numResults = 2;
              for (int i = 0; i < numResults; ++i)
              {
                _playerData[i].lastAnswerCorrect = int.Parse(parameters[parIdx++]) == 1;
                _playerData[i].totalCorrect = int.Parse(parameters[parIdx++]);
              }

              if (prevNumOtherCorrect < _playerData[_otherPlayerIndex].totalCorrect)
              {
                AnsweredCorrectFX(prevNumOtherCorrect, _otherPlayerIndex, _avatarPos2, _pillar2);
              }
              // The opponent celebrates in a loop only before the final question; the final
              // animations come from HandleEndGame.
              if (_questionNumber != _totalQuestions && _playerData[_otherPlayerIndex].lastAnswerCorrect)
              {
                SetAvatarAnimation(1, "PVP_Celebrate", true, true);
              }

              if (_playerData[_myPlayerIndex].lastAnswerCorrect)
              {
                PlaySound(PvpTrivCorrctNumbSFX);
              }

              // On the final round the fanfare plays when the local player ties or leads.
              if (_gameState == GameState.GameState_GameEnding && _playerData[_myPlayerIndex].totalCorrect >= _playerData[_otherPlayerIndex].totalCorrect)
              {
                PlaySound(PvpTrivSuccessFinalSFX);
              }

              uiManager.HandleAnswersComplete(_playerData[_myPlayerIndex].totalCorrect, _playerData[_otherPlayerIndex].totalCorrect);
            }
            break;
        }
        break;
    }
  }

  public void HandleEndGame(int inPlayerThatWon)
  {
    // GameEnded is set inside, so a later call from "ml" or ReadyForNextQuestion does nothing.
    if (_gameState != GameState.GameState_GameEnded)
    {
      if (_timerLpSound != null)
      {
        _timerLpSound.Stop();
        _timerLpSound = null;
      }
      if (_timerFlashSound != null)
      {
        _timerFlashSound.Stop();
        _timerFlashSound = null;
      }
      uiManager.HideCloseButton();
      _gameState = GameState.GameState_GameEnded;

      // 0 = loss, 1 = won, 2 = tied
      int gemReward = 20;
      // A loss keeps these defaults: 20 gems and result type 0.
      int resultType = 0;

      StopMusic();

      // 2 means a tie, the value ReadyForNextQuestion passes when the totals are equal.
      if (inPlayerThatWon == 2)    // tied
      {
        SetAvatarAnimation(0, "PVP_Celebrate", false, false);
        SetAvatarAnimation(1, "PVP_Celebrate", false, false);

        gemReward = 25;
        resultType = 2;   // tie

        StartCoroutine(HandleEndGamePopup(1f / 2f, resultType, gemReward, _playerData[_myPlayerIndex].totalCorrect == _totalQuestions));
      }
      else
      {
        // Slot 0 is the local avatar, so the winner's slot celebrates and the other slot plays
        // PVP_Fail.
        SetAvatarAnimation(inPlayerThatWon == _myPlayerIndex ? 0 : 1, "PVP_Celebrate", false, false);
        SetAvatarAnimation(inPlayerThatWon == _myPlayerIndex ? 1 : 0, "PVP_Fail", false, false);

        if (inPlayerThatWon == _myPlayerIndex)
        {
          // A win pays 50 gems once _gameTime is above 15, otherwise 25.
          gemReward = _gameTime > 15 ? 50 : 25;
          resultType = 1;   // win
        }
        else  // lost
        {
          PlaySound(PvpTrivFinalFailSFX);
        }

        StartCoroutine(HandleEndGamePopup(1.25f, resultType, gemReward, _playerData[_myPlayerIndex].totalCorrect == _totalQuestions));
      }

      if (gemReward != 0)
      {
        // The all-correct bonus is added after the popup coroutine has started, so a 50-gem win
        // with every answer right gives 75 gems while the popup is passed 50 and true.
        if (_playerData[_myPlayerIndex].totalCorrect == _totalQuestions)
        {
            gemReward += 25;
        }

        GiveGems(gemReward);
      }

      PostPVPManager.PostPVPResult.PVPResult result;
      // A tie passes 2, which matches neither player index and falls through to tied.
      if (inPlayerThatWon == _myPlayerIndex)
      {
        result = opponentLeft ? PostPVPManager.PostPVPResult.PVPResult.wonByQuit : PostPVPManager.PostPVPResult.PVPResult.won;
      }
      else if (inPlayerThatWon == _otherPlayerIndex)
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
  /// Waits, then shows the end popup: 0.5 seconds after a tie and 1.25 seconds otherwise.
  /// </summary>
  public IEnumerator HandleEndGamePopup(float inSecondsToDelay, int inResultType, int inGemsWon, bool allAnsweredCorrect)
  {
    yield return new WaitForSeconds(inSecondsToDelay);
    uiManager.ActivateEndGamePopup(inResultType, inGemsWon, allAnsweredCorrect);
  }

  /// <summary>
  /// Called by PvpTriviaInputHandler with the hit point of a touch; it has no effect here, as does
  /// HandleTouchUp.
  /// </summary>
  public void HandleTouchDown(Vector3 inTouchPoint)
  {
  }

  public void HandleTouchUp()
  {
  }

  /// <summary>
  /// Returns null when no AudioManager exists; callers that store the handle treat null as not
  /// playing.
  /// </summary>
  public RuntimeAudioObject PlaySound(string inDefine)
  {
    if( SingletonManagerBase<AudioManager>.instance != null )
    {
      return SingletonManagerBase<AudioManager>.instance.PlaySound(inDefine);
    }
    return null;
  }

  /// <summary>
  /// Started on every question and stopped when the answer results arrive or the game ends.
  /// </summary>
  public void PlayMusic()
  {
    if (SingletonManagerBase<AudioManager>.instance != null)
    {
      SingletonManagerBase<AudioManager>.instance.PlayMusic("25976", 0f);
    }
  }

  public void StopMusic()
  {
    if (SingletonManagerBase<AudioManager>.instance != null)
    {
      // Kills every active music object, not only the one PlayMusic started.
      SingletonManagerBase<AudioManager>.instance.KillAllActiveMusicObjects();
    }
  }

  public void PlayAmbientSound()
  {
    if (SingletonManagerBase<AudioManager>.instance != null)
    {
      // The null check keeps a second ambient loop from starting.
      if (_ambientLoopSound == null)
      {
        _ambientLoopSound = SingletonManagerBase<AudioManager>.instance.PlaySound(PvpTrivAmbLPSFX);
      }
    }
  }

  public void StopAmbientSound()
  {
    if (_ambientLoopSound != null)
    {
      _ambientLoopSound.Stop();
      _ambientLoopSound = null;
    }
  }

  /// <summary>
  /// Acts only in AnswerQuestion and leaves that state at once, so a second click or a later
  /// TimesUp is ignored. TimesUp passes false to skip the selection sound.
  /// </summary>
  void QuestionAnswered(int index, bool userPressed = true)
  {
    if (_gameState == GameState.GameState_AnswerQuestion)
    {
      if (_timerLpSound != null)
      {
        _timerLpSound.Stop();
        _timerLpSound = null;
      }
      if (_timerFlashSound != null)
      {
        _timerFlashSound.Stop();
        _timerFlashSound = null;
      }
      if (userPressed)
      {
        PlaySound(PvpTrivAnsSelectSFX);
      }
      _gameState = GameState.GameState_WaitForQuestionComplete;
      // The UI receives both the chosen and the correct index, so it can mark each.
      uiManager.QuestionAnswered(index, _answerId);

      if (index == _answerId)     // correct!!
      {
        // The total passed here has not yet been raised for this answer; the server's "answer"
        // message updates it afterwards.
        AnsweredCorrectFX(_playerData[_myPlayerIndex].totalCorrect, _myPlayerIndex, _avatarPos1, _pillar1);

        // Before the final question the celebration loops; on the final one it plays once, and
        // only if the local total before this answer is at least the opponent's.
        if (_questionNumber < _totalQuestions)
        {
          SetAvatarAnimation(0, "PVP_Celebrate", true, true);
        }
        else if (_playerData[_myPlayerIndex].totalCorrect >= _playerData[_otherPlayerIndex].totalCorrect)
        {
          SetAvatarAnimation(0, "PVP_Celebrate", false, false);
        }
        PlaySound(PvpTrivCorrectSFX);
      }
      else  // incorrect
      {
        PlaySound(PvpTrivIncorrectSFX);
      }
    }
  }

  public void Answer1Click()
  {
    QuestionAnswered(0, true);
  }
  public void Answer2Click()
  {
    QuestionAnswered(1, true);
  }
  public void Answer3Click()
  {
    QuestionAnswered(2, true);
  }

  public void ReadyForNextQuestion()
  {
    // Any state other than GameEnding, normally RoundEnding, asks the server for the next
    // question.
    if (_gameState != GameState.GameState_GameEnding)
    {
      MinigameXtHandler.SendMessage(miniGameID, new string[] {
        "ready"
      });
    }
    else
    {
      int who;
      // Compares the totals in server player order, so who matches _myPlayerIndex and
      // _otherPlayerIndex; totals of 3 and 5 give who = 1.
      if (_playerData[0].totalCorrect == _playerData[1].totalCorrect)
        who = 2;
      else if (_playerData[0].totalCorrect < _playerData[1].totalCorrect)
        who = 1;
      else
        who = 0;
      HandleEndGame(who);
    }
  }

  /// <summary>
  /// Swaps the timer loop for the red-timer sound, which starts once and only while a question is
  /// open.
  /// </summary>
  public void TimerFlash()
  {
    if (_timerLpSound != null)
    {
      _timerLpSound.Stop();
      _timerLpSound = null;
    }
    if (_timerFlashSound == null && _gameState == GameState.GameState_AnswerQuestion)
    {
      _timerFlashSound = PlaySound(PvpTrivTimerRedSFX);
    }
  }

  /// <summary>
  /// Running out of time submits an index that differs from _answerId, 1 when the answer is 0 and 0
  /// otherwise, so it always scores as wrong.
  /// </summary>
  public void TimesUp()
  {
    if (_gameState == GameState.GameState_AnswerQuestion)
    { PlaySound(PvpTrivTimerUpSFX); }

    switch (_answerId)
    {
      case 0:
        QuestionAnswered(1, false);
        break;
      default:
        QuestionAnswered(0, false);
        break;
    }
  }

  private void AnsweredCorrectFX(int totalCorrect, int playerIndex, GameObject parentObj, GameObject pillar)
  {
    // The effect is chosen by the count before this answer, so a player's third correct answer
    // spawns element 2.
    GameObject newRock = _answerFXs[totalCorrect];
    if (newRock != null)
    {
      GameObject newRockInst = SharedUtils.Instance(newRock) as GameObject;
      newRockInst.transform.parent = parentObj.transform;
      // Setting the local rotation to the inverse of the parent's world rotation leaves the effect
      // with no world rotation.
      newRockInst.transform.localRotation = Quaternion.Inverse(parentObj.transform.rotation);
      newRockInst.transform.localPosition = SharedUtils.Zero;
      newRockInst.SetActive(true);
    }

    // The sound is chosen by the local player's total even when the effect is for the opponent;
    // the success sound plays only for the local player.
    switch (_playerData[_myPlayerIndex].totalCorrect)
    {
      case 1:
        PlaySound(PvpTrivSuccessConfetSFX);
        break;
      case 4:
        PlaySound(PvpTrivGemBagDropSFX);
        if (playerIndex == _myPlayerIndex)
        {
          PlaySound(PvpTrivSuccessSFX);
        }
        break;
      default:
        if (playerIndex == _myPlayerIndex)
        {
          PlaySound(PvpTrivSuccessSFX);
        }
        break;
    }

    // The pillar rises only if an Animator is found on it or its children.
    Animator animator = pillar.GetComponentInChildren<Animator>();
    if (animator != null)
    {
      // Run on SYBEVAN's runner so the pillar rise is not tied to this component's coroutines.
      SYBEVAN.instance.StartCoroutine(HandlePillarRaise(animator));
    }
  }

  /// <summary>
  /// Waits up to about 5 seconds for the stone-rise sound to start, then flips the Rock_Raise bool,
  /// so every call changes the parameter whatever its current value.
  /// </summary>
  IEnumerator HandlePillarRaise(Animator animator)
  {
    RuntimeAudioObject rao = PlaySound(PvpTrivStoneRiseSFX);
    float raoCount = 0;
    while (!rao.isPlaying)
    {
      if (raoCount >= 5)
      {
        break;
      }
      yield return null;
      raoCount += Time.deltaTime;
    }
    bool trigger = animator.GetBool("Rock_Raise");
    animator.SetBool("Rock_Raise", !trigger);
    yield break;
  }
}
