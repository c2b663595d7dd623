/*
 * Shows a screen-edge pointer while a tracked target is outside the camera view. Each MUpdate with
 * tracking on tests the target's BoxCollider bounds against the camera frustum. On the frame the
 * target leaves view, the tracker is parented to the right or left holder, tweened in and given a
 * sound. While the target stays out of view, the pointer is snapped toward it. When the target
 * returns, the tracker tweens out. setTarget must run before tracking is turned on.
 */
using UnityEngine;

public class PeckTracker : ManagedBehaviour
{
    public Transform rightHolder;
    public Transform leftHolder;
    public GameObject tracker;
    public Transform pointer;
    [RootSelector("Sound Effect", "AudioChartData")]
    public string soundID;
    public TweenScale tween;
    public float rotateSpeed = 8.0f;
    private Transform target = null; //Peck
    private BoxCollider targetCollider;
    private Plane[] cameraPlanes;

    private bool isTracking = false;
    private bool visibleNow = false;
    /// <summary>
    /// This starts true, so a target already off-screen on the first tracked frame still triggers
    /// the reveal.
    /// </summary>
    private bool visibleLastFrame = true;



    public override void MUpdate()
    {
        if(isTracking)
        {
            visibleNow = targetIsVisible();
            if (!visibleNow)
            {
                // Only the first hidden frame reveals the tracker. Every hidden frame snaps the
                // rotation.
                if (visibleLastFrame)
                {
                    revealTracker();
                    rotateToTarget(true);
                }
                else
                {
                    rotateToTarget(true);
                }
            }
            else
            {
                if (!visibleLastFrame)
                {
                    hideTracker();
                }
            }
            visibleLastFrame = visibleNow;
        }  
    }

    //Applies the rotation to the pointer so it points from the player toward the target.
    private void rotateToTarget(bool instant)
    {
        if(target != null && Avatar_Local.instance != null)
        {
            // This is the player-minus-target offset on the ground plane. For a player at (0,0)
            // and a target at x=10, dir is (-10,0) and the angle is 180.
            Vector2 dir = new Vector2(Avatar_Local.instance.transform.position.x - target.position.x, Avatar_Local.instance.transform.position.z - target.position.z);
            // Atan2 gives radians in -π..π, which is converted here to -180..180 degrees.
            float angle = Mathf.Atan2(dir.y, dir.x) * 180 / Mathf.PI;
            Vector3 newRot = new Vector3(0, 0, angle);

            if(instant)
            {
                pointer.eulerAngles = newRot;
            }
            else
            {
                pointer.eulerAngles = Vector3.Slerp(pointer.eulerAngles, newRot, Time.deltaTime * rotateSpeed);
            }
        }
    }

    private void revealTracker()
    {
        // The side is chosen by world x alone. A target at exactly the player's x goes to the left
        // holder.
        if(target.position.x - Avatar_Local.instance.transform.position.x > 0)
        {
            this.transform.parent = rightHolder;
        }else
        {
            this.transform.parent = leftHolder;
        }
        // Resetting the local position after reparenting snaps the tracker onto the holder's
        // origin.
        this.transform.localPosition = Vector3.zero;
        tween.PlayForward();
        AudioManager.instance.PlaySound(soundID);
    }

    private void hideTracker()
    {
        tween.PlayReverse();
        AudioManager.instance.PlaySound(soundID);
    }

    //A visibility test for the target object.
    private bool targetIsVisible()
    {
        // The planes are rebuilt on each call, so camera movement is taken into account.
        cameraPlanes = GeometryUtility.CalculateFrustumPlanes(PlayerCamera.instance.cachedCamera);
        
        // Bounds that only partly overlap the frustum count as visible.
        if (GeometryUtility.TestPlanesAABB(cameraPlanes, targetCollider.bounds))
        {
            return true;
        }
        return false;
    }

    //SetTargetToTrack
    public void setTarget(Transform peck)
    {
        target = peck;
        // The target needs a BoxCollider, because visibility is tested on its bounds.
        targetCollider = peck.GetComponent<BoxCollider>();
    }

    public void toggleTracking(bool tracking)
    {
        isTracking = tracking;
        // Turning tracking off while the pointer is shown tweens it out. visibleLastFrame keeps
        // its value.
        if(tracking == false && visibleLastFrame == false) //tracking is off && the target was out of view
        {
            hideTracker();
        }
    }
}
