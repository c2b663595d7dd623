/*
 * Moves an avatar in a straight line at a constant moveSpeed toward the point given to MoveTo and
 * turns it to face left or right. It feeds a smoothed distance value into the animator's MoveSpeed
 * and the footstep effects.
 */
using UnityEngine;

public class FallingPhantomsMover : MonoBehaviour
{
	public float moveSpeed = 5f;
	private float _rotationSpeed = 900f;
	public float distanceMovedInterval = 0.25f;
	public float _distanceMoved;
	public bool doFootStepSFX;
	
	Actor _actor;

	float _animSpeed;
	float _currentAnimSpeed;

	float _moveTimer;
	/// <summary>
	/// A value of -1 means idle: the timer is never below it, so Update keeps the avatar snapped to
	/// _moveToPos.
	/// </summary>
	float _totalMoveTime = -1f;

	Vector3 _moveToPos;
	Vector3 _moveFromPos;

	Quaternion _lookAtDir;

	void Start()
	{
		_actor = GetComponent<Actor>();
		_currentAnimSpeed = _animSpeed;
		
		ClearMove();
	}

	void Update()
	{
		Vector3 lastPos = transform.position;

		_moveTimer += Time.deltaTime;

		if (_moveTimer < _totalMoveTime)
		{
			float t = _moveTimer / _totalMoveTime;

			transform.position = Vector3.Lerp(_moveFromPos, _moveToPos, t);

			_animSpeed = 1f;
		}
		else
		{
			_animSpeed = 0f;
			transform.position = _moveToPos;
		}

		transform.rotation = Quaternion.RotateTowards(transform.rotation, _lookAtDir, _rotationSpeed * Time.deltaTime);
		
		// Loses a deltaTime / interval share each frame (about 6.7% at 60 fps with 0.25), then
		// adds this frame's distance and clamps to 0..1.
		_distanceMoved -= _distanceMoved * Time.deltaTime / distanceMovedInterval;
		_distanceMoved += Vector3.Distance(transform.position, lastPos);
		_distanceMoved = Mathf.Clamp01(_distanceMoved);
		
		_currentAnimSpeed = _distanceMoved;

		if (_actor && _actor.finishedBuilding)
			_actor.SetAnimationFloat("MoveSpeed", _currentAnimSpeed);
		
		if(doFootStepSFX)
		{
			_actor.UpdateFootStates();
			string floorName = string.Empty;
			// Footstep effects use grass only while the smoothed speed is at least 0.1; otherwise
			// they get an empty name.
			if(_currentAnimSpeed >= 0.1f)
			{
				floorName = "collision_grass";
			}
			_actor.EnableFootFXForCollisionName(floorName);
		}
	}

	public void MoveTo(Vector3 inPosition)
	{
		inPosition.z = transform.position.z;

		_moveToPos = inPosition;
		_moveFromPos = transform.position;
		_moveTimer = 0f;
		// The duration is distance over speed, so 5 units at speed 5 take 1 second. A zero
		// distance gives 0, and the next Update snaps in place.
		_totalMoveTime = Vector3.Distance(_moveFromPos, _moveToPos) / moveSpeed;

		if (!Mathf.Approximately(_moveToPos.x, _moveFromPos.x))
		{
			// Faces ±x nudged 0.01 on z, depending on the direction; equal x values leave the
			// facing unchanged.
			Vector3 rotVec = Vector3.right;
			if(_moveToPos.x > _moveFromPos.x)
			{
				rotVec.z -= 0.01f;
			}
			else
			{
				rotVec.z += 0.01f;
			}

			if (_moveToPos.x > _moveFromPos.x)
				_lookAtDir = Quaternion.LookRotation(rotVec);
			else if (_moveToPos.x < _moveFromPos.x)
				_lookAtDir = Quaternion.LookRotation(-rotVec);
		}
	}

	public void ClearMove()
	{
		_moveToPos = transform.position;
		_lookAtDir = transform.rotation;
		_moveTimer = 0f;
		_totalMoveTime = -1f;
		_distanceMoved = 0f;
	}
}
