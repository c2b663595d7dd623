using UnityEngine;

/// <summary>
/// Moves this object against its parent's world movement, scaled by parallaxRate, and, when loop is
/// set, snaps it back once it has drifted loopDistance from where it started.
/// </summary>
public class ParallaxWithParent : MonoBehaviour
{
	#region public varibles
	public float parallaxRate;
	
	public bool loop;
	public float loopDistance;
	
	#endregion
	#region private varibles
	private Vector3 _lastParentPosition;
	private Vector3 _startingLocalPos;
	
	private Transform parent;
	#endregion
	#region region
	
	// Update is called once per frame
	void Update () 
	{
		// The parent is captured lazily on the first frame it exists. Its start position and this
		// object's start position form the baseline.
		if (parent == null)
		{
			if (transform.parent != null)
			{
				parent = transform.parent;
				_lastParentPosition = parent.transform.position;
				_startingLocalPos = transform.localPosition;
			}
		}
		
		// parent is null here when the object has no parent, so there is nothing to follow.
		if (parent == null) return;
		Vector3 delta = parent.position - _lastParentPosition;
		delta = delta * parallaxRate;
		
		Vector3 newPos = transform.localPosition - delta;
		
		transform.localPosition = newPos;
		
		_lastParentPosition = parent.position;
		
		// The reset runs only when loop is set.
		if (loop && Vector3.Distance(transform.localPosition, _startingLocalPos) >= loopDistance)
		{
			transform.localPosition = _startingLocalPos;
		}
	}
	
	#endregion
}
