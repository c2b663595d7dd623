/*
 * A probe ball flies out from the reticle. Once it has hit a Wall-tagged collider and moved at
 * least maxDistance from parentPos, it gives its position to the player's aim line as the end
 * point and destroys itself. If that never happens, it is destroyed after autoDestroyDelay.
 */
using UnityEngine;

public class PhantomBlastAimBallHelper : MiniGameObject {

    PhantomBlastGameManager gameManager;

    Rigidbody rBody;

    public float autoDestroyDelay;

    public float maxDistance;

    public Vector3 parentPos;

    public LayerMask layersToHit;

    bool hasCollided = false;

    public Vector3 collidedPos;

    void Awake()
    {
        rBody = GetComponent<Rigidbody>();
    }

    public override void MStart()
    {
        base.MStart();

        gameManager = MiniGameBase.instance as PhantomBlastGameManager;

        Destroy(this.gameObject, autoDestroyDelay);
    }

    void OnCollisionEnter(Collision inCollider)
    {
        if (inCollider.collider.tag == "Wall")
        {
            hasCollided = true;
            collidedPos = transform.position;
        }
    }

    public void LaunchHelper(float inPower, float inDistance, Vector3 inPos)
    {
        maxDistance = inDistance;
        parentPos = inPos;
        rBody.isKinematic = false;
        // VelocityChange ignores mass, so inPower becomes the starting speed directly.
        rBody.AddForce(transform.forward * inPower, ForceMode.VelocityChange);
    }

    public override void MUpdate()
    {
        base.MUpdate();

        if (hasCollided)
        {
            float dist = Vector3.Distance(transform.position, parentPos);

            // This is checked on every update after the wall hit, and hasCollided is cleared first
            // so the end point is reported only once.
            if (dist >= maxDistance)
            {
                hasCollided = false;
                gameManager.player.aimLine.SetEndPoint(transform.position);
                Destroy(this.gameObject);
            }
        }
    }
}
