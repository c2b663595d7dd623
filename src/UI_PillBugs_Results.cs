/*
 * Settles a finished level. The total is the per-pill-bug bonus from balance data times the
 * pill-bug count, plus the score. The gems are that total times a rate from balance data, rounded.
 * Gems are granted before the outcome is checked, so a failed level still pays. Failure shows the
 * retry popup. Success saves the unlock, high score, bug hits and gold bugs, then shows the result
 * popup.
 */
using UnityEngine;

public class UI_PillBugs_Results : MiniGameObject
{
    PillBugsGameManager _gameManager;
    
    void OnEnable()
    {
        /* Disable the fireworks when the results show on screen */
        UI_PillBugs_HUD.instance.playFireworks = false;
    }

    public void Results()
    {        
        _gameManager = MiniGameBase.instance as PillBugsGameManager;
        MiniGameBalanceDef balanceDef = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("17985", true);
        int bonusPerPill = balanceDef.Int;
        // Example: a bonus of 10 with 25 pill bugs and a score of 500 gives 750; a gem rate of
        // 0.02 then gives 15 gems.
        bonusPerPill *= _gameManager.pillBugs;
        int totalScore = bonusPerPill + _gameManager.score;

        MiniGameBalanceDef gemBonusDef = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("17975", true);
        float gemsEarned = totalScore * gemBonusDef.Float;

        _gameManager.GiveGems( Mathf.RoundToInt(gemsEarned) );

        Dbg.Log(_gameManager.pillBugs);
        Dbg.Log(bonusPerPill);
        Dbg.Log(_gameManager.score);
        Dbg.Log(totalScore);
        
        if(_gameManager.winCondition == MiniGameBase.EWinCondition.FAILURE)
        {   
            MiniGamePopupUIManager.PopupAlertChoiceRetryMenu(null, null, null);
        }
        else if(_gameManager.winCondition == MiniGameBase.EWinCondition.SUCCESS)
        {                    
            string strUnlock = LocalizationChartData.GetString("27081");
            string unlock = string.Format(strUnlock, _gameManager.levelName);

            // Read before SetHighScore, so the new-high-score flag compares against the old value.
            int priorHighScore = MiniGameUserData.PillBugs.GetHighScore(_gameManager.levelOrder);

            int nextLevel = (_gameManager.levelOrder + 1);                    
            // Max keeps the session count from falling when an earlier level is replayed.
            _gameManager.sessionUnlockedLevelCount = Mathf.Max(_gameManager.sessionUnlockedLevelCount, nextLevel);
            
            /* Update the saved level progress */
            MiniGameUserData.PillBugs.SetLevelUnLockedCount(nextLevel);
            MiniGameUserData.PillBugs.SetHighScore(_gameManager.levelOrder, totalScore);
            MiniGameUserData.PillBugs.IncrementBugsHitCount(_gameManager.pegsHit);
            MiniGameUserData.PillBugs.SetGoldBugCount(_gameManager.levelOrder, _gameManager.goldPegsHit);                        

            // show "New High Score" messaging to the user if they hit a new High Score
            MiniGamePopupUIManager.PopupResultMultiLevel(Mathf.RoundToInt(gemsEarned), totalScore, totalScore > priorHighScore, unlock, false);
        }
    }
}
