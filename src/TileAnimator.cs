using UnityEngine;

/// <summary>
/// Handles the flip/movement animation for game tiles. Handled separately from tiles because tiles may also play SFX and display particle effects
/// </summary>
public class TileAnimator : MonoBehaviour
{
	public GameObject tileGFX;									// The object holding the tile graphics. Used in the animation logic
    public AnimationCurve verticalMovementCurve;				// Curve used for vertical motion, similar to an ease function
    
    /// <summary>
    /// Both durations are static, so changing one changes every tile at once. The rise and lower
    /// steps divide by these values, so keep them above zero.
    /// </summary>
    public static float AnimationRiseTime = 0.125f;				// Duration of the vertical motion (both for raising and lowering), in seconds
    public static float AnimationRotateTime = 0.25f;			// Duration of the rotation between raise and lower, in seconds

    private TileAnimationState _state;			// Current animation state/step
    private float _animTimer;					// Timer showing the current animation step's time remaining
    private bool _queueRotation;				// If true, rotation motion will be extended. This is used to handle multiple clicks before animations are over

	private Vector3 _animLoweredPos;			// Position when the tile is resting state (not rotating or oscillating)
	private Vector3 _animRaisedPos;				// Position at the peak of the vertical motion
	private Vector3 _animStartDir;				// State of Euler angles at start of rotation motion
    private Vector3 _animEndDir;				// State of Euler angles at end of rotation motion

    private BoxCollider _boxCollider;			// For size, used in determining upward movement
    
    void Start()
    {
        // Audio is off here, and None has no sound anyway, so starting up is silent.
        SetState(TileAnimationState.None, false);       // Ensure ready state

        _animTimer = 0f;
        _queueRotation = false;

        _boxCollider = GetComponent<BoxCollider>();
    }

	// Main update. This is the main animation controlling loop. Intercepting input is done elsewhere
    void Update()
    {
        switch (_state)
        {
            case TileAnimationState.Rise:
                UpdateStateRise();
                break;

            case TileAnimationState.Rotate:
                UpdateStateRotate();
                break;

            case TileAnimationState.Lower:
                UpdateStateLower();
                break;
        }
    }

	/// <summary>
	/// Applies the upward movement animation
	/// </summary>
    void UpdateStateRise()
    {
		// Reduce animation time instead of incrementing. This saves us from calling Time.time twice per frame and is essentially the same.
        _animTimer -= Time.deltaTime;

        // On the frame that overshoots, the tile snaps to the exact peak and the leftover negative
        // time is dropped, so the tile never stops short of the peak.
        if (_animTimer <= 0f)
        {
			// Finished with animation. Set object state and initial values for next state and proceed
            tileGFX.transform.position = _animRaisedPos;
            tileGFX.transform.eulerAngles = _animStartDir;

            // Sound is requested before the timer is reset; the order matters only in that both
            // must happen in the same frame.
            SetState(TileAnimationState.Rotate, true);
            _animTimer = AnimationRotateTime;
        }
        else
        {
			// Interpolate between lowered and raised position and apply movement. Also lock rotation to avoid jitter if we've had to queue a rotation yet to trigger
            float t = 1f - (_animTimer / AnimationRiseTime);		// Get percentage based on how much time has passed
            t = verticalMovementCurve.Evaluate(t);					// Use it to sample our animation curve, to get a more dynamic timing
			Vector3 p = _animLoweredPos + ((_animRaisedPos - _animLoweredPos) * t);
			tileGFX.transform.position = p;
            tileGFX.transform.eulerAngles = _animStartDir;
		}
    }

	/// <summary>
	/// Applies the rotation animation
	/// </summary>
	void UpdateStateRotate()
    {
		// Reduce animation time instead of incrementing. This saves us from calling Time.time twice per frame and is essentially the same.
		_animTimer -= Time.deltaTime;

        // The pose is snapped exactly to the end angle, so per-frame rounding never builds up
        // across chained turns.
        if (_animTimer <= 0f)
        {
			// Finished with animation. Set final rotation value and evaluate if another rotation is queued
            tileGFX.transform.position = _animRaisedPos;
            tileGFX.transform.eulerAngles = _animEndDir;

            if (_queueRotation)
            {
				// If so, loop back into the same animation state, but with updated timings and direction values 
                SetState(TileAnimationState.Rotate, true);
                _animTimer = AnimationRotateTime;

                // The next turn starts where the last one ended, so each queued click adds exactly
                // 90 degrees; for example 0 to 90, then 90 to 180.
                _animStartDir = _animEndDir;
                _animEndDir.y += 90f;

                // Only one extra turn is held at a time. Clicks during this new turn can set the
                // flag again.
                _queueRotation = false;
            }
            else
            {
				// If no other rotation was queued, move to lowering animation state
                SetState(TileAnimationState.Lower, true);
                _animTimer = AnimationRiseTime;
            }
        }
        else
        {
			// Blend between last rotation and next, using linear interpolation of the Euler angles
			float t = 1f - (_animTimer / AnimationRotateTime);
            // The Euler angles are lerped directly. Only y changes, by 90 degrees, so x and z stay
            // fixed.
            tileGFX.transform.eulerAngles = Vector3.Lerp(_animStartDir, _animEndDir, t);
			tileGFX.transform.position = _animRaisedPos;
		}
    }

