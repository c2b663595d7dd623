/*
 * Shows and hides the matching cube game's widgets and popups in step with the game manager. The
 * game manager opens the instructions, hides the waiting group when a round starts, and shows the
 * player-left notice and the end-of-game summary. Closing the instructions, by button or by
 * PlayGame's five-second timer, shows the waiting group and the close button, stops the
 * instructions sound and sends the ready action. Start finds the game manager and hides the
 * popups.
 */
using UnityEngine;

public class MatchingCubeUIManager : MonoBehaviour
{
    public UIRoot uiRoot;
    public Camera uiCamera;    
    public UIButton closeButton;
    public UIButton closeSummaryButton;

    public UILabel labelPlayer1Matches;
    public UILabel labelPlayer2Matches;

    public UILabel labelPlayer1;
    public UILabel labelPlayer2;

    public UILabel labelEndGameMessage;

    public UILabel labelMatchesFound;
    public UILabel labelMatchesFoundNum;
    public UILabel labelGemsEarned;
    public UILabel labelGemsEarnedNum;
    public UILabel labelCloseSummaryButton;
    public GameObject groupEndGamePopup;
    public GameObject groupHowToPlayPopup;
    public UILabel labelHowToPlay;
    public UILabel labelInstructions;
    public UILabel labelPlayerLeftFG;
    public UILabel labelPlayerLeftBG;
    public GameObject groupPlayerLeft;
    public UIButton closeHowToPlayButton;    

    public UILabel labelWaitingForPlayerFG;
    public UILabel labelWaitingForPlayerBG;    
    public GameObject groupWaitingForPlayer;

    public GameObject groupPlayAgainPopup;
    public UILabel labelPlayAgainHeader;
    public UILabel labelPlayAgainBodyText;
    public UIButton playAgainYesButton;
    public UILabel playAgainYesLabel;
    public UIButton playAgainNoButton;
    public UILabel playAgainNoLabel;

    MatchingCubeGameManager _game;
    void Start()
    {
        _game = MiniGameBase.instance as MatchingCubeGameManager;
        ResetUI();
    }

    //-------------------------------------------------------------
    // Reset UI
    //-------------------------------------------------------------
    public void ResetUI()
    {
        // Called from Start; the close button stays hidden until the instructions close.
        HideCloseButton();
        SharedUtils.SetActiveUI(this.groupEndGamePopup, false);
        SharedUtils.SetActiveUI(this.groupPlayerLeft, false);
    }

    //-------------------------------------------------------------
    // Event Action
    //-------------------------------------------------------------
    public void BtnClicked_Closed()
    {
        // Leaves at once, without confirmation.
        _game.ExitGame();
    }    

    public void BtnClicked_TryClose()
    {
        string message = LocalizationChartData.GetString("27069");
        string yes = LocalizationChartData.GetString("2550");
        string no = LocalizationChartData.GetString("2551");

        // Asks for confirmation with a localized yes/no choice instead of leaving directly.
        MiniGamePopupUIManager.PopupAlertChoice(message, yes, no);
    }

    public void BtnClicked_CloseInstructions()
    {
        // This guard makes it run once: the manual button and PlayGame's five-second auto-close
        // can both call it, and only the first call sends ready.
        if (groupHowToPlayPopup.activeSelf)
        {
            SharedUtils.SetActiveUI(groupHowToPlayPopup, false);
            showWaitingForPlayer();
            ShowCloseButton();
            _game.stopHowToPlayAudio();
            MinigameXtHandler.SendMessage(_game.miniGameID, new string[] { "ready" });
        }
    }

    //-------------------------------------------------------------
    // Close button
    //-------------------------------------------------------------
    public void HideCloseButton()
    {
        closeButton.gameObject.SetActive(false);
    }

    public void ShowCloseButton()
    {
        closeButton.gameObject.SetActive(true);
    }

    //-------------------------------------------------------------
    // EndGame Popup
    //-------------------------------------------------------------    
    public void ActivateEndGamePopup(int inResultType, int inGemsWon, int inMatches)
    {
        HideCloseButton();

        UIUtils.PlayTweenGroup(base.gameObject, 1, false, false);
        UIUtils.PlayTweenGroup(base.gameObject, 2, false, false);
        
        MatchingCubeEndGamePopUp endGamePopUp = groupEndGamePopup.GetComponent("MatchingCubeEndGamePopUp") as MatchingCubeEndGamePopUp;

        endGamePopUp.labelClose.text = LocalizationChartData.GetString("2554");

        // inResultType follows HandleEndGame's values: 2 for a tie, 1 for a win, 0 for a loss. Any
        // other value leaves the header unchanged.
        switch (inResultType)
        {
            case 2:
                endGamePopUp.labelRoundResult.text = LocalizationChartData.GetString("19800");
                break;

            case 1:
                endGamePopUp.labelRoundResult.text = LocalizationChartData.GetString("17646");
                break;

            case 0:
                endGamePopUp.labelRoundResult.text = LocalizationChartData.GetString("17828");
                break;
        }


        UI_Tick gemsCount = endGamePopUp.labelNumGems.GetComponent<UI_Tick>();
		UI_Tick matchCount = endGamePopUp.labelNumMatches.GetComponent<UI_Tick>();

        endGamePopUp.labelGemsEarned.text = LocalizationChartData.GetString("17647");
        // Each counter gets its target, the gems won or the local player's matches, and is reset
        // before the popup becomes visible.
        gemsCount.m_max = inGemsWon;
        gemsCount.Reset();

        endGamePopUp.labelMatchesFound.text = LocalizationChartData.GetString("19924");
        matchCount.m_max = inMatches;
        matchCount.Reset();

        // Activated only after the labels and counters are set.
        SharedUtils.SetActiveUI(groupEndGamePopup, true);

        UIUtils.PlayTweenGroup(base.gameObject, 3, true, true);           
    }

    //-------------------------------------------------------------
    // Player Left
    //-------------------------------------------------------------
    public void PlayerLeft(string inText)
    {
        // The opponent can leave at any phase, so the countdown, instructions and waiting groups
        // are all cleared first.
        MiniGamePopupUIManager.Hide321Countdown();
        SharedUtils.SetActiveUI(this.groupHowToPlayPopup, false);
        SharedUtils.SetActiveUI(this.groupWaitingForPlayer, false);
        // Both labels receive the same text.
        labelPlayerLeftFG.text = inText;
        labelPlayerLeftBG.text = inText;
        SharedUtils.SetActiveUI(this.groupPlayerLeft, true);
        UIUtils.PlayTweenGroup(base.gameObject, 6, true, true);
        UIUtils.PlayTweenGroup(base.gameObject, 6, false, true);
    }

    //-------------------------------------------------------------
    // How to Play
    //-------------------------------------------------------------
    public void showHowToPlay()
    {
        labelInstructions.text = LocalizationChartData.GetString("18995");
        SharedUtils.SetActiveUI(this.groupHowToPlayPopup, true);
        UIUtils.PlayTweenGroup(base.gameObject, 7, true, true);
    }

    public void showWaitingForPlayer()
    {
        SharedUtils.SetActiveUI(this.groupWaitingForPlayer, true);
        UIUtils.PlayTweenGroup(base.gameObject, 8, true, true);
    }

    /// <summary>
    /// Called when the round message arrives.
    /// </summary>
    public void hideWaitingForPlayer()
    {
        SharedUtils.SetActiveUI(this.groupWaitingForPlayer, false);
    }
};
