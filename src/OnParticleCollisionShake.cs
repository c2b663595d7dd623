/*
 * Shakes cameraObj, with translation only and zero rotation, each time a particle from this object
 * collides with something.
 */
using UnityEngine;

public class OnParticleCollisionShake : MonoBehaviour
{
    public GameObject cameraObj;
    public float shakeTime;
    public Vector3 shakeIntensity;
    public AnimationCurve shakeCurve;

    void OnParticleCollision(GameObject inCollidingObj)
    {
        if(cameraObj)
        {
            ObjectShaker.Shake(cameraObj, shakeTime, 0f, shakeIntensity, shakeCurve);
        }
    }
}
