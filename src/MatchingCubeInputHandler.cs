/*
 * Turns mouse or touch input into either cube-holder rotation or cube taps. While the button is
 * held, Update applies pointer motion between frames to rotate cubeHolder and plays a rotation
 * sound. On release, a press shorter than 0.2 seconds counts as a tap; it is raycast from the game
 * camera and passed to handleCubeSelect.
 */
using UnityEngine;

public class MatchingCubeInputHandler : MonoBehaviour
{
    MatchingCubeGameManager _game;
    bool _isRotating;
    float _rotationRate = 0.5f;

    public CubeHolder cubeHolder;

    Vector3 _lastTouchPos;
    Vector3 _currentTouchPos;    

    float _mouseDownTime = 0.0f;

    float _rotationStopTime = 0.0f;
    RuntimeAudioObject _rotationAudio = null;

    void Start()
    {
        _game = MiniGameBase.instance as MatchingCubeGameManager;
        _mouseDownTime = 0.0f;
    }
    
    void Update()
    {
        bool isMouseDown = Input.GetMouseButtonDown(0);        
        bool isMouseUp = Input.GetMouseButtonUp(0);

        // The first held frame only records the position, so the holder does not jump.
        if (isMouseDown || Input.GetMouseButton(0))
        {
            _mouseDownTime += Time.deltaTime;
            if(!_isRotating)
            {
                _isRotating = true;
                _currentTouchPos = _lastTouchPos = Input.mousePosition;                
            }
            else
            {
                _lastTouchPos = _currentTouchPos;
                _currentTouchPos = Input.mousePosition;
                HandleMatchingCubeTouch();
            }
        }
        else
        {
            _isRotating = false;
            StopRotate();
        }

        // A release after less than 0.2 seconds of holding is a tap; longer presses were drags and
        // only rotate.
        if(isMouseUp)
        {
            // this is a single tap not a rotatation
            if(_mouseDownTime < 0.2)
            {
                // The ray uses the last pointer position recorded while the button was held.
                Ray ray = _game.gameCamera.ScreenPointToRay(_currentTouchPos);

                RaycastHit hit;
                float distance = _game.gameCamera.farClipPlane;
                int mask = LayerMask.GetMask("TouchCollision");

                if (Physics.Raycast(ray, out hit, distance, mask))
                {          
                    _game.handleCubeSelect(hit.transform.gameObject);                    
                }
            }
            _mouseDownTime = 0.0f;
        }
    }

    void HandleMatchingCubeTouch()
    {
        // The sound starts on movement and stops after more than 0.1 seconds without motion.
        if (_currentTouchPos.x != _lastTouchPos.x ||
            _currentTouchPos.y != _lastTouchPos.y)
        {
            PlayRotate("20637");
            _rotationStopTime = 0.0f;
        }
        else
        {
            _rotationStopTime += Time.deltaTime;
            if (_rotationStopTime > 0.1)
            {
                StopRotate();
            }
        }        

        // Vertical drag turns the holder around world X and horizontal drag around world Y, at 0.5
        // degrees per pixel; moving 10 pixels right gives -5 degrees about Y.
        cubeHolder.transform.Rotate( (_currentTouchPos.y - _lastTouchPos.y)  * _rotationRate, (_lastTouchPos.x - _currentTouchPos.x) * _rotationRate, 0.0f,Space.World);        
    }

    private void PlayRotate(string inDefine)
    {
        if (SingletonManagerBase<AudioManager>.instance != null && _rotationAudio == null)
        {
            _rotationAudio = SingletonManagerBase<AudioManager>.instance.PlaySound(inDefine);
        }
    }

    private void StopRotate()
    {
        if (_rotationAudio != null)
        {
            _rotationAudio.Stop(true);
            _rotationAudio = null;
        }
        _rotationStopTime = 0.0f;
    }

    /// <summary>
    /// Called by the game manager's ExitGame to silence the rotation sound.
    /// </summary>
    public void Destroy()
    {
        StopRotate();
    }
};
