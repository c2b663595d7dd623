/*
 * Window row whose Preload column integer is cast to the PreloadType enum.
 */
using System;

[Serializable]
public class WindowDef : BaseDef
{
    public PreloadType preloadType;

    public WindowDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();
        preloadType = (PreloadType)LoadInt("Preload");
    }
}
