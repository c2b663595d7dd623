/*
 * Plays a configured sound each time the player enters this trigger. An empty sound name plays
 * nothing.
 */
using UnityEngine;

public class LongShotPassBySFX : MiniGameObject 
{
	LongShotGameManager 			gameManager;
	
	[RootSelector("Hit SFX","AudioChartData")]
	public string					passBySFX;
	
	public override void MStart()
	{
		base.MStart();
		gameManager = (LongShotGameManager)LongShotGameManager.instance;
	}
	
	void OnTriggerEnter2D(Collider2D inCollider)
	{
		if(inCollider.tag == "Player")
		{
			if(!string.IsNullOrEmpty(passBySFX))
			{
				gameManager.PlaySound(passBySFX);
			}
		}
	}
	
	
	
}
