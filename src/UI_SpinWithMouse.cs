/*
 * Rotates a target, or this object, around Y or Z while the pointer drags horizontally, then lets
 * it coast to a stop after release. NGUI's OnPress stops any running coroutine and starts
 * UpdateDrag on press or UpdateFriction on release; both feed velocity_ into RotateBy. rotation_
 * tracks the accumulated angle so the optional returnToZero phase can ease it back to zero.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("NGUI/Examples/Spin With Mouse"), ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_SpinWithMouse : ManagedBehaviour 
{	
	public enum EAxis
	{
		Y,
		Z,
	}
	
	public Transform target;
	public float speed = 1f;
	
	public bool returnToZero = false;
	
	/// <summary>
	/// Pointer pixels moved this frame times speed; UpdateRotation turns the target by -0.5 times
	/// this value in degrees.
	/// </summary>
	private float velocity_ = 0;
	private bool isPressed_ = false;
	private bool dragging_ = false;
	private bool draggedThisFrame_ = false;
	private Vector2 lastTouchPos_;
	private float rotation_ = 0;
	
	public EAxis axis = EAxis.Y;

	public override void MOnDisable ()
	{
		base.MOnDisable ();

		velocity_ = 0f;
		dragging_ = false;
		StopAllCoroutines();		
	}
	
	void OnPress (bool pressed)
	{
		if (!enabled)
		{
			return;		
		}
		
		if (target == null)
		{
			return;
		}
		
		if (pressed)
		{
			isPressed_ = true;
			lastTouchPos_ = UICamera.lastTouchPosition;
			StopAllCoroutines();
			StartCoroutine(UpdateDrag());
		}

		if (!pressed)
		{
			isPressed_ = false;
			dragging_ = false;
			StopAllCoroutines();
			StartCoroutine(UpdateFriction());
		}
	}
	
	private IEnumerator UpdateDrag()
	{
		while (true)
		{
			if (isPressed_ && UICamera.lastTouchPosition != lastTouchPos_)
			{
				draggedThisFrame_ = true;
				dragging_ = true;
				// Moving 20 pixels right with speed 1 gives a velocity of 20 and a turn of -10
				// degrees.
				velocity_ = ((UICamera.lastTouchPosition.x - lastTouchPos_.x) * speed);
				lastTouchPos_ = UICamera.lastTouchPosition;
				
				draggedThisFrame_ = true;
				UpdateRotation();
			}
			
			// A frame without pointer movement sets velocity to zero, so holding still before
			// release leaves nothing to coast on.
			if (draggedThisFrame_ == false)
			{
				velocity_ = 0f;
				UpdateRotation();
			}
			else
			{
				draggedThisFrame_ = false;
			}
			yield return null; // wait for next frame
		}
	}
	
	private void UpdateRotation()
	{
		RotateBy(-.5f * velocity_);
	}
	
	private void RotateBy(float rotateBy)
	{
		Transform trans = (target != null) ? target : transform;
		
		Vector3 axisVector = (axis == EAxis.Y) ? Vector3.up : Vector3.back;
		trans.Rotate (axisVector, rotateBy);
		
		rotation_ += rotateBy;
		
		// Wraps at most once per call, which keeps rotation_ within about ±360 degrees for the
		// return-to-zero phase.
		if (rotation_ > 360)
		{
			rotation_ -= 360;
		}
		else if (rotation_ < -360)
		{
			rotation_ += 360;
		}
	}
	
	private void RotateTo(float rotateTo)
	{
		Transform trans = (target != null) ? target : transform;
		Vector3 axisVector = (axis == EAxis.Y) ? Vector3.up : Vector3.back;
		// Sets absolute angles with x at 0. For Z, the -1 of Vector3.back makes the angle
		// negative, matching the Rotate calls around Vector3.back.
		trans.localEulerAngles = new Vector3(0,axisVector.y * rotateTo, axisVector.z * rotateTo);
		rotation_ = rotateTo;
	}
	
	private IEnumerator UpdateFriction ()
	{
		// Velocity loses 10% each frame; starting from 20, it reaches 0.05 or less after 57
		// frames.
		while (Mathf.Abs(velocity_) > 0.05f)
		{
			UpdateRotation();
			velocity_ *= 0.9f;
			yield return null;
		}
		
		if (returnToZero)
		{
			Transform targetTrans = (target != null) ? target : transform;
			while (rotation_ != 0)
			{
				// SmoothDamp reuses velocity_ as its speed state with a 0.5 second smoothing time.
				// The loop ends only when rotation_ is exactly zero.
				float newRotation = Mathf.SmoothDamp (rotation_, 0, ref velocity_, .5f);
				RotateTo(newRotation);
				yield return null;
			}
		}
	}

}
