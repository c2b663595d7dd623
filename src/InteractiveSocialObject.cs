/*
 * Toggles one scene object for a social event and puts it back afterwards. Activate records, on
 * its first call, whether the object was active, then switches it to the opposite state.
 * Deactivate restores that state either at once or, when there is a particle system and
 * waitForParticleToDie is set, after the particles and then any non-looping start sound have
 * finished. MOnEnable caches the animator clip length, starts any legacy animation, and takes a
 * snapshot of the active audio objects for the PlaySound start ID that the delayed restore checks.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class InteractiveSocialObject : ManagedBehaviour
{

    [HideInInspector]
    public float Time
    {
        get { return time; }
        set
        {
            time = value;
        }
    }

    /// <summary>
    /// -1 means no animator clip length has been cached yet.
    /// </summary>
    private float animatorTime = -1;

    public bool ToggleObject = true;

    public bool waitForParticleToDie = true;

    public bool waitForAudios = true;

    /// <summary>
    /// Value time falls back to when an Animator has no clip info and no length was cached.
    /// </summary>
    private const float originalTime = float.MaxValue;
                                    
    private float time;

    private bool startedOn;

    private bool startedOnSet = false;

    private List<RuntimeAudioObject> raos;

    private PlaySound ps;

    public override void MStart()
    {
        base.MStart();
    }

    public override void MOnEnable()
    {
        base.MOnEnable();

        Animator objAnim = gameObject.GetComponent<Animator>();

        if (objAnim != null)
        {
            time = originalTime;

            if (animatorTime != -1)
                time = animatorTime;

            AnimatorClipInfo[] animationClips = objAnim.GetCurrentAnimatorClipInfo(0);

            if(animationClips.Length > 0) 
            {
                animatorTime = time = animationClips[0].clip.length; // this is a hack... waiting till that particle check below completes, slightly annoying
                Dbg.LogError("asdfasdf");
            }

        }

        Animation o1 = gameObject.GetComponent<Animation>();

        if (o1)
        {
            o1.Play();
        }
    
        ps = gameObject.GetComponent<PlaySound>();

        if (ps == null)
            ps = gameObject.GetComponentInChildren<PlaySound>();

        if(ps != null)
            raos = SingletonManagerBase<AudioManager>.instance.GetActiveAudioObjectsWithDefID(ps.startSoundID);
    }

    public virtual void Activate()
    {
        // Only the first call records startedOn, so later calls keep toggling against the original
        // state.
        if (!startedOnSet)
        {
            startedOnSet = true;
            startedOn = gameObject.activeInHierarchy; 
        }

        if (ToggleObject)
        {
            SharedUtils.SetActive(gameObject, !startedOn);

            if (animatorTime != -1)
            {
                time = animatorTime;
            Animator objAnim = gameObject.GetComponent<Animator>();

            if (objAnim != null)
            {
            }
            }
        }
    }

    public virtual void Deactivate()
    {
        // With ToggleObject off, Deactivate changes nothing.
        if (ToggleObject)
        {
            ParticleSystem particle = gameObject.GetComponent<ParticleSystem>();

            if (particle == null)
                particle = gameObject.GetComponentInChildren<ParticleSystem>();

            if (particle != null && waitForParticleToDie)
            {
                particle.Stop();

                // Run on SYBEVAN.instance rather than on this object, so the wait keeps going after
                // this object is switched off.
                SYBEVAN.instance.StartCoroutine(WaitForTime(Mathf.Max(particle.duration, particle.startLifetime)));
            }
            else
            {
            // If Deactivate runs before any Activate, startedOn is still false, so the object is
            // switched off.
            SharedUtils.SetActive(gameObject, startedOn);
        }
    }
    }

    IEnumerator WaitForTime(float time)
    {
        yield return new WaitForSeconds(time);

        if (raos != null && waitForAudios)
        {
            bool storeDone = false;

            if(ps != null)
            {
                AudioDef ad = ChartDataObject<AudioDef, AudioChartData>.GetDefWithDefID(ps.startSoundID, true);
                
                // Checks once per frame until no active audio object for the start sound is
                // playing. A looping or unknown sound, a null snapshot, or waitForAudios off skips
                // this wait.
                while (!storeDone && ad != null && !ad.looping )
                {
            storeDone = true;
            
            raos = SingletonManagerBase<AudioManager>.instance.GetActiveAudioObjectsWithDefID(ps.startSoundID);
            
            foreach (RuntimeAudioObject rao in raos)
            {
                if (rao.isPlaying)
                {
                    storeDone = false;
                }
            }
            
            yield return new WaitForEndOfFrame();
        }
        }
        }

        SharedUtils.SetActive(gameObject, startedOn);
    }
}
