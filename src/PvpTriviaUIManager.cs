using UnityEngine;

/// <summary>
/// Drives the trivia screen; the game manager calls in for each phase and tween callbacks call back
/// out to the manager and server.
/// </summary>
public class PvpTriviaUIManager : MonoBehaviour {
	public UIRoot 				uiRoot;
	public Camera 				uiCamera;
	public UIButton				closeButton;
	private PvpTriviaGameManager _game;
	
	public GameObject	groupPlayerLeftGame;    
	public UILabel 		labelPlayerLeftGameFG;    
	public UILabel 		labelPlayerLeftGameBG;     
	
	public UILabel 		labelRoundResult;	// Label text for: "Player 1 Wins the Round!" "Game is a Tie!" etc.
	public UILabel 		labelGemsEarned;	// Label text for: "GEMS EARNED"
	public UILabel 		labelGems;			// This holds the number of gems earned at the end of game score popup.
	public UILabel 		labelBtnClose;		// Text title for close game button. 
	public GameObject 	groupEndGamePopup;	// Contains all UI specific to: Player 1 Wins the Round!    

	public GameObject 	groupHowToPlay;
	public UILabel 		labelHowToPlayTitle;
	public UILabel 		labelInstructions;

	public GameObject 	groupDraw;       
	public UILabel 		labelDrawFG;         
	public UILabel 		labelDrawBG;         
    
	public UILabel 		labelWaitingForPlayerFG;
	public UILabel 		labelWaitingForPlayerBG;
	public GameObject 	groupWaitingForPlayer;

	public UILabel 		labelWaitingForPlayerFG_answerQ;
	public UILabel 		labelWaitingForPlayerBG_answerQ;
	public GameObject 	groupWaitingForPlayer_answerQ;

	public UILabel 		labelPlayer1Score;
	public UILabel 		labelPlayer2Score;
	
	public UILabel labelQuestionNumberFG, labelQuestionNumberBG;
	public UILabel labelTheQuestion;

	public UIButton 	answerOneButton, answerTwoButton, answerThreeButton;
	public UILabel		answerOneLabel,  answerTwoLabel,  answerThreeLabel;

	public GameObject 	groupQuestions;

	public GameObject 	groupTimer;    
	public UILabel 		labelTimeFG;    
	public UILabel 		labelTimeBG; 

	public GameObject 	groupAnswerReaction01;
	public UISprite spriteCorrect01, spriteIncorrect01;
	public UISprite spriteCorrect01_highlight, spriteIncorrect01_highlight;
	public GameObject 	groupAnswerReaction02;
	public UISprite spriteCorrect02, spriteIncorrect02;
	public UISprite spriteCorrect02_highlight, spriteIncorrect02_highlight;
	public GameObject 	groupAnswerReaction03;
	public UISprite spriteCorrect03, spriteIncorrect03;
	public UISprite spriteCorrect03_highlight, spriteIncorrect03_highlight;

	public GameObject groupGemBonus;
	public UILabel labelGemBonus;
    
    // Exit Game Confirmation
    public GameObject groupExitConfirmation;
    public UILabel labelExitConfirmationHeader;
    public UILabel labelExitConfrimationBodyText;
    public UIButton buttonExitYes;
    public UILabel labelButtonYes;
    public UIButton buttonExitNo;
    public UILabel labelButtonNo;
    
    // Play Again Confirmation
    public GameObject groupPlayAgain;
    public UILabel labelPlayAgainHeader;
    public UILabel labelPlayAgainBodyText;
    public UIButton buttonPlayAgainYes;
    public UILabel labelPlayAgainYes;
    public UIButton buttonPlayAgainNo;
    public UILabel labelPlayAgainNo;

	private int _answerIndex;
    
    
    // Use this for initialization
	void Start () 
	{
        // Null if the running minigame is not a PvpTriviaGameManager; every later call through
        // _game then throws.
        _game = MiniGameBase.instance as PvpTriviaGameManager;
		ResetUI();
	}

    // Make sure UI is in proper state on game start.
	public void ResetUI()
    {
        // Also hides the exit confirmation, so a fresh game never starts with that prompt open.
        HideCloseButton();
        
        SharedUtils.SetActiveUI(groupEndGamePopup, false);
        
        SharedUtils.SetActiveUI(groupPlayerLeftGame, false);
        
        SharedUtils.SetActiveUI(groupWaitingForPlayer, false);
        SharedUtils.SetActiveUI(groupWaitingForPlayer_answerQ, false);
    }
		
    public void BtnClicked_Closed()
    {
        HideCloseButton();
        
        SharedUtils.SetActiveUI(groupExitConfirmation, true);
        
        // Tween group 13 animates the exit confirmation in.
        UIUtils.PlayTweenGroup(this.gameObject, 13, true, true);
    }
    
