/*
 * Moves this object to pourPos's position every frame.
 */
using UnityEngine;

public class HCMPourAimer : MonoBehaviour
{
    public Transform pourPos;
    public Transform targetPos;
    
    void Update()
    {
        transform.position = pourPos.position;
    }
}
