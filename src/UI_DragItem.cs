using UnityEngine;


public class UI_DragItem : UIDragDropItem 
{
	// Hack to make the UI_Trade_Item removable.
	protected override void OnDragDropRelease(GameObject surface)
    {
        if (!cloneOnDrag)
        {
            // Marks the touch as released so this item stops following the pointer.
            mTouchID = int.MinValue;

            // Re-enable the collider
            if (mButton != null)
            {
                mButton.isEnabled = true;
            }
            else if (mCollider != null)
            {
                mCollider.enabled = true;
            }

            // Is there a droppable container?
            UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
            
			bool happy = false;
			// if dropped on something, get the new parent
			if (container != null)
			{
				happy = Dropped(container);
			}
			
			// Only an accepted drop reparents the item; a rejected one goes back to the parent it
			// had before the drag.
			if (happy)
			{
                    // Container found -- parent this object to the container
                    transform.parent = container.reparentTarget != null
                            ? container.reparentTarget : container.transform;

                    Vector3 pos = transform.localPosition;
                    // Z is reset so the item sits flat in its new container.
                    pos.z = 0;
                    transform.localPosition = pos;
            }
			else
			{
				// if we changed parents, change back
                    // No valid container under the mouse -- revert the item's parent
				transform.parent = mParent;
			}

                // Update the grid and table references
                mParent = transform.parent;
                // Grid and table are looked up again under the new parent so the right layout is
                // repositioned below.
                mGrid = NGUITools.FindInParents<UIGrid>(mParent);
                mTable = NGUITools.FindInParents<UITable>(mParent);

                // Re-enable the drag scroll view
                if (mDragScrollView != null) mDragScrollView.StartCoroutine(EnableDragScrollView());

                // Notify the widgets that the parent has changed
                NGUITools.MarkParentAsChanged(gameObject);

                if (mTable != null) mTable.repositionNow = true;
                if (mGrid != null) mGrid.repositionNow = true;

        }
        else NGUITools.Destroy(gameObject);
    }
	
	/// <summary>
	/// Returns true when the trade window accepted the move; on success this drag component is
	/// removed so the item can no longer be dragged.
	/// </summary>
	public bool Dropped(UIDragDropContainer container)
	{
		// custom code here
		bool happy = false;
		
		UI_Trade_Item tradeItem	= GetComponent<UI_Trade_Item>();
		
		if (tradeItem)
		{
			UI_Window_Trade window = WindowManager.GetWindow("UI_Window_Trade") as UI_Window_Trade;
			
			//check to see if we are dragging from left to right
			
			UI_Window_Trade_List_Base listBase = container.GetComponentInParent<UI_Window_Trade_List_Base>();
			
			//if we are dropping on the base list, then we are adding to the trade list
			if (listBase)
			{
				// A drop on the base list asks the trade window to add the item; its answer
				// decides whether the drop is kept.
				happy = window.AddItemToTradeList(tradeItem);
			}
			//otherwise, we areMOVING this item
			else 
			{
				
				// first, remove from the tradelist -- this will ALSO delete the item
				window.RemoveItemFromTradeList(tradeItem);
				// Any other drop removes the item from the trade list and always counts as
				// accepted.
				happy = true;
				
				// at this point, the item would be destroyed if we were dropping this into the UI_Window_Trade_Items_List,
				// so we don't do anything.
			}
		}
		
		if (happy == true)
		{
			Destroy(this);
		}
		
		return happy;
	}	
}
