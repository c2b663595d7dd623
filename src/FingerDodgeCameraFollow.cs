/*
 * Places the game camera according to the screen's aspect ratio and keeps it level with its
 * target. MStart registers the component with the game manager and sets a start position between a
 * 4:3 and a 16:9 reference transform. That start fixes the depth MUpdate keeps, while y follows
 * the target and x stays at zero.
 */
using UnityEngine;

public class FingerDodgeCameraFollow : MiniGameObject                 
{

        private FingerDodgeGameManager gameManager;

        public Transform target;
        public Vector3 camStartPos;
        public float cameraZoom;
        public Camera gameCam;
        public Camera uiCamera;
        public UIAnchor[] anchorList;
        public Vector3 hudOffset4x3;
        public Vector3 hudOffset16x9;
        public Transform camStart4x3;
        public Transform camStart16x9;

        //-----------------------------------------------------------------
        public override void MStart()
        {
                base.MStart();		
                gameManager = (FingerDodgeGameManager)MiniGameBase.instance;

                gameManager.GameCamera = this;

                CalculateCameraStartPos();
        }

        public void SetCameraRatio()
        {
                // ratioDiff ends up as the smaller of height/width and width/height, at most 1, so
                // the field of view only narrows. For example, 1920 by 1080 gives 0.5625, which
                // turns 60 degrees into 33.75.
                float ratioDiff = (float)Screen.height / (float)Screen.width;
                float widthherRatioDiff = (float)Screen.width / (float)Screen.height;

                if (ratioDiff > widthherRatioDiff)
                {
                        ratioDiff = widthherRatioDiff;
                }

                float finalFOV = ratioDiff * gameCam.fieldOfView;

                Dbg.Log("Screen Ratio is: " + finalFOV);

                gameCam.fieldOfView = finalFOV;

                CalculateCameraStartPos();
        }

        public void ResetCamera()
        {            
                transform.position = camStartPos;
        }

        //-----------------------------------------------------------------
        public override void MUpdate() {
                base.MUpdate();
                transform.position = new Vector3(0f, target.position.y, cameraZoom);
        }

        public void UpdateUI(float inPositionScaler) {
                uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));

                for (int i = 0; i < anchorList.Length; i++) {
                        anchorList[i].uiCamera = uiCamera;

                        // The first anchor only receives the camera. The others get their y
                        // blended between the two HUD offsets.
                        if (i > 0) {
                                // HUD vertical we Lerp
                                float y = Mathf.Lerp(hudOffset4x3.y, hudOffset16x9.y, inPositionScaler);
                                anchorList[i].transform.localPosition = new Vector3(anchorList[i].transform.localPosition.x, y,
                                                                                    anchorList[i].transform.localPosition.z);
                        }
                }
        }

        private void CalculateCameraStartPos()
        {
                // Divides the longer side by the shorter, so portrait and landscape give the same
                // ratio.
                float screenRatio = Screen.width >= Screen.height ? (float)Screen.width / (float)Screen.height : (float)Screen.height / (float)Screen.width;
                float minRatio = 4f / 3f;
                float maxRatio = 16f / 9f;
                float range = maxRatio - minRatio;
                // The value is 0 at 4:3 and 1 at 16:9. Example: 2436 by 1125 gives about 2.17 and
                // a value near 1.87, but Vector3.Lerp and Mathf.Lerp clamp it to 1, so wider
                // screens use the 16:9 positions.
                float screenRatioLerp = (screenRatio - minRatio) / range;

                transform.position = Vector3.Lerp(camStart4x3.position, camStart16x9.position, screenRatioLerp);

                UpdateUI(screenRatioLerp);

                // Recorded after the move, so ResetCamera and MUpdate use this position and its
                // depth.
                camStartPos = transform.position;
                cameraZoom = camStartPos.z;
        }
}
