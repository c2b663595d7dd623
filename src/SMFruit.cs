/*
 * Pushes its rigidbody with a constant downward force every physics step, on top of any gravity.
 */
using UnityEngine;

public class SMFruit : MonoBehaviour
{
    private Rigidbody rigidBody;
    private Vector3 acceleration;
    
    
    void Start()
    {
        rigidBody = GetComponent<Rigidbody>();  
        acceleration = new Vector3(0, -7, 0);
    }

    void FixedUpdate() 
    {
        rigidBody.AddForce(acceleration);
    }
}
