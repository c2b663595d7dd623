/*
 * Drives the on-screen panels of a two-player turn game by toggling groups of labels and icons
 * with SharedUtils.SetActiveUI and playing numbered tween groups on its own GameObject through
 * UIUtils.PlayTweenGroup. Start caches the running FourGemGameManager and hides the turn,
 * end-game, player-left and waiting panels; every handler that touches _game depends on that
 * having run. The close button and the exit confirmation are linked, because hiding the button
 * also hides the prompt. Closing the instructions panel leads to the waiting panel and a "ready"
 * message. Turns swap between the two turn trays, and a round ends in the end-game popup, where
 * the gem count and result text are filled in.
 */
using UnityEngine;

public class FourGemUIManager : MonoBehaviour 
{
    public UIRoot uiRoot;
    public Camera uiCamera;
    public UIButton closeButton;
    /// <summary>
    /// Set in Start by an as-cast of MiniGameBase.instance, so it is null when the running game is
    /// not a FourGemGameManager.
    /// </summary>
    private FourGemGameManager _game;

    //all my non-button label sets
    public UILabel labelPlayer1;
    public UILabel labelPlayer2;
    public UILabel labelPlayer1TurnFG;
    public UILabel labelPlayer1TurnBG;
    public UILabel labelPlayer2TurnFG;
    public UILabel labelPlayer3TurnBG;
    public GameObject groupPlayerLeftGame;
    public UILabel labelPlayerLeftGameFG;
    public UILabel labelPlayerLeftGameBG;
    public UILabel labelRoundResult;
    public UILabel labelGemsEarned;
    public UILabel labelGems;
    public UILabel labelBtnClose;
    public GameObject groupPlayer1Turn;
    public GameObject groupPlayer2Turn;
    public GameObject groupEndGamePopup;
    public GameObject groupDraw;
    public UILabel labelDrawFG;
    public UILabel labelDrawBG;
    public GameObject groupWaitingForPlayer;
    public UILabel labelWaitingForPlayerFG;
    public UILabel labelWaitingForPlayerBG;
    public GameObject groupHurryUp;
    public UILabel labelHurryUpFG;
    public UILabel labelHurryUpBG;
    public GameObject group543210;
    public GameObject groupTimeIsUp;
    public UILabel labelTimeIsUpFG;
    public UILabel labelTimeIsUpBG;

    // icons
    public GameObject graphic_leftPlayerIconRed;
    public GameObject graphic_leftPlayerIconBlue;
    public GameObject graphic_leftPlayerGlowRed;
    public GameObject graphic_leftPlayerGlowBlue;
    public GameObject graphic_rightPlayerIconRed;
    public GameObject graphic_rightPlayerIconBlue;
    public GameObject graphic_rightPlayerGlowRed;
    public GameObject graphic_rightPlayerGlowBlue;

    public GameObject groupHowToPlay;
    public UILabel labelHowToPlayTitle;
    public UILabel labelInstructions;
    public UIButton closeHowToPlayButton;

    public GameObject groupExitConfirmation;
    public UILabel labelExitConfirmationHeader;
    public UILabel labelExitConfirmationBody;
    public UIButton button_exitConfirmationYes;
    public UILabel label_exitConfirmationYes;
    public UIButton button_exitConfirmationNo;
    public UILabel label_exitConfirmationNo;
    public GameObject groupPlayAgain;
    public UILabel labelPlayAgainHeader;
    public UILabel labelPlayAgainBody;
    public UIButton button_playAgainYes;
    public UILabel label_playAgainYes;
    public UIButton button_playAgainNo;
    public UILabel label_playAgainNo;
    

    /// <summary>
    /// Sound key played through PlaySound when the end-game popup opens.
    /// </summary>
    [RootSelectorAttribute("MGroundResult", "AudioChartData", false, false)]
    public string roundResultSFX;
   

    void Start()
    {
        _game = MiniGameBase.instance as FourGemGameManager;
        ResetUI();
    }

    #region gem shuffle time is up FUNCTIONS
    public void timeIsUpCounterComplete()
    {
        _game.TimeIsUpCounterTriggered();
    }
    #endregion gem shuffle time is up FUNCTIONS
    #region bubble feature refactor fourgemref
    /// <summary>
    /// Hides the close button, and with it the exit prompt, plus the turn, end-game, player-left
    /// and waiting panels; Start calls it once so the screen opens with none of them visible.
    /// </summary>
    public void ResetUI()
    {
        //turn off close button
      
        HideCloseButton();
        SharedUtils.SetActiveUI(groupPlayer1Turn, false);
        SharedUtils.SetActiveUI(groupPlayer2Turn, false);
        SharedUtils.SetActiveUI(groupEndGamePopup, false);
        SharedUtils.SetActiveUI(groupPlayerLeftGame, false);
        SharedUtils.SetActiveUI(groupWaitingForPlayer, false);
    }

