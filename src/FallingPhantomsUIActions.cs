/*
 * Handles the buttons of the mini game's popups. Every button first runs OnPopupClosed, which
 * unpauses the game and shows the close and new game buttons again. After that, green either
 * finishes the fun fact step or replays, and red exits the game.
 */
using UnityEngine;

public class FallingPhantomsUIActions : MiniGameUIActions
{
    private FallingPhantomsGameManager _game;
    private FallingPhantomsUIManager _ui;

    void Start()
    {
        _game = (FallingPhantomsGameManager)MiniGameBase.instance;
        if( _game )
        {
            _ui = _game.uiManager;
        }
    }

    private void OnPopupClosed()
    {
        _game.UnPause();
        _ui.ShowCloseButton();
        _ui.newGameButton.gameObject.SetActive(true);
    }

    public override void ButtonGreen(MiniGamePopupType inType)
    {
        OnPopupClosed();
        if (inType == MiniGamePopupType.ResultSingleRoundFunFact)
        {
            _game.OnFactsDone();
        }
        else
        {
            _ui.BtnClicked_Replay();
        }
    }

    public override void ButtonRed(MiniGamePopupType inType)
    {
        OnPopupClosed();
        if( _ui )
        {
            _ui.BtnClicked_Closed();
        }
    }

    public override void ButtonX(MiniGamePopupType inType)
    {
        OnPopupClosed();
    }

}
