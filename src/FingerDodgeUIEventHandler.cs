/*
 * Routes popup button presses to the game manager by popup type. On the alert, green exits and red
 * returns to the start menu; on a single-round result, green restarts and red exits; on the
 * fun-fact result, green opens the results screen. Any other type does nothing.
 */
using UnityEngine;

public class FingerDodgeUIEventHandler : MiniGameUIActions
{
	FingerDodgeGameManager gameManager;

	public void Start()
	{
		gameManager = (FingerDodgeGameManager)FingerDodgeGameManager.instance;

		//Sets mini game camera to ignore the UI since 4 gem has one
		MiniGamePopupUIManager.UseMiniGameUICamera(true);
	}
	
	public override void ButtonGreen (MiniGamePopupType inType)
	{
		if(inType == MiniGamePopupType.AlertChoice)
		{
			gameManager.ExitGame();
		}
		else if(inType == MiniGamePopupType.ResultSingleRound)
		{
			gameManager.ResetGame();
		}
		else if(inType == MiniGamePopupType.ResultSingleRoundFunFact)
		{
			gameManager.SetResultsScreen();
		}
	}
	
	public override void ButtonRed (MiniGamePopupType inType)
	{
		if(inType == MiniGamePopupType.AlertChoice)
		{
			gameManager.ShowStartMenu();
		}
		else if(inType == MiniGamePopupType.ResultSingleRound)
		{
			gameManager.ExitGame();
		}
	}
}
