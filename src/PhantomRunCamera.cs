using UnityEngine;

/// <summary>
/// Phantom runner camera: keeps its start offset to the target, following on x only (the run's axis).
/// </summary>
public class PhantomRunCamera : MonoBehaviour
{
	public Transform target;

	Vector3 _offset;
	bool _hasOffset;

	public void SetTarget(Transform inTarget)
	{
		target = inTarget;
		_hasOffset = false;
		UpdatePosition();
	}

	public void UpdatePosition()
	{
		if (target == null) return;
		if (!_hasOffset)
		{
			_offset = transform.position - target.position;
			_hasOffset = true;
		}
		Vector3 position = transform.position;
		position.x = target.position.x + _offset.x;
		transform.position = position;
	}

	void LateUpdate()
	{
		UpdatePosition();
	}
}
