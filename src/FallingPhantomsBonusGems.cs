/*
 * Periodically drops a gem bag on the side of the arena away from the player, and awards gems when
 * the player moves close enough to it horizontally. The countdown runs only while the bags are
 * hidden, so after each pickup the next bag appears spawnTime seconds later.
 */
using UnityEngine;

public class FallingPhantomsBonusGems : MonoBehaviour
{
    public GameObject bonusGemLeft;
    public GameObject bonusGemRight;
    public GameObject gemBags;
    public Animation gemBagAnim;
    public float spawnTime = 5.0f;
    public float bonusGemRadius = 0.5f;
    public int bonusGemAmount = 25;

    bool _spawnBonusGems = false;
    float _gemTimer;

    FallingPhantomsGameManager _game;

    GameObject _activeGemBag;

    void Start()
    {
        _game = (FallingPhantomsGameManager)MiniGameBase.instance;
        _activeGemBag = null;
        // Hides the bags at startup until StartBonusGemSpawn is called.
        StopBonusGemSpawn();
    }

    public void StartBonusGemSpawn()
    {
        _spawnBonusGems = true;
        // A zero timer makes the first bag drop on the next Update.
        _gemTimer = 0f;
        gemBags.SetActive(false);
    }

    public void StopBonusGemSpawn()
    {
        _spawnBonusGems = false;
        gemBags.SetActive(false);
    }

    void Update()
    {
        if (_spawnBonusGems)
        {
            if (!gemBags.activeSelf)
            {
                _gemTimer -= Time.deltaTime;
                if (_gemTimer <= 0f)
                {
                    gemBags.SetActive(true);
                    SingletonManagerBase<AudioManager>.instance.PlaySound("18134");
                    Vector3 playerPos = _game.Player.transform.position;
                    // A player right of centre gets the left bag, and one at or left of centre
                    // gets the right bag.
                    if (playerPos.x > 0f)
                    {
                        gemBagAnim.Play("L_BagDrop");
                        _activeGemBag = bonusGemLeft;
                    }
                    else
                    {
                        gemBagAnim.Play("R_BagDrop");
                        _activeGemBag = bonusGemRight;
                    }
                }
            }
            else
            {
                CheckForPickUp();
            }
        }
    }

    void CheckForPickUp()
    {
        if (_game.Player == null)
        {
            return;
        }

        bool hit = false;
        if (_activeGemBag)
        {
            // Only horizontal distance counts; with radius 0.5 the player collects the bag
            // anywhere within half a unit of its x.
            float xDistSqr = Mathf.Abs(_activeGemBag.transform.position.x - _game.Player.transform.position.x);
            if (xDistSqr <= bonusGemRadius)
            {
                hit = true;
            }
        }

        if (hit)
        {
            _gemTimer = spawnTime;
            _game.AwardBonusGems(bonusGemAmount, _activeGemBag.transform.position);
            SingletonManagerBase<AudioManager>.instance.PlaySound("17673");
            gemBags.SetActive(false);
        }
    }
}
