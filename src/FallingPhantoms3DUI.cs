/*
 * Keeps this object's local position blended between an authored 4:3 placement and a 16:9
 * placement to match the camera aspect, recomputing only when the aspect changes.
 */
using UnityEngine;

public class FallingPhantoms3DUI : MonoBehaviour
{
    public Camera cam;
    public Vector3 position_4x3;
    public Vector3 position_16x9;

    float currentAspect;

    void Start()
    {
        ResetPosition();
    }

    void Update()
    {
        if (!Mathf.Approximately(currentAspect, cam.aspect))
        {
            ResetPosition();
        }
    }

    [ContextMenu("Set Standard Position from Current Value")]
    void SetStandardPositionFromCurrentValue()
    {
        position_4x3 = transform.localPosition;
    }

    [ContextMenu("Set Widescreen Position from Current Value")]
    void SetWidescreenPositionFromCurrentValue()
    {
        position_16x9 = transform.localPosition;
    }
    
    void ResetPosition()
    {
        float fourByThree = 1.3333334f;
        float iPadAspect = 1.7777778f;
        // Aspect 1.6 gives (1.6 − 1.333)/(1.778 − 1.333) ≈ 0.6. Clamping holds narrower screens at
        // the 4:3 spot and wider ones at the 16:9 spot.
        float blendValue = Mathf.Clamp01((cam.aspect - fourByThree) / (iPadAspect - fourByThree));
        transform.localPosition = Vector3.Lerp(position_4x3, position_16x9, blendValue);
        currentAspect = cam.aspect;
    }
}
