/*
 * Forwards press events to the game manager once it exists; Update keeps checking for the manager
 * instance until it finds one.
 */
using UnityEngine;

public class LongShotTouchHandler : MonoBehaviour 
{
	private LongShotGameManager gameManager;
	public bool _gameStart;
	
	private void OnPress(bool isPressed)
	{
		if (_gameStart)
		{
			gameManager.ScreenPressed(isPressed);
		}
	}
	
	private void Update()
	{
		if (_gameStart)
		{
		}
		else
		{
			gameManager = (LongShotGameManager)MiniGameBase.instance;
			if (gameManager != null)
			{
				_gameStart = true;
			}
		}
	}
}
