/*
 * Swings rotateObject about z from its startDirection angle through sweepDistance degrees and
 * back, over and over. With counterClockwise off the first leg turns toward positive z angles,
 * with it on toward negative. currentDistance counts degrees turned in the current leg and
 * sweepSwitch holds which leg is active; when a leg ends both flip and reset, and a pause of
 * pauseDelay seconds follows if that is positive. Speed is spinSpeed times the shared
 * speedScaleMultiplier, read every frame.
 */
using UnityEngine;

public class FingerDodgeObjectSweeper : FingerDodgeObstructions
{
	public Transform rotateObject;
	public float startDirection;
	public float sweepDistance;
	bool sweepSwitch = false;
	public float spinSpeed;
	public bool counterClockwise;

	int spinDir = 1;

	public float pauseDelay;
	float pauseTimer;
	bool startDelay;
	public bool startWithDelay;
	
	float currentDistance = 0;

	
	public override void MStart ()
	{
		base.MStart ();
		rotateObject.eulerAngles = new Vector3(rotateObject.eulerAngles.x, rotateObject.eulerAngles.y, startDirection);

		// The timer counts down during a pause and is refilled when the pause ends, so each pause
		// lasts the full delay.
		pauseTimer = pauseDelay;

		if (startWithDelay == true && pauseDelay > 0)
		{
			startDelay = true;
		}

	}

	public override void MUpdate()
	{
		base.MUpdate();

		// Recomputed every frame, so changing the flag takes effect immediately.
		if (counterClockwise == true)
		{
			spinDir = -1;
		}
		else
		{
			spinDir = 1;
		}

		if (pauseMovement == false)
		{
			if (startDelay == true)
			{
				if (pauseTimer <= 0f)
				{
					// The frame that ends a pause only clears the flag; movement resumes on the
					// next frame.
					startDelay = false;
					pauseTimer = pauseDelay;
				}
				else
				{
					pauseTimer -= Time.deltaTime;
				}
			}
			else
			{

				float currentSpinSpeed = spinSpeed * speedScaleMultiplier;

				// E.g. spinSpeed 60, multiplier 1 and deltaTime 0.02 give 1.2 degrees this frame.
				float newRotation = spinDir * currentSpinSpeed * Time.deltaTime; 
				if (sweepSwitch == true)
				{
					currentDistance += newRotation;
				}
				else
				{
					currentDistance += -newRotation;
				}

				// E.g. with spinDir 1 and sweepDistance 45, the first leg lowers currentDistance
				// by 1.2 per frame; the frame it reaches -45 ends the leg without rotating, so
				// each leg turns slightly less than 45 degrees.
				if (spinDir > 0)
				{
					if (sweepSwitch == true)
					{
						if (currentDistance >= sweepDistance)
						{
							sweepSwitch = false;
							currentDistance = 0;

							if (pauseDelay > 0)
							{
								startDelay = true;
							}
						}
						else
						{
							rotateObject.Rotate (0f, 0f, -newRotation);
						}
					}
					else
					{
						if (currentDistance <= -sweepDistance)
						{
							sweepSwitch = true;
							currentDistance = 0;

							if (pauseDelay > 0)
							{
								startDelay = true;
							}
						}
						else
						{
							rotateObject.Rotate (0f, 0f, newRotation);
						}
					}
				}
				else
				{
					if (sweepSwitch == true)
					{
						if (currentDistance <= -sweepDistance)
						{
							sweepSwitch = false;
							currentDistance = 0;

							if (pauseDelay > 0)
							{
								startDelay = true;
							}

						}
						else
						{
							rotateObject.Rotate (0f, 0f, -newRotation);
						}
					}
					else
					{
						if (currentDistance >= sweepDistance)
						{
							sweepSwitch = true;
							currentDistance = 0;

							if (pauseDelay > 0)
							{
								startDelay = true;
							}
						}
						else
						{
							rotateObject.Rotate (0f, 0f, newRotation);
						}
					}
				}
			}
		}
	}
}
