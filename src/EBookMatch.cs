/*
 * A tappable card in a match game. Taps are forwarded to EBookMatchGame.instance, which decides
 * when Flip turns the card, and Flip keeps that game's cardsFlipped count of front-facing cards.
 * Setup supplies the index and boxCollider that Start hands to the Touchable, so Setup needs to
 * run before Start.
 */
using UnityEngine;

public class EBookMatch : EBookObject
{
	public enum EFaceDir
	{
		BACK,
		FRONT,
	}

	private int _idx = -1;
	public int idx { get { return _idx; } }

	public BoxCollider boxCollider { get; protected set; }
	public Touchable touchable { get; protected set; }

	private Vector3 _frontEuler = SharedUtils.Zero;
	private Vector3 _backEuler = new Vector3(0.0f, 180.0f, 0.0f);

	/// <summary>
	/// Starts as BACK, the enum's first value.
	/// </summary>
	private EFaceDir _faceDir;
	public EFaceDir faceDir { get { return _faceDir; } }

	public bool isMatched { get; private set; }
	private bool _isFlipping = false;
	/// <summary>
	/// Stays true for 0.25 seconds of extra time after the rotation tween ends; MUpdate counts that
	/// time down.
	/// </summary>
	public bool isTweening
	{
		get
		{
			if(_tweenRotation == null)
				return false;

			return (_tweenRotation.isActiveAndEnabled || _tweenTimerExtra > 0f);
		}
	}

	private float _tweenTimerExtra = 0f;
	private TweenRotation _tweenRotation;

	public override void Start()
	{
		base.Start();

		//card
		touchable = gameObject.AddComponent<Touchable>();
		touchable.colliderRef = boxCollider;
		touchable.isSelectable = false;
		touchable.requiresTapToSelect = false;
		touchable.isDraggable = false;
		touchable.isRotatable = false;
		touchable.isTappable = true;
		touchable.usesTouchLayerName = "EBookComponent";
		touchable.timeBeforeDrag = 0f;
		touchable.customCamera = EBookCamera3D.instance.cachedCamera;

		//setup tweener
		_tweenRotation = gameObject.AddComponent<TweenRotation>();
		// PlayForward rotates toward y 0 and PlayReverse toward y 180, each over 0.25 seconds.
		_tweenRotation.to = _frontEuler;
		_tweenRotation.from = _backEuler;
		_tweenRotation.duration = 0.250f;
	}

	public override void MUpdate()
	{
		base.MUpdate();

		if(_tweenTimerExtra > 0f)
		{
			if(!_tweenRotation.isActiveAndEnabled)
			{
				_tweenTimerExtra -= Time.deltaTime;
			}
		}
	}

	public void Setup(int inIdx)
	{
		_idx = inIdx;
		boxCollider = gameObject.GetComponent<BoxCollider>();
	}

	/// <summary>
	/// Ignored once the card is matched. Otherwise it is forwarded only while the game allows a
	/// flip and fewer than two cards are face up.
	/// </summary>
	public void TouchTap(Touchable inTouchable)
	{
		if(isMatched)
			return;

		if(!(EBookMatchGame.instance == null))
		{
			if(EBookMatchGame.instance.CanFlipMatchCard() && EBookMatchGame.instance.cardsFlipped < 2)
			{
				Vector3 boxCenter = boxCollider.center;
				EBookMatchGame.instance.TouchObject(gameObject, boxCenter);
			}
			return;
		}
	}

	public void SetMatched()
	{
		isMatched = true;
	}

	/// <summary>
	/// Toggles the face, changes cardsFlipped by one and restarts the 0.25-second hold that
	/// isTweening reports. EBookMatchGame.instance is used without a null check, so the game must
	/// exist.
	/// </summary>
	public void Flip()
	{
		_tweenTimerExtra = 0.25f;

		switch(_faceDir)
		{
			case EFaceDir.FRONT:
				_faceDir = EFaceDir.BACK;
				_tweenRotation.PlayForward();
				SharedUtils.PlaySound("20221");
				EBookMatchGame.instance.cardsFlipped -= 1;
			break;

			case EFaceDir.BACK:
				_faceDir = EFaceDir.FRONT;
				_tweenRotation.PlayReverse();
				SharedUtils.PlaySound("20221");
				EBookMatchGame.instance.cardsFlipped += 1;
			break;

			default:
				return;
		}
	}
}
