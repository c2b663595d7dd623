/*
 * While a run is going, moves its object upward and raises its speed toward a target; the terrain
 * spawner reads its height to place new tiles.
 */
using UnityEngine;

public class FingerDodgeLevelScroller : MiniGameObject
{

	FingerDodgeGameManager gameManager;

	float scrollSpeed;

	float newScrollSpeed;

	Vector3 startPos;

	public float ScrollSpeed
	{
		set
		{
			scrollSpeed = value;
		}
	}

	public float NewScrollSpeed
	{
		set
		{
			newScrollSpeed = value;
		}
	}

	public override void MAwake()
	{
		base.MAwake();
		gameManager = (FingerDodgeGameManager)FingerDodgeGameManager.instance;
		// Registers with the manager, through which RestartGame resets it and the terrain spawner
		// reads it.
		gameManager.LevelScroller = this;
		startPos = transform.position;
	}

	public void Reset()
	{
		// Only the position is restored; both speeds keep their values.
		transform.position = startPos;
	}

	public override void MUpdate()
	{
		base.MUpdate();
		if (gameManager.GameStart)
		{
			// Speed rises by 0.01 per frame until it reaches the target: going from 2 to 3 takes
			// 100 frames.
			if (newScrollSpeed > scrollSpeed)
			{
				scrollSpeed += 0.01f;
			}
			transform.Translate(new Vector3(0, scrollSpeed * Time.deltaTime, 0));
		}
	}
}