    /// <summary>
    /// Order matters here: HideCloseButton also turns the exit confirmation off, so calling it
    /// after showing the prompt would hide the prompt again.
    /// </summary>
    public void BtnClicked_Closed()
    {
        HideCloseButton();
        SharedUtils.SetActiveUI(groupExitConfirmation, true);
        UIUtils.PlayTweenGroup(this.gameObject, 13, true);
    }
    public void btnClicked_Closed_yes()
    {
        _game.ExitGame();
    }
    /// <summary>
    /// Backs out of the exit prompt and restores the close button that BtnClicked_Closed hid.
    /// </summary>
    public void btnClicked_Closed_no()
    {
        SharedUtils.SetActiveUI(groupExitConfirmation, false);
        ShowCloseButton();
    }

    public void BtnClicked_CloseInstructions()
    {
        // Acts only while the instructions panel is open, so a repeat click after it has closed
        // sends no second ready message.
        if (groupHowToPlay.activeSelf)
        {

            _game.StopUILoopingSound();
            
            SharedUtils.SetActiveUI(groupHowToPlay, false);


            labelWaitingForPlayerFG.text = LocalizationChartData.GetString("17573");
            // The background label copies the foreground text so both layers show the same
            // caption.
            labelWaitingForPlayerBG.text = labelWaitingForPlayerFG.text;
            SharedUtils.SetActiveUI(groupWaitingForPlayer, true);
            // Tween group 9 is the one ActivatePlayerTurn and ActivateEndGamePopup play with false
            // when the waiting panel goes away.
            UIUtils.PlayTweenGroup(this.gameObject, 9, true);

            // Sends "ready" for this game's miniGameID once the instructions are dismissed; only
            // after this is the close button shown again.
            MinigameXtHandler.SendMessage(_game.miniGameID, "ready");
            ShowCloseButton();
        }
    }

    /// <summary>
    /// Each of the three timer stages turns on its own group and plays its own tween group (22, 23,
    /// 24); none of them hides the group of an earlier stage.
    /// </summary>
    public void ShowTimerWarning()
    {
        SharedUtils.SetActiveUI(groupHurryUp, true);
        UIUtils.PlayTweenGroup(this.gameObject, 22, true);
        
    }
    public void ShowTimerCountdown()
    {
        SharedUtils.SetActiveUI(group543210, true);
        UIUtils.PlayTweenGroup(this.gameObject, 23, true);

    }
    public void ShowTimeIsUp()
    {
        SharedUtils.SetActiveUI(groupTimeIsUp, true);
        UIUtils.PlayTweenGroup(this.gameObject, 24, true);

    }

    /// <summary>
    /// Also closes the exit confirmation, so the prompt never stays open once the button that
    /// opened it is gone; ActivateEndGamePopup and PlayerLeft rely on this.
    /// </summary>
    public void HideCloseButton()
    {
        SharedUtils.SetActiveUI(groupExitConfirmation, false);
        closeButton.gameObject.SetActive(false);
    }
    public void ShowCloseButton()
    {
        closeButton.gameObject.SetActive(true);
    }

    public void PlaySound(string inDefine)
    {
        // Skips the sound when no AudioManager singleton exists.
        if(SingletonManagerBase<AudioManager>.instance != null)
            SingletonManagerBase<AudioManager>.instance.PlaySound(inDefine);
    }


    #endregion bubble feature refactor fourgemref

    /// <summary>
    /// END GAME POPUP FUNCTIONS
    /// </summary>
    public void btnClicked_closeEndGamePopup()
    {
        _game.ExitGame();
    }
    public void ActivateEndGamePopup(int inResultType, int inGemsWon)
    {
        HideCloseButton();//close button

        // Groups 1, 2, 20 and 21 are the same groups ActivatePlayerTurn plays for the active turn;
        // here all four are played with false before the popup appears.
        UIUtils.PlayTweenGroup(this.gameObject, 1, false, false); // deactivate player1 turn back to normal
        UIUtils.PlayTweenGroup(this.gameObject, 2, false, false); // deactivate player2 turn back to normal
        UIUtils.PlayTweenGroup(this.gameObject, 20, false, false); // deactivate player1 turn back to normal
        UIUtils.PlayTweenGroup(this.gameObject, 21, false, false); // deactivate player2 turn back to normal
        UIUtils.PlayTweenGroup(this.gameObject, 9, false, false); // deactive waiting glow

        SharedUtils.SetActiveUI(groupPlayer1Turn, false);
        SharedUtils.SetActiveUI(groupWaitingForPlayer, false);
        SharedUtils.SetActiveUI(groupPlayer2Turn, false);// deactive player turn trays
        SharedUtils.SetActiveUI(groupPlayerLeftGame, false);

        //activate endgame popup
        FourGemEndGamePopUp script = groupEndGamePopup.GetComponent("FourGemEndGamePopUp") as FourGemEndGamePopUp;
        // script is found by its type name string, so groupEndGamePopup must carry a
        // FourGemEndGamePopUp component for these label writes to work.
        script.labelClose.text = LocalizationChartData.GetString("2554");
        PlaySound(roundResultSFX);

        // Only result types 0, 1 and 2 set the result text; any other value leaves the label with
        // whatever text it already had.
        switch (inResultType)
        {
            case 2: script.labelRoundResult.text = LocalizationChartData.GetString("19800");//player left game
                    break;
            case 1: script.labelRoundResult.text = LocalizationChartData.GetString("17646");//draw
                    break;
            case 0: script.labelRoundResult.text = LocalizationChartData.GetString("17828");//you won
                    break;
        }


        
        script.labelGemsEarned.text = LocalizationChartData.GetString("17647");// gem num

        // The gem counter is a UI_Tick on the number label: its m_max becomes the gems won and
        // Reset restarts it, so a result of 0 gems sets a maximum of 0.
        UI_Tick tick = script.labelNumGems.GetComponent<UI_Tick>();
        tick.m_max = inGemsWon;
        tick.Reset();

        SharedUtils.SetActiveUI(groupEndGamePopup, true);
        UIUtils.PlayTweenGroup(this.gameObject, 3, true);
    }

