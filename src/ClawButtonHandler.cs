/*
 * Animates a physical 3D button: while it is held, the button sits 0.1 units below its starting
 * height, and it returns when released. The NGUI OnPress callback sets the pressed flag. The
 * animation begins only after Update finds that the running minigame instance is a
 * Claw3DGameManager.
 */
using UnityEngine;

public class ClawButtonHandler : MonoBehaviour
{
    bool _buttonDown;
    bool _gameStart;
    Claw3DGameManager gameManager;

    public Transform button;
    float buttonDownYPos;
    Vector3 buttonStartPos;

    // Use this for initialization
    void Start()
    {
        buttonStartPos = button.position;
        // The lowered height is computed once from the starting world position.
        buttonDownYPos = button.position.y - 0.1f;
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            _buttonDown = true;
        }
        else
        {
            _buttonDown = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_gameStart)
        {
            if (_buttonDown)
            {
                //make the button move down
                button.position = new Vector3(buttonStartPos.x, buttonDownYPos, buttonStartPos.z);
            }
            else
            {
                //move the button back up
                button.position = buttonStartPos;
            }
        }
        else
        {
            gameManager = MiniGameBase.instance as Claw3DGameManager;
            if (gameManager != null)
            {
                _gameStart = true;
            }
        }
    }
}
