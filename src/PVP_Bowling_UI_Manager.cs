/*
 * Runs the two-player bowling screen: scorecards, turn banners, a turn countdown, emote bubbles,
 * info text and popups, all held in public fields. Start fetches the game manager and calls
 * ResetUI; StartUp then shows the waiting message, sends a ready message and plays the intro
 * tweens. Each frame Update counts down both emote bubble timers. While player 1's timer is
 * active, Update also writes the manager's turn timer to the label and fires warnings as it
 * crosses 5 and 1 seconds. PlayersTurnStart and PlayersTurnEnd switch turn indicators, and the
 * other public methods show strikes, spares, emotes, departures and the end-game summary.
 */
using UnityEngine;

public class PVP_Bowling_UI_Manager : MonoBehaviour {
    private BowlingGameManager _game;

    //Close button
    public GameObject obj_closeButton;
    public UIButton btn_closeGame;
    
    //SCOREBOARD
    public GameObject obj_player1Scorecard;
    public GameObject obj_player1NameActive;
    public UILabel lbl_player1NameActiveFront;
    public UILabel lbl_player1NameActiveBack;
    public GameObject obj_player1NameInactive;
    public UILabel lbl_player1NameInactive;

    /// <summary>
    /// Each round has active and inactive variants of its outline, total score and slot labels;
    /// round 3 alone has a fourth slot.
    /// </summary>
    public UISprite spr_player1_round1_outline_active;
    public UISprite spr_player1_round1_outline_inactive;
    public UILabel lbl_player1_round1_totalScore_active;
    public UILabel lbl_player1_round1_totalScore_inactive;
    public UISprite spr_player1_round1_a_outline_active;
    public UILabel lbl_player1_round1_a_active;
    public UISprite spr_player1_round1_a_outline_inactive;
    public UILabel lbl_player1_round1_a_inactive;
    public UISprite spr_player1_round1_2_bgd_active;
    public UILabel lbl_player1_round1_2_active;
    public UILabel lbl_player1_round1_2_inactive;
    public UISprite spr_player1_round1_3_bgd_active;
    public UILabel lbl_player1_round1_3_active;
    public UILabel lbl_player1_round1_3_inactive;
    public UISprite spr_player1_round2_outline_active;
    public UISprite spr_player1_round2_outline_inactive;
    public UILabel lbl_player1_round2_totalScore_active;
    public UILabel lbl_player1_round2_totalScore_inactive;
    public UISprite spr_player1_round2_a_outline_active;
    public UILabel lbl_player1_round2_a_active;
    public UISprite spr_player1_round2_a_outline_inactive;
    public UILabel lbl_player1_round2_a_inactive;
    public UISprite spr_player1_round2_2_bgd_active;
    public UILabel lbl_player1_round2_2_active;
    public UILabel lbl_player1_round2_2_inactive;
    public UISprite spr_player1_round2_3_bgd_active;
    public UILabel lbl_player1_round2_3_active;
    public UILabel lbl_player1_round2_3_inactive;
    public UISprite spr_player1_round3_outline_active;
    public UISprite spr_player1_round3_outline_inactive;
    public UILabel lbl_player1_round3_totalScore_active;
    public UILabel lbl_player1_round3_totalScore_inactive;
    public UISprite spr_player1_round3_a_outline_active;
    public UILabel lbl_player1_round3_a_active;
    public UISprite spr_player1_round3_a_outline_inactive;
    public UILabel lbl_player1_round3_a_inactive;
    public UISprite spr_player1_round3_2_bgd_active;
    public UILabel lbl_player1_round3_2_active;
    public UILabel lbl_player1_round3_2_inactive;
    public UISprite spr_player1_round3_3_bgd_active;
    public UILabel lbl_player1_round3_3_active;
    public UILabel lbl_player1_round3_3_inactive;
    public UISprite spr_player1_round3_4_bgd_active;
    public UILabel lbl_player1_round3_4_active;
    public UILabel lbl_player1_round3_4_inactive;
    
