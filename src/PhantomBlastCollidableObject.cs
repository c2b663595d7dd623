/*
 * Gives a level object a reaction when something whose name contains one of collisionTriggerNames
 * touches it, either as a trigger when isTrigger is set or through a physical collision.
 * HasCollided latches hasCollided, freezes this body and runs CollisionEffects. Depending on
 * collideEffect, that slows the other body, adds player speed, schedules an explosion, or pays out
 * gems and removes the object. Entering a collider tagged Respawn explodes the object directly. A
 * rigidbody still moving after a collision is damped in FixedUpdate until it sleeps.
 */
using UnityEngine;
using System.Collections;

public class PhantomBlastCollidableObject : MiniGameObject 
{
    private PhantomBlastGameManager gameManager;

    public bool isTrigger;
    /// <summary>
    /// When set, hasCollided is cleared again 0.5 s after each hit so the object can react again.
    /// </summary>
    public bool allowMulitpleTrigger;
    public string[] collisionTriggerNames;
    public CollideEffect collideEffect;
    public float effectAmount;
    public GameObject meshObject;
    public GameObject explosionPrefab;
    public GameObject pickupFX;
    public float explosionDelayTime;
    public float despawnTime;

    [RootSelector("Collision SFX", "AudioChartData", false, false)]
    public string collisionSFX;
    
    private GameObject explosionFX;
    private bool hasCollided;
    private bool hasExploded;
    private bool isDestroyed;
    private Rigidbody rbody;
    private bool isMoving;
    private Transform parentTrans;
    
    public override void MStart() 
    {
        base.MStart();
        gameManager = MiniGameBase.instance as PhantomBlastGameManager;
        rbody = GetComponent<Rigidbody>();
    }

    private void OnTriggerEnter(Collider inCollider) 
    {
        // Matching is by substring, and the loop does not stop on a match, so a name containing
        // two listed entries calls HasCollided twice in one event.
        if (isTrigger && !hasCollided && collisionTriggerNames.Length > 0) 
        {
            for (int i = 0; i < collisionTriggerNames.Length; i++) 
            {
                if (inCollider.gameObject.name.Contains(collisionTriggerNames[i])) 
                {
                    HasCollided(inCollider);
                }
            }
        }

        // Needs explosionPrefab and meshObject assigned, because PlayExplode uses both.
        if (inCollider.tag == "Respawn" && !hasCollided) 
        {
            hasCollided = true;
            PlayExplode();
            
        }
    }

    private void OnCollisionEnter(Collision collision) 
    {
        if (!hasCollided) 
        {
            if (collisionTriggerNames.Length > 0) 
            {
                for (int i = 0; i < collisionTriggerNames.Length; i++) 
                {
                    if (collision.gameObject.name.Contains(collisionTriggerNames[i]))
                    {
                        HasCollided(collision.collider);
                    }
                }
            }
        }
        
        // Any collision on an object with a rigidbody schedules a check 0.25 s later, whether or
        // not the names matched.
        if (rbody != null) 
        {
            StartCoroutine(MoveDelay());
        }
    }
    
    /// <summary>
    /// Flags the body for damping only if it is still faster than 0.1 after the delay.
    /// </summary>
    IEnumerator MoveDelay() 
    {
        yield return new WaitForSeconds(0.25f);
        if (rbody.velocity.magnitude > 0.1f) 
        {
            isMoving = true;
        }
    }

    public void HasCollided(Collider inCollider) 
    {
        hasCollided = true;
        if (rbody != null) 
        {
            // Making the body kinematic stops forces from moving it once it has been hit.
            rbody.isKinematic = true;
        }

        StartCoroutine(CollisionEffects(inCollider.gameObject));

        if (allowMulitpleTrigger) 
        {
            StartCoroutine(EnableCollision());
        }
    }
    
    private IEnumerator CollisionEffects(GameObject inObj) 
    {
        if (collideEffect == CollideEffect.SlowDownPercent) 
        {
            // An effectAmount of 25 gives a factor of 0.75, and 100 stops the other body; the
            // other object must have a Rigidbody.
            float convertedPercentage = 1f - effectAmount/100f;
            inObj.GetComponent<Rigidbody>().velocity *= convertedPercentage;
            inObj.GetComponent<Rigidbody>().angularVelocity *= convertedPercentage;
        } 
        else if (collideEffect == CollideEffect.SpeedUp) 
        {
            gameManager.player.AddSpeed(effectAmount);
        } 
        else if (collideEffect == CollideEffect.Explode) 
        {
            if (explosionPrefab != null && !hasExploded) 
            {
                StartCoroutine(StartExplode(explosionDelayTime));
            }
        }
        else if (collideEffect == CollideEffect.Gem) 
        {
            meshObject.SetActive(false);
            pickupFX.SetActive(true);
            PlaySFX();
            // The cast truncates, so 2.9 pays 2 gems.
            int gemAmount = (int)effectAmount;
            gameManager.AddGems(gemAmount);
            RemoveObject();
        }

        yield return new WaitForSeconds(0.06f);
    }

    private IEnumerator EnableCollision() 
    {
        yield return new WaitForSeconds(0.5f);
        hasCollided = false;
    }

    private IEnumerator StartExplode(float inDelay) 
    {
        yield return new WaitForSeconds(inDelay);
        PlayExplode();
        PlaySFX();
    }

    private void PlaySFX() 
    {
        if (string.IsNullOrEmpty(collisionSFX)) 
        {
        }
        else 
        {
            gameManager.PlaySound(collisionSFX);
        }   
    }
    
    /// <summary>
    /// The effect is parented to this object, and RemoveObject also schedules it to be destroyed
    /// after despawnTime.
    /// </summary>
    public virtual void PlayExplode() 
    {
        hasExploded = true;
        explosionFX = Instantiate(explosionPrefab, transform.position, Quaternion.identity) as GameObject;
        explosionFX.transform.parent = transform;
        meshObject.SetActive(false);
        RemoveObject();
    }

    /// <summary>
    /// The isDestroyed guard schedules destruction only once across repeated calls, and the object
    /// outlives its effect by 0.1 s.
    /// </summary>
    public void RemoveObject() 
    {
        if (!isDestroyed) 
        {
            isDestroyed = true;
            if (explosionPrefab != null) 
            {
                Destroy(explosionFX, despawnTime);
            }
            Destroy(gameObject, despawnTime+0.1f);
        }
    }

    /// <summary>
    /// Only speeds below 1 are damped. Each physics step scales them by 0.98, so a speed of 0.5
    /// takes about 80 steps to drop under 0.1, after which the body is zeroed and put to sleep.
    /// </summary>
    private void FixedUpdate() 
    {
        if (isMoving) 
        {
            float vel = rbody.velocity.magnitude;
            if (vel < 1) 
            {
                if (vel >= 0.1) 
                {
                    rbody.velocity *= 0.98f;
                } 
                else 
                {
                    rbody.velocity = rbody.angularVelocity = Vector3.zero; 
                    rbody.Sleep();
                    isMoving = false;
                }
            }
        }
    }
    

    public enum CollideEffect 
    {
        None,
        SlowDownPercent,
        Explode,
        Gem,
        SpeedUp
    }
}
