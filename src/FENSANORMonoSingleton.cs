using UnityEngine;
/// <summary>
/// Static fields are separate for each closed type, so every T keeps its own instance and flags.
/// </summary>
public abstract class FENSANORMonoSingleton<T> : MonoBehaviour where T : FENSANORMonoSingleton<T> 
{
    static private bool quitting = false;

    [HideInInspector]
    static private bool singletonInited = false;
    static private T m_Instance;

    static public T instance
    {
        // Once the flag is set, the cached value is returned as is, even null, until OnDisable or
        // OnDestroy clears it.
        get
        {
            //Const case where instance is already found.
            if (singletonInited)
                return m_Instance;

            // After OnApplicationQuit, no search runs and no temp object is made during teardown.
            if (Application.isPlaying && quitting)
            {
                return null;
            }

            // Set before the search so that the Awake of a temp instance created below skips its
            // own Init. Init then runs once, further down.
            singletonInited = true;

            //Try just finding it.
            if (m_Instance == null)
                m_Instance = FindObjectOfType(typeof(T)) as T;

            //If we still haven't found an instance then make a "temp" instance.
            if (m_Instance == null && Application.isPlaying)
            {
                Dbg.Log("No instance of " + typeof(T).ToString() + ", a temporary one is created.");
                
                // Only in play mode. AddComponent through the constructor runs Awake immediately.
                m_Instance = new GameObject("Temp Instance of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
            }

            //m_Instance.Init() is expensive if we call it too many times, so last step here..
            //re-init whenever we get a NEW instance of the singleton.
            if(m_Instance != null)
            {
                singletonInited = true;
                m_Instance.Init();
            }

            return m_Instance;
        }

    }

    void Awake()
    {
        // The first instance to wake while none is registered takes the slot. Later ones are
        // neither registered nor initialised.
        if(!singletonInited)
        {
            m_Instance = this as T;
            singletonInited = true;

            m_Instance.Init();
        }
    }

    /// <summary>
    /// Disabling the registered instance clears the slot, so the next access searches again and calls Init again.
    /// </summary>
    void OnDisable()
    {
        if (m_Instance != null && m_Instance != this)
            return;
        singletonInited = false;
        m_Instance = null;
    }

    void OnApplicationQuit()
    {
        quitting = true;
    }

    void OnDestroy()
    {
        if (m_Instance != null && m_Instance != this)
            return;
        singletonInited = false;
        m_Instance = null;
    }

    virtual public void Init()
    {

    }
}
