/*
 * Moves its object along +x each frame while running, easing speed toward targetSpeed at
 * accelerationPerSecond. The game manager starts, pauses, stops and resets it.
 */
using UnityEngine;

public class PhantomRunGameMover : MonoBehaviour 
{
	public float targetSpeed = 4f;
	public float accelerationPerSecond = 3f;
	public float speed;

	private bool _running;
	private Vector3 _startPos;

	// Use this for initialization
	private void Start ()
	{
		_running = false;
		_startPos = this.transform.position;
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if(_running)
		{
			var accel = accelerationPerSecond * Time.deltaTime;

			// Speed steps toward the target without overshooting: at 4 with a target of 6, an
			// acceleration of 3 and a 0.5 s frame, it becomes 5.5.
			if(speed > targetSpeed)
			{
				speed -= accel;
				speed = Mathf.Max(speed, targetSpeed);
			}
			else
			{
				speed += accel;
				speed = Mathf.Min(speed, targetSpeed);
			}

			this.transform.Translate(Vector3.right * speed * Time.deltaTime);
		}
	}

	public void StartMoving()
	{
		// StartMoving jumps straight to the target speed, with no ramp.
		speed = targetSpeed;
		_running = true;
	}

	public void StartMoving(float inStartSpeed)
	{
		targetSpeed = inStartSpeed;
		StartMoving();
	}

	public void StopMoving()
	{
		speed = 0.0f;
		_running = false;
	}

	public void PauseMoving()
	{
		// Pausing keeps the current speed, so ResumeMoving continues at it; StopMoving sets it to
		// zero.
		_running = false;
	}

	public void ResumeMoving()
	{
		_running = true;
	}

	public void Restart()
	{
		StopMoving();
		// Relies on _startPos having been recorded in Start.
		this.transform.position = _startPos;
	}
}
