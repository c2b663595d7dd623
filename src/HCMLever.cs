/*
 * Turns vertical swipes into a three-position lever (states 0, 1, 2) and animates it smoothly.
 * OnDragStart clears the swipe sum, OnDrag adds each movement and tests it against a share of the
 * screen diagonal, and HandleDrag steps and clamps the state. Update eases the animator's "Lever"
 * float toward state × 0.5 at leverSpeed per second. PlayLeverSound clicks when that float crosses
 * fixed points.
 */
using UnityEngine;

public class HCMLever : MonoBehaviour
{
    public Animator animator;
    
    [Range(0f, 1f)]
    public float dragThreshold = 0.1f;
    public float leverSpeed = 3f;

    private bool leverMovedDuringDrag;

    private Vector2 _totalDrag;
    private int _leverState;

    // Cached constants:
    private float _cachedTotalDist;

    public int LeverState
    {
        get { return _leverState; }
    }
    
    public float LeverBlend
    {
        get { return animator.GetFloat("Lever"); }
    }

    void Start()
    {
        _leverState = 0;
        animator.SetInteger("Lever State", _leverState);
        animator.SetFloat("Lever", _leverState * 0.5f);
        
        // Screen diagonal in pixels, used to make drag length resolution-independent; at 1920×1080
        // it is about 2203, so the default 0.1 threshold needs roughly 220 px of movement.
        _cachedTotalDist = new Vector2(Screen.width, Screen.height).magnitude;
    }

    void Update()
    {
        float delta = Time.deltaTime * leverSpeed;

        float blend = animator.GetFloat("Lever");
        float prevBlend = blend;
        // Rest blends are 0, 0.5 and 1 for states 0, 1 and 2.
        float targetBlend = _leverState * 0.5f;

        if (blend < targetBlend)
        {
            blend = Mathf.Min(blend+delta, targetBlend);
            PlayLeverSound(prevBlend, blend, true);
        }
        else
        {
            blend = Mathf.Max(blend-delta, targetBlend);
            PlayLeverSound(prevBlend, blend, false);
        }

        animator.SetFloat("Lever", blend);
    }
    
    void PlayLeverSound(float inPrevBlend, float inBlend, bool inAcsending)
    {
        bool playSound = false;
        
        if (inAcsending)
        {
            // Each half-step crosses exactly one point, so each step clicks once: 0→0.5 crosses
            // 0.1, 0.5→1 crosses 0.6, 1→0.5 crosses 0.9, and 0.5→0 crosses 0.4.
            if ((inPrevBlend < 0.1f && inBlend >= 0.1f) || (inPrevBlend < 0.6f && inBlend >= 0.6f))
            {
                playSound = true;
            }
        }
        else
        {
            if ((inPrevBlend > 0.4f && inBlend <= 0.4f) || (inPrevBlend > 0.9f && inBlend <= 0.9f))
            {
                playSound = true;
            }
        }
        
        if (AudioManager.instance != null && playSound)
        {
            AudioManager.instance.PlaySound("1988");
        }
    }

    #region Detect Swipes

    void OnDragStart()
    {
        _totalDrag = Vector2.zero;
        leverMovedDuringDrag = false;
    }

    void OnDrag(Vector2 inDelta)
    {
        _totalDrag += inDelta;
        
        HandleDrag(dragThreshold);
    }
    
    void OnDragEnd()
    {
        if (!leverMovedDuringDrag)
        {
            // A release that never stepped gets a lower 0.02 threshold, so a short flick still
            // moves the lever one step.
            HandleDrag(0.02f);
        }
    }

    void HandleDrag(float inThreshold)
    {
        float total = _totalDrag.magnitude;
        
        if ((total/_cachedTotalDist) >= inThreshold)
        {
            // Non-negative y lowers the state toward 0, and negative y raises it toward 2.
            if (_totalDrag.y >= 0)
            {
                _leverState--; 
            }
            else
            {
                _leverState++;
            }
            
            // Swiping past an end leaves the state at 0 or 2 but still marks the drag as having
            // moved the lever.
            _leverState = Mathf.Clamp(_leverState, 0, 2);
            animator.SetInteger("Lever State", _leverState);
            
            leverMovedDuringDrag = true;
            // Clearing the sum lets one long drag step more than once, each step needing another
            // threshold's worth of movement.
            _totalDrag = Vector2.zero;
        }
    }

    #endregion
}
