/*
 * Moves the player's bowling ball from mouse or touch input and launches it. Update reads the game
 * manager's turn state. In state 1 the ball slides along x, bouncing between two limits. In states
 * 1 and 2, a press whose ray hits the TouchCollision layer starts or extends a touch. Releasing
 * calls HandleTouchUp, which in state 2 turns the drag and the hold time into a force and reports
 * the throw. ThrowBall launches toward a given point, BallComplete reports when the roll is over,
 * and ResetBall restores the ball and disables this component.
 */
using UnityEngine;
using System;

/// <summary>
/// Bowling input handler.
/// </summary>

public class BowlingInputHandler : MonoBehaviour
{
    BowlingGameManager _game = null;
    bool _touchDown = false;

    public GameObject _leftRightPaw;

    /// <summary>
    /// Multiplied by the rigidbody mass in both throw paths, so the default-mode AddForce gives the
    /// same acceleration whatever the mass.
    /// </summary>
    public float _throwForce;
    public float _leftRightVelocity;

    Rigidbody _rigidbody = null;
    
    Vector3 _originalPosition;
    /// <summary>
    /// Touch points are world-space raycast hits, not screen positions; last minus original gives
    /// the throw direction.
    /// </summary>
    Vector3 _lastTouchPosition;
    Vector3 _originalTouchPosition;
    Vector3 _currentTouchPosition;
    /// <summary>
    /// Holds the touch start time, then is overwritten with the throw time, which BallComplete's
    /// 10-second limit counts from.
    /// </summary>
    float _touchStart;

    bool _ballMovingRight = false;

    
    // Use this for initialization
    void Start ()
    {
        _game = MiniGameBase.instance as BowlingGameManager;
        _touchDown = false;

        _rigidbody = transform.FindChildByName("BallBody").GetComponent<Rigidbody>();
        _originalPosition = _rigidbody.position; 
        
       // Raised above Unity's default cap so the mass-scaled torque impulse at the throw can spin
       // the ball fast.
       _rigidbody.maxAngularVelocity = 50f;
    }
    

    void Update()
    {
      
        // Release is detected when a touch is active and the button is neither pressed nor held
        // this frame; it takes priority over the turn-state logic.
        if (_touchDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButton(0))
        {
            HandleTouchUp();
        }
        else
        {
            switch (_game.PlayerTurnState())
            {
                case 1:     //For Touch Down
                    Vector3 ballPosition = _rigidbody.position;
                    float leftRightVelocity = _leftRightVelocity;
                    if (_ballMovingRight)
                    {
                        leftRightVelocity = -leftRightVelocity;
                    }
                        
                    ballPosition.x += leftRightVelocity * Time.deltaTime;

                    // Keeps x within [-4, 3.4], reversing direction at each limit; e.g. x 3.38
                    // plus a 0.06 step gives 3.44, which is clamped to 3.4 and flips the
                    // direction.
                    if(ballPosition.x < -4.0f)
                    {
                        ballPosition.x = -4.0f;
                        _ballMovingRight = !_ballMovingRight;
                    
                        SingletonManagerBase<AudioManager>.instance.PlaySound("27962");
                    }
                    else if(ballPosition.x > 3.4f)
                    {
                        ballPosition.x = 3.4f;
                        _ballMovingRight = !_ballMovingRight;
                        
                        SingletonManagerBase<AudioManager>.instance.PlaySound("27962");
                    }

                    _rigidbody.position = ballPosition;
                    //Input.GetMouseButton for PC
                    if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
                    {
                        if (GetTouchPoint(Input.mousePosition))
                        {
                            HandleThisTouch();
                        }
                    }    
                    break;
                case 2:          //For Throw Ball            
                    if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
                    {
                        if (GetTouchPoint(Input.mousePosition))
                        {
                            HandleThisTouch();
                        }
                    }
                    break;                

            }
        }
    }       //Main Update


    /// <summary>
    /// Resets the ball, then pushes it along the x-z direction to the target; with no pin hit the
    /// target becomes x -5, z -1. E.g. a ball at x 0, z 0 and a target at x 3, z 4 give direction
    /// (0.6, 0, 0.8).
    /// </summary>
    public void ThrowBall(bool bHitPin, Vector3 ballPositionWhenHitFirstPin)
    {
        ResetBall();
        if (!bHitPin)
        {
            ballPositionWhenHitFirstPin.x = -5f;
            ballPositionWhenHitFirstPin.z = -1f;
        }

        Vector3 ballPos = _rigidbody.position;
        Vector3 force = Vector3.zero;
        force.x = ballPositionWhenHitFirstPin.x - ballPos.x;
        force.z = ballPositionWhenHitFirstPin.z - ballPos.z;

        // If the target matches the ball in x and z the vector is zero, Normalize leaves it zero,
        // and no force is applied.
        force.Normalize();
        force.x = force.x * _throwForce * _rigidbody.mass;
        force.z = force.z * _throwForce * _rigidbody.mass;
        _rigidbody.AddForce(force);

        //This is so the ball rotates toward the pin
        _rigidbody.AddTorque(10*_rigidbody.mass,0,0,ForceMode.Impulse);

        _touchStart = _game.GameTime;

        SingletonManagerBase<AudioManager>.instance.PlaySound("27961");
    }


