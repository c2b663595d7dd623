/*
 * Turns this transform each frame, in Update or in LateUpdate depending on lateUpdate, so that it
 * faces lookAtTarget. It can flatten the direction to the horizontal plane and can turn the result
 * by 180 degrees.
 */
using UnityEngine;

public class MiniGameLookAt : MonoBehaviour
{
    public Transform lookAtTarget;
    public bool ignoreY = false;
    public bool lateUpdate = false;

    public bool flipOnY = true;

    void Update()
    {
        if(!lateUpdate)
            Look();
    }

    void LateUpdate()
    {
        if(lateUpdate)
            Look();
    }

    void Look()
    {
        Vector3 dir = lookAtTarget.position - transform.position;
        if (ignoreY)
        {
            // Zeroing the vertical part keeps the object upright and turns it only around the
            // world Y axis.
            dir.y = 0;
        }

        transform.LookAt(transform.position + dir);

        if (flipOnY)
        {
            // After LookAt the forward axis points at the target; this half turn about local Y
            // makes the negative Z side face it instead.
            transform.Rotate(0, 180, 0);
        }
    }
}
