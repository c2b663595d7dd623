/*
 * Each frame, while the game isn't paused and the close button is in its normal state, casts a ray
 * from the held mouse or touch position onto the TouchCollision layer. It sends the hit's x,
 * clamped to ±spawnWidth, to the manager as the local avatar's target.
 */
using UnityEngine;

public class FallingPhantomsInputHandler : MonoBehaviour
{
	FallingPhantomsGameManager _game;

	float _minX;
	float _maxX;

	void Start()
	{
		_game = MiniGameBase.instance as FallingPhantomsGameManager;

		_maxX = _game.spawnWidth;
		_minX = -_maxX;
	}

	void Update()
	{
		if (_game.IsPaused())
			return;

		if (_game.uiManager.closeButton.state != UI2DSprite.State.NORMAL)
			return;

		bool isPressed = false;
		Vector3 inputPos = Vector3.zero;

		if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
		{
			inputPos = Input.mousePosition;
			isPressed = true;
		}

		if (isPressed)
			HandleFallingPhantomsTouch(inputPos);
	}

	void HandleFallingPhantomsTouch(Vector3 inTouchPos)
	{
		Ray ray = _game.gameCamera.ScreenPointToRay(inTouchPos);

		float maxDistance = _game.gameCamera.farClipPlane;
		int mask = LayerMask.GetMask("TouchCollision");

		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, maxDistance, mask))
		{
			Vector3 newPos = Vector3.zero;

			newPos.x = Mathf.Clamp(hit.point.x, _minX, _maxX);
			// MoveTo replaces z with the avatar's own depth, so only the x value matters.
			newPos.y = 0f;
			newPos.z = 0f;

			_game.MoveLocalPlayer(newPos);
		}
	}
}
