/*
 * On each enable, gathers the child tweeners of the in and out groups, sets each one's scale to
 * SharedUtils.Zero and gives it a random start delay. The lists are rebuilt every time, so
 * tweeners added while disabled are included.
 */
using System.Collections.Generic;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_TweenRandomize : ManagedBehaviour
{
    public float delayMin;
    public float delayMax;
    public int inTweenGroup;
    public int outTweenGroup;

    private List<UITweener> tweensIn= new List<UITweener>();
    private List<UITweener> tweensOut= new List<UITweener>();

    public override void MOnEnable()
    {
        base.MOnEnable();
        tweensIn = transform.GetAllChildUITweeners(inTweenGroup);
        tweensOut = transform.GetAllChildUITweeners(outTweenGroup);
        Randomize(tweensIn);
        Randomize(tweensOut);
    }

    void Randomize(List<UITweener> tweens)
    {
        for (int i = 0; i < tweens.Count; i++)
        {
            if (tweens[i] != null)
            {
                //keep from doing ugly flicker
                tweens [i].transform.localScale = SharedUtils.Zero;

                // Unity's float Random.Range includes both ends; with delayMin 0.1 and delayMax
                // 0.4 each tweener gets its own delay between 0.1 and 0.4 seconds.
                float delay = Random.Range(delayMin, delayMax);
                tweens[i].delay = delay;
            }
        }
    }
}
