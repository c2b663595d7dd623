/*
 * Keeps a camera orbiting the object tagged Player, and only while the game manager reports the
 * game has started. Each LateUpdate first applies any pending zoom push along the camera's forward
 * axis. It then clamps the distance to the target between zoomMin and zoomMax. Unless isZooming is
 * set, it turns mouse-drag or touch deltas into decaying rotation velocities and rebuilds the
 * camera position from the yaw and pitch angles and that distance. SetCameraTrans seeds the
 * position and the stored angles from a given transform, while Reset zeroes the transform and all
 * accumulated rotation and velocity.
 */
using UnityEngine;

public class PhantomBlastCameraFollow : MiniGameObject
{
	private PhantomBlastGameManager gameManager;

    public Transform target;

    public Vector3 offset;
    public Vector3 newOffset;

    public bool isZooming;
    public float zoomMin;
    public float zoomMax;
    /// <summary>
    /// Null means no zoom push is in progress; Zoom sets it and LateUpdate consumes it.
    /// </summary>
    private float? _zoomDelta;

    public float distance = 5.0f;
    public float xRotSpeed = 120.0f;
    public float yRotSpeed = 120.0f;
    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;
    public float smoothTime = 2f;

    public float currentAngle;
    public bool gotTarget;
    public Vector3 currentCamAngle;
    public Vector3 currentCamPosition;
    public Vector3 lastCamPosition;
    
    /// <summary>
    /// Yaw and pitch accumulators in degrees, plus per-frame angular velocities that LateUpdate
    /// adds in and then damps toward zero.
    /// </summary>
    private float rotationYAxis = 0.0f;
    private float rotationXAxis = 0.0f;
    private float velocityX = 0.0f;
    private float velocityY = 0.0f;

	public override void MAwake() 
	{
		base.MAwake();
		// The cast yields null if the running minigame is another type, and LateUpdate then does
		// nothing.
		gameManager = MiniGameBase.instance as PhantomBlastGameManager;
		// Assumes an object tagged Player exists at wake, since .transform is read straight off
		// the lookup result.
		target = GameObject.FindGameObjectWithTag("Player").transform;
    }

    /// <summary>
    /// Clears the velocities as well as the angles, so spin left over from a previous view does not
    /// carry into the next SetCameraTrans.
    /// </summary>
    public void Reset() 
    {
        newOffset = Vector3.zero;
        transform.eulerAngles = Vector3.zero;
        transform.position = Vector3.zero;
        currentCamAngle = Vector3.zero;
        lastCamPosition = Vector3.zero;
        currentCamPosition = Vector3.zero;

        rotationXAxis = 0.0f;
        rotationYAxis = 0.0f;
        velocityX = 0.0f;
        velocityY = 0.0f;
    }

    /// <summary>
    /// Places the camera on inTrans, shifts it by offset along that transform's own axes, and turns
    /// it back to face it. An offset of (0, 2, -5) puts it 2 above and 5 behind in the target's
    /// frame. The resulting angles go into the accumulators so the next orbit continues from this
    /// view.
    /// </summary>
    public void SetCameraTrans(Transform inTrans) 
    {
        Dbg.Log("Setting Camera Angle to : " + inTrans.eulerAngles);
        transform.position = inTrans.position;
        transform.eulerAngles = inTrans.eulerAngles;
        transform.Translate(offset, Space.Self);
        transform.LookAt(inTrans);
        currentCamAngle = transform.eulerAngles;
        currentCamPosition = transform.position;
        Vector3 angles = transform.eulerAngles;
        rotationYAxis = angles.y;
        rotationXAxis = angles.x;
    }

    /// <summary>
    /// A positive push is applied every frame and shrinks by 1% each time: 1.0 moves 1.0, then
    /// 0.99, then 0.9801. A zero or negative push is applied once and then cleared by the &lt;= 0
    /// check.
    /// </summary>
    public void Zoom(float inZoom) 
    {
        _zoomDelta = inZoom;
    }

    /// <summary>
    /// Wraps at most once by 360 and then clamps. With the defaults -20 to 80, 370 becomes 10 and
    /// stays 10, while -400 becomes -40 and clamps to -20.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max) 
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;

        return Mathf.Clamp(angle, min, max);
    }

    private void LateUpdate() 
    {
        if (gameManager != null && gameManager.gameStart && target != null) 
        {
            if (_zoomDelta != null) 
            {
                transform.position = transform.position + (transform.forward * (float)_zoomDelta);
                _zoomDelta = _zoomDelta * 0.99f;
                if (_zoomDelta <= 0f) 
                {
                    _zoomDelta = null;
                }
            }

            // This local shadows the public distance field, so the orbit below uses the measured,
            // clamped distance.
            float distance = Vector3.Distance(transform.position, target.position);
            Vector3 dir = (transform.position - target.position);

            // With zoomMin 3 and the camera 2 units away, it is pushed out to 3 along the same
            // direction.
            if (distance <= zoomMin) 
            {
                transform.position = target.position + (dir.normalized * zoomMin);
                distance = zoomMin;
            }
            else if (distance >= zoomMax) 
            {
                transform.position = target.position + (dir.normalized * zoomMax);
                distance = zoomMax;
            }
            
            if (!isZooming) 
            {
                float x = 0f;
                float y = 0f;

                if (Input.GetMouseButton(0)) 
                {
                    x = Input.GetAxis("Mouse X");
                    y = Input.GetAxis("Mouse Y");
                }

                // Touch is checked after the mouse, so an active touch overrides mouse input in
                // the same frame.
                if (Input.touchCount > 0) 
                {
                    Vector2 touchDelta = Input.GetTouch(0).deltaPosition;
                    x = touchDelta.x * 0.04f;
                    y = touchDelta.y * 0.04f;
                }
                
                //This is for the Fly Mouse Cam
                velocityX += xRotSpeed* x * 0.02f;
                velocityY += yRotSpeed* y * 0.02f;
                rotationYAxis += velocityX;
                // Subtracting the velocity means an upward drag lowers the pitch angle.
                rotationXAxis -= velocityY;
                rotationXAxis = ClampAngle(rotationXAxis, yMinLimit, yMaxLimit);
                
                Quaternion fromRotation = Quaternion.Euler(rotationXAxis, rotationYAxis, 0);
                Quaternion toRotation = fromRotation;
                
                //This is for the Fly Mouse Cam
                Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
                Vector3 position = toRotation * negDistance + target.position;
                
                transform.rotation = toRotation;
                transform.position = position;
                
                // With smoothTime 2 at 60 fps, each frame keeps about 97% of the velocity, so the
                // orbit coasts after input stops.
                velocityX = Mathf.Lerp(velocityX, 0, Time.deltaTime * smoothTime);
                velocityY = Mathf.Lerp(velocityY, 0, Time.deltaTime * smoothTime);
                                
                currentCamAngle = transform.eulerAngles;
                currentCamPosition = transform.position;
                lastCamPosition = currentCamPosition;

                // Horizontal offset from the target, paired with the camera's absolute height
                // rather than a relative one.
                newOffset = new Vector3(lastCamPosition.x - target.position.x, lastCamPosition.y, lastCamPosition.z - target.position.z);
            }

        }
    }
}
