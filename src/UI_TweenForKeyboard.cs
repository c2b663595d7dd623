/*
 * Slides its window with a TweenPosition so that, while a text field inside it has focus, the
 * window moves to transformTopAnchor's local y, and it slides back to zero once none has focus.
 * FindInputs collects the child inputs once, choosing UIInputAJ or UIInput by keyboard
 * availability. MUpdate then polls them every frame through TweenForKeyboard. _activatedTweens
 * holds the currently focused items, and _noneSelected makes the return tween play once per
 * release rather than every frame.
 */
using UnityEngine;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class UI_TweenForKeyboard : ManagedBehaviour
{

    public class TweenForKeyboardItem
    {
        public UIInputAJ inputAJ;
        public UIInput input;
        public bool activated;
    }
    /// <summary>
    /// This flag is read both when inputs are collected and when they are polled, and the two reads
    /// pick the same field type only if it has not changed between them.
    /// </summary>
    public bool forceIOSKeyboard = false;

    private TweenPosition tween;
    private float duration = 0.5f;
    public Transform transformTopAnchor;

    private bool _noneSelected = true;
    private bool debug = true;

    public System.Collections.Generic.List<TweenForKeyboardItem> _tweenForItems = new System.Collections.Generic.List<TweenForKeyboardItem>();
    public System.Collections.Generic.List<TweenForKeyboardItem> _activatedTweens = new System.Collections.Generic.List<TweenForKeyboardItem>();

    public override void MUpdate()
    {
        base.MUpdate();
        // With debug true, the mobile branch is skipped and polling runs every frame on any
        // platform; with debug false on mobile with the custom keyboard, both branches run and
        // polling happens twice in a frame.
        if (!debug)
        {
            if (Application.isMobilePlatform) 
                TweenForKeyboard();
        }
        if (debug || KeyboardManager.CustomKeyboardAvailable)
        {
            TweenForKeyboard();
        }
    }

    public override void MAwake()
    {
        base.MAwake();
        // The tween is created here, so MAwake must have run before MOnEnable touches it.
        tween = gameObject.AddComponent<TweenPosition>();
        tween.duration = duration;
        tween.method = UITweener.Method.EaseInOut;

        FindInputs();
    }

    public override void MOnEnable()
    {
        base.MOnEnable();
        SYBEVAN.instance.StartCoroutine(ResetWidget());
        tween.duration = duration;
        // FindInputs fills the list only while it is empty, so inputs added to the hierarchy after
        // the first fill are never tracked.
        FindInputs();
    }

    IEnumerator ResetWidget()
    {
        //need to wait for window to animate in to reset widget
        yield return new WaitForSeconds(0.2f);

        if (transformTopAnchor != null)
        {
            // Turning the anchor off and on again re-runs its enable logic 0.2 seconds after this
            // window is enabled.
            SharedUtils.SetActiveUI(transformTopAnchor.gameObject, false);
            SharedUtils.SetActiveUI(transformTopAnchor.gameObject, true);
        }
    }

    private void TweenForKeyboard()
    {
        for (int i = 0; i < _tweenForItems.Count; i++)
        {
            TweenForKeyboardItem tweenForItem = _tweenForItems[i];

            if (KeyboardManager.CustomKeyboardAvailable && !forceIOSKeyboard)
            {
                // A field that has just gained focus clears every flag, then tweens from the
                // current position to the anchor's y; only the y of the target is written.
                if (tweenForItem.inputAJ.isFocused && !tweenForItem.activated)
                {
                    SetAllInactive();
                    float y = transformTopAnchor.localPosition.y;
                    float toY = y;
                    tween.from = tween.transform.localPosition;
                    tween.to.y = toY;
                    tween.ResetToBeginning();
                    tween.Play (true);

                    // The Contains check keeps an item from being listed twice while it stays
                    // focused across frames.
                    if (!_activatedTweens.Contains(tweenForItem))
                        _activatedTweens.Add (tweenForItem);

                    _noneSelected = false;
                    tweenForItem.activated = true;
                }

                // Losing focus drops the item from the list but leaves its flag set until
                // SetAllInactive runs. For example, focusing A tweens up and lists A; blurring A
                // empties the list, triggering the return tween below.
                if (!tweenForItem.inputAJ.isFocused)
                {
                    _activatedTweens.Remove(tweenForItem);
                }
            }
            else
            {
                if (tweenForItem.input.isSelected && !tweenForItem.activated)
                {
                    SetAllInactive();
                    float y = transformTopAnchor.localPosition.y;
                    float toY = y;
                    tween.from = tween.transform.localPosition;
                    tween.to.y = toY;
                    tween.ResetToBeginning();
                    tween.Play (true);

                    if (!_activatedTweens.Contains(tweenForItem))
                        _activatedTweens.Add (tweenForItem);

                    _noneSelected = false;
                    tweenForItem.activated = true;
                }

                if (!tweenForItem.input.isSelected)
                {
                    _activatedTweens.Remove(tweenForItem);
                }
            }
        }

        //if none selected go back to zero;
        if (_activatedTweens.Count == 0 && !_noneSelected)
        {
            // Clearing every flag lets the next focus on any field, including the one just
            // released, start a new upward tween.
            SetAllInactive();
            tween.from = tween.transform.localPosition;
            tween.to = SharedUtils.Zero;
            tween.ResetToBeginning();
            tween.Play(true);
            _noneSelected = true;
        }
    }

    private void SetAllInactive()
    {
        for (int i = 0; i < _tweenForItems.Count; i++)
        {
            TweenForKeyboardItem tweenForItem = _tweenForItems[i];
            tweenForItem.activated = false;
        }
    }
    
    void FindInputs()
    {
        // A non-empty list is kept as is, which makes repeated calls from MAwake and MOnEnable
        // harmless.
        if (_tweenForItems.Count == 0)
        {
            if (KeyboardManager.CustomKeyboardAvailable && !forceIOSKeyboard)
            {
                UIInputAJ[] testInputAJs = gameObject.GetComponentsInChildren<UIInputAJ>(true);
                for (int i = 0; i < testInputAJs.Length; i++)
                {
                    TweenForKeyboardItem tweenForItem = new TweenForKeyboardItem();
                    tweenForItem.inputAJ = testInputAJs[i];

                    _tweenForItems.Add(tweenForItem);
                }
            }
            else
            {
                UIInput[] testInputs = gameObject.GetComponentsInChildren<UIInput>(true);
                for (int i = 0; i < testInputs.Length; i++)
                {
                    TweenForKeyboardItem tweenForItem = new TweenForKeyboardItem();
                    tweenForItem.input = testInputs[i];

                    _tweenForItems.Add(tweenForItem);
                }
            }
        }
    }
}
