/*
 * Lets pins react to collisions. A hit by the object named BallBody reports that object's position
 * to the game manager. Any collision while the manager's ballHasHitFirstPin is true marks this pin
 * hit and plays a sound.
 */
using UnityEngine;

public class BowlingPinBody : MonoBehaviour {
        
    Rigidbody _rBody;
    public bool _pinHit = false;

	// Use this for initialization
	void Start () {
        _rBody = GetComponent<Rigidbody>();

        if (_rBody)
        {
            _rBody.maxAngularVelocity = 15f;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnCollisionEnter(Collision col)
    {
        BowlingGameManager gameManager = MiniGameBase.instance as BowlingGameManager;

        if (col.gameObject.name == "BallBody")
        {
            gameManager.PinCollision(col.gameObject.transform.position);
        }

        
        if (gameManager.ballHasHitFirstPin)
        {
            _pinHit = true;

            SingletonManagerBase<AudioManager>.instance.PlaySound("27964");
        }
    }
}