    public void btnClicked_Closed_yes()
    {
        _game.ExitGame();
    }
    
    public void btnClicked_Closed_no()
    {
        SharedUtils.SetActiveUI(groupExitConfirmation, false);
        ShowCloseButton();
    }

	/// <summary>
	/// Runs only while the how-to-play panel is open, so a repeated click cannot send "ready"
	/// twice.
	/// </summary>
	public void BtnClicked_CloseInstructions()
	{
		if (groupHowToPlay.activeSelf)
        {
			SharedUtils.SetActiveUI(groupHowToPlay, false);

			// Both waiting groups share one localized string, copied to foreground and background
			// labels.
			labelWaitingForPlayerFG.text = LocalizationChartData.GetString("17573");
			labelWaitingForPlayerBG.text = labelWaitingForPlayerFG.text;
			
			labelWaitingForPlayerFG_answerQ.text = labelWaitingForPlayerFG.text;
			labelWaitingForPlayerBG_answerQ.text = labelWaitingForPlayerFG.text;
			
			SharedUtils.SetActiveUI(groupWaitingForPlayer, true);
			UIUtils.PlayTweenGroup(this.gameObject, 9, true, true);

			// Tells the server this player has read the instructions; the close button appears
			// only after this.
			MinigameXtHandler.SendMessage(_game.miniGameID, "ready");
        
            ShowCloseButton();
		}
	}

	public void HideCloseButton()
	{
        SharedUtils.SetActiveUI(groupExitConfirmation, false);
		closeButton.gameObject.SetActive(false);
	}

	public void ShowCloseButton()
	{
		closeButton.gameObject.SetActive(true);
	}

	public void PlaySound( string inDefine )
	{
		if ( null != AudioManager.instance )
		{
			AudioManager.instance.PlaySound(inDefine);
		}	
	}
	
	/// <summary>
	/// Server startup swaps the waiting panel for the question board.
	/// </summary>
	public void ReceivedStartup()
	{
		SharedUtils.SetActiveUI(groupWaitingForPlayer, false);	
		SharedUtils.SetActiveUI(groupQuestions, true);
		UIUtils.PlayTweenGroup(this.gameObject, 50, true, true);
		
		PlaySound( _game.PvpTrivSignLrgeEnterSFX );
    }
    
    /// <summary>
    /// qNum and qTotal show as "qNum / qTotal", e.g. 3 and 10 give "3 / 10".
    /// </summary>
    public void ActivateQuestion(	int qTotal, int qNum, string qId, 
			string a1Id, string a2Id, string a3Id)
    {
        // Reset animation states after every question.
    	UITweener[] tweens = this.gameObject.GetComponentsInChildren<UITweener>();
    	// Groups 70, 60 and 65 must be rewound before replay, or a finished tween would play from
    	// its end state and show nothing.
    	foreach(UITweener tween in tweens)
    	{
    		if (tween.tweenGroup == 70 || tween.tweenGroup == 60 || tween.tweenGroup == 65)
    		{
    			tween.ResetToBeginning();
    		}
    	}
		
		SharedUtils.SetActiveUI(groupTimer, true);
		UIUtils.PlayTweenGroup(this.gameObject, 70, true, true);		// Play timer bar animations

		UIUtils.PlayTweenGroup(this.gameObject, 60, true, true);		// Play question answer board animations
		UIUtils.PlayTweenGroup(this.gameObject, 65, true, true); 	// Play question text animations

		PlaySound( _game.PvpTrivClockEnterSFX );
		PlaySound( _game.PvpTrivQuestnEnterSFX );

		// Update text elements
		labelQuestionNumberFG.text	= qNum.ToString() + " / " + qTotal.ToString();
		labelQuestionNumberBG.text	= labelQuestionNumberFG.text;
		
		labelTheQuestion.text		= LocalizationChartData.GetString(qId);
		
		answerOneLabel.text 			= LocalizationChartData.GetString(a1Id);
		answerTwoLabel.text 			= LocalizationChartData.GetString(a2Id);
		answerThreeLabel.text		= LocalizationChartData.GetString(a3Id);

		SharedUtils.SetActiveUI(groupQuestions, true);
		UIUtils.PlayTweenGroup(this.gameObject, 51, true, true);		// Play question board fade in animations
    }
    
	public void btnClicked_closeEndGamePopup()
	{
		_game.ExitGame();
	}
	
