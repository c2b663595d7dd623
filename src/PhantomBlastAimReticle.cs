/*
 * Draws a three-point aim line from the player toward a probe point set at power times
 * projectionDistance. If the straight segment hits something on layersToHit, the hit point becomes
 * the middle vertex. On an angle change a helper ball is also launched, and its later call to
 * SetEndPoint supplies the end vertex. If nothing is hit, the line runs straight and its middle
 * point sits halfway. MStart must run before Reset or any projection, because it creates the line
 * and caches the launch power.
 */
using UnityEngine;

using Vectrosity;
using UnityEngine.UI;

public class PhantomBlastAimReticle : MiniGameObject
{
    PhantomBlastGameManager gameManager;

    // Set from editor; use the aim_Meshy_Material
    public Material lineMaterial;

    // set in the editor; 
    public float projectionDistance;

    // set in the editor; layers the aim line's linecast collides with
    public LayerMask layersToHit;

    // templates for helper balls
    public Transform aimHelper;
    public GameObject aimBallHelper;

    public bool isAiming;
    public float ballLaunchSpeed;
    float lastAimAngle = 0;
    float currentReflectDistance;

    Vector3 currentReflectPoint;
    public Vector3 endPoint;
    public Vector3 midPoint;
    
    

    Camera gameCam;
    VectorLine aimLine;

    float maxLaunchPower;

    public PhantomBlastAimBallHelper currentBallHelper;

    public override void MStart()
    {
        base.MStart();

        gameManager = MiniGameBase.instance as PhantomBlastGameManager;

        maxLaunchPower = gameManager.player.maxLaunchPower; // Moved this to Start() as OnEnable() gets called before the AimReticle gets initialized

        gameCam = gameManager.gameCam.gameObject.GetComponent<Camera>();

        VectorLine.SetCamera3D(gameCam);
        VectorLine.canvas3D.gameObject.layer = 15; //looks like this is the cap for vectorLine

        // The points are start, mid and end in that order, and DrawLine rewrites all three on
        // every draw.
        aimLine = new VectorLine("AimLine", new Vector3[3], lineMaterial, 10.0f, LineType.Continuous);
    }

    public void Reset()
    {
        //aim
        lastAimAngle = 0;
        // The zero-power draw happens before the points are zeroed, so the zeroed points only show
        // after the next draw.
        ProjectAimLine(0, 0);
        aimLine.points3[0] = Vector3.zero;
        aimLine.points3[1] = Vector3.zero;
        aimLine.points3[2] = Vector3.zero;

        aimHelper.eulerAngles = Vector3.zero;
    }

    public void ProjectAimLine(float inAngle, float inDistance)
    {
        //Position and rotate player & player indicator
        transform.localEulerAngles = new Vector3(0, inAngle, 0);

        DrawAimingLine(inAngle, inDistance);
    }

    void DrawAimingLine(float inAngle, float inPower)
    {
        // For example, inPower 0.5 with projectionDistance 20 places the probe 10 units out.
        // localPosition is in the parent's space, so the probe's world position follows the
        // parent's rotation.
        float dist = (inPower * projectionDistance);
        
        aimHelper.eulerAngles = Vector3.zero;
        aimHelper.localPosition = new Vector3(0, 0, dist);

        Vector3 start = gameManager.player.transform.position;
        Vector3 end = aimHelper.position;

        RaycastHit hit;

        if (Physics.Linecast(start, end, out hit, layersToHit))
        {
            Vector3 directionOfCollision = hit.point - start;
            directionOfCollision.y = 0;

            currentReflectPoint = hit.point;
            // This uses the full projectionDistance, not dist. With projectionDistance 20 and a
            // hit 6 units away, the remaining distance is 14.
            currentReflectDistance = projectionDistance - hit.distance;

            Vector3 lastAngle = new Vector3(0, lastAimAngle, 0);
            Vector3 currentAngle = new Vector3(0, inAngle, 0);

            float dot = Vector3.Dot(lastAngle.normalized, currentAngle.normalized);

            Dbg.Log("Dot Product is: " + dot);

            midPoint = currentReflectPoint;
            
            // A helper is launched only when the angle changes, so one does not spawn on every
            // call. endPoint keeps its previous value until a helper reports back.
            if (lastAimAngle != inAngle)
            {
                lastAimAngle = inAngle;
                if (inPower != 0) LaunchHelperBall(inPower, currentReflectDistance, hit.point);
            }
        }
        else
        {
            midPoint = (start + end) / 2;
            endPoint = aimHelper.position;
        }
        
        DrawLine(start, midPoint, endPoint);
    }

    void LaunchHelperBall(float inPower, float inDistance, Vector3 collisionPoint)
    {
        GameObject obj = (GameObject)Instantiate(aimBallHelper, transform.position, transform.rotation);

        obj.transform.parent = this.transform;

        currentBallHelper = obj.GetComponent<PhantomBlastAimBallHelper>();

        // The speed is scaled by the player's maxLaunchPower, so power 0.5 with a maximum of 30
        // gives a starting speed of 15.
        currentBallHelper.LaunchHelper(inPower * maxLaunchPower, inDistance, collisionPoint);
    }

    void DrawLine(Vector3 start, Vector3 mid, Vector3 end)
    {
        aimLine.points3[0] = start;
        aimLine.points3[1] = mid;
        aimLine.points3[2] = end;
        aimLine.Draw3D();
    }

    public void SetEndPoint(Vector3 inPos)
    {
        endPoint = inPos;
    }

    public override void MUpdate()
    {
        base.MUpdate();
    }
}
