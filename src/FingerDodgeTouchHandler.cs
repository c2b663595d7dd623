/*
 * Moves the player to follow the finger. Touch positions from the UI camera are turned into
 * viewport coordinates, then into world space on the player camera, and the player keeps its own
 * z. Update polls until a game manager instance exists before accepting presses. While the game
 * runs and the screen is held, it adds up holdTime and reapplies the position every frame, so the
 * player follows even without drag events.
 */
using UnityEngine;

public class FingerDodgeTouchHandler : MonoBehaviour
{
	FingerDodgeGameManager gameManager;


	public bool _gameStart;

	public bool buttonDown;
	public float holdTime;
	public bool isDragging;

	public Transform player;
	public Camera playerCam;
	public Camera uiCam;

	public Vector3 currentTouchPos;


	void OnPress(bool isPressed)
	{
		if (_gameStart == true)
		{
			currentTouchPos = UICamera.currentTouch.pos;
			buttonDown = isPressed;
			gameManager.ScreenPressed(isPressed);
		}
	}

	void OnDrag(Vector2 delta)
	{
		currentTouchPos = UICamera.currentTouch.pos;
		isDragging = true;
		SetPlayerPosition();
	}

	void OnDragEnd()
	{
		isDragging = false;
		holdTime = 0;
	}

	void SetPlayerPosition()
	{
		Vector3 myTouchPos = uiCam.ScreenToViewportPoint(currentTouchPos);
		// ViewportToWorldPoint takes z as distance from the camera; a camera at z -10 gives depth
		// 10, which reaches the z 0 plane for a camera facing +z.
		myTouchPos.z = -playerCam.transform.position.z;
		Vector3 newPos = playerCam.ViewportToWorldPoint(myTouchPos);
		player.position = new Vector3(newPos.x, newPos.y, player.position.z);
	}

	// Update is called once per frame
	void Update ()
	{
		if (_gameStart == true)
		{
			if (gameManager.GameStart == true)
			{
				if (buttonDown == true)
				{
					holdTime += Time.deltaTime;
				}
			

				if (buttonDown == true)
				{
					SetPlayerPosition();
				}
			}
		}
		else
		{
			// Retried every frame until an instance exists.
			gameManager = (FingerDodgeGameManager)MiniGameBase.instance;
			
			if (gameManager != null)
			{
				_gameStart = true;
			}
		}
	}
}
