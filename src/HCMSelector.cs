/*
 * Generic show/hide panel that also exposes the most recently started T as a static Instance. Show
 * and Hide play every UITweener on this object forward or in reverse, and ForceHide snaps them
 * back to the start. Update picks up changes to the public show field and routes them to Show or
 * Hide.
 */
using UnityEngine;


// T is the child type

public class HCMSelector<T> : MonoBehaviour where T : MonoBehaviour
{
    private UITweener[] _tweens;
    private static T _instance;
    
    public bool show = true;
    private bool lastShow = true;
    
    public bool IsShowing
    {
        get { return show; }
    }
    
    public static T Instance
    {
        get { return _instance; }
    }
    
    protected virtual void Start()
    {
        // Instance stays null until some T has run Start, and each later one replaces it.
        _instance = this as T;
        _tweens = GetComponents<UITweener>();
        
        lastShow = show;
    }
    
	void Update()
	{
        if (show != lastShow)
        {
            if (show)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }
        
        lastShow = show;
	}

    [ContextMenu("Show")]
    public virtual void Show()
    {
        show = true;
        // Syncing lastShow keeps Update from calling Show again for the same change.
        lastShow = show;
        
        TweensPlayForward();
    }

    [ContextMenu("Hide")]
    public virtual void Hide()
    {
        show = false;
        lastShow = show;
        
        TweensPlayReverse();
    }
    
    public void ForceHide()
    {
        show = false;
        lastShow = show;
        
        // Resets instead of reversing, so the panel jumps to its start pose without animating.
        for (int i=0; i<_tweens.Length; ++i)
        {
            _tweens[i].ResetToBeginning();
        }
    }

    private void TweensPlayForward()
    {
        for (int i=0; i<_tweens.Length; ++i)
        {
            _tweens[i].PlayForward();
        }
    }

    private void TweensPlayReverse()
    {
        for (int i=0; i<_tweens.Length; ++i)
        {
            _tweens[i].PlayReverse();
        }
    }
}
