/*
 * Spawns balloon prefabs over time through three coroutines that Start launches together. One
 * spawns yellow and purple balloons in pairs, one spawns negative balloons and one spawns positive
 * balloons. Each spawn picks a random prefab from its array and places it at a point from
 * GetNextSpawnPoint, turned by a random yaw within ±20 degrees. It then hands the same BalloonInfo
 * object to the new balloon's BalloonMover through Setup. All three coroutines draw from the one
 * spawnPoints array, which GetNextSpawnPoint reorders in place.
 */
using UnityEngine;
using System.Collections;

public class BalloonManager : MonoBehaviour
{
    [System.Serializable]
    public class BalloonInfo
    {
        public float balloonSpeed;
        public float balloonFrequency;
        public float balloonMagnitude;
        public float balloonTimingOffset;
    }

    public GameObject[] yellowBalloons;
    public GameObject[] purpleBalloons;
    public GameObject[] positiveBalloons;
    public GameObject[] negativeBalloons;
    public Transform[] spawnPoints;
    public int totalBalloons;
    public int badBalloons;
    public int goodBalloons;
    public Vector3 spawnValues;
    public float startWait;
    public float spawnWait;
    public float spawnWaitBadMin;
    public float spawnWaitBadMax;
    public float spawnWaitBonusMin;
    public float spawnWaitBonusMax;
    public BalloonInfo balloonInfo;
    

    void Start()
    {
        StartCoroutine( SpawnBadBalloons() );
        StartCoroutine(SpawnBalloons());
        StartCoroutine( BonusBalloons() );
    }

    /// <summary>
    /// Moves the returned point to the end of the array, so it cannot be picked on the very next
    /// call from any of the coroutines. Example: with [A,B,C], the index is 0 or 1; picking A gives
    /// [C,B,A], so the next pick is C or B.
    /// </summary>
    public Vector3 GetNextSpawnPoint()
    {
        int randoPoint = Random.Range(0, spawnPoints.Length-1); // -1 so the last point isn't included
        Transform spawnPoint = spawnPoints[randoPoint];
        // swap rando point with last point to avoid sequential placement
        spawnPoints[randoPoint] = spawnPoints[spawnPoints.Length - 1];
        spawnPoints[spawnPoints.Length - 1] = spawnPoint;

        return spawnPoint.position;
    }

    /// <summary>
    /// Loops totalBalloons times and spawns two balloons per pass, so it makes twice that many in
    /// all. Unlike the other two coroutines, it spawns before its first wait.
    /// </summary>
    IEnumerator SpawnBalloons()
    {
        int j = 0;
       
        
        while (j < totalBalloons)
        {
            

            Quaternion spawnRotation = Quaternion.Euler(new Vector3(0, Random.Range(-20f, 20f), 0));

            GameObject balloonsY = yellowBalloons[Random.Range(0,yellowBalloons.Length)];
            GameObject balloonsP = purpleBalloons[Random.Range(0, purpleBalloons.Length)];            
            // Each prefab is expected to carry a BalloonMover, since its Setup is called straight
            // after instantiation.
            GameObject balloonMoverY = (GameObject)SharedUtils.Instance( balloonsY, GetNextSpawnPoint(), spawnRotation);
            BalloonMover bY = balloonMoverY.GetComponent<BalloonMover>();
			bY.Setup(balloonInfo);

            GameObject balloonMoverP = (GameObject)SharedUtils.Instance( balloonsP, GetNextSpawnPoint(), spawnRotation);
            BalloonMover bP = balloonMoverP.GetComponent<BalloonMover>();
			bP.Setup(balloonInfo);

            // The pause after each pair is a random float between 0.5 and spawnWait seconds.
            yield return new WaitForSeconds(Random.Range(0.5f, spawnWait));
            j++;
        }
    }

    IEnumerator SpawnBadBalloons()
    {
        int j = 0;

        while( j < badBalloons )
        {
            // The wait comes before each spawn, so the first bad balloon appears only after one
            // full random delay.
            yield return new WaitForSeconds(Random.Range(spawnWaitBadMin, spawnWaitBadMax));    

            Quaternion spawnRotation = Quaternion.Euler(new Vector3(0, Random.Range(-20f, 20f), 0));

            GameObject balloonsN = negativeBalloons[Random.Range(0,negativeBalloons.Length)];            
            GameObject balloonMoverN = (GameObject)SharedUtils.Instance( balloonsN, GetNextSpawnPoint(), spawnRotation);
            BalloonMover bN = balloonMoverN.GetComponent<BalloonMover>();
            bN.Setup(balloonInfo);
            
            j++;
        }                    
    }

    IEnumerator BonusBalloons()
    {
        int j = 0;


        while (j < goodBalloons)
        {
            // Like the bad balloons, each bonus balloon appears only after its own random delay.
            yield return new WaitForSeconds(Random.Range(spawnWaitBonusMin, spawnWaitBonusMax));

            Quaternion spawnRotation = Quaternion.Euler(new Vector3(0, Random.Range(-20f, 20f), 0));

            GameObject balloonsB = positiveBalloons[Random.Range(0, positiveBalloons.Length)];
            GameObject balloonMoverB = (GameObject)SharedUtils.Instance( balloonsB, GetNextSpawnPoint(), spawnRotation);
            BalloonMover bB = balloonMoverB.GetComponent<BalloonMover>();
            bB.Setup(balloonInfo);
            j++;
        }
    }
}
