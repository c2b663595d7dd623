/*
 * Turns touch callbacks into events wired in the inspector. Each Touch method invokes the matching
 * TouchableEvent field with the same Touchable, so listeners set in the editor can react without
 * code. RequireComponent makes Unity add a Touchable alongside this component.
 */
using UnityEngine;

[RequireComponent(typeof (Touchable))]
public class TouchableHelper : ManagedBehaviour
{
	/// <summary>
	/// There is one event per callback below, and each listener receives the Touchable that raised
	/// it.
	/// </summary>
	public TouchableEvent OnTouchStart;
    public TouchableEvent OnTouchRelease;
    public TouchableEvent OnTouchHold;
	public TouchableEvent OnTouchDragStart;
	public TouchableEvent OnTouchDrag;
	public TouchableEvent OnTouchDragRelease;
	public TouchableEvent OnTouchRotateStart;
	public TouchableEvent OnTouchRotate;
	public TouchableEvent OnTouchRotateRelease;
	public TouchableEvent OnTouchTap;
	public TouchableEvent OnTouchSelect;
	public TouchableEvent OnTouchDeselect;
	public TouchableEvent OnTouchHoverStart;
	public TouchableEvent OnTouchHoverRelease;

	public void TouchStart( Touchable inTouchable )
	{
		this.OnTouchStart.Invoke( inTouchable );
	}

    public void TouchRelease( Touchable inTouchable )
    {
	    this.OnTouchRelease.Invoke( inTouchable );
    }

    public void TouchHold( Touchable inTouchable )
    {
	    this.OnTouchHold.Invoke( inTouchable );
    }

	public void TouchDragStart( Touchable inTouchable )
	{
		this.OnTouchDragStart.Invoke( inTouchable );
	}

    public void TouchDrag( Touchable inTouchable )
    {
	    this.OnTouchDrag.Invoke( inTouchable );
    }

    public void TouchDragRelease( Touchable inTouchable )
    {
	    this.OnTouchDragRelease.Invoke( inTouchable );
    }

	public void TouchRotateStart( Touchable inTouchable )
	{
		this.OnTouchRotateStart.Invoke( inTouchable );
	}

	public void TouchRotate( Touchable inTouchable )
	{
		this.OnTouchRotate.Invoke( inTouchable );
	}

	public void TouchRotateRelease( Touchable inTouchable )
	{
		this.OnTouchRotateRelease.Invoke( inTouchable );
	}

    public void TouchTap( Touchable inTouchable )
    {
	    this.OnTouchTap.Invoke( inTouchable );
    }

    public void TouchSelect( Touchable inTouchable )
    {
	    this.OnTouchSelect.Invoke( inTouchable );
    }

    public void TouchDeselect( Touchable inTouchable )
    {
	    this.OnTouchDeselect.Invoke( inTouchable );
    }

    public void TouchHoverStart( Touchable inTouchable )
    {
	    this.OnTouchHoverStart.Invoke( inTouchable );
    }

    public void TouchHoverRelease( Touchable inTouchable )
    {
	    this.OnTouchHoverRelease.Invoke( inTouchable );
    }
}


/// <summary>
/// A concrete subclass of the generic UnityEvent, so Unity can serialize it and show these fields
/// in the inspector.
/// </summary>
[System.Serializable]
public class TouchableEvent : UnityEngine.Events.UnityEvent< Touchable > {}
