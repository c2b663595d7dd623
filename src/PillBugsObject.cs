/*
 * Base class for pill-bug targets. Hit only starts a coroutine; the damage is applied two frames
 * later. At that point the manager's sound plays and one hit point is removed. At zero the object
 * adds score, spawns endEvent for one second and destroys itself. MStart must have run to fetch
 * the manager before any hit can take effect.
 */
using UnityEngine;
using System.Collections;

public class PillBugsObject : MiniGameObject
{
    protected PillBugsGameManager gameManager;    
    public GameObject endEvent;

    bool _hitDelayed = false;
    public int hitPoints = 1;

    public override void MStart()
    {
        base.MStart();
        gameManager = MiniGameBase.instance as PillBugsGameManager;
    }

    public virtual void Hit(PillBug inPillbug)
    {   
        StartCoroutine(DelayedHit(inPillbug));
    }

    IEnumerator DelayedHit(PillBug inPillbug)
    {
        // Hits that arrive while one is pending are ignored; the flag clears once it is applied.
        if(_hitDelayed)
            yield break;
        _hitDelayed = true;
        // Waits two frames before applying the hit.
        yield return null;
        yield return null;
        
        if(gameManager == null)
        {
            Dbg.LogError("gameManager is NULL for " + gameObject.name);
            yield break;
        }
        
        gameManager.Sfx(this, inPillbug);
        
        // An object with hitPoints 3 needs three hits that arrive at separate times. Hits landing
        // while one is pending are dropped.
        hitPoints--;
        // The flag is cleared before any destruction, so a survivor can be hit again.
        _hitDelayed = false;
        if(hitPoints <= 0)
        {
            gameManager.AddScore(this);
            if(endEvent != null)
            {
                GameObject fx = (SharedUtils.Instance(endEvent, gameObject.transform.position, SharedUtils.Identity) as GameObject);
                Destroy(fx, 1f);
            }
            else
            {
                Dbg.Log("EndEvent is null for: " + gameObject.name);
            }
            
            Destroy(gameObject);
        }
    }
}
