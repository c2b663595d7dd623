using UnityEngine;

/// <summary>
/// Simple component to trigger a shake on a camera object
/// whenever the attached gameobject's OnEnable is called.
/// </summary>
public class OnActivateCameraShake : MonoBehaviour {
    /// <summary>
    /// If true, PlayerCamera instance will
    /// be used as the camera object to shake
    /// </summary>
    public bool usePlayerCamera = false;
    /// <summary>
    /// Generic camera instance to shake
    /// if usePlayerCamera == false
    /// </summary>
    public GameObject cameraObj;
    /// <summary>
    /// How long the shake will last (secs)
    /// </summary>
    public float shakeTime;
    /// <summary>
    /// How hard should the camera shake
    /// </summary>
    public Vector3 shakeIntensity;
    /// <summary>
    /// Handed to ObjectShaker as the rotation intensity, which it scales by frame time and by the
    /// curve.
    /// </summary>
    public float shakeRotationIntensity;

    /// <summary>
    /// Left null, ObjectShaker uses its flat full-strength curve.
    /// </summary>
    public AnimationCurve shakeCurve;

    void OnEnable()
    {
        GameObject shakeObj = cameraObj;
        if(usePlayerCamera)
        {
            // When usePlayerCamera is set, the player camera overrides cameraObj.
            shakeObj = PlayerCamera.instance.cachedCamera.gameObject;
        }

        // Unity's bool conversion also treats a destroyed object as missing.
        if(shakeObj)
        {
            ObjectShaker.Shake(shakeObj, shakeTime, shakeRotationIntensity, shakeIntensity, shakeCurve);   
        }  
    }
}
