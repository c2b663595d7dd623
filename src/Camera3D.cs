/*
 * Keeps a static handle to the most recently awakened instance, and lets callers switch its Camera
 * and any UICamera on the same object on or off together.
 */
using UnityEngine;

[ManagedBehaviourManager("CameraManager")]
public class Camera3D : ManagedBehaviour
{
    public static Camera3D instance = null;

    public Camera cachedCamera { get { return _cachedCamera; } }

    private Camera _cachedCamera;

    UICamera cameraScript;

    public override void MAwake()
    {
        base.MAwake();

        instance = this;

        // Can be missing; SetEnabled checks it before toggling it.
        cameraScript = this.transform.GetComponent<UICamera>();

        _cachedCamera = GetComponent<Camera>();
    }

    public override void MOnDestroy()
    {
        base.MOnDestroy();

        instance = null;
    }

    public void SetEnabled(bool inEnabled)
    {
        // Fetches the Camera again instead of using the cached reference.
        this.gameObject.GetComponent<Camera>().enabled = inEnabled;

        if (cameraScript)
        {
            cameraScript.enabled = inEnabled;
        }

        Dbg.Log("------------------------ Camera3D enabled: " + inEnabled);
    }
}
