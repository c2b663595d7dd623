/*
 * Stores a serializable name, asset path, rotation and offset on a GameObject.
 */
using UnityEngine;

public class ScreenshotData : MonoBehaviour 
{
    [System.Serializable]
    public class ScreenshotInfo
    {
        public string name;
        public string assetPath;
        public Vector3 rotation;
        public Vector3 offset;
    }
    public ScreenshotInfo screenshotInfo = new ScreenshotInfo();
}
