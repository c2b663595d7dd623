/*
 * Hides every gem object, then shows one chosen at random, so each instance displays a single
 * variant.
 */
using UnityEngine;

public class LongShotUIGem : MiniGameObject 
{
    public GameObject[] gems;

    public override void MStart()
    {
	    base.MStart();

        for (int i = 0; i < gems.Length; i++)
        {
            SharedUtils.SetActiveUI(gems[i], false);
        }

        int gemPosition = SharedUtils.Randomize(0, gems.Length - 1);
        SharedUtils.SetActiveUI(gems[gemPosition], true);
    }
}
