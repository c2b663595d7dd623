/*
 * Shows a marker preview of the pill bug launch path while no real pill bug is active.
 * UpdateTrajectory predicts the path by stepping velocity under gravity and circle-casting each
 * segment. When a full-length preview hits something, it switches to a physics launch of the fake
 * pill bug. TrackFakePillbugUpdate then samples the fake bug's travelled path into evenly spaced
 * markers. Aim runs the state machine every Update, and any launcher rotation forces a
 * recalculation. Difficulty caps how many markers may appear.
 */
using UnityEngine;

public class FakePillBugForAimer : MonoBehaviour 
{
	/// <summary>
	/// Reset to 0 on each launch. A tracked run ends at the second collision.
	/// </summary>
	public int collisionCount;
	public PillBugsAimer aimer;
	
	void OnCollisionEnter2D(Collision2D inCollision)
	{
		collisionCount++;
		if(aimer)
		{
			// Reports the contact position at once, so markers are laid up to the bounce point.
			aimer.TrackFakePillbugUpdate(transform.position);
		}
	}
}

public class PillBugsAimer : MonoBehaviour
{
	enum AimState
	{
		Start,
		CalculateTrajectory,
		LaunchFakePillBug,
		TrackFakePillBug
	}
	
	public FakePillBugForAimer fakePillbug;
	public Rigidbody2D fakePillbugRB;
	public float aimerLength;
	public GameObject[] markers;
	
	float projectRadius = 0.26f;
	float _segmentLength ;
	Vector3 _prevPillbugPos;
	
	Transform _launchPoint;
	float _launchVelocity;
	
	float _segmentDistance;
	float _totalDistance;
	float _delayTimer;
	int _currentMarkerIndex;
	int _maxMarkers;
	
	bool _relaunch;
	Quaternion _lastLauncherRotation;
	
	PillBugsGameManager _game;
	AimState _state = AimState.Start;

	
	void Start()
	{
		_game = (PillBugsGameManager)PillBugsGameManager.instance;
		
		if(_game)
		{
			_launchPoint = _game.shooterFirePoint;
			_launchVelocity = _game.pillbugLaunchVelocity;
			_lastLauncherRotation = _launchPoint.rotation;
		}
		
		fakePillbug.aimer = this;
		_state = AimState.Start;
		// Depends on _game having been fetched above, because it reads the difficulty.
		CalculateMaxMarkers();
		// Example: aimerLength 5 with 10 markers gives one marker every 0.5 units.
		_segmentLength = aimerLength / markers.Length;
		ResetAimer();
	}
	
	void Update()
	{
		bool checkMoving = true;
		
		// While a real bug is active or the level is not playing, the preview is hidden and the
		// state returns to Start, so the next Aim recomputes from scratch.
		if(_game.activePillBugs.Count > 0 || !_game.playLevel)
		{
			checkMoving = false;
		}
		
		if(checkMoving)
		{
			Aim();	
		}
		else
		{
			//player is moving pillbug. Aimer should should only be showing when no pill bug is moving.
			HideMarkers();
			fakePillbug.gameObject.SetActive(false);
			_state = AimState.Start;
		}
	}
	
	void Aim()
	{
		if(_lastLauncherRotation != _launchPoint.rotation)
		{
			_state = AimState.CalculateTrajectory;
		}
		
		if(_state == AimState.Start)
		{
			// UpdateTrajectory may itself switch to LaunchFakePillBug. If it does, the 0.25 s
			// delay it set is cleared, so the launch happens this frame.
			UpdateTrajectory();
			if(_state == AimState.Start)
			{
				_state = AimState.CalculateTrajectory;
			}
			else
			{
				_delayTimer = 0f;
			}
		}
		
		if(_state == AimState.LaunchFakePillBug)
		{
			if(_delayTimer > 0f) 
			{
				_delayTimer -= Time.deltaTime;
			}
			
			if(_delayTimer <= 0f)
			{
				// On a relaunch the previous run's markers stay visible, so they do not flicker
				// between runs. A fresh launch clears them first.
				if(!_relaunch) HideMarkers();
				
				fakePillbug.gameObject.SetActive(true);
				fakePillbug.collisionCount = 0;
				// Uses the same direction and speed as a real launch. The z component is dropped
				// in the Vector2 assignment.
				fakePillbugRB.velocity = _launchPoint.forward * _launchVelocity;
				_totalDistance = 0f;
				_segmentDistance = 0f;
				_currentMarkerIndex = 0;
				_prevPillbugPos = fakePillbug.gameObject.transform.position;
				_state = AimState.TrackFakePillBug;
			}
		}
		else if(_state == AimState.TrackFakePillBug)
		{
			Vector3 nextPos = fakePillbug.gameObject.transform.position;
			TrackFakePillbugUpdate(nextPos);
		}
		
		if(_state == AimState.CalculateTrajectory)
		{
			UpdateTrajectory();
		}
		
		//keep last updated rotation for comparison
		_lastLauncherRotation = _launchPoint.rotation;
	}
	
