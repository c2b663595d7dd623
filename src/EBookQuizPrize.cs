/*
 * Tappable prize with two child states: child 0 shows while it is locked, child 1 once
 * ActivatePrize runs. Taps reach Clicked_Prize only while child 1 is active, so the prize can be
 * collected only after a passing submit.
 */
using UnityEngine;

public class EBookQuizPrize : EBookObject
{
	private Transform _prize0;
	private Transform _prize1;
	
    public EBookQuizPrize()
	{
		
	}
	
	public override void MStart()
    {
        base.MStart();
		
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		// With this center, the 150 by 150 box spans from the object's origin to 150 units right
		// and 150 units down.
		boxCollider.center = new Vector3(75.00f, -75.00f, 0.00f);
		boxCollider.size = new Vector3(150.00f, 150.00f, 0.00f);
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
		
		// The object needs at least two children.
		_prize0 = gameObject.transform.GetChild(0);
		_prize1 = gameObject.transform.GetChild(1);
    }
	
	public void ActivatePrize()
	{
		SharedUtils.SetActive(_prize0, false);
		SharedUtils.SetActive(_prize1, true);
	}
	
	public void DisablePrize()
	{
		SharedUtils.SetActive(_prize0, false);
		SharedUtils.SetActive(_prize1, false);
	}
	
	public void TouchTap(Touchable inTouchable)
	{
		if(_prize1.gameObject.activeInHierarchy)
		{
			EBookQuizGame.instance.Clicked_Prize();
		}
		else
		{
			Dbg.Log("Prize not available");
		}
	}
}
