/*
 * Drives the on-screen score feedback for a three-stage shot. Each stage swaps the visible stage
 * group, enlarges the counter label and restarts its scale, rotation and colour tweens; the third
 * stage also spawns flying gem copies that each add one gem through the game manager.
 * PlayScaleTween starts the effect and schedules FXStop with Invoke, so the effect switches itself
 * off after timeFX seconds. Stage flags make each stage fire once until Reset clears them and
 * removes leftover gems. Separate coroutines show the stunt success or fail group for one second,
 * and callers set the fade and trick-bonus label directly.
 */
using System.Collections;
using UnityEngine;

public class LongShotUIController : MiniGameObject
{
    LongShotGameManager gameManager;
    /// <summary>
    /// Each stage flag turns its Score method into a one-shot; only Reset clears them.
    /// </summary>
    bool stageOneSet = false;
    bool stageTwoSet = false;
    public bool stageThreeSet = false;

    public UILabel labelCounter;
    public UITweener tweenGem;
    public TweenScale tweenLabel;
    public TweenRotation tweenLabelRot;
    public TweenColor tweenLabelColor;
    public TweenPosition tweenInit;

    public GameObject groupStage1;
    public GameObject groupStage2;
    public GameObject groupStage3;

    public UILabel labelTrickBonus;

    public Color colorLabelStage1;
    public Color colorLabelStage2;
    public Color colorLabelStage3;

    /// <summary>
    /// The new size is from * multiplier + from, so with the defaults 50 and 20 the first stage
    /// computes 50 * 20 + 50 = 1050.
    /// </summary>
    float scoreLabelMulitiplier = 20;
    int scaleFrom = 50;
    int scaleTo = 50;
    float timeFX;

    //---------Gems
    public TweenTransform tweenGemObject;
    public TweenTransform tweenGemPlayerObject;
    public Transform gemParent;

    //----LOAD
    public GameObject groupProgressbar;
    public UISprite spriteProgress;

    //----STUNT
    public GameObject groupStuntSucceed;
    public GameObject groupStuntFail;

    //---Fade from Black
    public UITweener tweenFade;

    public override void MStart()
    {
        base.MStart();

        gameManager = (LongShotGameManager)MiniGameBase.instance;

        // FXStop is scheduled this long after each scale tween starts, which is six rotation-tween
        // periods.
        timeFX = tweenLabelRot.duration * 6.0f;
    }

    public void Reset()
    {
        stageOneSet = false;
        stageTwoSet = false;
        stageThreeSet = false;

        DestroyGems();
    }

    public void GivePlayerGemBonus(int gemCount)
    {
        // PlayGems runs its loop gems + 1 times, so passing gemCount - 1 spawns exactly gemCount
        // gems. A value of 3 gives three gems 0.2 seconds apart, and 0 gives none.
        StartCoroutine(PlayGems(gemCount - 1, tweenGemPlayerObject));
        SingletonManagerBase<AudioManager>.instance.PlaySound("17097");
    }

    public void ScoreStageOne()
    {
        if (stageOneSet == false)
        {
            stageOneSet = true;

            Dbg.Log("Score: Stage 1!");

            scaleTo = Mathf.RoundToInt(scaleFrom * scoreLabelMulitiplier + scaleFrom);
            SharedUtils.SetActiveUI(groupStage1, true);
            PlayScaleTween();
            tweenLabelColor.to = colorLabelStage1;
            FXStart();
        }
    }

    public void ScoreStageTwo()
    {
        if (stageTwoSet == false)
        {
            stageTwoSet = true;

            Dbg.Log("Score: Stage 2!");

            SharedUtils.SetActiveUI(groupStage1, false);
            SharedUtils.SetActiveUI(groupStage2, true);

            // Later stages grow from the label's current size rather than from the default, so
            // sizes compound: a 40-point label becomes 40 * 20 + 40 = 840.
            scaleFrom = labelCounter.fontSize;
            scaleTo = Mathf.RoundToInt(scaleFrom * scoreLabelMulitiplier + scaleFrom);

            labelCounter.fontSize = scaleTo;

            tweenLabelColor.to = colorLabelStage2;

            PlayScaleTween();
        }
    }

    public void ScoreStageThree()
    {
        if (stageThreeSet == false)
        {
            stageThreeSet = true;

            Dbg.Log("Score: Stage 3!");

            SharedUtils.SetActiveUI(groupStage2, false);
            // groupStage3 is switched off before being switched on, so the activation is repeated
            // even if the group was already showing.
            SharedUtils.SetActiveUI(groupStage3, false);
            SharedUtils.SetActiveUI(groupStage3, true);

            tweenLabelColor.to = colorLabelStage3;

            scaleFrom = labelCounter.fontSize;
            scaleTo = Mathf.RoundToInt(scaleFrom * scoreLabelMulitiplier + scaleFrom);

            labelCounter.fontSize = scaleTo;
            PlayScaleTween();

            // Passing 5 spawns six gems, each adding one gem to the total.
            StartCoroutine(PlayGems(5, tweenGemObject));
        }
    }

