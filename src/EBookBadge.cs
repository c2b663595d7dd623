/*
 * Tappable e-book badge: MStart adds a solid 175 by 175 box collider and a tap-only Touchable that
 * uses the 3D e-book camera. A tap reports to EBookBadgeGame with the collider centre as offset.
 */
using UnityEngine;

public class EBookBadge : EBookObject
{
	private int _idx = -1;

	private Vector3 _boxColliderCenter = SharedUtils.Zero;

	private Vector3 _boxCollierSize = new Vector3(175f, 175f, 1f);

	public int idx => _idx;

	public BoxCollider boxCollider { get; protected set; }

	public Touchable touchable { get; protected set; }

	public GameObject badgeRef { get; private set; }

	public override void MStart()
	{
		base.MStart();
		boxCollider = base.gameObject.AddComponent<BoxCollider>();
		boxCollider.isTrigger = false;
		boxCollider.center = _boxColliderCenter;
		boxCollider.size = _boxCollierSize;
		touchable = base.gameObject.AddComponent<Touchable>();
		touchable.colliderRef = boxCollider;
		touchable.isSelectable = false;
		touchable.requiresTapToSelect = false;
		touchable.isDraggable = false;
		touchable.isRotatable = false;
		touchable.isTappable = true;
		touchable.usesTouchLayerName = "EBookComponent";
		touchable.timeBeforeDrag = 0.0f;
		touchable.customCamera = EBookCamera3D.instance.cachedCamera;
	}

	/// <summary>
	/// Called by EBookBadgeGame with the array index, which keys the badge bit; idx stays -1 until
	/// then.
	/// </summary>
	public void Setup(GameObject inBadge, int inIdx)
	{
		_idx = inIdx;
		badgeRef = inBadge;
	}

	public void TouchTap(Touchable inTouchable)
	{
		EBookBadgeGame.instance.TouchObject(base.gameObject, boxCollider.center);
	}
}
