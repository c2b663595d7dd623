/*
 * Moves a computer-controlled player sideways to avoid falling phantoms. StartAI sets the enabled
 * flag and starts MoveToSafeLocation. Each cycle, that loop checks whether the current spot is
 * clear of every active phantom's predicted landing point. If it is not, it searches ten offsets
 * on either side for a clear spot and hands it to FallingPhantomsMover. StopAI only clears the
 * flag, so the loop ends at its next wake and then clears the mover's target.
 */
using System.Collections;
using UnityEngine;

public class FallingPhantomsAI : MonoBehaviour
{
    FallingPhantomsGameManager _game;
    FallingPhantomsMover _mover;
    float _radius;

    bool _enabled;

    void Start()
    {
        _game = MiniGameBase.instance as FallingPhantomsGameManager;
        _mover = GetComponent<FallingPhantomsMover>();
        _radius = 0.5f;

        _enabled = false;
        // Adds a sphere of radius 0.5 resting on the ground when no collider exists.
        if (GetComponent<Collider>() == null)
        {
            SphereCollider sc = gameObject.AddComponent<SphereCollider>();
            sc.radius = _radius;
            Vector3 center = sc.center;
            center.y = _radius;
            sc.center = center;
        }
    }

    public void StartAI()
    {
        _enabled = true;

        StartCoroutine(MoveToSafeLocation());
    }

    public void StopAI()
    {
        _enabled = false;
    }

    System.Collections.IEnumerator RandomMove()
    {
        yield return new WaitForSeconds(Random.Range(0.1f, 1f));
        while (_enabled)
        {
            Vector3 newPos = new Vector3(Random.Range(-_game.spawnWidth, _game.spawnWidth), 0, 0);
            _mover.MoveTo(newPos);

            yield return new WaitForSeconds(Random.Range(3.0f, 15f));
        }
    }

    System.Collections.IEnumerator MoveToSafeLocation()
    {
        yield return new WaitForSeconds(Random.Range(0.25f, 1.25f));
        while (_enabled)
        {
            bool safe = true;
            bool found = false;
            // Even when its spot is safe, the AI relocates about a quarter of the time, which
            // keeps it from standing still.
            bool moveIfSafe = Random.value < 0.25;
            if (!IsSafeLocation(transform.position) || moveIfSafe)
            {
                safe = false;
                int[] locations = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
                float percentage = 0.35f;
                if (moveIfSafe)
                {
                    percentage = 75f;
                }
                // Without the shuffle, slots are tried in order 0 to 9, nearest first, so a
                // shuffled search can pick a farther spot.
                if (Random.value < percentage || moveIfSafe)
                {
                    int locIndex = 0;
                    while (locIndex < locations.Length)
                    {
                        int r = Random.Range(0, locations.Length);
                        int temp = locations[locIndex];
                        locations[locIndex] = locations[r];
                        locations[r] = temp;
                        locIndex++;
                    }
                }

                float leftEdge = -_game.spawnWidth;
                float rightEdge = _game.spawnWidth;
                found = false;
                int i = 0;
                Vector3 possibleLocation = Vector3.zero;
                while (!found && i < 10)
                {
                    float sign = Random.value > 0.5f ? 1f : -1f;
                    // With _radius 0.5, slot 0 gives 1 plus or minus up to 1 and slot 9 gives 10
                    // plus or minus up to 1; the sign is chosen per try.
                    float xOffset = _radius * 2f * (locations[i] + 1) + Random.Range(0f, _radius * 2f) * sign;
                    possibleLocation.x = transform.position.x + xOffset;
                    if (possibleLocation.x >= leftEdge && possibleLocation.x <= rightEdge)
                    {
                        found = IsSafeLocation(possibleLocation);
                    }
                    if (!found)
                    {
                        // If the first side fails, tries the mirrored offset, clamped inside the
                        // spawn edges.
                        possibleLocation.x = Mathf.Clamp(transform.position.x + xOffset * -1f, leftEdge, rightEdge);
                        if (possibleLocation.x >= leftEdge && possibleLocation.x <= rightEdge)
                        {
                            found = IsSafeLocation(possibleLocation);
                        }
                    }
                    ++i;
                }

                if (found)
                {
                    _mover.MoveTo(possibleLocation);
                }
            }

            // Waits 1 s when staying put, 0.5 to 2 s after choosing a move, and 0.25 s to retry
            // quickly when no clear spot was found.
            float waitSecs = 1.0f;
            if (!safe)
            {
                if (found)
                {
                    waitSecs = Random.Range(0.5f, 2.0f);
                }
                else
                {
                    waitSecs = 0.25f;
                }
            }
            yield return new WaitForSeconds(waitSecs);
        }
        _mover.ClearMove();
    }

    bool IsSafeLocation(Vector3 inPosition)
    {
        System.Collections.Generic.List<FallingPhantom> fallingPhantoms = FallingPhantomsPool.instance.PhantomList;
        for (int i = 0; i < fallingPhantoms.Count; i++)
        {
            if (fallingPhantoms[i].gameObject.activeInHierarchy)
            {
                // Projects each phantom straight along its current velocity to where its centre
                // reaches height Radius. Velocity (1,−1) is 45° from down and tan 45° = 1, so a
                // phantom 4 units above that height lands 4 units to the right.
                float remainingY = fallingPhantoms[i].transform.position.y - fallingPhantoms[i].Radius;

                Vector3 up = Vector3.up * -1f;
                float angle = Vector3.Angle(up, fallingPhantoms[i].fpRigidbody.velocity);
                if (fallingPhantoms[i].fpRigidbody.velocity.x < 0f)
                {
                    angle *= -1f;
                }
                float offsetX = remainingY * Mathf.Tan(angle * Mathf.Deg2Rad);
                Vector3 newPosition = new Vector3(fallingPhantoms[i].transform.position.x + offsetX, fallingPhantoms[i].Radius, 0);

                Vector3 distance = newPosition - inPosition;
                // A spot counts as clear only at a squared distance of at least (2 × _radius +
                // phantom Radius)²; with both radii 0.5 that is 1.5² = 2.25.
                float distanceSq = Mathf.Pow(_radius + _radius + fallingPhantoms[i].Radius, 2f);
                if (distance.sqrMagnitude < distanceSq)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
