/*
 * Difficulty menu. While enabled, it keeps playing random pill-bug animations with their sounds.
 * Its buttons pass 1, 2 or 3 to the manager's SetDifficulty, or exit the game. The manager is
 * fetched in MAwake.
 */
using UnityEngine;
using System.Collections;

public class UI_PillBugs_DifficultySelect : MiniGameObject
{
    /* int because of the function SetDifficulty(int) in PillBugsGameManager */
    public enum EDifficulty
    {
        /// <summary>
        /// The numbering starts at 1, so MEDIUM is 2 and HARD is 3.
        /// </summary>
        EASY = 1,
        MEDIUM,
        HARD
    }

    PillBugsGameManager gameManager;

    /* array for playing pillbug animations as the user decides difficulty */
    public Animation pillBugAnimation;
    public string[] pillBugAnimations;
    int _animIdx;

    void OnEnable()
    {
        StartCoroutine(PlayPillBugAnimation());
    }

    void OnDisable()
    {
        StopCoroutine(PlayPillBugAnimation());
    }

    IEnumerator PlayPillBugAnimation()
    {
        /* choose random animation */
        int idx = SharedUtils.Randomize(0, pillBugAnimations.Length - 1);
        // pillBugAnimations must hold at least one name for this lookup.
        string anim = pillBugAnimations[idx];

        /* check if pillbug is completed their animation */
        while(pillBugAnimation.isPlaying)
            yield return null;

        /* play new pillbug animation */
        pillBugAnimation.Play(anim);

        /* play animation-specific sfx */
        switch(idx)
        {
            case 0:
                SharedUtils.PlaySound("17376");
                break;            
            case 1:
                SharedUtils.PlaySound("17375");
                break;            
            default:
                break;
        }
        
        // After the clip's length, a fresh coroutine repeats the cycle, and this one ends.
        yield return new WaitForSeconds(pillBugAnimation[anim].length);
        StartCoroutine(PlayPillBugAnimation());
    }

    public override void MAwake()
    {
        base.MAwake();
        gameManager = (PillBugsGameManager)MiniGameBase.instance;        
    }

    public void BtnClicked_Easy()
    {
        SharedUtils.PlaySound("17377");
        gameManager.SetDifficulty((int)EDifficulty.EASY);
    }

    public void BtnClicked_Medium()
    {
        SharedUtils.PlaySound("17377");
        gameManager.SetDifficulty((int)EDifficulty.MEDIUM);
    }

    public void BtnClicked_Hard()
    {
        SharedUtils.PlaySound("17377");
        gameManager.SetDifficulty((int)EDifficulty.HARD);
    }

    public void BtnClicked_Close()
    {
        SharedUtils.PlaySound("1975");
        gameManager.ExitGame();
    }
}
