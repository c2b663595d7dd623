using UnityEngine;

/* Pre-instantiates a number of gems with random
 * particle burst stuff. When gems are needed, 
 * they can be pulled from the pool and re-used.
 */
public class OverflowGemManager : MonoBehaviour
{
    public GameObject[] gemPrefabs;
    public int poolSize;

    private GameObject[] _gemPool;
    private int _poolIndex;


    void Start()
    {
        _gemPool = new GameObject[poolSize];

        for (int i = 0; i < poolSize; ++i)
        {
            // Cycles through the prefabs, so each kind makes up an equal share of the pool. An
            // empty gemPrefabs array fails here on division by zero.
            _gemPool[i] = GameObject.Instantiate(gemPrefabs[i % gemPrefabs.Length]) as GameObject;
            _gemPool[i].transform.parent = this.transform;
            _gemPool[i].transform.localPosition = Vector3.zero;

            _gemPool[i].SetActive(false);
        }

        _poolIndex = 0;
    }

    /* inPosition should be in world coordinates for the
     * gem to spawn in the appropriate place.
     */
    public GameObject SpawnGem(Vector3 inPosition)
    {
        GameObject lGem = _gemPool[_poolIndex];
        // The index wraps, so the pool never grows. A poolSize of zero leaves nothing to spawn.
        _poolIndex = (_poolIndex + 1) % _gemPool.Length;

        /* Set gem active again to reset the pop animation. */
        lGem.SetActive(false);
        lGem.transform.position = inPosition;
        lGem.SetActive(true);

        /* Activate gem's animations. */
        UITweener[] lTweeners = lGem.GetComponentsInChildren<UITweener>();
        for (int i = 0; i < lTweeners.Length; ++i)
        {
            // The tweens are restarted from their first frame so a reused gem replays its pop from
            // the beginning.
            lTweeners[i].enabled = true;
            lTweeners[i].ResetToBeginning();
            lTweeners[i].PlayForward();
        }

        return lGem;
    }

    /* Used to reset gems during level restarts. */
    public void HideGems()
    {
        for (int i = 0; i < _gemPool.Length; ++i)
        {
            _gemPool[i].SetActive(false);
        }
    }
}
