/*
 * Drives a spawned balloon upward along its local up axis while it sways along the right axis
 * captured in Setup. A click spawns a burst effect and destroys the balloon. Update does nothing
 * until Setup has supplied the settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class BalloonMover : MonoBehaviour
{    
    Vector3 _axis;    
    Rigidbody _rb;
    public GameObject balloonBurstFX;
	public GameObject balloonBurstFXNegative;
    List<BalloonManager> yellowBalloons = new List<BalloonManager>();
    BalloonManager _currentSelection;
	BalloonManager.BalloonInfo _balloonInfo;
	float _timingOffset;

	public void Setup(BalloonManager.BalloonInfo inInfo)
	{
		_balloonInfo = inInfo;

        _axis = transform.right;

		// The phase offset is balloonTimingOffset times a random 0–1 value times π/2. For example,
		// a setting of 1 gives 0 to about 1.57 radians, so balloons sharing settings do not sway
		// in step.
		_timingOffset = _balloonInfo.balloonTimingOffset * Random.value * Mathf.PI * 0.5f;
        
        // Adds a Rigidbody if the prefab lacks one. Gravity is turned off and rotation frozen, so
        // only MovePosition in Update moves the balloon.
        _rb = gameObject.GetComponent<Rigidbody>();
        if(_rb == null)
        {            
            _rb = gameObject.AddComponent<Rigidbody>();
        }
        _rb.useGravity = false;
        _rb.constraints = RigidbodyConstraints.FreezeRotation;
	}
      
    void Update()
    {
		if(_balloonInfo == null)
		{
			return;
		}

        Vector3 pos = gameObject.transform.position;
        pos += transform.up * (Time.deltaTime * _balloonInfo.balloonSpeed);

        // The sine term acts as a sideways speed and is then scaled by deltaTime. Integrated over
        // time, this gives a side-to-side swing of about balloonMagnitude divided by
        // balloonFrequency.
        Vector3 wave = _axis * ( Mathf.Sin(Time.time * _balloonInfo.balloonFrequency + _timingOffset) * _balloonInfo.balloonMagnitude );
        pos += wave * Time.deltaTime;
        
        _rb.MovePosition( pos );
    }

    /// <summary>
    /// Unity calls OnMouseDown only when a click hits this object's collider.
    /// </summary>
    void OnMouseDown()
    {
        PopBalloon();
    }

    void PopBalloon()
    {
        Instantiate(balloonBurstFX, transform.position, transform.rotation);
        Object.Destroy(gameObject);        
    }
}
