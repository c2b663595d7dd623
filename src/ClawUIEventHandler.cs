/*
 * Routes claw game popup buttons, where green exits the game and red cancels exiting, and switches
 * popups to the mini-game UI camera.
 */
using UnityEngine;

public class ClawUIEventHandler : MiniGameUIActions
{
	Claw3DGameManager gameManager;

	public void Start()
	{
		gameManager = (Claw3DGameManager)MiniGameBase.instance;
		
		MiniGamePopupUIManager.UseMiniGameUICamera(true);
	}
	
	public override void ButtonGreen (MiniGamePopupType inType)
	{
		gameManager.ExitGame();
	}

	public override void ButtonRed (MiniGamePopupType inType)
	{
		gameManager.CancelExit();
	}
}
