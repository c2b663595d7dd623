/*
 * Turns a tap into a ground point. When the game allows taps, it raycasts from the touch position
 * through the game camera, out to the far clip plane, against the player-interact layers, and
 * hands the hit to the game manager.
 */
using UnityEngine;

public class TreasureHuntsCollider : MonoBehaviour 
{
	private TreasureHuntsGameManager _game;
    
    private Vector2 _lastDragPosition;
	
	private void Start() 
	{
        _game = MiniGameBase.instance as TreasureHuntsGameManager;
	}

    public void TouchTap(Touchable inTouchable)
    {
        if (_game.CanTouchTap())
        {
            Ray ray = _game.gameCamera.ScreenPointToRay(inTouchable.currentTouchPos);
            float dist = _game.gameCamera.farClipPlane;
            int layerMask = GetLayer.PlayerInteract(true);
            
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, dist, layerMask))
            {
                // Keeps only x and z of the hit and zeroes y, so the point lies on the y = 0
                // plane; a miss sends nothing.
                Vector3 hitPoint = Vector3.zero;
                hitPoint.x = hit.point.x;
                hitPoint.y = 0f;
                hitPoint.z = hit.point.z;
                
                _game.HandleTouchTap(hitPoint);
            }
        }
    }
}
