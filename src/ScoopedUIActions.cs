/*
 * Popup buttons: both unpause the game, and the green one also exits it.
 */
using UnityEngine;

public class ScoopedUIActions : MiniGameUIActions
{
	private ScoopedGameManager _game;

	private void Start()
	{
		_game = (ScoopedGameManager)ScoopedGameManager.instance;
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
