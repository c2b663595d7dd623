/*
 * Shows a chest in its closed idle at start. On touch it plays the open clip, shows the gem
 * effect, waits the clip's length, disables the button and switches to the open idle. The
 * coroutine is started on SYBEVAN.instance, so it belongs to that object rather than to this one.
 */
using System.Collections;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_TreasureChest : ManagedBehaviour
{

    public GameObject FXGems;

    public bool hasBeenClicked = false;

    private UIButton _button;
    private Animation _animation;

    public override void MStart()
    {
        base.MStart();

        _animation = gameObject.GetComponentInChildren<Animation>();
        _button = gameObject.GetComponent<UIButton>();

        if (_animation)
        {
            _animation.Play("CloseedIdle");
        }
    }

    public void TouchStart(Touchable t)
    {
        // The 0.5 second fallback is used only when no Animation component is found in the
        // children.
        float openAnimTime = 0.5f;

        if (_animation != null)
        {
            AnimationClip animationClip = _animation.GetClip("Open");
            openAnimTime = animationClip.length;
        }
        // The flag is set on every touch, before the open sequence starts.
        hasBeenClicked = true;
        SYBEVAN.instance.StartCoroutine(OpenChest(openAnimTime));
    }

    IEnumerator OpenChest(float inOpenAnimTime)
    {
        if (_animation)
            _animation.Play("Open");

        SharedUtils.SetActiveUI(FXGems, true);

        //wait for open to finish
        yield return new WaitForSeconds(inOpenAnimTime);

        if (_button)
            _button.isEnabled = false;

        if (_animation)
            _animation.Play("OpenIdle");
    }

    public void Disable()
    {
        SharedUtils.SetActiveUI(gameObject, false);
    }
}