    //EMOTICONS
    public GameObject obj_player1_emoticonButtons;
    public UIButton btn_player1_emo_heart;
    public UIButton btn_player1_emo_grin;
    public UIButton btn_player1_emo_wink;
    public UIButton btn_player1_emo_laugh;

    //TIMER
    public GameObject obj_player1_timer;
    /// <summary>
    /// Rewritten every frame by Update while the player 1 timer object is active.
    /// </summary>
    public UILabel lbl_player1_time;

    /// <summary>
    /// Bubble holding four face objects; SetEmote activates just the one matching the emote name.
    /// </summary>
    public GameObject obj_player1_emoBubble;
    public GameObject obj_player1_emo_heart;
    public UITexture spr_player1_emo_heart;
    public GameObject obj_player1_emo_grin;
    public UITexture spr_player1_emo_grin;
    public GameObject obj_player1_emo_wink;
    public UITexture spr_player1_emo_wink;
    public GameObject obj_player1_emo_laugh;
    public UITexture spr_player1_emo_laugh;

    public GameObject obj_player2Scorecard;
    public GameObject obj_player2NameActive;
    public UILabel lbl_player2NameActiveFront;
    public UILabel lbl_player2NameActiveBack;
    public GameObject obj_player2NameInactive;
    public UILabel lbl_player2NameInactive;

    public UISprite spr_player2_round1_outline_active;
    public UISprite spr_player2_round1_outline_inactive;
    public UILabel lbl_player2_round1_totalScore_active;
    public UILabel lbl_player2_round1_totalScore_inactive;
    public UISprite spr_player2_round1_a_outline_active;
    public UILabel lbl_player2_round1_a_active;
    public UISprite spr_player2_round1_a_outline_inactive;
    public UILabel lbl_player2_round1_a_inactive;
    public UISprite spr_player2_round1_2_bgd_active;
    public UILabel lbl_player2_round1_2_active;
    public UILabel lbl_player2_round1_2_inactive;
    public UISprite spr_player2_round1_3_bgd_active;
    public UILabel lbl_player2_round1_3_active;
    public UILabel lbl_player2_round1_3_inactive;
    public UISprite spr_player2_round2_outline_active;
    public UISprite spr_player2_round2_outline_inactive;
    public UILabel lbl_player2_round2_totalScore_active;
    public UILabel lbl_player2_round2_totalScore_inactive;
    public UISprite spr_player2_round2_a_outline_active;
    public UILabel lbl_player2_round2_a_active;
    public UISprite spr_player2_round2_a_outline_inactive;
    public UILabel lbl_player2_round2_a_inactive;
    public UISprite spr_player2_round2_2_bgd_active;
    public UILabel lbl_player2_round2_2_active;
    public UILabel lbl_player2_round2_2_inactive;
    public UISprite spr_player2_round2_3_bgd_active;
    public UILabel lbl_player2_round2_3_active;
    public UILabel lbl_player2_round2_3_inactive;
    public UISprite spr_player2_round3_outline_active;
    public UISprite spr_player2_round3_outline_inactive;
    public UILabel lbl_player2_round3_totalScore_active;
    public UILabel lbl_player2_round3_totalScore_inactive;
    public UISprite spr_player2_round3_a_outline_active;
    public UILabel lbl_player2_round3_a_active;
    public UISprite spr_player2_round3_a_outline_inactive;
    public UILabel lbl_player2_round3_a_inactive;
    public UISprite spr_player2_round3_2_bgd_active;
    public UILabel lbl_player2_round3_2_active;
    public UILabel lbl_player2_round3_2_inactive;
    public UISprite spr_player2_round3_3_bgd_active;
    public UILabel lbl_player2_round3_3_active;
    public UILabel lbl_player2_round3_3_inactive;
    public UISprite spr_player2_round3_4_bgd_active;
    public UILabel lbl_player2_round3_4_active;
    public UILabel lbl_player2_round3_4_inactive;


