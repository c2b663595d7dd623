using UnityEngine;
using System;
using System.Reflection;
using Random = UnityEngine.Random;

#if UNITY_WEBPLAYER
using UnityEngine.SocialPlatforms;
#endif

//This is the component used for any object to be interactable with the player's touch.
[ManagedBehaviourManager("TouchManager")]
public class Touchable : ManagedBehaviour
{	
	[NonSerialized] public Vector2 startTouchPos;
	[NonSerialized] public Vector2 previousTouchPos;
	[NonSerialized] public Vector2 currentTouchPos;
	
	[NonSerialized] public float currentRotation;
	[NonSerialized] public float previousRotation;
	
	[NonSerialized] public Vector2 deltaFromTouchStart;
	[NonSerialized] public Vector2 deltaFromPreviousTouch;
	
	[NonSerialized] public bool isDown;
	
	[NonSerialized] public float downTime;
	
	[NonSerialized] public float dragTimer;
	
	[NonSerialized] public float holdStartTimer;
	
	public bool isHoverable;
	
	public bool requiresTapToSelect = true; //A quick feature added that will let you turn OFF the requirement for the player to double tap something to select it, making touches faster
	
	public bool isTappable;
	
	public bool isSelectable;
	
	public bool isDraggable;
	
	public bool isRotatable;
	
	public float timeBeforeDrag;
	
	public bool passThroughToWorldOnDrag;
	
	[FancyListSelector("Touch Layer", "TouchManager", "touchableLayers")]
	public string usesTouchLayerName = string.Empty;
	
	public Camera customCamera;	//If this is left blank, the push will use the main camera. Otherwise it'll use this.
	
	[NonSerialized] public bool isBeingDragged;
	
	[NonSerialized] public bool isBeingRotated;
	
	private string registeredLayerName;

    // Set this to reference a particular collider on an object.
    // If this is left blank, it will use the collider on this gameObject.
    [Tooltip("Reference a collider outside the main gameObject. If this is left blank, it will use the collider on this gameObject.")]
    public Collider colliderRef;

    #region Delegates and their containers
    private Action<Touchable> touchStartDelegates;
	private Action<Touchable> touchHoldDelegates;
	private Action<Touchable> touchReleaseDelegates;
	
	private Action<Touchable> touchTapDelegates;

	private Action<Touchable> touchDragStartDelegates;
	private Action<Touchable> touchDragDelegates;
	private Action<Touchable> touchDragReleaseDelegates;

	private Action<Touchable> touchRotateStartDelegates;
	private Action<Touchable> touchRotateDelegates;
	private Action<Touchable> touchRotateReleaseDelegates;

	private Action<Touchable> touchSelectDelegates;
	private Action<Touchable> touchDeselectDelegates;	
	
	private Action<Touchable> touchHoverStartDelegates;
	private Action<Touchable> touchHoverReleaseDelegates;	
	#endregion
	
	public override void MStart()
	{
		//Enable all the raycast events the object is capable of receiving.
		if(!isSelectable)
		{
			if(isDraggable || isRotatable)
			{
				isSelectable = true;
			}	
		}	
		
		//For every component on the gameObject, scan it for public functions entitled TouchStart, TouchHold, etc.
		Component[] components = GetComponents<Component>();
		
		foreach(Component comp in components)
		{
			//skip over if it's this component
			if(comp != this)
			{				
				MethodInfo[] methods = comp.GetType().GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
				
				//for each method
				foreach(MethodInfo method in methods)
				{
					//check if it's one of the names we're looking for, if so, add it to its delegate list
					switch(method.Name)
					{
						case "TouchStart":
							touchStartDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
						case "TouchHold":
							touchHoldDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
						case "TouchRelease":
							touchReleaseDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
					}					
					
					switch(method.Name)
					{
						case "TouchTap":
							if(isTappable)
								touchTapDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
					}
					
					switch(method.Name)
					{
						case "TouchDragStart":
							touchDragStartDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
						case "TouchDrag":
							touchDragDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
						case "TouchDragRelease":
							touchDragReleaseDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
					}				
					
					switch(method.Name)
					{
						case "TouchRotateStart":
							touchRotateStartDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
						case "TouchRotate":
							touchRotateDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
						case "TouchRotateRelease":
							touchRotateReleaseDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
					}					
	
					switch(method.Name)
					{
						case "TouchSelect":
							touchSelectDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
						case "TouchDeselect":
							touchDeselectDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
					}
					
					switch(method.Name)
					{
						case "TouchHoverStart":
							touchHoverStartDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
						case "TouchHoverRelease":
							touchHoverReleaseDelegates += (Action<Touchable>)Delegate.CreateDelegate(typeof(Action<Touchable>), comp, method);
							break;
					}						
				}
			}
		}		
		// Added in code, the layer name is set after OnEnable has already tried to register.
		TouchRegister(usesTouchLayerName);
	}
	
	//called when you touch down within the touch raycast and is validated.
	//This is called by TouchManager
	public void TouchStart()
	{
		if(touchStartDelegates != null)
			touchStartDelegates(this);
	}
	
	public void TouchRelease()
	{
		if(touchReleaseDelegates != null)
			touchReleaseDelegates(this);		
	}
	
	public void TouchHold()
	{
		if(touchHoldDelegates != null)
			touchHoldDelegates(this);
	}	
	
	public void TouchDragStart()
	{
		isBeingDragged = true;
		
		if(touchDragStartDelegates != null)
			touchDragStartDelegates(this);
	}

	public void TouchDrag()
	{
		if(touchDragDelegates != null)
			touchDragDelegates(this);
	}
	
	public void TouchDragRelease()
	{
		isBeingDragged = false;
		
		if(touchDragReleaseDelegates != null)
			touchDragReleaseDelegates(this);
	}
	
	
	public void TouchRotateStart()
	{
		isBeingRotated = true;
		
		if(touchRotateStartDelegates != null)
			touchRotateStartDelegates(this);
	}
	
	public void TouchRotate()
	{
		if(touchRotateDelegates != null)
			touchRotateDelegates(this);
	}
	
	public void TouchRotateRelease()
	{
		isBeingRotated = false;
		
		if(touchRotateReleaseDelegates != null)
			touchRotateReleaseDelegates(this);
	}	
	
	
	public void TouchTap()
	{
		if(touchTapDelegates != null)
			touchTapDelegates(this);
	}
	
	public void TouchSelect()
	{
		if(touchSelectDelegates != null)
			touchSelectDelegates(this);
	}
	
	public void TouchDeselect()
	{
		if(touchDeselectDelegates != null)
			touchDeselectDelegates(this);
	}
	
	public void TouchHoverStart()
	{
		if(touchHoverStartDelegates != null)
			touchHoverStartDelegates(this);
	}
	
	public void TouchHoverRelease()
	{
		if(touchHoverReleaseDelegates != null)
			touchHoverReleaseDelegates(this);
	}	
	
	public void TouchRegister(string inLayerName)
	{
		if (string.IsNullOrEmpty(registeredLayerName))
		{
			registeredLayerName = inLayerName;
			
			TouchManager.instance.RegisterTouchable(inLayerName, this);
		}
	}
	
	public void TouchUnregister()
	{
		//make sure this wasn't destroyed on another scene
		if(TouchManager.instance != null && !string.IsNullOrEmpty(registeredLayerName))
		{
			TouchManager.instance.UnregisterTouchable(registeredLayerName, this);
			registeredLayerName = string.Empty;		
		}
	}
    
    public override void MOnEnable()
    {
        TouchRegister(usesTouchLayerName);

    }

    public override void MOnDisable()
    {
		TouchUnregister();
    }
};
