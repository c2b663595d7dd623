/*
 * Passes each post-render of this camera on to the JamCam window when one exists.
 */
using UnityEngine;

public class JamCamCamera : MonoBehaviour
{
    void OnPostRender()
    {
        if (UI_Window_JamCam.instance != null)
        {
            UI_Window_JamCam.instance.PostRender();
        }
    }
}