    //TIMER
    public GameObject obj_player2_timer;
    public UILabel lbl_player2_time;

    public GameObject obj_player2_emoBubble;
    public GameObject obj_player2_emo_heart;
    public UITexture spr_player2_emo_heart;
    public GameObject obj_player2_emo_grin;
    public UITexture spr_player2_emo_grin;
    public GameObject obj_player2_emo_wink;
    public UITexture spr_player2_emo_wink;
    public GameObject obj_player2_emo_laugh;
    public UITexture spr_player2_emo_laugh;

    //It's your/their turn
    public GameObject obj_player1Turn;
    public UILabel lbl_player1Turn;
    /// <summary>
    /// Every Back label is set to the same text as its partner label wherever this class writes
    /// them.
    /// </summary>
    public UILabel lbl_player1TurnBack;
    public GameObject obj_player2Turn;
    public UILabel lbl_player2Turn;
    public UILabel lbl_player2TurnBack;

    //Player has left
    public GameObject obj_playerHasLeft;
    public UILabel lbl_playerHasLeft;
    public UILabel lbl_playerHasLeftBack;

    //Info Text
    public GameObject obj_infoText;
    public UILabel lbl_infoText;
    public UILabel lbl_infoTextBack;

    //Draw
    public GameObject obj_draw;
    public UILabel lbl_draw;
    public UILabel lbl_drawBack;

    //Turkey    
    public GameObject obj_turkey;
    public GameObject obj_turkeyPlayer1;
    public UILabel lbl_turkeyPlayer1;
    public UILabel lbl_turkeyPlayer1Back;
    public GameObject obj_turkeyPlayer2;
    public UILabel lbl_turkeyPlayer2;
    public UILabel lbl_turkeyPlayer2Back;
    public UILabel lbl_turkey;
    public UILabel lbl_turkeyBack;

    //HowToPlay
    public GameObject obj_howToPlay;
    public UILabel lbl_howToPlayHeader;
    public UILabel lbl_howToPlayInstructions;
    public UIButton btn_closeHowToPlay;

    //EndGame
    public GameObject obj_endGamePopup;
    public UILabel lbl_greatGame;
    public UILabel lbl_gemsEarned;
    public UILabel lbl_numGemsEarned;
    public UIButton btn_closeEndGamePopup;
    public UILabel lbl_closeEndGamePopup;

    //ARROWS
    public GameObject obj_Arrows_sideToSide;
    public GameObject obj_Arrows_downTheLane;

    /// <summary>
    /// Seconds before each player's emote bubble tweens out; zero or below means no bubble is
    /// showing, which makes SetEmote tween it in afresh.
    /// </summary>
    float _emote1Timer;
    float _emote2Timer;

    ///QUIT GAME CONFIRMATION POPUP
    public GameObject obj_quitConfirmationPopup;
    public UILabel lbl_quitConfirmationTitle;
    public UILabel lbl_quitConfirmationBodyText;
    public UIButton btn_quitConfirmationYes;
    public UILabel lbl_quitConfrimationYes;
    public UIButton btn_quitConfrimationNo;
    public UILabel lbl_quitConfirmationNo;

    ///WAITING FOR PLAYER
    public GameObject obj_waitingForPlayer;
    public UILabel lbl_waitingForPlayer;
    public UILabel lbl_waitingForPlayerLabel;

    /// <summary>
    /// Turn timer value from the previous frame; Update compares it with the current value so each
    /// warning fires only on the frame the timer crosses 5 or 1.
    /// </summary>
    float _previousTurnTimer = 0f;

    public GameObject obj_playAgainPopup;
    public UILabel lbl_playAgainTitle;
    public UILabel lbl_playAgainBodyText;
    public UIButton btn_playAgainYes;
    public UILabel lbl_playAgainYes;
    public UIButton btn_playAgainNo;
    public UILabel lbl_playAgainNo;


