/*
 * Gives callers a shared MonoBehaviour to run coroutines on. On first access while the application
 * is playing, it creates a scene object with an empty component and then reuses it. If that object
 * is destroyed, Unity's null check makes the next access build a new one.
 */
using UnityEngine;

public class LCR
{
    private static MonoBehaviour _instance;

    private static bool quitting = false;

    private class LocalCoroutineRunner : MonoBehaviour
    {
    }

    public static MonoBehaviour instance
    {
        get
        {
            if (_instance == null && !quitting && Application.isPlaying)
            {
                GameObject gameObject = new GameObject("LocalCoroutineObject");
                _instance = gameObject.AddComponent<LocalCoroutineRunner>();
            }
            return _instance;
        }
    }

    void OnApplicationQuit()
    {
        quitting = true;
    }
}