	/// <summary>
	/// Applies the downward movement animation
	/// </summary>
	void UpdateStateLower()
    {
		// Reduce animation time instead of incrementing. This saves us from calling Time.time twice per frame and is essentially the same.
        _animTimer -= Time.deltaTime;

        if (_animTimer <= 0f)
        {
			// Finished with animation. Set object state
            tileGFX.transform.position = _animLoweredPos;
            tileGFX.transform.eulerAngles = _animEndDir;

            SetState(TileAnimationState.None, true);
        }
        else
        {
            // Interpolate between lowered and raised position and apply movement
            float t = 1f - (_animTimer / AnimationRiseTime);        // Get percentage based on how much time has passed
            t = verticalMovementCurve.Evaluate(t);                  // Use it to sample our animation curve, to get a more dynamic timing
            // This mirrors the rise step, going from raised to lowered with the same curve.
            Vector3 p = _animRaisedPos + ((_animLoweredPos - _animRaisedPos) * t);
            tileGFX.transform.position = p;
            tileGFX.transform.eulerAngles = _animEndDir;
		}
	}

	/// <summary>
	/// Invoked when clicked by user or programmatically
	/// </summary>
	void OnClick()
    {
		// Start rotation animation
        Rotate();
    }

	/// <summary>
	/// Initiates/manages the rotation animation
	/// </summary>
	void Rotate()
	{
		// If no animation is playing, start one
		if (_state == TileAnimationState.None)
		{
			// Get all transform data for the current state, we'll be using it to define all motion
			_animLoweredPos = tileGFX.transform.position;
			// The rise height equals the collider height, so the GameObject needs a BoxCollider
			// (it is fetched in Start).
			_animRaisedPos = new Vector3(_animLoweredPos.x, _animLoweredPos.y + _boxCollider.size.y, _animLoweredPos.z);

			// The start angles are read from the live transform, so a tile left at 90 degrees
			// turns on to 180.
			_animStartDir = tileGFX.transform.eulerAngles;
			_animEndDir = new Vector3(_animStartDir.x, _animStartDir.y + 90f, _animStartDir.z);

			// Prepare for start of animation
			SetState(TileAnimationState.Rise, true);
			_animTimer = AnimationRiseTime;

			_queueRotation = false;
		}

		// If we're already playing an upward movement or rotation one, queue another rotation
		else if (_state == TileAnimationState.Rise ||
				 _state == TileAnimationState.Rotate)
		{
			// Any number of clicks during rise or rotate collapse into this single flag.
			_queueRotation = true;
		}

		// If we're playing a downward movement animation, abort it and return to upward movement / rotation
		else if (_state == TileAnimationState.Lower)
		{
			// The lowering is reversed into a new rise from the current point. The lowered and
			// raised positions are kept.
			SetState(TileAnimationState.Rise, true);
			
			// Invert time spent, reflect it in the starting transform values and reassign ending transform values
			_animTimer = AnimationRiseTime - _animTimer;
			// The next turn continues from the angle the previous turn finished on.
			_animStartDir = _animEndDir;
			_animEndDir.y += 90f;
		}
	}

	/// <summary>
	/// Changes the current animation state, also playing an audio effect associated with it
	/// </summary>
	void SetState(TileAnimationState inState, bool playAudio = true)
    {
        _state = inState;

        // Each state has its own sound; None plays nothing.
        if (playAudio)
        {
            switch (_state)
            {
                case TileAnimationState.Rise:
					SingletonManagerBase<AudioManager>.instance.PlaySound("17451");
                    break;

                case TileAnimationState.Lower:
					SingletonManagerBase<AudioManager>.instance.PlaySound("17452");
                    break;

                case TileAnimationState.Rotate:
					SingletonManagerBase<AudioManager>.instance.PlaySound("17455");
                    break;
            }
        }
    }

	/// <summary>
	/// Animation steps of the tile rotation action
	/// </summary>
    enum TileAnimationState
    {
        None,       // Starting state, no animation playing

        Rise,       // Ascend vertically, with a nice ease-in-out timing
        Rotate,     // Revolve around the Y axis (not exactly isometric but allows for full control over the direction of the rotation)
        Lower       // Descend to the initial position, also with an ease-in-out
    }
}
