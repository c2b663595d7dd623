/*
 * On each LevelLoaded message, renders a snapshot of the local avatar into this camera's target
 * texture. The listener is not added in the Test_uGUI scene, and the object deactivates itself
 * after setup.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FaceCam : MonoBehaviour
{
    public static FaceCam Instance { get; private set; }

    private Camera _camera;
    private UnityEngine.Transform _transform;
    private Vector3 _originalLocalPosition = Vector3.zero;

    void OnEnable()
    {
        Instance = this;
    }

    void Awake()
    {
        Instance = this;

        _camera = GetComponent<Camera>();
        _transform = transform;
        _originalLocalPosition = _transform.localPosition;

        if (Application.loadedLevelName != "Test_uGUI")
        {
            MessageDispatcher.AddListener("LevelLoaded", EventLevelLoaded);
        }

        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (Application.loadedLevelName != "Test_uGUI")
        {
            MessageDispatcher.RemoveListener("LevelLoaded", EventLevelLoaded);
        }
    }

    public void EventLevelLoaded(IMessage inMessage)
    {
        DoSnap();
    }

    public void DoSnap()
    {
        RenderTexture.active = _camera.targetTexture;

        UnityEngine.Transform trans = Avatar_Local.instance.transform;

        Vector3 localPosition = trans.localPosition;

        // Moves the avatar far away so the attached camera renders it apart from the rest of the
        // scene. Its position is put back after Render.
        trans.localPosition = new Vector3(-10000, -10000, -10000);

        // Parenting to the avatar and restoring the original local offset gives the same framing
        // on every snap.
        _transform.parent = trans;
        _transform.localPosition = _originalLocalPosition;

        _camera.Render();

        RenderTexture.active = null;

        trans.localPosition = localPosition;
    }

    public static void Snap()
    {
        Instance.DoSnap();
    }
}
