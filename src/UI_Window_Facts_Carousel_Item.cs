/*
 * A draggable carousel picture that, while being dragged, sends DragHandleRight or DragHandleLeft
 * by message to the facts window once its local x or y position passes the matching tolerance.
 */
using UnityEngine;

public class UI_Window_Facts_Carousel_Item : UIDragDropItem {

	public GameObject windowFacts;

	public UI_Window_Facts_Carousel_Item_Scale carouselItemScale;

	public float xTolerance = .01f;

	public float yTolerance = .01f;

	protected override void OnDragDropMove (Vector3 delta) 
	{
		Dbg.LogError(" OnDragDropMove: " + gameObject.name);
		base.OnDragDropMove (delta);
		// The tolerances are in local units. With the default 0.01, an x of 0.02 sends
		// DragHandleRight and an x of -0.02 sends DragHandleLeft.
		if( gameObject.transform.localPosition.x > xTolerance )
		{
			windowFacts.SendMessage("DragHandleRight");
		}
		else if( gameObject.transform.localPosition.x < -xTolerance )
		{
			windowFacts.SendMessage("DragHandleLeft");
		}

		if( gameObject.transform.localPosition.y > yTolerance )
		{
			windowFacts.SendMessage("DragHandleRight");
		}
		else if( gameObject.transform.localPosition.y < -yTolerance )
        {
			windowFacts.SendMessage("DragHandleRight");
		}
	}
}
