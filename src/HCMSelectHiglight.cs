/*
 * Base for pickable scene objects. Hover and drag events turn a highlight object on or off, and
 * releasing a press on this object calls Selected, which subclasses override. Presses are ignored
 * while the game manager reports it is paused.
 */
using UnityEngine;


public class HCMSelectHiglight : MonoBehaviour
{
    public GameObject highlight;
    
    protected HCMGameManager _game;
    protected bool _highlighted;
    
    public bool IsHighlighted
    {
        get { return _highlighted; }
    }
    
    protected virtual void Start()
    {
        _game = (HCMGameManager)MiniGameBase.instance;
        Highlight(false);
    }
    
    void OnHover(bool inIsOver)
    {
        Highlight(inIsOver);
    }
    
    void OnDragOver(GameObject inDraggedObject)
    {
        // Highlights only when the object being dragged is this one; any other dragged object
        // clears it.
        if (inDraggedObject == this.gameObject)
        {
            Highlight(true);
        }
        else
        {
            Highlight(false);
        }
    }
    void OnDragOut(GameObject inDraggedObject)
    {
        Highlight(false);
    }
    
    protected virtual void Highlight(bool inOn)
    {
        _highlighted = inOn;
        
        if (highlight)
        {
            highlight.SetActive(inOn);
        }
    }
    
    void OnPress(bool inIsDown)
    {
        bool isPaused = false;
        if (_game)
        {
            isPaused = _game.IsPaused();
        }
        
        if (!isPaused && !inIsDown)
        {
            // Fires only if the touch is released while still over this object, so pressing here
            // and releasing elsewhere selects nothing.
            if (UICamera.currentTouch.current == this.gameObject)
            {
                Selected();
            }
        }
    }
    
    public virtual void Selected()
    {
    }
}
