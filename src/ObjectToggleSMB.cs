/*
 * Flips registered objects and particle trails at two points in an animator state's normalized
 * time, toggleOnTime and toggleOffTime. On exit it flips them again if needed, so they return to
 * their starting state. Each point is detected when the time moves from before it to at or past it
 * between updates. A toggleOnTime at or below 0 fires on entry instead, and a toggleOffTime at or
 * above 1 is left to the exit check. Objects and trails are added from code, and each list is
 * created on first add.
 */
using UnityEngine;
using System.Collections.Generic;
using Minigames.Match3;

public class ObjectToggleSMB : StateMachineBehaviour
{
    public float toggleOnTime = 0f;
    public float toggleOffTime = 1f;

    private float _prevNormalizedTime = 0f;
    protected List<GameObject> _objectsToToggle;
    protected List<ParticleSystem> _trailsToToggle;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (toggleOnTime <= 0)
        {
            ToggleObjects();
        }

        // Resetting here measures crossings from the start of each entry. Because normalized time
        // keeps growing past 1 while the state loops, each point fires at most once per entry.
        _prevNormalizedTime = 0f;
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // On exit, toggles again if the on point was reached and the off point lies at the end or
        // was not yet reached, so the objects end up back in their starting state.
        if ((toggleOnTime <= 0f || _prevNormalizedTime >= toggleOnTime) && (toggleOffTime >= 1f || stateInfo.normalizedTime < toggleOffTime))
        {
            ToggleObjects();
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float curNormalizedTime = stateInfo.normalizedTime;

        // Example: with on at 0.2 and off at 0.8, an update from 0.15 to 0.25 toggles once, and an
        // update from 0.75 to 0.85 toggles back.
        if ((toggleOnTime > 0f && _prevNormalizedTime < toggleOnTime) && curNormalizedTime >= toggleOnTime)
        {
            ToggleObjects();
        }

        if ((toggleOffTime < 1f && _prevNormalizedTime < toggleOffTime) && curNormalizedTime >= toggleOffTime)
        {
            ToggleObjects();
        }

        _prevNormalizedTime = curNormalizedTime;
    }

    public void AddObjectToToggle(GameObject inObject)
    {
        if (_objectsToToggle == null)
        {
            _objectsToToggle = new List<GameObject>();
        }

        _objectsToToggle.Add(inObject);
    }

    public void AddTrailFXToToggle(ParticleSystem inTrail)
    {
        if(_trailsToToggle == null)
        {
            _trailsToToggle = new List<ParticleSystem>();
        }

        _trailsToToggle.Add(inTrail);
    }

    protected void ToggleObjects()
    {
        if (_objectsToToggle != null)
        {
            for (int i = 0; i < _objectsToToggle.Count; ++i)
            {
                if (_objectsToToggle[i] != null)
                {
                    // Objects flip their own active state, so the result depends on how each one
                    // started.
                    _objectsToToggle[i].SetActive(!_objectsToToggle[i].activeSelf);
                }
            }
        }

        if (_trailsToToggle != null)
        {
            for (int i = 0; i < _trailsToToggle.Count; ++i)
            {
                if(_trailsToToggle[i] != null)
                {
                    // An inactive trail is activated and started, a playing trail is stopped so
                    // its emitted particles live out their time, and a stopped trail restarts.
                    if(!_trailsToToggle[i].gameObject.activeSelf)
                    {
                        _trailsToToggle[i].gameObject.SetActive(true);
                        _trailsToToggle[i].Play();
                    }
                    else if(_trailsToToggle[i].isPlaying)
                    {
                        _trailsToToggle[i].Stop();
                    }
                    else
                    {
                        _trailsToToggle[i].Play();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deactivates each trail object outright, whatever its toggle state.
    /// </summary>
    public void DisableTrails()
    {
        if(_trailsToToggle != null)
        {
            for (int i = 0; i < _trailsToToggle.Count; ++i)
            {
                if (_trailsToToggle[i] != null)
                {
                    _trailsToToggle[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