    void PlayScaleTween()
    {
        FXStart();

        // Invoke finds FXStop by its name string, so renaming that method stops the effect from
        // ever ending, with no compile error.
        Invoke("FXStop", timeFX);

        // Rewinding before Play makes the scale pop restart from its beginning at every stage,
        // instead of continuing from where the last one ended.
        tweenLabel.ResetToBeginning();
        tweenLabel.Play(true);

        SingletonManagerBase<AudioManager>.instance.PlaySound("17097");
    }

    void FXStart()
    {
        labelCounter.effectColor = SharedUtils.SetColor(111.0f, 42.0f, 5.0f);
        tweenLabelRot.enabled = true;
        tweenLabelColor.ResetToBeginning();
        tweenLabelColor.Play(true);
    }

    void FXStop()
    {
        labelCounter.effectColor = SharedUtils.SetColor(5.0f, 62.0f, 111.0f);
        tweenLabelRot.enabled = false;
        tweenLabelRot.transform.localRotation = Quaternion.identity;
        // Playing the colour tween backwards moves the label back toward its starting colour
        // rather than snapping it there.
        tweenLabelColor.Play(false);
    }

    public void PlayGemBonusSound()
    {
        SingletonManagerBase<AudioManager>.instance.PlaySound("17098");
    }

    IEnumerator PlayGems(int gems, TweenTransform tweenObj)
    {
        for (int i = 0; i <= gems; i++)
        {
            yield return new WaitForSeconds(0.2f);
            // Each gem is a fresh copy of the template, reset to origin, unit scale and no
            // rotation, then parented under gemParent. Its flight tween starts and one gem is
            // credited at once.
            TweenTransform gem = Instantiate(tweenObj) as TweenTransform;
            gem.transform.localPosition = SharedUtils.Zero;
            gem.transform.localScale = SharedUtils.One;
            gem.transform.localRotation = Quaternion.identity;
            gem.transform.parent = gemParent;
            gem.Play(true);
            gameManager.AddGems(1);
        }

        // Gems stay for two seconds after the last spawn. Then every child of gemParent is
        // removed, including gems from any other run still in progress.
        yield return new WaitForSeconds(2.0f);
        DestroyGems();
    }

    void DestroyGems()
    {
        // Destroy is deferred to the end of the frame, so the children keep their positions while
        // this loop indexes them.
        int childs = gemParent.childCount;

        for (int i = 0; i < childs; i++)
        {
            Transform tr = gemParent.GetChild(i);
            Destroy(tr.gameObject);
        }
    }

    public void FadeFromBlack(bool inValue)
    {
        tweenFade.Play(inValue);
    }

    public void StuntFail()
    {
        StartCoroutine(Fail());
    }

    public void StuntSucceed()
    {
        StartCoroutine(Succeed());
    }

    private IEnumerator Fail()
    {
        // Plays tween group 22 with the flag true and shows only the fail group. One second later
        // it calls the same group with the flag false.
        UIUtils.PlayTweenGroup(gameObject, 22, true, true, -1, false, -1, -1);
        SharedUtils.SetActiveUI(groupStuntSucceed, false);
        SharedUtils.SetActiveUI(groupStuntFail, false);
        SharedUtils.SetActiveUI(groupStuntFail, true);
        yield return new WaitForSeconds(1);
        UIUtils.PlayTweenGroup(gameObject, 22, false, true, -1, false, -1, -1);
    }

    private IEnumerator Succeed()
    {
        UIUtils.PlayTweenGroup(gameObject, 23, true, true, -1, false, -1, -1);
        // Success uses groups 23 and 24, but only group 23 gets the second call after one second.
        UIUtils.PlayTweenGroup(gameObject, 24, true, true, -1, false, -1, -1);
        SharedUtils.SetActiveUI(groupStuntFail, false);
        SharedUtils.SetActiveUI(groupStuntSucceed, false);
        SharedUtils.SetActiveUI(groupStuntSucceed, true);
        yield return new WaitForSeconds(1);
        UIUtils.PlayTweenGroup(gameObject, 23, false, true, -1, false, -1, -1);
    }

    public void SetTrickGemBonus(int inValue)
    {
        // Shows the value with a leading plus sign, so 12 becomes "+12".
        labelTrickBonus.text = "+" + inValue;
    }
}