    void Start()
    {
        _game = MiniGameBase.instance as BowlingGameManager;
        // Starts with the popups, close button, turn timer and waiting banner hidden.
        ResetUI();
    }

    public void PlayPawSwipeSound()
    {
        SingletonManagerBase<AudioManager>.instance.PlaySound("27965");
        SharedUtils.SetActiveUI(obj_Arrows_downTheLane, true);
        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.PvP_Bowling_UI_DownTheLeneArrow);
    }

    public void InfoTextTweenComplete()
    {

    }

    void Update()
    {
        // The bubble tween-out plays once: e.g. 0.01 s left minus a 0.016 s frame gives -0.006,
        // and later frames fail the > 0 test.
        if (_emote1Timer > 0)
        {
            _emote1Timer -= Time.deltaTime;
            if (_emote1Timer <= 0)
            {
                UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Card_Hand_Player1_EmoBubble_Out);
            }
        }

        if (_emote2Timer > 0)
        {
            _emote2Timer -= Time.deltaTime;
            if (_emote2Timer <= 0)
            {
                UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Card_Hand_Player2_EmoBubble_Out);
            }
        }

        if (obj_player1_timer.activeSelf)
        {
            // E.g. a previous value of 5.02 and a current one of 4.99 show the warning text, tween
            // and sound; on the next frame the previous value 4.99 fails the > 5 test.
            if(_previousTurnTimer > 5 && _game.turnTimer <= 5)
            {
                UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PVP_PlayerTurnTimer_5SecondsLeft);

                lbl_infoText.text = LocalizationChartData.GetString("27283");
                lbl_infoTextBack.text = lbl_infoText.text;
                SharedUtils.SetActiveUI(obj_infoText, true);

                UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_InfoTextTween);

                SingletonManagerBase<AudioManager>.instance.PlaySound("28017");
            }

            // Truncates and adds one so the label rounds partial seconds up: 4.2 shows 5 and 0.3
            // shows 1, while an exact 5.0 shows 6.
            int timer = (int)_game.turnTimer + 1;
            // The one-second crossing only plays a sound; no text changes.
            if (_previousTurnTimer > 1 && _game.turnTimer <= 1)
            {
                SingletonManagerBase<AudioManager>.instance.PlaySound("26560");
            }
            lbl_player1_time.text = "" + timer;
            _previousTurnTimer = _game.turnTimer;
        }
    }

    /// <summary>
    /// ShowTurkey, ShowStrike and ShowSpare share one pattern: text into both info labels, show and
    /// tween the info text, play a sound, then activate an FX object owned by the manager.
    /// ShowTurkey uses the same sound and FX object as ShowStrike.
    /// </summary>
    public void ShowTurkey()
    {
        lbl_infoText.text = LocalizationChartData.GetString("28079");// "TURKEY!";
        lbl_infoTextBack.text = lbl_infoText.text;
        SharedUtils.SetActiveUI(obj_infoText, true);

        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_InfoTextTween);

        SingletonManagerBase<AudioManager>.instance.PlaySound("28046");

        _game._FXStrikeInstance.SetActive(true);
    }
    public void ShowStrike()
    {
        lbl_infoText.text = LocalizationChartData.GetString("28006");//"STRIKE!";
        lbl_infoTextBack.text = lbl_infoText.text;
        SharedUtils.SetActiveUI(obj_infoText, true);

        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_InfoTextTween);

        SingletonManagerBase<AudioManager>.instance.PlaySound("28046");

        _game._FXStrikeInstance.SetActive(true);
    }
    public void ShowSpare()
    {
        lbl_infoText.text = LocalizationChartData.GetString("28005"); //"SPARE!";
        lbl_infoTextBack.text = lbl_infoText.text;
        SharedUtils.SetActiveUI(obj_infoText, true);

        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_InfoTextTween);

        SingletonManagerBase<AudioManager>.instance.PlaySound("28047");

        _game._FXSpareInstance.SetActive(true);
    }

    /// <summary>
    /// HideCloseButton also hides the quit popup, so it must run before the popup is shown or the
    /// popup would be hidden again.
    /// </summary>
    public void btnClicked_close_confirmation()
    {
        HideCloseButton();
        SharedUtils.SetActiveUI(obj_quitConfirmationPopup, true);
        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.PvP_Bowling_UI_QuitConfirmationOut);
        
    }

    /// <summary>
    /// Confirming quit and closing the end-game popup both leave through the game manager's
    /// ExitGame.
    /// </summary>
    public void btnClicked_close_yes()
    {
        _game.ExitGame();
    }

    /// <summary>
    /// Cancelling restores the close button that was hidden when the confirmation opened.
    /// </summary>
    public void btnClicked_close_no()
    {
        SharedUtils.SetActiveUI(obj_quitConfirmationPopup, false);
        ShowCloseButton();
    }

       

    /// <summary>
    /// Shows the waiting message and sends a ready message for this mini-game. It then plays the
    /// intro tweens and refreshes the scoreboard for indices 0 and 1 with zeros.
    /// </summary>
    public void StartUp()
    {
        ShowWaitingForPlayer("17573");


        MinigameXtHandler.SendMessage(_game.miniGameID, new string[] { "ready" });

        ShowCloseButton();

        SharedUtils.SetActiveUI(obj_player1_emoticonButtons, true);
        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_Heading_LeftToCenter);
        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_ThrowFrames_Appear);
        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_EmoticonButtons_Appear);
        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_ArrowStartTutorial);
        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.PvP_Bowling_UI_ScoreBoardAppear);
        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_ScoreBoardName_LeftToCenter);

        _game.UpdateScoreboard(0, 0, 0);
        _game.UpdateScoreboard(1, 0, 0);
    }

    public void btnClicked_closeHowToPlay()
    {

    }

    public void btnClicked_closeEndGamePopup()
    {
        _game.ExitGame();
    }

    /// <summary>
    /// Also runs at Start; PlayersTurnEnd hides the player 1 timer and the waiting banner if they
    /// are shown.
    /// </summary>
    public void ResetUI()
    {
        HideCloseButton();

        SharedUtils.SetActiveUI(obj_endGamePopup, false);

        SharedUtils.SetActiveUI(obj_quitConfirmationPopup, false);

        PlayersTurnEnd();
    }

    /// <summary>
    /// Any caller hiding the close button also dismisses an open quit confirmation.
    /// </summary>
    public void HideCloseButton()
    {
        SharedUtils.SetActiveUI(obj_quitConfirmationPopup, false);
        SharedUtils.SetActiveUI(obj_closeButton, false);
    }

    public void ShowCloseButton()
    {
        SharedUtils.SetActiveUI(obj_closeButton, true);
    }

    /// <summary>
    /// inText is displayed as given in both labels; the close button is hidden first.
    /// </summary>
    public void PlayerLeft(string inText)
    {
        HideCloseButton();

        lbl_playerHasLeft.text = inText;
        lbl_playerHasLeftBack.text = inText;
        SharedUtils.SetActiveUI(obj_playerHasLeft, true);

        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_PlayerLeft);
    }

    /// <summary>
    /// Sets only the header text; the instructions label is not written here.
    /// </summary>
    public void HandleHowToPlayPopup()
    {
        SharedUtils.SetActiveUI(obj_howToPlay, true);
        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_HowToPlayPopup_In);

        lbl_howToPlayHeader.text = LocalizationChartData.GetString("17568");//"HOW TO PLAY";
    }

    /// <summary>
    /// Does nothing when the popup is already inactive, so ActivateEndGamePopup can call it
    /// unconditionally.
    /// </summary>
    public void HideHowToPlay()
    {
        if (obj_howToPlay.activeSelf)
        {
            UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_HowToPlayPopup_Out);
            SharedUtils.SetActiveUI(obj_howToPlay, false);
        }
    }

    /// <summary>
    /// inResultType 2, 1 and 0 pick the draw, win and lose texts and cheers. Any other value keeps
    /// lbl_greatGame's earlier text but still plays the horn and shows the popup.
    /// </summary>
    public void ActivateEndGamePopup(int inResultType, int inGemsWon)
    {
        // Clears the close button, the how-to-play popup and the turn indicators before the
        // summary appears.
        HideCloseButton();
        HideHowToPlay();
        PlayersTurnEnd();

        SingletonManagerBase<AudioManager>.instance.PlaySound("28116");     //Final Battle Horn

        if (inResultType == 2)
        {
            SingletonManagerBase<AudioManager>.instance.PlaySound("28118");     //Short-Crowd Cheering
            lbl_greatGame.text = LocalizationChartData.GetString("19800"); //"DRAW!";
        }
        else if (inResultType == 1)
        {
            SingletonManagerBase<AudioManager>.instance.PlaySound("28117");     //Long-Crowd Cheering
            lbl_greatGame.text = LocalizationChartData.GetString("17646"); //"YOU WON!";
        }
        else if (inResultType == 0)
        {
            SingletonManagerBase<AudioManager>.instance.PlaySound("28118");     //Short-Crowd Cheering
            lbl_greatGame.text = LocalizationChartData.GetString("17828");//"YOU LOST!";
        }

        lbl_gemsEarned.text = LocalizationChartData.GetString("17647");
        // The gem label gets the final count as text, and its UI_Tick component is given inGemsWon
        // as its maximum and then reset.
        lbl_numGemsEarned.text = inGemsWon.ToString();


        UI_Tick gemscoreValueTick = lbl_numGemsEarned.GetComponent<UI_Tick>();
        gemscoreValueTick.m_max = inGemsWon;
        gemscoreValueTick.Reset();


        SharedUtils.SetActiveUI(obj_endGamePopup, true);
        UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.PVP_Bowling_UI_GameSummaryPopupOn);
    }

    ///EMOTES
    
    //player 1 emoticon 1
    public void Player1EmoticonHeart()
    {
        
        // Each player 1 emote button shows the emote locally with index 0, then sends the same
        // name in an "emote" message for this mini-game.
        SetEmote(0, "heart");
        MinigameXtHandler.SendMessage(_game.miniGameID, new string[] { "emote", "heart" });
    }

    //player 1 emoticon 2
    public void Player1EmoticonGrin()
    {
        SetEmote(0, "grin");
        MinigameXtHandler.SendMessage(_game.miniGameID, new string[] { "emote", "grin" });
    }

    //player 1 emoticon 3
    public void Player1EmoticonWink()
    {
        SetEmote(0, "wink");
        MinigameXtHandler.SendMessage(_game.miniGameID, new string[] { "emote", "wink" });
    }

    //player 1 emoticon 4
    public void Player1EmoticonLaugh()
    {
        SetEmote(0, "laugh");
        MinigameXtHandler.SendMessage(_game.miniGameID, new string[] { "emote", "laugh" });
    }

    //sets player1/2 emote
    public void SetEmote(int playerIndex, string inEmoteType)
    {
        // The sound plays for any index, but only 0 and 1 change a bubble; other values do nothing
        // more.
        SingletonManagerBase<AudioManager>.instance.PlaySound("28109");

        switch(playerIndex)
        {
            case 0:
                // A repeat emote within 5 s skips the tween-in, swaps the face and restarts the 5
                // s countdown.
                if(_emote1Timer <= 0)
                {
                    obj_player1_emoBubble.SetActive(true);
                    UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Card_Hand_Player1_EmoBubble_In);
                }
                _emote1Timer = 5.0f;
                // Exactly one face matches a known name; an unknown name leaves the bubble showing
                // with all faces off.
                obj_player1_emo_heart.SetActive((inEmoteType == "heart"));
                obj_player1_emo_grin.SetActive((inEmoteType == "grin"));
                obj_player1_emo_wink.SetActive((inEmoteType == "wink"));
                obj_player1_emo_laugh.SetActive((inEmoteType == "laugh"));
                break;
            case 1:
                if(_emote2Timer <= 0)
                {
                    obj_player2_emoBubble.SetActive(true);
                    UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Card_Hand_Player2_EmoBubble_In);
                }
                _emote2Timer = 5.0f;
                obj_player2_emo_heart.SetActive((inEmoteType == "heart"));
                obj_player2_emo_grin.SetActive((inEmoteType == "grin"));
                obj_player2_emo_wink.SetActive((inEmoteType == "wink"));
                obj_player2_emo_laugh.SetActive((inEmoteType == "laugh"));                
                break;
        }
    }

    ///Set Player Turn
    public void PlayersTurnStart(bool bOurTurn, string playerName)
    {
        // Seeds the previous value at 20, above both warning thresholds, so Update's crossing
        // tests measure against the new turn rather than a value left from the last one.
        _previousTurnTimer = 20f;
        if (bOurTurn)
        {
            SharedUtils.SetActiveUI(obj_waitingForPlayer, false);    
   
            // The localized string is used as a format string with playerName as its only
            // argument.
            lbl_player1Turn.text = string.Format(LocalizationChartData.GetString("19806"), playerName);
            lbl_player1TurnBack.text = lbl_player1Turn.text;
            SharedUtils.SetActiveUI(obj_player1Turn, true);

            UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_PlayerTurn_In);

            // Showing the player 1 timer is what turns on Update's countdown and warnings.
            SharedUtils.SetActiveUI(obj_player1_timer, true);
            UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_PlayerTurnTimer_Appear);           

        }
        else
        {            
            lbl_player2Turn.text = string.Format(LocalizationChartData.GetString("19806"), playerName);
            lbl_player2TurnBack.text = lbl_player2Turn.text;
            SharedUtils.SetActiveUI(obj_player2Turn, true);

            UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_PlayerTurn_Out);

            // The other player's turn shows their banner and the waiting message; the player 1
            // timer is not touched here.
            ShowWaitingForPlayer("17573");
        }

        SingletonManagerBase<AudioManager>.instance.PlaySound("28016");
    }

    /// <summary>
    /// Each part acts only if its object is active, so repeated calls do nothing extra.
    /// </summary>
    public void PlayersTurnEnd()
    {
        if(obj_player1_timer.activeSelf)
        {
            UIUtils.PlayTweenGroup(this.gameObject, TweenGroups.Bowling_PvP_PlayerTurnTimer_Reset);
            SharedUtils.SetActiveUI(obj_player1_timer, false);

            // Disables and rewinds the 5-seconds-left tweeners on the timer so the next turn's
            // timer starts from their first frame.
            UITweener[] tweeners = obj_player1_timer.GetComponents<UITweener>();

            foreach (UITweener t in tweeners)
            {
                if (t.tweenGroup == TweenGroups.Bowling_PVP_PlayerTurnTimer_5SecondsLeft)
                {
                    t.enabled = false;
                    t.ResetToBeginning();
                }
            }
        }

        if (obj_waitingForPlayer.activeSelf)
        {
            SharedUtils.SetActiveUI(obj_waitingForPlayer, false);
        }
    }

    /// <summary>
    /// messageLocID is a localization key, and the looked-up text fills both waiting labels.
    /// </summary>
    public void ShowWaitingForPlayer(string messageLocID)
    {
        lbl_waitingForPlayer.text = LocalizationChartData.GetString(messageLocID);
        lbl_waitingForPlayerLabel.text = lbl_waitingForPlayer.text;
        SharedUtils.SetActiveUI(obj_waitingForPlayer, true);
    }
}
