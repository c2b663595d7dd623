using UnityEngine;

/// <summary>
/// Long shot camera: follows the target ahead of its start position (never back past it), smoothed;
/// ResetCamera puts it back at its start.
/// </summary>
public class LongShotCameraFollow : MonoBehaviour
{
	public Transform target;
	public float smoothTime = 0.2f;

	Vector3 _startPosition;
	Vector3 _offset;
	Vector3 _velocity;
	bool _started;

	void Start()
	{
		_startPosition = transform.position;
		if (target != null) _offset = transform.position - target.position;
		_started = true;
	}

	public void ResetCamera()
	{
		if (!_started) Start();
		transform.position = _startPosition;
		_velocity = Vector3.zero;
	}

	void LateUpdate()
	{
		if (target == null) return;
		Vector3 wanted = target.position + _offset;
		wanted.x = Mathf.Max(wanted.x, _startPosition.x);
		wanted.y = Mathf.Max(wanted.y, _startPosition.y);
		wanted.z = _startPosition.z;
		transform.position = Vector3.SmoothDamp(transform.position, wanted, ref _velocity, smoothTime);
	}
}
