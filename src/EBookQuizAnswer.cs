/*
 * Makes one quiz answer label tappable and reports taps to the quiz game. Setup stores which quiz
 * and which answer slot the label is. MStart builds a tap-only collider sized from
 * EBookQuizGame.instance. TouchTap passes both indices to Clicked_Answer.
 */
using UnityEngine;

public class EBookQuizAnswer : EBookObject
{
	private int _quizIdx;
	private int _idx;
	
	private Touchable touchable;
	
    public EBookQuizAnswer()
	{
		
	}
	
	public void Setup(int inQuizIdx, int inIdx)
	{
		_quizIdx = inQuizIdx;
		_idx = inIdx;
	}
	
	public override void MStart()
    {
        base.MStart();
		
		// EBookQuizGame.instance and EBookCamera3D.instance must already be set when this runs.
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.center = EBookQuizGame.instance.answerColliderCenter;
		boxCollider.size = EBookQuizGame.instance.answerColliderSize;
		boxCollider.isTrigger = false;
		
		touchable = gameObject.AddComponent<Touchable>();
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
        EBookQuizGame.instance.Clicked_Answer(_quizIdx, _idx);
	}
}
