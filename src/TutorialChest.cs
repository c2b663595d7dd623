/*
 * Runs a tutorial chest. Appear plays the appear tweens, then enables touch and starts the focus
 * effect. The first touch disables touch and starts OpenChest, which plays the open animations,
 * grants the gems of a bundle definition and hooks the gift popup's close to the tutorial manager.
 */
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;
using UnityEngine.Events;

public class TutorialChest : MonoBehaviour
{
  public ParticleSystem gemParticle;
  public ParticleSystem focusParticle;
  public TweenScale appearTweenScale;
  public TweenPosition appearTweenPos;
  public Animation animation;

  public IEnumerator Appear()
  {
    appearTweenScale.PlayForward();
    appearTweenPos.PlayForward();
    // Only the scale tween's duration and delay set the wait.
    float tweenDuration = appearTweenScale.duration + appearTweenScale.delay;

    // play spawn sound
    AudioManager.instance.PlaySound("19808");

    yield return new WaitForSeconds(tweenDuration);
    gameObject.GetComponent<Touchable>().enabled = true;

    HilightChest();
  }
  
  private void HilightChest()
  {
    focusParticle.Play();
    // play focus sound
    AudioManager.instance.PlaySound("19892");
  }

  public void TouchStart(Touchable t)
  {
    // Disabling touch stops a second touch from starting OpenChest again.
    t.enabled = false;
    StartCoroutine(OpenChest());
    // play click sound
    AudioManager.instance.PlaySound("1979");
  }
  
  IEnumerator OpenChest()
  {
    focusParticle.Stop();
    // play open sound
    AudioManager.instance.PlaySound("19807");
    gemParticle.Play();
    animation.Play("Open");
    // Waits the clip length so OpenIdle starts after Open ends.
    yield return new WaitForSeconds(animation.GetClip("Open").length);
    animation.Play("OpenIdle");
    yield return new WaitForSeconds(1.5f);
    
    int gemAmount = ChartDataObject<BundlePackDef, BundlePackChartData>.GetDefWithDefID("17717", true).gems;
    UI_Popup_Gift.GiveGems(gemAmount, GiftFromType.Minigame);

    UI_Popup_Gift rewardsWindow = null;
    // Polls once per frame, with no limit, until WindowManager returns the gift popup.
    while (rewardsWindow == null)
    {
      rewardsWindow = WindowManager.GetWindow("UI_Popup_Gift") as UI_Popup_Gift;
      yield return null;
    }
    
    rewardsWindow.OnCloseCompleteEvent.AddListener(TutorialManager.instance.OnRewardMenuClosed);
  }
}
