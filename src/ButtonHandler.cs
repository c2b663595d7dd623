/*
 * Each frame, once the current mini-game instance is found, copies whether this button is held
 * onto the claw manager's moveRight or moveLeft flag.
 */
using UnityEngine;

public class ButtonHandler : MonoBehaviour {


	private bool _buttonDown = false;
	private bool _gameStart = false;
	ClawGameManager gameManager;

	public bool isRight;

	void OnPress (bool isPressed){
		if (isPressed)
			_buttonDown = true;
		else
			_buttonDown = false;
	}

	// Update is called once per frame
	void Update ()
	{
		if (_gameStart) {
			if (_buttonDown) {
				gameManager.setToMove = false;
				if (isRight) {
					gameManager.moveRight = true;
				} else {
					gameManager.moveLeft = true;
				}
			}else {
				if (isRight) {
					gameManager.moveRight = false;
				} else {
					gameManager.moveLeft = false;
				}
			}
		} else {
			// Polled every frame until an instance exists; before that, presses are recorded but
			// do not reach the manager.
			gameManager = (ClawGameManager)MiniGameBase.instance;
			if(gameManager != null){
				_gameStart = true;
			}
		}
	}

}
