/*
 * One level button on the select screen. UpdateLevel reads the title from the manager's data at
 * levelOrder and shows the saved high score when it is above zero. It unlocks order 0 always, and
 * any other order when the prior one is recorded as unlocked. It shows the gold-bug group for
 * exactly three gold bugs. OnEnable refreshes only the score, and a click starts the level only
 * when it is unlocked.
 */
using UnityEngine;

public class UI_PillBugs_Level : MonoBehaviour
{
    public UIButton levelButton;
    public UISprite spriteBackground;
    public UILabel labelLevel;
    public UILabel labelScore;

    // different groups for objects when the level is unlocked or not
    public GameObject groupUnlocked;

    public GameObject groupGoldbug;

    public int levelIndex;
    public int levelOrder;
    
    PillBugsData.GameData _gameData;

    bool _unlocked;

    public void BtnClicked_Level()
    {
        // Clicks on a locked level are ignored, on top of the button being disabled.
        if(!_unlocked)
        {
            return;
        }

        Dbg.Log("Unlocked: " + _unlocked);

        PillBugsGameManager gameManager = MiniGameBase.instance as PillBugsGameManager;
        gameManager.PlayLevel(levelOrder, levelIndex);
        
        SharedUtils.PlaySound("1975");
    }

    // refresh the score when going back to the level select scene
    void OnEnable()
    {
        int highScore = MiniGameUserData.PillBugs.GetHighScore(levelOrder);
        SharedUtils.SetActiveUI(labelScore.gameObject, highScore > 0);

        if( highScore > 0 )
        {
            labelScore.text = SharedUtils.FormatNumber( highScore );
        }
    }

    public void UpdateLevel()
    {
        // get level data
        PillBugsGameManager gameManager = MiniGameBase.instance as PillBugsGameManager;        
        _gameData = gameManager.pillBugsData.gamedata[levelOrder];

        // update level title
        string levelTitle = _gameData.level;        
        labelLevel.text = levelTitle;

        // update high score
        int highScore = MiniGameUserData.PillBugs.GetHighScore(levelOrder);
        SharedUtils.SetActiveUI(labelScore.gameObject, highScore > 0);

        if( highScore > 0 )
        {
            labelScore.text = SharedUtils.FormatNumber( highScore );
        }        

        bool levelUnlocked = false;
        if(levelOrder == 0)
        {
            levelUnlocked = true;
        }
        else
        {
            int priorLevel = (levelOrder - 1);            
            // The session's unlock count is passed along with the prior level.
            levelUnlocked = MiniGameUserData.PillBugs.IsLevelUnLocked(priorLevel, gameManager.sessionUnlockedLevelCount);
        }

        _unlocked = levelUnlocked;
        levelButton.isEnabled = _unlocked;
        // groupUnlocked is shown while the level is locked and hidden once it is unlocked.
        SharedUtils.SetActiveUI(groupUnlocked, !levelUnlocked);        

        int goldBugCount = MiniGameUserData.PillBugs.GetGoldBugCount(levelOrder);
        SharedUtils.SetActiveUI(groupGoldbug, goldBugCount == 3);        
    }
}
