/*
 * Sticker that can be dragged and rotated by touch. Starting a drag makes it EBookStickerGame's
 * active sticker, and dragging moves it under the finger on its own depth plane. On release it
 * saves its world position under a key built from the e-book def ID, "Stickers" and idx. Two taps
 * within 0.2 seconds send it back to where it stood at Start.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class EBookSticker : EBookObject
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
    }
	
	private Touchable _touchable;
    public Touchable touchable
    {
        get
        {
            return _touchable;
        }
    }
	
	private float _lastTap = 0.00f;
	private Vector3 _initialPosition;
	
	/// <summary>
	/// Stays -1 until Setup is called; it is part of the save key.
	/// </summary>
	private int _idx = -1;
	
    public EBookSticker()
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
		_touchable.isDraggable = true;
		_touchable.isRotatable = true;
		_touchable.isTappable = true;
		_touchable.usesTouchLayerName = "EBookComponent";
		_touchable.timeBeforeDrag = 0;
		_touchable.customCamera = EBookCamera3D.instance.cachedCamera;
		
		// The home position for the double tap is captured only once, at Start.
		_initialPosition = gameObject.transform.position;
    }
	
	public void Setup(int inIdx)
	{
		_idx = inIdx;
	}
	
	public void TouchTap(Touchable inTouchable)
	{   
		// Time since the previous tap; e.g. taps at 10.00 and 10.15 give 0.15, which is under
		// 0.20, so the sticker resets.
		float diff = Time.time - _lastTap;
		Dbg.Log("Tap Diff: "+diff);
		
		_lastTap = Time.time;
		
		if(diff < 0.20f)
		{
			gameObject.transform.position = _initialPosition;
		}
	}
	
	public void TouchDragStart(Touchable inTouchable)
    {
		EBookStickerGame.instance.SetActiveSticker(gameObject);
    }

	public void TouchDrag(Touchable inTouchable)
    {
		Vector2 drag = inTouchable.currentTouchPos;
		
		// The touch point is shifted by the collider center before it is converted.
		drag.x -= _boxCollider.center.x;
		drag.y -= _boxCollider.center.y;
		
		Vector3 pos = EBookCamera3D.instance.cachedCamera.ScreenToViewportPoint(drag);
		// Setting z to the camera-to-sticker distance along z makes ViewportToWorldPoint land on
		// the sticker's plane. Z is then restored exactly, so the depth never drifts.
		pos.z = -(EBookCamera3D.instance.cachedCamera.transform.position.z - gameObject.transform.position.z);
		
		pos = EBookCamera3D.instance.cachedCamera.ViewportToWorldPoint(pos);
		
		pos.z = gameObject.transform.position.z;
		
		gameObject.transform.position = pos;
    }
	
    public void TouchDragRelease(Touchable inTouchable)
    {
		// Save position
		string key = EBookGAF.instance.ebookDefID+"Stickers"+_idx;
		
		LocalSaveManager.SetVector3(key, gameObject.transform.position, true, true);        
		
		EBookStickerGame.instance.ReleaseActiveSticker();
    }
	
	public void TouchRotateStart(Touchable inTouchable)
    {

    }

	public void TouchRotate(Touchable inTouchable)
    {
		Vector3 angle = gameObject.transform.localEulerAngles;
		// currentRotation is added on every callback, so it acts as a change per event.
		angle.z += inTouchable.currentRotation;
		gameObject.transform.localEulerAngles = angle;
    }
	
    public void TouchRotateRelease(Touchable inTouchable)
    {

    }
}
