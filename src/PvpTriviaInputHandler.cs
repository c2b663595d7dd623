using UnityEngine;

public class PvpTriviaInputHandler : MonoBehaviour
{
  private PvpTriviaGameManager _game;
	private bool _touchDown = false;

  private void Start()
  {
    // Requires the active MiniGameBase to be a PvpTriviaGameManager; otherwise _game is null.
    _game = MiniGameBase.instance as PvpTriviaGameManager;
		_touchDown = false;
  }

  private void Update()
  {
		// have to make the check in the following paths in order to cover the case that they may be one frame when your finger is down on one
		// button and the next frame your finger is somewhere else, signifying a cancel. In this case, the game needs to know that. But the only way to
		// find out that your finger is not down is to look at GetMouseButtonDown in a later frame.
		if (_touchDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButton(0)) // check for after touch down event that touch has been released
		{
			_touchDown = false;
			_game.HandleTouchUp();   // this means that release outside of the touch will trigger the event
		}
		else if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))  // check for initial touch down
		{
			// Touch down is reported every frame the button is held, not just the first.
			_touchDown = true;

      HandlePvpTriviaTouch(_touchDown, Input.mousePosition);
		}
  }

  private void HandlePvpTriviaTouch(bool inTouchDown, Vector3 inTouchPos)
  {
    // fire the ray at the ground to see if get a ground hit
    Ray ray = _game.gameCamera.ScreenPointToRay(inTouchPos);
    float distance = _game.gameCamera.farClipPlane;

    // stage collision
    LayerMask mask = LayerMask.GetMask(new[] { "TouchCollision" });
    RaycastHit hit;
    if (Physics.Raycast(ray, out hit, distance, mask))
    {
      Vector3 hitPoint = Vector3.zero;
      // X is mirrored and depth dropped, so the manager receives a flattened point.
      hitPoint.x = -hit.point.x;
      hitPoint.y = hit.point.y;
      hitPoint.z = 0.0f;

			_game.HandleTouchDown(hitPoint);
    }
  }
}