	/// <summary>
	/// inResultType: 2 is a tie, 1 player 1 won, 0 player 2 won; any other value leaves the result
	/// label unchanged.
	/// </summary>
	public void ActivateEndGamePopup(int inResultType, int inGemsWon, bool allAnsweredCorrect)
	{
		_game.StopMusic();
		HideCloseButton();
		
		UIUtils.PlayTweenGroup(this.gameObject, 1, false, false);		//	Fade OUT UI elements in screen
		UIUtils.PlayTweenGroup(this.gameObject, 2, false, false);		//	Hide Flare
		UIUtils.PlayTweenGroup(this.gameObject, 20, false, false);	//	Hide Barn UI
		UIUtils.PlayTweenGroup(this.gameObject, 21, false, false);	//	Hide Barn UI
		UIUtils.PlayTweenGroup(this.gameObject, 9, false, false);		//	Hide waiting for other player UI
		UIUtils.PlayTweenGroup(this.gameObject, 50, false, false);	//	Hide question UI
		UIUtils.PlayTweenGroup(this.gameObject, 70, false, false);	//	Hide timer UI
		SharedUtils.SetActiveUI(groupWaitingForPlayer, false);		// Turn off Waiting FG and Waitng BG 
		SharedUtils.SetActiveUI(groupWaitingForPlayer_answerQ, false);// Turn off Waiting FG and Waitng BG
		SharedUtils.SetActiveUI(groupPlayerLeftGame, false);			// Turn off popup that player left the game.

		PlaySound( _game.PvpTrivSignLrgeExitSFX );
		
		// Throws if the popup object lacks a PvpTriviaEndGamePopUp component.
		PvpTriviaEndGamePopUp script = groupEndGamePopup.GetComponent("PvpTriviaEndGamePopUp") as PvpTriviaEndGamePopUp;
		
		script.labelClose.text = LocalizationChartData.GetString("2554");		// Close button text: "Done"
		
		// Display text representing result of the game. (Player 1 Wins the Round!)
		switch(inResultType)
		{
            // Tie
            case 2:           
                script.labelRoundResult.text = LocalizationChartData.GetString("19800");
                break;
            // Player 1 Won
            case 1:
                script.labelRoundResult.text = LocalizationChartData.GetString("17646");
                break;
            // Player 2 Won
			case 0:
                script.labelRoundResult.text = LocalizationChartData.GetString("17828");
				break;	
		}

		script.labelGemsEarned.text = LocalizationChartData.GetString("17647");			// Label Text For [GEMS EARNED]
		
		// Animate counter to show player how many gems they earned.
		UI_Tick gems = script.labelNumGems.GetComponent<UI_Tick>();
		// The tick counter counts up to inGemsWon after Reset; the max must be set before Reset.
		gems.m_max = inGemsWon;
		gems.Reset();

		SharedUtils.SetActiveUI(groupEndGamePopup, true);
		UIUtils.PlayTweenGroup(this.gameObject, 3, true, true);
		
		// Bonus banner shows only when every question was answered correctly.
		if (allAnsweredCorrect)
		{
			SharedUtils.SetActiveUI(groupGemBonus, true);
			UIUtils.PlayTweenGroup(this.gameObject, 100, true, true);
		}
	}

	public void PlayerLeft(string inText)
	{
		SharedUtils.SetActiveUI(groupWaitingForPlayer, false);
		SharedUtils.SetActiveUI(groupWaitingForPlayer_answerQ, false);

        HideCloseButton();
        
		if (groupHowToPlay.activeSelf)
		{
			SharedUtils.SetActiveUI(groupHowToPlay, false);
		}

		labelPlayerLeftGameFG.text = inText;
		labelPlayerLeftGameBG.text = inText;
	
		SharedUtils.SetActiveUI(groupPlayerLeftGame, true);
		// Group 6 is played forward then backward, so the notice fades in and straight back out.
		UIUtils.PlayTweenGroup(this.gameObject, 6, true, true);		//	Fade in player left game popup
		UIUtils.PlayTweenGroup(this.gameObject, 6, false, true);		//	Fade out player left game popup

		UIUtils.PlayTweenGroup(this.gameObject, 50, false, false);	//	Hide question UI
		UIUtils.PlayTweenGroup(this.gameObject, 70, false, false);	//	Hide timer UI
		SharedUtils.SetActiveUI(groupWaitingForPlayer, false);		// Turn off Waiting FG and Waitng BG
		SharedUtils.SetActiveUI(groupWaitingForPlayer_answerQ, false);// Turn off Waiting 2 FG and Waitng 2 BG
	}

	/// <summary>
	/// Called when the question frame tween ends; tells the server this client can take the next
	/// question.
	/// </summary>
	public void QuestionFrameAnimationComplete()
	{
		MinigameXtHandler.SendMessage(_game.miniGameID, "ready");
	}

