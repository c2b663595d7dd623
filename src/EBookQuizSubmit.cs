/*
 * Tap-only component on the quiz's submit button that calls Clicked_Submit on
 * EBookQuizGame.instance.
 */
using UnityEngine;

public class EBookQuizSubmit : EBookObject
{
    public EBookQuizSubmit()
	{
		
	}
	
	public override void MStart()
    {
        base.MStart();
		
		// The center and size come from the quiz game, which must exist before this runs, and the
		// retry button uses the same values.
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.center = EBookQuizGame.instance.submitColliderCenter;
		boxCollider.size =  EBookQuizGame.instance.submitColliderSize;
		boxCollider.isTrigger = false;
		
		Touchable touchable = gameObject.AddComponent<Touchable>();
		touchable.colliderRef = boxCollider;
		touchable.isSelectable = false;
		touchable.requiresTapToSelect = false;
		touchable.isDraggable = false;
		touchable.isRotatable = false;
		touchable.isTappable = true;
		touchable.usesTouchLayerName = "EBookComponent";
		touchable.timeBeforeDrag = 0;
		touchable.customCamera = EBookCamera3D.instance.cachedCamera;
    }
	
	public void TouchTap(Touchable inTouchable)
	{
		EBookQuizGame.instance.Clicked_Submit();
	}
}