	public void TrackFakePillbugUpdate(Vector3 inNextPos)
	{
		float distance = Vector3.Distance(inNextPos, _prevPillbugPos);
		_segmentDistance += distance;
		_totalDistance += distance;
		
		bool exceededMax = _currentMarkerIndex >= _maxMarkers;
		
		// Each loop places one marker where a segment length is completed. Example: segment length
		// 0.5, 0.3 carried over and a move of 0.4 gives 0.7. The remainder is 0.4 - 0.2 = 0.2, so
		// the marker lands 0.2 along the move and 0.2 carries to the next segment.
		while(_segmentDistance >= _segmentLength && !exceededMax)
		{
			float remainder = distance - (_segmentDistance - _segmentLength);
			Vector3 newPos = (inNextPos - _prevPillbugPos).normalized * remainder;
			newPos += _prevPillbugPos;
			
			markers[_currentMarkerIndex].SetActive(true);
			markers[_currentMarkerIndex].transform.position = newPos;
			_currentMarkerIndex++;
			exceededMax = _currentMarkerIndex >= _maxMarkers;
			_segmentDistance -= _segmentLength;
			_prevPillbugPos = newPos;
		}
		
		// A run ends after aimerLength of travel, a second collision, or reaching the marker cap.
		// ResetAimer with relaunch true parks the fake bug and keeps the placed markers, and the
		// Launch state then fires again with no delay. The loop therefore repeats until the aimer
		// is hidden.
		if(_totalDistance >= aimerLength || fakePillbug.collisionCount >= 2 || exceededMax)
		{
			ResetAimer(0f, true);
			_state = AimState.LaunchFakePillBug;
			
			for (int i = _currentMarkerIndex; i < markers.Length; i++)
			{
				markers[i].SetActive(false);
			}
		}
		
		//keep for next loop
		_prevPillbugPos = inNextPos;
	}
	
	void StopPillBug()
	{
		fakePillbug.gameObject.SetActive(false);
	}
	
	void ResetAimer(float inDelay = 0f, bool inRelaunch = false)
	{
		StopPillBug();
		fakePillbugRB.velocity = Vector2.zero;
		fakePillbugRB.angularVelocity = 0f;
		fakePillbug.gameObject.transform.position = _launchPoint.position;	
		_delayTimer = inDelay;
		_relaunch = inRelaunch;
	}
	
	void HideMarkers()
	{
		for (int i = 0; i < markers.Length; i++)
		{
			markers[i].SetActive(false);
		}
	}
	
	void CalculateMaxMarkers()
	{
		_maxMarkers = markers.Length;
		UI_PillBugs_DifficultySelect.EDifficulty currentDiff = (UI_PillBugs_DifficultySelect.EDifficulty)_game.difficulty;
		switch(currentDiff)
		{
		case UI_PillBugs_DifficultySelect.EDifficulty.EASY:
			_maxMarkers = markers.Length;
			break;
		case UI_PillBugs_DifficultySelect.EDifficulty.MEDIUM:
			// Medium shows half the markers, for example 10 gives 5.
			_maxMarkers = Mathf.RoundToInt(markers.Length / 2f);
			break;
		case UI_PillBugs_DifficultySelect.EDifficulty.HARD:
			// Hard shows no markers. UpdateTrajectory hides them all, and a tracked run ends
			// immediately because the cap is already exceeded.
			_maxMarkers = 0;
			break;
		}
	}

	public void UpdateTrajectory()
	{
		//keep local
		float segmentLength = _segmentLength;
		Vector3 launchDir = _launchPoint.forward;
		float launchSpeed = _launchVelocity;
			
		Vector2 velocity = launchDir * launchSpeed;
		Collider2D lastCollider = null;
		int collisionCount = 0;
		
		int upperBounds = _maxMarkers;
		for (int i = 0; i < markers.Length; i++)
		{
			if(i >= upperBounds)
			{
				SharedUtils.SetActive(markers[i], false);
				continue;
			}
			
			if(collisionCount >= 1)
			{
				SharedUtils.SetActive(markers[i], false);
				continue;
			}
			
			SharedUtils.SetActive(markers[i], true);
			
			//the larger the segment, the longer the time, the greater the framerate impact on the trajectory 
			float timeToReachDist = 0f;
			if(velocity.sqrMagnitude != 0f)
			{
				// Time to cover one segment at the current speed. Gravity is applied over that
				// same step, so the speed and bend accumulate from marker to marker.
				timeToReachDist = segmentLength / velocity.magnitude;
			}
			
			velocity += Physics2D.gravity * timeToReachDist;
			
			// Every cast after the first starts at the previous marker, which this loop has just
			// positioned.
			Vector2 startingPointForCast = (i == 0) ?  (Vector2)_launchPoint.position : (Vector2)markers[i-1].transform.position; 			
			
			int mask = 0;
			mask = 1 << LayerMask.NameToLayer("MiniGame");
			
			float radiusToUse = projectRadius;
			RaycastHit2D hit = Physics2D.CircleCast(startingPointForCast, radiusToUse, velocity, segmentLength, mask);
			if(hit && hit.collider != null && hit.collider != lastCollider)
			{
				collisionCount++;
				
				//if its the last pillbug and not max height and a collision occurred
				//reset the aimer. Because if its a max height aimer, either its the last pillbug and this block will not
				//call because it IS max height  OR  The aimer is being used to rotate a launcher on the level and is of no concern.
				if(_maxMarkers == markers.Length && i < markers.Length-1)
				{
					ResetAimer(0.25f, false);
					_state = AimState.LaunchFakePillBug;
				}
				
				if(collisionCount >= 1)
				{
					// Any hit hides this marker. Because collisionCount is now at least 1, all
					// later markers are hidden as well.
					SharedUtils.SetActive(markers[i], false);
					continue;
				}
				
				lastCollider = hit.collider;
			}
			else
			{
				// Places the marker at the predicted end of this segment.
				markers[i].transform.position = startingPointForCast + velocity * timeToReachDist;
			}
		}
	}
}
