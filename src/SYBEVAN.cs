/*
 * Gives callers a global coroutine host. On first access while the application is playing, it
 * creates one object with an empty MonoBehaviour and marks it DontDestroyOnLoad, so the host
 * survives scene loads and is reused afterwards.
 */
using UnityEngine;

public class SYBEVAN
{
    private static MonoBehaviour _instance;

    private class CoroutineHost : MonoBehaviour { }

    private static bool quitting = false;

    public static MonoBehaviour instance
    {
        get
        {
            if (_instance == null && !quitting && Application.isPlaying)
            {
                GameObject gameObject = new GameObject("GlobalCoroutineObject");
                Object.DontDestroyOnLoad(gameObject);
                _instance = gameObject.AddComponent<CoroutineHost>();
            }
            return _instance;
        }
    }

    void OnApplicationQuit()
    {
        quitting = true;
    }
}
