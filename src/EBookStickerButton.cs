/*
 * Tap-only button carrying an index. Start adds a collider and a Touchable, and each tap passes
 * this GameObject and the collider center to EBookStickerGame.instance.TouchObject. The protected
 * setters let subclasses replace the collider or the Touchable.
 */
using UnityEngine;

public class EBookStickerButton : EBookObject
{
	public int idx
	{
		get
		{
			return _idx;
		}
	}
	
    private BoxCollider _boxCollider;
    public BoxCollider boxCollider
    {
        get
        {
            return _boxCollider;
        }
		protected set
		{
			_boxCollider = value;
		}
    }
	
	private Touchable _touchable;
    public Touchable touchable
    {
        get
        {
            return _touchable;
        }
		protected set
		{
			_touchable = value;
		}
    }
	
	/// <summary>
	/// Stays -1 until Setup is called.
	/// </summary>
	private int _idx = -1;
	
    public EBookStickerButton()
	{
		
	}
	
		public override void Start()
    {
        base.Start();
		
		_boxCollider = gameObject.AddComponent<BoxCollider>();
		_boxCollider.isTrigger = false;
		
		_touchable = gameObject.AddComponent<Touchable>();
		_touchable.colliderRef = _boxCollider;
		_touchable.isSelectable = false;
		_touchable.requiresTapToSelect = false;
		_touchable.isDraggable = false;
		_touchable.isRotatable = false;
		_touchable.isTappable = true;
		_touchable.usesTouchLayerName = "EBookComponent";
		_touchable.timeBeforeDrag = 0;
		_touchable.customCamera = EBookCamera3D.instance.cachedCamera;
    }
	
	public void Setup(int inIdx)
	{
		_idx = inIdx;
	}
	
	public void TouchTap(Touchable inTouchable)
	{	
		// Start must have run first, since the collider is created there.
		EBookStickerGame.instance.TouchObject(gameObject, _boxCollider.center);
	}
}
