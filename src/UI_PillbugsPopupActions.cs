/*
 * Maps popup buttons to manager actions, and every button first unpauses. Green plays the next
 * level, opens the results after a fun-fact popup, or replays. Blue opens level select. Red exits
 * only for one popup type, and X only unpauses. Start routes popups to the mini-game UI camera.
 */
using UnityEngine;

public class UI_PillbugsPopupActions : MiniGameUIActions 
{
    PillBugsGameManager _game;

    void Start()
    {
        _game = (PillBugsGameManager)MiniGameBase.instance;
        MiniGamePopupUIManager.UseMiniGameUICamera(true);
    }

    public override void ButtonGreen(MiniGamePopupType inType)
    {
        // Play Next Level Handling
        _game.UnPause();
        if(inType == MiniGamePopupType.ResultMultiLevelNoQuit)
        {
            SharedUtils.PlaySound("18145");
            _game.PlayNextLevel();
        }
        else if(inType == MiniGamePopupType.ResultSingleRoundFunFact)
        {
            // show the results UI now that the FunFact is closing
            _game.OpenUI( PillBugsGameManager.EUI.RESULTS );
        }
        else
        {
            _game.Replay();
        }
    }

    public override void ButtonBlue(MiniGamePopupType inType)
    {
        _game.UnPause();
        _game.OpenUI(PillBugsGameManager.EUI.LEVEL_SELECT);
    }

    public override void ButtonRed(MiniGamePopupType inType)
    {       
        _game.UnPause();
        if(inType == MiniGamePopupType.ResultMultiLevelFunFactHoriz)
        {
            _game.ExitGame();
        }
    }

    public override void ButtonX(MiniGamePopupType inType)
    {
        _game.UnPause();
    }
}