	/// <summary>
	/// Groups 51 and 52 are rewound so the next question's fade and score tweens start from the
	/// beginning.
	/// </summary>
	public void QuestionAnswerSlideOutComplete()
	{
		SharedUtils.SetActiveUI(groupAnswerReaction01, false); 	// Hide "Correct" or "Incorrect labels"
		SharedUtils.SetActiveUI(groupAnswerReaction02, false);	// Hide "Correct" or "Incorrect" labels
		SharedUtils.SetActiveUI(groupAnswerReaction03, false);	// Hide "Correct" or "Incorrect" labels
		
		PlaySound( _game.PvpTrivQuestnExitSFX );

		UITweener[] tweens = this.gameObject.GetComponentsInChildren<UITweener>();
		foreach(UITweener tween in tweens)
		{
			if (tween.tweenGroup == 51) { tween.ResetToBeginning(); }		// Reset after slide out and fade.
		}
		
		foreach(UITweener tween in tweens)
		{
			if (tween.tweenGroup == 52) { tween.ResetToBeginning(); }
		}
		
		_game.ReadyForNextQuestion();
	}

	/// <summary>
	/// index is the chosen answer (0 to 2), answerIndex the correct one; other indexes show no mark
	/// but are still stored.
	/// </summary>
	public void QuestionAnswered(int index, int answerIndex)
	{
		UIUtils.PlayTweenGroup(this.gameObject, 70, false, true);			// Turn OFF timer bar animation
		
		PlaySound( _game.PvpTrivClocklExitSFX );
		
		SharedUtils.SetActiveUI(groupAnswerReaction01, false); 	// Hide "Correct" or "Incorrect labels"
		SharedUtils.SetActiveUI(groupAnswerReaction02, false);	// Hide "Correct" or "Incorrect" labels
		SharedUtils.SetActiveUI(groupAnswerReaction03, false);	// Hide "Correct" or "Incorrect" labels

		switch (index)
		{
			case 0:
				spriteCorrect01.enabled = index == answerIndex;
				spriteCorrect01_highlight.enabled = index == answerIndex;				
				
				spriteIncorrect01.enabled = !(index == answerIndex);
				spriteIncorrect01_highlight.enabled = !(index == answerIndex);
				
				SharedUtils.SetActiveUI(groupAnswerReaction01, true);
			break;

			case 1:
				spriteCorrect02.enabled = index == answerIndex;
				spriteCorrect02_highlight.enabled = index == answerIndex;				
				
				spriteIncorrect02.enabled = !(index == answerIndex);
				spriteIncorrect02_highlight.enabled = !(index == answerIndex);
				
				SharedUtils.SetActiveUI(groupAnswerReaction02, true);
			break;

			case 2:
				spriteCorrect03.enabled = index == answerIndex;
				spriteCorrect03_highlight.enabled = index == answerIndex;				
				
				spriteIncorrect03.enabled = !(index == answerIndex);
				spriteIncorrect03_highlight.enabled = !(index == answerIndex);
				
				SharedUtils.SetActiveUI(groupAnswerReaction03, true);
			break;
		}
		
		// Kept so the reaction tween callback can send this choice to the server.
		_answerIndex = index;

		UIUtils.PlayTweenGroup(this.gameObject, 55, true, true);			// Turn ON group to animate: "Correct" / "Incorrect" overlay
    }
    
    public void HandleAnswersComplete(int myScore, int theirScore)
	{ 
		labelPlayer1Score.text = myScore.ToString();
		labelPlayer2Score.text = theirScore.ToString();
		
		SharedUtils.SetActiveUI(groupWaitingForPlayer_answerQ, false);		// Turn OFF: "Waiting on Player 2 Group"

		UIUtils.PlayTweenGroup(this.gameObject, 52, true, true);			// Turn ON group to animate: "Player N Scores"
	}

    /// <summary>
    /// The answer is sent only after the reaction animation ends, not at the click.
    /// </summary>
    public void HandleAnswerReactionAnimationComplete()
    {
		SharedUtils.SetActiveUI(groupWaitingForPlayer_answerQ, true);	// Turn on waiting on player 2 to answer.
		UIUtils.PlayTweenGroup(this.gameObject, 99, true, true);
		
		PlaySound( _game.PvpTrivJamWaitSFX );

		MinigameXtHandler.SendMessage(_game.miniGameID, "question", _answerIndex.ToString());
		
		// Plays the fail cheer when the stored choice differs from the game's correct answer id.
		if (_answerIndex != _game._answerId)
		{
			PlaySound( _game.PvpTrivFailCheerSFX );
		}
   }
	
	public void TimerFlashPlaySound()
	{
		_game.TimerFlash();
	}
	
    public void HandleTimerTweenComplete()
	{
		_game.TimesUp();
    }
}
