/*
 * Tilts a level about a pivot under the ball. Each physics step during play, it raycasts down from
 * the ball and moves the level root to the hit point, detaching the World child first so World
 * stays put in world space. It then rotates the root toward a tilt built from the Horizontal and
 * Vertical axes. RotateWorld sets the turn rate and the maximum tilt angle used for this.
 */
using UnityEngine;

public class PhantomBlastLevel : MiniGameObject 
{
    private PhantomBlastGameManager gameManager;

    public Transform startPosition;
    public GameObject world;
    
    public Vector3 pivotPosition;
    private float speed;
    private float max;
    public LayerMask layersToHit;
    
    private Rigidbody rbody;
    public Vector3 levelPosition;

    public override void MStart() 
    {
        base.MStart();
        gameManager = MiniGameBase.instance as PhantomBlastGameManager;
        Input.gyro.enabled = true;
        
        world = transform.FindChild("World").gameObject;
                
        levelPosition = transform.position;
        rbody = GetComponent<Rigidbody>();
    }

    public void RotateWorld(float inSpeed, float maxSpeed) 
    {
        speed = inSpeed;
        max = maxSpeed;
    }

    public void UpdatePivotPosition(Vector3 inPos) 
    {
        RaycastHit hit;
        if (Physics.Raycast(inPos, Vector3.down, out hit, Mathf.Infinity, layersToHit)) 
        {
            pivotPosition = hit.point;
            transform.localPosition = pivotPosition;
            Dbg.DrawRay(inPos, Vector3.down * hit.distance, Color.red);
        }
        else 
        {
            // A miss below the ball clears the ball's isColliding flag and leaves the pivot where
            // it was.
            gameManager.playerBall.isColliding = false;
        }
    }

    public void FixedUpdate() 
    {
        if (gameManager != null && gameManager.gameStart) 
        {
            // Detaching keeps World fixed while the root moves, and reparenting makes the ball's
            // ground point the centre of the next rotation.
            world.transform.parent = null;
            UpdatePivotPosition(gameManager.playerBall.transform.position);
            world.transform.parent = transform;

            float step = speed * Time.deltaTime;
            // The axes are mixed diagonally: with Horizontal 1, Vertical 0 and max 10, the target
            // is Euler (10, 0, -10).
            float xAxis = -(Input.GetAxis("Horizontal")) + Input.GetAxis("Vertical");
            float zAxis = Input.GetAxis("Horizontal") + Input.GetAxis("Vertical");
            
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(max * zAxis, 0 , max * xAxis), step);

            // Pins the root to height 0 so the raycast pivot only shifts it horizontally.
            transform.position = new Vector3(transform.position.x, 0f, transform.position.z);

            if (rbody != null) 
            {
                rbody.MoveRotation(transform.rotation);
                rbody.MovePosition(transform.position);
            }
        }
    }
    
    public override void MUpdate() 
    {
        base.MUpdate();
    }
}
