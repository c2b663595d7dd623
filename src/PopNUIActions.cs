/*
 * Handles the close-confirmation popup that PopNUIManager opens: either button unpauses the game,
 * and the confirm button then exits it.
 */
using UnityEngine;

public class PopNUIActions : MiniGameUIActions 
{
	private PopNGameManager _game;
	
	private void Start()
	{
		_game = (PopNGameManager)MiniGameBase.instance;
	}
	
	private void PopupClosed()
	{
		_game.UnPause();
	}
	
	public override void ButtonGreen(MiniGamePopupType inType)
	{
		PopupClosed();
		_game.ExitGame();
	}
	
	public override void ButtonRed(MiniGamePopupType inType)
	{
		PopupClosed();
	}
}
