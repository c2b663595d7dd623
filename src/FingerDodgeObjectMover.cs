/*
 * Moves an obstacle back and forth between two points given as offsets from its start, one leg at
 * a time, with an optional pause at each end. Each leg is a linear interpolation timed from
 * beginningTime, and destReached flips at every arrival to choose which branch runs the next leg.
 * No movement happens while the shared pauseMovement flag is set, and the speed is scaled by the
 * inherited speedScaleMultiplier.
 */
using UnityEngine;

public class FingerDodgeObjectMover : FingerDodgeObstructions
{

	public Transform moveTrans;

	public float moveSpeed;

	public enum StartMode { Beginning, End, Center, Random, AtPosition};

	float beginningTime;

	float totalDistance;

	float totalDistanceDefault;

	bool destReached;

	public Vector3 beginPosition;

	public Vector3 endPosition;

	Vector3 startPos;

	Vector3 beginPos;

	Vector3 endPos;

	public StartMode startMode;

	public float startAtPosition;

	public float pauseDelay;

	float pauseTimer;

	bool startDelay;

	public bool startWithDelay;

	bool hasStarted;

	[RootSelector("Change Direction SFX", "AudioChartData", false, false)]
	public string changeDirSFX;

	bool canPlaychangeDirSFX;

	public override void MStart()
	{
		base.MStart();
		// Without a direction-change sound, PlayBounceSFX stays silent and an error is logged.
		if (!string.IsNullOrEmpty(changeDirSFX))
		{
			canPlaychangeDirSFX = true;
		}
		else
		{
			Dbg.LogError("Why not: " + transform.name);
		}
		
		// The begin and end offsets are relative to moveTrans's world position at start, and are
		// assigned to position as well.
		beginPos = new Vector3(moveTrans.position.x + beginPosition.x, moveTrans.position.y + beginPosition.y,
												moveTrans.position.z + beginPosition.z);
		endPos = new Vector3(moveTrans.position.x + endPosition.x, moveTrans.position.y + endPosition.y,
												moveTrans.position.z + endPosition.z);
		// Full leg length; every leg after the first uses it again.
		totalDistance = Vector3.Distance(beginPos, endPos);
		totalDistanceDefault = totalDistance;

		if (startMode == StartMode.Beginning)
		{
			moveTrans.position = beginPos;
			startPos = beginPos;
		}
		else if (startMode == StartMode.End)
		{
			// Starting at the end sets destReached, so the first leg heads back to beginPos.
			destReached = true;
			moveTrans.position = endPos;
			startPos = endPos;
		}
		else if (startMode == StartMode.Center)
		{
			// Center, Random and AtPosition start between the ends and head to endPos first, so
			// their first leg covers only the remaining distance. Example: with ends 10 apart,
			// starting at the centre gives a 5-unit first leg.
			startPos = Vector3.Lerp(endPos, beginPos, 0.5f);
			moveTrans.position = startPos;
			totalDistance = Vector3.Distance(startPos, endPos);
			destReached = true;
		}
		else if (startMode == StartMode.Random)
		{
			float randomPos = Random.Range(0f, 1f);
			startPos = Vector3.Lerp(beginPos, endPos, randomPos);
			moveTrans.position = startPos;
			totalDistance = Vector3.Distance(startPos, endPos);
			destReached = true;
		}
		else if (startMode == StartMode.AtPosition)
		{
			startPos = Vector3.Lerp(beginPos, endPos, startAtPosition);
			moveTrans.position = startPos;
			totalDistance = Vector3.Distance(startPos, endPos);
			destReached = true;
		}

		pauseTimer = pauseDelay;
		// pauseTimer starts full, so startWithDelay holds the first leg for pauseDelay seconds of
		// unpaused time.
		if (startWithDelay && pauseDelay > 0f)
			startDelay = true;
		
	}
	

	public void PlayBounceSFX()
	{
		// The sound plays only while the mesh is on screen, and it is attached to this transform.
		if (canPlaychangeDirSFX && meshObject != null)
		{
			if (meshObject.isVisible)
			{
				gameManager.PlaySound(changeDirSFX, default(Vector3), transform);	
			}
		}
	}

	public override void MUpdate()
	{
		base.MUpdate();
		if (!pauseMovement)
		{
			//spawn delay
			if (startDelay)
			{
				// The delay counts down only on unpaused frames; when it ends, the next leg's
				// clock starts and the timer refills.
				if (pauseTimer <= 0f)
				{
					startDelay = false;
					beginningTime = Time.time;
					pauseTimer = pauseDelay;
				}
				else
				{
					pauseTimer -= Time.deltaTime;
				}
			}
			else
			{
				if (!hasStarted)
				{
					// The first moving frame starts the clock, so the leg does not count time from
					// before play.
					hasStarted = true;
					beginningTime = Time.time;
				}

				float usedSpeed = moveSpeed * speedScaleMultiplier;

				float distCalc = ((Time.time - beginningTime) * usedSpeed);
				// Example: moveSpeed 2 with a multiplier of 1 covers a 10-unit leg in 5 seconds,
				// reaching fraction 0.5 after 2.5 seconds.
				float fractionCalc = distCalc / totalDistance;
				
				//transit to end
				if (!destReached)
				{
					if (fractionCalc <= 1f)
					{
						// Here startPos is either beginPos or endPos, so the leg runs toward
						// whichever end it is not on.
						if (beginPos != startPos)
						{
							moveTrans.position = Vector3.Lerp(startPos, beginPos, fractionCalc);
						}
						else
						{
							moveTrans.position = Vector3.Lerp(beginPos, endPos, fractionCalc);
						}
					}
					else
					{
						// On arrival with a pause set, the delay path restarts the clock later;
						// otherwise the next leg starts now.
						if (pauseDelay > 0f)
						{
							startDelay = true;
						}
						else
						{
							beginningTime = Time.time;
						}
						destReached = true;
						// The new start is the end just reached, and the full length replaces any
						// shortened first leg.
						startPos = (startPos != beginPos) ? beginPos : endPos;
						totalDistance = totalDistanceDefault;
						PlayBounceSFX();
					}
				}
				//transit back to beginning
				else
				{
					if (fractionCalc <= 1f)
					{
						// This branch runs the leg toward endPos from beginPos or a midpoint, and
						// also the leg from endPos back to beginPos.
						if (endPos != startPos)
						{
							moveTrans.position = Vector3.Lerp(startPos, endPos, fractionCalc);
						}
						else
						{
							moveTrans.position = Vector3.Lerp(endPos, beginPos, fractionCalc);
						}
					}
					else
					{
						if (pauseDelay > 0f)
						{
							startDelay = true;
						}
						else
						{
							beginningTime = Time.time;
						}
						destReached = false;
						// Same hand-over as the other direction: from a midpoint or beginPos the
						// new start is endPos, and from endPos it is beginPos.
						startPos = (startPos != endPos) ? endPos : beginPos;
						totalDistance = totalDistanceDefault;
						PlayBounceSFX();
					}
				}
			}
		}
	}

}
