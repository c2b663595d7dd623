using UnityEngine;

public class PhantomBallCameraFollow : MiniGameObject {

    PhantomBlastGameManager gameManager;

    public Transform target;

    // At startup we will set the Vector3 to translate camera to 
    //		- this is determined by the default rotation angle of the camera view (set manually for now).
    public Vector3 startOffset;
    
    public float distance;
    public float height;
    public float damp = 0.2f;

    public override void MAwake()
    {
        base.MAwake();

        gameManager = MiniGameBase.instance as PhantomBlastGameManager;
        gameManager.gameCam = this;
    }

    public void Reset() //Called by the GameManager during both Reset and MakeTheShot
    {
        //This will re-centers the camera to the middle of the PhantomBall field
        // This is used by the game manager to ensure that the camera view is directly and closely behind the phantomBall when it is shot
        // Given the zero position set below, the camera will enforce a "distance" and "height" offset from its own position
        this.transform.eulerAngles = Vector3.zero;
        this.transform.position = Vector3.zero; // Move camera to scene origin at 0,0,0
    }

    //CameraAngles and Positions relative to PAR calculations, used to center or recenter the Camera & Cameras Rotation 
    // Used by the GameManager to set the initial start point of the camera before a shot
    public void SetCameraTrans(Transform inTrans)
    {
        Dbg.Log("Setting Camera Angle to : " + inTrans.eulerAngles);
        // The order matters: the offset is applied in the camera's own space after the rotation is
        // copied, so it follows the box's orientation.
        this.transform.position = inTrans.position;                         // 1st - Set camera local pos AT same xyz position as PAR Finish Box
        this.transform.eulerAngles = inTrans.eulerAngles;                   // 2nd - Set Camera XYZ rotation angles to same as PAR Finish Box
        this.transform.Translate(startOffset, Space.Self);                  // 3rd - Apply offsets so the camera is moved from the PAR finish box to center above the Wolf/BlowHole, so it's not sunk in the ground
        this.transform.LookAt(inTrans);                                     // Rotate it to face the PAR Finish Box
    }

    //LateUpdate is Called every frame, if the Behaviour is enabled after all Update functions have been called.
    void LateUpdate()
    {
        if (gameManager != null && gameManager.gameStart && target != null)
        {
            // damp divides the step below, so it is clamped above zero.
            damp = Mathf.Clamp(damp, 0.01f, 10.0f);

            Vector3 curPos = this.transform.position;               // Get Camera's current position
            Vector3 destPos = new Vector3(target.position.x, target.position.y + height, target.position.z);    // Where the camera should be placed

            Vector3 towardDest = destPos - curPos;                  // Vector from Camera Position to the Desired Position
            float dist = towardDest.magnitude;                       // Distance to the Desired Position from Current Position

            // Small height differences, under 70% of the follow distance, are zeroed so the camera
            // keeps its height.
            if( Mathf.Abs(towardDest.y) < (0.7f * distance))        // If the Y Value going to the desired position is small, then ignore it so the position doesn't go below the ground.
                towardDest.y = 0f;

            if (dist > distance)
            {
                // Only the excess beyond the follow distance is kept. For example, at dist 12 and
                // distance 10 the vector is scaled by 1/6, leaving 2 units.
                towardDest *= (1.0f - distance / dist);
                // Each frame the camera covers deltaTime/damp of that excess.
                transform.position = curPos + towardDest * Time.deltaTime / damp;   // Move camera position smoothly
            }                                                                       // relative to the position set on start, after centering

            transform.LookAt(destPos);                              // Face the desired position
        }
    }

}
