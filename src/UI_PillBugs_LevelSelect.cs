/*
 * Paged level select. Each enable refreshes every level button. Each frame, the left button is
 * disabled on the first page and the right one on the last. The page buttons find the centered
 * page and center on its neighbor. ShowPage ignores out-of-range indices, so paging past either
 * end, or from a page not in pages, does nothing.
 */
using UnityEngine;

public class UI_PillBugs_LevelSelect : MiniGameObject
{
    public const int LevelsPerPage = 6;
    PillBugsGameManager gameManager;
    
    public UIButton pageButtonLeft;
    public UIButton pageButtonRight;

    public UICenterOnChild pageCenterer;
    public GameObject[] pages;
    public UI_PillBugs_Level[] levels;
        
    public override void MStart()
    {
        base.MStart();
        gameManager = (PillBugsGameManager)MiniGameBase.instance;
    }

    void OnEnable()
    {
        UpdateLevels();
    }

    public override void MUpdate()
    {
        base.MUpdate();
        
        // set the page buttons as active/inactive based on the current page count
        bool prevButtonActive = true;
        bool nextButtonActive = true;

        // With a single page, both buttons end up disabled.
        if(pageCenterer.centeredObject == pages[0])
        {
            prevButtonActive = false;
        }
        if(pageCenterer.centeredObject == pages[pages.Length - 1])
        {
            nextButtonActive = false;
        }

        pageButtonLeft.isEnabled = prevButtonActive;
        pageButtonRight.isEnabled = nextButtonActive;
    }

    public void BtnClicked_PageNext()
    {
        GameObject currentPageObj = pageCenterer.centeredObject;
        // Stays -1 if the centered object is not in pages. Example: centered on pages[2] gives 3.
        int nextPage = -1;
        for(int i = 0; i < pages.Length; i ++)
        {
            if(currentPageObj == pages[i])
            {
                nextPage = i + 1;
                break;
            }            
        }

        ShowPage(nextPage);       
    }

    public void BtnClicked_PagePrior()
    {
        GameObject currentPageObj = pageCenterer.centeredObject;
        int nextPage = -1;
        for(int i = 0; i < pages.Length; i ++)
        {
            if(currentPageObj == pages[i])
            {
                // On the first page this gives -1, which ShowPage ignores.
                nextPage = i - 1;
                break;
            }            
        }

        ShowPage(nextPage);
    }

    // update high scores
    void UpdateLevels()
    {
        for(int i = 0; i < levels.Length; i++)
        {
            levels[i].UpdateLevel();
        }
    }

    public void BtnClicked_Close()
    {
        SharedUtils.PlaySound("1862");
        gameManager.ExitGame();
    }    

    public void ShowPage(int inPage)
    {   
        if(inPage >= 0 && inPage < pages.Length)
        {
            pageCenterer.CenterOn(pages[inPage].transform);
        }
    }
}
