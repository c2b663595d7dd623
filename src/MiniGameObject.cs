/*
 * Base class for objects driven by MiniGameBase. On Start it registers with the running minigame,
 * and on destroy it unregisters. MiniGameBase calls MAwake and MStart only while their flags are
 * false, so an override that does not call the base version is called again every frame.
 */
using UnityEngine;

public class MiniGameObject : MonoBehaviour
{
    private bool _started = false;
    private bool _awaked = false;

    public bool started
    {
        get { return _started; }
    }

    public bool awaked
    {
        get { return _awaked; }
    }

    void Start()
    {
        // Registers only if a minigame exists at Start; an object started earlier is never updated
        // by MiniGameBase.
        if (MiniGameBase.instance != null)
        {
            MiniGameBase.instance.AddObject(this);
        }
    }

    void OnDestroy()
    {
        if (MiniGameBase.instance != null)
        {
            MiniGameBase.instance.RemoveObject(this);
        }
    }

    public virtual void MAwake()
    {
        _awaked = true;
    }

    public virtual void MStart()
    {
        _started = true;
    }
    public virtual void MUpdate() {}
}
