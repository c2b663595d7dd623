/*
 * Turns the listed objects to match the device's landscape orientation, then refits the game
 * camera. MStart passes 1 for LandscapeLeft and -1 for LandscapeRight. Any other orientation
 * leaves the objects and the camera unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DeviceRotatorObject 
{
        public Transform objectTransform;
        public Vector3 rotateAxis;
}

public class FingerDodgeDeviceRotator : MiniGameObject 
{
        public FingerDodgeCameraFollow gameCamera;
        public bool flipScreen;

        public List<DeviceRotatorObject> rotateList;

        public override void MStart()
        {
                base.MStart();

                if( Screen.orientation == ScreenOrientation.LandscapeLeft )
                {
                        RotateScreen( 1 );
                }
                else if( Screen.orientation == ScreenOrientation.LandscapeRight )
                {
                        RotateScreen( -1 );
                }
        }

        public void RotateScreen(int inDirection) {
                for (int i = 0; i < rotateList.Count; i++)
                {
                        // Sets the angles outright rather than adding to them, so repeated calls
                        // with the same direction give the same pose. For example, an axis of (0,
                        // 0, 90) with -1 gives a turn of -90 around z.
                        rotateList[i].objectTransform.eulerAngles = rotateList[i].rotateAxis * inDirection;
                }

                gameCamera.SetCameraRatio();
        }
}
