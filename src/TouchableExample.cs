/*
 * Logs each touch callback it receives, with the object name. Depending on the event, it also logs
 * the touch position, drag deltas or rotation read from the Touchable passed in. Its method names
 * match those that TouchableHelper forwards, so it shows which events reach an object and in what
 * order. It has no TouchTap handler.
 */
using UnityEngine;

public class TouchableExample : MonoBehaviour
{
	/// <summary>
	/// This and every other handler here logs at error level, even though no error has occurred.
	/// </summary>
	public void TouchStart( Touchable inTouchable )
	{
		Dbg.LogError( "TouchStart: " + gameObject.name + " Position: " + inTouchable.currentTouchPos );
	}

    public void TouchRelease( Touchable inTouchable )
    {
	    Dbg.LogError( "TouchRelease: " + gameObject.name + " Position: " + inTouchable.currentTouchPos );
    }

    public void TouchHold( Touchable inTouchable )
    {
	    Dbg.LogError( "TouchHold: " + gameObject.name + " Position: " + inTouchable.currentTouchPos );
    }

    public void TouchDragStart( Touchable inTouchable )
    {
	    Dbg.LogError( "TouchDragStart: " + gameObject.name + " Position: " + inTouchable.currentTouchPos );
    }

    public void TouchDrag( Touchable inTouchable )
    {
	    // Reports both the change since the previous touch and the change since the touch began.
	    Dbg.LogError( "TouchDrag: " + gameObject.name + " Position: " + inTouchable.currentTouchPos + " Previous Delta: " + inTouchable.deltaFromPreviousTouch + " Start Delta: " + inTouchable.deltaFromTouchStart );
    }

    public void TouchDragRelease( Touchable inTouchable )
    {
	    Dbg.LogError( "TouchDragRelease: " + gameObject.name + " Position: " + inTouchable.currentTouchPos );
    }

    public void TouchRotateStart( Touchable inTouchable )
    {
	    Dbg.LogError( "TouchRotateStart: " + gameObject.name + " Rotation: " + inTouchable.currentRotation );
    }

    public void TouchRotate( Touchable inTouchable )
    {
	    Dbg.LogError( "TouchRotate: " + gameObject.name + " Rotation: " + inTouchable.currentRotation );
    }

    public void TouchRotateRelease( Touchable inTouchable )
    {
	    Dbg.LogError( "TouchRotateRelease: " + gameObject.name + " Rotation: " + inTouchable.currentRotation );
    }

    /// <summary>
    /// The select, deselect and hover handlers report only the object name.
    /// </summary>
    public void TouchSelect( Touchable inTouchable )
    {
	    Dbg.LogError( "TouchSelect: " + gameObject.name );
    }

    public void TouchDeselect( Touchable inTouchable )
    {
	    Dbg.LogError( "TouchDeselect: " + gameObject.name );
    }

    public void TouchHoverStart( Touchable inTouchable )
    {
	    Dbg.LogError( "TouchHoverStart: " + gameObject.name );
    }

    public void TouchHoverRelease( Touchable inTouchable )
    {
	    Dbg.LogError( "TouchHoverRelease: " + gameObject.name );
    }
}
