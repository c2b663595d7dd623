/*
 * Keeps a UI element placed over a world-space target each frame while trackTarget is set. Start
 * caches the cameras and the UI root from the running match-3 game manager, so positions can be
 * computed only after Start has run. GetScreenPos projects through the game camera into viewport
 * space, then into UI-root units centred on the origin.
 */
using UnityEngine;

namespace Minigames.Match3
{
    public class HudTracker : MonoBehaviour
    {
			public bool trackTarget = true;
        public Vector3 screenSpaceOffset;

        [SerializeField]
        [Space(8)]
        private Transform _target;
			
        private Match3GameManager _game;
        private Camera _gameCamera;
        private Camera _uiCamera;
        private UIRoot _uiRoot;

        private void Start()
        {
           _game = (Match3GameManager)MiniGameBase.instance;

           _gameCamera = _game.gameCamera;
           _uiCamera = _game.uiManager.uiCamera;
           _uiRoot = _game.uiManager.uiRoot;
        }

        private void Update() {
            if (trackTarget) {
					UpdateTracking();            
            }
			}
			
			public void UpdateTracking() {
            
					if (_target == null) {
						return;
					}
					
            Vector3 position = GetScreenPos(_target.position);
					
					transform.localPosition = position + screenSpaceOffset;
			}

        public Vector3 GetScreenPos(Vector3 inWorldPos)
        {
            Vector3 pos = _gameCamera.WorldToViewportPoint(inWorldPos);
            Vector3 screenPos = _uiCamera.ViewportToScreenPoint(pos);
            
            // With manualHeight 720, a 2560x1440 screen and 16:9 aspect, heightRatio is 0.5 and
            // width is 1280, so the screen centre (1280, 720) becomes (640 - 640, 360 - 360) = (0,
            // 0).
            float heightRatio = (float)_uiRoot.manualHeight / (float)Screen.height;
            float width = _uiCamera.aspect * _uiRoot.manualHeight;
            screenPos.x = (screenPos.x * heightRatio) - (width * 0.5f);  // Width, center
            screenPos.y = (screenPos.y * heightRatio) - (_uiRoot.manualHeight * 0.5f); // Height - center
            screenPos.z = 0f;

            return screenPos;
        }

        public void SetTarget(Transform inTransform)
        {
            _target = inTransform;
        }
    }
}
