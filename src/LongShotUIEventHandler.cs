/*
 * Routes popup button presses to the long-shot game manager by popup type: green restarts or shows
 * results, red exits, and X resumes from the pause alert. Any other popup type does nothing.
 */
using UnityEngine;

public class LongShotUIEventHandler : MiniGameUIActions
{
    LongShotGameManager gameManager;

    public void Start()
    {
        // Every button handler uses this cached manager, so no button may fire before Start has
        // run.
        gameManager = (LongShotGameManager)MiniGameBase.instance;
    }

    public override void ButtonGreen(MiniGamePopupType inType)
    {
        if (inType == MiniGamePopupType.AlertChoiceX)
            gameManager.ResetGame();
        else if (inType == MiniGamePopupType.ResultSingleRound)
            gameManager.ResetGame();
        else if (inType == MiniGamePopupType.ResultSingleRoundFunFact)
            gameManager.ShowResults();

    }

    public override void ButtonRed(MiniGamePopupType inType)
    {
        if (inType == MiniGamePopupType.AlertChoiceX)
            gameManager.ExitGame();
        else if (inType == MiniGamePopupType.ResultSingleRound)
            gameManager.ExitGame();
    }

    public override void ButtonX(MiniGamePopupType inType)
    {
        if (inType == MiniGamePopupType.AlertChoiceX)
            gameManager.UnpauseGame();
    }
}
