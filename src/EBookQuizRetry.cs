/*
 * Tap-only component on the quiz's retry button that calls Clicked_Retry on
 * EBookQuizGame.instance.
 */
using UnityEngine;

public class EBookQuizRetry : EBookObject
{
    public EBookQuizRetry()
	{
		
	}
	
	public override void MStart()
    {
        base.MStart();
		
		// Uses the submit collider settings, so retry and submit share the same hit area;
		// EBookQuizGame.instance must exist when this runs.
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.center = EBookQuizGame.instance.submitColliderCenter;
		boxCollider.size = EBookQuizGame.instance.submitColliderSize;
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
		EBookQuizGame.instance.Clicked_Retry();
	}
}
