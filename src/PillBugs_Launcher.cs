/*
 * Plays the launcher's idle clip on enable; Fire plays the fire clip, then queues idle to follow
 * it.
 */
using UnityEngine;

public class PillBugs_Launcher : MiniGameObject
{    
    public Animation animComp;
    string animIdle = "Idle";
    string animFire = "Fire";

    void OnEnable()
    {
        animComp.Play(animIdle);
    }

    public void Fire()
    {
        animComp.Play(animFire);
        animComp.PlayQueued(animIdle);
    }
}
