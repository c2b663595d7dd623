/*
 * Popup button handlers: each unpauses the game manager first, then green restarts, red exits, and
 * X shows the close button; the popup type is not used.
 */
using UnityEngine;

public class HCMUIActions : MiniGameUIActions
{
    private HCMGameManager _game;

    void Start()
    {
        _game = (HCMGameManager) MiniGameBase.instance;
    }

    override public void ButtonGreen(MiniGamePopupType inType)
    {
        _game.UnPause();
        _game.RestartGame();
    }

    override public void ButtonRed(MiniGamePopupType inType)
    {
        _game.UnPause();
        _game.ExitGame();
    }

    override public void ButtonX(MiniGamePopupType inType)
    {
        _game.UnPause();
        _game.ShowCloseButton();
    }
}
