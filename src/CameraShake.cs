/*
 * Tracks the actors inside a trigger volume and asks the player camera to shake when an actor
 * enters or leaves, or while enough of them play the listed social animations. Enter and exit keep
 * the actor list and the local-player flag in step, and Update reads both every frame to add or
 * remove the shake. Shakes are keyed by this component, so the removals on exit, on destroy and in
 * Update target the shake this component added.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class CameraShake : MonoBehaviour {

    public float delayBetweenShakes;
    private bool _localPlayerIsAvailable = false;

    public float intensity = .25f;
    public float time = .25f;

    public bool triggerOnColliderEnter = false;
    public bool triggerOnColliderExit = false;
    public bool triggerOnSocial = false;

    public SocialRequirement socialRequirement;

    [System.Serializable]
    public class Socials
    {
        [RootSelector("Social ID", "AvatarActionChartData", true, false)]
        public string socialID = "Dance";
    }

    [System.Serializable]
    public class SocialRequirement
    {
        public Socials[] socialActions;
        public int count = 0;
    }

    private bool _playingSocialShake = false;
    List<Actor> _actors = new List<Actor>();

    void OnTriggerEnter(Collider inCollider)
    {
        Actor actor = inCollider.gameObject.GetComponent<Actor>();

        if (actor != null)
        {
            _actors.Add(actor);

            if (triggerOnColliderEnter)
            {
                PlayerCamera.instance.ShakeCamera(this);
            }

            // Social shakes run only while the local player's own actor is inside the volume.
            if(actor == Avatar_Local.instance.actor)
            {
                _localPlayerIsAvailable = true;
            }
        }
    }

    void OnTriggerExit(Collider inCollider)
    {
        Actor actor = inCollider.gameObject.GetComponent<Actor>();

        if (actor != null)
        {
            _actors.Remove(actor);

            if (triggerOnColliderExit)
            {
                PlayerCamera.instance.ShakeCamera(this);
            }

            // Leaving removes this component's shake for the local player, including one just
            // requested by the exit trigger.
            if (actor == Avatar_Local.instance.actor)
            {
                PlayerCamera.instance.RemoveShake(this);
                _localPlayerIsAvailable = false;
            }
        }
    }

    void OnDestroy()
    {
        // The camera may already be gone during teardown.
        if(PlayerCamera.instance != null)
        {
            PlayerCamera.instance.RemoveShake(this);
        }

        _localPlayerIsAvailable = false;
    }

    void Update()
    {
        if(triggerOnSocial && _localPlayerIsAvailable && socialRequirement.count > 0)
        {
            // Counts actor and social pairs, not actors. For example, one dancing actor with
            // "Dance" listed twice in socialActions adds 2 and meets a count of 2.
            int socialsMatchesFound = 0;
            for (int i = 0; i < _actors.Count; i++)
            {
                Actor actor = _actors[i];
                if (actor != null)
                {
                    for (int j = 0; j < socialRequirement.socialActions.Length; j++)
                    {
                        AvatarActionDef actionDef = AvatarActionChartData.GetDefWithDefID(socialRequirement.socialActions[j].socialID, true);
                        if (actionDef != null && actor.currentAnim.ToLower() == actionDef.animationName.ToLower())
                        {
                            socialsMatchesFound++;
                        }
                    }
                }
            }

            if ( socialsMatchesFound >= socialRequirement.count)
            {
                // Queues the shake only when it is not already queued, so holding the requirement
                // does not add a new shake every frame.
                if (!PlayerCamera.instance.ShakeCameraInQueue(this))
                {
                    PlayerCamera.instance.ShakeCamera(this);
                    _playingSocialShake = true;
                    Dbg.LogWarning("_playingSocialShake: " + _playingSocialShake);
                }
            }
            else if(_playingSocialShake)
            {
                // Removes the shake once matches fall below the count, but only if this path
                // started it.
                PlayerCamera.instance.RemoveShake(this);
                _playingSocialShake = false;
                Dbg.LogWarning("_playingSocialShake: " + _playingSocialShake);
            }
        }
    }
}
