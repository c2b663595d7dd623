/*
 * Invokes PlayerEntered when the local player's avatar enters this box trigger, then by default
 * deactivates its own GameObject so it fires once.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(BoxCollider))]
public class TutorialPlayerTrigger: ManagedBehaviour
{
    public UnityEvent PlayerEntered;

    public bool oneShot = true;

    void OnTriggerEnter(Collider other)
    {
        if(Avatar_Local.instance != null && other.gameObject == Avatar_Local.instance.gameObject)
        {
            PlayerEntered.Invoke();
            if (oneShot)
                gameObject.SetActive(false);
        }
    }
}