    /// <summary>
    /// isMyTurn decides the flashing: with true, groups 1 and 20 get true and groups 2 and 21 get
    /// false, and with false the values swap. inPlayerTurn only picks which tray is shown.
    /// </summary>
    public void ActivatePlayerTurn(int inPlayerTurn, bool isMyTurn)
    {
        //turn off everything, then play player turn label
        UIUtils.PlayTweenGroup(this.gameObject, 9, false); // deactive waiting glow

        UIUtils.PlayTweenGroup(this.gameObject, 1, isMyTurn); // my turn flashing
        UIUtils.PlayTweenGroup(this.gameObject, 2, !isMyTurn); // other player flashing

        //numgems
        UIUtils.PlayTweenGroup(this.gameObject, 20, isMyTurn);
        UIUtils.PlayTweenGroup(this.gameObject, 21, !isMyTurn);

        
        SharedUtils.SetActiveUI(groupWaitingForPlayer, false);
        SharedUtils.SetActiveUI(groupPlayer1Turn, false);
        SharedUtils.SetActiveUI(groupPlayer2Turn, false);

        // Only the value 1 selects the player-one tray; 2, 0 or any other number falls through to
        // the player-two tray.
        if (inPlayerTurn == 1)
        {
            SharedUtils.SetActiveUI(groupPlayer1Turn, true);
            UIUtils.PlayTweenGroup(this.gameObject, 4, true);//start your activation
            UIUtils.PlayTweenGroup(this.gameObject, 4, false);
        }
        else
        {
            
            SharedUtils.SetActiveUI(groupPlayer2Turn, true);
            UIUtils.PlayTweenGroup(this.gameObject, 5, true);//start your activation
            UIUtils.PlayTweenGroup(this.gameObject, 5, false);
        }
    }

    /// <summary>
    /// Shows the player-left panel with whatever text its labels already hold, using the same tween
    /// group 6 as PlayerLeft.
    /// </summary>
    public void BtnClicked_TestPlayerToggle()
    {
        SharedUtils.SetActiveUI(groupPlayerLeftGame, true);
        UIUtils.PlayTweenGroup(this.gameObject, 6, true);//player left activation
        UIUtils.PlayTweenGroup(this.gameObject, 6, false);//player left activation

    }

   

    /// <summary>
    /// The player number is used directly as the tween group id, so 1 and 2 reach the same groups 1
    /// and 2 that ActivatePlayerTurn plays.
    /// </summary>
    public void PlayerTurn(int inPlayer, bool inBool)
    {
        UIUtils.PlayTweenGroup(this.gameObject, inPlayer, inBool);
    }

    /// <summary>
    /// Closes the instructions panel the same way BtnClicked_CloseInstructions does, including
    /// stopping the looping sound, but sends no ready message and leaves the close button hidden.
    /// </summary>
    public void PlayerLeft(string inText)
    {
        HideCloseButton();

        if (groupHowToPlay.activeSelf)
        {
            _game.StopUILoopingSound();
            SharedUtils.SetActiveUI(groupHowToPlay, false);
        }

      
            // The same text goes to both label layers so they stay in step.
            labelPlayerLeftGameFG.text = inText;
            labelPlayerLeftGameBG.text = inText;
            SharedUtils.SetActiveUI(groupPlayerLeftGame, true);
            UIUtils.PlayTweenGroup(this.gameObject, 6, true);//player left activation
            UIUtils.PlayTweenGroup(this.gameObject, 6, false);//player left activation
    }
}
