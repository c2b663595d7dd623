/*
 * Moves moveTrans back and forth between two points given as offsets from where it sits at MStart,
 * and only while gameStart is set. Each leg runs from startPos to the opposite end point, at a
 * fraction given by elapsed time times moveSpeed over totalDistance. At the end of a leg it flips
 * destReached, sets startPos to the end point just reached, restores the full span as the leg
 * length, and then either restarts timing or pauses for pauseDelay seconds. The start modes choose
 * where the first leg begins and, except for Beginning and End, shorten that first leg.
 */
using UnityEngine;

public class PhantomBlastObjectMover : MiniGameObject 
{
    private PhantomBlastGameManager gameManager;

    public enum StartMode 
    {
        Beginning,
        End,
        Center,
        Random,
        AtPosition
    }

    public Transform moveTrans;

    public float moveSpeed;
    private float beginningTime;
    private float totalDistance;
    private float totalDistanceDefault;
    private bool destReached;
    public Vector3 beginPosition;
    public Vector3 endPosition;
    private Vector3 startPos;
    private Vector3 beginPos;
    private Vector3 endPos;
    public StartMode startMode;
    public float startAtPosition;

    public float pauseDelay;
    private float pauseTimer;
    private bool startDelay;
    public bool startWithDelay;
    private bool hasStarted;

    [RootSelector("Change Direction SFX", "AudioChartData", false, false)]
    public string changeDirSFX;

    public override void MStart() 
    {
        base.MStart();
        gameManager = MiniGameBase.instance as PhantomBlastGameManager;
        if (!string.IsNullOrEmpty(changeDirSFX)) 
        {
        }
        else 
        {
            Dbg.LogError("Why not: " + transform.name);
        }

        // Offsets are taken from the world position, and the start is written to position as well.
        beginPos = new Vector3(moveTrans.position.x + beginPosition.x, moveTrans.position.y + beginPosition.y, moveTrans.position.z + beginPosition.z);
        endPos = new Vector3(moveTrans.position.x + endPosition.x, moveTrans.position.y + endPosition.y, moveTrans.position.z + endPosition.z);
        totalDistance = Vector3.Distance(beginPos, endPos);
        totalDistanceDefault = totalDistance;

        // Beginning and End start at an end point and run the full span first, toward the other
        // end.
        if (startMode == StartMode.Beginning) 
        {
            moveTrans.position = beginPos;
            startPos = beginPos;
        } 
        else if (startMode == StartMode.End) 
        {
            destReached = true;
            moveTrans.position = endPos;
            startPos = endPos;
        } 
        else if (startMode == StartMode.Center) 
        {
            // Center, Random and AtPosition start part way and head toward endPos first, so the
            // first leg is shortened. In Center mode at speed 2 with a span of 10, the first leg
            // is 5 and takes 2.5 s.
            startPos = Vector3.Lerp(endPos, beginPos, 0.5f);
            moveTrans.position = startPos;
            totalDistance = Vector3.Distance(startPos, endPos);
            destReached = true;
        } 
        else if (startMode == StartMode.Random) 
        {
            float rand = Random.Range(0f, 1f);
            startPos = Vector3.Lerp(beginPos, endPos, rand);
            moveTrans.position = startPos;
            totalDistance = Vector3.Distance(startPos, endPos);
            destReached = true;
        } 
        else if (startMode == StartMode.AtPosition) 
        {
            // Vector3.Lerp clamps its fraction, so startAtPosition 0.25 starts a quarter of the
            // way from beginPos, and values outside 0 to 1 land on an end point.
            startPos = Vector3.Lerp(beginPos, endPos, startAtPosition);
            moveTrans.position = startPos;
            totalDistance = Vector3.Distance(startPos, endPos);
            destReached = true;
        }
        // The same timer is reused for every pause and refilled after each one.
        pauseTimer = pauseDelay;
        // With startWithDelay, the object waits pauseDelay seconds before its first leg.
        if (startWithDelay && pauseDelay > 0) 
        {
            startDelay = true;
        }
    }

    public void PlayBounceSFX() 
    {
    }

    public override void MUpdate () 
    {
        base.MUpdate();

        if (gameManager.gameStart) 
        {
            if (startDelay) 
            {
                // When the pause ends, timing restarts so the next leg begins at fraction 0.
                if (pauseTimer <= 0) 
                {
                    startDelay = false;
                    beginningTime = Time.time;
                    pauseTimer = pauseDelay;
                } 
                else 
                {
                    pauseTimer -= Time.deltaTime;
                }
            } 
            else 
            {
                if (!hasStarted) 
                {
                    hasStarted = true;
                    // The first moving frame sets the time origin for the first leg.
                    beginningTime = Time.time;
                }

                float speed = moveSpeed;
                
                // At speed 2 on a leg of 10, 3 s in covers 6, giving a fraction of 0.6.
                float distanceCovered = (Time.time - beginningTime) * speed;
                float journeyFraction = distanceCovered / totalDistance;

                if (!destReached) 
                {
                    if (journeyFraction <= 1) 
                    {
                        // Compares startPos with the end point to decide which way this leg runs,
                        // so legs alternate whichever mode began them.
                        if (beginPos != startPos) 
                        {
                            moveTrans.position = Vector3.Lerp(startPos, beginPos, journeyFraction);
                        } 
                        else 
                        {
                            moveTrans.position = Vector3.Lerp(beginPos, endPos, journeyFraction);
                        }
                    } 
                    else 
                    {
                        // With a pause, timing restarts when the pause ends; without one, it
                        // restarts immediately.
                        if (pauseDelay > 0) 
                        {
                            startDelay = true;
                        } 
                        else 
                        {
                            beginningTime = Time.time;
                        }
                        destReached = true;
                        // The next leg starts from the end point just reached, covering the full
                        // span.
                        startPos = (beginPos != startPos) ? beginPos : endPos;
                        totalDistance = totalDistanceDefault;
                        PlayBounceSFX();
                    }
                } 
                else 
                {
                    if (journeyFraction <= 1) 
                    {
                        if (endPos != startPos) 
                        {
                            moveTrans.position = Vector3.Lerp(startPos, endPos, journeyFraction);
                        } 
                        else 
                        {
                            moveTrans.position = Vector3.Lerp(endPos, beginPos, journeyFraction);
                        }
                    } 
                    else 
                    {
                        if (pauseDelay > 0) 
                        {
                            startDelay = true;
                        } 
                        else 
                        {
                            beginningTime = Time.time;
                        }
                        
                        destReached = false;
                        startPos = (endPos != startPos) ? endPos : beginPos;
                        totalDistance = totalDistanceDefault;
                        PlayBounceSFX();
                    }
                }
            }
        }
    }
}
