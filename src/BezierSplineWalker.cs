/*
 * Each frame, Update advances _progress toward 1 and places the object at that point of the
 * spline. The mode decides what happens past the end, and Restart puts the object back at the
 * start, moving forward.
 */
using UnityEngine;

/// <summary>
/// Moves its object along a BezierSpline over duration seconds, once, looping or back and forth.
/// </summary>
public class BezierSplineWalker : MonoBehaviour
{
	public BezierSpline spline;
	public float duration = 1f;
	public bool lookForward;
	public BezierSplineWalkerMode mode;

	/// <summary>
	/// Position along the spline, brought back into 0..1 after each step.
	/// </summary>
	float _progress;
	bool _goingForward = true;

	public void Restart()
	{
		_progress = 0f;
		_goingForward = true;
		if (spline != null) transform.position = spline.GetPoint(0f);
	}

	void Update()
	{
		// Without a spline, or with a duration of zero or less, the walker stays where it is.
		if (spline == null || duration <= 0f) return;
		// For example, a 2 s duration and a 0.5 s frame move progress by 0.25.
		_progress += (_goingForward ? 1f : -1f) * Time.deltaTime / duration;
		if (_progress > 1f)
		{
			// Once holds at the end, and Loop wraps 1.1 to 0.1. Any other mode reflects 1.1 to 0.9
			// and turns back.
			if (mode == BezierSplineWalkerMode.Once) _progress = 1f;
			else if (mode == BezierSplineWalkerMode.Loop) _progress -= 1f;
			else { _progress = 2f - _progress; _goingForward = false; }
		}
		else if (_progress < 0f)
		{
			// Reached only while going back: reflects, for example -0.1 to 0.1, and turns forward.
			_progress = -_progress;
			_goingForward = true;
		}
		Vector3 position = spline.GetPoint(_progress);
		// Looks at a point one more step ahead along the current movement. This is skipped when
		// the object did not move, since that would give no direction.
		if (lookForward && position != transform.position) transform.LookAt(position + (position - transform.position));
		transform.position = position;
	}
}
