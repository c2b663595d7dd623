/*
 * Routes the popup's green, red and X buttons to the Overflow game manager and UI manager. The
 * action depends on the popup type, and both references are looked up in Start.
 */
using UnityEngine;

public class OverflowUIActions : MiniGameUIActions {
	private OverflowGameManager _game = null;
	private OverflowUIManager _ui = null;

	void Start() {
		_game = MiniGameBase.instance as OverflowGameManager;
		if (_game) {
			_ui = _game.uiManager;
		}
	}

    public override void ButtonGreen(MiniGamePopupType inType) {
        switch (inType) {
            case MiniGamePopupType.ResultSingleRound:
            case MiniGamePopupType.ResultSimplePVP:
                _ui.BtnClicked_NextLevel();
                break;
            case MiniGamePopupType.AlertChoice:
                _ui.BtnClicked_YesRetry();
                break;
            // The X-style choice popup pauses the game, so the game is unpaused here before the
            // retry.
            case MiniGamePopupType.AlertChoiceX:
                // unpause
                _game.UnPause();
				_ui.BtnClicked_YesRetry();
                break;
            case MiniGamePopupType.ResultSingleRoundFunFact:
                _game.OnFactsDone();
                break;
        }
    }

    public override void ButtonRed(MiniGamePopupType inType) {
        switch (inType) {
            case MiniGamePopupType.ResultSingleRound:
                _ui.BtnClicked_Close();
                break;
            case MiniGamePopupType.AlertChoiceX:
            case MiniGamePopupType.AlertChoice:
                _ui.BtnClicked_Close();
                break;
        }
    }

    /// <summary>
    /// After the base handling, X always unpauses the game, but it closes the UI only on the simple
    /// PvP result popup.
    /// </summary>
    public override void ButtonX(MiniGamePopupType inType) {
        base.ButtonX(inType);
        _game.UnPause();
        if (inType == MiniGamePopupType.ResultSimplePVP)
            _ui.BtnClicked_Close();
    }
}
