/*
 * Sends touch gestures on the treasure board to the running JourneysMineSweeperGameManager. Start
 * fetches that manager from MiniGameBase.instance, and each Touch* callback passes it a flattened
 * hit point or a drag amount. TouchStart arms the tap-hold check, and a drag or a tap disarms it,
 * so only a touch that neither dragged nor tapped can count as a hold.
 */
using UnityEngine;

public class JourneysMineSweeperCollider : MonoBehaviour
{
	private JourneysMineSweeperGameManager _game;
	
	private Vector2 _lastDragPosition;
	
	private bool _checkForTapHold;
	
	void Start ()
	{
		_game = MiniGameBase.instance as JourneysMineSweeperGameManager;
	}

	public void TouchStart(Touchable inTouchable)
	{
		_checkForTapHold = true;
	}
	
	public void TouchRelease(Touchable inTouchable)
	{
		// A release counts as a hold only if it is still armed and the touch lasted over 0.15
		// seconds. The ray uses the previous touch position, and the hit point is flattened to y =
		// 0.
		if (_checkForTapHold && inTouchable.downTime > 0.15)
		{
			Ray ray = _game.gameCamera.ScreenPointToRay(inTouchable.previousTouchPos);
			float rayLength = _game.gameCamera.farClipPlane;
			int layerMask = GetLayer.PlayerInteract(true);
			
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, rayLength, layerMask))
			{
				Vector3 touchedPoint = Vector3.zero;
				
				touchedPoint.x = hit.point.x;
				touchedPoint.y = 0.0f;
				touchedPoint.z = hit.point.z;
				
				_game.HandleTouchTapHold(touchedPoint);
			}
		}
	}

	public void TouchDragStart(Touchable inTouchable)
	{
		_checkForTapHold = false;
		_lastDragPosition = inTouchable.currentTouchPos;
		_game.StartDrag();
	}

	public void TouchDrag(Touchable inTouchable)
	{
		Vector3 p1 = _game.gameCamera.ScreenToWorldPoint(_lastDragPosition);
		Vector3 p2 = _game.gameCamera.ScreenToWorldPoint(inTouchable.currentTouchPos);
		
		// Only the world-space x difference is passed on. The last position moves only when that
		// difference is nonzero, so a zero-delta frame keeps the old anchor.
		float delta = p1.x - p2.x;
		if (delta != 0.0f)
		{
			_game.HandleDrag(delta);
			_lastDragPosition = inTouchable.currentTouchPos;
		}
	}

	public void TouchDragRelease(Touchable inTouchable)
	{
		_game.EndDrag();
	}

	public void TouchTap(Touchable inTouchable)
	{
		_checkForTapHold = false;
		if (_game.CanTouchTap())
		{
			Ray ray = _game.gameCamera.ScreenPointToRay (inTouchable.currentTouchPos);
			float rayLength = _game.gameCamera.farClipPlane;
			int layerMask = GetLayer.PlayerInteract (true);

			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, rayLength, layerMask))
			{
				Vector3 touchedPoint = Vector3.zero;

				touchedPoint.x = hit.point.x;
				touchedPoint.y = 0.0f;
				touchedPoint.z = hit.point.z;

				_game.HandleTouchTap(touchedPoint);
			}
		}
	}
}