    /// <summary>
    /// True when any of these holds: over 10 s since _touchStart with squared speed below 2 (about
    /// 1.41 units/s), the rigidbody asleep, or the ball below y -5.
    /// </summary>
    public bool BallComplete()
    {   
        float velocity = _rigidbody.velocity.sqrMagnitude;
        
        if(((_game.GameTime - this._touchStart > 10.0f ) && (velocity < 2f)) ||
            this._rigidbody.IsSleeping() || 
            this._rigidbody.transform.position.y < -5 )
        {
            return true;
        }
        
        return false;
    }
    
    public void ResetBall()
    {
        _ballMovingRight = false;

        _rigidbody.position = _originalPosition;
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.angularVelocity = Vector3.zero;
        _rigidbody.rotation = Quaternion.identity;

        _rigidbody.Sleep();


        //Changing x is just to wake up the physics engine and make it so that OnCollison will be called
        Vector3 ballPos = _rigidbody.position;
        ballPos.x += .001f;
        _rigidbody.position = ballPos;

        // Disabling the component stops Update, so input is ignored until it is enabled again.
        this.enabled = false;

    }


    public void HandleTouchUp()
    {
        _touchDown = false;
        switch (_game.PlayerTurnState())
        {
            case 1:
                _game.HandlePositionBall();
                break;
            case 2:     
                Vector3 force = Vector3.zero;

                Vector3 ballPos = _rigidbody.position;

                //get force based on diff of original touch position to current touch position

                //vector up or down the lane
                Vector3 newForce = _lastTouchPosition - _originalTouchPosition;

                // A minimum z of 0.1 keeps the throw heading up the lane even on a backward drag,
                // and keeps the ratio below from dividing by zero.
                if (newForce.z < 0.1f)
                {
                    newForce.z = 0.1f;
                }

                //Don't Go to sharp left or right
                float xup = newForce.x / newForce.z;

                // Limits the throw to 45 degrees either side: a drag of x 2, z 1 gives xup 2, so x
                // becomes 1.
                if (xup < -1f)
                {
                    newForce.x = -newForce.z;
                }
                else if(xup > 1f)
                {
                    newForce.x = newForce.z;
                }

                // Hold time clamped to [0, 2.5] s scales the force by 1 - t/3: an instant flick
                // gets full force, 1.5 s gets half, and 2.5 s about 0.17.
                float touchTimeElapsedOld = _game.GameTime - _touchStart;
                 _touchStart = _game.GameTime;

                if (touchTimeElapsedOld < 0f)
                {
                    touchTimeElapsedOld = 0f;
                }
                else if (touchTimeElapsedOld > 2.5f)
                {
                    touchTimeElapsedOld = 2.5f;
                }

                newForce.Normalize();

                force.x = newForce.x * _throwForce * _rigidbody.mass * (1 - touchTimeElapsedOld / 3);
                force.z = newForce.z * _throwForce * _rigidbody.mass * (1 - touchTimeElapsedOld / 3);
                
                
                _rigidbody.AddForce(force);

                //This is so the ball rotates toward the pin
                _rigidbody.AddTorque(10 * _rigidbody.mass, 0, 0, ForceMode.Impulse);


                _game.HandleThrowBall(ballPos, force);
               
                SingletonManagerBase<AudioManager>.instance.PlaySound("27961");

                break;
        }
    }

    /// <summary>
    /// Called each frame the button is down over the touch surface; only the first call of a touch
    /// records the origin and time and notifies the manager.
    /// </summary>
    private void HandleThisTouch()
    {
        //Start Touch
        if (!_touchDown)
        {
            _originalTouchPosition = _currentTouchPosition;
            _touchStart = _game.GameTime;

            _touchDown = true;
            _game.HandleTouchDown();
        }

        //Last Touch Position should always be the current to get the proper delta 
        _lastTouchPosition = _currentTouchPosition;
    }


    //May pass in MOUSE if for testing on PC.
    //Ignore touch if its not on.
    bool GetTouchPoint(Vector3 inTouchPos)
    {
        // A miss returns false and leaves _currentTouchPosition unchanged, so dragging off the
        // surface keeps the last hit point.
        Ray ray = _game.gameCamera.ScreenPointToRay(inTouchPos);
        float distance = _game.gameCamera.farClipPlane;

        int layerMask = LayerMask.GetMask(new string[] { "TouchCollision" });

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, distance, layerMask))
        {
            _currentTouchPosition = hit.point;
            return true;
        }

        return false;
    }
}
