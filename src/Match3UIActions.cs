/*
 * Routes the standard minigame popup buttons. Each one first unpauses the game; green then
 * restarts the level, except on the simple result popup where it returns to level selection, blue
 * returns to level selection, and X exits.
 */
using UnityEngine;

public class Match3UIActions : MiniGameUIActions
{
    Match3GameManager _game;

    void Start()
    {
        _game = (Match3GameManager)MiniGameBase.instance;
    }

    void PopupClosed()
    {
        _game.UnPause();
    }

    override public void ButtonGreen(MiniGamePopupType inType)
    {
        PopupClosed();

        if (inType == MiniGamePopupType.ResultSimplePVP)
        {
            _game.GoToLevelSelection();
        }
        else
        {
            _game.RestartLevel();
        }
    }

    override public void ButtonBlue(MiniGamePopupType inType)
    {
        PopupClosed();
        _game.GoToLevelSelection();
    }

    override public void ButtonX(MiniGamePopupType inType)
    {
        PopupClosed();
        _game.ExitGame();
    }
}
