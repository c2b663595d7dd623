/*
 * Restarts any BezierSplineWalker whose collider triggers this object's required box collider.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class SplineWalkerBlocker : MonoBehaviour
{

  private void OnTriggerEnter(Collider other)
  {
    BezierSplineWalker walker = other.GetComponent<BezierSplineWalker>();
    if (walker != null)
    {
      walker.Restart();
    }
  }
}
